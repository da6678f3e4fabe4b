/*
 * Shows the pets chosen for sale as a scrolling list of bars with their total price, and asks for
 * confirmation. On OK every pet_uid is sent in one sell request, and a result window is shown
 * whose close reports Back. Cancel or the back key report CANCEL at once. m_isAlreadyClick is set
 * by the first click and cleared in each LateUpdate, so only one click per frame is handled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PetSellConfirmMenu : UiPanelControl {

	[SerializeField] UILabel		m_TitleLabel;
	[SerializeField] UILabel		m_ListNameLabel;
	[SerializeField] UILabel		m_SellPriceNameLabel;
	[SerializeField] UILabel		m_SellPriceValLabel;
	[SerializeField] UILabel		m_MsgLabel;
	[SerializeField] UILabel		m_OKButtonLabel;
	[SerializeField] UILabel		m_CancelButtonLabel;
	[SerializeField] ScrollBarPanel_lambda m_SellListPanel;

	private List<PetData> m_SellPetList;
	private Action<GameConstants.WindowResult> m_CallBack;
	private List<PetSimpleBar> m_BarList;
	private bool m_isAlreadyClick;

	protected override void Awake ()
	{
		base.Awake ();
		SetText();
		m_BarList = new List<PetSimpleBar>();
	}

	private void SetText ()
	{
		m_TitleLabel.text			= StringTable.GetStringTable(StringTable.TableData.PET_SELL_CONFIRM_TITLE);
		m_ListNameLabel.text	= StringTable.GetStringTable(StringTable.TableData.PET_SELL_LIST_NAME);
		m_SellPriceNameLabel.text	= StringTable.GetStringTable(StringTable.TableData.PET_SELL_PRICE_NAME);
		m_MsgLabel.text				= StringTable.GetStringTable(StringTable.TableData.PET_SELL_CONFIRM_MSG);
		m_OKButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.PET_SELL_OK);
		m_CancelButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
	}

	/// <summary>
	/// Instantiates the prefab and runs Init, which needs the callback and list before the bars and
	/// focus are built.
	/// </summary>
	public static PetSellConfirmMenu Create (Action<GameConstants.WindowResult> callBack, List<PetData> sellList)
	{
		var sellConfirmMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PetWindow/PetSellConfirmMenu").GetComponent<PetSellConfirmMenu>();
		sellConfirmMenu.Init(callBack, sellList);
		return sellConfirmMenu;
	}

	public void Init (Action<GameConstants.WindowResult> callBack, List<PetData> list)
	{
		m_SellPetList = list;
		m_CallBack = callBack;
		// The total comes from PetChooseMenu.CalcSellPrice. For example, 12345 is shown as
		// "12,345G".
		int totalPrice = PetChooseMenu.CalcSellPrice(list);
		m_SellPriceValLabel.text = string.Format("{0:#,0}G", totalPrice);
		CreateBar();

		SetFocus();
	}

	private void CreateBar ()
	{
		// Fills each bar from the sell list by index, and keeps the created bars so
		// GetFocusObjList can add them.
		m_SellListPanel.CreateAndSetBar<PetSimpleBar>(
			(bar, idx)=>{
				bar.PetData = m_SellPetList[idx];
			},(list)=>{
				m_BarList = list;
			}, m_SellPetList.Count, PetSimpleBar.BAR_RES_PATH);
	}

	public override void OnChildClick (GameObject component)
	{
		if(m_isAlreadyClick){
			return;
		}
		m_isAlreadyClick = true;

		switch (component.name) {
		case "OKButton":
			ClickOKButton();
			break;
		case "CancelButton":
			ClickCancelButton();
			break;
		}
	}

	public override void OnBackKey ()
	{
		// The back key is ignored while a connecting dialog is shown.
		if (!ConnectingDialogBase.IsExist) { ClickCancelButton(); }
	}

	private void ClickOKButton ()
	{
		StartCoroutine(ClickOKTask());
	}
	private IEnumerator ClickOKTask ()
	{
		// Starts as SessionErr, so if the callback never sets it the generic error message is
		// shown.
		var result = ServerApiResult.SessionErr;
		var petUIDList = new List<long>();
		foreach (var pet in m_SellPetList) {
			petUIDList.Add(pet.pet_uid);
		}
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.PetSellStart((res, sum_price) => {
			result = res;
		}, petUIDList.ToArray());
		CommonUtilBase.DeleteConnectDialog();

		var title = StringTable.GetStringTable(StringTable.TableData.PET_SELL_RESULT_TITLE);
		var msg = StringTable.GetStringTable(StringTable.TableData.PET_SELL_RESULT_MSG);
		if (result == ServerApiResult.GAMEAPIRESULT_OK) {
			msg = StringTable.GetStringTable(StringTable.TableData.PET_SELL_RESULT_MSG);
		} else if (result == ServerApiResult.CoinErr) {
			title = StringTable.GetStringTable(StringTable.TableData.PET_SELL_ERROR_TITLE);
			msg = StringTable.GetStringTable(StringTable.TableData.PET_SELL_COIN_ERROR_MSG);
		} else {
			title = StringTable.GetStringTable(StringTable.TableData.PET_SELL_ERROR_TITLE);
			msg = StringTable.GetStringTable(StringTable.TableData.COMMON_ERROR_MSG);
		}

		// Back is reported after the result window closes, whatever the outcome. This panel is
		// only hidden, not destroyed.
		OkWindowExec.Create((res) => { m_CallBack(GameConstants.WindowResult.Back); }, title, msg);
		gameObject.SetActive(false);
		yield break;
	}

	private void ClickCancelButton ()
	{
		m_CallBack(GameConstants.WindowResult.CANCEL);
	}

	private void SetFocus ()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		var objList = new List<GameObject>();

		foreach (var bar in m_BarList) {
			objList.Add(bar.gameObject);
		}

		objList.Add(m_OKButtonLabel.transform.parent.gameObject);
		objList.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return objList;
	}

	// タッチ即時効果なので処理の後にマネージャーから解除
	protected override void LateUpdate()
	{
		base.LateUpdate();
		m_isAlreadyClick = false;
	}
}
