// Stand-in for Unity: Renderer and its kinds (MeshRenderer, SkinnedMeshRenderer) and MeshFilter. They hold their
// materials and mesh; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		bool instanced;

		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingLayerID;
		public int sortingOrder;

		public bool isVisible
		{
			get { return false; }
		}

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set
			{
				shared = new Material[] { value };
				instanced = false;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set
			{
				shared = value != null ? (Material[])value.Clone() : new Material[0];
				instanced = false;
			}
		}

		/// <summary>This renderer's own copy of its first material, made on first use, as in Unity.</summary>
		public Material material
		{
			get
			{
				MakeInstances();
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				MakeInstances();
				return sharedMaterials;
			}
			set { sharedMaterials = value; }
		}

		void MakeInstances()
		{
			if (instanced)
			{
				return;
			}
			if (shared.Length == 0)
			{
				shared = new Material[] { null };
			}
			for (int i = 0; i < shared.Length; i++)
			{
				Material copy = shared[i] != null ? new Material(shared[i]) : new Material(Shader.Find("Standard"));
				copy.name = (shared[i] != null ? shared[i].name : "Default-Material") + " (Instance)";
				shared[i] = copy;
			}
			instanced = true;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public bool updateWhenOffscreen;
		public Transform rootBone;
		public Transform[] bones = new Transform[0];
	}

	public sealed class MeshFilter : Component
	{
		Mesh filterMesh;
		bool instanced;

		public Mesh sharedMesh
		{
			get { return filterMesh; }
			set
			{
				filterMesh = value;
				instanced = false;
			}
		}

		/// <summary>This filter's own copy of its mesh, made on first use, as in Unity.</summary>
		public Mesh mesh
		{
			get
			{
				if (!instanced)
				{
					filterMesh = filterMesh != null ? Instantiate(filterMesh) : new Mesh();
					instanced = true;
				}
				return filterMesh;
			}
			set { sharedMesh = value; }
		}
	}
}
