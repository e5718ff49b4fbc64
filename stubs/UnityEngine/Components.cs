// Stand-in for Unity 4's engine components (headless, no rendering): renderers and materials, textures,
// text meshes, GUITexture/GUIText with screen-rect hit tests, audio and particle state, and a perspective
// Camera for screen <-> world mapping.
using System;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Material(string name) { this.name = name; }
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset; }
	}

	public class Texture : Object { public int width, height; }

	public class Texture2D : Texture
	{
		public byte[] bytes;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		internal bool instanced;
		public Material sharedMaterial { get => shared; set { shared = value; instanced = false; } }
		// The first read makes this renderer's own copy of the shared material, as Unity does.
		public Material material
		{
			get
			{
				if (!instanced && shared != null) { shared = new Material(shared) { name = shared.name + " (Instance)" }; instanced = true; }
				return shared;
			}
			set { shared = value; instanced = true; }
		}
		public Bounds bounds => Physics.Box(transform, Vector3.zero, Vector3.one);
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class TrailRenderer : Renderer { public float time = 5; }

	public class TextMesh : Component { public string text = ""; }

	public class GUIElement : Behaviour
	{
		public virtual Rect GetScreenRect() => new Rect(transform.position.x * Screen.width, transform.position.y * Screen.height, 0, 0);
		public bool HitTest(Vector3 screenPosition) => GetScreenRect().Contains(screenPosition);
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		// Viewport position times the screen plus the pixel inset; a non-zero scale adds a screen-sized
		// part centred on the position, as Unity does.
		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			return new Rect(p.x * Screen.width - w / 2 + pixelInset.x, p.y * Screen.height - h / 2 + pixelInset.y, w + pixelInset.width, h + pixelInset.height);
		}
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public Font font;
		public Color color = Color.white;
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public class ParticleSystem : Component
	{
		public float startSpeed = 5;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}

	public class ParticleEmitter : Component
	{
		public Vector3 worldVelocity;
		public bool emit = true;
		public void Emit() { }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
		public float aspect => (float)Screen.width / Screen.height;
		public static Camera main => Host.FindObject(g => g.tag == "MainCamera" && g.camera != null)?.camera;
		float TanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

		// Pixel coordinates from the bottom-left corner; z is the depth in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float t = TanHalf;
			return new Vector3((v.x / (v.z * t * aspect) + 1) / 2 * Screen.width, (v.y / (v.z * t) + 1) / 2 * Screen.height, v.z);
		}

		// From the near plane through the pixel.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float t = TanHalf;
			var d = new Vector3((2 * position.x / Screen.width - 1) * t * aspect, (2 * position.y / Screen.height - 1) * t, 1);
			return new Ray(transform.position + transform.rotation * (d * nearClipPlane), transform.rotation * d);
		}
	}
}
