/*
 * Shows a window that spends unlocked stacks of a configured coin item to run a recycle on the
 * server. Init filters the given inventory down to those stacks and caps the count input at their
 * total. The OK button opens a Yes/No dialog; on Yes, the chosen count is split across the stacks
 * and sent by the Recycle coroutine. The server result selects either a success window, which
 * refreshes through InitTask, or an error window. Results reach the caller through WindowAction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvatarRecycleCoinWindow : UiPanelControl
{
	//--|Field|-----
	
	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] DispItemBarBase m_DispItemBar;
	[SerializeField] CountInput m_CountInput;
	[SerializeField] UILabel m_BackButtonLabel;
	[SerializeField] UILabel m_OKButtonLabel;
	[SerializeField] UISprite m_OKButtonSprite;
	[SerializeField] GameObject m_OKButtonObj;
	[SerializeField] UILabel m_MsgLabel1;
	[SerializeField] UILabel m_MsgLabel2;

	/// <summary>
	/// The whole inventory passed to Init; it is only read to pick out the coin stacks.
	/// </summary>
	List<InventoryListResponsePacket.Bag> m_ItemList;
	/// <summary>
	/// Unlocked stacks of the coin item, in inventory order; ClickOKButton consumes them in this
	/// same order.
	/// </summary>
	List<InventoryListResponsePacket.Bag> m_AvatarExchangeItemList;
	
	private UIFocusableComponent m_FocusCom;


	//--|Static|-------

	static System.Action<GameConstants.WindowResult> staticWindowAction;



	//--|Property|-------

	private GameObject dialog { get; set; }

	/// <summary>
	/// Receives UI_BACK, UI_OK or UI_RETRY; Awake sets a no-op so invoking it before a caller
	/// assigns one does nothing.
	/// </summary>
	public System.Action<GameConstants.WindowResult> WindowAction { get; set; }

	public static AvatarRecycleCoinWindow Create()
	{
		// Instantiates the window prefab under the UI root and returns its component; Init must
		// then be called with the inventory to set up the counts.
		return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/AvatarRecycle/AvatarRecycleCoinWindow" ).GetComponent<AvatarRecycleCoinWindow>();
	}
	
	
	
	//------------
	
	protected override void Awake()
	{
		base.Awake();

		m_ItemList = new List<InventoryListResponsePacket.Bag>();
		m_AvatarExchangeItemList = new List<InventoryListResponsePacket.Bag>();
		WindowAction = (res) => {};

		m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.RECYCLE_COIN_TITLE );
		m_BackButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.COMMON_BACK );
		m_OKButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.RECYCLE_COIN_OK );
		m_MsgLabel1.text = StringTable.GetStringTable( StringTable.TableData.RECYCLE_COIN_MSG1 );
		m_MsgLabel2.text = StringTable.GetStringTable( StringTable.TableData.RECYCLE_COIN_MSG2 );
	}

	void Start()
	{
		SetFocus();
	}

	public void Init(List<InventoryListResponsePacket.Bag> itemList)
	{
		m_ItemList = itemList;
		m_AvatarExchangeItemList = new List<InventoryListResponsePacket.Bag>();

		// Config entry holding the coin's item number; without it the window reports UI_BACK and
		// leaves the counts unset.
		ConstElement con = GlobalResources.instance.constData.Find( GameConstants.AVATARRECYCLE_USE_ITEMNO );
		if(con == null)
		{
			WindowAction( GameConstants.WindowResult.UI_BACK ); 
			return;
		}

		// Only value[0] is used; int.Parse throws on a non-numeric entry.
		int useItemNo = int.Parse(con.value[0]);
		int itemCount = 0;
		foreach(var tmp in m_ItemList)
		{
			// Locked stacks are skipped, so they are never offered for recycling. For example,
			// unlocked stacks of 3 and 5 give itemCount 8, which becomes MaxCnt.
			if(tmp.itemNo == useItemNo && !tmp.locked)
			{
				m_AvatarExchangeItemList.Add(tmp);
				itemCount += tmp.itemCount;
			}
		}

		m_CountInput.NowCnt = 1;
		m_CountInput.MinCnt = 1;
		m_CountInput.MaxCnt = itemCount;
		// With no usable coins MaxCnt is 0, below MinCnt 1, so the OK button is greyed out and its
		// collider disabled to block clicks.
		if(itemCount == 0)
		   {
			   OKButtonOff();
		   }

		// A synthetic bag carrying the total lets the item bar show one combined entry for all
		// usable stacks.
		InventoryListResponsePacket.Bag itemInfo = new InventoryListResponsePacket.Bag();
		itemInfo.itemCount = itemCount;
		itemInfo.itemNo = useItemNo;
		m_DispItemBar.SetItemInfo(itemInfo);
	}

	private void OKButtonOff()
	{
		m_OKButtonLabel.color = Color.gray;
		m_OKButtonSprite.color = Color.gray;
		m_OKButtonObj.GetComponent<Collider>().enabled = false;
	}

	public override void OnChildClick(GameObject component)
	{
		// Children are dispatched by GameObject name, so the prefab's button names must match
		// these cases.
		switch(component.name){
		case "OKButton":
			ClickOKButton();
			break;

		case "BackButton":
			WindowAction( GameConstants.WindowResult.UI_BACK );
			Destroy( gameObject );
			break;
		}
	}
	
	public override void OnBackKey() {
		// While the confirmation dialog object still exists, the back key is ignored so it cannot
		// close the window beneath the dialog.
		if(dialog) return;
		WindowAction( GameConstants.WindowResult.UI_BACK );
		Destroy( gameObject );
	}
	
	private void ClickOKButton()
	{
		//確認用ダイアログを作ります
		YesNoExec dialogScript = YesNoExec.Create (
			(res) => {
				if(res)
				{
					List<MinimumItemInfo> other_items = new List<MinimumItemInfo>();
					
					int count = m_CountInput.NowCnt;
					// Fills the requested count greedily from the stacks in list order. With
					// stacks of 3 and 5 and NowCnt 4, the first stack gives 3 (count drops to 1),
					// the second gives 1, and the loop stops.
					foreach (var value in m_AvatarExchangeItemList)
					{
						MinimumItemInfo hInfo = new MinimumItemInfo();
						hInfo.item_no = value.itemNo;
						hInfo.item_uid = value.itemUniqueNo;
						
						//残り使用量より取得した持ち分が多かったら終了
						if (count <= value.itemCount) {
							hInfo.item_amount = count;
							other_items.Add(hInfo);
							break;
						}
						//残り使用量を減らし、使用リストへ
						count  -= value.itemCount;
						hInfo.item_amount = value.itemCount;
						other_items.Add(hInfo);
					}
					//リサイクル実行
					StartCoroutine(Recycle(other_items.ToArray()));
				}
			},
			StringTable.GetStringTable( StringTable.TableData.RECYCLE_COIN_CONFIRM_TITLE ),							//確認しますか？
			string.Format(StringTable.GetStringTable( StringTable.TableData.RECYCLE_COIN_CONFIRM_MSG ), m_CountInput.NowCnt)//リサイクルを行いますか？\n使用：{0}枚
		);
		dialogScript.SetButtonText( StringTable.GetStringTable( StringTable.TableData.RECYCLE_COIN_OK ),
							StringTable.GetStringTable( StringTable.TableData.COMMON_CANCEL ) );
		dialog = dialogScript.gameObject;
	}

	private IEnumerator Recycle(MinimumItemInfo[] use_items)
	{
		int RecycleGainItemNo = 0;
		ConstElement conEle = GlobalResources.instance.constData.Find( GameConstants.RECYCLE_GAIN_ITEM_NO );
		// The gain item number stays 0 when the config entry is missing.
		if(conEle != null) RecycleGainItemNo = int.Parse(conEle.value[0]);

		// The connect dialog covers the request and is removed once the callback has filled
		// resPacket.
		CommonUtilBase.CreateConnectDialog();
		CreationResponsePacket resPacket = null;
		yield return CommonApi.RecycleStartByCoin( ( res )=>{ resPacket = res; }, 
		                                        RecycleGainItemNo, 
		                                        use_items
		                                        );
		CommonUtilBase.DeleteConnectDialog();

		switch(resPacket.result){
		//リサイクル成功
		case ServerApiResult.RECYCLE:
			ItemElement itemData = GlobalResources.instance.itemData.find(RecycleGainItemNo);
			CreateSuccessWindow window = CreateSuccessWindow.Create((res) => {
				// The coroutine runs on CreateWindowManager because this window is deactivated
				// below, and Unity cannot start coroutines on an inactive GameObject.
				CreateWindowManager.m_inst.StartCoroutine(InitTask());
			});
			window.OneMoreButtonLabeltext = StringTable.GetStringTable( StringTable.TableData.ONE_MORE_BUTTON );
			// Both branches show the garage message; when created_in_garage is set, a note
			// coloured red by the bracketed hex tag is appended.
			if(resPacket.created_in_garage)
			{
				window.LabelSet(StringTable.GetStringTable( StringTable.TableData.RECYCLE_SUCCESS_TITLE ),	//リサイクルに成功しました
				                StringTable.GetStringTable( StringTable.TableData.RECYCLE_SENT_TO_GARAGE ) +"\n\n" + 
				                "[FF0000]" + StringTable.GetStringTable( StringTable.TableData.RECYCLE_GARAGE_FULL_NOTE ),	//アバターは倉庫に送られました\n\n倉庫がいっぱいの場合は受け取れませんので倉庫整理後受け取る必要があります。倉庫から直接受け取ることも可能です。
				                itemData,
				                resPacket.amount);
				window.WindowReposition();
				window.CategoryButtonOff();
			}else{
				window.LabelSet(StringTable.GetStringTable( StringTable.TableData.RECYCLE_SUCCESS_TITLE ),	//リサイクルに成功しました
				                StringTable.GetStringTable( StringTable.TableData.RECYCLE_SENT_TO_GARAGE ),	//アバターは倉庫に送られました
				                itemData,
				                resPacket.amount);
				window.WindowReposition();
				window.CategoryButtonOff();
			}
			// Hidden rather than destroyed so the success callback can still start InitTask, which
			// reports through WindowAction and then destroys the window.
			this.gameObject.SetActive( false );
			break;
			
			//参照されているアイテムで消費されませんでした
		case ServerApiResult.NOT_ENABLE_CONSUME_ITEM:
			// The material could not be consumed: the window reports UI_OK and closes once the
			// user acknowledges.
			OkWindowExec.Create((res) => {
				WindowAction(GameConstants.WindowResult.UI_OK);
				Destroy(this.gameObject);
			}, StringTable.GetStringTable( StringTable.TableData.RECYCLE_FAILED_TITLE ), StringTable.GetStringTable( StringTable.TableData.RECYCLE_MATERIAL_NOT_FOUND ));		//リサイクルに失敗しました\nリサイクル素材が見つかりません。
			break;
			
		default:
			// Any other result shows a generic retry-later message and closes the same way.
			OkWindowExec.Create((res) => {
				WindowAction(GameConstants.WindowResult.UI_OK);
				Destroy(this.gameObject);
			}, StringTable.GetStringTable( StringTable.TableData.RECYCLE_FAILED_TITLE ), StringTable.GetStringTable( StringTable.TableData.RETRY_LATER ));		//リサイクルに失敗しました\nしばらく経ってから再度お試しください。
			break;
		}
	}
	
	private IEnumerator InitTask(){
		CommonUtilBase.CreateConnectDialog();
		// Waits for the manager's re-initialisation before telling the caller to retry.
		yield return CreateWindowManager.m_inst.StartCoroutine(CreateWindowManager.m_inst.InitExec());
		CommonUtilBase.DeleteConnectDialog();
		WindowAction( GameConstants.WindowResult.UI_RETRY );
		Destroy( gameObject );
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject );
		AddFocusEle();
	}
	
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> lstObj = new List<GameObject>();
		lstObj.AddRange( m_CountInput.GetFocusObjList() );
		lstObj.Add( m_OKButtonObj );
		lstObj.Add( m_BackButtonLabel.transform.parent.gameObject );
		return lstObj;
	}
	
	private void AddFocusEle()
	{
		// Default left/right movement is turned off so only the links below decide where the
		// cursor goes.
		m_FocusCom.disableDefaultLRMove = true;
		// Each link names a control followed by four neighbour targets. Back is referenced through
		// the label's parent, the same object placed in the focus list.
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( m_CountInput.InputObj				, m_BackButtonLabel.transform.parent.gameObject	, m_OKButtonObj						, m_CountInput.UpArrowObj	, m_CountInput.DownArrowObj ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( m_CountInput.UpArrowObj			, m_BackButtonLabel.transform.parent.gameObject	, m_OKButtonObj						, m_CountInput.DownArrowObj	, m_CountInput.InputObj ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( m_CountInput.DownArrowObj			, m_BackButtonLabel.transform.parent.gameObject	, m_OKButtonObj						, m_CountInput.InputObj		, m_CountInput.UpArrowObj ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( m_OKButtonObj						, m_CountInput.InputObj							, m_BackButtonLabel.transform.parent.gameObject	, m_BackButtonLabel.transform.parent.gameObject, m_BackButtonLabel.transform.parent.gameObject ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( m_BackButtonLabel.transform.parent.gameObject	, m_OKButtonObj									, m_CountInput.InputObj			, m_OKButtonObj				, m_OKButtonObj ) );
	}
}
