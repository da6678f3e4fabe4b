/*
 * Shows one reward entry in a challenge dungeon reward box: name, amount, effect text, rarity and
 * an item icon. SetItem fills the bar from a catalog item and looks up its item element by number.
 * SetOffMode blanks the bar, hides the icon and count, and turns off its collider. A click passes
 * the stored catalog item to the receiver set by SetEventReceiver.
 */
using UnityEngine;

public class ChallengeDungeonRewardBoxItemBar : MonoBehaviour
{
    [SerializeField]
    private UILabel m_ItemNameLabel;
    [SerializeField]
    private UILabel m_ItemNumLabel;
    [SerializeField]
    private UILabel m_ItemEffectLabel;

    [SerializeField]
    private UISlicedSprite m_Background;

    // レアランク
    [SerializeField]
    private UIGrid m_RankRoot;

    [SerializeField]
    private UILabel m_SlashLabel;

    // ItemIconのRoot
    [SerializeField]
    private Transform m_itemIconRoot;

    // 呼ばれる関数のオブジェクト
    private GameObject m_EventReceiver;
    // 呼ぶ関数名
    private string m_CallMethodName;

    private UIPanel m_ParentPanel;
    private Transform m_ParentTr;
    private float m_WindowHalfSize;

    // アイテム情報
    private CatalogItemInfo m_RewardItemInfo;
    private ItemElement m_Element;

    private bool m_IsOffMode;

    protected ItemBarCommonParts CommonParts;    // 共通バー見た目作成クラス

    private ItemIcon itemIcon;

    public float WindowHalfSize { set { m_WindowHalfSize = value; } }

    public ItemElement Element { get { return m_Element; } set { m_Element = value; } }

    // 名前表示位置調整
    public void NameLabelSetting(Vector3 pos, UIWidget.Pivot piv)
    {
        m_ItemNameLabel.pivot = piv;
        m_ItemNameLabel.transform.localPosition = pos;
    }

    void Awake()
    {
        // Awake creates the icon, so SetItem and SetOffMode, which both use itemIcon, must run
        // after it.
        CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);

        itemIcon = ItemIcon.Create(m_itemIconRoot);
    }

    private void Start()
    {
        m_ParentTr = transform.parent;
        // The panel is read from the grandparent, so the bar must sit two levels below a UIPanel.
        m_ParentPanel = m_ParentTr.parent.GetComponent<UIPanel>();
    }

    // Update is called once per frame
    private void Update()
    {
        if (0 >= m_RewardItemInfo.item_no || m_IsOffMode)
        {
            return;
        }
    }

    // コンポーネントのセット
    public void SetEventReceiver(GameObject in_receiver, string in_methodName)
    {
        m_EventReceiver = in_receiver;
        m_CallMethodName = in_methodName;
    }

    // ラベルのセット
    public void SetLabel(string in_name, string in_effect)
    {
        m_ItemNameLabel.text = in_name;
        m_ItemEffectLabel.text = in_effect;
    }

    // オフモード
    public void SetOffMode()
    {
        m_IsOffMode = true;
        SetLabel(StringTable.GetStringTable(224), string.Empty);
        // Turning off the collider stops clicks from reaching OnClick, and the off-mode flag there
        // blocks them as well.
        gameObject.GetComponent<Collider>().enabled = false;

        itemIcon.SetNonItemIcon();
        itemIcon.SetIconEnable(false);

        CommonParts.Reset();

        // The count label is optional, so both SetOffMode and SetItem check it for null.
        if (m_ItemNumLabel != null)
        {
            m_ItemNumLabel.enabled = false;
        }
    }

    public void SetItem(CatalogItemInfo in_item)
    {
        // Clearing the flag lets a bar that was in off mode send clicks again.
        m_IsOffMode = false;
        m_RewardItemInfo = in_item;
        m_Element = GlobalResources.instance.itemData.find(in_item.item_no);
        if (m_ItemNumLabel != null)
        {
            m_ItemNumLabel.enabled = true;
            m_ItemNumLabel.text = in_item.item_amount.ToString();
        }

        itemIcon.SetItemInfo(m_Element);
        itemIcon.SetIconEnable(true);

        CommonParts.SetInfoEx(in_item.ToFullItem(), 0);
    }

    // メインの処理
    private void OnClick()
    {
        // Clicks are dropped until SetEventReceiver has given a receiver and method name, and
        // while the bar is in off mode.
        if (null == m_EventReceiver || m_CallMethodName == string.Empty || m_IsOffMode)
        {
            return;
        }

        // DontRequireReceiver raises no error if no component on the receiver has that method.
        m_EventReceiver.SendMessage(m_CallMethodName, m_RewardItemInfo, SendMessageOptions.DontRequireReceiver);
    }

}
