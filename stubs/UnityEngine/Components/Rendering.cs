// Stand-in for the Unity engine (UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer,
// LineRenderer, TrailRenderer, MeshFilter, Mesh, CombineInstance, Material, Shader, Texture,
// Texture2D, Light): nothing is drawn; the state the scripts set is kept and read back. As in Unity,
// the first read of Renderer.material(s) / MeshFilter.mesh gives the renderer its own copy of the
// shared asset. Renderer.bounds: a TextMesh's text box; else the mesh's bounds (MeshFilter or
// SkinnedMeshRenderer) through the transform; else a unit cube scaled by the lossy scale at the
// object's position.
// Layouts set: Renderer enabled, sharedMaterial / sharedMaterials, castShadows, receiveShadows;
// MeshFilter and SkinnedMeshRenderer sharedMesh; Mesh name, subMeshCount; Material name, shader,
// color, mainTexture; Texture name, width, height; Light intensity.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		[SerializeField] bool m_CastShadows = true;
		[SerializeField] bool m_ReceiveShadows = true;
		[SerializeField] bool m_UseLightProbes;

		// The materials this renderer copied for itself on first access.
		List<Material> m_instances = new List<Material>();

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool castShadows { get { return m_CastShadows; } set { m_CastShadows = value; } }
		public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
		public bool useLightProbes { get { return m_UseLightProbes; } set { m_UseLightProbes = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if(m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}
		public Material material { get { return Instance(0); } set { sharedMaterial = value; } }
		public Material[] materials
		{
			get
			{
				for(int i = 0; i < m_Materials.Length; i++) Instance(i);
				return sharedMaterials;
			}
			set { sharedMaterials = value; }
		}

		Material Instance(int i)
		{
			if(i >= m_Materials.Length) return null;
			Material m = m_Materials[i];
			if(m != null && !m_instances.Contains(m))
			{
				m = new Material(m);
				m.name = m_Materials[i].name + " (Instance)";
				m_Materials[i] = m;
				m_instances.Add(m);
			}
			return m;
		}

		public Bounds bounds
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				if(text != null) return text.TextBounds();
				SkinnedMeshRenderer skin = this as SkinnedMeshRenderer;
				MeshFilter filter = GetComponent<MeshFilter>();
				Mesh mesh = skin != null ? skin.sharedMesh : filter != null ? filter.sharedMesh : null;
				Transform t = transform;
				if(mesh == null || mesh.vertexCount == 0) return new Bounds(t.position, Collider.Abs(t.lossyScale));
				Bounds local = mesh.bounds, world = new Bounds(t.TransformPoint(local.min), Vector3.zero);
				for(int i = 1; i < 8; i++)
					world.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? local.max.x : local.min.x,
						(i & 2) != 0 ? local.max.y : local.min.y, (i & 4) != 0 ? local.max.z : local.min.z)));
				return world;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] Mesh m_Mesh;
		[SerializeField] Transform[] m_Bones = new Transform[0];

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
		public Transform[] bones { get { return (Transform[])m_Bones.Clone(); } set { m_Bones = value != null ? (Transform[])value.Clone() : new Transform[0]; } }
	}

	// LineRenderer keeps its points and widths for the host and tests (positions, startWidth,
	// endWidth); it starts with two points at the origin, as in Unity.
	public class LineRenderer : Renderer
	{
		internal Vector3[] positions = new Vector3[2];
		internal float startWidth = 1f, endWidth = 1f;

		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetVertexCount(int count) { System.Array.Resize(ref positions, Mathf.Max(0, count)); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class TrailRenderer : Renderer { }

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		bool m_own;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_own = false; } }
		public Mesh mesh
		{
			get
			{
				if(m_Mesh == null) { m_Mesh = new Mesh(); m_own = true; }
				if(!m_own)
				{
					Mesh copy = (Mesh)Instantiate(m_Mesh);
					copy.name = m_Mesh.name + " Instance";
					m_Mesh = copy;
					m_own = true;
				}
				return m_Mesh;
			}
			set { sharedMesh = value; }
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Color[] m_colors = new Color[0];

		public Mesh() { }

		public Color[] colors { get { return (Color[])m_colors.Clone(); } set { m_colors = (Color[])value.Clone(); } }
		public int vertexCount { get { return m_vertices.Length; } }
		public int subMeshCount { get; set; } = 1;
		public Bounds bounds { get; set; }

		public void Clear()
		{
			m_vertices = new Vector3[0];
			m_colors = new Color[0];
			bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if(m_vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(m_vertices[0], Vector3.zero);
			foreach(Vector3 v in m_vertices) b.Encapsulate(v);
			bounds = b;
		}

		// Appends each instance's mesh (vertices moved by its matrix when useMatrices); one submesh per
		// instance unless merged.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> verts = new List<Vector3>();
			List<Color> colors = new List<Color>();
			foreach(CombineInstance ci in combine)
			{
				if(ci.mesh == null) continue;
				foreach(Vector3 v in ci.mesh.m_vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
				colors.AddRange(ci.mesh.m_colors);
			}
			m_vertices = verts.ToArray();
			m_colors = colors.ToArray();
			subMeshCount = mergeSubMeshes ? 1 : combine.Length;
			RecalculateBounds();
		}
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		public Shader() { }

		// Every shader exists in the plain world: Find gives the one of that name.
		public static Shader Find(string name)
		{
			Shader s;
			if(!s_shaders.TryGetValue(name, out s) || s == null) s_shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	// Properties by name; an unset colour reads white (the usual shader default), an unset texture
	// scale one.
	public class Material : Object
	{
		Dictionary<string, object> m_props = new Dictionary<string, object>();

		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			CopyPropertiesFromMaterial(source);
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		T Get<T>(string key, T unset)
		{
			object v;
			return m_props.TryGetValue(key, out v) && v is T t ? t : unset;
		}

		public void SetFloat(string propertyName, float value) { m_props[propertyName] = value; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetColor(string propertyName, Color color) { m_props[propertyName] = color; }
		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetVector(string propertyName, Vector4 vector) { m_props[propertyName] = vector; }
		public void SetMatrix(string propertyName, Matrix4x4 matrix) { m_props[propertyName] = matrix; }
		public void SetTexture(string propertyName, Texture texture) { m_props[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_props[propertyName + "@offset"] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "@offset", Vector2.zero); }
		public void SetTextureScale(string propertyName, Vector2 scale) { m_props[propertyName + "@scale"] = scale; }
		public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "@scale", Vector2.one); }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			foreach(KeyValuePair<string, object> p in mat.m_props) m_props[p.Key] = p.Value;
		}
	}

	public class Texture : Object
	{
		public Texture() { }

		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public sealed class Light : Behaviour
	{
		[SerializeField] float m_Intensity = 1f;

		public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
	}
}
