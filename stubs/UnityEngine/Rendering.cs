// A stand-in for the Unity engine's rendering types (not the engine): they hold their values; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		/// <summary>One material: material and sharedMaterial are the same here.</summary>
		public Material sharedMaterial;
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class Shader : Object { }

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

		public Material() { }
		public Material(Shader shader) { this.shader = shader; }

		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetVector(string name, Vector4 value) { vectors[name] = value; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0];
		public int[] triangles = new int[0];
		public Bounds bounds;

		/// <summary>The normals serve only the drawing: nothing is drawn here.</summary>
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		/// <summary>One mesh: mesh and sharedMesh are the same here.</summary>
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class Sprite : Object { }

	public class Font : Object { }

	public class TerrainData : Object
	{
		public Vector3 size;
		/// <summary>The ground height at a point (x, z) of the terrain's own space; unset, the terrain is flat at 0.</summary>
		internal Func<float, float, float> height;
	}

	public class Terrain : Behaviour
	{
		public TerrainData terrainData;

		/// <summary>The first active and enabled Terrain in the scene.</summary>
		public static Terrain activeTerrain
		{
			get { return Engine.objects.Select(g => g.GetComponent<Terrain>()).FirstOrDefault(t => t != null && t.isActiveAndEnabled); }
		}

		/// <summary>The height at a world position, measured from the terrain's own position, as in the engine.</summary>
		public float SampleHeight(Vector3 worldPosition)
		{
			Vector3 p = worldPosition - transform.position;
			return terrainData.height == null ? 0 : terrainData.height(p.x, p.z);
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>The first active and enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get { return Engine.objects.Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.isActiveAndEnabled); }
		}
	}

	public class Light : Behaviour { }
}
