// Part of the engine stand-in (Unity is not available here): Transform (hierarchy, local and world position, rotation, scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 lp = Vector3.zero, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;
		Transform up_;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => up_ == null ? lp : up_.TransformPoint(lp);
			set => lp = up_ == null ? value : up_.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => up_ == null ? lr : up_.rotation * lr;
			set => lr = up_ == null ? value : Quaternion.Inverse(up_.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => up_ == null ? ls : Vector3.Scale(up_.lossyScale, ls);
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Transform parent { get => up_; set => SetParent(value, true); }
		public void SetParent(Transform parent) => SetParent(parent, true);

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if ((object)parent == up_) return;
			for (Transform t = parent; t != null; t = t.up_)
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
				ls = up_ == null ? ws : Div(ws, up_.lossyScale);
			});
		}

		// Only for objects being built (no activation changes, local values kept).
		internal void Attach(Transform parent)
		{
			up_ = parent;
			parent.children.Add(this);
		}

		internal void Detach()
		{
			up_?.children.Remove(this);
			up_ = null;
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.up_ != null) t = t.up_;
				return t;
			}
		}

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
			Vector3 v = lr * Vector3.Scale(ls, p) + lp;
			return up_ == null ? v : up_.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = up_ == null ? p : up_.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(lr) * (v - lp), ls);
		}


		static float Div(float a, float b) => b == 0 ? 0 : a / b;
		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));
	}
}
