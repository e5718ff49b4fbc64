// Stand-in for Unity 4's Transform (headless): local position/rotation/scale under a parent, world values
// through the parent chain, Euler angles in Unity's Z-X-Y order, parenting that keeps the world pose.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform p;
		internal List<Transform> children = new List<Transform>();
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;
		internal Transform() { }

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 position { get => p == null ? lp : p.TransformPoint(lp); set => lp = p == null ? value : p.InverseTransformPoint(value); }
		public Quaternion rotation { get => p == null ? lr : p.rotation * lr; set => lr = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
		public Vector3 lossyScale => p == null ? ls : Vector3.Scale(p.lossyScale, ls);
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public Transform root => p == null ? this : p.root;
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];

		// Unity's transform.parent = x keeps the world position, rotation and scale.
		public Transform parent
		{
			get => p;
			set
			{
				if (ReferenceEquals(value, p)) return;
				bool was = go.activeInHierarchy;
				var before = was ? Host.ActiveTree(go) : null;
				Vector3 pos = position, sc = lossyScale;
				Quaternion rot = rotation;
				Detach();
				if (value == null) { if (!go.prefab) Host.roots.Add(go); }
				else { p = value; value.children.Add(this); }
				position = pos;
				rotation = rot;
				localScale = p == null ? sc : Div(sc, p.lossyScale);
				if (Host.building) return;
				if (!was && go.activeInHierarchy) Host.Activate(go);
				else if (was && !go.activeInHierarchy) Host.Deactivated(before);
			}
		}

		internal void Detach()
		{
			if (p != null) { p.children.Remove(this); p = null; }
			else Host.roots.Remove(go);
		}

		// Direct children by name; "a/b" paths go down level by level.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (var part in name.Split('/'))
				if ((t = t.children.Find(c => c.name == part)) == null) return null;
			return t;
		}
		public Transform FindChild(string name) => Find(name);

		/// <summary>
		/// Unity's Translate also has overloads taking a Space or three floats; only the
		/// local-space vector form exists here.
		/// </summary>
		public void Translate(Vector3 v) { position += rotation * v; }
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 target)
		{
			var d = target - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d);
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public Vector3 TransformPoint(Vector3 v)
		{
			var w = lp + lr * Vector3.Scale(ls, v);
			return p == null ? w : p.TransformPoint(w);
		}
		public Vector3 InverseTransformPoint(Vector3 w)
		{
			if (p != null) w = p.InverseTransformPoint(w);
			return Div(Quaternion.Inverse(lr) * (w - lp), ls);
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;
		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));
	}
}
