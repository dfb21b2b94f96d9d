// Stand-in for Unity: UnityEngine.SceneManagement. One scene is ever loaded here and the game loads none, so it only
// declares the namespace that game files import.
namespace UnityEngine.SceneManagement
{
	internal static class SceneManager
	{
	}
}
