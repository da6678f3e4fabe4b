/*
 * Drives one row of an equipment list. Awake finds the child name, effect, E-mark and image
 * objects and hides the element icon. A caller then sets m_Bag and passes a weapon or clothing
 * response packet, which fills the labels, element icon and slot icons. SetNoneBar instead shows
 * the "no equipped item" text and resets the shared parts. m_Bag must be assigned before
 * SetWeaponInfo or SetArmorInfo, since both read it.
 */
using UnityEngine;

/// <summary>
/// 装備バー
/// </summary>
public class EquipBar : MonoBehaviour
{
    private const string FILL_SLOT_ICON = "Jewel_yellow";
    private const string EMPTY_SLOT_ICON = "Jewel_space";

    public bool m_isEquip;
    /// <summary>
    /// Set to true by SetWeaponInfo and SetArmorInfo. Only Awake sets it back to false; SetNoneBar
    /// leaves it unchanged.
    /// </summary>
    public bool m_isExist;
    public InventoryListResponsePacket.Bag m_Bag;
    GameObject m_NameLabel;
    GameObject m_EffectLabel;
    public GameObject m_EMark;
    GameObject m_IconImage;
    public ItemInfoWeaponResponsePacket m_WeaponPacket;
    public ItemInfoClothingResponsePacket m_ClothPacket;
    [SerializeField]
    UILabel m_SlashLabel;
    [SerializeField]
    UIGrid m_RankRoot;
    [SerializeField]
    UISprite m_ElementIcon;
    protected ItemBarCommonParts CommonParts;
    public UIGrid RankIconRoot { set { m_RankRoot = value; } get { return m_RankRoot; } }
    /// <summary>
    /// The setter keeps m_isEquip and the visibility of m_EMark in step. It needs Awake to have run
    /// first, because m_EMark is found there.
    /// </summary>
    public bool IsEmark
    {
        get { return m_isEquip; }
        set
        {
            m_isEquip = value;
            m_EMark.SetActive(value);
        }
    }

    void Awake()
    {
        m_isEquip = false;
        m_isExist = false;

        // ラベルオブジェクトを取得
        m_NameLabel = gameObject.transform.Find("NameLabel").gameObject;
        m_EffectLabel = gameObject.transform.Find("EffectLabel").gameObject;
        m_EMark = gameObject.transform.Find("EMark").gameObject;
        m_IconImage = gameObject.transform.Find("Image").gameObject;
        m_WeaponPacket = null;
        m_ClothPacket = null;
        CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
        m_ElementIcon.enabled = false;
    }

    /// <summary>
    /// Y軸指定
    /// </summary>
    public void SetPosY(float in_PosY)
    {
        Vector3 oldPos = gameObject.transform.localPosition;
        // X is kept, Y is replaced, and Z is forced to 0.
        gameObject.transform.localPosition = new Vector3(oldPos.x, in_PosY, 0);
    }

    /// <summary>
    /// 各ラベル名設定
    /// </summary>
    public void SetLabel(string in_Name, string in_Effect)
    {
        m_NameLabel.GetComponent<UILabel>().text = in_Name;
        m_EffectLabel.GetComponent<UILabel>().text = in_Effect;
    }

    /// <summary>
    /// 装備中かどうか取得
    /// </summary>
    private bool GetisEquipItem()
    {
        // Returns m_isExist, so it is true once either info setter has run.
        return m_isExist;
    }

    public void SetWeaponInfo(ItemInfoWeaponResponsePacket resPacket)
    {
        m_WeaponPacket = resPacket;
        string effect = string.Empty;
        string name = string.Empty;
        // SetLabel below reads name and effect after this call returns, so the labels get the
        // callback's values only if the callback has run by then.
        CommonUtil.GetWeaponUniqueInfo(m_Bag, resPacket, (infos) =>
        {
            name = infos.name;
            effect = infos.param;
            if (infos.ElementIconPath != string.Empty)
            {
                m_ElementIcon.enabled = true;
                m_ElementIcon.spriteName = infos.ElementIconPath;
            }
            else
            {
                m_ElementIcon.enabled = false;
            }
            ItemElement element = GlobalResources.instance.itemData.find(infos.BagItem.itemNo);
            // A catalog entry with slot_cap 0 forces 0 filled slots. Otherwise, or if the item
            // number is not found, the packet's value is used; for example, a slot_cap of 3 gives
            // 3.
            int fillCount = (element != null && element.slot_cap == 0) ? 0 : resPacket.slot_cap;
            CommonParts.SetSlotIcon(resPacket, m_Bag.monster_type, fillCount);
        }, true);

        // 各ラベル名設定
        SetLabel(name, effect);
            
        m_isExist = true;
    }

    public void SetArmorInfo( ItemInfoClothingResponsePacket resPacket)
    {
        m_ClothPacket = resPacket;
        string effect = string.Empty, name = string.Empty;
        CommonUtil.GetClothUniqueInfo(m_Bag, resPacket, (infos) =>
        {
            name = infos.name;
            effect = infos.param;
            if (infos.ElementIconPath != string.Empty)
            {
                m_ElementIcon.enabled = true;
                m_ElementIcon.spriteName = infos.ElementIconPath;
            }
            else
            {
                m_ElementIcon.enabled = false;
            }
            ItemElement element = GlobalResources.instance.itemData.find(infos.BagItem.itemNo);
            // The same rule as in SetWeaponInfo: a catalog slot_cap of 0 overrides the clothing
            // packet's slot count.
            int fillCount = (element != null && element.slot_cap == 0) ? 0 : resPacket.slot_cap;
            CommonParts.SetSlotIcon(resPacket, m_Bag.monster_type, fillCount);
        }, true);
        SetLabel(name, effect);
        m_isExist = true;
    }

    /// <summary>
    /// アイコン画像設定
    /// </summary>
    public void ChangeIconImage(string in_spriteName)
    {
        // The sprite name is resolved through the shared atlas resources, not set directly on the
        // UISprite.
        AtlasResources.inst.SetItemSpriteAtlas(m_IconImage.GetComponent<UISprite>(), in_spriteName);
    }

    /// <summary>
    /// なしバーの表示
    /// </summary>
    public void SetNoneBar()
    {
        // 各ラベル名設定
        m_NameLabel.GetComponent<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.vo_no_equipped_item);
        m_EffectLabel.GetComponent<UILabel>().text = string.Empty;
        m_ElementIcon.enabled = false;
        // Only the labels, element icon and common parts are cleared; m_isExist and the stored
        // packets keep their previous values.
        CommonParts.Reset();
    }
}
