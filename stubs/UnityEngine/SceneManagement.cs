// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene) and UnityEngine.AsyncOperation. Scenes
// are the builders the host registers (Host.RegisterScene); loads happen at the end of the frame.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal readonly string m_Scene;
		internal bool m_Done;
		internal float m_Progress;

		internal AsyncOperation(string in_Scene)
		{
			m_Scene = in_Scene;
		}

		// While false, the load stops at progress 0.9, as in Unity.
		public bool allowSceneActivation { get; set; } = true;

		public bool isDone => m_Done;

		public float progress => m_Progress;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal Scene(string in_Name)
		{
			name = in_Name;
		}

		public string name { get; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string in_Name)
		{
			Host.g_PendingLoads.Add(new AsyncOperation(in_Name) { m_Progress = 0.9f });
		}

		public static AsyncOperation LoadSceneAsync(string in_Name)
		{
			AsyncOperation operation = new AsyncOperation(in_Name);
			Host.g_PendingLoads.Add(operation);
			return operation;
		}

		public static Scene GetActiveScene()
		{
			return new Scene(Host.g_ActiveScene);
		}
	}
}
