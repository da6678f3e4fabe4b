/*
 * Cycles an index left or right between exclusive bounds when its child buttons are clicked, then
 * passes the index and the label to a callback that sets the display.
 */
using UnityEngine;
using System;


// SlideButtonクラス.
// 可変の文字・色を返すボタン.
public class SlideButton : UiPanelControl
{
	// プロパティ.
	//====================
	// Inspector.
	[SerializeField] UILabel		m_label;					// ボタンに表示するラベル.
	[SerializeField] UISprite		m_leftButtonSprite;
	public UISprite LeftButtonSprite { get { return m_leftButtonSprite;} }
	[SerializeField] UISprite		m_rightButtonSprite;
	public UISprite RightButtonSprite { get { return m_rightButtonSprite;} }

	/// <summary>
	/// Both bounds are exclusive: valid indices run from MinIndex + 1 to MaxIndex - 1, so the
	/// defaults allow only 0.
	/// </summary>
	int m_minIndex = -1;
	public int MinIndex { set { m_minIndex = value; } }
	int m_maxIndex = 1;
	public int MaxIndex { set { m_maxIndex = value; } }

	int 					m_index;					// ボタンインデックス.
	/// <summary>
	/// Empty default, so clicks made before OnPushFunc is set do not throw.
	/// </summary>
	System.Action<int, UILabel>	m_onPushFunc = ( int arg, UILabel label) => {};
	public System.Action<int, UILabel>	OnPushFunc { set{ m_onPushFunc = value;} }

    protected override void Awake ()
    {
		base.Awake ();
	}

	/**
	 * \brief 初期化.
	 */
	private void Init()
	{
		m_onPushFunc( m_index, m_label );
	}

	/**
	 * \brief 再初期化.
	 * \param index 選択する項目インデックス.
	 */
	public void Reset( int index )
	{
		m_index = index;
	}

	/**
	 * \brief 再初期化.
	 * \param index 選択する項目インデックス.
	 * \param labelText 表示するラベル.
	 */
	public void Reset( int index, string labelText )
	{
		m_index = index;
		m_label.text = labelText;
	}

	public override void OnChildClick( GameObject component)
    {
		// コンポーネントの名前で動作を場合分け.
		switch (component.name) {
		// 左ボタン.	
		case "LeftButton":	// =====.
			// Decrement wraps: reaching MinIndex or below jumps to MaxIndex - 1, e.g. with min -1
			// and max 3, index 0 goes to 2.
			m_index = (--m_index <= m_minIndex) ? m_maxIndex - 1 : m_index;
			break;

		// 右ボタン.
		case "RightButton":	// =====.
			// Increment wraps: reaching MaxIndex or above jumps to MinIndex + 1, e.g. with min -1
			// and max 3, index 2 goes to 0.
			m_index = (++m_index >= m_maxIndex) ? m_minIndex + 1 : m_index;
			break;

		default:
			break;
		}
		// Runs for any child click, including unmatched names, in which case the index is
		// unchanged.
		m_onPushFunc( m_index, m_label);
	}
}
