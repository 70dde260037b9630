// Stand-in for Unity's Transform: position, rotation and scale relative to the parent, and the scene tree
// (parent, ordered children, Find by name or path, sibling order, foreach over the children).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;

		protected Transform() { }

		internal void CopyFrom(Transform other)
		{
			m_LocalPosition = other.m_LocalPosition;
			m_LocalRotation = other.m_LocalRotation;
			m_LocalScale = other.m_LocalScale;
			if (this is RectTransform rect && other is RectTransform otherRect)
			{
				rect.CopyRect(otherRect);
			}
		}

		// ---- position, rotation, scale ----

		public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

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

		public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

		/// <summary>The world scale (the product of the scales up the tree; rotation is not taken into account).</summary>
		public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

		/// <summary>A point from this transform's local space to world space.</summary>
		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
			return m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		/// <summary>A point from world space to this transform's local space.</summary>
		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
			p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(p.x / m_LocalScale.x, p.y / m_LocalScale.y, p.z / m_LocalScale.z);
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		internal void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 forward = worldPosition - position;
			if (forward.sqrMagnitude > 0f)
			{
				rotation = Quaternion.LookRotation(forward, worldUp);
			}
		}

		// ---- the tree ----

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value); }
		}

		public int childCount => m_Children.Count;

		public Transform GetChild(int index) => m_Children[index];

		public void SetParent(Transform p) { SetParent(p, true); }

		/// <summary>Moves this transform under p (last among its children), or to the scene's roots when p is null.</summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent)
			{
				return;
			}
			if (p != null && p.IsChildOf(this))
			{
				Debug.LogError("Cannot make a transform a child of itself or of its own children.");
				return;
			}
			Vector3 worldPosition = position, worldScale = lossyScale;
			Quaternion worldRotation = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			Detach();
			m_Parent = p;
			if (p != null)
			{
				p.m_Children.Add(this);
			}
			else if (!gameObject.m_IsPrefab)
			{
				EngineLoop.s_Roots.Add(gameObject);
			}
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				m_LocalScale = p == null ? worldScale : new Vector3(worldScale.x / p.lossyScale.x, worldScale.y / p.lossyScale.y, worldScale.z / p.lossyScale.z);
			}
			if (gameObject.activeInHierarchy != wasActive)
			{
				EngineLoop.Refresh(gameObject);
			}
		}

		/// <summary>Takes this transform out of its parent's children (or out of the scene's roots).</summary>
		internal void Detach()
		{
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
				m_Parent = null;
			}
			else
			{
				EngineLoop.s_Roots.Remove(gameObject);
			}
		}

		public void SetSiblingIndex(int index)
		{
			if (m_Parent != null)
			{
				List<Transform> siblings = m_Parent.m_Children;
				siblings.Remove(this);
				siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
			}
			else if (EngineLoop.s_Roots.Remove(gameObject))
			{
				EngineLoop.s_Roots.Insert(Mathf.Clamp(index, 0, EngineLoop.s_Roots.Count), gameObject);
			}
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		internal bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_Parent)
			{
				if (t == parent)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>The descendant reached by a path of child names joined with '/' (inactive ones included), or null.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				foreach (Transform child in t.m_Children)
				{
					if (child.gameObject.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		/// <summary>The children in order; like Unity's, it reads the live list by index.</summary>
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_Children.Count; i++)
			{
				yield return m_Children[i];
			}
		}
	}
}
