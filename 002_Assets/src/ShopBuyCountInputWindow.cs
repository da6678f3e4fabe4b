/*
 * Runs a shop dialog where the player picks how many of one item to buy, sees the running total
 * against their money, can preview equipment on their avatar, and confirms the purchase. A
 * ShopWindowManager must be passed in through SetManeger before Start runs, because Start reads
 * its text table and Boot reads its shop mode. Init loads the item, works out the stack and
 * affordability limits, and fills in the description. The count then changes through Up/Down
 * clicks, held-button repeats driven from Update, or typed input in OnSubmit. PushOK runs the
 * confirm dialog and the server buy call as a coroutine, and m_IsBuyWait plus a full-screen
 * blocking collider keep other input out until it finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopBuyCountInputWindow : UiPanelControl
{
	/// <summary>
	/// Which count button is held or was last clicked; ItemCountChange uses it to pick the step
	/// direction on each repeat tick.
	/// </summary>
	private enum BUTTON_KIND
	{
		UP,
		DOWN
	}

	private const int WEAK_TYPE = 1;

	/// <summary>
	/// Seconds between repeated count steps while a button is held. After m_ChangeSpeedUpTime (5 s)
	/// the interval drops to the fast value; the code uses the literals 0.25f and 0.05f that match
	/// these constants.
	/// </summary>
	public const float COUNT_INTERVAL_TIME_NORMAL = 0.25f;

	public const float COUNT_INTERVAL_TIME_FAST = 0.05f;

	[SerializeField]
	private DispItemBarBase m_DispBar;

	[SerializeField]
	private GameObject m_KeyInput;

	[SerializeField]
	private GameObject m_DescriptionLabel;

	[SerializeField]
	private GameObject m_InputLabel;

	[SerializeField]
	private GameObject m_PriceLabel;

	[SerializeField]
	private GameObject m_MoneyLabel;

	[SerializeField]
	private GameObject m_UpButton;

	[SerializeField]
	private GameObject m_DownButton;

	[SerializeField]
	private GameObject m_OkButton;

	[SerializeField]
	private UIScrollBar m_ScrollBar;

	[SerializeField]
	private GameObject m_DragObject;

	[SerializeField]
	private GameObject m_AvatarPreviewBg;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_OkButtonLabel;

	[SerializeField]
	private UILabel m_TotalPriceNameLabel;

	[SerializeField]
	private UILabel m_MoneyNameLabel;

	/// <summary>
	/// Enabled only while a purchase is in progress and then sized to 1.5 times the UI root, so it
	/// covers the screen and takes touches meant for the controls behind it.
	/// </summary>
	[SerializeField]
	private BoxCollider m_ButtonDisableCollision;

	[SerializeField]
	private GameObject m_DetailRoot;

	[SerializeField]
	private GameObject m_AvatarPreviewRoot;

	[SerializeField]
	private UILabel m_DetailButtonLabel;

	[SerializeField]
	private UILabel m_PreviewButtonLabel;

	[SerializeField]
	private UILabel m_NoEquipMsgLabel;

	[SerializeField]
	private GameObject m_DetailButton;

	[SerializeField]
	private GameObject m_PreviewButton;

	private UILabel m_ItemCountLabel;

	private ShopWindowManager m_Mane;

	private ItemElement m_ItemInfo;

	private int m_MyMoney;

	/// <summary>
	/// Chosen quantity; PushDown, ItemCountChange and OnSubmit keep it at 1 or more.
	/// </summary>
	private int m_NowCount;

	/// <summary>
	/// Per-stack upper limit, taken from the item's maxStack in Init; it is 99 until then.
	/// </summary>
	private int m_MaxCount;

	private int m_NowPrice;

	private int m_Price;

	/// <summary>
	/// Number of units the player's money covers at m_Price, computed in Init from the m_MyMoney
	/// value stored by the latest SetMoneyLabel call.
	/// </summary>
	private int m_MaxBuyCount;

	private ShopItemBar.SHOP_ITEM m_Item;

	private string m_ItemEffectText;

	/// <summary>
	/// Time since the last repeat step; m_PushStartDeltaTime is time since the press began and
	/// decides when the fast interval starts.
	/// </summary>
	private float m_PushDeltaTime;

	private float m_PushStartDeltaTime;

	private float m_CountIntervalTime;

	private float m_ChangeSpeedUpTime;

	/// <summary>
	/// Original Y of the description label, captured in Awake so Init can move the text back to the
	/// top for each new item.
	/// </summary>
	private float m_TargetStartPosY;

	private bool m_isPush;

	private ShopBuyCountInputWindow.BUTTON_KIND m_ButtonKind;

	private float m_ScrollRaito;

	private string m_Description;

	/// <summary>
	/// Set while a confirm or result dialog is running; OnChildClick ignores OK, Up and Down while
	/// it is set, and the manager can read it through IsBuyWait.
	/// </summary>
	private bool m_IsBuyWait;

	[SerializeField]
	private GameObject m_AvatarPreviewObject;

	[SerializeField]
	private AvatarPreview m_AvatarPreview;

	[SerializeField]
	private Camera m_PrevCamera;

	private bool m_IsShowAvatarPreview;

	/// <summary>
	/// Cleared for use, collection and quest items. While it is set, ShowAvatarPreview hides
	/// Up/Down, and ButtonOff/ButtonOn leave the typed input and count buttons alone.
	/// </summary>
	private bool isEquipment = true;

	private UIFocusableComponent m_FocusCom;

	public bool IsBuyWait()
	{
		return this.m_IsBuyWait;
	}

	/// <summary>
	/// Always opens on the detail pane rather than the avatar preview. In item-shop mode the detail
	/// and preview toggles are hidden as well.
	/// </summary>
	public void Boot()
	{
		CommonUtilBase.SetActiveRecursively(base.gameObject, true);
		this.ShowAvatarPreview(false);
		if (this.m_Mane.IsUseItemShop)
		{
			CommonUtilBase.SetActiveRecursively(this.m_DetailButton, false);
			CommonUtilBase.SetActiveRecursively(this.m_PreviewButton, false);
		}
		this.SetButtonDisableCollision(false);
		this.m_NoEquipMsgLabel.enabled = false;
	}

	/// <summary>
	/// Also clears any held-button state and re-enables the Up/Down colliders that OnChildPress may
	/// have disabled, so the next opening starts clean.
	/// </summary>
	public void End()
	{
		this.ShowAvatarPreview(false);
		CommonUtilBase.SetActiveRecursively(base.gameObject, false);
		this.m_isPush = false;
		this.m_DownButton.GetComponent<BoxCollider>().enabled = true;
		this.m_UpButton.GetComponent<BoxCollider>().enabled = true;
	}

	/// <summary>
	/// With m_ItemInfo null, Update hides the OK button, and m_Price = 0 makes the shown total 0.
	/// </summary>
	public void Reset()
	{
		this.m_ItemInfo = null;
		this.m_NowCount = 1;
		this.m_KeyInput.transform.Find("Label").GetComponent<UILabel>().text = "1";
		this.m_DescriptionLabel.GetComponent<UILabel>().text = string.Empty;
		this.m_DispBar.ParamLabel.text = string.Empty;
		this.m_Description = string.Empty;
		this.m_DispBar.NameLabel.text = string.Empty;
		this.m_Price = 0;
		this.UpdatePriceLabel();
		this.m_TitleLabel.text = string.Empty;
		this.m_DispBar.ItemNone();
	}

	protected override void Awake()
	{
		base.Awake();
		this.m_TargetStartPosY = this.m_DescriptionLabel.transform.localPosition.y;
		this.m_NowCount = 1;
		this.m_MaxCount = 99;
		this.m_isPush = false;
		this.m_ButtonKind = ShopBuyCountInputWindow.BUTTON_KIND.UP;
		this.m_PushDeltaTime = 0f;
		this.m_PushStartDeltaTime = 0f;
		this.m_ChangeSpeedUpTime = 5f;
		this.m_CountIntervalTime = 0.25f;
		this.m_MaxBuyCount = 0;
		this.m_ItemCountLabel = this.m_InputLabel.GetComponent<UILabel>();
		this.SetFocus();
	}

	/// <summary>
	/// Removes the preview instance that Start creates. That instance sits outside this window's
	/// hierarchy, so destroying the window does not remove it on its own.
	/// </summary>
	private void OnDestroy()
	{
		if (this.m_AvatarPreviewObject != null)
		{
			this.m_AvatarPreview.PreviewEnd();
			this.m_AvatarPreview = null;
			UnityEngine.Object.Destroy(this.m_AvatarPreviewObject);
		}
	}

	private void Start()
	{
		this.m_OkButtonLabel.text = this.m_Mane.m_TextDict[13];
		this.m_TotalPriceNameLabel.text = this.m_Mane.m_TextDict[31];
		this.m_MoneyNameLabel.text = this.m_Mane.m_TextDict[16];
		this.m_DetailButtonLabel.text = this.m_Mane.m_TextDict[70];
		this.m_PreviewButtonLabel.text = this.m_Mane.m_TextDict[71];
		this.m_NoEquipMsgLabel.text = this.m_Mane.m_TextDict[80];
		this.m_UpButton.AddComponent<UiComponentControl>().panelControll = this;
		this.m_DownButton.AddComponent<UiComponentControl>().panelControll = this;
		this.m_OkButton.AddComponent<UiComponentControl>().panelControll = this;
		this.m_ScrollBar.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		this.m_DragObject.AddComponent<UiComponentControl>().panelControll = this;
		this.m_AvatarPreviewBg.AddComponent<UiComponentControl>().panelControll = this;
		// The preview prefab is instantiated only once per window, even if Start logic runs with
		// an instance already assigned in the inspector.
		if (this.m_AvatarPreviewObject == null)
		{
			UnityEngine.Object original = Resources.Load("ui/AvatarPreview/AvatarPreview");
			this.m_AvatarPreviewObject = (UnityEngine.Object.Instantiate(original) as GameObject);
			this.m_AvatarPreview = this.m_AvatarPreviewObject.GetComponent<AvatarPreview>();
		}
		this.ShowAvatarPreview(false);
	}

	private void Update()
	{
		// Each frame, OK is shown only once an item is loaded. Held-button repeats advance here,
		// and the count and price labels are rebuilt from m_NowCount, so any path that changes the
		// count shows up on the next frame.
		bool active = this.m_ItemInfo != null;
		CommonUtilBase.SetActiveRecursively(this.m_OkButton, active);
		this.CalcPushTime();
		this.m_ItemCountLabel.text = this.m_NowCount.ToString();
		this.UpdatePriceLabel();
	}

	/// <summary>
	/// With a stack limit of 1, both count buttons are hidden. Otherwise Up shows only if one more
	/// unit fits both the stack and the money, and Down shows only when the count is above 1.
	/// </summary>
	private void SetVisibleCountChengeButton()
	{
		if (this.m_MaxCount == 1)
		{
			CommonUtilBase.SetActiveRecursively(this.m_UpButton, false);
			CommonUtilBase.SetActiveRecursively(this.m_DownButton, false);
		}
		else
		{
			bool active = this.isCanCountUp();
			CommonUtilBase.SetActiveRecursively(this.m_UpButton, active);
			bool active2 = this.m_NowCount > 1;
			CommonUtilBase.SetActiveRecursively(this.m_DownButton, active2);
		}
	}

	private bool isCanCountUp()
	{
		// Example: count 3, max 99, m_MaxBuyCount 3 gives 4 > 3, so the count cannot go up.
		return this.m_NowCount < this.m_MaxCount && !this.isOverPriceToMyMoney(this.m_NowCount + 1);
	}

	private bool isOverPriceToMyMoney(int count)
	{
		return count > this.m_MaxBuyCount;
	}

	/// <summary>
	/// The first step comes once the press has lasted more than 0.25 s, then one step every 0.25 s.
	/// After 5 s held, steps come every 0.05 s. The interval returns to 0.25 only when a new press
	/// or click resets it.
	/// </summary>
	private void CalcPushTime()
	{
		if (!this.m_isPush)
		{
			return;
		}
		this.m_PushDeltaTime += Time.deltaTime;
		this.m_PushStartDeltaTime += Time.deltaTime;
		if (this.m_CountIntervalTime < this.m_PushDeltaTime)
		{
			this.ItemCountChange();
			this.m_PushDeltaTime = 0f;
		}
		if (this.m_ChangeSpeedUpTime < this.m_PushStartDeltaTime)
		{
			this.m_CountIntervalTime = 0.05f;
		}
	}

	private void ItemCountChange()
	{
		if (this.m_ButtonKind == ShopBuyCountInputWindow.BUTTON_KIND.UP)
		{
			if (this.isCanCountUp())
			{
				this.m_NowCount++;
			}
			else
			{
				// At the limit, the collider on the opposite button, which the press handler
				// disabled, is turned back on so the player can step the other way.
				this.m_DownButton.GetComponent<BoxCollider>().enabled = true;
			}
		}
		else if (this.m_NowCount > 1)
		{
			this.m_NowCount--;
		}
		else
		{
			this.m_UpButton.GetComponent<BoxCollider>().enabled = true;
		}
		this.UpdatePriceLabel();
		this.SetVisibleCountChengeButton();
	}

	/// <summary>
	/// Swaps the detail pane and the preview pane. When showing, the preview restarts for the
	/// current item and the preview camera is placed from the window position plus the background's
	/// position and scale.
	/// </summary>
	private void ShowAvatarPreview(bool _show)
	{
		CommonUtilBase.SetActiveRecursively(this.m_DetailRoot, !_show);
		CommonUtilBase.SetActiveRecursively(this.m_AvatarPreviewRoot, _show);
		if (this.isEquipment)
		{
			this.m_UpButton.SetActive(false);
			this.m_DownButton.SetActive(false);
		}
		if (_show)
		{
			if (this.m_ItemInfo != null && this.m_AvatarPreview != null)
			{
				this.m_AvatarPreview.PreviewEnd();
				this.m_AvatarPreview.PreviewStart(this.m_ItemInfo);
				CommonUtil.SetPreviewCameraSetting(this.m_PrevCamera, this.transform.localPosition + this.m_AvatarPreviewBg.transform.localPosition, this.m_AvatarPreviewBg.transform.localScale);
			}
		}
		else if (this.m_AvatarPreview != null)
		{
			this.m_AvatarPreview.PreviewEnd();
		}
		this.m_IsShowAvatarPreview = _show;
	}

	private void UpdatePriceLabel()
	{
		// Total is count times unit price, e.g. 4 × 150 = 600. It is formatted by
		// GetTextOfMoneyAmount and suffixed with "C" on WvW worlds or "G" on others.
		this.m_NowPrice = this.m_NowCount * this.m_Price;
		string symbol = "G";
		if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
		{
			symbol = "C";
		}
		this.m_PriceLabel.GetComponent<UILabel>().text = CommonUtil.GetTextOfMoneyAmount(this.m_NowPrice, false) + symbol;
	}

	/// <summary>
	/// Besides showing the amount, this stores it in m_MyMoney, so it has to run before Init for
	/// m_MaxBuyCount to match the player's money.
	/// </summary>
	public void SetMoneyLabel(int _money)
	{
		string symbol = "G";
		if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
		{
			symbol = "C";
		}
		this.m_MoneyLabel.GetComponent<UILabel>().text = CommonUtil.GetTextOfMoneyAmount(_money, false) + symbol;
		this.m_MyMoney = _money;
	}

	private void SetButtonDisableCollision(bool _enable)
	{
		this.m_ButtonDisableCollision.enabled = _enable;
		if (_enable)
		{
			this.m_ButtonDisableCollision.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 1f);
			this.m_ButtonDisableCollision.center = new Vector3(0f, 0f, -8f);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		// Routing depends on the child GameObject names, so renaming these objects in the prefab
		// stops their clicks from reaching here. OK also requires that the main buy menu is not
		// ending and that an item is loaded.
		switch (component.name)
		{
		case "OKButton":
			if (!this.m_IsBuyWait && !this.m_Mane.MainBuyMenu.IsEnd && this.m_ItemInfo != null)
			{
				base.StartCoroutine(this.PushOK());
			}
			break;
		case "UpButton":
			if (!this.m_IsBuyWait)
			{
				this.PushUp();
			}
			break;
		case "DownButton":
			if (!this.m_IsBuyWait)
			{
				this.PushDown();
			}
			break;
		case "DetailButton":
			this.ShowAvatarPreview(false);
			break;
		case "PreviewButton":
			this.ShowAvatarPreview(true);
			break;
		}
	}

	/// <summary>
	/// Shows a modal OK dialog, hides the avatar model and turns off the manager's buttons, waits
	/// until the dialog deactivates, then destroys it and restores everything.
	/// </summary>
	private IEnumerator MaxStackAlart()
	{
		this.m_IsBuyWait = true;
		this.m_Mane.AllButtonOnOff(false);
		this.m_AvatarPreview.ModelDisp = false;
		GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
		OKWindow okw = okWindow.AddComponent<OKWindow>();
		okw.SetText(this.m_Mane.m_TextDict[36], this.m_Mane.m_TextDict[37]);
		okw.SetButtonText(this.m_Mane.m_TextDict[15]);
		okw.SetModal();
		while (okWindow.activeSelf)
		{
			yield return null;
		}
		UnityEngine.Object.DestroyImmediate(okWindow);
		this.m_AvatarPreview.ModelDisp = true;
		this.m_Mane.AllButtonOnOff(true);
		this.m_IsBuyWait = false;
		yield break;
	}

	private IEnumerator PushOK()
	{
		// Input is locked, the blocking collider is raised and any held-button repeat is stopped
		// before the confirm window opens.
		this.m_IsBuyWait = true;
		this.ButtonOff();
		this.SetButtonDisableCollision(true);
		this.m_isPush = false;
		this.m_AvatarPreview.ModelDisp = false;
		string money_name = "G";
		if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
		{
			money_name = "C";
		}
		bool isOk = false;
		// The confirm window reports the choice through the callback. The loop below relies on
		// Unity's destroyed-object check to wait until the window is gone before it reads isOk.
		StStallBuyConfirmWindow confWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/StreetStall/StStallBuyConfirmWindow", false).GetComponent<StStallBuyConfirmWindow>();
		confWindow.Init(delegate(bool arg1)
		{
			isOk = arg1;
		}, this.m_ItemInfo, this.m_ItemInfo.jpName, this.m_ItemInfo.buyPrice * this.m_NowCount + money_name, this.m_ItemEffectText, this.m_NowCount.ToString(), this.m_ItemInfo.iconPath, this.m_DispBar.IconWaku.spriteName, this.m_DispBar.CommonParts.ItemRank, 0);
		// Slot icons are shown for weapons and for armour other than those two sub-kinds.
		if (this.m_ItemInfo.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || (this.m_ItemInfo.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && this.m_ItemInfo.itemsubKind != 4 && this.m_ItemInfo.itemsubKind != 42))
		{
			confWindow.DispBar.CommonParts.SetSlotIcon(this.m_ItemInfo.slot_cap, 0);
		}
		while (confWindow)
		{
			yield return null;
		}
		// On cancel, everything is unlocked and the dialog stays on the same item and count.
		if (!isOk)
		{
			this.m_IsBuyWait = false;
			this.ButtonOn();
			this.SetButtonDisableCollision(false);
			this.m_AvatarPreview.ModelDisp = true;
		}
		else
		{
			ServerApiResult _ret = default(ServerApiResult);
			CommonUtilBase.CreateConnectDialog();
			// Waits for the server buy call with the shop item number and count while a connect
			// dialog is shown; the result comes back through the callback.
			yield return CommonApi.BuyItemStart(delegate(ServerApiResult obj)
			{
				_ret = obj;
			}, this.m_Item.m_ItemNo, this.m_NowCount);
			CommonUtilBase.DeleteConnectDialog();
			GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
			OKWindow okw = okWindow.AddComponent<OKWindow>();
			okw.SetButtonText(this.m_Mane.m_TextDict[15]);
			// Each result picks a message from the text table, and several failures share the same
			// text. On success the code also plays the buy sound, reports quest progress and, for
			// usable items, waits for the shortcut update.
			switch (_ret)
			{
			case ServerApiResult.BUY_SUCCESS:
			{
				UISoundManager.PlaySound(UISoundManager.SoundType.Buy);
				string tempString = string.Format("{0}{1}", this.m_ItemInfo.jpName + "x" + this.m_NowCount + "\n", this.m_Mane.m_TextDict[38]);
				okw.SetText(this.m_Mane.m_TextDict[36], tempString);
				SceneManager.questProgressManager.SetTargetItemInfo(this.m_ItemInfo.itemNo, this.m_NowCount);
				if (this.m_ItemInfo.itemKind == (byte)ItemElementBase.NewItemKind.USE)
				{
					yield return ShortCutManager.m_inst.ItemShortCutUpdate(this.m_ItemInfo.itemNo);
				}
				break;
			}
			case ServerApiResult.BUY_ERR_NOTENOUGHSPACE:
			case ServerApiResult.BUY_FAILED:
				okw.SetText(this.m_Mane.m_TextDict[36], this.m_Mane.m_TextDict[39]);
				break;
			case ServerApiResult.BUY_ERROR_STATUS_ERROR:
			case ServerApiResult.BUY_ERROR_BEFORE_STATUS_ERROR:
				okw.SetText(this.m_Mane.m_TextDict[36], this.m_Mane.m_TextDict[40]);
				break;
			case ServerApiResult.BUY_ERR_MONEYNOTENOUGH:
				okw.SetText(this.m_Mane.m_TextDict[36], this.m_Mane.m_TextDict[39]);
				break;
			case ServerApiResult.BUY_COUNT_INVALID:
				okw.SetText(this.m_Mane.m_TextDict[36], this.m_Mane.m_TextDict[41]);
				break;
			case ServerApiResult.BUY_ERR_LIMITED_BLACK:
				okw.SetText(this.m_Mane.m_TextDict[36], this.m_Mane.m_TextDict[42]);
				break;
			case ServerApiResult.BUY_ERR_LIMITED_WHITE:
				okw.SetText(this.m_Mane.m_TextDict[36], this.m_Mane.m_TextDict[39]);
				break;
			default:
				okw.SetText(this.m_Mane.m_TextDict[36], StringTable.SystemUI1);
				break;
			}
			while (okWindow.activeSelf)
			{
				yield return null;
			}
			UnityEngine.Object.DestroyImmediate(okWindow);
			// After any server result, the shop returns to its main view before input is unlocked.
			this.m_Mane.ChangeToMain(true, true);
			this.m_AvatarPreview.ModelDisp = true;
			this.m_IsBuyWait = false;
			this.ButtonOn();
			this.SetButtonDisableCollision(false);
		}
		yield break;
	}

	/// <summary>
	/// Resets the repeat timing to the slow interval and the direction to Up, then steps once if
	/// another unit fits the stack and money limits.
	/// </summary>
	private void PushUp()
	{
		this.m_PushDeltaTime = 0f;
		this.m_PushStartDeltaTime = 0f;
		this.m_CountIntervalTime = 0.25f;
		this.m_ButtonKind = ShopBuyCountInputWindow.BUTTON_KIND.UP;
		if (this.isCanCountUp())
		{
			this.m_NowCount++;
			this.UpdatePriceLabel();
		}
		this.SetVisibleCountChengeButton();
	}

	private void PushDown()
	{
		this.m_PushDeltaTime = 0f;
		this.m_PushStartDeltaTime = 0f;
		this.m_CountIntervalTime = 0.25f;
		this.m_ButtonKind = ShopBuyCountInputWindow.BUTTON_KIND.DOWN;
		// Steps down only when the result stays at 1 or more.
		if (0 < this.m_NowCount - 1)
		{
			this.m_NowCount--;
			this.UpdatePriceLabel();
		}
		this.SetVisibleCountChengeButton();
	}

	/// <summary>
	/// A press starts repeat mode and disables the opposite button's collider so both buttons
	/// cannot be held together. Release stops the repeat and re-enables that collider. Any other
	/// object name is ignored.
	/// </summary>
	public override void OnChildPress(GameObject component, bool isPressed)
	{
		string name = component.name;
		if (name != null)
		{
			if (!(name == "UpButton"))
			{
				if (!(name == "DownButton"))
				{
					return;
				}
				if (isPressed)
				{
					this.m_PushDeltaTime = 0f;
					this.m_PushStartDeltaTime = 0f;
					this.m_CountIntervalTime = 0.25f;
					this.m_isPush = isPressed;
					this.m_ButtonKind = ShopBuyCountInputWindow.BUTTON_KIND.DOWN;
					this.m_UpButton.GetComponent<BoxCollider>().enabled = false;
				}
				else
				{
					this.m_isPush = isPressed;
					this.m_UpButton.GetComponent<BoxCollider>().enabled = true;
				}
			}
			else if (isPressed)
			{
				this.m_PushDeltaTime = 0f;
				this.m_PushStartDeltaTime = 0f;
				this.m_CountIntervalTime = 0.25f;
				this.m_isPush = isPressed;
				this.m_ButtonKind = ShopBuyCountInputWindow.BUTTON_KIND.UP;
				this.m_DownButton.GetComponent<BoxCollider>().enabled = false;
			}
			else
			{
				this.m_isPush = isPressed;
				this.m_DownButton.GetComponent<BoxCollider>().enabled = true;
			}
			return;
		}
	}

	public void SetManeger(ShopWindowManager in_Mane)
	{
		this.m_Mane = in_Mane;
	}

	/// <summary>
	/// The item number must exist in itemData, because m_ItemInfo is used right away with no null
	/// check.
	/// </summary>
	public IEnumerator Init(ShopItemBar.SHOP_ITEM in_item, string effect_text, Action dst)
	{
		this.m_DescriptionLabel.transform.localPosition = new Vector3(this.m_DescriptionLabel.transform.localPosition.x, this.m_TargetStartPosY, this.m_DescriptionLabel.transform.localPosition.z);
		this.m_Item = in_item;
		this.m_NowCount = 1;
		this.m_KeyInput.transform.Find("Label").GetComponent<UILabel>().text = "1";
		this.m_ItemInfo = GlobalResources.instance.itemData.find(in_item.m_ItemNo);
		this.m_ItemEffectText = effect_text;
		this.isEquipment = true;
		if (this.m_ItemInfo.itemKind == (byte)ItemElementBase.NewItemKind.USE || this.m_ItemInfo.itemKind == (byte)ItemElementBase.NewItemKind.COLLECTION || this.m_ItemInfo.itemKind == (byte)ItemElementBase.NewItemKind.QUEST)
		{
			this.isEquipment = false;
		}
		this.m_MaxCount = this.m_ItemInfo.maxStack;
		BoxCollider _inputCol = this.m_KeyInput.GetComponent<BoxCollider>();
		if (_inputCol != null)
		{
			_inputCol.enabled = !this.isEquipment;
		}
		this.m_TitleLabel.text = this.m_ItemInfo.jpName;
		this.m_DispBar.NameLabel.text = this.m_ItemInfo.jpName;
		this.m_Price = this.m_ItemInfo.buyPrice;
		this.UpdatePriceLabel();
		bool isPreviewShow = false;
		if (this.isEquipment)
		{
			isPreviewShow = true;
			// Preview is turned off for those armour sub-kinds and for gender-specific items whose
			// gender value minus 1 differs from the player avatar's sex_no.
			if (this.m_ItemInfo.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && (this.m_ItemInfo.itemsubKind == 4 || this.m_ItemInfo.ItemSubKindId == 42))
			{
				isPreviewShow = false;
			}
			int sex_no = NetManager.inst.mainPlayer.FieldPlayerCtrl.GetAvatar.sex_no;
			if (this.m_ItemInfo.gender != (int)ItemGenderFlag.Unisex && this.m_ItemInfo.gender - 1 != sex_no)
			{
				isPreviewShow = false;
			}
		}
		this.m_DetailButton.SetActive(isPreviewShow);
		this.m_PreviewButton.SetActive(isPreviewShow);
		// m_MyMoney / m_Price is integer division done before Ceiling, so 1000 money at price 300
		// gives 3. A price of 0 gives 0, which keeps the count at 1.
		this.m_MaxBuyCount = ((this.m_Price != 0) ? Convert.ToInt32(Math.Ceiling((double)(this.m_MyMoney / this.m_Price))) : 0);
		// The preview pane is refreshed only if it was already open; otherwise the window stays on
		// the detail pane.
		if (this.m_IsShowAvatarPreview)
		{
			this.ShowAvatarPreview(isPreviewShow);
		}
		this.m_isPush = false;
		this.m_DownButton.GetComponent<BoxCollider>().enabled = true;
		this.m_UpButton.GetComponent<BoxCollider>().enabled = true;
		yield return this.DescriptionSet();
		// Button visibility is refreshed only when a callback is given; without one, Up/Down keep
		// their previous state.
		if (dst != null)
		{
			dst();
			this.SetVisibleCountChengeButton();
		}
		yield break;
	}

	/// <summary>
	/// Builds a one-unit bag entry for the item and fetches its description asynchronously. The
	/// callback fills the parameter text (blank for accessories), the can't-equip message, the icon
	/// and slot icons (weapons and non-accessory, non-jewel armour), and the element icon. The bar
	/// is disabled when there is no element icon.
	/// </summary>
	private IEnumerator DescriptionSet()
	{
		this.m_DescriptionLabel.GetComponent<UILabel>().text = string.Empty;
		this.m_DispBar.ParamLabel.text = string.Empty;
		this.m_Description = string.Empty;
		InventoryListResponsePacket.Bag _buyItem = default(InventoryListResponsePacket.Bag);
		_buyItem.itemNo = this.m_ItemInfo.itemNo;
		_buyItem.uneven_reduce = 1;
		yield return ItemDescription.SetDescription(_buyItem, 0, delegate(ItemDescription.ItemDescInfo dec)
		{
			this.m_Description = dec.desc;
			this.m_DispBar.ParamLabel.text = ((!this.m_ItemInfo.isAccessory) ? dec.param : string.Empty);
			this.m_NoEquipMsgLabel.enabled = !dec.isEquip;
			this.m_DispBar.SetItemIcon(this.m_ItemInfo);
			bool flag = this.m_ItemInfo.isWeapon || (this.m_ItemInfo.isArmor && !this.m_ItemInfo.isAccessory && !this.m_ItemInfo.isJewel);
			ref ItemBarCommonParts commonParts = ref this.m_DispBar.CommonParts;
			InventoryListResponsePacket.Bag? bag = _buyItem;
			int slot_cap;
			if (flag)
			{
				slot_cap = this.m_ItemInfo.slot_cap;
			}
			else
			{
				slot_cap = 0;
			}
			commonParts.SetInfoEx(bag, slot_cap, 0, new int[0]);
			this.m_DispBar.ElementIconPath = dec.attIconName;
			this.m_DispBar.enabled = !string.IsNullOrEmpty(dec.attIconName);
		}, false, false, true);
		// The text is applied only after the fetch finishes, and the scroll bar goes back to the
		// top.
		this.m_DescriptionLabel.GetComponent<UILabel>().text = this.m_Description;
		this.m_ScrollBar.scrollValue = 0f;
		yield break;
	}

	/// <summary>
	/// Checks typed input when it is submitted. Any non-digit resets the text to "1". The value is
	/// then clamped to the stack limit and then to the affordable count, and 0 becomes 1. Example:
	/// "250" with stack 99 and affordable 40 gives 99, then 40. Empty text restores the current
	/// count.
	/// </summary>
	private void OnSubmit()
	{
		char[] charText = this.m_KeyInput.GetComponent<InputCheck>().text.ToCharArray();
		this.m_isPush = false;
		this.m_DownButton.GetComponent<BoxCollider>().enabled = true;
		this.m_UpButton.GetComponent<BoxCollider>().enabled = true;
		if (charText.Length > 0)
		{
			for (int i = 0; i < charText.Length; i++)
			{
				if (charText[i] < '0' || '9' < charText[i])
				{
					this.m_KeyInput.GetComponent<InputCheck>().text = "1";
					break;
				}
			}
			int num2 = int.Parse(this.m_KeyInput.GetComponent<InputCheck>().text);
			this.m_KeyInput.GetComponent<InputCheck>().text = num2.ToString();
			if (this.m_MaxCount < num2)
			{
				this.m_KeyInput.GetComponent<InputCheck>().text = this.m_MaxCount.ToString();
				num2 = this.m_MaxCount;
			}
			if (this.m_MaxBuyCount < num2)
			{
				this.m_KeyInput.GetComponent<InputCheck>().text = this.m_MaxBuyCount.ToString();
				num2 = this.m_MaxBuyCount;
			}
			if (num2 == 0)
			{
				this.m_KeyInput.GetComponent<InputCheck>().text = "1";
			}
			this.m_NowCount = int.Parse(this.m_KeyInput.GetComponent<InputCheck>().text);
			this.SetVisibleCountChengeButton();
			this.UpdatePriceLabel();
		}
		else
		{
			this.m_KeyInput.GetComponent<InputCheck>().text = this.m_NowCount.ToString();
		}
	}

	/// <summary>
	/// For equipment, only OK and the drag area are locked; the input and count buttons are left as
	/// they are.
	/// </summary>
	private void ButtonOff()
	{
		if (!this.isEquipment)
		{
			this.m_KeyInput.GetComponent<BoxCollider>().enabled = false;
			this.m_UpButton.GetComponent<BoxCollider>().enabled = false;
			this.m_DownButton.GetComponent<BoxCollider>().enabled = false;
		}
		this.m_OkButton.GetComponent<BoxCollider>().enabled = false;
		this.m_DragObject.GetComponent<BoxCollider>().enabled = false;
	}

	private void ButtonOn()
	{
		if (!this.isEquipment)
		{
			this.m_KeyInput.GetComponent<BoxCollider>().enabled = true;
			this.m_UpButton.GetComponent<BoxCollider>().enabled = true;
			this.m_DownButton.GetComponent<BoxCollider>().enabled = true;
		}
		this.m_OkButton.GetComponent<BoxCollider>().enabled = true;
		this.m_DragObject.GetComponent<BoxCollider>().enabled = true;
	}

	/// <summary>
	/// Lines the preview viewport up with the window horizontally. Width is the background scale
	/// divided by the root width, and x is the window x divided by the root width, plus 0.5, minus
	/// half the width. Example: root 1280, background 640, window x 0 gives width 0.5 and x 0.25.
	/// </summary>
	public void SetPos(Vector3 in_Pos)
	{
		base.transform.localPosition = new Vector3(in_Pos.x, in_Pos.y, in_Pos.z);
		if (this.m_AvatarPreviewObject != null && this.m_AvatarPreview != null)
		{
			Rect previewViewPort = this.m_AvatarPreview.PreviewViewPort;
			float num = this.m_AvatarPreviewBg.transform.localScale.x / GameSystemBase.UIRootWidth;
			float num2 = base.transform.localPosition.x / GameSystemBase.UIRootWidth;
			previewViewPort.x = num2 + 0.5f - num * 0.5f;
			previewViewPort.width = num;
			this.m_AvatarPreview.PreviewViewPort = previewViewPort;
		}
	}

	private void SetFocus()
	{
		// The list order sets cursor navigation order, and the cancel key hands focus back to the
		// main buy menu.
		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		this.m_FocusCom.onCancelKeyAction = delegate()
		{
			this.m_Mane.MainBuyMenu.FocusReq();
		};
	}

	private List<GameObject> GetFocusObjList()
	{
		return new List<GameObject>
		{
			this.m_DetailButton,
			this.m_PreviewButton,
			this.m_DragObject.gameObject,
			this.m_DownButton,
			this.m_KeyInput.gameObject,
			this.m_UpButton,
			this.m_OkButton
		};
	}

	/// <summary>
	/// Re-registers the parts list with the focus component before use.
	/// </summary>
	public void FocusReq()
	{
		UIFocusManager.RequestFocus(this.m_FocusCom);
		this.m_FocusCom.SetParts(this.GetFocusObjList(), true);
	}
}
