/*
 * One row in the scrolling list of WvW fixed chat phrases. SetParameter shows the row's position
 * number and phrase text and keeps a separate word index for callers. The two colour methods
 * switch the background and index sprites together between selected and normal looks, using names
 * and colours from ScrollBarBase.
 */
using UnityEngine;

/// <summary>
/// WvW固定文のスクロール選択バー
/// </summary>
public class WvWFixedChatSelectBar : ScrollBarBase
{
	[SerializeField]
	protected UISprite m_BackSprite;

	[SerializeField]
	protected UISprite m_IndexSprite;

	[SerializeField]
	protected UILabel m_IndexLabel;

	/// <summary>
	/// This index is separate from the number shown in the label. It is only read back, as a
	/// string, through WordIndex.
	/// </summary>
	private int m_WordIndex;

	/// <summary> 単語番号の取得 </summary>
	public string WordIndex { get { return m_WordIndex.ToString(); } }

	/// <summary>
	/// Prefab path used to load this row, in the same form as the paths passed to CreateUi.
	/// </summary>
	public static string ResPath { get { return "ui/WvW/WvWFixedChatSelectBar"; } }
	
	#region Unityから呼ばれる関数

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
		GetPanelRange();
	}

	#endregion Unityから呼ばれる関数

	/// <summary>
	/// 色の変更（選択中）
	/// </summary>
	public void ChangeSelectColor()
	{
		// Both sprites always change together, so the whole row shows one state.
		m_BackSprite.spriteName = SELECT_SPRITE;
		m_BackSprite.color = SELECT_COLOR;

		m_IndexSprite.spriteName = SELECT_SPRITE;
		m_IndexSprite.color = SELECT_COLOR;
	}

	/// <summary>
	/// 色の変更（非選択中）
	/// </summary>
	public void ChangeNormalColor()
	{
		m_BackSprite.spriteName = NON_SELECT_SPRITE;
		m_BackSprite.color = NON_SELECT_COLOR;

		m_IndexSprite.spriteName = NON_SELECT_SPRITE;
		m_IndexSprite.color = NON_SELECT_COLOR;
	}

	/// <summary>
	/// The index only goes into the label and the word only into NameLabel. The wordIndex is stored
	/// and never displayed.
	/// </summary>
	public void SetParameter(int index, int wordIndex, string word)
	{
		m_IndexLabel.text = index.ToString();
		NameLabel.text = word;

		m_WordIndex = wordIndex;
	}
}
