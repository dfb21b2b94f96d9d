/*
 * A Unity PropertyAttribute that carries no data of its own and acts as a marker.
 */
using UnityEngine;
using Fashionista.Assets;
using Fashionista.Helpers;

namespace Fashionista.Users
{
    public class NpcListProperty : PropertyAttribute
    {
        public NpcListProperty()
            :base()
        {

        }
    }
}
