/*
 * Runs the campaign application flow opened from an NPC. Create attaches the controller to a new
 * GameObject, and Start, a coroutine, loads the campaign list for the NPC's shop and the player's
 * registered address before building the main list window. Main window buttons start coroutines
 * that open, in turn, a confirmation dialog, a menu, an address registration window or a count
 * input window, each waited on until its object is destroyed. isExecuting blocks further main
 * window actions while such a flow runs. selectedData carries the chosen list entry into every
 * later step, and after an application the list is fetched again and redrawn.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class UnitCampaignControl : MonoBehaviour
{
	//-----------------------------------------
	// members (protected virtual)
	//-----------------------------------------
	protected virtual bool isExecuting { get; set; }
	
	protected virtual NPCElement npcElement { get; set; }

	protected virtual UnitCampaignControl.UnitCampaignBarData selectedData { get; set; }
	
	protected virtual string registAddress { get; set; }
	
	//-----------------------------------------
	// methods
	//-----------------------------------------
	public static UnitCampaignControl Create(NPCElement npcElement)
	{
		// Create only sets npcElement; Unity calls Start on a later frame, so npcElement is in
		// place before UpdateCampaignList reads its shopNo.
		UnitCampaignControl instance = new GameObject("UnitCampaignControl").AddComponent<UnitCampaignControl>();
		instance.npcElement = npcElement;
		return instance;
	}

    /// <summary>
    /// Both requests run one after the other under a single connect dialog: first the campaign
    /// list, then the registered address. That address later decides the menu text and seeds the
    /// registration window.
    /// </summary>
    protected virtual IEnumerator Start()
	{	
		// init data
		CommonUtilBase.CreateConnectDialog();
		UnitCampaignControl.UnitCampaignBarData[] barData = null;
		yield return UpdateCampaignList((UnitCampaignControl.UnitCampaignBarData[] res)=>{ barData = res; });
		yield return CommonApi.RegisteredAddressVirtualCurrencyRequest((RegisteredAddressVirtualCurrencyResponsePacket res)=>{ registAddress = res.Address; });
		CommonUtilBase.DeleteConnectDialog();
		
		// no data
		if(barData.Length <= 0)
		{
			// An empty list shows a notice and then removes the controller; OnDestroy then finds
			// no main window and returns early. Unity objects compare false once destroyed, so the
			// WaitWhile lasts until the dialog object is gone.
			OkWindowExec okWindow = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_TITLE), StringTable.GetStringTable(StringTable.TableData.COMMON_NODATA));
			yield return new WaitWhile(() => okWindow);
			
			Destroy(this.gameObject);
			yield break;
		}
		
		// init main window
		this.mainWindow = CreateMainWindow();
		// Each callback starts its coroutine on this component, so running flows stop when this
		// GameObject is destroyed.
		this.mainWindow.onClickClose = ()=>{ this.StartCoroutine(OnClickCloseButton()); };
		this.mainWindow.onClickApply = ()=>{ this.StartCoroutine(OnClickApplyButton()); };
		this.mainWindow.onClickUrl = ()=>{ this.StartCoroutine(OnClickDetailButton()); };
		this.mainWindow.onClickBar = (UnitCampaignControl.UnitCampaignBarData bar)=>{ OnClickBar(bar); };
		// SetElements also selects the first entry, so selectedData is set before any button can
		// be used here.
		this.SetElements(barData);
	}
	
	/// <summary>
	/// Any path that destroys the controller, such as the close button or the empty list, also
	/// removes the main window.
	/// </summary>
	protected virtual void OnDestroy()
	{
		this.DestroyMainWindow();
	}
	
	//----- UnitCampaign Window -----
	protected virtual UnitCampaignWindow mainWindow { get; set; }
	
	protected virtual UnitCampaignWindow CreateMainWindow()
	{
		return CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "ui/UnitCampaign/UnitCampaignWindow").GetComponent<UnitCampaignWindow>();
	}
	
	protected virtual void DestroyMainWindow()
	{
		// Returns early when Start ended before the window was built.
		if(!this.mainWindow) { return; }
		// Callbacks are cleared before the destroy so the window keeps no references back into
		// this controller.
		this.mainWindow.onClickClose = null;
		this.mainWindow.onClickApply = null;
		this.mainWindow.onClickUrl = null;
		this.mainWindow.onClickBar = null;
		Destroy(this.mainWindow.gameObject);
	}
	
	protected virtual void OnClickBar(UnitCampaignControl.UnitCampaignBarData barData)
	{
		// Selection is frozen while a flow runs, so selectedData cannot change under
		// CheckApplyTask or ApplyTask.
		if(this.isExecuting) { return; }
		
		this.selectedData = barData;
		this.mainWindow.SetDetailElement(barData); 
	}
	
	protected virtual IEnumerator OnClickCloseButton()
	{
		if(this.isExecuting) { yield break; }
		// The flag stays set because the object is being destroyed; it blocks other clicks until
		// the destroy takes effect at the end of the frame.
		this.isExecuting = true;		
		Destroy(this.gameObject);
	}	

	protected virtual IEnumerator OnClickApplyButton()
	{
		// The main window stays hidden for the whole confirmation, menu and application flow. It
		// is shown again only when CheckApplyTask ends, which happens when confirmation is
		// declined or the menu is closed.
		if(this.isExecuting || selectedData == null) { yield break; }
		this.mainWindow.gameObject.SetActive(false);
		this.isExecuting = true;
		yield return this.CheckApplyTask(this.selectedData);
		this.isExecuting = false;
		this.mainWindow.gameObject.SetActive(true);
	}

	protected virtual IEnumerator OnClickDetailButton()
	{
		// Opening the browser does not yield, so the flag is set and cleared within the same
		// frame.
		if(this.isExecuting || selectedData == null) { yield break; }
		this.isExecuting = true;
		this.OpenUrlTask(this.selectedData.element);
		this.isExecuting = false;
	}
	
	//----- UnitCampaign Menu -----
	protected virtual UnitCampaignMenu menuWindow { get; set; }
	
	protected virtual void DestroyMenuWindow()
	{
		if(!this.menuWindow) { return; }
		Destroy(this.menuWindow.gameObject);
	}
	
	/// <summary>
	/// The menu's argument is true when an address is already registered. This coroutine ends only
	/// when the menu object is destroyed, which OnClickMenuClose does through DestroyMenuWindow;
	/// the menu callbacks are not guarded by isExecuting.
	/// </summary>
	protected virtual IEnumerator MenuWindowTask()
	{
		// create
		this.menuWindow = UnitCampaignMenu.Create(!string.IsNullOrEmpty(this.registAddress));
		this.menuWindow.onClickRegistCode = ()=>{ this.StartCoroutine(OnClickMenuRegistCode()); };
		this.menuWindow.onClickApplyCode = ()=>{ this.StartCoroutine(OnClickMenuApplyCode()); };
		this.menuWindow.onClickCloseCode = OnClickMenuClose;
		
		// wait close
		yield return new WaitWhile(()=> menuWindow);
	}
		
	protected virtual IEnumerator OnClickMenuRegistCode()
	{
		// create regist window
		this.menuWindow.gameObject.SetActive(false);
		// Once the registration window is gone the menu text is refreshed, since registAddress may
		// have been set meanwhile.
		yield return this.StartCoroutine(this.RegistWindowTask());		
		this.menuWindow.SetText(!string.IsNullOrEmpty(this.registAddress));
		this.menuWindow.gameObject.SetActive(true);
	}
	
	protected virtual IEnumerator OnClickMenuApplyCode()
	{
		// create count input window
		this.menuWindow.gameObject.SetActive(false);
		// Uses the selectedData from before CheckApplyTask. The menu reappears after the
		// application, its result dialog and the list refresh, so several applications can be made
		// before closing.
		yield return this.StartCoroutine(this.ApplyTask(this.selectedData));
		this.menuWindow.gameObject.SetActive(true);
	}	
	
	protected virtual void OnClickMenuClose()
	{
		this.DestroyMenuWindow();
	}
	
	//----- Regist Input -----
	private UnitCampaignRegistCode registWindow { get; set; }
	
	protected virtual void DestroyRegistWindow()
	{
		if(!this.registWindow) { return; }
		this.registWindow.onClickRegist = null;
		this.registWindow.onClickCancel = null;
		Destroy(this.registWindow.gameObject);
	}
	
	/// <summary>
	/// The window is seeded with the current address, which may be null or empty. The coroutine
	/// ends when the window is destroyed by a successful registration or by cancel; a failed
	/// request leaves it open for another try.
	/// </summary>
	protected virtual IEnumerator RegistWindowTask()
	{
		// create
		this.registWindow = UnitCampaignRegistCode.Create(this.registAddress);
		this.registWindow.onClickRegist = (string res)=>{ this.StartCoroutine(OnClickRegist(res)); };
		this.registWindow.onClickCancel = ()=>{ this.StartCoroutine(OnClickRegistClose()); };
		yield return new WaitWhile(()=>registWindow);
	}
	
	protected virtual IEnumerator OnClickRegist(string address)
	{
		// When the entered address equals the stored one, nothing is sent and the window stays
		// open.
		if(this.registAddress != address)
		{
			CommonUtilBase.CreateConnectDialog();
			ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
			yield return CommonApi.AddressVirtualCurrencyRequest((AddressVirtualCurrencyResponsePacket res)=>{ result = res.Result; }, address);
			CommonUtilBase.DeleteConnectDialog();
			
			if(result != ServerApiResult.GAMEAPIRESULT_OK)
			{
				// The registration window is hidden under the error dialog and restored afterwards
				// so the address can be edited again.
				registWindow.gameObject.SetActive(false);
				OkWindowExec dialob = OkWindowExec.Create((bool res)=>{}, StringTable.GetStringTable(StringTable.TableData.COMMON_ERROR), StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_REGIST_FAILED));
				yield return new WaitWhile(()=>dialob);
				registWindow.gameObject.SetActive(true);
			}
			else
			{
				// The address is stored only on success, before the window is destroyed, so
				// OnClickMenuRegistCode then updates the menu text with it.
				registAddress = address;
				OkWindowExec dialob = OkWindowExec.Create((bool res)=>{}, StringTable.GetStringTable(StringTable.TableData.COMMON_SUCCESS), StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_REGIST_SUCCESS));
				yield return new WaitWhile(()=>dialob);
				this.DestroyRegistWindow();
			}
		}
	}
		
	protected virtual IEnumerator OnClickRegistClose()
	{
		DestroyRegistWindow();
		yield break;
	}
	
	//----- Utility -----
	
    public IEnumerator CountInputTask(Action<long, int> result, int itemNo, int itemAmount)
	{
		// dispItem starts with the campaign's item number, a count of zero and default fields. An
		// item missing from the inventory therefore still reaches the window, with zero count and
		// a unique number of 0.
		InventoryListResponsePacket.Bag dispItem = default(InventoryListResponsePacket.Bag);
		dispItem.itemNo = itemNo;
		dispItem.itemCount = 0;
		
		CommonUtilBase.CreateConnectDialog();
		InventoryListResponsePacket.Bag[] itemList = null;
		yield return CommonApi.GetInventoryItemListStart( (InventoryListResponsePacket obj)=>{itemList = obj.inBag;});
		CommonUtilBase.DeleteConnectDialog();
		
		// Takes the first bag entry whose itemNo matches; only its unique number and count are
		// copied.
		foreach(InventoryListResponsePacket.Bag b in itemList)
		{
            //見つかったら
			if(b.itemNo == itemNo)
			{
				dispItem.itemUniqueNo = b.itemUniqueNo;
				dispItem.itemCount = b.itemCount;
				break;
			}
		}
		
		UnitCampaignCountWindow window = UnitCampaignCountWindow.Create();
		window.gameObject.SetActive(false);
		window.SetElements(dispItem, itemAmount); //Countwindowに、必要アイテム情報（uniqueNo、所持アイテム）必要アイテム量（CampaignInfoのも）入れる
		window.gameObject.SetActive(true);
		
		int? inputCount = null;
		window.Result = (int res)=>{ inputCount = res; };
		// Waits until the count window calls Result; cancel and the back key send 0, which
		// ApplyTask treats as no application.
		yield return new WaitWhile(()=>!inputCount.HasValue);
		if(result != null)
		{
			// Passes the matched unique number with the chosen lot count; the window is destroyed
			// only after the callback has run.
			result(dispItem.itemUniqueNo, inputCount.Value);
		}
		
		Destroy(window.gameObject);
	}
	
    //キャンペーン一覧情報取得
	private IEnumerator FilterCampaign(Action<UnitCampaignControl.UnitCampaignBarData[]> result, List<VirtualCurrencyInfo> list)
	{
		// Keeps server order and drops any entry whose eventNo has no local campaign definition.
		List<UnitCampaignBarData> campaignList = new List<UnitCampaignBarData>();
		for(int i = 0; i < list.Count; ++i)
		{
			VirtualCurrencyInfo Info = list[i];

            //キャンペーンナンバーでキャンペーン情報を探し、キャンペーン情報にキャンペーン情報を格納
			UnitCampaignElement element =  GlobalResources.instance.unitCampaignData.Find(Info.eventNo);
			if(element != null) 
			{
				// An applyCount above zero marks the campaign as applied, and that same count is
				// shown as appliedUnitNum.
				bool isApplied = (Info.applyCount > 0) ? true : false;

                //申請済みだったら
				string playerName = null;
				if(isApplied)
				{
					// One profile request runs per applied entry, one after another, to fetch only
					// the applicant's name; unapplied entries keep a null name.
					yield return CommonApi.GetCharacterProfileStart((GetCharacterProfileRespons.CharacterProfileInfo profile) => { playerName = profile.character_name; }, Info.characterNo); //playerNameのみ取得
				}
				campaignList.Add(new UnitCampaignControl.UnitCampaignBarData(element, isApplied, Info.characterNo, playerName, Info.applyCount));
			}
		}
		result(campaignList.ToArray()); //キャンペーン一覧を返す
	}
	
	private void SetElements(UnitCampaignControl.UnitCampaignBarData[] datas)
	{
		this.mainWindow.SetElements(datas);
		// While isExecuting is set, as during an application, OnClickBar returns at once, so the
		// selection and detail stay as they were. An empty array passes null.
		OnClickBar((datas.Length > 0) ? datas[0] : null);
		this.mainWindow.SetFocus();
	}
	
	//キャンペーン一覧情報を取得し、キャンペーン要素に格納（element, isApplied, Info.characterNo, playerName, Info.applyCount）
	private IEnumerator UpdateCampaignList(Action<UnitCampaignControl.UnitCampaignBarData[]> result)
	{
		GetVirtualCurrencyListResponsePacket response = null;
		// The list is requested per shop, using the shopNo of the NPC given to Create.
		yield return CommonApi.VirtualCurrencyListGetSrart((GetVirtualCurrencyListResponsePacket dst)=>{response = dst;}, this.npcElement.shopNo);
		
		UnitCampaignControl.UnitCampaignBarData[] datas = null;
		yield return this.FilterCampaign((UnitCampaignControl.UnitCampaignBarData[] res)=>{datas = res;}, response.VirtualCurrencyInfoList);
		result(datas);
	}
	
	private void OpenUrlTask(UnitCampaignElement element)
	{
		CommonUtilBase.SpawnBrowser(element.url, false);
	}
	
	/// <summary>
	/// Only an unapplied campaign asks for confirmation, naming the campaign and the player's own
	/// character; an applied one goes straight to the menu. Declining leaves isOkay false and
	/// returns without opening the menu.
	/// </summary>
	private IEnumerator CheckApplyTask(UnitCampaignControl.UnitCampaignBarData data)
	{
		bool isOkay = false;
		if(!data.isApplied)
		{
			YesNoExec okCancel = YesNoExec.Create((bool res)=>{isOkay = res;}, StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_APPLY_CONFIRM), data.element.name, NetManager.inst.mainPlayer.playerName));
			// [FFFF00] and [-] are NGUI color markup; they show the apply label in yellow.
			okCancel.SetButtonText("[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_APPLY_BUTTON) + "[-]", StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL));
			yield return new WaitWhile(()=>okCancel);
		}
		else
		{
			isOkay = true;
		}
		
		if(!isOkay)
		{ 
			yield break;
		}
		yield return MenuWindowTask();
	}
	
    //申請ボタン
	private IEnumerator ApplyTask(UnitCampaignControl.UnitCampaignBarData data)
	{
		long itemUid = 0;
		int inputLotCnt = 0;
        //数量の入力ウィンドウ開く
		yield return CountInputTask((long uid, int num)=>{itemUid = uid; inputLotCnt = num;}, data.element.applyItemNo, data.element.itemAmount);
		// A cancelled or zero count stops here, with no request and no list refresh.
		if(inputLotCnt <= 0)
		{ 
			yield break;
		}
		
		CommonUtilBase.CreateConnectDialog();
		// Starting at ERROR means an unassigned result shows the generic failure message.
		ServerApiResult result = ServerApiResult.ERROR;
		yield return CommonApi.VirtualCurrencyApplySrart((ApplyVirtualCurrencyResponsePacket res)=>{result = res.Result;}, data.element.id, itemUid, inputLotCnt);
		CommonUtilBase.DeleteConnectDialog();
		
		string title = StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_TITLE);
		string message = null;
		// Each known server code maps to its own text. Most texts name the campaign, the success
		// text also shows the lot count, and two codes use fixed texts.
		switch(result)
		{
			case ServerApiResult.GAMEAPIRESULT_OK:
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_APPLY_SUCCESS), data.element.name, inputLotCnt);
				break;
			
			case ServerApiResult.ERROR_ITEM_POSSESION:
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_APPLY_ITEM_POSSESSION), data.element.name);
				break;
				
			case ServerApiResult.ERROR_EXPIRED:
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_APPLY_EXPIRED), data.element.name);
				break;
				
			case ServerApiResult.ERROR_RANGEOUT:
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_APPLY_RANGEOUT), data.element.name);
				break;
				
			case ServerApiResult.ERROR_LIMIT:
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_APPLY_LIMIT), data.element.name);
				break;
			
			case ServerApiResult.ERROR_ITEM_NOHAVE:
				message = StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_APPLY_ITEM_NOHAVE);
				break;
			
			case ServerApiResult.ERROR_NO_CONTINUE:
				message = StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_APPLY_NO_CONTINUE);
				break;
			
			default:
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_APPLY_FAILED), data.element.name);
				break;
		}
		
		OkWindowExec okWindow = OkWindowExec.Create(null, title, message);
		yield return new WaitWhile(()=>okWindow);
		
		// The list is fetched again after every outcome, success or failure, and redrawn so
		// applied state and counts are current.
		CommonUtilBase.CreateConnectDialog();
		UnitCampaignControl.UnitCampaignBarData[] datas = null;
		yield return this.UpdateCampaignList((UnitCampaignControl.UnitCampaignBarData[] res)=>{datas = res;});
		this.SetElements(datas);
		CommonUtilBase.DeleteConnectDialog();
	}
	
	//----- 申請の説明用文字の作成 -----
	public static string CreateDetailText(UnitCampaignControl.UnitCampaignBarData data)
	{
		// Builds the detail text from the campaign's description, note and period, adding the
		// applicant name and unit count only when the campaign is applied. The [FFFF00] and [-]
		// markers highlight those values in yellow.
		StringBuilder builder = new StringBuilder();
		
		builder.AppendLine(StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_DETAIL_DESCRIPTION));
		builder.AppendLine(data.element.description);
		builder.Append("[FFFF00]");
		builder.AppendLine(StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_DETAIL_NOTE));
		builder.AppendLine("[-]");
		
		builder.AppendLine(StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_DETAIL_PERIOD));
		builder.Append("[FFFF00]");
		builder.AppendFormat(data.element.period);
		builder.AppendLine("[-]").AppendLine();
		
        //すでに申請済みの申請ページだったら
		if(data.isApplied)
		{
			builder.AppendLine(StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_DETAIL_PLAYER));
			builder.Append("[FFFF00]");
			builder.AppendLine(data.appliedPlayerName);
			builder.AppendLine("[-]");
			
			builder.AppendLine(StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_DETAIL_UNIT_NUM));
			builder.Append("[FFFF00]");
			// appliedUnitNum holds the campaign's applyCount and is turned into text before it
			// fills the table's format string.
			builder.AppendFormat(StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_DETAIL_UNIT_FORMAT), data.appliedUnitNum.ToString());
			builder.AppendLine("[-]");
		}
		return builder.ToString();
	}
	
	/// <summary>
	/// One list row, pairing a local campaign definition with its server-side application state;
	/// the values are set only by the constructor.
	/// </summary>
	public class UnitCampaignBarData
	{
		public UnitCampaignBarData(UnitCampaignElement element, bool isApplied, int appliedPlayerNo, string appliedPlayerName, int appliedUnitNum)
		{
			this.element = element;
			this.isApplied = isApplied;
			this.appliedPlayerNo = appliedPlayerNo;
			this.appliedPlayerName = appliedPlayerName;
			this.appliedUnitNum = appliedUnitNum;
		}
		
		public UnitCampaignElement element { get; private set; }
		public bool isApplied { get; private set; }
		public int appliedPlayerNo { get; private set; }
		public string appliedPlayerName { get; private set; }
		public int appliedUnitNum { get; private set; }
	}
}
