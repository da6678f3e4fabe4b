/*
 * One row of a scrolling guild garage list, showing an item's icon, name, count, effect and an
 * equip or shortcut mark. Start attaches a vertical-only UIDragObject that moves the parent grid,
 * so dragging any row scrolls the whole list. Update turns the row's collider on only while the
 * row is near the grid's scroll offset and the row is clickable. InfoUpdate fills the labels from
 * m_itemInfo and builds the detail text that OnClick passes to GuildGarageManager's input window.
 */
using UnityEngine;

public class GuildGarageBar : MonoBehaviour
{

    [SerializeField]
    UILabel       m_itemNameLabel;        //アイテム名のラベル参照
    [SerializeField]
    UILabel       m_itemNumLabel;         //アイテム数の参照
    [SerializeField]
    UILabel       m_itemEffectLabel;      //アイテム効果の参照
    [SerializeField]
    UISprite      m_itemTexture;          //アイテムのテクスチャ参照
    [SerializeField]
    UILabel       m_equipMark;            //装備しているかのマーク

    [SerializeField]
    UISlicedSprite m_buttonBack;          //背景画像のスプライト参照
    /// <summary>
    /// Built by InfoUpdate from the description and status text, then passed on when the row is
    /// clicked.
    /// </summary>
    private string m_itemDetail;        //アイテムの詳細文

    /// <summary>
    /// Distance in local units from the scroll offset within which the row's collider stays
    /// enabled.
    /// </summary>
    float windowSize = 200;
    
    Transform m_grid;

    UIDragObject dObj;

    Collider m_collider;

    /// <summary>
    /// False for money and bag-level rows, so Update never turns their collider back on.
    /// </summary>
    bool m_clickable = true;

    public Color m_buttonColor;

    public ItemInfo m_itemInfo;

    /// <summary>
    /// Passed to InputWindowMove so the input window knows which garage list the item came from.
    /// </summary>
    public GuildGarageInputExec.GarageKind m_garageKind;
    // Use this for initialization
	void Start ()
    {
        //ボタンのコライダを参照
        m_collider = transform.GetComponent<Collider>();
        //ボタンの親（Grid)を参照
        m_grid = this.transform.parent;
        //ドラッグ用オブジェクトの作成
        dObj = gameObject.AddComponent<UIDragObject>();
        //ドラッグを横向き無効に
        dObj.scale = new Vector3(0, 1, 0);
        //スクロールホイールの感度を設定
        dObj.scrollWheelFactor = 1;
        // Dragging this row moves the grid target, kept inside the panel and allowed to coast.
        dObj.restrictWithinPanel = true;
        dObj.momentumAmount = 5;
        dObj.target = m_grid;
    }

    void Update()
    {
        // With grid y at 300, the offset is -300: a row at -250 stays clickable, while a row at
        // -600 fails because -300 > -400.
        if (-m_grid.localPosition.y > this.transform.localPosition.y + windowSize ||
            -m_grid.localPosition.y < this.transform.localPosition.y - windowSize )
        {
            m_collider.enabled = false;
        }
        else
        {
            m_collider.enabled = m_clickable;
        }
    }

    /// <summary>
    /// 表示の更新
    /// </summary>
    public void InfoUpdate()
    {
        //お金か袋レベルは名前の代入でアイテム情報を参照はしない
        if (m_itemInfo.m_itemUniqueID <= 0)
        {
            // These rows use a fixed sprite, show the count without "x", and turn off both their
            // collider and clickability.
            m_itemTexture.spriteName = "skill";
            m_itemNameLabel.text = m_itemInfo.m_itemName;
            m_itemNumLabel.text = m_itemInfo.m_itemNum.ToString();
            m_itemEffectLabel.text = string.Empty;
            GetComponent<Collider>().enabled = false;
            m_clickable = false;
            return;
        }
        m_clickable = true;
        //アイテム情報を参照
        ItemElement element = GlobalResources.instance.itemData.find(m_itemInfo.m_itemNo);

        {
            //装備情報
            EquipElementData[] data = GuildGarageManager.m_inst.m_equipElementData;

            //アイテムの説明文
            string itemExplanation = element.jpDescription;
            // A non-empty description is wrapped in newlines, and the status text is always
            // appended after a further newline.
            if (itemExplanation != string.Empty)
            {
                m_itemDetail = "\n" + itemExplanation + "\n";
            }
            else
            {
                m_itemDetail = itemExplanation;
            }
                m_itemDetail = m_itemDetail + "\n" +
                    ItemBagUIManager.ItemStatusText(element, m_itemInfo,
                    GuildGarageManager.m_inst.m_equipStatus, data, null);
            // The icon path is stored back into m_itemInfo so the overload that returns it passes
            // it on to the caller.
            m_itemInfo.m_itemTexture = element.iconPath;
            m_itemTexture.spriteName = m_itemInfo.m_itemTexture;
            m_itemNameLabel.text = m_itemInfo.m_itemName;
            m_itemNumLabel.text = "x" + m_itemInfo.m_itemNum.ToString();
            m_itemEffectLabel.text = ItemBagUIManager.ItemEffectGet(m_itemInfo);
        }
    }

    /// <summary>
    /// Replaces the row's item, redraws the row, and returns the item with its icon path filled in.
    /// </summary>
    public ItemInfo InfoUpdate(ItemInfo in_info)
    {
        m_itemInfo = in_info;
        InfoUpdate();
        return m_itemInfo;
    }


    public void EquipMarkActiveChange(bool in_EquipOrShortcut, bool in_active)
    {
        // The enabled flag is written only when it changes.
        if (m_equipMark.enabled != in_active)
        {
            m_equipMark.enabled = (in_active) ? true : false;
        }

        // Hiding the mark leaves its last text and colour in place.
        if (in_active == false) return;
        if (in_EquipOrShortcut)
        {
            // "E" in red marks an equipped item; OnClick checks this text.
            m_equipMark.text = "E";
            m_equipMark.color = new Color(1f, 0f, 0f);
            return;
        }
        //ショートカットの場合は青
        m_equipMark.text = "S";
        m_equipMark.color = new Color(0f, 0.784313757f, 1f);
        m_equipMark.effectColor = new Color(0f, 0f, 1f);
    }

    /// <summary>
    /// このボタンを押したら入力窓を出す。
    /// </summary>
    void OnClick()
    {
        // An equipped item shows a fixed message instead of opening the input window, while rows
        // marked "S" still open it.
        if (m_equipMark.enabled == true && m_equipMark.text == "E")
        {
            GuildGarageManager.m_inst.MessageCreate("このアイテムは預けられません。");
        }
        else
        {
            GuildGarageManager.m_inst.InputWindowMove(m_garageKind, m_itemInfo, m_itemDetail, m_itemEffectLabel.text);
        }
    }
}
