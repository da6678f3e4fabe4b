using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QuestUtilInfo;

/// <summary>
/// クエストターゲットアイテム選択画面
/// </summary>
public class QuestTargetItemSelectMenu : UiPanelControl
{
	/// <summary>
	/// Set in Awake to the most recently awakened menu, so other screens reach this one through the
	/// instance property.
	/// </summary>
	private static QuestTargetItemSelectMenu s_instance = null;
	public static QuestTargetItemSelectMenu instance{get{return s_instance;}}
	
	[SerializeField]
	private UILabel m_titleLabel;
	[SerializeField]
	private UILabel m_infoLabel;
	[SerializeField]
	private UILabel m_cancelButtonLabel;
	[SerializeField]
	private UIDraggablePanel m_targetItemBarPanel;
	[SerializeField]
	private UIGrid m_targetItemBarGrid;
	[SerializeField]
	private UIButton m_okButtonObj;
	[SerializeField]
	private UISlicedSprite m_okButtonSprite;
	[SerializeField]
	private UILabel m_okButtonLabel;
	
	/// <summary>
	/// True while WindowOFF has hidden the window. OnBackKey ignores the back key then, so loading,
	/// the list window or the server exchange cannot be interrupted by a close.
	/// </summary>
	private bool m_backEventSkip = false;
	
	/// <summary>
	/// Set only by WindowClose for a delivery quest, together with hiding the window. Callers poll
	/// isEnd and then read isDecide and FinishItemSelectUniqueID.
	/// </summary>
	private bool m_end;
	
	private List<QuestTargetItemSelectBar> m_targetItemSelectBarList;
	
	private GameObject m_barPrefab;
	
	/// <summary>
	/// Passed, together with this game object, to each bar's InfoUpdate. It names the private
	/// SelectExec method of this component.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";
	
	private QuestTargetItemListMenu m_listMenu;
	
	/// <summary>
	/// The bar most recently passed to SelectExec. The SelectUniqueID, SelectCount and
	/// SelectisGarage setters write into it, so a bar must have been selected before they are
	/// called.
	/// </summary>
	private QuestTargetItemSelectBar m_selectBar;
	
	/// <summary>
	/// One slot for each target item index 0 to 2, copied from the bar with the matching
	/// TargetIndex when OK is pressed. A slot with no bar keeps its earlier value, which starts as
	/// 0.
	/// </summary>
	private long[] m_finishItemSelect = new long[3];
	
	/// <summary>
	/// Becomes true only when OK is pressed on a delivery quest; cancel and back leave it false.
	/// </summary>
	private bool m_decide = false;
	
	private QuestElement m_questElement = null;
	
	private QuestAcceptInfo? m_acceptQuestInfo = null;
	
	private UIFocusableComponent m_FocusCom;
	
	private readonly UnityEngine.Color32 ON_BUTTON_COLOR = new UnityEngine.Color32(255,255,255,255);
	private readonly UnityEngine.Color32 OFF_BUTTON_COLOR = new UnityEngine.Color32(121,121,121,255);
	
	public bool isEnd{get{return m_end;}}
	public bool isDecide{get{return m_decide;}}
	public long[] FinishItemSelectUniqueID{get{return m_finishItemSelect;}}
	
	/// <summary>
	/// The list window is created as a separate UI object under the UI root in Awake, not as a
	/// child of this menu, so it has to be destroyed here along with the menu.
	/// </summary>
	private void OnDestroy()
	{
		Object.Destroy(m_listMenu.gameObject);
	}
	
	/// <summary>
	/// Loads the bar prefab, creates the companion list window and fills the fixed labels. The
	/// focus component is built here while the bar list is still empty, so at first it holds only
	/// the OK and cancel buttons and the list window parts.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		s_instance = this;
		
		m_targetItemSelectBarList = new List<QuestTargetItemSelectBar>();
		m_barPrefab = (GameObject)Resources.Load("ui/QuestWindow/QuestTargetItemSelectBar");
		
		GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,"ui/QuestWindow/QuestTargetItemListWindow");
		m_listMenu = obj.GetComponent<QuestTargetItemListMenu>();
		
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.STRTBL_QUEST+103); //必要アイテム提供
		m_infoLabel.text = StringTable.GetStringTable(StringTable.TableData.STRTBL_QUEST+104); //依頼達成に必要なアイテムを提供できます
		m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRTBL_QUEST+105);
		m_cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRTBL_QUEST+106);
		
		SetFocus();
	}
	
	/// <summary>
	/// Short form with no garage and no accept info. Garage items are then skipped and every
	/// collected count is 0.
	/// </summary>
	public void InitStart(QuestElement _questElement, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo)
	{
		StartCoroutine(InitInfo(_questElement, _bag, null, _eqinfo, null));
	}
	
	public void InitStart(QuestElement _questElement, InventoryListResponsePacket.Bag[] _bag, InventoryListResponsePacket.Bag[] _garage, EquipListResponsePacket _eqinfo, QuestAcceptInfo? _acceptQuestInfo)
	{
		StartCoroutine(InitInfo(_questElement, _bag, _garage, _eqinfo, _acceptQuestInfo));
	}
	
	/// <summary>
	/// Coroutine that builds one bar per target item still needing items, while the window is
	/// hidden behind the connect dialog. It then picks a default bar, updates the OK button and
	/// resets scrolling and focus.
	/// </summary>
	private IEnumerator InitInfo(QuestElement _questElement, InventoryListResponsePacket.Bag[] _bag, InventoryListResponsePacket.Bag[] _garage, EquipListResponsePacket _eqinfo, QuestAcceptInfo? _acceptQuestInfo)
	{
		QuestTargetInfo[] _target_item = new QuestTargetInfo[] {_questElement.targetItem1, _questElement.targetItem2, _questElement.targetItem3};
		// Amounts already collected for each of the three targets; all are 0 when no accept info
		// is given.
		int[] _target_collects = new int[] { _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.world_item1_total_col : 0, _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.world_item2_total_col : 0, _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.world_item3_total_col : 0};

		WindowOFF();
		
		CommonUtilBase.CreateConnectDialog();
		
		m_questElement = _questElement;
		m_acceptQuestInfo = _acceptQuestInfo;
		
		// Slot index 0 to 2 of the current target. It must advance on every path because CreateBar
		// passes it to the bar, and the OK handler matches bars to slots by TargetIndex.
		int _idx=0;
		foreach(QuestTargetInfo _quest_item in _target_item)
		{
			// Example: world_item1_total_col 5 with targetItem1.num 5 skips slot 0. A target whose
			// num is 0 is always skipped, because 0 >= 0.
			if(_target_collects[_idx] >= _quest_item.num)	//納品クエスト以外はスルー
			{
				++_idx;
				continue;
			}
			
			// A null result creates no bar for this target, so the bar list can hold fewer than
			// three entries.
			QuestUtilInfo.FinishItemMultiSlotInfo _finishItemInfo = QuestUtil.GetFinishItemMultiSlot(_quest_item, _bag, _garage, _eqinfo);

			//所持していたら
			if(_finishItemInfo != null)
			{	
				List<QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo> _itemsUniqueInfoList = new List<QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo>();

				//bag情報(アイテム固有情報込み)を作る
				foreach(InventoryListResponsePacket.Bag _bagItem in _finishItemInfo.BagItems)
				{
					// Yielding the nested coroutine resolves the items one at a time. Each item's
					// server requests finish before the next item starts, and the callback appends
					// in bag order.
					yield return CreateItemInfo(
									(ItemInfo _itemInfo, CommonUtilBase.WeaponUniqueInfos _weaponUniqueInfo, CommonUtilBase.ClothUniqueInfos _clothUniqueInfo, ItemDescription.ItemDescInfo _descInfo) => {
											_itemsUniqueInfoList.Add(new QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo(_finishItemInfo, _bagItem, _itemInfo, false, _weaponUniqueInfo, _clothUniqueInfo, _descInfo));
					},
					_bagItem,
					_finishItemInfo);
				}
				
				//garage情報(アイテム固有情報込み)を作る
				if(_garage != null)
				{
					// Garage entries are added after the bag entries and are flagged true as
					// coming from the garage.
					foreach(InventoryListResponsePacket.Bag _garageItem in _finishItemInfo.GarageItems)
					{
						yield return CreateItemInfo(
										(ItemInfo _itemInfo, CommonUtilBase.WeaponUniqueInfos _weaponUniqueInfo, CommonUtilBase.ClothUniqueInfos _clothUniqueInfo, ItemDescription.ItemDescInfo _descInfo) => {
												_itemsUniqueInfoList.Add(new QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo(_finishItemInfo, _garageItem, _itemInfo, true, _weaponUniqueInfo, _clothUniqueInfo, _descInfo));
						},
						_garageItem,
						_finishItemInfo);
					}
				}
				
				//それぞれのBagUniqueInfoを設定
				_finishItemInfo.BagUniqueInfoList = _itemsUniqueInfoList;

				// Called only after every bag and garage entry has its unique info, so the bar is
				// created with the complete list.
				CreateBar(_idx,_finishItemInfo,_quest_item,m_questElement);
			}

			++_idx;
		}
		
		CommonUtilBase.DeleteConnectDialog();
		
		WindowON();
		
		//デフォルト選択設定
		foreach(QuestTargetItemSelectBar selectbar in m_targetItemSelectBarList)
		{
			if(selectbar.SelectUniqueID == 0)
			{
				SelectExec(selectbar);
				break;
			}
		}
		
		ChangeOKButton();
		
		//バー表示位置を初期位置に設定
		m_targetItemBarPanel.ResetPosition();
		m_targetItemBarGrid.Reposition();
		
		//フォーカス設定
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}
	
	/// <summary>
	/// Builds an ItemInfo from one bag entry. For a weapon or armor it asks the server for the
	/// item's details and extracts its unique info and element type. It then loads the description
	/// and calls _dst once with all four results. Items that are neither weapon nor armor pass
	/// freshly created empty unique infos.
	/// </summary>
	private IEnumerator CreateItemInfo(System.Action<ItemInfo,CommonUtilBase.WeaponUniqueInfos,CommonUtilBase.ClothUniqueInfos,ItemDescription.ItemDescInfo> _dst, InventoryListResponsePacket.Bag _bagItem, QuestUtilInfo.FinishItemMultiSlotInfo _finishItemInfo)
	{
		ItemInfo _itemInfo = new ItemInfo(_bagItem.itemUniqueNo, _bagItem.itemNo, _bagItem.itemCount, _bagItem.locked);
		CommonUtilBase.WeaponUniqueInfos _weaponUniqueInfo = new CommonUtilBase.WeaponUniqueInfos();
		CommonUtilBase.ClothUniqueInfos _clothUniqueInfo = new CommonUtilBase.ClothUniqueInfos();
		ItemDescription.ItemDescInfo _descInfo = new ItemDescription.ItemDescInfo();
		
		if(_finishItemInfo != null)
		{
			_itemInfo.m_itemKind = _finishItemInfo.ItemKind;
			
			//武器なら要素抽出する
			if(_finishItemInfo.isWeapon)
			{
				yield return NetManager.inst.ExchangePacket<ItemInfoWeaponResponsePacket>((ItemInfoWeaponResponsePacket _response)=>{

					_itemInfo.weoinResPacket = _response;
					
					CommonUtil.GetWeaponUniqueInfo(_bagItem, _response,
					(CommonUtilBase.WeaponUniqueInfos _uniqueInfo) =>{
						_weaponUniqueInfo = _uniqueInfo;
						_itemInfo.m_elementType = _weaponUniqueInfo.elementType;
					},true);

				}, new ItemInfoRequestPacket(_bagItem.itemUniqueNo));
			}
			//防具なら要素抽出する
			else if(_finishItemInfo.isArmor)
			{
				yield return NetManager.inst.ExchangePacket<ItemInfoClothingResponsePacket>((ItemInfoClothingResponsePacket _response)=>{

					_itemInfo.clothResPacket = _response;
					
					CommonUtil.GetClothUniqueInfo(_bagItem, _response,
					(CommonUtilBase.ClothUniqueInfos _uniqueInfo) =>{
						_clothUniqueInfo = _uniqueInfo;
						_itemInfo.m_elementType = _clothUniqueInfo.elementType;
					},true);

				}, new ItemInfoRequestPacket(_bagItem.itemUniqueNo));
			}
		}
		
		// Runs for every item, whatever its kind.
		yield return ItemDescription.SetDescription(_bagItem, 0,
		(ItemDescription.ItemDescInfo _info) => {_descInfo = _info;});
		
		_dst(_itemInfo, _weaponUniqueInfo, _clothUniqueInfo, _descInfo);
	}
	
	/// <summary>
	/// Places a bar instance under the grid and adds drag contents so that dragging the bar scrolls
	/// the panel. Nothing is created if the prefab failed to load or no item info is given.
	/// </summary>
	private void CreateBar(int _idx, QuestUtilInfo.FinishItemMultiSlotInfo _finishItemInfo, QuestTargetInfo _targetItem, QuestElement _questElement)
	{
		if(m_barPrefab != null && _finishItemInfo != null)
		{
			GameObject obj = CommonApiBase.CreatePreUI(m_barPrefab, m_targetItemBarGrid.transform);
			if(obj != null)
			{
				UIDragPanelContents drag = obj.AddComponent<UIDragPanelContents>();
				drag.draggablePanel = m_targetItemBarPanel;
				
				QuestTargetItemSelectBar bar = obj.GetComponent<QuestTargetItemSelectBar>();
				bar.InfoUpdate(this.gameObject,SELECT_METHOD_NAME,_idx,_finishItemInfo,_targetItem,_questElement);
				
				m_targetItemSelectBarList.Add(bar);
			}
		}
	}
	
	public void SelectUniqueID(long _uniqueID)
	{
		m_selectBar.SelectUniqueID = _uniqueID;
	}
	
	public void SelectCount(int _count)
	{
		m_selectBar.SelectCount = _count;
	}
	
	public void SelectisGarage(bool _b)
	{
		m_selectBar.isGarage = _b;
	}
	
	/// <summary>
	/// Expected after the Select setters have written into m_selectBar. Shows both windows again,
	/// refreshes the bar, and reselects it so the list window is rebuilt for the new values. It
	/// then rechecks the OK button and focus.
	/// </summary>
	public void SelectUpdate()
	{
		WindowON();
		
		m_selectBar.SelectUpdate();
		SelectExec(m_selectBar);
		
		ChangeOKButton();
		
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}
	
	/// <summary>
	/// Hides this menu's children and the list window together; WindowON reverses both.
	/// </summary>
	public void WindowOFF()
	{
		m_backEventSkip = true;
		
		CommonUtilBase.SetChildActiveRecursively(this.gameObject,false);
		m_listMenu.WindowOFF();
	}
	
	public void WindowON()
	{
		m_backEventSkip = false;
		
		CommonUtilBase.SetChildActiveRecursively(this.gameObject,true);
		m_listMenu.WindowON();
	}
	
	/// <summary>
	/// A delivery quest needs every bar to have a positive ID; a world or event collection quest
	/// needs at least one. Example: bars with IDs 12 and 0 disable OK for delivery but enable it
	/// for a world quest. With no bars, delivery is enabled and the world case is disabled. Turning
	/// the collider off stops clicks from reaching the button.
	/// </summary>
	private void ChangeOKButton()
	{
		bool isSelectAll = true;
		if(!m_questElement.isWorldQuest && !m_questElement.isEventColQuest)
		{
			foreach(QuestTargetItemSelectBar bar in m_targetItemSelectBarList)
			{
				if(bar.SelectUniqueID <= 0)
				{
					isSelectAll = false;
				}
			}
		}
		else
		{
			//ワールドクエストを納品系の場合、1つでも選択されていれば次へ進める
			isSelectAll = false;
			foreach(QuestTargetItemSelectBar bar in m_targetItemSelectBarList)
			{
				if(bar.SelectUniqueID > 0)
				{
					isSelectAll = true;
				}
			}
		}
		
		if(isSelectAll)
		{
			m_okButtonObj.gameObject.GetComponent<Collider>().enabled = true;
			m_okButtonSprite.color = ON_BUTTON_COLOR;
			m_okButtonLabel.color = ON_BUTTON_COLOR;
		}
		else
		{
			m_okButtonObj.gameObject.GetComponent<Collider>().enabled = false;
			m_okButtonSprite.color = OFF_BUTTON_COLOR;
			m_okButtonLabel.color = OFF_BUTTON_COLOR;
		}
		
		m_okButtonObj.defaultColor = ON_BUTTON_COLOR;
	}
	
	/// <summary>
	/// World and event collection quests destroy this menu and reshow the detail and list menus.
	/// Delivery quests only mark the end and hide, leaving the caller to read the results.
	/// </summary>
	private void WindowClose()
	{
		if(m_questElement.isWorldQuest || m_questElement.isEventColQuest)
		{
			Destroy(this.gameObject);
			QuestDetailMenu.instance.WindowON();
			QuestListMenu.instance.WindowON();
		}
		else
		{
			m_end = true;
			WindowOFF();
		}
	}
	
	/// <summary>
	/// Used after a world item send, whether it succeeded or failed. It hides the quest detail,
	/// returns to the order category and list menus, and destroys this menu.
	/// </summary>
	private void WindowAllClose()
	{
		CommonUtilBase.SetChildActiveRecursively(QuestDetailMenu.instance.gameObject, false);
		
		QuestOrderCategoryMenu.instance.gameObject.SetActive(true);
		QuestListMenu.instance.gameObject.SetActive(true);
		
		QuestOrderCategoryMenu.instance.InitStartAfterFinish();
		QuestListMenu.instance.MoveOrderCategoryPos();
		
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Highlights only the given bar and rebuilds the list window for it. Focus is refreshed
	/// because the list window's focus parts change with it.
	/// </summary>
	private void SelectExec(QuestTargetItemSelectBar _selectBar)
	{
		m_selectBar = _selectBar;
		foreach(QuestTargetItemSelectBar bar in m_targetItemSelectBarList)
		{
			bar.SelectExec(_selectBar == bar);
		}
		
		m_listMenu.InitInfo(_selectBar, m_questElement, m_acceptQuestInfo);
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}
	
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}
	
	private IEnumerator OnClickTask(GameObject component)
	{
		// Dispatches on the clicked object's name; unknown names do nothing.
		switch(component.name)
		{
			case "OKButton":
				//お届けクエ
				if(!m_questElement.isWorldQuest && !m_questElement.isEventColQuest)
				{
					m_decide = true;
					for(int i=0; i < m_finishItemSelect.Length; ++i)
					{
						foreach(QuestTargetItemSelectBar bar in m_targetItemSelectBarList)
						{
							if(bar.TargetIndex == i)
							{
								m_finishItemSelect[i] = bar.SelectUniqueID;
							}
						}
					}
					WindowClose();
				}
				//ワールドクエ納品
				else
				{
					WindowOFF();

					CommonUtilBase.CreateConnectDialog();

					//送信用の情報を作成
					WorldItemSendInfo[] _sendInfo = new WorldItemSendInfo[3];
					
					for(int i=0; i < _sendInfo.Length; ++i)
					{
						_sendInfo[i] = new WorldItemSendInfo();
						foreach(QuestTargetItemSelectBar bar in m_targetItemSelectBarList)
						{
							if(bar.TargetIndex == i)
							{
								_sendInfo[i].uniqueID = bar.SelectUniqueID;
								_sendInfo[i].itemCount = bar.SelectCount;
								_sendInfo[i].isGarage = bar.isGarage;
							}
						}
					}
					
					ServerApiResult _result = ServerApiResult.GAMEAPIRESULT_OK;
					
					//ワールドクエストアイテム提供
					yield return CommonApi.QuestWorldItemSendStart(
						(QuestWorldItemSendResponse _response) => {_result = _response.result;},
						m_questElement.quest_id,
						_sendInfo
					);
				
					CommonUtilBase.DeleteConnectDialog();
				
					//成功なら
					if(_result == ServerApiResult.GAMEAPIRESULT_OK)
					{
						// Only entries with a positive unique ID are passed to the shortcut
						// update.
						List<long> _uniqueList = new List<long>();
				
						//ショートカット更新する工程
						foreach(WorldItemSendInfo info in _sendInfo)
						{
							if(info.uniqueID > 0)
							{
								_uniqueList.Add(info.uniqueID);
							}
						}
						if(_uniqueList.Count > 0)
						{
							yield return ShortCutManager.m_inst.ItemShortCutUpdate(_uniqueList.ToArray());
						}

				
						//完了画面を出す
						GameObject _obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,"ui/QuestWindow/QuestWorldItemSendFinishWindow");
						QuestWorldItemSendFinishMenu _cmp = _obj.GetComponent<QuestWorldItemSendFinishMenu>();
						_cmp.InitInfo(m_questElement,_sendInfo);
						
						//受注してるクエストなら情報の更新を行う
						if(SceneManager.questProgressManager.progressQuestId == m_questElement.quest_id)
						{
							//メニュー側で情報の再取得が必要
							InventoryListResponsePacket.Bag[] bags = null;
							yield return CommonApi.GetInventoryItemListStart(
									(InventoryListResponsePacket obj) => {bags = obj.inBag;});
							EquipListResponsePacket equip = null;
							yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(
									(EquipListResponsePacket obj) => {equip = obj;},
									new EquipListRequestPacket());
							int[] achieve = null;
							yield return CommonApi.AchieveGetClearListStart((int[] dst) => {achieve = dst;});
							SceneManager.questProgressManager.SetQuestData(m_questElement,m_acceptQuestInfo,bags,equip,achieve,false);
						}

						//完成画面が表示されている間はここで待つ
						while(_obj != null)
						{
							yield return null;	
						}
				
						WindowAllClose();
					}
					else
					{
				// Failure shows an error dialog; acknowledging it closes every quest window in the
				// same way as success.
				OkWindowExec.Create(
					(bool _ret) =>
					{
						WindowAllClose();
					},
					StringTable.GetStringTable(StringTable.TableData.STRTBL_FACILITY+42), //ネットワークエラー
					StringTable.GetStringTable(StringTable.TableData.STRTBL_QUEST+49)
				);

					}
				}
		
				break;
			
			case "CancelButton":
				WindowClose();
				break;
			
			default:
				break;
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Acts like the cancel button unless the window is currently hidden.
	/// </summary>
	public override void OnBackKey()
	{
		if(m_backEventSkip)
		{
			return;
		}
		
		WindowClose();
	}
	
	private void SetFocus()
	{
		// Called once from Awake; later changes to the bars go through m_FocusCom.SetParts.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),UIFocusableComponent.OperationMode.Cursor,this.gameObject);
	}
	
	private List<GameObject> GetFocusObjList()
	{
		// Order is the bars in creation order, then the OK and cancel buttons (the parents of
		// their labels), then the list window parts when that window exists.
		List<GameObject> objList = new List<GameObject>();
		foreach(QuestTargetItemSelectBar bar in m_targetItemSelectBarList)
		{
			objList.Add(bar.gameObject);
		}
		objList.Add(m_okButtonLabel.transform.parent.gameObject);
		objList.Add(m_cancelButtonLabel.transform.parent.gameObject);
		
		if(m_listMenu != null)
		{
			objList.AddRange(m_listMenu.GetFocusObjList());
		}
		
		return objList;
	}
}
