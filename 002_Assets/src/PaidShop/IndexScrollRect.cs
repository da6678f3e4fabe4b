using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PaidShop
{
	/// <summary>
	/// 子（見出しごとのまとまり）単位で位置を扱う縦スクロール.
	/// 表示の先頭にある子が変わると onIndexChanged を呼ぶ.
	/// </summary>
	public class IndexScrollRect : ScrollRect
	{
		public class IndexChangedEvent : UnityEvent<int>
		{
		}

		private IndexChangedEvent _onIndexChanged = new IndexChangedEvent();
		private int currentIndex = -1;

		public IndexChangedEvent onIndexChanged { get { return _onIndexChanged; } }

		/// <summary> 位置を扱う子(上から順) </summary>
		public List<RectTransform> children { get; set; }

		/// <summary>
		/// 指定の子を表示の先頭へ移す.
		/// </summary>
		public void ScrollTo(int index)
		{
			if (children == null || index < 0 || children.Count <= index)
			{
				return;
			}

			var pos = content.anchoredPosition;
			pos.y += GetViewTop() - GetChildTop(children[index]);
			content.anchoredPosition = pos;
			UpdateIndex();
		}

		private void LateUpdate()
		{
			UpdateIndex();
		}

		// 上端が表示の先頭以上にある最後の子が今の子
		private void UpdateIndex()
		{
			if (children == null || children.Count <= 0)
			{
				return;
			}

			float viewTop = GetViewTop();
			int index = 0;
			for (int i = 0; i < children.Count; i++)
			{
				if (GetChildTop(children[i]) >= viewTop - 1f)
				{
					index = i;
				}
			}

			if (index != currentIndex)
			{
				currentIndex = index;
				onIndexChanged.Invoke(currentIndex);
			}
		}

		private RectTransform viewRect
		{
			get { return viewport != null ? viewport : (RectTransform)transform; }
		}

		private float GetViewTop()
		{
			return viewRect.rect.yMax;
		}

		// 子の上端(表示領域の座標)
		private float GetChildTop(RectTransform child)
		{
			var corners = new Vector3[4];
			child.GetWorldCorners(corners);
			float top = float.MinValue;
			foreach (var corner in corners)
			{
				top = Mathf.Max(top, viewRect.InverseTransformPoint(corner).y);
			}
			return top;
		}
	}
}
