// Stand-in for Unity's rendering, audio and animation classes. Nothing is drawn or heard: renderers,
// materials and textures hold their values (PNG data is really decoded and encoded, through BigGustave),
// an AudioSource is a clock on game time and an Animator's state time grows with game time.
using System;
using System.Collections.Generic;
using BigGustave;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class Renderer : Component
	{
		Material m_Material = new Material();
		[NonSerialized] bool m_Instanced;	// Instantiate's copy shares the material until it reads its own

		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;

		public Material sharedMaterial
		{
			get { return m_Material; }
			set { m_Material = value; m_Instanced = false; }
		}

		// Like Unity, the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!m_Instanced && m_Material != null)
				{
					m_Material = new Material(m_Material);
					m_Instanced = true;
				}
				return m_Material;
			}
		}

		// A unit square scaled by the transform (there is no mesh or sprite geometry).
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(new Vector3(1f, 1f, 0f), transform.lossyScale)); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer
	{
	}

	// Shader properties by name; "_Color" (white at first) is color.
	public class Material : Object
	{
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		public Texture mainTexture;

		public Material() { m_Colors["_Color"] = Color.white; }

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Floats = new Dictionary<string, float>(source.m_Floats);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public Color GetColor(string propertyName) { Color c; m_Colors.TryGetValue(propertyName, out c); return c; }
		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }
		public float GetFloat(string propertyName) { float f; m_Floats.TryGetValue(propertyName, out f); return f; }
		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture };
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		// RGBA bytes, row 0 at the bottom as in Unity's pixel coordinates.
		byte[] m_Pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new byte[width * height * 4];
		}

		// PNG only. Like Unity, the texture takes the image's size.
		public bool LoadImage(byte[] data)
		{
			Png png;
			try { png = Png.Open(data); }
			catch (Exception) { return false; }
			width = png.Width;
			height = png.Height;
			m_Pixels = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Pixel p = png.GetPixel(x, height - 1 - y);
					int i = (y * width + x) * 4;
					m_Pixels[i] = p.R; m_Pixels[i + 1] = p.G; m_Pixels[i + 2] = p.B; m_Pixels[i + 3] = p.A;
				}
			return true;
		}

		public byte[] EncodeToPNG()
		{
			// Always with alpha: BigGustave cannot read back the palette image it writes without one.
			PngBuilder builder = PngBuilder.Create(width, height, true);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int i = (y * width + x) * 4;
					builder.SetPixel(new Pixel(m_Pixels[i], m_Pixels[i + 1], m_Pixels[i + 2], m_Pixels[i + 3], false), x, height - 1 - y);
				}
			return builder.Save();
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; private set; }
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	// A clock on game time: time runs from Play at pitch speed until it reaches clip.length (wraps when loop).
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		float m_Pitch = 1f;

		// Play state, not copied by Instantiate.
		[NonSerialized] bool m_Playing;
		[NonSerialized] float m_Time;	// position at game time m_Since
		[NonSerialized] float m_Since;

		public float pitch { get { return m_Pitch; } set { Advance(); m_Pitch = value; } }
		public bool isPlaying { get { Advance(); return m_Playing; } }
		public float time { get { Advance(); return m_Time; } set { Advance(); m_Time = value; } }

		// Goes on from where time was set; restarts if already playing.
		public void Play()
		{
			Advance();
			if (m_Playing)
				m_Time = 0f;
			m_Playing = true;
			m_Since = Time.time;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Time = 0f;
		}

		void Advance()
		{
			if (!m_Playing)
				return;
			m_Time += (Time.time - m_Since) * m_Pitch;
			m_Since = Time.time;
			float length = clip != null ? clip.length : 0f;
			if (loop && length > 0f)
				m_Time = Mathf.Repeat(m_Time, length);
			else if (m_Time >= length)
				Stop();
		}

		void OnEnable()
		{
			if (playOnAwake)
				Play();
		}

		void OnDisable() { Stop(); }
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	// Legacy animation: plays its clip from Play on game time; only Once/Default end (after clip.length).
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		[NonSerialized] float m_Start = -1f;

		public bool Play()
		{
			if (clip == null)
				return false;
			m_Start = Time.time;
			return true;
		}

		public bool isPlaying
		{
			get
			{
				if (m_Start < 0f || clip == null)
					return false;
				return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever
					|| Time.time - m_Start < clip.length;
			}
		}
	}

	public struct AnimatorStateInfo
	{
		float m_NormalizedTime;

		internal AnimatorStateInfo(float normalizedTime) { m_NormalizedTime = normalizedTime; }

		public float normalizedTime { get { return m_NormalizedTime; } }
	}

	// One state of length 1 s on one layer: normalizedTime grows by deltaTime * speed each frame.
	public class Animator : Behaviour
	{
		public float speed = 1f;
		readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		[NonSerialized] float m_NormalizedTime;

		public void SetBool(string name, bool value) { m_Bools[name] = value; }
		public bool GetBool(string name) { bool v; m_Bools.TryGetValue(name, out v); return v; }

		public void Play(int stateNameHash, int layer, float normalizedTime) { m_NormalizedTime = normalizedTime; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(m_NormalizedTime); }

		// Stable 32-bit FNV-1a hash of the name.
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name)
				h = (h ^ c) * 16777619;
			return (int)h;
		}

		void Update() { m_NormalizedTime += Time.deltaTime * speed; }
	}
}
