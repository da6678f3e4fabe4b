/*
 * Shows what a pet needs to evolve and sends the evolution request. Create instantiates the window
 * and calls Init, which stores the pet data and result callback and starts a coroutine that loads
 * the bag, garage and money, lists each required item in white or red, and enables the evolve
 * button only when the pet is at max level and no item is short. Clicks go through OnClickTask,
 * guarded by m_IsClick. On success a PetStatusWindow shows the evolved pet and this window hides
 * until OK is pressed; every path that closes the window reports a WindowResult through m_Result
 * before destroying itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PetEvolutionWindow : UiPanelControl
{
	[SerializeField]	UILabel							m_TitleLabel;
	[SerializeField]	UILabel							m_BackButtonLabel;
	[SerializeField]	UILabel							m_EvoPetTextLabel;		//進化先の表示
	[SerializeField]	UILabel							m_NeedItemTextLabel;	//必要素材の表示
	[SerializeField]	UILabel							m_CostTextLabel;		//必要金額テキストの表示　
	[SerializeField]	UILabel							m_CostLabel;			//必要金額の表示
	[SerializeField]	UILabel							m_MoneyTextLabel;		//残りの所持金額テキスト
	[SerializeField]	UILabel							m_MoneyLabel;			//残りの所持金額
	[SerializeField]	UILabel							m_ItemNumLabel;			//所持数
	[SerializeField]	GameObject						m_EvoButtonObj;
	[SerializeField]	UISprite						m_EvoButtonBack;
	[SerializeField]	PetBar							m_EvoPetBar;
	[SerializeField]	PetStatusWindow					m_StatusWindow;
	[SerializeField]	ItemDescPanel					m_NeedItemDescPanel;

	// データ
	PetData											m_SelectPetData;
	PetsElement										m_SelectPetEle;
	/// <summary>
	/// Filled by Init's inventory request and, with m_GarageItems, read by GetPossessionNum, so
	/// item counting must wait until both requests have returned.
	/// </summary>
	InventoryListResponsePacket.Bag[]				m_ItemBags;
	InventoryListResponsePacket.Bag[]				m_GarageItems;

	// 閉じた時のコールバック
	System.Action<GameConstants.WindowResult>		m_Result;

	UIFocusableComponent							m_FocusCom;

	readonly Color32 BUTTON_OFF_COLOR = new Color32(121, 121, 121, 255);
	
	// ------------------------------
	// Public
	// ------------------------------
	public static PetEvolutionWindow Create(System.Action<GameConstants.WindowResult> result, PetData data, PetsElement ele)
	{
		PetEvolutionWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/PetWindow/PetEvolutionWindow").GetComponent<PetEvolutionWindow>();
		window.Init(result, data, ele);
		return window;
	}

	// ------------------------------
	// Private
	// ------------------------------
	/// 初期化
	void Init(
		System.Action<GameConstants.WindowResult>	result, 
		PetData										data, 
		PetsElement									ele
	)
	{
		m_Result						= result;
		m_SelectPetData					= data;
		m_SelectPetEle					= ele;
		m_EvoPetBar.PetData				= data;
		// Cost is shown straight away from the static data; the coroutine below then fills the
		// server-dependent parts.
		m_CostLabel.text				= string.Format("{0}G", m_SelectPetEle.evo_cost);
		StartCoroutine(Init());
	}
	
	IEnumerator Init()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.GetInventoryItemListStart( (obj) =>
		{
			m_ItemBags			= obj.inBag;
		});

		yield return CommonApi.ListupGarageStart( (arg1, arg2) =>
		{
			m_GarageItems		= arg1;
		});

		yield return CommonApi.GetCharaStatusStart( (resPacket) =>
		{
			m_MoneyLabel.text	= string.Format("{0}G", resPacket.inHaveMoney);
		});
		
		bool isShortage			= false;

		// 消費アイテムの表示
		foreach (PetsElement.PetEvoItemInfo itemInfo in m_SelectPetEle.evo_items)
		{
			// Slots with a non-positive item number or count are unused and skipped.
			if (itemInfo.evo_item_no <= 0 || itemInfo.need_cnt <= 0)
			{
				continue;
			}

			// アイテム別の必要情報
			ItemElement ele			= GlobalResources.instance.itemData.find(itemInfo.evo_item_no);
			if (null == ele)
			{
				continue;
			}

			int possessionNum		= GetPossessionNum(ele.itemNo);

            // The label height is read before and after appending, and treated as a line count to
            // see how many lines the item name wrapped into.
            int fullLine = Mathf.FloorToInt(m_NeedItemDescPanel.Desc.relativeSize.y);
            // 必要素材
            if (possessionNum >= itemInfo.need_cnt)
			{
				// The NGUI colour tag marks items the player holds enough of in white and short
				// items in red.
				m_NeedItemDescPanel.Desc.text	+= "[FFFFFF]" + ele.jpName + " x " + itemInfo.need_cnt + "\n";
				m_ItemNumLabel.text				+= "[FFFFFF]" + GetPossessionNum(ele.itemNo) + "\n";
			}
			else
			{
				m_NeedItemDescPanel.Desc.text	+= "[FF0000]" + ele.jpName + " x " + itemInfo.need_cnt + "\n";
				m_ItemNumLabel.text				+= "[FF0000]" + GetPossessionNum(ele.itemNo) + "\n";
				isShortage						= true;
			}
            // Pads the count label so each count stays on the same row as its item: a name that
            // wraps to 3 lines gives inputNum 3, so 2 extra newlines are added beside the count's
            // own newline.
            int inputNum = Mathf.FloorToInt(m_NeedItemDescPanel.Desc.relativeSize.y) - fullLine;
            if (inputNum >= 2)
            {
                for (int i = 0; i < inputNum - 1; i++)
                {
                    m_ItemNumLabel.text += "\n";
                }
            }
		}
		
		// 他の不可項目
		if ( m_SelectPetData.st_lv < m_SelectPetEle.max_lv)
		{
			m_StatusWindow.TextLabel.text						= "[FF0000]" + StringTable.GetStringTable(StringTable.TableData.PET_EVOLUTION_LEVEL_SHORTAGE);
			// Disabling the collider stops clicks on the button, and the grey colour shows it as
			// unavailable.
			m_EvoButtonObj.GetComponent<Collider>().enabled		= false;
			m_EvoButtonBack.color								= BUTTON_OFF_COLOR;
			m_StatusWindow.OkButtonLabel.color					= BUTTON_OFF_COLOR;
		}
		// 素材不足不可
		else if( isShortage)
		{
			m_StatusWindow.TextLabel.text						= "[FF0000]" + StringTable.GetStringTable(StringTable.TableData.PET_EVOLUTION_ITEM_SHORTAGE);
			m_EvoButtonObj.GetComponent<Collider>().enabled		= false;
			m_EvoButtonBack.color								= BUTTON_OFF_COLOR;
			m_StatusWindow.OkButtonLabel.color					= BUTTON_OFF_COLOR;
		}
		// 進化可能
		else
		{
			m_StatusWindow.TextLabel.text	= StringTable.GetStringTable(StringTable.TableData.PET_EVOLUTION_ENABLE);
			m_EvoButtonObj.GetComponent<Collider>().enabled		= true;
			m_EvoButtonBack.color								= Color.white;
			m_StatusWindow.OkButtonLabel.color					= Color.white;
		}

		yield return m_StatusWindow.Init((action) => {}, m_SelectPetData, m_SelectPetEle);

		CommonUtilBase.DeleteConnectDialog();
	}

	protected override void Awake()
	{
		//-------------------



		for (int i = 0; i < transform.childCount; ++i)
		{
			AddRedirectComponentToChild(transform.GetChild(i).gameObject);
		}
		
		// Adds BackEvent to the base class's input event.
		inputEvent += () => BackEvent();
		
		//-------------------
		m_TitleLabel.text				= StringTable.GetStringTable(StringTable.TableData.PET_EVOLUTION_TITLE);
		m_BackButtonLabel.text			= StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);
		m_EvoPetTextLabel.text			= StringTable.GetStringTable(StringTable.TableData.PET_EVOLUTION_TARGET);
		m_NeedItemTextLabel.text		= StringTable.GetStringTable(StringTable.TableData.PET_EVOLUTION_NEED_ITEM);
		m_CostTextLabel.text			= StringTable.GetStringTable(StringTable.TableData.PET_EVOLUTION_COST);
		m_MoneyTextLabel.text			= StringTable.GetStringTable(StringTable.TableData.PET_EVOLUTION_MONEY);

		//-------------------
		m_StatusWindow.TitleLabel.text		= StringTable.GetStringTable(StringTable.TableData.PET_EVOLUTION_CONFIRM_TITLE);
		m_StatusWindow.OkButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.PET_EVOLUTION_BUTTON);

		m_IsClick						= false;

		SetFocus();
	}

	/// <summary>
	/// Totals unlocked stacks of the item in both bag and garage, e.g. 3 unlocked plus 2 locked in
	/// the bag and 4 in the garage gives 7.
	/// </summary>
	int GetPossessionNum(int item_no)
	{
		int possessionNum		= 0;


		foreach (InventoryListResponsePacket.Bag	bag in m_ItemBags)
		{
			if (bag.itemNo == item_no && !bag.locked)
			{
				possessionNum	+= bag.itemCount;
			}
		}

		foreach (InventoryListResponsePacket.Bag	bag in m_GarageItems)
		{
			if (bag.itemNo == item_no && !bag.locked)
			{
				possessionNum	+= bag.itemCount;
			}
		}

		return possessionNum;
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	bool m_IsClick;
	IEnumerator OnClickTask(GameObject component)
	{
		// Ignores clicks while an earlier click is still being handled.
		if (m_IsClick)
		{
			yield break;
		}
		m_IsClick = true;
		string	name	= component.name;

		//-------------------
		switch (name)
		{
			case "EvolutionButton":
				CommonUtilBase.CreateConnectDialog();
				yield return CommonApi.PetEvolveStart((ServerApiResult arg1) =>
				{
					// The connecting dialog is removed inside the callback, whatever the result.
					CommonUtilBase.DeleteConnectDialog();
					if (arg1 == ServerApiResult.PetEvolveSuccess)
					{
						PetStatusWindow state = null;
						state = PetStatusWindow.Create((action) =>
						{
							if (action == "OkButton")
							{
								// The taken-along pet is switched to the evolved form only if the
								// new pet element is known and the pet is currently taken along by
								// the player on the field.
								if (null != state.SelectPetEle && m_SelectPetData.taking_mode != PetData.TakingMode.None && m_SelectPetData.taking_character_no == PlayerController.inst.fieldPlayer.playerNo)
								{
									PlayerController.inst.TakePetNo = state.SelectPetEle.pet_no;
									CommonApi.PetChangeTakingStart((res) => {}, m_SelectPetData.pet_uid, true);
								}
								m_Result(GameConstants.WindowResult.OK);
								Destroy(state.gameObject);
								Destroy(gameObject);
							}
						});
						state.OkButtonLabel.text			= StringTable.GetStringTable(StringTable.TableData.COMMON_OK);
						state.TextLabel.text				= StringTable.GetStringTable(StringTable.TableData.PET_EVOLUTION_SUCCESS);
						// The result window is set up as a single centred OK button, with the
						// cancel and feed buttons hidden.
						state.OkButtonLabel.transform.parent.transform.SetLocalPosX(0);
						state.CancelButtonLabel.transform.parent.gameObject.SetActive(false);
						state.ToFeedButtonObj.SetActive(false);
						state.SetFocus();

						state.GetPetInfo(m_SelectPetData.pet_uid);


						// 進化エフェクト
						EffectManager.inst.StartEvolvedEffect();
						// This window only hides here; it is destroyed along with the result
						// window when OK is pressed.
						gameObject.SetActive(false);
					}
					else if (arg1 == ServerApiResult.InventoryFailMax)
					{
						OkWindowExec.Create(
							(res) => {}, 
							StringTable.GetStringTable(StringTable.TableData.COMMON_ERROR),
							StringTable.GetStringTable(StringTable.TableData.INVENTORY_FULL));
					}
					else
					{
						OkWindowExec.Create(
							(res) => {}, 
							StringTable.GetStringTable(StringTable.TableData.COMMON_ERROR),
							StringTable.GetStringTable(StringTable.TableData.COMMON_ERROR_MESSAGE));
					}
				},
				m_SelectPetData.pet_uid);
				m_IsClick = false;
				break;
				
			// m_IsClick is not reset here because the window is destroyed.
			case "BackButton":
				m_Result(GameConstants.WindowResult.Close);
				Destroy(gameObject);
				break;
			
			default:
				m_IsClick           = false;
				break;
		}
		yield break;
	}

	public override void OnBackKey()
	{
		// Back is ignored while an overlay panel is open, e.g. the success result or an error
		// window.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}

		m_Result(GameConstants.WindowResult.Close);
		Destroy(gameObject);
	}

	void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
				GetFocusObjList().ToArray(), 
				UIFocusableComponent.OperationMode.Cursor,
				gameObject);
		m_FocusCom.onCancelKeyAction = () =>
		{
			// Cancel moves the cursor to the back button instead of closing the window directly.
			m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// Cursor order: needed-item panel, back button, then the status window's controls.
	/// </summary>
	List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();
		focusObjList.AddRange(m_NeedItemDescPanel.GetFocusObjList());
		focusObjList.Add(m_BackButtonLabel.transform.parent.gameObject);
		focusObjList.AddRange(m_StatusWindow.GetFocusObjList());

		return focusObjList;
	}
}
