// Engine stand-in (not Unity): the Transform hierarchy (no scale) and the RectTransform of UI objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		Quaternion localRot = Quaternion.identity;

		public Quaternion localRotation { get => localRot; set => localRot = Quaternion.Normalize(value); }
		public Transform parent => parentT;
		public Transform root => parentT == null ? this : parentT.root;

		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentT == null ? localRot : parentT.rotation * localRot;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 TransformDirection(float x, float y, float z) => TransformDirection(new Vector3(x, y, z));
		public Vector3 TransformPoint(Vector3 p) => position + rotation * p;
		public Vector3 InverseTransformPoint(Vector3 p) => Quaternion.Inverse(rotation) * (p - position);

		/// <summary>Space.Self: the angles turn the object about its own axes.</summary>
		public void Rotate(Vector3 eulers) => localRotation = localRot * Quaternion.Euler(eulers);

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
		}

		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Matches a direct child's name only, while Unity's lookup by name also takes a path such
		/// as "a/b".
		/// </summary>
		public Transform FindChild(string n) => children.Find(c => c.gameObject.name == n);
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			// Writes the size straight into sizeDelta; in Unity that holds only when the anchors
			// meet, since sizeDelta is the size minus the span between the anchors.
			if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
		}
	}
}
