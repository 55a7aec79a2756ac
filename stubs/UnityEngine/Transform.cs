// A stand-in for the Unity engine (not the engine): Transform (position, rotation and scale in a
// parent/child hierarchy) and RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentValue;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		public Transform parent { get { return parentValue; } set { SetParent(value); } }

		public Transform root { get { Transform t = this; while (t.parentValue != null) t = t.parentValue; return t; } }

		public int childCount { get { return children.Count; } }

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws a UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		internal Vector3 lossyScale
		{
			get { return parentValue == null ? localScale : Mul(parentValue.lossyScale, localScale); }
		}

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		internal Vector3 TransformPoint(Vector3 p) { return position + rotation * Mul(lossyScale, p); }

		internal Vector3 InverseTransformPoint(Vector3 p) { return Div(Quaternion.Inverse(rotation) * (p - position), lossyScale); }

		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
		public Vector3 right { get { return rotation * new Vector3(1, 0, 0); } }
		public Vector3 up { get { return rotation * new Vector3(0, 1, 0); } }

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }

		/// <summary>Turns by Euler angles (degrees) about the object's own axes.</summary>
		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z); }

		/// <summary>Moves the transform under p (null: a root), keeping its world position, rotation and scale.</summary>
		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool wasActive = go.activeInHierarchy && go.InScene;
			SetParentRaw(p);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				localScale = parentValue == null ? scale : Div(scale, parentValue.lossyScale);
			}
			if (!wasActive && go.activeInHierarchy && go.InScene) Engine.AwakeTree(go);
		}

		internal void SetParentRaw(Transform p)
		{
			if (parentValue != null) parentValue.children.Remove(this);
			parentValue = p;
			if (p != null) p.children.Add(this);
		}

		/// <summary>A child by name, or by a path of names ("a/b"); a leading "/" starts at the root.</summary>
		public Transform Find(string name)
		{
			Transform t = name.StartsWith("/") ? null : this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				IEnumerable<Transform> pool = t == null ? Roots() : t.children;
				t = null;
				foreach (Transform c in pool) if (c.name == part) { t = c; break; }
				if (t == null) return null;
			}
			return t;
		}

		static IEnumerable<Transform> Roots()
		{
			foreach (GameObject g in Engine.objects) if (g.transform.parentValue == null) yield return g.transform;
		}

		// Adding a RectTransform to an object turns its Transform into one, as the engine does.
		internal Transform ToRect()
		{
			var r = new RectTransform { go = go, localPosition = localPosition, localRotation = localRotation, localScale = localScale };
			r.parentValue = parentValue;
			if (parentValue != null) parentValue.children[parentValue.children.IndexOf(this)] = r;
			r.children.AddRange(children);
			foreach (Transform c in children) c.parentValue = r;
			go.ReplaceTransform(r);
			destroyed = true;
			return r;
		}
	}

	public class RectTransform : Transform { }
}
