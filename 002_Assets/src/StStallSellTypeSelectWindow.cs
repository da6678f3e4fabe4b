/*
 * A Unity panel where the player chooses how a street stall item is sold: normal, premium with a
 * ticket, premium appoint through a course, going back, or opening the paid shop. Clicks and the
 * back key only raise flags, and Update acts on them in the next frame, then clears them. Init
 * resets the flags, fills the labels from the string table and the ticket count, and starts
 * ButtonInit. ButtonInit asks for the course type behind a connect dialog, then sets up the
 * appoint button. When the platform's IgnoreACShop setting is on, the shop button is destroyed and
 * the shop and course-purchase paths do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using static GameConstants;
using PaidShop;
using UnityEngine;

public class StStallSellTypeSelectWindow : UiPanelControl
{
    [SerializeField]
    private GameObject m_SellButton;

    [SerializeField]
    private GameObject m_PremiumSellButton;
    [SerializeField]
    private GameObject m_BackButton;
    [SerializeField]
    private GameObject m_ShopButton;


    [SerializeField]
    private UILabel m_ButtonSellLabel;
    [SerializeField]
    private UILabel m_ButtonPremiumSellLabel;
    [SerializeField]
    private UILabel m_ButtonPremiumAppointSellLabel;
    [SerializeField]
    private UILabel m_ButtonBackLabel;

    [SerializeField]
    private UILabel m_LeftTitleLabel;
    [SerializeField]
    private UILabel m_RightTitleLabel;
    [SerializeField]
    private UILabel m_ShopButtonLabel;

    [SerializeField]
    private UISprite m_KeySprite;

    [SerializeField]
    private ItemDescPanel m_DescPanel;

    /// <summary>
    /// Set by ButtonInit from the queried course type and false until then. It decides whether the
    /// appoint button sells at once or opens the course purchase page.
    /// </summary>
    bool m_IsCoruseIn = false;

    /// <summary>
    /// Click flags raised by OnChildClick and OnBackKey. Update checks them in order (sell,
    /// premium, appoint, back, shop), so only the first raised flag acts in a frame.
    /// </summary>
    bool m_IsSellButton = false;
    bool m_IsPremiumSellButton = false;
    bool m_IsPremiumAppointSellButton = false;
    bool m_IsBackButton = false;
    bool m_IsShopButton = false;
    protected override void Awake()
    {
        base.Awake();
        if(AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop && m_ShopButton != null){
            // Nulling the label makes SetText skip the shop button text.
            this.m_ShopButtonLabel = null;
            Destroy(this.m_ShopButton);
        }
        SetFocus();
    }

    private void Start()
    {
        SetText();
        CommonApiBase.AddDeleteUIObject(this.gameObject);
    }

    private void Update()
    {
        if (m_IsSellButton)
        {
            StreetStallManager.inst.m_SellType = StreetStallManager.SellType.NORMAL;
            StreetStallManager.inst.ChangeSellSelect(true);
        }
        else if (m_IsPremiumSellButton)
        {
            StreetStallManager.inst.m_SellType = StreetStallManager.SellType.PREMIUM;
            StreetStallManager.inst.ChangeSellSelect(true);
        }
        else if (m_IsPremiumAppointSellButton)
        {
            StartCoroutine(ClickPremiumAppointSellButton());
        }
        else if (m_IsBackButton)
        {
            StreetStallManager.inst.ChangeSellCheckItem();
        }
        else if (m_IsShopButton)
        {
            StartCoroutine(ClickShopButton());
        }

        // Clearing every flag after dispatch makes each click act only once. Without it the same
        // action would repeat every frame.
        ButtonFlagInit();
    }

    private IEnumerator ClickShopButton(){
        if(AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop){
            yield break;
        }
        // Instead of being hidden, the panel is pushed 5000 units along local x while the paid
        // shop is open. It is put back only after the shop object has been destroyed.
        var save_pos = this.gameObject.transform.localPosition;

        var pos = save_pos;
        pos.x += 5000.0f;
        this.gameObject.transform.localPosition = pos;
        
        var paidShopManager = PaidShopManager.Create((WindowResult res) => {
            return;
        }, PaidShopCategory.ItemGacha, AvabelSetting.Instance.GetDataOnPlatform().ACShopGachaIdAuction);
        var paidShopObj = paidShopManager.gameObject;
        // Polls each frame until Unity reports the shop object as destroyed. The shop's result
        // callback itself does nothing.
        while (paidShopObj != null)
        {
            yield return null;
        }
        this.gameObject.transform.localPosition = save_pos;
        // After the panel is restored, the main UI is turned off.
        UIManager.MainUIVisible = false;
    }

    private IEnumerator ClickPremiumAppointSellButton()
    {
        // Course members sell as PREMIUM_APPOINT straight away. Others get the billing page,
        // unless the shop is ignored.
        if (m_IsCoruseIn)
        {
            StreetStallManager.inst.m_SellType = StreetStallManager.SellType.PREMIUM_APPOINT;
            StreetStallManager.inst.ChangeSellSelect(true);
        }else{
            if(!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop){
                // Unlike ClickShopButton, this moves the world position.
                var save_pos = this.transform.position;

                this.transform.position = new Vector3(save_pos.x+5000.0f, save_pos.y, save_pos.z);
                // The callback puts the panel back, and on success returns the flow to the first
                // selection. This coroutine ends at once without waiting for the billing page.
                CommonUtilBase.StartCoroutine(PaidShopUtil.OpenCoursePageWithBilling((bool res) => {
                    this.transform.position = save_pos;
                    if (res)
                    {
                        StreetStallManager.inst.ChangeFirstSelect();
                    }
                }));
            }
        }

        yield break;
    }
    
    public override void OnChildClick(GameObject component)
    {
		// Buttons are matched by GameObject name, so the scene names must be exactly these
		// strings. Unknown names are ignored.
		switch (component.name)
		{
            case "SellButton":
                m_IsSellButton = true;
                break;
            case "PremiumSellButton":
                m_IsPremiumSellButton = true;
                break;
            case "PremiumAppointSellButton":
                m_IsPremiumAppointSellButton = true;
                break;
			case "BackButton":
                m_IsBackButton = true;
			    break;
            case "ShopButton":
                m_IsShopButton = true;
                break;
		}
	}

	public override void OnBackKey()
	{
		// The back key acts the same as the Back button.
		m_IsBackButton = true;
	}

    public void Init()
    {
        // Clears leftover clicks, refreshes the labels, then starts the asynchronous course check
        // that shows the appoint button.
        ButtonFlagInit();
        SetText();
        StartCoroutine(ButtonInit());
    }

    private void ButtonFlagInit()
    {
        m_IsSellButton = false;
        m_IsPremiumSellButton = false;
        m_IsBackButton = false;
        m_IsPremiumAppointSellButton = false;
        m_IsShopButton = false;
    }

    private void SetText()
    {
        ItemElement itemEleTicket = null;
        // The ticket item number is nullable. Without it, itemEleTicket stays null and the premium
        // button is disabled below.
        if (StreetStallManager.inst.PremiumTicketItemNo != null)
        {
            itemEleTicket = GlobalResources.instance.itemData.find(StreetStallManager.inst.PremiumTicketItemNo.Value);
        
        }

        m_ButtonSellLabel.text = StringTable.GetStringTable(StringTable.TableData.STT_TRADE_SELL_SELECT_SELL);
        m_ButtonPremiumSellLabel.text = StringTable.GetStringTable(StringTable.TableData.STT_TRADE_SELL_SELECT_PREMIUM_SELL);
        if (itemEleTicket != null && 0 < StreetStallManager.inst.PremiumTicketCount )
        {
            // Appends the ticket name and the count before and after use. With 3 tickets, the
            // second line ends "3→2".
            m_ButtonPremiumSellLabel.text = string.Format("{0}\n{1} {2}→{3}", m_ButtonPremiumSellLabel.text, itemEleTicket.jpName,
                StreetStallManager.inst.PremiumTicketCount, StreetStallManager.inst.PremiumTicketCount - 1);
            m_ButtonPremiumSellLabel.color = Color.white;
            m_ButtonPremiumSellLabel.transform.parent.gameObject.GetComponent<Collider>().enabled = true;
        }
        else
        {
            // Turning off the parent's Collider makes the premium button unclickable. This happens
            // when the ticket item is unknown or the count is 0 or less.
            m_ButtonPremiumSellLabel.transform.parent.gameObject.GetComponent<Collider>().enabled = false;
            m_ButtonPremiumSellLabel.text += string.Format("\n{0}", StringTable.GetStringTable(StringTable.TableData.STT_TRADE_SELL_SELECT_NOT_IN_STOCK));
            m_ButtonPremiumSellLabel.color = Color.gray;
        }
        m_ButtonBackLabel.text = StringTable.GetStringTable(StringTable.TableData.STT_TRADE_SELL_SELECT_BACK);
        if(m_ShopButtonLabel != null){
            m_ShopButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STT_TRADE_SELL_SELECT_SHOP);
        }

        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STT_TRADE_SELL_SELECT_LEFT_TITLE);
        m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STT_TRADE_SELL_SELECT_RIGHT_TITLE);

        m_DescPanel.DescText = StringTable.GetStringTable(StringTable.TableData.STT_TRADE_SELL_SELECT_DESC1);
    }

    private IEnumerator ButtonInit(){
        // Hidden while the course type is fetched, so it can't be clicked before m_IsCoruseIn is
        // known.
        m_ButtonPremiumAppointSellLabel.transform.parent.gameObject.SetActive(false);

        CommonUtilBase.CreateConnectDialog();
        int courseType = 0;
        // The callback writes the result into the local, which is read after the yield completes.
        yield return MyPageCourseInfo.GetEnableCourseType_1Day((int ret) => {
            courseType = ret;
        }, AccountInfo.inst.user_course_types);
        CommonUtilBase.DeleteConnectDialog();
        m_IsCoruseIn = MyPageCourseInfo.IsCourseType_(courseType);
        if(AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop){
            m_ButtonPremiumAppointSellLabel.transform.parent.gameObject.SetActive(false);
        }else if (m_IsCoruseIn)
        {
            m_ButtonPremiumAppointSellLabel.transform.parent.gameObject.SetActive(true);
            m_ButtonPremiumAppointSellLabel.text = StringTable.GetStringTable(StringTable.TableData.STT_TRADE_SELL_SELECT_PREMIUM_COURSE_SELL);
            // The key sprite shows only for players without the course, marking that it must be
            // bought.
            m_KeySprite.enabled = false;
        }
        else
        {
            m_ButtonPremiumAppointSellLabel.transform.parent.gameObject.SetActive(true);
            m_ButtonPremiumAppointSellLabel.text = StringTable.GetStringTable(StringTable.TableData.STT_TRADE_SELL_SELECT_PREMIUM_NOT_COURSE_SELL);
            m_KeySprite.enabled = true;
        }
    }

    private void SetFocus()
    {
        List<GameObject> list = GetFocusObjList();
        // The list order sets the cursor order for focus navigation.
        UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        list.Add(m_SellButton);
        list.Add(m_PremiumSellButton);
        // The appoint button is added through its label's parent, even while it is inactive.
        list.Add(m_ButtonPremiumAppointSellLabel.transform.parent.gameObject);
        if(m_ShopButton != null){
            list.Add(m_ShopButton);
        }
        list.Add(m_BackButton);
        // The description panel's focusable objects come after the buttons.
        list.AddRange(m_DescPanel.GetFocusObjList());

        return list;
    }
}
