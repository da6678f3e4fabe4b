/*
 * Shows one inventory item with its description and lets the player choose how many of it to
 * supply for guild points (GP), then performs the supply. Create builds the window and stores the
 * owning GuildPointGetBag, and SetInfo must then be given the bag entry before the count or supply
 * handlers run, since they all read m_Bag. The count can change in three ways: Up/Down clicks,
 * held presses that Update repeats through CountPress, or typed input checked by CountCheck. Each
 * path keeps the count between 1 and the stack size and recomputes the GP label. The supply button
 * runs SupplyTask, which hides the owner window, confirms, calls the server, shows the new GP
 * total and then restores and re-initialises the owner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildPointGetDetail : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_SupplyButtonLabel;
    [SerializeField]
    private UILabel m_CountTextLabel;
    [SerializeField]
    private UILabel m_GetPointTextLabel;

    [SerializeField]
    private UILabel m_GuildPointLabel;
    [SerializeField]
    private UILabel m_ItemNameLabel;
    [SerializeField]
    private UISprite m_ItemTexture;
    [SerializeField]
    private UISprite m_FrameTexture;
    [SerializeField]
    private UILabel m_ItemDetailLabel;
    [SerializeField]
    private UILabel m_ItemEffectLabel;
    [SerializeField]
    private UISprite m_ElementIcon;
    [SerializeField]
    private UIGrid m_RankRoot;
    [SerializeField]
    private UILabel m_SlashLabel;

    [SerializeField]
    private InputCheck m_CountInput;
    [SerializeField]
    private GameObject m_UpButton;
    [SerializeField]
    private GameObject m_DownButton;
    /// <summary>
    /// SetInfo writes these back to m_ParentPanel, so every newly shown item starts with the detail
    /// view at the same offset and clip area.
    /// </summary>
    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15.0f, 25.0f, 0.0f);
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0.0f, 0.0f, 430.0f, 250.0f);

    /// <summary>
    /// Time since the last repeated step; it is reset to zero after each step and at every press or
    /// click.
    /// </summary>
    private float m_CountTime = 0.0f;
    /// <summary>
    /// Time since the current press began; once it reaches COUNT_INTERVAL_CHANGE_TIME the repeat
    /// switches to the fast interval.
    /// </summary>
    private float m_SpeadUpTime = 0.0f;
    /// <summary>
    /// Holding a button steps every 0.25 s for the first 1.5 s (about six steps), then every 0.05
    /// s, which is 20 steps per second.
    /// </summary>
    private readonly float COUNT_INTERVAL_TIME_NORMAL = 0.25f;
    private readonly float COUNT_INTERVAL_TIME_FAST = 0.05f;
    private readonly float COUNT_INTERVAL_CHANGE_TIME = 1.5f;
    /// <summary>
    /// Current repeat interval, set back to the normal interval each time a press or click starts.
    /// </summary>
    private float m_IntervalTime;
    /// <summary>
    /// True only while Up or Down is held; Update steps the count only while it is set, and any
    /// click or release clears it.
    /// </summary>
    private bool m_PressFlag = false;
    /// <summary>
    /// Step direction shared by the click, press and repeat paths: true increases the count, false
    /// decreases it.
    /// </summary>
    private bool m_UpDownFlag = false;

    /// <summary>
    /// Number of items to supply, kept within 1..m_Bag.itemCount by NumberChange and CountCheck;
    /// SetInfo starts it at the whole stack.
    /// </summary>
    private int m_SupplyItemNum;
    /// <summary>
    /// GP earned per item; the label always shows this value times m_SupplyItemNum.
    /// </summary>
    private int m_PaymentValue;
    [SerializeField]
    private UIPanel m_ParentPanel;
    [SerializeField]
    private GameObject m_BarWindow;

    /// <summary>
    /// The bag entry being shown; its itemCount is the upper bound for the supply count.
    /// </summary>
    private InventoryListResponsePacket.Bag m_Bag;
    private ItemElement m_Element;
    /// <summary>
    /// Owner window: it supplies equipment packets for the description and is hidden and restored
    /// around a supply.
    /// </summary>
    private GuildPointGetBag m_PointGetBag;
    protected ItemBarCommonParts CommonParts;
    private UIFocusableComponent m_FocusCom;
    public UIFocusableComponent FocusCom { get { return m_FocusCom; } }
    /// <summary>
    /// Instantiates the detail prefab and records the owner. Awake runs during instantiation,
    /// before m_PointGetBag is assigned, so code in Awake may only read it later, as the cancel-key
    /// lambda does.
    /// </summary>
    public static GuildPointGetDetail Create(GuildPointGetBag in_point_bag)
    {
        GuildPointGetDetail ui = CommonApiBase.CreateUi(
           "UI Root (2D)",
           "ui/GuildWindow/GuildPointGetDetailWindow").GetComponent<GuildPointGetDetail>();
        ui.m_PointGetBag = in_point_bag;
        return ui;
    }

    /// <summary>
    /// Sets the fixed label texts and rank icons once, then registers the focusable controls.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GP_DESC);

        m_CountTextLabel.text = StringTable.GetStringTable(StringTable.TableData.GP_COUNT);
        m_GetPointTextLabel.text = StringTable.GetStringTable(StringTable.TableData.GP_GET);
        m_SupplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GP_SUPPLY);

        CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
        SetFocus();
    }

    public void SetInfo(InventoryListResponsePacket.Bag in_Bag)
    {
        // The connection dialog opened here is closed only inside the SetDescription callback
        // below, after the description has been applied.
        CommonUtilBase.CreateConnectDialog();

        m_Bag = in_Bag;
        m_Element = GlobalResources.instance.itemData.find(m_Bag.itemNo);
        // Filled through the callback of SetWeaponDesc or SetArmorDesc and then handed to
        // SetDescription; for any other item kind it stays null.
        ItemDescription.EQItemDesc? eq_desc = null;
        if (m_Element.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
        {
            // The comparison with the equipped weapon is built only if one is equipped; otherwise
            // null packet and element are passed.
            ItemInfoWeaponResponsePacket cur_pkt = m_PointGetBag.GetWeaponUniqueInfo(m_Bag.itemUniqueNo).wepPacket;
            ItemInfoWeaponResponsePacket in_eq_pkt = null;
            ItemElement in_eq_elem = null;
            InventoryListResponsePacket.Bag? inEquipWepBag = m_PointGetBag.GetEquipWeaponInfo();

            if (inEquipWepBag != null)
            {
                in_eq_pkt = m_PointGetBag.GetWeaponUniqueInfo(inEquipWepBag.Value.itemUniqueNo).wepPacket;
                in_eq_elem = GlobalResources.instance.itemData.find(inEquipWepBag.Value.itemNo);
            }
            // A missing arousal_count is passed as 0.
            ItemBagUIManager.SetWeaponDesc((desc) => eq_desc = desc, cur_pkt, m_Element, m_Bag.uneven_reduce, in_eq_elem, in_eq_pkt, (in_Bag.arousal_count != null ? in_Bag.arousal_count.Value : (byte)0));
        }
        else if (m_Element.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
        {
            ItemInfoClothingResponsePacket cur_pkt = m_PointGetBag.GetClothUniqueInfo(m_Bag.itemUniqueNo).clothPacket;
            ItemInfoClothingResponsePacket in_eq_pkt = null;
            ItemElement in_eq_elem = null;
            // EquipPartsCheck picks the equip slot from kind and subkind, so the armor is compared
            // with whatever is worn in that same slot.
            InventoryListResponsePacket.Bag? inEquipArmorBag = m_PointGetBag.GetEquipArmorInfo(ItemBagUIManager.EquipPartsCheck(m_Element.itemKind, m_Element.itemsubKind));
            if (inEquipArmorBag != null)
            {
                in_eq_pkt = m_PointGetBag.GetClothUniqueInfo(inEquipArmorBag.Value.itemUniqueNo).clothPacket;
                in_eq_elem = GlobalResources.instance.itemData.find(inEquipArmorBag.Value.itemNo);
            }
            ItemBagUIManager.SetArmorDesc((desc) => eq_desc = desc, cur_pkt, m_Element, m_Bag.uneven_reduce, in_eq_elem, in_eq_pkt, (in_Bag.arousal_count != null ? in_Bag.arousal_count.Value : (byte)0));
        }
        StartCoroutine(ItemBagUIManager.SetDescription(m_Bag, (dec) =>
        {
            m_ItemDetailLabel.text = dec.desc;
            m_ItemNameLabel.text = dec.name;
            m_ItemEffectLabel.text = dec.param;
            AtlasResources.inst.SetItemSpriteAtlas(m_ItemTexture, dec.iconPath);
            // The frame borrows the atlas just set on the item icon, so it must be assigned after
            // SetItemSpriteAtlas.
            m_FrameTexture.atlas = m_ItemTexture.atlas;
            m_FrameTexture.spriteName = dec.iconwakuName;

            CommonParts.SetDescription(dec);
            // An empty attribute icon name hides the element icon instead of loading a sprite.
            if (dec.attIconName != string.Empty)
            {
                m_ElementIcon.enabled = true;
                AtlasResources.inst.SetItemSpriteAtlas(m_ElementIcon, dec.attIconName);
            }
            else
            {
                m_ElementIcon.enabled = false;
            }
            // The window's collider is enabled only when the text is taller than the window minus
            // a 10-unit margin: with a window height of 200, a label height of 180 (180 <= 190)
            // turns it off and 195 turns it on.
            if (m_ItemDetailLabel.relativeSize.y * m_ItemDetailLabel.transform.localScale.y <= m_BarWindow.transform.localScale.y - 10f)
            {
                m_BarWindow.GetComponent<Collider>().enabled = false;
            }
            else
            {
                m_BarWindow.GetComponent<Collider>().enabled = true;
            }
            CommonUtilBase.DeleteConnectDialog();
        }, eq_desc, false, false));

        m_PaymentValue = m_Element.paymentValue;
        // The count starts at the whole stack: a payment value of 30 with 5 items shows "150GP".
        m_SupplyItemNum = m_Bag.itemCount;

        m_GuildPointLabel.text = (m_PaymentValue * m_SupplyItemNum) + "GP";

        m_CountInput.text = m_SupplyItemNum.ToString();
        // Up is hidden because the count is already at its maximum; Down is shown only when there
        // is more than one item to take away.
        CommonUtilBase.SetActiveRecursively(m_UpButton, false);

        if (m_SupplyItemNum > 1)
        {
            CommonUtilBase.SetActiveRecursively(m_DownButton, true);
        }
        else
        {
            CommonUtilBase.SetActiveRecursively(m_DownButton, false);
        }

        // 明細ウィンドウの位置を初期化
        m_ParentPanel.transform.localPosition = DEFAULT_PANEL_POS;
        m_ParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;

        // Clears any timing left over from a press on a previously shown item.
        m_CountTime = 0.0f;
        m_SpeadUpTime = 0.0f;
    }

    /// <summary>
    /// Coroutine started from a SupplyButton click. It blocks on two dialogs and two server calls
    /// in turn, and every exit restores the two objects it hides first.
    /// </summary>
    private IEnumerator SupplyTask()
    {
        m_PointGetBag.gameObject.SetActive(false);
        CommonUtilBase.SetChildActiveRecursively(gameObject, false);
        // The element icon's atlas provides the windowFrame sprite for both dialogs below.
        var atlas = m_ElementIcon.atlas;
        
        bool yes_noFlag = false;
        // The callback stores the Yes/No answer; the message names the item and the chosen count.
        GameObject go = GuildManager.CreateYesNoWindow((res) => yes_noFlag = res, StringTable.GetStringTable(StringTable.TableData.GP_SUPPLY_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.GP_SUPPLY_MSG), "「" + m_Element.jpName + "×" + m_SupplyItemNum + "」") + "\n" + StringTable.GetStringTable(StringTable.TableData.GP_SUPPLY_MSG2),
                                                   StringTable.GetStringTable(StringTable.TableData.GP_SUPPLY_OK), StringTable.GetStringTable(StringTable.TableData.GP_SUPPLY_CALCEL), UIWidget.Pivot.Top, 
                                                   new Vector3(0, 100f, -2f));

        UISlicedSprite frame = UIUtil.CreateUIFilledSprite(atlas, "windowFrame", go, "Frame");
        frame.enabled = true;
        frame.transform.localPosition = new Vector3(0f, -35f, -1f);
        frame.transform.localScale = new Vector3(550f, 60f, 1f);

        // Cloning the item name label gives the new labels its style; the second label is cloned
        // from the first and then moved to the right-hand side.
        GameObject lObj = NGUITools.AddChild(go, m_ItemNameLabel.gameObject);
        UILabel label = lObj.GetComponent<UILabel>();
        label.text = StringTable.GetStringTable(StringTable.TableData.GP_GET) + "：";
        label.pivot = UIWidget.Pivot.Left;
        lObj.transform.localPosition = new Vector3(-260f, -35f, -2f);
        lObj.transform.localScale = new Vector3(25f, 25f, 1f);
        lObj.SetActive(true);

        lObj = NGUITools.AddChild(go, lObj);
        label = lObj.GetComponent<UILabel>();
        label.text = m_GuildPointLabel.text;
        label.pivot = UIWidget.Pivot.Right;
        lObj.transform.localPosition = new Vector3(260f, -35f, -2f);
        lObj.transform.localScale = new Vector3(25f, 25f, 1f);
        lObj.SetActive(true);

        // A destroyed Unity object tests as false, so this loop waits until the dialog is closed.
        while (go)
        {
            yield return null;
        }

        // On cancel the windows come back unchanged, and m_PointGetBag is not re-initialised.
        if (!yes_noFlag)
        {
            m_PointGetBag.gameObject.SetActive(true);
            CommonUtilBase.SetChildActiveRecursively(gameObject, true);
            yield break;
        }


        // 支給APIを叩く
        ServerApiResult result = ServerApiResult.NG;
        // result starts as NG, so if the callback never sets it, the code takes the failure path.
        yield return CommonApi.PaymentGuildStart((in_result) => result = in_result, m_Bag.itemUniqueNo, m_SupplyItemNum, m_PointGetBag.isGarageInventory);

        if (result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            // After a failed supply the error dialog must be closed before the windows reappear.
            yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.GP_CODE_ERROR_TITLE), StringTable.GetStringTable(StringTable.TableData.GP_COM_ERROR));
            m_PointGetBag.gameObject.SetActive(true);
            CommonUtilBase.SetChildActiveRecursively(gameObject, true);
            yield break;
        }

        // 貢献度情報を取得
        long guildPoint = 0;
        // guildPoint stays 0 if the callback does not run, and the dialog then shows "0GP".
        yield return CommonApi.GetGuildInfoStart((in_info, in_memberInfo) => guildPoint = in_info.deliveryPoint, 0, false);


        go = GuildManager.CreateOkWindow(StringTable.GetStringTable(StringTable.TableData.GP_SUPPLY_TITLE), StringTable.GetStringTable(StringTable.TableData.GP_SUPPLY_COMP), UIWidget.Pivot.Center, new Vector3(0, 50f, -1f));

        frame = UIUtil.CreateUIFilledSprite(atlas, "windowFrame", go, "Frame");
        frame.enabled = true;
        frame.transform.localPosition = new Vector3(0f, -20f, 0f);
        frame.transform.localScale = new Vector3(550f, 60f, 1f);

        lObj = NGUITools.AddChild(go, m_ItemNameLabel.gameObject);
        label = lObj.GetComponent<UILabel>();
        label.text = StringTable.GetStringTable(StringTable.TableData.GP_RESULT) + "：";
        label.pivot = UIWidget.Pivot.Left;
        lObj.transform.localPosition = new Vector3(-245f, -20f, -1f);
        lObj.transform.localScale = new Vector3(25f, 25f, 1f);
        lObj.SetActive(true);

        lObj = NGUITools.AddChild(go, lObj);
        label = lObj.GetComponent<UILabel>();
        label.text = guildPoint + "GP";
        label.pivot = UIWidget.Pivot.Right;
        lObj.transform.localPosition = new Vector3(260f, -20f, -1f);
        lObj.transform.localScale = new Vector3(25f, 25f, 1f);
        lObj.SetActive(true);

        // Shortcuts are refreshed only for items flagged isShortCut == 1. The refresh runs as its
        // own coroutine so it does not hold up the dialog.
        ItemElement ele = GlobalResources.instance.itemData.find(m_Bag.itemNo);
        if (ele.isShortCut == 1)
        {
            // 支給したアイテムが登録されているショートカットの更新
            StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(m_Bag.itemUniqueNo));
        }

        while (go)
        {
            yield return null;
        }

        // Once the result dialog is closed, the owner is re-initialised so its list reflects the
        // items just supplied.
        m_PointGetBag.gameObject.SetActive(true);
        CommonUtilBase.SetChildActiveRecursively(gameObject, true);
        StartCoroutine(m_PointGetBag.Init());
    }

    /// <summary>
    /// Moves the count by one and stops at either bound. For example, with itemCount 3 and count 2,
    /// Up gives 3 and hides Up; a further repeat step just keeps Up hidden. A step in one direction
    /// always re-shows the opposite button first.
    /// </summary>
    public void NumberChange(bool in_UpDownFlag)
    {

        if (in_UpDownFlag)
        {
            if (!m_DownButton.activeInHierarchy)
            {
                CommonUtilBase.SetActiveRecursively(m_DownButton, true);
            }

            if (m_SupplyItemNum < m_Bag.itemCount)
            {

                m_SupplyItemNum++;

                m_CountInput.text = m_SupplyItemNum.ToString();

                m_GuildPointLabel.text = (m_PaymentValue * m_SupplyItemNum) + "GP";

                if (m_SupplyItemNum == m_Bag.itemCount)
                {
                    CommonUtilBase.SetActiveRecursively(m_UpButton, false);
                }
            }
            else
            {
                if (m_UpButton.activeInHierarchy)
                {
                    CommonUtilBase.SetActiveRecursively(m_UpButton, false);
                }
            }
        }
        else
        {
            if (!m_UpButton.activeInHierarchy)
            {
                CommonUtilBase.SetActiveRecursively(m_UpButton, true);
            }

            if (m_SupplyItemNum > 1)
            {
                m_SupplyItemNum--;

                m_CountInput.text = m_SupplyItemNum.ToString();

                m_GuildPointLabel.text = (m_PaymentValue * m_SupplyItemNum) + "GP";

                if (m_SupplyItemNum == 1)
                {
                    CommonUtilBase.SetActiveRecursively(m_DownButton, false);
                }
            }
            else
            {
                if (m_DownButton.activeInHierarchy)
                {
                    CommonUtilBase.SetActiveRecursively(m_DownButton, false);
                }
            }
        }
    }

    /// <summary>
    /// Clamps typed input to 1..itemCount and rewrites the field. With itemCount 10, "25" becomes
    /// 10 (Up hidden, Down shown), while "0" or "-3" becomes 1. With itemCount 1, both clamps apply
    /// and both buttons end up hidden.
    /// </summary>
    public void CountCheck()
    {
        int num = 0;
        if (int.TryParse(m_CountInput.text, out num))
        {
            if (num < m_Bag.itemCount && num > 1)
            {
                if (!m_UpButton.activeInHierarchy)
                {
                    CommonUtilBase.SetActiveRecursively(m_UpButton, true);
                }
                if (!m_DownButton.activeInHierarchy)
                {
                    CommonUtilBase.SetActiveRecursively(m_DownButton, true);
                }
                m_SupplyItemNum = num;
            }
            else
            {
                // Both clamps can run in turn: with itemCount 1 the first sets num to 1 and the
                // second then also holds.
                if (num >= m_Bag.itemCount)
                {
                    num = m_Bag.itemCount;

                    if (m_UpButton.activeInHierarchy)
                    {
                        CommonUtilBase.SetActiveRecursively(m_UpButton, false);
                    }

                    if (!m_DownButton.activeInHierarchy && num > 1)
                    {
                        CommonUtilBase.SetActiveRecursively(m_DownButton, true);
                    }

                }
                if (num <= 1)
                {
                    num = 1;

                    if (m_DownButton.activeInHierarchy)
                    {
                        CommonUtilBase.SetActiveRecursively(m_DownButton, false);
                    }

                    if (!m_UpButton.activeInHierarchy && num < m_Bag.itemCount)
                    {
                        CommonUtilBase.SetActiveRecursively(m_UpButton, true);
                    }
                }
                m_SupplyItemNum = num;
            }
            // 個数を修正
            m_CountInput.text = m_SupplyItemNum.ToString();
        }
        else
        {
            // Text that does not parse as an integer resets the count to 1.
            m_SupplyItemNum = 1;
            m_CountInput.text = m_SupplyItemNum.ToString();

            if (m_DownButton.activeInHierarchy)
            {
                CommonUtilBase.SetActiveRecursively(m_DownButton, false);
            }

            if (!m_UpButton.activeInHierarchy)
            {
                CommonUtilBase.SetActiveRecursively(m_UpButton, true);
            }
        }
        // The GP label is recomputed on every path, including the reset for unparsable input.
        m_GuildPointLabel.text = (m_PaymentValue * m_SupplyItemNum) + "GP";
    }

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// A click first stops any hold-repeat. A short tap therefore produces exactly one step from
    /// the click, because the release comes before the 0.25 s repeat interval passes.
    /// </summary>
    private IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case ("SupplyButton"):
                // 連続加算処理を停止
                m_PressFlag = false;
                // Waits for the whole supply flow to finish before this coroutine ends.
                yield return SupplyTask();
                break;
            case ("UpButton"):
                // 連続加算処理を停止
                m_PressFlag = false;
                // 個数UP
                m_UpDownFlag = true;

                m_CountTime = 0.0f;
                m_SpeadUpTime = 0.0f;
                m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
                NumberChange(m_UpDownFlag);
                break;
            case ("DownButton"):
                // 連続加算処理を停止
                m_PressFlag = false;
                // 個数DOWN
                m_UpDownFlag = false;
                m_CountTime = 0.0f;
                m_SpeadUpTime = 0.0f;
                m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
                NumberChange(m_UpDownFlag);
                break;
        }
        yield break;
    }

    public override void OnChildSubmit(GameObject component)
    {
        // Only submits from the count input are checked; submits from any other control are
        // ignored.
        if (component.name == "CountKeyInput")
        {
            CountCheck();
        }
    }
    private void Update()
    {
        // Repeats run only while a press is active, at the interval CountPress keeps.
        if (m_PressFlag)
        {
            CountPress(m_UpDownFlag);
        }
    }

    public override void OnChildPress(GameObject component, bool isPressed)
    {
        OnPressTask(component, isPressed);
    }

    /// <summary>
    /// A press arms the repeat with fresh timers at the normal interval, and a release disarms it.
    /// The first repeated step comes only after 0.25 s, so it never doubles the click's immediate
    /// step.
    /// </summary>
    private void OnPressTask(GameObject component, bool isPressed)
    {
        switch (component.name)
        {
            case ("UpButton"):
                if (isPressed)
                {
                    m_PressFlag = true;
                    m_UpDownFlag = true;
                    m_CountTime = 0.0f;
                    m_SpeadUpTime = 0.0f;
                    m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
                }
                else
                {
                    m_PressFlag = false;
                }
                break;
            case ("DownButton"):
                if (isPressed)
                {
                    m_PressFlag = true;
                    m_UpDownFlag = false;
                    m_CountTime = 0.0f;
                    m_SpeadUpTime = 0.0f;
                    m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
                }
                else
                {
                    m_PressFlag = false;
                }
                break;
        }
    }

    private void CountPress(bool in_UpDownFlag)
    {
        m_CountTime += Time.deltaTime;
        m_SpeadUpTime += Time.deltaTime;
        // Resetting to zero after each step drops any overshoot, so the steps keep to the interval
        // counted from the previous step.
        if (m_CountTime >= m_IntervalTime)
        {
            NumberChange(in_UpDownFlag);
            m_CountTime = 0.0f;
        }
        // After 1.5 s of holding, the interval drops to 0.05 s and stays there until the next
        // press resets it.
        if (m_SpeadUpTime >= COUNT_INTERVAL_CHANGE_TIME)
        {
            m_IntervalTime = COUNT_INTERVAL_TIME_FAST;
        }
    }

    /// <summary>
    /// Registers the controls from GetFocusObjList for cursor focus. The cancel lambda reads
    /// m_PointGetBag only when the key is pressed, so the value assigned in Create after Awake is
    /// the one used.
    /// </summary>
    private void SetFocus()
    {
        //フォーカスの設定
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor,
            gameObject);

        //キャンセルボタンでの挙動を設定
        m_FocusCom.onCancelKeyAction = () =>
        {
            // ギルドポイント取得ウィンドウにフォーカスを移す
            UIFocusManager.RequestFocus(m_PointGetBag.FocusCom);
        };
    }

    /// <summary>
    /// フォーカス対象のComponentのリストを取得する
    /// </summary>
    /// <returns></returns>
    public List<GameObject> GetFocusObjList()
    {
        // Focus targets are the info window, the count input, Up, Down and the supply button,
        // which is the label's parent object.
        var objList = new List<GameObject>();
        //情報ウィンドウ
        objList.Add(transform.Find("Disp/InfoWindow").gameObject);

        //入力欄
        objList.Add(m_CountInput.gameObject);

        objList.Add(m_UpButton);
        objList.Add(m_DownButton);

        objList.Add(m_SupplyButtonLabel.transform.parent.gameObject);

        return objList;
    }
}
