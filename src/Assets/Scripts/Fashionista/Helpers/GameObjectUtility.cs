using UnityEngine;

namespace Fashionista.Helpers
{
	/// <summary>
	/// Moves game objects between Unity layers and render orders.
	/// </summary>
	public static class GameObjectUtility
	{
		public static void SetLayer(GameObject gameObject, LayerType layer)
		{
			SetLayer(gameObject, (int)layer);
		}

		public static void SetLayer(GameObject gameObject, int layer)
		{
			gameObject.layer = layer;
		}

		public static void SetLayerRecursively(GameObject gameObject, LayerType layer)
		{
			SetLayerRecursively(gameObject, (int)layer);
		}

		/// <summary>
		/// Sets the layer of the object and of all its children.
		/// </summary>
		public static void SetLayerRecursively(GameObject gameObject, int layer)
		{
			gameObject.layer = layer;
			foreach (Transform child in gameObject.transform)
			{
				SetLayerRecursively(child.gameObject, layer);
			}
		}

		/// <summary>
		/// Sets the sorting order of every renderer of the object and of its children.
		/// </summary>
		public static void SetRenderSortingLayerRecursively(GameObject gameObject, int sortingOrder)
		{
			Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
			for (int i = 0; i < renderers.Length; i++)
			{
				renderers[i].sortingOrder = sortingOrder;
			}
		}
	}
}
