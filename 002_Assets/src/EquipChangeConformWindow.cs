/*
 * Shows a Unity panel that confirms equipping or removing one inventory item in a chosen equipment
 * part. It sends the matching put-on or take-off request and reports the result in dialog windows.
 * Set-up calls must come in this order: SetPartsName, SetItem, then SetKind and Init, because
 * later calls read the part and item stored by earlier ones, and ctrl must be assigned before any
 * of them. Clicks pass through OnChildClick to coroutines that run a yes/no dialog, the network
 * exchange and a result window, then hand control back to the controller. While a special buff
 * timer remains, the description text is rewritten each frame with a countdown line in front.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 装備・解除確認ウィンドウ
/// 装備変更を行うために使用されます。
/// </summary>
public class EquipChangeConformWindow : UiPanelControl
{
	/// <summary>
	/// 操作種別
	/// </summary>
	public enum ChangeKind
	{
		/// <summary>
		/// Chosen through SetKind. Equip sends the OK button to EquipStart. Remove sends it to
		/// RemoveStart and also turns on the per-frame attribute time update in Update.
		/// </summary>
		Equip = 0,	// 装備
		Remove,		// 解除
	}

	/// <summary>
	/// Keys into wordingsDic. SetText adds one entry per member, so a new member also needs a
	/// string assigned there.
	/// </summary>
	public enum TEXT_KEY
	{
		EQUIP=0,
		REMOVE,
		OK,
		EQUIP_CHANGE,
		REM_EQ_MSG,
		EQ_MSG,
		EQ_ERR_MSG,
		EQ_ERR_FAIL,
		EQ_ERR_LV,
		EQ_ERR_JOB,
		EQ_ERR_SEX,
		EQ_EXP,
		EQ_MAX_LV,
	}

	/// <summary>
	/// The bag entry being equipped or removed. It is assigned at the end of SetItem and read by
	/// Init, SetKind, both request packets and the failure text.
	/// </summary>
	private InventoryListResponsePacket.Bag	m_Item;
	/// <summary>
	/// Passed to ItemDescription.SetDescription as the comparison item. It is reset to 0 in Awake
	/// and changed only by SetCompareItem.
	/// </summary>
	private int m_CompareItemNo = 0;
    /// <summary>
    /// Set by SetPartsName. It picks the server position in CreateEquipPutOnPacket, triggers the
    /// jewel notice in Init and blocks removal of right-hand items.
    /// </summary>
    private EquipListResponsePacket.EquipParts currentSelectParts;
    private GameObject m_OKButton;
	[SerializeField] UILabel m_OKButtonLabel;
    private GameObject m_CancelButton;
    /// <summary>
    /// Cancel button x position captured in Awake. It is restored whenever OK is shown; when OK is
    /// hidden, Cancel moves to x 0.
    /// </summary>
    private float m_CancelButtonPosX;
	[SerializeField] UILabel m_CancelLabel;
	/// <summary>
	/// Gates OnBackKey. It is cleared while the jewel notice or the OK flow is running and set
	/// again when they finish.
	/// </summary>
	private bool m_isBackKey = true;
	[SerializeField] ItemDescPanel m_ItemDescPanel;
	private ItemDescription.ItemDescInfo	m_ItemDescInfo;
    [SerializeField] UILabel m_LvUnLimitLabel;
    [SerializeField] UISprite m_LvUnLimitSprite;
    [SerializeField] UILabel m_TitleLabel;
    [SerializeField] DispItemBarBase m_DispBar;
    /// <summary>
    /// Accumulator passed by ref to ItemDescription.AttributeTimeUpdate. It is reset to 0 each time
    /// a new description arrives.
    /// </summary>
    private float m_attDeltaTime = 0;
    /// <summary>
    /// True when a level-unlimit bag item covers this item's equip level. It decides whether the
    /// unlimit button opens the unlimit window or the paid shop.
    /// </summary>
    private bool m_IsFindLvUnlimitItem = false;
    /// <summary>
    /// Click latch. It is set on every accepted click and cleared only by Init and ClickLvUnlimit.
    /// </summary>
    private bool m_isUpdateTask = false;
    /// <summary>
    /// True from the start of SetItem's description load until its callback runs. ClickTask drops
    /// clicks during that time.
    /// </summary>
    private bool isLoading;
    /// <summary>
    /// Seconds left on the item's special buff, counted down in UpdateElapsedTime. When it is zero
    /// or less, no countdown line is shown.
    /// </summary>
    private float elapsedTime;
    private StringBuilder stringBuilderCache;
    /// <summary>
    /// Creates one shared builder on first use. Every user empties it before and after building, so
    /// text from one build never carries into the next.
    /// </summary>
    private StringBuilder stringBuilder
    {
        get { return stringBuilderCache ?? (stringBuilderCache = new StringBuilder()); }
    }

	/// <summary>
	/// Keyed by (int)TEXT_KEY and filled by SetText during Awake, so it is ready before SetKind or
	/// any result dialog reads it.
	/// </summary>
	public CompactDictionary<int, string> wordingsDic;

	/// <summary>
	/// 装備解除合わせ用
	/// </summary>
	private ChangeKind m_ChangeKind;

    /// <summary>
    /// Supplies the item manager (Mane), window switching and click blocking. It must be set
    /// through Ctrl before Init, SetItem, SetKind or any click.
    /// </summary>
    private EquipSetPartsController ctrl;
    public EquipSetPartsController Ctrl
    {
        set { ctrl = value; }
    }

    public GameObject DecideButton
    {
        get { return m_OKButton; }
    }

    public GameObject CancelButton
    {
        get { return m_CancelButton; }
    }



	/*/////////////////////////////////////////////////////////////////////////////
	// メソッド
	//////////////////////////////////////////////////////////////////////////////*/
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

        // These child names must match the names ClickTask switches on.
        m_CancelButton = transform.Find("CancelButton").gameObject;
        m_OKButton = transform.Find("OKButton").gameObject;
		// 変数初期化
		m_CompareItemNo = 0;
        // Kept so SetKind can put Cancel back after centring it.
        m_CancelButtonPosX = m_CancelButton.transform.localPosition.x;
		m_isBackKey = true;
        // Runs here so the wordings exist before any later call reads them.
        SetText();
    }

    private void SetText()
    {
        m_TitleLabel.text = StringTable.GetStringTable( (StringTable.TableData)1368);
		m_CancelLabel.text = StringTable.GetStringTable( (StringTable.TableData)1385);
		m_LvUnLimitLabel.text = StringTable.GetStringTable( (StringTable.TableData)1386);

		wordingsDic = new CompactDictionary<int,string>();
		// TEXT_KEY members run from 0 upward with no gaps, so the loop adds exactly one key per
		// member. Each initial value is replaced by one of the assignments below.
		int count = System.Enum.GetNames(typeof(TEXT_KEY)).Length;
		for(int i=0;i<count;++i)
		{
			string tmp = "aa";
			wordingsDic.Add(i,tmp);
		}
		wordingsDic [(int)TEXT_KEY.EQUIP] = StringTable.GetStringTable( (StringTable.TableData)1383);
		wordingsDic [(int)TEXT_KEY.REMOVE] = StringTable.GetStringTable( (StringTable.TableData)1384);
		wordingsDic [(int)TEXT_KEY.OK] = StringTable.GetStringTable( (StringTable.TableData)11);
		wordingsDic [(int)TEXT_KEY.EQUIP_CHANGE] = StringTable.GetStringTable( (StringTable.TableData)1368);
		wordingsDic [(int)TEXT_KEY.REM_EQ_MSG] = StringTable.GetStringTable( (StringTable.TableData)1369);

		wordingsDic [(int)TEXT_KEY.EQ_MSG] = StringTable.GetStringTable( (StringTable.TableData)1370);

		wordingsDic [(int)TEXT_KEY.EQ_ERR_MSG] = StringTable.GetStringTable( (StringTable.TableData)1372);
		wordingsDic [(int)TEXT_KEY.EQ_ERR_FAIL] = StringTable.GetStringTable( (StringTable.TableData)1371);

		wordingsDic [(int)TEXT_KEY.EQ_ERR_JOB] = StringTable.GetStringTable( (StringTable.TableData)1374);
		wordingsDic [(int)TEXT_KEY.EQ_ERR_LV] = StringTable.GetStringTable( (StringTable.TableData)1373);
		wordingsDic [(int)TEXT_KEY.EQ_ERR_SEX] = StringTable.GetStringTable( (StringTable.TableData)1375);
        wordingsDic[(int)TEXT_KEY.EQ_EXP] = StringTable.GetStringTable( (StringTable.TableData)1682);
        wordingsDic[(int)TEXT_KEY.EQ_MAX_LV] = StringTable.GetStringTable( (StringTable.TableData)1683);

    }

    public void Init()
    {
        m_IsFindLvUnlimitItem = false;
        // m_Item must already be set by SetItem, since its equip level drives the scan below.
        ItemElement itemElm = GlobalResources.instance.itemData.find(m_Item.itemNo);
        // Uses the bag's own ItemElement when present; otherwise it looks the element up by
        // itemNo. The scan stops at the first match.
        foreach (InventoryListResponsePacket.Bag bag in ctrl.Mane.LvUnlimitItemList)
        {
            ItemElement tempMoveItemElm = null;
            if (bag.itemElement == null)
            {
                tempMoveItemElm = GlobalResources.instance.itemData.find(bag.itemNo);
            }
            else 
            {
                tempMoveItemElm = bag.itemElement;
            }
            // For example, with equipLv 60 and list items with generalValue1 of 50 and then 70,
            // the first item fails and the second sets the flag.
            if (itemElm.equipLv <= tempMoveItemElm.generalValue1)
            {
                m_IsFindLvUnlimitItem = true;
                break;
            }
        }
        // Only under this platform setting do the button's colour and collider follow the flag.
        // Otherwise the button stays clickable, and without the item ClickLvUnlimit opens the paid
        // shop.
        if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
        {
            if (m_IsFindLvUnlimitItem)
            {
                m_LvUnLimitLabel.color = Color.white;
                m_LvUnLimitSprite.color = Color.white;
                m_LvUnLimitLabel.transform.parent.GetComponent<Collider>().enabled = true;
            }
            else
            {
                m_LvUnLimitLabel.color = Color.gray;
                m_LvUnLimitSprite.color = Color.gray;
                m_LvUnLimitLabel.transform.parent.GetComponent<Collider>().enabled = false;
            }
        }

        if (currentSelectParts == EquipListResponsePacket.EquipParts.JUEL)
        {
            StartCoroutine(CheckFirstJem());
        }
        // Re-opens the click latch. SuccesslvUnlimit and CloseACShop also end here, so the
        // refreshed window accepts input again.
        m_isUpdateTask = false;
    }

    private void InitItemSpecialBuffInfo(long itemUid)
    {
        // The remaining time counts from the manager's InitEnableItemSpecialBufftime. Subtracting
        // the seconds elapsed since then gives the time left now: for example, 3600 remaining set
        // 600 seconds ago gives 3000.
        long remainingTime = ctrl.Mane.GetItemSpecialBuffRemainingTime(itemUid);
        if (remainingTime > 0)
        {
            elapsedTime = remainingTime - (float)(DateTime.Now - ctrl.Mane.InitEnableItemSpecialBufftime).TotalSeconds;
        }
        else
        {
            elapsedTime = 0;
        }
    }

    /// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
        // Attribute timers are refreshed only in Remove mode; the buff countdown runs in both
        // modes.
        if(m_ChangeKind == ChangeKind.Remove)
        {
            ItemDescription.AttributeTimeUpdate( ref m_ItemDescInfo, ref m_attDeltaTime, m_ItemDescPanel.Desc);
        }
        UpdateElapsedTime();
    }

    /// <summary>
    /// Returns a red line made of string-table text and the hours, minutes and seconds, switching
    /// back to white with an NGUI colour tag and ending in a newline. For example, 3725 seconds
    /// gives 1:2:5, with no zero padding.
    /// </summary>
    private string GetElapsedTimeString()
    {
        if (elapsedTime > 0)
        {
            string str = string.Empty;
            TimeSpan timeObj = TimeSpan.FromSeconds(elapsedTime);
            // Uses the shared builder and leaves it empty, so a caller that is in the middle of an
            // Append chain on the same builder still starts from empty text.
            stringBuilder.Remove(0, stringBuilder.Length);
            stringBuilder.Append("[FF0000]").Append(
                StringTable.GetStringTable((StringTable.TableData)2937)).Append(timeObj.Hours).Append(":").Append(timeObj.Minutes).Append(":").Append(timeObj.Seconds).Append(
                "[FFFFFF]\n");
            str = stringBuilder.ToString();
            stringBuilder.Remove(0, stringBuilder.Length);
            return str;
        }
        return string.Empty;
    }

    private void UpdateElapsedTime()
    {
        if (elapsedTime > 0f)
        {
            // Counts down by frame time. While time remains, the countdown line is rebuilt each
            // frame; on the frame it runs out, the plain description is restored once, and the
            // outer check then stops all further work.
            elapsedTime -= Time.deltaTime;
            if (elapsedTime > 0)
            {
                stringBuilder.Remove(0, stringBuilder.Length);
                // GetElapsedTimeString runs as the argument and empties the builder before the
                // outer Append adds its result, so the countdown line appears only once.
                m_ItemDescPanel.SetDescText(stringBuilder.Append(GetElapsedTimeString()).Append(m_ItemDescInfo.desc).ToString());
                stringBuilder.Remove(0, stringBuilder.Length);
            }
            else
            {
                m_ItemDescPanel.DescText = m_ItemDescInfo.desc;
            }
        }
    }


    /// <summary>
    /// 最初の武器に宝石がついている場合は警告ウィンドウ
    /// </summary>
    private IEnumerator CheckFirstJem()
    {
        // Blocks the back key until the notice is dismissed.
        m_isBackKey = false;
        int playerNo = PlayerController.inst.fieldPlayer.playerNo;
        // One PlayerPrefs key per player number, so each character sees the notice once. The
        // default of -1 means it has not been shown.
        string key = "NoticeEquipJewel" + playerNo;

        int flg = PlayerPrefs.GetInt(key, -1);

        if (flg == -1)
        {
            OKWindow okw = OKWindow.Create();
            okw.SetModal();
            okw.SetButtonText(StringTable.GetStringTable( (StringTable.TableData)11));
            okw.SetText(StringTable.GetStringTable( (StringTable.TableData)268), StringTable.GetStringTable( (StringTable.TableData)1376));

            // Polls each frame until the OK window deactivates itself. Storing 1 afterwards makes
            // later Init calls skip the notice.
            while (okw.gameObject.activeSelf)
            {
                yield return null;
            }
            Destroy(okw.gameObject);
            PlayerPrefs.SetInt(key, 1);
        }
        m_isBackKey = true;
    }

	/// <summary>
	/// ボタン押下
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		if(m_isUpdateTask)
		{
			return;
		}

		// Latched before any handling, so repeated taps within one flow start only one coroutine.
		m_isUpdateTask = true;

        ClickTask(component);
	}

    private void ClickTask(GameObject component)
    {
        if (isLoading)
        {
            return;
        }
        switch (component.name)
        {
            // [LvUnlimit]ボタン
            case "LvUnlimitButton":
                // Runs on GameSystem.inst, so the coroutine does not depend on this panel staying
                // active after ctrl.DisableWindow.
                GameSystem.inst.StartCoroutine(ClickLvUnlimit());
                break;

            // [キャンセル]ボタン
            case "CancelButton":
                PushCancel();
                break;

            // [OK]ボタン
            case "OKButton":
                // StartCoroutine runs PushOK, and EquipStart or RemoveStart inside it, up to the
                // first yield. The yes/no dialog is therefore created before DisableWindow runs.
                GameSystem.inst.StartCoroutine(PushOK());
                ctrl.DisableWindow();
                break;
        }
    }

    public override void OnBackKey()
    {
        // The back key acts as Cancel only outside the jewel notice and OK flows.
        if (m_isBackKey)
        {
            PushCancel();
        }
    }

    /// <summary>
    /// 装備強化ボタンを押したら対象武器が選択されていないか確認する
    /// </summary>
    private IEnumerator ClickLvUnlimit()
    {
        //強化石を持っている場合
        if (m_IsFindLvUnlimitItem)
        {
            EquipLvUnlimitWindow equipLvUnlimitWindow = EquipLvUnlimitWindow.Create();
            equipLvUnlimitWindow.Ctrl = ctrl;
            // On success, the reload runs on ctrl, because this window may be disabled, and the
            // unlimit window destroys itself.
            equipLvUnlimitWindow.OnLvUnlimitSuccess = () =>
                {
                    ctrl.StartCoroutine(SuccesslvUnlimit());
                    Destroy(equipLvUnlimitWindow.gameObject);
                };

            // Copies what the item bar currently shows, plus the bag and slot data, so the unlimit
            // window can show the same item. preWindow points back to this panel.
            EquipLvUnlimitWindow.LvUnlimitInitInfo initInfo = new EquipLvUnlimitWindow.LvUnlimitInitInfo
            {
                nameLabel = m_DispBar.NameLabel.text,
                paramLabel = m_DispBar.ParamLabel.text,
                itemRank = m_DispBar.CommonParts.ItemRank,
                iconPath = m_DispBar.IconSprite.spriteName,
                preWindow = gameObject,
                bag = m_Item,
                slotInfo = m_ItemDescInfo.slotInfo.ToArray(),
                slotCap = m_ItemDescInfo.slotCap,
                slotCnt = m_ItemDescInfo.slotCnt
            };
            ctrl.DisableWindow();
            equipLvUnlimitWindow.Init(initInfo);
        }
        else
        {
            // 強化石没っている場合強化ショップウィンドウ
            AvabelSetting.Data data = AvabelSetting.Instance.GetDataOnPlatform();
            // The shop opens only when the platform allows it. Its close callback hides the main
            // UI and reloads the data through CloseACShop.
            if (!data.IgnoreACShop)
            {
                ctrl.DisableWindow();
                PaidShop.PaidShopManager.Create(res =>
                {
                    UIManager.MainUIVisible = false;
                    //ショップから帰ってきたら必ずデータリクエストで必要なのでボタン操作不可
                    ctrl.StartCoroutine(CloseACShop());
                }, PaidShop.PaidShopCategory.ItemGacha, data.ACShopGachaIdEquipLvUnlimit);
            }
        }
        // Cleared at once on both paths; the window opened here takes over input.
        m_isUpdateTask = false;
        yield break;
    }

    private IEnumerator SuccesslvUnlimit()
    {
        ctrl.SwitchEquipChange();
        // Waits for the controller to reload before searching its refreshed bag list.
        yield return ctrl.Init();
        // Finds the same item by unique number, since the list is rebuilt. If it is missing (-1),
        // only Init runs, still using the old m_Item.
        int bagIndex = ctrl.Mane.BagItemList.FindIndex(_bag => _bag.itemUniqueNo == m_Item.itemUniqueNo);
        if (bagIndex >= 0)
        {
            SetItem(ctrl.Mane.BagItemList.ToArray()[bagIndex]);
            ctrl.UpdateItemInfo(ctrl.Mane.BagItemList.ToArray()[bagIndex]);
        }
        Init();
    }
    private IEnumerator CloseACShop()
    {
        ctrl.SwitchEquipChange();
        yield return ctrl.Init();
        Init();
    }

	/// <summary>
	/// OKボタンを押下
	/// </summary>
	private IEnumerator PushOK()
	{
        // Set through the callbacks below; true only when the server accepted the change.
        bool isChange = false;
		m_isBackKey = false;

        if(m_ChangeKind == ChangeKind.Equip)
        {
            yield return GameSystem.inst.StartCoroutine(EquipStart((res) => isChange = res));
        }
        else
        {
            yield return GameSystem.inst.StartCoroutine(RemoveStart((res) => isChange = res));
        }

        // On success, the edited part is rebuilt. Otherwise focus returns to the previous
        // selection without reloading.
        if (isChange)
        {
            ctrl.SwitchEquipSelect();
            yield return ctrl.StartCoroutine(ctrl.PartReInitialize(currentSelectParts));
        }
        else
        {
            ctrl.SwitchEquipSelect();
            ctrl.SetFocusPrevSelectWindow();
        }
		m_isBackKey = true;
	}


    private IEnumerator EquipStart(System.Action<bool> callBack)
    {
		bool?	isOK = null;
        bool isResult = false;
        string title = StringTable.GetStringTable( (StringTable.TableData)315);
        string text=string.Empty;
        // A jewel part that already holds a jewel (a non-zero entry in inEquipItemList) gets a
        // different confirmation text. Other parts get text formatted with the item's name.
        if (currentSelectParts == EquipListResponsePacket.EquipParts.JUEL 
            &&  ctrl.Mane.EquipListRes.inEquipItemList[(int)EquipListResponsePacket.EquipParts.JUEL] != 0)
        {
            text = StringTable.GetStringTable( (StringTable.TableData)1394);
        }
        else
        {
            text = string.Format(StringTable.GetStringTable( (StringTable.TableData)320), m_Item.itemElement.jpName) + "\n" + StringTable.GetStringTable( (StringTable.TableData)323);
        }
		YesNoExec.Create(delegate(bool res) {
				isOK = res;
			}, title, text);

		// null means the dialog has not been answered yet.
		yield return new WaitWhile(() => (isOK == null));

		if (isOK.Value)
        {
            // If the player answers No, isResult stays false and the caller reports no change.
            yield return GameSystem.inst.StartCoroutine(EquipTask((res) => isResult = res));
		}
        callBack(isResult);
    }

    private IEnumerator RemoveStart(System.Action<bool> callBack)
    {
        bool? isOK = null;
        bool isResult = false;

        //ダイアログに装備解除の警告を出す	
        string title1 = StringTable.GetStringTable( (StringTable.TableData)314);
        // Formats the removal warning with the item name, then adds a second string-table line.
        string text1 = string.Format(StringTable.GetStringTable( (StringTable.TableData)321), m_Item.itemElement.jpName) + "\n" + StringTable.GetStringTable( (StringTable.TableData)323);
        YesNoExec.Create(
            delegate(bool res) {
				isOK = res;
			},
            title1,
            text1);
        // Waits until the yes/no dialog callback sets isOK.
        yield return new WaitWhile(() => (isOK == null));

        // OK時、武器解除処理を実行
        if (isOK.Value)
        {
            yield return GameSystem.inst.StartCoroutine(RemoveEquipment((res) => isResult = res));
        }
        callBack(isResult);
	}

	/// <summary>
	/// [CANCEL]ボタン押下
	/// </summary>
	private void PushCancel()
	{
		ctrl.SwitchEquipSelect();
	}

    /// <summary>
    /// Maps the equipment part to the numeric position sent to the server. Head, top, under, jewel
    /// and any unlisted part all send 0; for example, ACCESSARY3 sends 5.
    /// </summary>
    private EquipPutOnRequestPacket CreateEquipPutOnPacket(EquipListResponsePacket.EquipParts parts, long itemUid)
    {
        int position = 0;

        switch(parts)
        {
            // 右手
            case EquipListResponsePacket.EquipParts.RIGHT:
                position = 3;
                break;
            // 左手
            case EquipListResponsePacket.EquipParts.LEFT:
                position = 4;
                break;
            case EquipListResponsePacket.EquipParts.HEAD:
            case EquipListResponsePacket.EquipParts.TOP:
            case EquipListResponsePacket.EquipParts.UNDER:
            case EquipListResponsePacket.EquipParts.JUEL:
                position = 0;
                break;
            // アクセサリ１
            case EquipListResponsePacket.EquipParts.ACCESSARY1:
                position = 1;
                break;
            // アクセサリ２
            case EquipListResponsePacket.EquipParts.ACCESSARY2:
                position = 2;
                break;
            case EquipListResponsePacket.EquipParts.ACCESSARY3:
                position = 5;
                break;
            case EquipListResponsePacket.EquipParts.ACCESSARY4:
                position = 6;
                break;
        }

        return new EquipPutOnRequestPacket(itemUid, position, false);
    }

    private IEnumerator EquipTask(System.Action<bool> result)
    {
        // The connect dialog stays up only for the network exchange.
        CommonUtilBase.CreateConnectDialog();

        // ### 装備選択通信（Zero） ####
        EquipPutOnRequestPacket reqPacket = CreateEquipPutOnPacket(currentSelectParts, m_Item.itemUniqueNo);
        
        EquipPutOnResponsePacket rep = null;
        yield return NetManager.inst.ExchangePacket<EquipPutOnResponsePacket>((obj) => { rep = obj; }, reqPacket);

        // 通信終了
        CommonUtilBase.DeleteConnectDialog();

        if (rep.inResult == (byte)EquipPutOnResponsePacket.Result.SUCCESS)
        {
            UISoundManager.PlaySound(UISoundManager.SoundType.Equipment);
        }

        switch (rep.inResult)
        {
            // 正常系
            case (byte)EquipPutOnResponsePacket.Result.SUCCESS:

                // OKダイアログ
                GameObject okWindowObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PlayerTower/EditTowerMember/OKWindow");
                OKWindow okw = okWindowObj.AddComponent<OKWindow>();
                okw.SetText(wordingsDic[(int)TEXT_KEY.EQUIP_CHANGE], wordingsDic[(int)TEXT_KEY.EQ_MSG]);
                okw.SetButtonText(wordingsDic[(int)TEXT_KEY.OK]);
                    
                // モーダルレスに変更
                okw.SetModal();
                // Reported before waiting on the window, so the caller's flag is already true when
                // the dialog closes.
                result.Invoke(true);
                yield return new WaitWhile(() => okWindowObj.activeSelf);

                DestroyImmediate(okWindowObj);

                break;

            // NG時
            case (byte)EquipPutOnResponsePacket.Result.FAILED:

                string errorText = string.Empty;
                yield return GameSystem.inst.StartCoroutine(GetFailText((res) => errorText = res, m_Item));

                EquipFailureWindow failureWindow = EquipFailureWindow.Create();
                failureWindow.SetMessages(wordingsDic[(int)TEXT_KEY.EQ_ERR_MSG], errorText);
                var failureWindowObj = failureWindow.gameObject;
                // A destroyed Unity object converts to false, so this waits until the failure
                // window is destroyed.
                yield return new WaitWhile(() => failureWindowObj);

                break;
        }

        // Any other result code reaches here without calling result, so EquipStart reports false.
        m_isBackKey = true;
    }


    /// <summary>
    /// 武器解除
    /// </summary>
    private IEnumerator RemoveEquipment(System.Action<bool> result)
    {
        // Right-hand items cannot be removed. The player sees the failure text and false is
        // returned without sending any request.
        if (currentSelectParts == EquipListResponsePacket.EquipParts.RIGHT)
        {
            // 右手装備品は解除をできない

            // OKダイアログ
            GameObject okWindowObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PlayerTower/EditTowerMember/OKWindow");
            OKWindow okwCom = okWindowObj.AddComponent<OKWindow>();
            okwCom.SetText(wordingsDic[(int)TEXT_KEY.EQUIP_CHANGE], wordingsDic[(int)TEXT_KEY.EQ_ERR_FAIL]);
            okwCom.SetButtonText(wordingsDic[(int)TEXT_KEY.OK]);
            okwCom.SetModal();
            while (okWindowObj.activeSelf)
            {
                yield return null;
            }
            Destroy(okWindowObj);
            result.Invoke(false);
            yield break;
        }

        CommonUtilBase.CreateConnectDialog();

        // ### 装備品解除通信（Zero） ####
        var reqPacket = new EquipTakeOffRequestPacket(m_Item.itemUniqueNo);
        EquipTakeOffResponsePacket resPacket = null;

        yield return NetManager.inst.ExchangePacket<EquipTakeOffResponsePacket>((obj) => resPacket = obj, reqPacket);

		CommonUtilBase.DeleteConnectDialog();

        if (resPacket.inResult == (byte)EquipTakeOffResponsePacket.Result.SUCCESS)
        {
            UISoundManager.PlaySound(UISoundManager.SoundType.Disarmament);
        }

        // One OK window serves both outcomes; only its text depends on the result code.
        GameObject okWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PlayerTower/EditTowerMember/OKWindow");
		OKWindow okw = okWindow.AddComponent<OKWindow>();
		okw.SetButtonText(wordingsDic[(int)TEXT_KEY.OK]);
        okw.SetModal();
        switch (resPacket.inResult)
        {
            case (byte)EquipTakeOffResponsePacket.Result.SUCCESS:
			    okw.SetText(wordingsDic[(int)TEXT_KEY.EQUIP_CHANGE], wordingsDic[(int)TEXT_KEY.REM_EQ_MSG]);
                // Only SUCCESS reports a change; every other code leaves RemoveStart's result
                // false.
                result.Invoke(true);
                break;
            case (byte)EquipTakeOffResponsePacket.Result.FAILED:
                okw.SetText(wordingsDic[(int)TEXT_KEY.EQUIP_CHANGE], wordingsDic[(int)TEXT_KEY.EQ_ERR_FAIL]);

                break;
        }
		// Polls until the player dismisses the window, then restores the back key and destroys it.
		while(okWindow.activeSelf)
		{
			yield return null;
		}

        m_isBackKey = true;
		Destroy(okWindow);
    }

	/// <summary>
	/// 装備エラーテキストの取得
	/// </summary>
	/// <param name="item">アイテム</param>
	/// <returns>エラーテキスト</returns>
	private IEnumerator GetFailText(System.Action<string> callBack, InventoryListResponsePacket.Bag item)
	{
        string errorText = string.Empty;
        // キャラクターステータス要求
		ChrStatResponsePacket packet = null;
        // Fetches fresh character status so the level and job checks use current values.
        yield return CommonApi.GetCharaStatusStart((res) => packet = res);

        // 通信終了
        int level = packet.inBaseLv;
		int jobNo = packet.inJobNo;
		int sexNo = PlayerController.inst.GetAvatar.sex_no;
		ItemElement element = GlobalResources.instance.itemData.find(item.itemNo);
        // A fixed-owner item that was released to a different character fails with a single
        // ownership line, and the other checks are skipped.
        if (element.fixing_owner_flg && item.released_character_no != PlayerController.inst.fieldPlayer.playerNo)
        {
            errorText = errorText + StringTable.GetStringTable( (StringTable.TableData)1379) + "\n";
            callBack(errorText);
            yield break;
        }
		bool isLevel = false;
		bool isJob = false;
		bool isSexNo = false;

        // 資料からキャラのNAMEを取得して、ログインキャラと比較する
        string name = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(item.released_character_no);

        // The level check is skipped when the character name linked to the item's
        // released_character_no matches the current player's name.
        if (level < element.equipLv && name != PlayerController.inst.fieldPlayer.playerName)
		{
			isLevel = true;
		}
        if (!element.CheckEquipJobAllTree(jobNo))
		{
			isJob = true;
		}
        // Gender values are offset by one from sex_no: for example, an item gender of 2 passes
        // only when sexNo is 1. Unisex items always pass.
        if (element.gender != (int)ItemGenderFlag.Unisex && element.gender - 1 != sexNo)
		{
			isSexNo = true;
		}

		// Each failed check adds its own line, so too low a level plus the wrong job gives two
		// lines.
		if (isLevel)
		{
			errorText = errorText + wordingsDic[(int)TEXT_KEY.EQ_ERR_LV] + "\n";
		}

		if (isJob)
		{
			errorText = errorText + wordingsDic[(int)TEXT_KEY.EQ_ERR_JOB] + "\n";
		}

		if (isSexNo)
		{
			errorText = errorText + wordingsDic[(int)TEXT_KEY.EQ_ERR_SEX] + "\n";
		}

		// If none of the three checks failed, the generic failure text is used instead.
		if (!isLevel && !isJob && !isSexNo)
		{
			errorText += wordingsDic[(int)TEXT_KEY.EQ_ERR_FAIL];
		}
        callBack(errorText);

		yield break;
	}

	/// <summary>
	/// 操作種別設定
	/// </summary>
	/// <param name="in_Kind">操作種別</param>
	public void SetKind( ChangeKind in_Kind)
	{
		// m_Item and currentSelectParts must be set first, because the Remove branch looks up the
		// item and checks the part.
		m_ChangeKind = in_Kind;
		// 装備品の場合の処理
		if( m_ChangeKind == ChangeKind.Equip)
		{
			// 装備変更ボタンに「装備変更」のテキストを設定する
            CommonUtilBase.SetActiveRecursively(m_OKButton, true);
			m_OKButton.transform.Find("Label").GetComponent<UILabel>().text = wordingsDic[(int)TEXT_KEY.EQUIP];
            m_CancelButton.transform.localPosition = new Vector3(m_CancelButtonPosX, m_CancelButton.transform.localPosition.y, m_CancelButton.transform.localPosition.z);
		}
		// 解除品の場合の処理
		else
		{
			ItemElement item = GlobalResources.instance.itemData.find(m_Item.itemNo);
            CommonUtilBase.SetActiveRecursively(m_OKButton, true);
            m_OKButton.transform.Find("Label").GetComponent<UILabel>().text = wordingsDic[(int)TEXT_KEY.REMOVE];
            m_CancelButton.transform.localPosition = new Vector3(m_CancelButtonPosX, m_CancelButton.transform.localPosition.y, m_CancelButton.transform.localPosition.z);
			// A weapon in the right hand, or armour of subkind 42, cannot be removed. The OK
			// button is hidden and Cancel moves to the centre.
			if((item.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON && currentSelectParts==EquipListResponsePacket.EquipParts.RIGHT)
                || (item.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && item.itemsubKind == 42))
			{
                CommonUtilBase.SetActiveRecursively(m_OKButton, false);
                m_CancelButton.transform.localPosition = new Vector3(0, m_CancelButton.transform.localPosition.y, m_CancelButton.transform.localPosition.z);
			}
			else
			{
                CommonUtilBase.SetActiveRecursively(m_OKButton, true);
                m_OKButton.transform.Find("Label").GetComponent<UILabel>().text = wordingsDic[(int)TEXT_KEY.REMOVE];
                m_CancelButton.transform.localPosition = new Vector3(m_CancelButtonPosX, m_CancelButton.transform.localPosition.y, m_CancelButton.transform.localPosition.z);

			}
		}
	}

	/// <summary>
	/// 装備品情報を設定する
	/// </summary>
	/// <param name="in_Item">装備品</param>
	public void SetItem( InventoryListResponsePacket.Bag in_Item)
	{
        // Computes the buff timer first, so the description callback can add the countdown line
        // straight away.
        InitItemSpecialBuffInfo(in_Item.itemUniqueNo);
        // Stores the part in a static field on ItemDescription, so the description load that
        // follows uses this part.
        ItemDescription.CompareEquipSite = (int)currentSelectParts;
        isLoading = true;
        CommonUtilBase.CreateConnectDialog();
        // Clicks here and on the controller stay blocked until the description callback re-enables
        // them.
        ctrl.AllowClick = false;
        StartCoroutine(ItemDescription.SetDescription(in_Item, m_CompareItemNo, (arg1) => 
        {
            stringBuilder.Remove(0, stringBuilder.Length);
            // Writes the countdown line and the description together; UpdateElapsedTime keeps the
            // line current from then on.
            m_ItemDescPanel.DescText = stringBuilder.Append(GetElapsedTimeString()).Append(arg1.desc).ToString();
            stringBuilder.Remove(0, stringBuilder.Length);

            m_ItemDescInfo = arg1;
            m_attDeltaTime = 0.0f;
            ItemElement itemElm = GlobalResources.instance.itemData.find(in_Item.itemNo);
            m_DispBar.SetItemDescInfo(arg1, itemElm);
            CommonUtilBase.DeleteConnectDialog();
            isLoading = false;
            ctrl.AllowClick = true; 
        },false,true));
		m_Item = in_Item;
	}

	/// <summary>
	/// 装備部位を設定する
	/// </summary>
	/// <param name="in_PartsName">部位名</param>
    public void SetPartsName(EquipListResponsePacket.EquipParts in_PartsName)
	{
		// Read later by SetItem, SetKind and the request packets, so it has to be set before them.
		currentSelectParts = in_PartsName;
		// The level-unlimit button is hidden for jewels, which also keeps it out of focus
		// navigation.
		if(in_PartsName == EquipListResponsePacket.EquipParts.JUEL)
		{
			m_LvUnLimitLabel.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			m_LvUnLimitLabel.transform.parent.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 比較対象アイテムIDを設定する
	/// </summary>
	/// <param name="in_ItemNo">比較対象アイテムNO</param>
	public void SetCompareItem( int in_ItemNo)
	{
		m_CompareItemNo = in_ItemNo;
	}

    /// <summary>
    /// UIフォーカス時の制御で必要なリスト取得
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        // Focus order: the description's drag collider, the unlimit button, OK, then Cancel.
        List<GameObject> returnList = new List<GameObject>();
        returnList.Add(m_ItemDescPanel.transform.Find("DragCol").gameObject);
        returnList.Add(m_LvUnLimitLabel.transform.parent.gameObject);
        returnList.Add(m_OKButton);
        returnList.Add(m_CancelButton);
        return returnList;
    }

    /// <summary>
    /// UIフォーカス制御用リンク設定
    /// </summary>
    public void SetFocusLink(UIFocusableComponent focus, GameObject left, GameObject right)
    {
        // Links OK, Cancel and the unlimit button to one another. Cancel is also linked to the
        // right object passed in and the unlimit button to the left one, and the two null slots
        // are left empty in every link.
        UIFocusableItemLinkElem tempElem = new UIFocusableItemLinkElem(m_OKButton, null, null, m_CancelButton, m_LvUnLimitLabel.transform.parent.gameObject);
        focus.AddItemLinkElem(tempElem);


        tempElem = new UIFocusableItemLinkElem(m_CancelButton, null, null,m_OKButton, right);
        focus.AddItemLinkElem(tempElem);

        tempElem = new UIFocusableItemLinkElem(m_LvUnLimitLabel.transform.parent.gameObject, null, null, left, m_OKButton);
        focus.AddItemLinkElem(tempElem);
    }
}
