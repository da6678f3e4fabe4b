/*
 * Drives a salon price bar's labels: a category header, a cost caption, a formatted price and an
 * item notice. Each property forwards to its serialized label and ignores a label left unassigned.
 * Start fills the cost caption from the string table. Callers then use SetSalonCategory and
 * SetPrice to change the header and price text.
 */
using UnityEngine;

public class HairSalonPriceBar : MonoBehaviour
{
    /// <summary>
    /// Public and static, so other code can read the path without an instance of the bar.
    /// </summary>
    public static readonly string RESOURCE_PATH = "ui/HairSalonMenu/HairSalonPriceBar";

    [SerializeField] UILabel m_HeaderLabel;			// ヘッダ
    [SerializeField] UILabel m_TypeNameLabel;		// ラべル1
    [SerializeField] UILabel m_PriceNameLabel;		// ラべル2
    [SerializeField] UILabel m_PriceLabel;			// 値段
    [SerializeField] UILabel m_ItemNoticeLabel;		// アイテムで対応できるかどうか

    /// <summary>
    /// With no label assigned, the getter returns string.Empty and the setter does nothing, so
    /// callers need no null checks. The properties below follow the same pattern.
    /// </summary>
    public string HeaderText{
        get { return ( m_HeaderLabel != null) ? m_HeaderLabel.text : string.Empty; }
        set { if ( m_HeaderLabel != null) { m_HeaderLabel.text = value;	} }
    }
    public string TypeNameText{
        get { return ( m_TypeNameLabel != null) ? m_TypeNameLabel.text : string.Empty; }
        set { if ( m_TypeNameLabel != null) { m_TypeNameLabel.text = value;	} }
    }
    public string PriceNameText{
        get { return ( m_PriceNameLabel != null) ? m_PriceNameLabel.text : string.Empty; }
        set { if ( m_PriceNameLabel != null) { m_PriceNameLabel.text = value; } }
    }
    public string PriceText{
        get { return ( m_PriceLabel != null) ? m_PriceLabel.text : string.Empty; }
        set { if ( m_PriceLabel != null) { m_PriceLabel.text = value;	} }
    }
    public string ItemNoticeText{
        get { return ( m_ItemNoticeLabel != null) ? m_ItemNoticeLabel.text : string.Empty; }
        set { if ( m_ItemNoticeLabel != null) { m_ItemNoticeLabel.text = value;	} }
    }
    /// <summary>
    /// Shows or hides the notice by toggling the label component's enabled flag, leaving its text
    /// alone. Reads false when no label is assigned.
    /// </summary>
    public bool ItemNoticeLabelEnable{
        get { return ( m_ItemNoticeLabel != null) ? m_ItemNoticeLabel.enabled : false; }
        set { if ( m_ItemNoticeLabel != null) { m_ItemNoticeLabel.enabled = value;	} }
    }

    // 初回初期化
    public void Start()
    {
        // Runs when the component starts, so any caption text set before then is replaced here.
        PriceNameText = StringTable.GetStringTable( StringTable.TableData.SALON_PRICE_BAR_COST);
    }

    // カテゴリのセット
    public void SetSalonCategory( HairSalonMenu.SalonCategory salonCategory)
    {
        // A category with no case here leaves the header text as it was. The four handled ones get
        // a "■" prefix before the table string.
        switch ( salonCategory){
        case HairSalonMenu.SalonCategory.HairType: HeaderText = "■" + StringTable.GetStringTable( StringTable.TableData.SALON_PRICE_BAR_HAIR_STYLE_CHANGE); break;
        case HairSalonMenu.SalonCategory.HairColor: HeaderText = "■" + StringTable.GetStringTable( StringTable.TableData.SALON_PRICE_BAR_DYE); break;
        case HairSalonMenu.SalonCategory.FaceType: HeaderText = "■" + StringTable.GetStringTable( StringTable.TableData.SALON_PRICE_BAR_FACE_STYLE_CHANGE); break;
        case HairSalonMenu.SalonCategory.SkinColor: HeaderText = "■" + StringTable.GetStringTable( StringTable.TableData.SALON_PRICE_BAR_SKIN_COLOR_CHANGE); break;
        }
    }

    // 値段のセット
    public void SetPrice( int price)
    {
        // Only -1 is treated as "no price". For example, 500 gives "500G" and -1 gives "---",
        // while another negative such as -5 still gives "-5G".
        PriceText = ( price == -1) ? "---" : price + "G";
    }
}
