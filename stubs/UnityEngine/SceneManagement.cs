// Stand-in for UnityEngine.SceneManagement: scenes load through the engine's registry.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }

		public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
	}
}

// Stand-ins for UnityEngine.UI and UnityEngine.Networking: the code only names the namespaces.
namespace UnityEngine.UI { internal static class Namespace { } }
namespace UnityEngine.Networking { internal static class Namespace { } }
