/*
 * Runs the avatar warehouse top menu, built from a UI prefab by Create. On Awake it fills the
 * labels from the string table, looks up an optional help book entry, shows or hides the transfer
 * button by the manager's flag, and sets cursor focus. Child clicks are routed by object name into
 * a coroutine, and isTask blocks more clicks and the back key while an action runs. The drawer,
 * deposit and transfer actions hide this panel and run a manager coroutine whose callback shows
 * the panel again and clears isTask.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace AvatarWareHouse {
/// <summary>
/// 保管箱メニュー
/// </summary>
public class AvatarWarehouseTopMenu : UiPanelControl
{
	#region Serialize

	[SerializeField]
	private UILabel windowTitleLabel;

	[SerializeField]
	private UILabel drawerButtonLabel;

	[SerializeField]
	private UILabel depositButtonLabel;

	[SerializeField]
	private UILabel transferButtonLabel;

	[SerializeField]
	private UILabel closeButtonLabel;

	[SerializeField]
	private GameObject drawerButton;

	[SerializeField]
	private GameObject depositButton;

	[SerializeField]
	private GameObject transferButton;

	[SerializeField]
	private GameObject closeButton;

	[SerializeField]
	private GameObject helpBookButton;

	#endregion


	#region Private variable

	private UIFocusableComponent	focusComponent	= null;
	/// <summary>
	/// Set true when a click or back key is accepted and cleared when the action finishes; while
	/// true, input is ignored.
	/// </summary>
	private	bool					isTask			= false;
	private	HelpBookElement			helpBookElement	= null;

	#endregion


	public AvatarWarehouseTopMenu()
	{
	}


	/// <summary>
	/// 作成
	/// </summary>
	/// <returns>The create.</returns>
	public static GameObject Create()
	{
		GameObject ui = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/AvatarWarehouse/AvatarWarehouseTopMenu");

		return	ui;
	}


	protected override	void Awake()
	{
		base.Awake();

		SetText();
		SetHelpBookElement();

		// The transfer button is hidden when the manager's flag is false, but it stays in the
		// focus list.
		transferButton.SetActive(AvatarWarehouseManager.Instance.IsDispShopBoxTransferButton);

		SetFocus();
	}
	

	private	void SetText()
	{
		windowTitleLabel.text		= StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_WINDOW_TITLE_LABEL);
		drawerButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_BUTTON_LABEL);
		depositButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DEPOSIT_BUTTON_LABEL);
		transferButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_TRANSFER_BUTTON_LABEL);
		closeButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_CLOSE_BUTTON_LABEL);
	}


	/// <summary>
	/// ヘルプブックエレメントセット
	/// </summary>
	private	void SetHelpBookElement()
	{
		// A help book is picked only when an invite entry exists for this window and is enabled;
		// otherwise helpBookElement stays null.
		ContentInviteElement? inviteElement	= GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.AvatarWarehouseTopMenu);
		if (inviteElement != null) {
			if ((bool)inviteElement?.isEnable) {
				helpBookElement	= GlobalResources.instance.helpBookData.find((byte)inviteElement?.help_book_id);
			}
		}

		// With no help book entry the help button is hidden, so ClickHelpBookButton normally never
		// sees null.
		if (helpBookElement == null) {
			helpBookButton.SetActive(false);
		}
	}


	/// <summary>
	/// 子供がクリックされた時に呼ばれる
	/// </summary>
	/// <param name="component">Component.</param>
	public	override	void	OnChildClick(GameObject component)
	{
		// The panel is inactive while a submenu or help content is open, so input arriving then is
		// dropped too.
		if (isTask == true ||
		    gameObject.activeSelf == false)
			return;

		isTask = true;

		StartCoroutine(ClickTask(component));
	}


	private	IEnumerator ClickTask(GameObject component)
	{
		// The case strings must match the child GameObject names exactly.
		switch (component.name) {
		case "DrawerButton":
			yield return ClickDrawerButton();
			break;
		case "DepositButton":
			yield return ClickDepositButton();
			break;
		case "TransferButton":
			yield return ClickTransferButton();
			break;
		case "CloseButton":
			ClickCloseButton();
			break;
		case "HelpBookButton":
			ClickHelpBookButton();
			break;
		}
		yield break;
	}


	private	IEnumerator ClickDrawerButton()
	{
		gameObject.SetActive(false);
		
		// The coroutine runs on the manager so that it keeps going after this panel is deactivated
		// above.
		yield return AvatarWarehouseManager.Instance.StartCoroutine(AvatarWarehouseManager.Instance.DrawerMenuTask(()=> {
			gameObject.SetActive(true);
			isTask = false;
		}));
			
		isTask = false;
		yield break;
	}


	private	IEnumerator ClickDepositButton()
	{
		gameObject.SetActive(false);
		
		yield return AvatarWarehouseManager.Instance.StartCoroutine(AvatarWarehouseManager.Instance.DepositMenuTask(()=> {
			gameObject.SetActive(true);
			isTask = false;
		}));
			
		isTask = false;
		yield break;
	}


	private	IEnumerator ClickTransferButton()
	{
		gameObject.SetActive(false);
		
		// As with drawer and deposit, only the callback re-shows the panel and clears isTask.
		yield return AvatarWarehouseManager.Instance.StartCoroutine(AvatarWarehouseManager.Instance.TransferShopBoxToAvatarWarehouseExec(()=> {
			gameObject.SetActive(true);
			isTask = false;
		}));

		yield break;
	}


	/// <summary>
	/// クローズボタンセット
	/// </summary>
	private	void ClickCloseButton()
	{
		// isTask is not reset, since the destroyed panel takes no more input.
		Destroy (gameObject);
	}

	
	/// <summary>
	/// Raises the back key event.
	/// </summary>
	public override	void OnBackKey()
	{
		if (isTask == true ||
		    gameObject.activeSelf == false)
			return;

		// Destroy takes effect at the end of the frame, so the flag stops a second back press in
		// the same frame.
		isTask = true;

		ClickCloseButton();
	}

	
	/// <summary>
	/// ヘルプブックボタンセット
	/// </summary>
	private	void ClickHelpBookButton()
	{
		if (helpBookElement == null)
			return;

		gameObject.SetActive(false);
		// The callback ignores its result and only shows the panel again.
		HelpContentExec.Create((bool res)=> {
			gameObject.SetActive(true);
		}, helpBookElement);
		// Cleared at once, because the inactive panel already rejects clicks until the help
		// content closes.
		isTask	= false;
	}


	#region Focus

	/// <summary>
	/// フォーカスセット
	/// </summary>
	private	void SetFocus()
	{
		focusComponent	= UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
	}

	
	/// <summary>
	/// フォーカスリストを取得
	/// </summary>
	/// <returns>The focus object list.</returns>
	private	List<GameObject> GetFocusObjList()
	{
		// List order is the cursor order; the help button is not included.
		List<GameObject> ret	= new List<GameObject>();
		ret.Add(drawerButton);
		ret.Add(depositButton);
		ret.Add(transferButton);
		ret.Add(closeButton);

		return	ret;
	}

	#endregion
}
}
