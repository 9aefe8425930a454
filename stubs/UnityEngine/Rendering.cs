// Stand-in for the engine's rendering, particle, light and audio types: plain data holders. Nothing
// is drawn, simulated or played; the values the game sets are kept and read back.
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera,
		WorldSpace
	}

	public class Canvas : Behaviour
	{
		[SerializeField]
		private RenderMode m_RenderMode;

		[SerializeField]
		private bool m_OverrideSorting;

		[SerializeField]
		private int m_SortingOrder;

		public RenderMode renderMode
		{
			get { return m_RenderMode; }
			set { m_RenderMode = value; }
		}

		public bool overrideSorting
		{
			get { return m_OverrideSorting; }
			set { m_OverrideSorting = value; }
		}

		public int sortingOrder
		{
			get { return m_SortingOrder; }
			set { m_SortingOrder = value; }
		}
	}

	public class Renderer : Component
	{
		[SerializeField]
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		/// <summary>
		/// No mesh is measured: the world bounds are a unit box around the object, scaled by it.
		/// </summary>
		public Bounds bounds
		{
			get { return new Bounds(transform.position, transform.lossyScale); }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField]
		private Mesh m_Mesh;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}
	}

	public class MeshFilter : Component
	{
		[SerializeField]
		private Mesh m_Mesh;

		public Mesh mesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}
	}

	public class Mesh : Object
	{
	}

	public class Material : Object
	{
		[SerializeField]
		private Color m_Color = Color.white;

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		private readonly System.Collections.Generic.Dictionary<string, Vector4> m_Vectors = new System.Collections.Generic.Dictionary<string, Vector4>();

		/// <summary>
		/// Shader inputs have no effect without a renderer; vectors are kept and read back.
		/// </summary>
		public void SetFloat(string in_Name, float in_Value)
		{
		}

		public void SetVector(string in_Name, Vector4 in_Value)
		{
			m_Vectors[in_Name] = in_Value;
		}

		public Vector4 GetVector(string in_Name)
		{
			Vector4 value;
			return m_Vectors.TryGetValue(in_Name, out value) ? value : new Vector4();
		}
	}

	public static class Shader
	{
		/// <summary>
		/// Shader inputs have no effect without a renderer.
		/// </summary>
		public static void SetGlobalColor(string in_Name, Color in_Value)
		{
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	/// <summary>
	/// Sprite assets: the host sets m_Rect and m_PixelsPerUnit. The pivot is the centre.
	/// </summary>
	public class Sprite : Object
	{
		[SerializeField]
		private Rect m_Rect;

		[SerializeField]
		private float m_PixelsPerUnit = 100f;

		public Rect rect
		{
			get { return m_Rect; }
		}

		public float pixelsPerUnit
		{
			get { return m_PixelsPerUnit; }
		}

		public Bounds bounds
		{
			get { return new Bounds(Vector3.zero, new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f)); }
		}
	}

	public class Light : Behaviour
	{
		[SerializeField]
		private float m_Intensity = 1f;

		public float intensity
		{
			get { return m_Intensity; }
			set { m_Intensity = value; }
		}
	}

	/// <summary>
	/// Keeps whether it plays and its start values; no particle is simulated.
	/// </summary>
	public class ParticleSystem : Component
	{
		[SerializeField]
		private float m_StartLifetime = 5f;

		[SerializeField]
		private float m_StartSize = 1f;

		[SerializeField]
		private bool m_EnableEmission = true;

		private bool m_IsPlaying;

		public float startLifetime
		{
			get { return m_StartLifetime; }
			set { m_StartLifetime = value; }
		}

		public float startSize
		{
			get { return m_StartSize; }
			set { m_StartSize = value; }
		}

		public bool enableEmission
		{
			get { return m_EnableEmission; }
			set { m_EnableEmission = value; }
		}

		public bool isPlaying
		{
			get { return m_IsPlaying; }
		}

		public bool isStopped
		{
			get { return !m_IsPlaying; }
		}

		public void Play()
		{
			m_IsPlaying = true;
		}

		public void Stop()
		{
			m_IsPlaying = false;
		}

		public void Emit(int in_Count)
		{
		}

		public void Emit(Vector3 in_Position, Vector3 in_Velocity, float in_Size, float in_Lifetime, Color32 in_Color)
		{
		}
	}

	/// <summary>
	/// The host sets m_Length (seconds).
	/// </summary>
	public class AudioClip : Object
	{
		[SerializeField]
		private float m_Length;

		public float length
		{
			get { return m_Length; }
		}
	}

	/// <summary>
	/// No sound device: a played clip counts as playing for its length (divided by the pitch),
	/// or until stopped when it loops.
	/// </summary>
	public class AudioSource : Behaviour
	{
		[SerializeField]
		private AudioClip m_Clip;

		[SerializeField]
		private float m_Volume = 1f;

		[SerializeField]
		private float m_Pitch = 1f;

		[SerializeField]
		private bool m_Loop;

		private bool m_Started;
		private float m_StartTime;

		public AudioClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; }
		}

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		public float pitch
		{
			get { return m_Pitch; }
			set { m_Pitch = value; }
		}

		public bool loop
		{
			get { return m_Loop; }
			set { m_Loop = value; }
		}

		public bool isPlaying
		{
			get
			{
				return m_Started && m_Clip != null
					&& (m_Loop || Time.realtimeSinceStartup - m_StartTime < m_Clip.length / Mathf.Abs(m_Pitch));
			}
		}

		public void Play()
		{
			m_Started = true;
			m_StartTime = Time.realtimeSinceStartup;
		}

		public void Stop()
		{
			m_Started = false;
		}
	}

	/// <summary>
	/// Settings for a TextGenerator, made by Text.GetGenerationSettings.
	/// </summary>
	public struct TextGenerationSettings
	{
		public Vector2 generationExtents;
		public int fontSize;
		public float scaleFactor;
		public bool generateOutOfBounds;
	}

	/// <summary>
	/// No font is rasterised: a character is taken as half the font size wide and a line as 1.15
	/// times the font size high; words wrap at the width of the extents.
	/// </summary>
	public class TextGenerator
	{
		public float GetPreferredHeight(string in_Text, TextGenerationSettings in_Settings)
		{
			float charWidth = in_Settings.fontSize * 0.5f;
			float maxWidth = in_Settings.generationExtents.x;
			int lineCount = 0;
			foreach (string line in in_Text.Split('\n'))
			{
				lineCount++;
				float lineWidth = 0f;
				foreach (string word in line.Split(' '))
				{
					if (word.Length == 0)
					{
						continue;
					}
					float wordWidth = word.Length * charWidth;
					if (lineWidth > 0f && lineWidth + charWidth + wordWidth > maxWidth)
					{
						lineCount++;
						lineWidth = wordWidth;
					}
					else
					{
						lineWidth += (lineWidth > 0f ? charWidth : 0f) + wordWidth;
					}
				}
			}
			return lineCount * in_Settings.fontSize * 1.15f * in_Settings.scaleFactor;
		}
	}

	public enum CursorMode
	{
		Auto,
		ForceSoftware
	}

	public static class Cursor
	{
		public static bool visible = true;

		/// <summary>
		/// No cursor is drawn.
		/// </summary>
		public static void SetCursor(Texture2D in_Texture, Vector2 in_Hotspot, CursorMode in_CursorMode)
		{
		}
	}
}
