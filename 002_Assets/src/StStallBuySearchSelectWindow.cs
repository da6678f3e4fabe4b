/*
 * Drives the buy-side search menu for the street stall screens, where the player searches by
 * newest items, by category or by name, with options to skip ticket items, skip password-protected
 * stalls and limit the price range. Each search button first copies the two checkbox states into
 * StreetStallManager, then asks the manager to switch screens. The price inputs start at the
 * game's money bounds. Their submit handlers clamp each bound against the other one stored on the
 * manager, then write back both the cleaned text and the stored value.
 */
using UnityEngine;
using System.Collections.Generic;

public class StStallBuySearchSelectWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_NewButtonLabel;

    [SerializeField]
    private UILabel m_CategoryButtonLabel;

    [SerializeField]
    private UILabel m_NameButtonLabel;

    [SerializeField]
    private UILabel m_BackButtonLabel;

    [SerializeField]
    private UICheckbox m_TicketIgnoreCheck;

    [SerializeField]
    private UILabel m_TicketIgnoreText;

    [SerializeField]
    private UICheckbox m_PasswordIgnoreCheck;

    [SerializeField]
    private UILabel m_PasswordIgnoreText;

    [SerializeField]
    private UILabel m_OptionTitleLabel;


    [SerializeField]
    private UILabel m_PriceMinLabel;

    [SerializeField]
    private UILabel m_PriceMaxLabel;

    [SerializeField]
    private UIInput m_PriceMinKeyInput;

    [SerializeField]
    private UIInput m_PriceMaxKeyInput;

    /// <summary>
    /// Called from Start, so labels are filled after Awake has set up the inputs and focus.
    /// </summary>
    private void SetText()
    {
        var inst = StreetStallManager.inst;
        m_TitleLabel.text = inst.m_TextDict[67];
        m_NewButtonLabel.text = inst.m_TextDict[68];
        m_CategoryButtonLabel.text = inst.m_TextDict[69];
        m_NameButtonLabel.text = inst.m_TextDict[70];
        m_BackButtonLabel.text = inst.m_TextDict[133];
        m_TicketIgnoreText.text = StringTable.GetStringTable(StringTable.TableData.STREETSTALL_TICKET_IGNORE);
        m_PasswordIgnoreText.text = StringTable.GetStringTable(StringTable.TableData.STREETSTALL_PASSWORD_IGNORE);
        m_OptionTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STREETSTALL_SEARCH_OPTION);
        m_PriceMinLabel.text = StringTable.GetStringTable(StringTable.TableData.STREETSTALL_PRICE_MIN);
        m_PriceMaxLabel.text = StringTable.GetStringTable(StringTable.TableData.STREETSTALL_PRICE_MAX);
    }

    protected override void Awake()
    {
        base.Awake();

        // Seeding the inputs here keeps them from starting empty before the player submits
        // anything.
        m_PriceMinKeyInput.text = GameConstants.MONEY_MIN.ToString();
        m_PriceMaxKeyInput.text = GameConstants.MONEY_MAX.ToString();

        SetFocus();
    }

    void Start()
    {
        SetText();

        CommonApiBase.AddDeleteUIObject(gameObject);
    }

    /// <summary>
    /// Dispatches on the clicked child's GameObject name, so these strings must match the hierarchy
    /// exactly. Any other name is ignored.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "NewButton":
                ClickNew();
                break;
            case "CategoryButton":
                ClickCategory();
                break;
            case "NameButton":
                ClickName();
                break;
            case "BackButton":
                StreetStallManager.inst.ChangeFirstSelect();
                break;
        }
    }

    /// <summary>
    /// お店屋さんねっとのウインドウメニューを閉じる
    /// </summary>
    public override void OnBackKey()
    {
        StreetStallManager.inst.ChangeFirstSelect();
    }

    /// <summary>
    /// 新しく追加されたもの
    /// </summary>
    void ClickNew()
    {
        // Options are saved before the screen change so the next screen sees the current checkbox
        // states.
        SettingSearchOption();

        // Only the newest-items path sets the search mode here before ChangeBuySearch(true). The
        // category and name paths just open their own screens.
        StreetStallManager.inst.m_NowBuySearch = StreetStallManager.SerachSelect.NEW;
        StreetStallManager.inst.ChangeBuySearch(true);
    }

    /// <summary>
    /// カテゴリで探す
    /// </summary>
    void ClickCategory()
    {
        SettingSearchOption();
        StreetStallManager.inst.ChangeCategorySelect();
    }

    /// <summary>
    /// 名前で探す
    /// </summary>
    void ClickName()
    {
        SettingSearchOption();
        StreetStallManager.inst.ChangeNameInput();
    }

    /// <summary>
    /// ウインドウボタンを押して遷移した時に検索オプションの値を保持する
    /// </summary>
    void SettingSearchOption()
    {
        //返却不要アイテムに関して
        if (m_TicketIgnoreCheck != null)
        {
            StreetStallManager.inst.IgnoreNeedTicketItem = m_TicketIgnoreCheck.isChecked;
        }

        //パスワード無し
        if (m_PasswordIgnoreCheck != null)
        {
            StreetStallManager.inst.IgnoreSettingPassword = m_PasswordIgnoreCheck.isChecked;
        }
    }

    /// <summary>
    /// Parses as long so digits beyond int range still parse and then get clamped. Empty or
    /// non-numeric text resets the field to MONEY_MIN. Example: with SearchMaxMoney 1000, input
    /// "5000" becomes 1000, and both the text and SearchMinMoney end up as 1000.
    /// </summary>
    private void OnSubmitPriceMin()
    {
        long priceMin = 0;

        var minString = m_PriceMinKeyInput.text;

        if (!string.IsNullOrEmpty(minString) && long.TryParse(minString, out priceMin))
        {
            if (priceMin > StreetStallManager.inst.SearchMaxMoney)
            {
                priceMin = StreetStallManager.inst.SearchMaxMoney;
            }

            m_PriceMinKeyInput.text = priceMin.ToString();

            // The cleaned text is parsed again as int, so the stored value matches what the field
            // shows.
            StreetStallManager.inst.SearchMinMoney = int.Parse(m_PriceMinKeyInput.text);
        }
        else
        {
            m_PriceMinKeyInput.text = GameConstants.MONEY_MIN.ToString();

            StreetStallManager.inst.SearchMinMoney = GameConstants.MONEY_MIN;
        }
    }

    /// <summary>
    /// Mirrors the minimum handler, but clamps against the stored minimum and also caps at
    /// int.MaxValue. Example: with SearchMinMoney 300, input "100" becomes 300. Input "9999999999"
    /// becomes 2147483647.
    /// </summary>
    private void OnSubmitPriceMax()
    {
        long priceMax = 0;

        var maxString = m_PriceMaxKeyInput.text;

        if (!string.IsNullOrEmpty(maxString) && long.TryParse(maxString, out priceMax))
        {
            // The minimum check runs first, and because of the else, a value raised to the minimum
            // is not then tested against int.MaxValue.
            if (priceMax < StreetStallManager.inst.SearchMinMoney)
            {
                priceMax = StreetStallManager.inst.SearchMinMoney;
            }
            else if (priceMax > int.MaxValue)
            {
                priceMax = int.MaxValue;
            }

            m_PriceMaxKeyInput.text = priceMax.ToString();

            StreetStallManager.inst.SearchMaxMoney = int.Parse(m_PriceMaxKeyInput.text);
        }
        else
        {
            m_PriceMaxKeyInput.text = GameConstants.MONEY_MAX.ToString();

            StreetStallManager.inst.SearchMaxMoney = GameConstants.MONEY_MAX;
        }
    }

    private void SetFocus()
    {
        // The whole panel's controls join a single cursor-driven focus group, rooted at this
        // window's GameObject.
        UIFocusableComponent.CreateAndSetFocus(GetFoucsObjList().ToArray(),
                                               UIFocusableComponent.OperationMode.Cursor,
                                               gameObject);
    }

    /// <summary>
    /// Buttons are reached through their labels' parents, so each label must sit directly under its
    /// button object. The list order is the order handed to the focus component.
    /// </summary>
    private List<GameObject> GetFoucsObjList()
    {
        var foucsList = new List<GameObject>();
        foucsList.Add(m_NewButtonLabel.transform.parent.gameObject);
        foucsList.Add(m_CategoryButtonLabel.transform.parent.gameObject);
        foucsList.Add(m_NameButtonLabel.transform.parent.gameObject);
        foucsList.Add(m_BackButtonLabel.transform.parent.gameObject);
        foucsList.Add(m_TicketIgnoreCheck.gameObject);
        foucsList.Add(m_PasswordIgnoreCheck.gameObject);
        foucsList.Add(m_PriceMinKeyInput.transform.gameObject);
        foucsList.Add(m_PriceMaxKeyInput.transform.gameObject);
        return foucsList;
    }
}
