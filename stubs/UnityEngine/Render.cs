// Stand-in for the Unity engine: drawing, cameras, sound and animation are not rebuilt; these
// components hold the values set on them, and text set on a TextMesh shows in the trace.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public partial class Material : Object {
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureScale = Vector2.one;
		public Shader shader;
		Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader s) { shader = s; }
		public Material(Material m) { color = m.color; mainTexture = m.mainTexture; shader = m.shader; name = m.name; props = new Dictionary<string, object>(m.props); }
	}

	public partial class Shader : Object {
		public static void WarmupAllShaders() { }
	}

	public partial class Renderer : Component {
		public bool enabled = true;
		Material shared, own;
		// Like Unity, the first use of .material gives this renderer its own copy.
		public Material material {
			get { if (own == null) { own = shared == null ? new Material((Shader)null) : new Material(shared); shared = own; } return own; }
			set { shared = own = value; }
		}
		internal void Detach() { own = null; }
	}
	public partial class MeshRenderer : Renderer { }
	public partial class LineRenderer : Renderer { }
	public partial class SpriteRenderer : Renderer {
		public Sprite sprite;
	}

	public partial class Texture : Object {
		public int width, height;
	}
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public partial class Texture2D : Texture {
		Color[] pixels;
		public Texture2D(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }
		public Texture2D(int w, int h, TextureFormat f, bool mip) : this(w, h) { }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public void Apply() { }
		public void ReadPixels(Rect r, int x, int y) { }
		/// <summary>
		/// This is always an empty array, whereas Unity returns the texture encoded as PNG.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[0]; }
		public void Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }
		// A blank texture of the image's size (PNG header; other formats 1x1).
		public bool LoadImage(byte[] data) {
			var t = FromBytes(data);
			Resize(t.width, t.height);
			// This returns true for any data, even bytes that are no image, where Unity returns
			// false. The pixels stay blank.
			return true;
		}
		internal static Texture2D FromBytes(byte[] d) {
			if (d != null && d.Length >= 24 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
				return new Texture2D(d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19], d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23]);
			return new Texture2D(1, 1);
		}
	}

	public partial class Sprite : Object {
		public Texture2D texture;
		public Rect rect, textureRect;
		public Vector2 pivot;
		public float pixelsPerUnit = 100;
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
		public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) { return Create(t, r, pivot, 100); }
		public static Sprite Create(Texture2D t, Rect r, Vector2 pivot, float ppu) { return new Sprite { texture = t, rect = r, textureRect = r, pivot = pivot, pixelsPerUnit = ppu, name = t == null ? "" : t.name }; }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public partial class Font : Object { }

	public partial class TextMesh : Component {
		string value = "";
		public Color color = Color.white;
		public string text {
			get { return value; }
			set { this.value = value; Engine.Log("text: " + name + ": " + value); }
		}
	}

	public partial class Camera : Behaviour {
		public bool orthographic;
		public float orthographicSize = 5, fieldOfView = 60;
		public Color backgroundColor;
		/// <summary>
		/// This falls back to any enabled camera when none is tagged MainCamera, where Unity gives
		/// null.
		/// </summary>
		public static Camera main { get { return FindObjectsOfType<Camera>().Where(c => c.isEnabled).OrderByDescending(c => c.CompareTag("MainCamera")).FirstOrDefault(); } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		// Half extents of the view at distance d in front of the camera.
		Vector2 Half(float d) {
			float h = orthographic ? orthographicSize : d * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return new Vector2(h * aspect, h);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z)); }
		public Vector3 ViewportToWorldPoint(Vector3 p) {
			Vector2 h = Half(p.z);
			return transform.position + transform.rotation * new Vector3((p.x * 2 - 1) * h.x, (p.y * 2 - 1) * h.y, p.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 w) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			Vector2 h = Half(l.z);
			return new Vector3((l.x / h.x + 1) / 2, (l.y / h.y + 1) / 2, l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w) { Vector3 v = WorldToViewportPoint(w); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Ray ScreenPointToRay(Vector3 p) {
			if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
			Vector3 o = transform.position;
			return new Ray(o, ScreenToWorldPoint(new Vector3(p.x, p.y, 1)) - o);
		}
	}
	public partial class Light : Behaviour { }

	public partial class AudioClip : Object { }
	public partial class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, playOnAwake = true, ignoreListenerVolume;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// No sound plays, and isPlaying stays true until Stop or Pause, even for a clip that would
		/// have ended in Unity.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void PlayDelayed(float d) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}
	public partial class AudioListener : Behaviour {
		public static float volume = 1;
	}

	public partial class AnimationClip : Object { }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer, StopAll }
	public partial class AnimationState {
		public string name;
		public bool enabled;
	}
	public partial class Animation : Behaviour {
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;
		public AnimationClip clip;
		/// <summary>
		/// An unknown name creates a new state here, where Unity's indexer gives null.
		/// </summary>
		public AnimationState this[string n] { get { AnimationState s; if (!states.TryGetValue(n, out s)) states[n] = s = new AnimationState { name = n }; return s; } }
		public bool Play() { return Play(clip == null ? "default" : clip.name); }
		/// <summary>
		/// This is always true, even without a clip of that name, where Unity returns false.
		/// </summary>
		public bool Play(string n) { playing = n; this[n].enabled = true; return true; }
		public void CrossFade(string n) { Play(n); }
	}
	public partial class RuntimeAnimatorController : Object { }
	public partial class Animator : Behaviour {
		public Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetTrigger(string n) { parameters[n] = true; }
	}

	public partial class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public Color startColor = Color.white;
		public bool enableEmission = true;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
