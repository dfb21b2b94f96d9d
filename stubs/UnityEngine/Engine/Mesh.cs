// Stand-in for Unity: Mesh, its vertices, uvs and triangles as plain arrays. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] meshVertices = new Vector3[0];
		Vector2[] meshUv = new Vector2[0];
		int[] meshTriangles = new int[0];

		public Mesh()
		{
		}

		/// <summary>A copy of the vertices, as in Unity.</summary>
		public Vector3[] vertices
		{
			get { return (Vector3[])meshVertices.Clone(); }
			set { meshVertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])meshUv.Clone(); }
			set { meshUv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}

		public int[] triangles
		{
			get { return (int[])meshTriangles.Clone(); }
			set { meshTriangles = value != null ? (int[])value.Clone() : new int[0]; }
		}

		public int vertexCount
		{
			get { return meshVertices.Length; }
		}

		public void SetVertices(List<Vector3> inVertices)
		{
			meshVertices = inVertices != null ? inVertices.ToArray() : new Vector3[0];
		}

		public void GetVertices(List<Vector3> vertices)
		{
			vertices.Clear();
			vertices.AddRange(meshVertices);
		}

		public void SetUVs(int channel, List<Vector2> uvs)
		{
			if (channel == 0)
			{
				meshUv = uvs != null ? uvs.ToArray() : new Vector2[0];
			}
		}

		public void Clear()
		{
			meshVertices = new Vector3[0];
			meshUv = new Vector2[0];
			meshTriangles = new int[0];
		}

		public void RecalculateBounds()
		{
		}

		public void RecalculateNormals()
		{
		}
	}
}
