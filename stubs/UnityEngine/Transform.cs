// Part of the engine stand-in (Unity is not available here): Transform (hierarchy, local and world position, rotation, scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 m_LocalPosition = Vector3.zero, m_LocalScale = Vector3.one;
		Quaternion m_LocalRotation = Quaternion.identity;
		Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
		public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
			set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
			set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Transform parent { get => m_Parent; set => SetParent(value, true); }
		public void SetParent(Transform parent) => SetParent(parent, true);

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if ((object)parent == m_Parent) return;
			for (Transform t = parent; t != null; t = t.m_Parent)
				if (t == this) { Debug.LogError("SetParent: " + name + " can't be its own ancestor"); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			gameObject.ChangeActivity(() =>
			{
				Detach();
				if (parent != null) Attach(parent);
				if (!worldPositionStays) return;
				position = wp;
				rotation = wr;
				m_LocalScale = m_Parent == null ? ws : Div(ws, m_Parent.lossyScale);
			});
		}

		// Only for objects being built (no activation changes, local values kept).
		internal void Attach(Transform parent)
		{
			m_Parent = parent;
			parent.children.Add(this);
		}

		internal void Detach()
		{
			m_Parent?.children.Remove(this);
			m_Parent = null;
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_Parent != null) t = t.m_Parent;
				return t;
			}
		}

		/// <summary>
		/// Enumerates a copy of the child list, so a foreach that reparents children still visits
		/// every child the object had when the loop began; Unity's enumerator walks the live child
		/// list by index, so moving children out during the loop there skips some of them.
		/// </summary>
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		// A child by name, or a path of names below this one; inactive children count.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.Find(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
			return m_Parent == null ? v : m_Parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition), m_LocalScale);
		}


		static float Div(float a, float b) => b == 0 ? 0 : a / b;
		internal static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));
	}
}
