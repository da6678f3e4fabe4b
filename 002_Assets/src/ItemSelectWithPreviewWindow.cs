/*
 * Shows a paged list of inventory bags, ten bars per page, next to a detail pane or a 3D avatar
 * preview of the selected item, and reports the player's choice through a callback. Init stores
 * the callback and list, then InitTask fetches unique info for weapons and for armor other than
 * accessories and jewels, builds the bars and fills the current page. A page change reruns
 * UpdateBar and DefaultSelect. Selecting a bar highlights it, enables or greys the preview button
 * by item kind and gender, and loads its description asynchronously. OK and Back call the callback
 * with true or false, and PrevScrollValue with SelectPrevBar lets a caller restore the earlier
 * position.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class ItemSelectWithPreviewWindow : UiPanelControl
{
	#region CONST VALUE

	private const string NON_SELECT_SPRITE = "windowFrameBlack";
	private const string SELECT_SPRITE = "windowFrameWhite";
	private const string DARK_SPRITE = "windowFrameBlack";

	/// <summary>
	/// Bars per page; also the number of bar objects created, so page N shows list items (N-1)*10
	/// through (N-1)*10+9.
	/// </summary>
	private const int MAX_BAR_COUNT = 10;

	private const int CAM_HEIGHT = 460;
	#endregion

	#region SERIALIZE

	[SerializeField]
	private GameObject m_PrevRoot = default;
	[SerializeField]
	private GameObject m_DetailRoot = default;

	[SerializeField]
	private UISprite m_PreviewButtonBack = default;
	[SerializeField]
	private UISprite m_DetailButtonBack = default;

	[SerializeField]
	private UILabel m_PreviewButtonLabel = default;
	[SerializeField]
	private UILabel m_DetailButtonLabel = default;

	[SerializeField]
	private AvatarPreview m_AvatarPreview = default;

	[SerializeField]
	private Camera m_PrevCamera = default;
	[SerializeField]
	private UISprite m_PrevBack = default;

	[SerializeField]
	private UILabel m_LeftTitleLabel = default;
	[SerializeField]
	private UILabel m_RightTitleLabel = default;

	[SerializeField]
	private UILabel m_BackButtonLabel = default;
	[SerializeField]
	private UILabel m_OKButtonLabel = default;

	[SerializeField]
	private BarPageControl m_BarPageCtrl = default;
	[SerializeField]
	private ScrollBarPanel m_ScrollBarPanel = default;
	[SerializeField]
	private ItemDescPanel m_ItemDescPanel = default;

	[SerializeField]
	private DispItemBarBase m_DispItemBarBase = default;

	[SerializeField]
	private UILabel m_MsgLabel = default;
	#endregion SERIALIZE

	#region MEMBER VALUE

	private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	/// <summary>
	/// Green tint with low alpha, applied to whichever of the preview and detail tab backgrounds is
	/// active.
	/// </summary>
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

	[SerializeField]
	private CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WepUniDict;
	private CompactDictionary<long, ItemInfoClothingResponsePacket> m_ClothUniDict;

	private List<InventoryListResponsePacket.Bag> m_DispItemList;

	private List<ItemBarBase> m_BarList;

	private ItemBarBase m_NowSelectBar = null;

	private Action<bool, InventoryListResponsePacket.Bag> m_ReturnFunc;
	/// <summary>
	/// Gates OnBackKey; InitTask clears it while loading so Back cannot fire the callback
	/// half-built.
	/// </summary>
	private bool m_isBackKey = false;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Index within m_BarList (position on the current page) of the last clicked bar, found by
	/// matching itemUniqueNo.
	/// </summary>
	private int selectBarCnt = 0;
	public string MsgText
	{
		set
		{
			this.m_MsgLabel.enabled = true;
			this.m_MsgLabel.text = value;
		}
	}
	public int CurrentPage
	{
		get { return this.m_BarPageCtrl.NowPage; }
	}

	public int SelectBarCnt { get { return selectBarCnt; } }

	float prevScrollValue = 0;

	/// <summary>
	/// 移動前のバーのスクロール値
	/// </summary>
	public float PrevScrollValue { get { return prevScrollValue; } }
	#endregion MEMBER VALUE

	#region Initialize

	protected override void Awake()
	{
		base.Awake();

		this.m_DispItemList = new List<InventoryListResponsePacket.Bag>();
		this.m_BarList = new List<ItemBarBase>();
		this.m_WepUniDict = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
		this.m_ClothUniDict = new CompactDictionary<long, ItemInfoClothingResponsePacket>();

		// Any page change refills the bars and then selects the first bar of the new page.
		this.m_BarPageCtrl.UpdateFunc = page =>
		{
			this.UpdateBar();
			this.DefaultSelect();
		};

		this.m_isBackKey = true;

		this.m_PrevRoot.SetActive(false);
		this.m_DetailRoot.SetActive(true);

		this.m_DetailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_DETAIL);
		this.m_PreviewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_PREVIEW);

		this.m_MsgLabel.text = string.Empty;
		this.m_MsgLabel.enabled = false;

		// Runs with m_BarList still empty, so focus starts with only the fixed controls; InitTask
		// later passes the full list through SetParts.
		this.SetFocus();
	}

	/// <summary>
	/// Creates the window from its prefab and starts loading at once.
	/// </summary>
	public static ItemSelectWithPreviewWindow Create(Action<bool, InventoryListResponsePacket.Bag> func, List<InventoryListResponsePacket.Bag> dispItemList, string title, string backBtnLabel, string okBtnLabel)
	{
		var win = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/ItemSelectWithPreviewWindow").GetComponent<ItemSelectWithPreviewWindow>();
		win.Init(func, dispItemList, title, backBtnLabel, okBtnLabel);
		return win;
	}

	/// <summary>
	/// 生成のみ
	/// プレビューに行ったときに自分を破壊しないようにする
	/// </summary>
	/// <returns></returns>
	public static ItemSelectWithPreviewWindow Create()
	{
		var win = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/ItemSelectWithPreviewWindow").GetComponent<ItemSelectWithPreviewWindow>();

		// Registers the window with AddDeleteUIObject and does not call Init; m_ReturnFunc is only
		// set in Init, so the caller has to call it before OK or Back can be used.
		CommonApiBase.AddDeleteUIObject(win.gameObject);

		return win;
	}

	public virtual void Init(Action<bool, InventoryListResponsePacket.Bag> func, List<InventoryListResponsePacket.Bag> dispItemList, string title, string backBtnLabel, string okBtnLabel)
	{

		this.m_ReturnFunc = func;
		this.m_DispItemList = dispItemList;
		this.m_LeftTitleLabel.text = title;
		this.m_BackButtonLabel.text = backBtnLabel;
		this.m_OKButtonLabel.text = okBtnLabel;
		// InitTask has no yield before its end, so Unity runs all of it inside this StartCoroutine
		// call and the connect dialog opens and closes in the same frame.
		this.StartCoroutine(this.InitTask());
	}

	protected virtual IEnumerator InitTask()
	{
		CommonUtilBase.CreateConnectDialog();

		this.m_isBackKey = false;

		// Both set to 1 as placeholders until CreateBar computes the real maximum from the list
		// count.
		this.m_BarPageCtrl.NowPage = 1;
		this.m_BarPageCtrl.MaxPage = 1;

		this.GetItemUniInfo();

		this.CreateBar();

		this.m_isBackKey = true;

		CommonUtilBase.DeleteConnectDialog();

		this.m_FocusCom.SetParts(this.GetFocusObjList(), true);
		yield break;
	}

	private void Start()
	{
		// Places the avatar preview under the preview root with a reset pose and camera, as
		// ClickPreview also does.
		this.m_AvatarPreview.transform.parent = this.m_PrevRoot.transform;
		this.m_AvatarPreview.ResetRootPos();
		this.m_AvatarPreview.ResetModelTransform();
		this.m_AvatarPreview.ResetPreviewCamera();
		this.m_PrevCamera.transform.localPosition = new Vector3(0f, .7f, -2f);
		CommonUtil.SetPreviewCameraSetting(this.m_PrevCamera, this.m_PrevBack.transform.localPosition, this.m_PrevBack.transform.localScale);
	}

	/// <summary>
	/// アイテムのユニーク情報を取得する
	/// </summary>
	protected virtual void GetItemUniInfo()
	{
		this.m_WepUniDict.Clear();
		this.m_ClothUniDict.Clear();

		// An item that appears several times under one unique number is only fetched once.
		foreach (var dispInfo in this.m_DispItemList)
		{
			ItemElement ele = GlobalResources.instance.itemData.find(dispInfo.itemNo);
			if (ele.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
			{
				// すでに情報を取得している場合次へ
				if (this.m_WepUniDict.ContainsKey(dispInfo.itemUniqueNo)) continue;

				// A bag whose item lookup fails is not guarded here; ele is used directly.
				this.m_WepUniDict.Add(dispInfo.itemUniqueNo, CommonUtil.GetDisguiseWeaponUniquePacket(dispInfo));
			}
			else if (ele.itemKind == (int)ItemElementBase.NewItemKind.ARMOR && ele.itemsubKind != (int)ItemElementBase.NewItemSubKind.ACCESSORY && ele.itemsubKind != (int)ItemElementBase.NewItemSubKind.JEWEL)
			{
				if (this.m_ClothUniDict.ContainsKey(dispInfo.itemUniqueNo)) continue;

				this.m_ClothUniDict.Add(dispInfo.itemUniqueNo, CommonUtil.GetDisguiseClothUniquePacket(dispInfo));
			}
		}
	}

	protected virtual void CreateBar()
	{
		// Existing bars are destroyed before MAX_BAR_COUNT new ones are created; the list callback
		// replaces m_BarList, which UpdateBar and GetFocusObjList read.
		this.m_ScrollBarPanel.AllBarDestroy();
		this.m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>((bar, idx) =>
		{
		}, list => this.m_BarList = list, MAX_BAR_COUNT, ItemBarBase.ResPath, this);

		this.m_BarPageCtrl.CalcMaxPage(this.m_DispItemList.Count, MAX_BAR_COUNT);
		this.UpdateBar();
		this.DefaultSelect();
	}

	protected virtual void UpdateBar()
	{
		//各ページカレント最初位置計算
		int itemCnt = 0;
		// Start index of the current page; e.g. with page index 1 and 13 items, bars 0-2 show
		// items 10-12 and bars 3-9 are hidden.
		itemCnt = this.m_BarPageCtrl.NowPageAsIdx * MAX_BAR_COUNT;

		// 必要な量のバーだけ表示させてその他は非表示にする
		foreach (ItemBarBase bar in this.m_BarList)
		{
			if (itemCnt < this.m_DispItemList.Count)
			{
				ItemElement element = GlobalResources.instance.itemData.find(m_DispItemList[itemCnt].itemNo);

				bar.gameObject.SetActive(true);
				// Every shown bar is reset to normal colour and mode, so a highlight from the
				// previous page does not carry over.
				bar.ChangeNormalColor();
				bar.NormalMode();
				bar.SetItem(this.m_DispItemList[itemCnt]);

				if (element.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
				{
					// The indexer expects GetItemUniInfo to have added this unique number, which
					// holds only while both methods use the same kind and subkind tests.
					bar.SetWeaponUniqueInfo(this.m_DispItemList[itemCnt], this.m_WepUniDict[this.m_DispItemList[itemCnt].itemUniqueNo]);
				}
				else if (element.itemKind == (int)ItemElementBase.NewItemKind.ARMOR && element.itemsubKind != (int)ItemElementBase.NewItemSubKind.ACCESSORY && element.itemsubKind != (int)ItemElementBase.NewItemSubKind.JEWEL)
				{
					bar.SetClothUniqueInfo(this.m_DispItemList[itemCnt], this.m_ClothUniDict[this.m_DispItemList[itemCnt].itemUniqueNo]);
				}

			}
			else
			{
				bar.gameObject.SetActive(false);
			}

			itemCnt++;
		}

		// Scroll is reset to the top after every refill; SelectPrevBar sets its own value after
		// calling this.
		this.m_ScrollBarPanel.ScrollReset(false);
	}

	private void DefaultSelect()
	{
		// Tests the whole list, not the current page, and selects the first bar of the page.
		if (this.m_DispItemList.Count != 0)
		{
			this.ClickBar(this.m_BarList[0].gameObject);
		}
		else
		{
			this.PrevButtonOnOff(false);
			this.m_ItemDescPanel.DescText = string.Empty;

			// With no items at all, bar 0 is shown in no-item mode as a placeholder, and the
			// preview button is greyed because no bar is selected.
			this.m_BarList[0].gameObject.SetActive(true);
			this.m_BarList[0].NoItemMode();

			this.m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.NO_ITEM);
		}

	}

	/// <summary>
	/// page is 1-based and count is a bar position within the page; pairs with PrevScrollValue
	/// saved in ClickOK.
	/// </summary>
	public void SelectPrevBar(int page, int count, float scrollValue)
	{
		// The requested item no longer exists, so the last item is chosen instead; e.g. 25 items,
		// page 3, count 5 gives 25 <= 25, so count becomes (25+9)%10 = 4 on the last page with
		// scroll at the bottom.
		if (this.m_DispItemList.Count <= (page - 1) * MAX_BAR_COUNT + count)
		{
			count = (this.m_DispItemList.Count + MAX_BAR_COUNT - 1) % MAX_BAR_COUNT;
			page = this.m_BarPageCtrl.MaxPage;
			scrollValue = 1.0f;
		}

		if (page <= 0 || count >= MAX_BAR_COUNT || count < 0)
		{
			return;
		}

		// 最大ページの最後の要素がスクロール最大値以下の場合スクロールを強制的にする
		float barAmount = m_DispItemList.Count % MAX_BAR_COUNT;
		if (barAmount > 0 && barAmount < this.m_ScrollBarPanel.BarRaito)
		{
			scrollValue = 0f;
		}


		this.m_BarPageCtrl.NowPage = page;
		this.UpdateBar();
		// Set after UpdateBar, whose ScrollReset would otherwise overwrite it.
		this.m_ScrollBarPanel.ScrollBar.scrollValue = scrollValue;

		this.ClickBar(this.m_BarList[count].gameObject);
	}


	#endregion Initialize

	#region OVERRIDE

	public override void OnChildClick(GameObject component)
	{
		// Routing is by GameObject name, so renaming these objects in the prefab silently stops
		// their clicks.
		switch (component.name)
		{
			case "OKButton":
				this.ClickOK();
				break;

			case "BackButton":
				this.ClickBack();
				break;

			case "ItemBarBase":
				this.ClickBar(component);
				break;

			case "PreviewButton":
				this.ClickPreview();
				break;

			case "DetailButton":
				this.ClickDetail();
				break;
		}
	}

	public override void OnBackKey()
	{
		if (this.m_isBackKey)
		{
			this.ClickBack();
		}
	}

	#endregion

	#region Click
	protected virtual void ClickOK()
	{
		this.prevScrollValue = this.m_ScrollBarPanel.ScrollBar.scrollValue;
		// Saves the scroll value first so the caller can restore it with SelectPrevBar.
		this.m_ReturnFunc(true, this.m_NowSelectBar.ItemInfo);
	}

	protected virtual void ClickBack()
	{
		// With nothing selected the callback receives a default bag.
		this.m_ReturnFunc(false, this.m_NowSelectBar != null ? this.m_NowSelectBar.ItemInfo : default(InventoryListResponsePacket.Bag));
	}

	protected virtual void ClickBar(GameObject component)
	{
		var bar = component.GetComponent<ItemBarBase>();

		// Placeholder bars in no-item mode ignore clicks and keep the current selection.
		if (bar.IsNoneBar) return;

		this.selectBarCnt = this.m_BarList.FindIndex(it => it.ItemInfo.itemUniqueNo == bar.ItemInfo.itemUniqueNo);
		// Any running preview is stopped before the selection changes.
		this.m_AvatarPreview.PreviewEnd();

		if (this.m_NowSelectBar != null) this.m_NowSelectBar.ChangeNormalColor();
		bar.ChangeSelectColor();
		this.m_NowSelectBar = bar;

		var element = GlobalResources.instance.itemData.find(this.m_NowSelectBar.ItemInfo.itemNo);

		// Weapons, avatar weapons, avatar armor and armor other than accessories and jewels may be
		// previewed; PrevButtonOnOff can still disable it by gender.
		switch (element.itemKind)
		{
			case (int)ItemElementBase.NewItemKind.WEAPON:
			case (int)ItemElementBase.NewItemKind.AVATAR_WEAPON:
			case (int)ItemElementBase.NewItemKind.AVATAR_ARMOR:
				this.PrevButtonOnOff(true);
				break;

			case (int)ItemElementBase.NewItemKind.ARMOR:
				if (element.itemsubKind != (int)ItemElementBase.NewItemSubKind.ACCESSORY && element.itemsubKind != (int)ItemElementBase.NewItemSubKind.JEWEL)
				{
					this.PrevButtonOnOff(true);
				}
				else
				{
					this.PrevButtonOnOff(false);
				}
				break;

			default:
				this.PrevButtonOnOff(false);
				break;
		}

		this.SetDesc();
	}

	protected virtual void SetDesc()
	{
		// Switches back to the detail tab on every new selection.
		this.ClickDetail();

		var iNo = this.m_NowSelectBar.ItemInfo.itemNo;
		var iUniqueNo = this.m_NowSelectBar.ItemInfo.itemUniqueNo;

		// Item number and unique number are captured now because the description arrives later
		// from a coroutine.
		this.StartCoroutine(ItemDescription.SetDescription(this.m_NowSelectBar.ItemInfo, 0, (descInfo) =>
		{
			// ItemDescriptionのコール側でEquipAvailableCountを見た後選択が変わっている可能性があるため
			// 一致を確認してから格納する
			if (iUniqueNo == this.m_NowSelectBar.ItemInfo.itemUniqueNo)
			{
				var element = GlobalResources.instance.itemData.find(iNo);
				this.m_DispItemBarBase.SetItemDescInfo(descInfo, element);
				this.m_ItemDescPanel.DescText = descInfo.desc;
				this.m_RightTitleLabel.text = descInfo.name;
			}
		}));
	}

	private void ClickPreview()
	{
		this.m_PreviewButtonBack.spriteName = SELECT_SPRITE;
		this.m_PreviewButtonBack.color = this.SELECT_COLOR;
		this.m_DetailButtonBack.spriteName = NON_SELECT_SPRITE;
		this.m_DetailButtonBack.color = this.NON_SELECT_COLOR;

		this.m_DetailRoot.SetActive(false);
		this.m_PrevRoot.SetActive(true);

		var element = GlobalResources.instance.itemData.find(this.m_NowSelectBar.ItemInfo.itemNo);
		this.m_AvatarPreview.PreviewStart(element);

		this.m_AvatarPreview.transform.parent = this.m_PrevRoot.transform;
		this.m_AvatarPreview.ResetRootPos();
		this.m_AvatarPreview.ResetModelTransform();
		this.m_AvatarPreview.ResetPreviewCamera();
		this.m_PrevCamera.transform.localPosition = new Vector3(0f, .7f, -2f);
		// Unlike Start, adds the preview root's local position to the background position when
		// setting the camera.
		CommonUtil.SetPreviewCameraSetting(this.m_PrevCamera, this.m_AvatarPreview.transform.parent.localPosition + this.m_PrevBack.transform.localPosition, this.m_PrevBack.transform.localScale);
	}

	private void ClickDetail()
	{
		this.m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
		this.m_PreviewButtonBack.color = this.NON_SELECT_COLOR;
		this.m_DetailButtonBack.spriteName = SELECT_SPRITE;
		this.m_DetailButtonBack.color = this.SELECT_COLOR;

		this.m_DetailRoot.SetActive(true);
		this.m_PrevRoot.SetActive(false);
	}

	/// <summary>
	/// Only enables the button when isVisible is true, a bar is selected and the item is unisex or
	/// matches the player's sex_no; any other case falls through to the greyed, non-clickable
	/// state.
	/// </summary>
	private void PrevButtonOnOff(bool isVisible)
	{
		int playerGender = NetManager.inst.mainPlayer.FieldPlayerCtrl.GetAvatar.sex_no;

		if (this.m_NowSelectBar != null)
		{
			var element = GlobalResources.instance.itemData.find(this.m_NowSelectBar.ItemInfo.itemNo);

			if (element.gender == (int)ItemGenderFlag.Unisex || element.gender == playerGender)
			{
				if (isVisible == true)
				{
					// The clickable collider sits on the parent of the background sprite, so
					// disabling it blocks PreviewButton clicks.
					this.m_PreviewButtonBack.transform.parent.GetComponent<Collider>().enabled = true;
					this.m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
					this.m_PreviewButtonBack.color = NON_SELECT_COLOR;
					this.m_PreviewButtonLabel.color = Color.white;
					return;
				}
			}
		}
		this.m_PreviewButtonBack.transform.parent.GetComponent<Collider>().enabled = false;
		this.m_PreviewButtonBack.spriteName = DARK_SPRITE;
		this.m_PreviewButtonBack.color = Color.gray;
		this.m_PreviewButtonLabel.color = Color.gray;
	}

	private static Action<ItemBarBase, int> hah;

	private void OnDestroy()
	{
		// Ends the preview when the window is destroyed.
		this.m_AvatarPreview.PreviewEnd();
	}
	#endregion

	/// <summary>
	/// セットフォーカス
	/// </summary>
	private void SetFocus()
	{
		// Focus navigation is built from the same list as GetFocusObjList.
		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Default, this.gameObject);
	}

	/// <summary>
	/// フォーカス可能オブジェクトを取得
	/// </summary>
	/// <returns>フォーカス可能オブジェクトリスト</returns>
	private List<GameObject> GetFocusObjList()
	{
		// Order here sets focus order: bars, page controls, Back, Detail, Preview, description
		// panel, then OK; each button is reached as its label's parent.
		var ret = new List<GameObject>();

		foreach (var bar in this.m_BarList)
		{
			ret.Add(bar.gameObject);
		}
		ret.AddRange(this.m_BarPageCtrl.GetFocusObjList());
		ret.Add(this.m_BackButtonLabel.transform.parent.gameObject);
		ret.Add(this.m_DetailButtonLabel.transform.parent.gameObject);
		ret.Add(this.m_PreviewButtonLabel.transform.parent.gameObject);
		ret.AddRange(this.m_ItemDescPanel.GetFocusObjList());
		ret.Add(this.m_OKButtonLabel.transform.parent.gameObject);

		return ret;
	}
}
