// Stands in for Unity's rendering and animation classes (Camera, Light, Material, Renderer, Mesh, Texture2D,
// Sprite, Animator, Animation, GUITexture/GUIText): nothing is drawn; they keep their state for the scripts.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float farClipPlane = 1000f;

		/// <summary>The first enabled camera on an active object in the scene.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.All<Camera>())
					if (c.isActiveAndEnabled) return c;
				return null;
			}
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public float range = 10f;
		public Color color = Color.white;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		internal Renderer owner;   // the renderer this material is the own instance of

		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;

		public Material sharedMaterial { get => mat; set => mat = value; }

		/// <summary>This renderer's own copy of its material, made on first read (as Unity does).</summary>
		public Material material
		{
			get
			{
				if (mat != null && !ReferenceEquals(mat.owner, this)) mat = new Material(mat) { name = mat.name + " (Instance)", owner = this };
				return mat;
			}
			set
			{
				mat = value;
				if (value != null && ReferenceEquals(value.owner, null)) value.owner = this;
			}
		}

		public Material[] sharedMaterials { get => mat == null ? new Material[0] : new[] { mat }; set => mat = value != null && value.Length > 0 ? value[0] : null; }
		public Material[] materials { get => material == null ? new Material[0] : new[] { material }; set => sharedMaterials = value; }
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		Mesh m;

		public Mesh sharedMesh { get => m; set => m = value; }

		/// <summary>This filter's own copy of its mesh, made on first read (as Unity does).</summary>
		public Mesh mesh
		{
			get
			{
				if (m != null && !ReferenceEquals(m.owner, this)) m = m.Copy(m.name + " Instance", this);
				return m;
			}
			set
			{
				m = value;
				if (value != null && ReferenceEquals(value.owner, null)) value.owner = this;
			}
		}
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector2[] uvs = new Vector2[0], uv2s = new Vector2[0];
		Vector4[] tans = new Vector4[0];
		Color[] cols = new Color[0];
		List<int[]> subs = new List<int[]> { new int[0] };
		internal MeshFilter owner;   // the mesh filter this mesh is the own instance of

		public Mesh() { }

		internal Mesh Copy(string newName, MeshFilter newOwner)
		{
			// arrays are never changed in place, so the copy may share them
			return new Mesh { name = newName, owner = newOwner, verts = verts, norms = norms, uvs = uvs, uv2s = uv2s,
				tans = tans, cols = cols, subs = new List<int[]>(subs) };
		}

		static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

		public Vector3[] vertices { get => Copy(verts); set => verts = Copy(value); }
		public Vector3[] normals { get => Copy(norms); set => norms = Copy(value); }
		public Vector2[] uv { get => Copy(uvs); set => uvs = Copy(value); }
		public Vector2[] uv2 { get => Copy(uv2s); set => uv2s = Copy(value); }
		public Vector4[] tangents { get => Copy(tans); set => tans = Copy(value); }
		public Color[] colors { get => Copy(cols); set => cols = Copy(value); }

		/// <summary>All sub-meshes' indices; setting makes a single sub-mesh.</summary>
		public int[] triangles
		{
			get { var all = new List<int>(); foreach (int[] s in subs) all.AddRange(s); return all.ToArray(); }
			set { subMeshCount = 1; SetTriangles(value, 0); }
		}

		public int subMeshCount
		{
			get => subs.Count;
			set
			{
				if (value < 0) throw new ArgumentException("subMeshCount must be >= 0");
				while (subs.Count > value) subs.RemoveAt(subs.Count - 1);
				while (subs.Count < value) subs.Add(new int[0]);
			}
		}

		public int[] GetTriangles(int submesh)
		{
			if (submesh < 0 || submesh >= subs.Count) throw new IndexOutOfRangeException("Failed getting triangles. Submesh index is out of bounds.");
			return Copy(subs[submesh]);
		}

		/// <summary>Refuses indices outside the vertices, as Unity does: set the vertices first.</summary>
		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh < 0 || submesh >= subs.Count) throw new ArgumentException("Failed setting triangles. Submesh index is out of bounds.");
			triangles = Copy(triangles);
			if (triangles.Length % 3 != 0) throw new ArgumentException("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
			foreach (int i in triangles)
				if (i < 0 || i >= verts.Length) throw new ArgumentException("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + triangles.Length + ", VertexCount: " + verts.Length);
			subs[submesh] = triangles;
		}

		public void Clear()
		{
			verts = new Vector3[0]; norms = new Vector3[0]; uvs = new Vector2[0]; uv2s = new Vector2[0];
			tans = new Vector4[0]; cols = new Color[0];
			for (int i = 0; i < subs.Count; i++) subs[i] = new int[0];
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; internal set; }
		public virtual int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		byte[] rgba;   // rows top to bottom, 4 bytes a pixel, as decoded; null until an image is loaded

		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>Decodes PNG or JPEG data and takes its size; false (size kept) when it cannot.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0) return false;
			try
			{
				var img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
				if (img == null || img.Data == null) return false;
				width = img.Width;
				height = img.Height;
				rgba = img.Data;
				return true;
			}
			catch (Exception) { return false; }
		}

		/// <summary>The pixels as a PNG file (RGBA, 8 bits); a texture without an image is white.</summary>
		public byte[] EncodeToPNG()
		{
			int w = Math.Max(width, 1), h = Math.Max(height, 1);
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
				for (int y = 0; y < h; y++)
				{
					z.WriteByte(0);
					if (rgba != null && rgba.Length >= w * h * 4) z.Write(rgba, y * w * 4, w * 4);
					else for (int i = 0; i < w * 4; i++) z.WriteByte(255);
				}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new byte[13];
			BE(ihdr, 0, (uint)w); BE(ihdr, 4, (uint)h);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			var b = new byte[12 + data.Length];
			BE(b, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			Array.Copy(data, 0, b, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
			}
			BE(b, 8 + data.Length, ~crc);
			s.Write(b);
		}
	}

	public enum SpriteMeshType { FullRect, Tight }

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight)
		{
			if (texture == null) return null;
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
		}
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class RuntimeAnimatorController : Object
	{
		AnimationClip[] clips = new AnimationClip[0];
		public AnimationClip[] animationClips { get => (AnimationClip[])clips.Clone(); set => clips = (AnimationClip[])(value ?? new AnimationClip[0]).Clone(); }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		Dictionary<string, bool> bools;

		public void SetBool(string name, bool value) { (bools ??= new Dictionary<string, bool>())[name] = value; }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public int playCount;   // every Play() call
		float startTime = float.NegativeInfinity;

		/// <summary>Plays the default clip from its start; false when there is none (as in Unity).</summary>
		public bool Play()
		{
			playCount++;
			if (clip == null) return false;
			startTime = Time.time;
			return true;
		}
		public void Rewind() { if (isPlaying) startTime = Time.time; }
		public void Stop() { startTime = float.NegativeInfinity; }
		public bool isPlaying => clip != null && Time.time - startTime < clip.length;
	}

	public class GUIElement : Behaviour { }

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class GUIText : GUIElement
	{
		public string text = "";
	}
}
