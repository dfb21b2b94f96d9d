/*
 * Keeps its GameObject alive across scene loads and does nothing else.
 */
using Backend.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Fashionista.PlayerResources
{
	public class PlayerCheats : MonoBehaviour
	{
		public void Awake()
		{
			DontDestroyOnLoad(this.gameObject);
		}
	}
}
