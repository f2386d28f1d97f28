// Stand-in for the Unity engine: animation, rendering and sound as data. Nothing is drawn or heard:
// the Animator keeps its parameters and the state that the host plays, the renderers and sources keep what is set on them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public class AnimatorControllerParameter
	{
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; }
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) { return state == name; }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		string state = "";

		/// <summary>The parameters of the animator controller; the host gives them as the controller asset would.</summary>
		public AnimatorControllerParameter[] parameters { get; set; }

		public Animator() { parameters = new AnimatorControllerParameter[0]; }

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }

		/// <summary>Makes stateName the current state; the host's way of moving the state machine along.</summary>
		public void Play(string stateName) { state = stateName; }
	}

	public class Sprite : Object { }

	public class Material : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];

		public int positionCount { get { return positions.Length; } set { System.Array.Resize(ref positions, value); } }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public Vector3 GetPosition(int index) { return positions[index]; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// <summary>Assets of the game's Resources folders: text shipped in an assembly as a resource named "Resources/&lt;path&gt;.&lt;ext&gt;".</summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			foreach (var assembly in System.AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
			{
				var name = assembly.GetManifestResourceNames().FirstOrDefault(n => n.StartsWith("Resources/" + path + "."));
				if (name == null) continue;
				using (var reader = new System.IO.StreamReader(assembly.GetManifestResourceStream(name)))
					return new TextAsset { name = path, text = reader.ReadToEnd() } as T;
			}
			return null;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Bounds bounds { get; private set; }

		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; }

		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			var min = new Vector3(vertices.Min(v => v.x), vertices.Min(v => v.y), vertices.Min(v => v.z));
			var max = new Vector3(vertices.Max(v => v.x), vertices.Max(v => v.y), vertices.Max(v => v.z));
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		public void RecalculateNormals() { }
		public void Optimize() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class CanvasGroup : Component
	{
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}
