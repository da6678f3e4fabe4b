/*
 * Drives one row in a Unity avatar-parts list, showing an icon, text labels, a background frame
 * and a key icon. Awake sets the fixed text and saves the label's starting x position and line
 * width. ChangeNonExtendState can move and widen that label, and Select or NonSelect put the saved
 * layout back while switching the background between its selected and unselected look.
 */
using UnityEngine;

public class AvatarChangePartsBar : MonoBehaviour
{
    public EquipListResponsePacket.AvatarParts parts { get; set; }

    /// <summary>
    /// アイコンスプライト
    /// </summary>
    [SerializeField]
    private UISlicedSprite m_Icon;

    [SerializeField]
    private UISlicedSprite m_iconFrame;

    [SerializeField]
    private UISprite m_iconBack;

    /// <summary>
    /// 装備BOXパーツバー テキストラベル
    /// </summary>
    [SerializeField]
    private UILabel m_TextLabel;

    [SerializeField]
    private UILabel m_PartsNameLabel;

    /// <summary>
    /// スクロールバーの背景
    /// </summary>
    [SerializeField]
    private UISlicedSprite m_BackSprite;

    /// <summary>
    /// キーアイコン
    /// </summary>
    [SerializeField]
    private UISlicedSprite m_keyIcon;

    /// <summary>
    /// Set to true in Awake, so the key icon starts hidden.
    /// </summary>
    private bool m_isExtend;

    /// <summary>
    /// Saved once in Awake and written back by SettingDefault.
    /// </summary>
    private float m_textDefaultPosX;
    private int m_textDefaultLineWith;

    // 項目が選択されていない場合のスプライト名
    private static readonly string NON_SELECT_SPRITE = "windowFrameBlack";

    // 項目が選択されている場合のスプライト名
    private static readonly string SELECT_SPRITE = "windowFrameWhite";

    // 項目が選択されていない場合の背景色
    private static readonly Color NON_SELECT_COLOR = new Color32(255, 255, 255, 255);

    // 項目が選択されている場合の背景色
    private static readonly Color SELECT_COLOR = new Color32(84, 255, 0, 80);

    public UILabel Text { get { return m_TextLabel; } }
    public UILabel PartsName { get { return m_PartsNameLabel; } }

    public bool IsExtend
    {
        get { return m_isExtend; }
        // The key icon shows only while IsExtend is false.
        set
        {
            m_isExtend = value;
            m_keyIcon.enabled = !value;
        }
    }

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // 静的メッセージ
        m_TextLabel.text = StringTable.GetStringTable((StringTable.TableData)2282);
        m_isExtend = true;
        m_keyIcon.enabled = false;
        m_textDefaultPosX = m_TextLabel.transform.localPosition.x;
        m_textDefaultLineWith = m_TextLabel.lineWidth;
    }

    /// <summary>
    /// アイコンを指定する
    /// </summary>
    /// <param name="iconPath">アイコンのパス</param>
    public void SetIcon(string iconPath)
    {
        // The frame and back take their atlas from m_Icon, so this call must come first.
        AtlasResources.inst.SetItemSpriteAtlas(m_Icon, iconPath);

        m_iconFrame.atlas = m_Icon.atlas;
        m_iconBack.atlas = m_Icon.atlas;
    }

	/// <summary>
	/// Depends on Awake having run, or it writes back zero values. It restores position and width
	/// only, not the text.
	/// </summary>
	private void SettingDefault()
	{
		m_TextLabel.transform.SetLocalPosX(m_textDefaultPosX);
		m_TextLabel.lineWidth = m_textDefaultLineWith;
	}

    /// <summary>
    /// バーを選択状態にする
    /// </summary>
    public void Select()
    {
        m_BackSprite.spriteName = SELECT_SPRITE;
        // Selected rows get a translucent green tint, and unselected rows return to opaque white.
        m_BackSprite.color = SELECT_COLOR;

		SettingDefault();
    }


    /// <summary>
    /// バーを非選択状態にする
    /// </summary>
    public void NonSelect()
    {
        m_BackSprite.spriteName = NON_SELECT_SPRITE;
        m_BackSprite.color = NON_SELECT_COLOR;

		SettingDefault();
	}

	/// <summary>
	/// Moves the label to x -50 with width 300 until Select or NonSelect restores its layout.
	/// </summary>
	public void ChangeNonExtendState(string message)
	{
		m_TextLabel.text = message;
		m_TextLabel.transform.SetLocalPosX(-50);
		m_TextLabel.lineWidth = 300;
	}
}
