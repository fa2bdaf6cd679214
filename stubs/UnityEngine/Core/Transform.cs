// Stand-in for UnityEngine.Transform and RectTransform: local and world position, rotation, scale, hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public bool hasChanged { get; set; }

		internal virtual void CopyFrom(Transform other)
		{
			localPos = other.localPos;
			localRot = other.localRot;
			localScl = other.localScl;
		}

		// A RectTransform replacing this Transform takes over its parent and children.
		internal void TakePlaceOf(Transform old)
		{
			parentTransform = old.parentTransform;
			if (parentTransform != null)
				parentTransform.children[parentTransform.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (Transform c in children)
				c.parentTransform = this;
			old.children.Clear();
			old.parentTransform = null;
		}

		public Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; hasChanged = true; }
		}

		public Quaternion localRotation
		{
			get { return localRot; }
			set { localRot = value; hasChanged = true; }
		}

		public Vector3 localScale
		{
			get { return localScl; }
			set { localScl = value; hasChanged = true; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRot.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root => parentTransform == null ? this : parentTransform.root;
		public int childCount => children.Count;

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		/// <summary>
		/// Unity multiplies the parent matrices together. This stub builds one TRS from world
		/// position, rotation and lossyScale instead, so it differs from Unity under a rotated
		/// parent with non-uniform scale, where the real matrix contains skew.
		/// </summary>
		public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);
		public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localRot * Vector3.Scale(localScl, p) + localPos;
			return parentTransform == null ? local : parentTransform.TransformPoint(local);
		}

		public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
			Vector3 r = Quaternion.Inverse(localRot) * (inParent - localPos);
			return new Vector3(Div(r.x, localScl.x), Div(r.y, localScl.y), Div(r.z, localScl.z));
		}

		public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));

		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
		public Vector3 TransformVector(Vector3 v) => TransformPoint(v) - TransformPoint(Vector3.zero);
		public Vector3 InverseTransformVector(Vector3 v) => InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero);

		public void SetPositionAndRotation(Vector3 p, Quaternion r)
		{
			position = p;
			rotation = r;
		}

		public void SetLocalPositionAndRotation(Vector3 p, Quaternion r)
		{
			localPosition = p;
			localRotation = r;
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);

		public void Translate(Vector3 translation, Transform relativeTo)
		{
			position += relativeTo == null ? translation : relativeTo.TransformDirection(translation);
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
				localRotation = localRot * q;
			else
				rotation = q * rotation;
		}

		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);

		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.AngleAxis(angle, relativeTo == Space.Self ? TransformDirection(axis) : axis);
			rotation = q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero)
				rotation = Quaternion.LookRotation(d, worldUp);
		}

		public void SetParent(Transform p) => SetParent(p, true);

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentTransform)
				return;
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			DetachFromParent();
			// Unity rejects a new parent that lies below this transform. This stub adds the
			// transform to any given parent with no such check.
			if (p != null)
			{
				parentTransform = p;
				p.children.Add(this);
			}
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
				localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			if (gameObject != null)
				PlayerLoop.Refresh(gameObject);
		}

		internal void DetachFromParent()
		{
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
				parentTransform = null;
			}
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public int GetSiblingIndex()
		{
			return parentTransform == null ? GameObject.RootsOf(gameObject.scene).ToList().IndexOf(gameObject) : parentTransform.children.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			// Unlike Unity, which reorders root objects within their scene, this stub ignores the
			// call for a transform with no parent.
			if (parentTransform == null)
				return;
			List<Transform> list = parentTransform.children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}

		public void SetAsFirstSibling() => SetSiblingIndex(0);

		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public Transform Find(string n)
		{
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
					continue;
				current = current.children.FirstOrDefault(c => c.name == part);
				if (current == null)
					return null;
			}
			return current;
		}

		public Transform FindChild(string n) => Find(n);

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.parentTransform)
				if (t == p)
					return true;
			return false;
		}

		public void DetachChildren()
		{
			foreach (Transform c in children.ToArray())
				c.SetParent(null);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}
	}

	public enum Space
	{
		World,
		Self
	}
}
