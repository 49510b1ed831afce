// Stand-in for Unity's cameras, sprites and audio: nothing is drawn or heard; the values are kept so the
// game's scripts and the host can read them. Camera maths is orthographic. Written from what src/ calls.
using System.Linq;

namespace UnityEngine
{
	public class Sprite : Object
	{
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class BoxCollider : Behaviour
	{
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect => (float)Screen.width / Screen.height;

		public static Camera main => Engine.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
			.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 offset = position - transform.position;
			return new Vector3(offset.x / (2 * orthographicSize * aspect) + 0.5f, offset.y / (2 * orthographicSize) + 0.5f, offset.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return transform.position + new Vector3((position.x - 0.5f) * 2 * orthographicSize * aspect, (position.y - 0.5f) * 2 * orthographicSize, position.z);
		}
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public float pitch = 1f;
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
		public void PlayDelayed(float delay) => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
