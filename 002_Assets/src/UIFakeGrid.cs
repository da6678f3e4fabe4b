using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 見えている数だけのバーを使い回してスクロールリストを見せるグリッド。
/// barSpace（リスト全体の大きさに合わせたスペーサー）でスクロール範囲を作り、
/// スクロールバーの位置から先頭に来るデータの番号（topIndex）を求めて、その位置からバーを並べる。
/// </summary>
public class UIFakeGrid : UIGrid
{
	/// <summary>
	/// リスト全体の大きさのスペーサー（バーとしては並べない）
	/// </summary>
	public Transform barSpace;

	private UIScrollBar m_ScrollBar;

	/// <summary>
	/// 先頭のバーに表示しているデータの番号
	/// </summary>
	public int topIndex { get; private set; }

	private bool isHorizontal { get { return arrangement == Arrangement.Horizontal; } }

	private float cellSize { get { return isHorizontal ? cellWidth : cellHeight; } }

	public void SetScrollBar(UIScrollBar scrollBar)
	{
		m_ScrollBar = scrollBar;
	}

	/// <summary>
	/// バー 1 本分のスクロール量（スクロールバーの値で）
	/// </summary>
	public float CalculateBarSizeOnScroll()
	{
		int hidden = GetTotalCount(GetBars().Count) - GetBars().Count;
		return (hidden > 0) ? 1f / hidden : 0f;
	}

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>
	/// スクロール位置に合わせてバーを並べ直す
	/// </summary>
	public new void Reposition()
	{
		List<Transform> bars = GetBars();
		int total = GetTotalCount(bars.Count);
		int hidden = Mathf.Max(0, total - bars.Count);
		float value = (m_ScrollBar != null) ? m_ScrollBar.scrollValue : 0f;
		topIndex = Mathf.Clamp(Mathf.FloorToInt(value * hidden), 0, hidden);

		for (int i = 0; i < bars.Count; i++)
		{
			bars[i].localPosition = CellPosition(topIndex + i, bars[i].localPosition.z);
		}

		if (barSpace != null)
		{
			// スペーサーの中心をリスト全体の中心に置く
			barSpace.localPosition = CellPosition((total - 1) * 0.5f, barSpace.localPosition.z);
		}

		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (drag != null) drag.UpdateScrollbars(true);
	}

	private Vector3 CellPosition(float index, float z)
	{
		return isHorizontal ? new Vector3(cellWidth * index, 0f, z) : new Vector3(0f, -cellHeight * index, z);
	}

	/// <summary>
	/// 並べるバー（有効な子のうちスペーサー以外）
	/// </summary>
	private List<Transform> GetBars()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t != barSpace && t.gameObject.activeSelf)
			{
				list.Add(t);
			}
		}
		if (sorted)
		{
			list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		}
		return list;
	}

	/// <summary>
	/// リスト全体のデータ数（スペーサーが有効ならその大きさから、無ければバーの数）
	/// </summary>
	private int GetTotalCount(int barCount)
	{
		if (barSpace == null || !barSpace.gameObject.activeSelf || cellSize <= 0f)
		{
			return barCount;
		}
		float size = isHorizontal ? barSpace.localScale.x : barSpace.localScale.y;
		return Mathf.Max(barCount, Mathf.RoundToInt(size / cellSize));
	}
}
