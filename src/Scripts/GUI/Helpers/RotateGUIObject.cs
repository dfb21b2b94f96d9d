/*
 * Spins its object every frame at Speed degrees per second, about the up axis, or about back when
 * Vertical.
 */
using Fashionista.Assets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fashionista.GUI.Helpers
{
    public class RotateGUIObject : MonoBehaviour
    {
        public bool Vertical;
        public float Speed = 1;

        void Update()
        {
            this.transform.Rotate((Vertical ? Vector3.back : Vector3.up) * Time.deltaTime * Speed);

        }
    }
}
