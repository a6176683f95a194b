// Stand-in for Unity's Transform and RectTransform (UnityEngine), for running the game's scripts outside Unity.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[SerializeField] Vector3 m_LocalPosition;
		[SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
			return m_Parent == null ? v : m_Parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * ((m_Parent == null ? p : m_Parent.InverseTransformPoint(p)) - m_LocalPosition);
			return Divide(v, m_LocalScale);
		}

		// Component by component; a zero scale gives 0.
		static Vector3 Divide(Vector3 a, Vector3 b) { return new Vector3(Divide(a.x, b.x), Divide(a.y, b.y), Divide(a.z, b.z)); }
		static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

		public void Rotate(Vector3 eulers) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

		// Hierarchy

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

		public int childCount { get { return m_Children.Count; } }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent)
				return;
			Vector3 worldPosition = position, scale = lossyScale;
			Quaternion worldRotation = rotation;
			Attach(p);
			if (worldPositionStays) {
				position = worldPosition;
				rotation = worldRotation;
				m_LocalScale = Divide(scale, p == null ? Vector3.one : p.lossyScale);
			}
			Engine.Activate(m_GameObject);
		}

		// Moves this transform under p as its last child, without messages.
		internal void Attach(Transform p)
		{
			if (m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null)
				p.m_Children.Add(this);
		}

		// Puts t (a RectTransform) in this transform's place, as AddComponent<RectTransform> does.
		internal void ReplaceWith(Transform t)
		{
			t.m_LocalPosition = m_LocalPosition;
			t.m_LocalRotation = m_LocalRotation;
			t.m_LocalScale = m_LocalScale;
			t.m_Parent = m_Parent;
			if (m_Parent != null)
				m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = t;
			foreach (Transform child in m_Children)
				child.m_Parent = t;
			t.m_Children.AddRange(m_Children);
			m_Children.Clear();
			GameObject go = m_GameObject;
			go.m_Components[go.m_Components.IndexOf(this)] = t;
			t.m_GameObject = go;
			go.m_Transform = t;
			m_Destroyed = true;
		}

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws a UnityException.
		/// </summary>
		public Transform GetChild(int index) { return m_Children[index]; }

		/// <summary>
		/// A root transform always gives 0 here, while Unity gives its place among the scene's root
		/// objects.
		/// </summary>
		public int GetSiblingIndex() { return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this); }

		/// <summary>
		/// A root transform is left as it is here, while Unity reorders it among the scene's root
		/// objects.
		/// </summary>
		public void SetSiblingIndex(int index)
		{
			if (m_Parent == null)
				return;
			List<Transform> siblings = m_Parent.m_Children;
			siblings.Remove(this);
			siblings.Insert(index < 0 ? 0 : index > siblings.Count ? siblings.Count : index, this);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/')) {
				t = t.m_Children.Find(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.m_Parent)
				if (t == p)
					return true;
			return false;
		}

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_Children.Count; i++)
				yield return m_Children[i];
		}
	}

	public sealed class RectTransform : Transform
	{
		[SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 m_AnchoredPosition;
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);
		[SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; Changed(); } }

		public Rect rect
		{
			get
			{
				RectTransform p = m_Parent as RectTransform;
				float parentWidth = p != null ? p.rect.width : Screen.width;
				float parentHeight = p != null ? p.rect.height : Screen.height;
				float w = m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * parentWidth;
				float h = m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * parentHeight;
				return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
			}
		}

		public Vector2 offsetMin
		{
			get { return new Vector2(m_AnchoredPosition.x - m_SizeDelta.x * m_Pivot.x, m_AnchoredPosition.y - m_SizeDelta.y * m_Pivot.y); }
			set
			{
				Vector2 offset = value - offsetMin;
				m_SizeDelta -= offset;
				m_AnchoredPosition += new Vector2(offset.x * (1f - m_Pivot.x), offset.y * (1f - m_Pivot.y));
				Changed();
			}
		}

		public Vector2 offsetMax
		{
			get { return new Vector2(m_AnchoredPosition.x + m_SizeDelta.x * (1f - m_Pivot.x), m_AnchoredPosition.y + m_SizeDelta.y * (1f - m_Pivot.y)); }
			set
			{
				Vector2 offset = value - offsetMax;
				m_SizeDelta += offset;
				m_AnchoredPosition += new Vector2(offset.x * m_Pivot.x, offset.y * m_Pivot.y);
				Changed();
			}
		}

		void Changed()
		{
			if (m_GameObject != null && m_GameObject.Live)
				GameObject.SendMessageToAll(m_GameObject, "OnRectTransformDimensionsChange", null);
		}
	}
}
