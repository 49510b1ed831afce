// Stand-in for UnityEngine.SceneManagement: scenes are builders that a host registers in build order;
// a load takes effect at the end of the frame. Written from what src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static string activeScene = string.Empty;
		static string pending;

		public static Scene GetActiveScene() => new Scene { name = activeScene };

		public static void LoadScene(string sceneName) => pending = sceneName;
		public static void LoadScene(int sceneBuildIndex) => pending = scenes[sceneBuildIndex].Key;

		// Build order: the index of a scene is the order of its registration.
		public static void RegisterScene(string sceneName, Action build) => scenes.Add(new KeyValuePair<string, Action>(sceneName, build));

		internal static void Reset()
		{
			scenes.Clear();
			activeScene = string.Empty;
			pending = null;
		}

		// Destroys every object of the old scene, then builds the new one and wakes its objects.
		internal static void LoadPending()
		{
			if (pending == null)
				return;
			string sceneName = pending;
			pending = null;
			foreach (GameObject o in Engine.objects.ToArray())
			{
				if (!o.destroyed)
					Engine.DestroyNow(o);
			}
			activeScene = sceneName;
			Time.levelLoadTime = Time.time;
			Engine.building = true;
			scenes.First(s => s.Key == sceneName).Value();
			Engine.FinishBuilding();
		}
	}
}
