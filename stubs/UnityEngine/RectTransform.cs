// Stand-in for Unity's RectTransform: a Transform with a rectangle laid out against the parent's rectangle
// (anchors, pivot, sizeDelta). The local position is kept; anchoredPosition and the offsets are worked out from it.
using System;

namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		Vector2 m_SizeDelta = new Vector2(100f, 100f);

		RectTransform() { }

		internal void CopyRect(RectTransform other)
		{
			m_AnchorMin = other.m_AnchorMin;
			m_AnchorMax = other.m_AnchorMax;
			m_Pivot = other.m_Pivot;
			m_SizeDelta = other.m_SizeDelta;
		}

		Rect ParentRect => parent is RectTransform p ? p.rect : new Rect();

		/// <summary>The point of the parent's rectangle the anchored position is measured from.</summary>
		Vector2 AnchorReference
		{
			get
			{
				Rect p = ParentRect;
				return new Vector2(
					p.x + p.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
					p.y + p.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
			}
		}

		/// <summary>The rectangle in local space: its size is sizeDelta plus the anchors' share of the parent's size.</summary>
		public Rect rect
		{
			get
			{
				Rect p = ParentRect;
				float width = m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * p.width;
				float height = m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * p.height;
				return new Rect(-m_Pivot.x * width, -m_Pivot.y * height, width, height);
			}
		}

		public Vector2 anchoredPosition
		{
			get { return (Vector2)localPosition - AnchorReference; }
			set
			{
				Vector2 p = AnchorReference + value;
				localPosition = new Vector3(p.x, p.y, localPosition.z);
			}
		}

		public Vector3 anchoredPosition3D
		{
			get { Vector2 p = anchoredPosition; return new Vector3(p.x, p.y, localPosition.z); }
			set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
		}

		public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }

		public Vector2 anchorMin { get => m_AnchorMin; set => KeepingPosition(() => m_AnchorMin = value); }
		public Vector2 anchorMax { get => m_AnchorMax; set => KeepingPosition(() => m_AnchorMax = value); }
		public Vector2 pivot { get => m_Pivot; set => KeepingPosition(() => m_Pivot = value); }

		/// <summary>Changing anchors or pivot in script keeps anchoredPosition, as in Unity.</summary>
		void KeepingPosition(Action change)
		{
			Vector2 anchored = anchoredPosition;
			change();
			anchoredPosition = anchored;
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
			set
			{
				Vector2 offset = value - offsetMin;
				m_SizeDelta -= offset;
				anchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
			set
			{
				Vector2 offset = value - offsetMax;
				m_SizeDelta += offset;
				anchoredPosition += Vector2.Scale(offset, m_Pivot);
			}
		}
	}
}
