// A stand-in for the Unity engine (not the engine): the UnityEngine.SceneManagement namespace, imported
// by one script that uses none of its members; levels load through Application.LoadLevel.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}
