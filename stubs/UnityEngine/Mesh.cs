// Part of the engine stand-in (Unity is not available here): Mesh (vertices and triangles by submesh; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		internal Vector3[] m_Vertices = new Vector3[0];
		List<int[]> m_Sub = new List<int[]> { new int[0] };
		int[] m_All;

		public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		// All submeshes' indices in order; setting it leaves one submesh.
		public int[] triangles
		{
			get => (int[])AllTriangles().Clone();
			set { m_Sub = new List<int[]> { value == null ? new int[0] : (int[])value.Clone() }; m_All = null; }
		}
		public int subMeshCount
		{
			get => m_Sub.Count;
			set { while (m_Sub.Count > value) m_Sub.RemoveAt(m_Sub.Count - 1); while (m_Sub.Count < value) m_Sub.Add(new int[0]); m_All = null; }
		}
		public int[] GetTriangles(int submesh) => (int[])m_Sub[submesh].Clone();
		public Bounds bounds
		{
			get
			{
				if (m_Vertices.Length == 0) return default;
				Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
				foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
				return b;
			}
		}

		internal int[] AllTriangles()
		{
			if (m_All != null) return m_All;
			List<int> all = new List<int>();
			foreach (int[] t in m_Sub) all.AddRange(t);
			return m_All = all.ToArray();
		}
	}
}
