/*
 * Drives the pet management panel. Init shows a connecting dialog and fetches the player's pets,
 * then picks the pet the current field player has taken, and fills the title, status text and 3D
 * viewer from it. Clicks are routed by button name. Most of them open a child window, hide this
 * panel, and in the child's callback show it again and rerun Init so counts and status reload.
 * Clicks are ignored until both this panel and its StatusWindowManager report themselves
 * initialized. Close and the back key report Back through the creation callback and destroy the
 * panel.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class PetManageWindow : UiPanelControl {

	[SerializeField] UILabel	m_LeftTitleLabel;
	[SerializeField] UILabel	m_RightTitleLabel;
	[SerializeField] UILabel	m_BoxButtonLabel;
	[SerializeField] UILabel	m_CreEvoButtonLabel;
	[SerializeField] UILabel	m_SellButtonLabel;
	[SerializeField] UILabel    m_CopperCoinGashaButtonLabel;
	[SerializeField] UILabel	m_ShopButtonLabel;
	[SerializeField] UILabel	m_PreviewButtonLabel;
	[SerializeField] UILabel	m_StatusButtonLabel;
	[SerializeField] UILabel	m_StrollButtonLabel;
	[SerializeField] UILabel	m_FoodButtonLabel;
	[SerializeField] UILabel	m_CloseButtonLabel;
	[SerializeField] UILabel	m_TextLabel;

	[SerializeField] GameObject	m_PreviewButtonObj;
	[SerializeField] GameObject	m_StatusButtonObj;
	[SerializeField] GameObject	m_helpBookButtonObj;

	[SerializeField] UISprite	m_PreviewButtonBack;
	[SerializeField] UISprite	m_StatusButtonBack;
	[SerializeField] UISprite	m_BoxButtonBack;
	[SerializeField] UISprite	m_CreEvoButtonBack;
	[SerializeField] UISprite	m_SellButtonBack;
	[SerializeField] UISprite	m_CopperCoinGashaButtonBack;
	[SerializeField] UISprite	m_StrollButtonBack;

	[SerializeField] GameObject	m_PreviewModeObj;
	[SerializeField] PetViewer	m_PetViewer;
	[SerializeField] GameObject	m_StatusModeObj;
	[SerializeField] ItemDescPanel	m_StateDescPanel;

	private PetData[] m_PetDatas = null;
	
	/// <summary>
	/// Pet whose taking_mode is not None and whose taking_character_no is the field player's
	/// number, or null when there is none; it decides which branch Init takes.
	/// </summary>
	private PetData? m_TakePetData = null;
    /// <summary>
    /// Master data looked up by the taken pet's pet_no; it is set only when a pet is taken, and the
    /// food check reads max_lv from it.
    /// </summary>
    private PetsElement m_PetElement;
	private HelpBookElement m_helpBookElement;

	private UIFocusableComponent m_FocusCom;
     
    private Action<GameConstants.WindowResult>	m_Result;

	/// <summary>
	/// Starts as Non so that the first SetWindowMode call is never skipped by the same-mode early
	/// return.
	/// </summary>
	private WindowMode m_SelectMode = WindowMode.Non;
	/// <summary>
	/// False while Init runs; OnChildClick drops clicks until it is true.
	/// </summary>
	private bool isInitialize = false;

	private readonly string NON_SELECT_SPRITE	= "windowFrameBlack";
	private readonly string SELECT_SPRITE		= "windowFrameWhite";
	private readonly Color32 BUTTON_SELECT_COLOR = new Color32(84, 255, 0, 80);
	private readonly Color32 BUTTON_OFF_COLOR	= new Color32(121, 121, 121, 255);

	/// <summary>
	/// Created in Awake and destroyed in Delete together with this panel.
	/// </summary>
	protected virtual StatusWindowManager statusWindowManager { get; set; }

	protected virtual PetFoodChooseMenu petFoodChooseMenu { get; set; }

	public enum WindowMode
	{
		Non,
		Preview,
		Status,
	}

	/// <summary>
	/// Instantiates the prefab under "UI Root (2D)" and stores the callback; only Delete invokes
	/// it, always with Back.
	/// </summary>
	public static PetManageWindow Create (Action<GameConstants.WindowResult> result) { 

		var e = CommonApiBase.CreateUi("UI Root (2D)", "ui/PetWindow/PetManageWindow").GetComponent<PetManageWindow>();
		e.m_Result = result;
		
		return e;
	}

	//=================================================================================
	// protected/private.
	//=================================================================================

	protected override void Awake()
	{
		base.Awake();

		// Must exist before Init and OnChildClick, which start its GetPetInfo and read its
		// isInitialize flag.
		statusWindowManager = StatusWindowManager.Create(noWindowMode : true);

		m_LeftTitleLabel.text	= StringTable.GetStringTable(StringTable.TableData.PET_MANAGE_TITLE);
		// Left empty here; Init formats it with the pet count.
		m_BoxButtonLabel.text	= string.Empty;
		m_CreEvoButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.PET_MANAGE_CRE_EVO);
		m_SellButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.PET_MANAGE_SELL);
        m_CopperCoinGashaButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_MANAGE_COPPER_COIN_GASHA);
		m_ShopButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.PET_MANAGE_SHOP);
		m_PreviewButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.PET_MANAGE_PREVIEW);
		m_StatusButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.PET_MANAGE_STATUS);
		m_StrollButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.PET_MANAGE_STROLL);
		m_CloseButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
		m_TextLabel.text		= StringTable.GetStringTable(StringTable.TableData.PET_MANAGE_NO_PET_TEXT);
		// Stays hidden unless Init finds no taken pet.
		m_TextLabel.enabled = false;

		// On platforms whose setting has IgnoreACShop, the shop button's parent object is hidden;
		// the parent null check guards a label with no parent.
		if(AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop &&
			m_ShopButtonLabel.transform.parent != null)
		{
			m_ShopButtonLabel.transform.parent.gameObject.SetActive(false);
		}

		SetHelpBookElement();
		SetFocus();
	}

	IEnumerator Start()
	{
		SetWindowMode(WindowMode.Preview);

		yield return Init();
	}

	/// <summary>
	/// Resets state so it can be rerun after every child window. It waits for the pet list before
	/// reading it, which means m_PetDatas is assumed to be non-null at that point. The connecting
	/// dialog is removed only after the status text has been awaited.
	/// </summary>
	private IEnumerator Init()
	{
		isInitialize = false;
		CommonUtilBase.CreateConnectDialog();

		m_PetDatas = null;
		m_TakePetData = null;
		// Reset to Non so the SetWindowMode(Preview) below is applied again, not skipped as
		// unchanged.
		m_SelectMode = WindowMode.Non;

		yield return GetPetList((List<PetData> arg1, PetData? arg2) =>
		{
			m_PetDatas = arg1.ToArray();
			m_TakePetData = arg2;
		});
		// Not awaited; it runs alongside, and OnChildClick waits for its isInitialize instead.
		StartCoroutine(statusWindowManager.GetPetInfo());
		// With 5 pets the box label is the table format filled with 5.
		m_BoxButtonLabel.text	= string.Format(StringTable.GetStringTable(StringTable.TableData.PET_MANAGE_BOX_COUNT), m_PetDatas.Length);

		if (m_TakePetData.HasValue) {
			m_PetElement = GlobalResources.instance.petsData.find(m_TakePetData.Value.pet_no);

			m_RightTitleLabel.text	= PetStatusWindow.GetPetNameText(m_TakePetData.Value, m_PetElement);
			m_TextLabel.enabled = false;
			m_PreviewButtonObj.SetActive(true);
			m_StatusButtonObj.SetActive(true);

			SetWindowMode(WindowMode.Preview);

			m_StrollButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.PET_MANAGE_STROLL);
			m_FoodButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.PET_MANAGE_FOOD);
			m_FoodButtonLabel.color = Color.white;
			// The food button's collider is turned on only when a pet is taken, and turned off in
			// the else branch.
			m_FoodButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;

			m_PetViewer.Init(m_PetElement);
			yield return	PetStatusWindow.GetStatusText((text) => m_StateDescPanel.DescText = text, m_TakePetData.Value);
		} else {
			m_RightTitleLabel.text	= StringTable.GetStringTable(StringTable.TableData.PET_MANAGE_NO_PET_TITLE);
			m_TextLabel.enabled = true;
			m_PreviewButtonObj.SetActive(false);
			m_StatusButtonObj.SetActive(false);
			m_PreviewModeObj.SetActive(false);
			m_StatusModeObj.SetActive(false);
		
			m_StrollButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.PET_MANAGE_STROLL_NO_PET);
			m_FoodButtonLabel.text 	= StringTable.GetStringTable(StringTable.TableData.PET_MANAGE_FOOD);
			m_FoodButtonLabel.color = Color.gray;
			m_FoodButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;

			// With no taken pet the model is disabled and destroyed, and both mode objects are
			// hidden.
			m_PetViewer.EnableModel = false;
			m_PetViewer.DestroyModel();
		}

		// Only an empty list greys out box, synthesis/evolution, sell, gasha and stroll. Shop,
		// food and close are not touched here.
		if (m_PetDatas.Length <= 0) {
			AllButtonEnable(false);
		} else {
			AllButtonEnable(true);
		}

		CommonUtilBase.DeleteConnectDialog();
		isInitialize = true;
	}

	/// <summary>
	/// 画面のモード切り替え
	/// </summary>
	/// <param name="mode"></param>
	private void SetWindowMode(WindowMode mode)
	{
		// Early return when the mode is unchanged; this is why Init resets m_SelectMode first.
		if (m_SelectMode == mode) return;
		
		m_SelectMode = mode;
    
		if(m_SelectMode == WindowMode.Preview)
		{
			m_StatusModeObj.SetActive(false);
			m_PreviewModeObj.SetActive(true);
			m_PetViewer.EnableModel = true;
			m_PreviewButtonBack.color = BUTTON_SELECT_COLOR;
			m_PreviewButtonBack.spriteName = SELECT_SPRITE;
			m_StatusButtonBack.color = Color.white;
			m_StatusButtonBack.spriteName = NON_SELECT_SPRITE;
		}
		else
		{
			m_PreviewModeObj.SetActive(false);
			m_StatusModeObj.SetActive(true);
			m_PetViewer.EnableModel = false;
			m_PreviewButtonBack.color = Color.white;
			m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
			m_StatusButtonBack.color = BUTTON_SELECT_COLOR;
			m_StatusButtonBack.spriteName = SELECT_SPRITE;
		}
	} 

	/// <summary>
	/// Reports Back before anything is destroyed. It then destroys the viewer component, this
	/// panel's object and the status manager's object.
	/// </summary>
	private void	Delete()
	{
		m_Result(GameConstants.WindowResult.Back);
		 
		Destroy(m_PetViewer);
		Destroy(this.gameObject);
		Destroy(statusWindowManager.gameObject);
	}

    // ボタンの操作状態切り替え
	private void AllButtonEnable(bool enable)
	{
		// Enabled buttons are white; disabled ones use the grey BUTTON_OFF_COLOR.
		Color c = enable ? Color.white : (Color)BUTTON_OFF_COLOR;

		m_BoxButtonLabel.color = c;
		m_BoxButtonBack.color = c;
		m_CreEvoButtonLabel.color = c;
		m_CreEvoButtonBack.color = c;
		m_SellButtonLabel.color = c;
		m_SellButtonBack.color = c;
		m_CopperCoinGashaButtonLabel.color = c;
		m_CopperCoinGashaButtonBack.color = c;
		m_StrollButtonLabel.color = c;
		m_StrollButtonBack.color = c;

		// Each label's parent is treated as the button object. Turning off its collider stops
		// greyed buttons from receiving clicks.
		m_BoxButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
		m_CreEvoButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
		m_SellButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
		m_CopperCoinGashaButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
		m_StrollButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
	}

    // タッチイベント
	public override void OnChildClick(GameObject component)
	{
		if(!isInitialize || !statusWindowManager.isInitialize) return;

		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		// Dispatch is by GameObject name, so renaming a button in the prefab silently breaks its
		// case.
		switch (component.name) {
		case "BoxButton":
		case "StrollButton":
			// Box and stroll open the same box window with the full list and the taken pet.
			PetBoxWindow.Create((res) =>
			{
				gameObject.SetActive(true);
				StartCoroutine(Init());
			}, m_PetDatas, m_TakePetData);

			gameObject.SetActive(false);
			yield break;

		case "FoodButton":
			if (!m_TakePetData.HasValue) yield break;

			// The bag is refreshed before the food list is built from
			// StatusWindowManager.Inst.ItemList.
			yield return StatusWindowManager.Inst.BagUpdateTask();
			var foodItemList = CreatePetFoodItemList(m_TakePetData.Value);
			// The max-level check runs first, so a pet at max level gets that message even when
			// food is owned. Both message windows only reactivate the panel, with no reload.
			if (m_PetElement.max_lv <= m_TakePetData.Value.st_lv) {
				OkWindowExec.Create((res)=>{gameObject.SetActive(true);},
						StringTable.GetStringTable(StringTable.TableData.PET_FOOD_TITLE),
						StringTable.GetStringTable(StringTable.TableData.PET_FOOD_MAX_LEVEL));
			} else if (foodItemList == null || foodItemList.Count <= 0) {
				OkWindowExec.Create((res)=>{gameObject.SetActive(true);},
						StringTable.GetStringTable(StringTable.TableData.PET_FOOD_TITLE),
						StringTable.GetStringTable(StringTable.TableData.PET_FOOD_NO_ITEM));
			} else {
				// Stored in the property so its callback can destroy it. Init reruns only on OK,
				// because only then did the pet change.
				petFoodChooseMenu = PetFoodChooseMenu.Create((res) =>
				{
					Destroy(petFoodChooseMenu.gameObject);
					gameObject.SetActive(true);

					if(res == GameConstants.WindowResult.OK)
					{
						StartCoroutine(Init());
					}
				}, foodItemList, m_TakePetData.Value);
			}

			// Reached in all three branches, so the panel is hidden behind whichever window was
			// opened.
			gameObject.SetActive(false);
			yield break;

		case "CreEvoButton":

			PetSynEvoMenuWindow.Create((res) =>
			{
				gameObject.SetActive(true);
				StartCoroutine(Init());
			}, m_PetDatas);

			gameObject.SetActive(false);
			yield break;

		case "SellButton":

			ClickSellButton();
			yield break;

		case "CopperCoinGashaButton":
			CopperCoinGashaManager.Create((result) =>
			{
				gameObject.SetActive(true);
				StartCoroutine(Init());
			});

			gameObject.SetActive(false);
			yield break;

		case "ShopButton":

			// The shop callback reactivates the panel without rerunning Init. It also sets
			// MainUIVisible to false and invalidGamePlay to true.
			PaidShop.PaidShopManager.Create((result) =>
			{
				gameObject.SetActive(true);
				UIManager.MainUIVisible = false;
				SceneManager.invalidGamePlay = true;

			}, PaidShop.PaidShopCategory.Other);

			gameObject.SetActive(false);
			yield break;

		case "PreviewButton":

			SetWindowMode(WindowMode.Preview);
			yield break;

		case "StatusButton":
			SetWindowMode(WindowMode.Status);

			yield break;

		case "CloseButton":
			Delete();

			yield break;
		case "HelpBookButton":
			OnClickHelpBook();

			yield break;
		}
	}

	/// <summary>
	/// Keeps bag entries whose itemNo is in the pet's usable food list, in bag order. For example,
	/// with usable foods {10, 12} and a bag of 10, 11, 12, it returns the entries for 10 and 12.
	/// When nothing matches it returns an empty list, not null.
	/// </summary>
	List<InventoryListResponsePacket.Bag> CreatePetFoodItemList (PetData pet)
	{
		List<InventoryListResponsePacket.Bag> ownItemList = StatusWindowManager.Inst.ItemList;
		List<InventoryListResponsePacket.Bag> resultItemList = new List<InventoryListResponsePacket.Bag>();
		List<int> useFoodList = GlobalResources.instance.petFoodItemData.GetUseFoodList(pet.pet_no);

		foreach (var ownItem in ownItemList) {
			if (useFoodList.Contains(ownItem.itemNo)) resultItemList.Add(ownItem);
		}
		return resultItemList;
	}

    // 旅立ち配置
	private void ClickSellButton()
	{
		// Only unlocked pets with taking_mode None can be sold, so the taken pet is never offered.
		var sellablePetList = new List<PetData>();

		foreach (PetData petData in m_PetDatas) {
			if (!petData.lock_flg && petData.taking_mode == PetData.TakingMode.None) sellablePetList.Add(petData);
		}

		// Declared before Create so the callback can destroy the menu it belongs to.
		PetChooseMenu menu = null;

		menu = PetChooseMenu.Create((result, retlist) =>
		{
			Destroy(menu.gameObject);

			gameObject.SetActive(true);
			StartCoroutine(Init());
		}, PetChooseMenu.MenuMode.SELL_SELECT, sellablePetList);

		gameObject.SetActive(false);
	}

	public override void OnBackKey()
	{
		// The back key does nothing while an overlay panel exists.
		if (OverlayUiPanelControl.isExist) {return;}
			Delete();
	}

	private void OnClickHelpBook()
	{
		// Nothing opens when SetHelpBookElement found no entry.
		if (null == m_helpBookElement) { return; }
		gameObject.SetActive(false);

		var exec = HelpContentExec.Create((res) =>
		{
			gameObject.SetActive(true);
		}, m_helpBookElement );
	}

	/// <summary>
	/// Waits for the server listing and skips entries whose pet_no or pet_uid is 0 or less. A pet
	/// taken by the current field player is inserted at index 0. If several match, the last one
	/// ends up first and is the one returned as taken. The callback is always called after the
	/// request, with an empty list and null if nothing arrived.
	/// </summary>
	public static IEnumerator GetPetList (Action<List<PetData>, PetData?> dst)
	{
		var list = new List<PetData>();
		PetData? take_pet = null;

		yield return CommonApi.PetListingStart((arg1) =>
		{
			foreach (var pData in arg1)
			{
				if( pData.pet_no <= 0 || pData.pet_uid <= 0 ) continue;

				if ( pData.taking_mode != PetData.TakingMode.None && pData.taking_character_no == PlayerController.inst.fieldPlayer.playerNo) {
					take_pet = pData;
					list.Insert(0, pData);
				} else {
					list.Add(pData);
				}
			}
		});

		dst(list, take_pet);
	}

	private void SetHelpBookElement()
	{
		// The help book is looked up only when the invite entry for this window exists and is
		// enabled.
		if (GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.PetManageWindow) is var invite && invite.HasValue)
		{
			if (invite.Value.isEnable)
			{
				m_helpBookElement = GlobalResources.instance.helpBookData.find(invite.Value.help_book_id);
			}
		}

		if (null == m_helpBookElement)
		{
			m_helpBookButtonObj.SetActive(false);
		}
	}

	private void SetFocus()
	{
		// The cancel key moves the cursor onto the close button instead of closing the panel.
		m_FocusCom =  UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);

		m_FocusCom.onCancelKeyAction = () =>
		{
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// Cursor order: box, synthesis/evolution, sell, gasha, shop, close, preview, status, the
	/// status panel's own items, then stroll. The food and help buttons are not in it.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		var objList = new List<GameObject>();

		objList.Add(m_BoxButtonLabel.transform.parent.gameObject);

		objList.Add(m_CreEvoButtonLabel.transform.parent.gameObject);
		objList.Add(m_SellButtonLabel.transform.parent.gameObject);
		objList.Add(m_CopperCoinGashaButtonLabel.transform.parent.gameObject);
		objList.Add(m_ShopButtonLabel.transform.parent.gameObject);

		objList.Add(m_CloseButtonLabel.transform.parent.gameObject);

		objList.Add(m_PreviewButtonLabel.transform.parent.gameObject);
		objList.Add(m_StatusButtonLabel.transform.parent.gameObject);
		objList.AddRange(m_StateDescPanel.GetFocusObjList());
		
		objList.Add(m_StrollButtonLabel.transform.parent.gameObject);


		return objList;
	}
}
