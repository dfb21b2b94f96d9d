/*
 * Marker attributes for serialized fields; they hold no data or logic.
 */
using UnityEngine;

namespace Fashionista.Assets
{
	public class DatabaseItem : PropertyAttribute
	{

	}

	public class DatabaseTexture : PropertyAttribute
	{

	}
}
