using System.Linq;
using Fashionista.Game;
using UnityEngine;

namespace Fashionista.Helpers
{
	/// <summary>
	/// Switches on scene objects that start inactive, which GameObject.Find can't see.
	/// </summary>
	public static class GameObjectController
	{
		/// <summary>
		/// Activates the index-th GameObject of that name, active or not.
		/// </summary>
		/// <returns>False if there is no such object.</returns>
		public static bool ActivateGameObject(string name, int index)
		{
			GameObject[] found = Resources.FindObjectsOfTypeAll<GameObject>().Where(go => go.name == name).ToArray();
			if (index < 0 || index >= found.Length)
			{
				Debug.LogErrorFormat("[GameObjectController]: No GameObject {0} with index {1}", name, index);
				return false;
			}

			ActiveGameObjectManager.Instance.SetActive(found[index], true);
			return true;
		}
	}
}
