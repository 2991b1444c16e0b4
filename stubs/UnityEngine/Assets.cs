// Stand-in for Unity 3's assets and rendering and sound components (Texture, Texture2D, Font,
// AudioClip, Material, Mesh, Renderer, Camera, CameraClearFlags, AudioSource, AudioListener); not
// the engine. Nothing is drawn or heard: the host reads the scene, the meshes and the playing
// sounds as text. Art and sound are blank placeholders with a name and a size or a length.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Font : Object
	{
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class Material : Object
	{
		private Dictionary<string, Color> mColors = new Dictionary<string, Color>();

		public Texture mainTexture;

		public void SetColor(string propertyName, Color color)
		{
			mColors[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			Color color;
			mColors.TryGetValue(propertyName, out color);
			return color;
		}
	}

	/// <summary>
	/// Arrays are copied when assigned, as the engine does, so the mesh holds what was pushed last.
	/// </summary>
	public class Mesh : Object
	{
		private Vector3[] mVertices = new Vector3[0];
		private Vector2[] mUV = new Vector2[0];
		private Color[] mColors = new Color[0];
		private int[] mTriangles = new int[0];

		public Vector3[] vertices
		{
			get { return mVertices; }
			set { mVertices = (Vector3[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return mUV; }
			set { mUV = (Vector2[])value.Clone(); }
		}

		public Color[] colors
		{
			get { return mColors; }
			set { mColors = (Color[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return mTriangles; }
			set { mTriangles = (int[])value.Clone(); }
		}

		/// <summary>
		/// Bounds only serve the engine's culling, which the stand-in does not do.
		/// </summary>
		public void RecalculateBounds()
		{
		}
	}

	public class Renderer : Component
	{
		private Material mMaterial;

		public Material material
		{
			get
			{
				if (mMaterial == null)
				{
					mMaterial = new Material();
				}
				return mMaterial;
			}
		}

		/// <summary>
		/// The stand-in draws nothing itself: the host's text screen reads the scene.
		/// </summary>
		public void Render(int material)
		{
		}
	}

	public enum CameraClearFlags
	{
		Skybox,
		SolidColor
	}

	public class Camera : Behaviour
	{
		public CameraClearFlags clearFlags;

		/// <summary>
		/// The first enabled camera on an active object.
		/// </summary>
		public static Camera main
		{
			get
			{
				List<Camera> cameras = Engine.Components<Camera>();
				return cameras.Count == 0 ? null : cameras[0];
			}
		}
	}

	/// <summary>
	/// isPlaying holds from Play until Stop or until a clip that does not loop has run its length;
	/// PlayOneShot plays beside it and leaves it alone.
	/// </summary>
	public class AudioSource : Behaviour
	{
		private float mVolume = 1.0f;
		private bool mPlaying;
		private float mTime;

		public AudioClip clip;
		public bool loop;

		public float volume
		{
			get { return mVolume; }
			set { mVolume = Mathf.Clamp(value, 0, 1); }
		}

		public bool isPlaying
		{
			get { return mPlaying; }
		}

		public void Play()
		{
			mPlaying = clip != null;
			mTime = 0;
		}

		public void Stop()
		{
			mPlaying = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1.0f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		internal void Advance(float deltaTime)
		{
			if (!mPlaying || AudioListener.pause)
			{
				return;
			}
			mTime += deltaTime;
			if (!loop && mTime >= clip.length)
			{
				mPlaying = false;
			}
		}
	}

	public static class AudioListener
	{
		public static bool pause;
		public static float volume = 1.0f;
	}
}
