/*
 * Shows the details of one bag item chosen for attachment and lets the player pick how many to
 * attach. The bag window that created it is the only place the choice goes back to. SetInfo fills
 * the count range and loads the item description asynchronously. SetOffMode empties the panel. A
 * click on the attach button hands the bag entry and the chosen count to that bag window. The
 * m_isTask flag serializes these steps, so a call that arrives while one is running is dropped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AttachItemSelectDetailWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_AttachButtonLabel;
    [SerializeField]
    private UILabel m_CountTextLabel;
    [SerializeField]
    private DispItemBarBase m_DispItemBar;
    [SerializeField]
    private ItemDescPanel m_ItemDescPanel;
    [SerializeField]
    private CountInput m_CountInput;
    [SerializeField]
    private GameObject m_AttachButton;

    /// <summary>
    /// Entry currently shown; SetOffMode replaces it with a new empty Bag instead of null.
    /// </summary>
    private InventoryListResponsePacket.Bag m_Bag;

    private AttachItemSelectBagWindow m_AttachItemBag;

    /// <summary>
    /// Busy flag, set while a description loads or a click is handled; SetInfo and OnChildClick
    /// return at once while it is true, so overlapping requests are ignored rather than queued.
    /// </summary>
    private bool m_isTask;

    /// <summary>
    /// Keeps the bag window so OnClickTask can call AttachSelect on it; a window built any other
    /// way has no bag window to report to.
    /// </summary>
    public static AttachItemSelectDetailWindow Create(AttachItemSelectBagWindow bag)
    {
        AttachItemSelectDetailWindow window = CommonApiBase.CreateUi(
                "UI Root (2D)", "ui/MailWindow/AttachItemSelectDetailWindow")
            .GetComponent<AttachItemSelectDetailWindow>();
        window.m_AttachItemBag = bag;
        return window;
    }

    protected override void Awake()
    {
        base.Awake();
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_K_97);
        m_AttachButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_K_2110);
        m_CountTextLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_K_311);

        m_isTask = false;
    }

    public void SetInfo(InventoryListResponsePacket.Bag in_Bag)
    {
        if (m_isTask)
        {
            return;
        }

        m_isTask = true;
        CommonUtilBase.CreateConnectDialog();

        m_Bag = in_Bag;

        // The count starts at the full quantity held; the item data may lower it below.
        m_CountInput.MinCnt = 1;
        m_CountInput.MaxCnt = m_Bag.itemCount;
        m_CountInput.NowCnt = m_Bag.itemCount;

        ItemElement itemElem = GlobalResources.instance.itemData.find(m_Bag.itemNo);
        if (itemElem != null)
        {
            // Caps the count at one stack; for example, 30 held with maxStack 10 gives MaxCnt 10
            // and NowCnt 10, and if the item is not in the data the cap stays at 30.
            m_CountInput.MaxCnt = Mathf.Min(m_Bag.itemCount, itemElem.maxStack);
            m_CountInput.NowCnt = Mathf.Min(m_Bag.itemCount, itemElem.maxStack);
        }

        // The attach button is enabled and the connect dialog and busy flag are cleared only
        // inside this callback, so nothing can be attached before the description arrives.
        StartCoroutine(ItemDescription.SetDescription(m_Bag, 0, delegate(ItemDescription.ItemDescInfo arg1)
        {
            m_ItemDescPanel.DescText = arg1.desc;
            m_DispItemBar.SetItemDescInfo(arg1, itemElem);

            m_AttachButton.SetActive(true);

            CommonUtilBase.DeleteConnectDialog();

            m_isTask = false;
        }));
    }
    
    public void SetOffMode()
    {
        // Zero range and a hidden button keep an empty entry from being attached; the busy flag is
        // left unchanged.
        m_Bag = new InventoryListResponsePacket.Bag();

        m_CountInput.MinCnt = 0;
        m_CountInput.MaxCnt = 0;
        m_CountInput.NowCnt = 0;

        m_AttachButton.SetActive(false);
    }
    
    public override void OnChildClick(GameObject component)
    {
        if (m_isTask)
        {
            return;
        }

        m_isTask = true;
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// Only AttachButton does anything; any other name just clears the busy flag.
    /// </summary>
    private IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "AttachButton":
                {
                    m_AttachItemBag.AttachSelect(m_Bag, m_CountInput.NowCnt);

                    m_isTask = false;
                }
                break;
        }

        m_isTask = false;
        yield break;
    }

    /// <summary>
    /// Order matters for focus navigation: description items, then count controls, then the attach
    /// button.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        var list = new List<GameObject>();

        list.AddRange(m_ItemDescPanel.GetFocusObjList());
        list.AddRange(m_CountInput.GetFocusObjList());

        list.Add(m_AttachButtonLabel.transform.parent.gameObject);

        return list;
    }
}
