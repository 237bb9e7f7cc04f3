// Stand-in for UnityEngine's assets and scene components: blank Sprite/Texture/Font/AudioClip placeholders, a PNG encoder, AudioSource, Canvas, Camera, Renderers, 2D colliders and Physics2D picking.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; } = 64;
		public virtual int height { get; set; } = 64;
	}
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture2D : Texture
	{
		internal Color32[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color32[width * height]; }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
		// No picture is rendered here: reading the screen gives the blank (black) frame.
		public void ReadPixels(Rect source, int destX, int destY) { for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(0, 0, 0, 255); }
		public void Apply() { }
	}

	public static class ImageConversion
	{
		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			var raw = new MemoryStream();
			for (int y = tex.height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < tex.width; x++) { Color32 c = tex.pixels[y * tex.width + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] ihdr = new byte[13];
			BE(ihdr, 0, tex.width); BE(ihdr, 4, tex.height); ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void BE(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8]; BE(head, 0, data.Length);
			byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			byte[] tail = new byte[4]; BE(tail, 0, (int)~crc);
			s.Write(head, 0, 4); s.Write(body); s.Write(tail);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100;
		public Vector2 pivot { get; private set; }
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
		internal static Sprite Placeholder(string name) => new Sprite { name = Path.GetFileName(name), texture = new Texture2D(64, 64) { name = name }, rect = new Rect(0, 0, 64, 64) };
	}


	public class Shader : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; foreach (var p in source.props) props[p.Key] = p.Value; }
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public void SetFloat(string name, float value) => props[name] = value;
		/// <summary>
		/// Values set by property ID are stored under the ID's digits, so GetFloat by name never
		/// finds them, whereas Unity maps both forms to one property.
		/// </summary>
		public void SetFloat(int id, float value) => props[id.ToString()] = value;
		public float GetFloat(string name) => props.TryGetValue(name, out object v) && v is float f ? f : 0f;
		public void SetInt(string name, int value) => props[name] = value;
		public void SetTextureOffset(string name, Vector2 value) => props[name + "_ST_offset"] = value;
		public void SetTextureScale(string name, Vector2 value) => props[name + "_ST_scale"] = value;
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public class Font : Object { }


	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool isPlaying { get; private set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public float time { get; set; }
		public AudioClip lastOneShot { get; private set; }
		/// <summary>
		/// Nothing is heard, and isPlaying stays true until Stop or Pause, whereas Unity clears it
		/// when a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; time = 0; }
		public void Play(ulong delay) => Play();
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { lastOneShot = c; }
		public void PlayOneShot(AudioClip c, float volumeScale) { lastOneShot = c; }
	}

	public sealed class Canvas : Behaviour
	{
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool overrideSorting { get; set; }
		public Canvas rootCanvas { get { Canvas c = this; foreach (Canvas p in GetComponentsInParent<Canvas>(true)) c = p; return c; } }
		public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>(true) == null;
	}
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	// Screen and world share one plane here: a screen point is the world point with the same x and y.
	public class Camera : Behaviour
	{
		/// <summary>
		/// Any camera found counts here, unlike Unity, which picks an enabled camera tagged
		/// MainCamera.
		/// </summary>
		public static Camera main => Object.FindObjectOfType<Camera>();
		public float fieldOfView { get; set; } = 60;
		public float depth { get; set; }
		public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(p.x, p.y, transform.position.z + p.z);
		public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x, p.y, p.z - transform.position.z);
		public Ray ScreenPointToRay(Vector3 p) => new Ray(new Vector3(p.x, p.y, transform.position.z), Vector3.forward);
	}
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; } = new Material((Shader)null);
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		/// <summary>
		/// A unit cube at the object's position whatever the sprite or scale, unlike Unity's bounds
		/// of what is actually drawn.
		/// </summary>
		public Bounds bounds => new Bounds(transform.position, Vector3.one);
	}
	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public Vector2 size { get; set; } = Vector2.one;
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		public bool isTrigger { get; set; }
		internal virtual Rect Area() => new Rect(-0.5f, -0.5f, 1, 1);
		/// <summary>
		/// Rotation is ignored here, while Unity's bounds enclose the rotated shape.
		/// </summary>
		public Bounds bounds { get { Rect r = Area(); Vector3 s = transform.lossyScale; return new Bounds(transform.position + new Vector3((offset.x + r.center.x) * s.x, (offset.y + r.center.y) * s.y), new Vector3(r.width * Math.Abs(s.x), r.height * Math.Abs(s.y), 0)); } }
		public bool OverlapPoint(Vector2 p) { Bounds b = bounds; return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y; }
	}
	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		internal override Rect Area() => new Rect(-size.x / 2, -size.y / 2, size.x, size.y);
	}
	public sealed class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
		/// <summary>
		/// Only the polygon's bounding rectangle is kept, so OverlapPoint also hits its empty
		/// corners, unlike Unity, which tests the polygon itself.
		/// </summary>
		internal override Rect Area() { float x0 = points.Min(p => p.x), y0 = points.Min(p => p.y); return new Rect(x0, y0, points.Max(p => p.x) - x0, points.Max(p => p.y) - y0); }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Transform transform => collider?.transform;
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
		public static implicit operator bool(RaycastHit2D h) => h.collider != null;
	}

	// Picking by point: the enabled 2D colliders of active objects whose bounds hold the point, the last in the hierarchy first.
	public static class Physics2D
	{
		public const int DefaultRaycastLayers = -5;
		static IEnumerable<Collider2D> At(Vector2 p, int mask) => Engine.AllObjects().Reverse()
			.Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
			.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled && c.OverlapPoint(p));
		public static Collider2D OverlapPoint(Vector2 point) => At(point, DefaultRaycastLayers).FirstOrDefault();
		public static Collider2D OverlapPoint(Vector2 point, int layerMask) => At(point, layerMask).FirstOrDefault();
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers);
		/// <summary>
		/// Direction and distance are ignored: only a collider holding the origin is hit, with
		/// distance 0, where Unity casts along the ray.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Collider2D c = At(origin, layerMask).FirstOrDefault();
			return new RaycastHit2D { collider = c, point = origin };
		}
	}
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }
	public class Rigidbody2D : Component { public RigidbodyType2D bodyType { get; set; } }
}

namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object
	{
		/// <summary>
		/// Any name gives a new blank sprite on each call, where Unity returns null for a sprite
		/// not in the atlas.
		/// </summary>
		public Sprite GetSprite(string name) => Sprite.Placeholder(name);
	}
}

namespace UnityEngine.Assertions
{
	public static class Assert { }
}

namespace UnityEngine.Rendering
{
	public sealed class SortingGroup : Behaviour { }
}
