/*
 * Shows the confirmation step of equipment type enhancement: the chosen equipment item, the target
 * monster race type, and the material and money cost, all read from EquipTypeEnhanceManager.inst.
 * Awake sets the fixed label text, places one ItemBarBase under the create point and sets up
 * cursor focus. InitInfo must then run to fill in the values that depend on the selection. The OK
 * button runs ClickOK, which sends the enhancement request, refreshes the inventory and equip
 * lists on success and shows a result dialog. The close button and the back key both return the
 * manager to the type selection state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class EquipTypeEnhanceConfirmMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_leftTitleLabel;
	[SerializeField]
	private UILabel m_rightTitleLabel;

	[SerializeField]
	private UILabel m_selectTypeDescLabel;
	[SerializeField]
	private UILabel m_selectTypeLabel;
	[SerializeField]
	private UILabel m_selectTypeTitleLabel;

	[SerializeField]
	private UILabel m_costMatetialLabel;
	[SerializeField]
	private UILabel m_costMatetialTitleLabel;

	[SerializeField]
	private UILabel m_costMoneyLabel;
	[SerializeField]
	private UILabel m_costMoneyTitleLabel;
	
	[SerializeField]
	private UILabel m_okButtonLabel;


    [SerializeField]
    private UILabel m_closeButtonLabel;

	[SerializeField]
	private MatDispPanel m_matDispPanel;

	[SerializeField]
	private GameObject m_itemBarBaseCreatePoint;



	/// <summary>
	/// True while InitInfo or ClickOK is in progress, and OnBackKey ignores the key during that
	/// time. ClickOK clears it only in the result dialog's callback.
	/// </summary>
	bool m_backEventSkip = false;
	
	ItemBarBase m_itemBarBaseObject;

	/// <summary>
	/// Instantiates the confirm menu prefab under the UI root and returns its
	/// EquipTypeEnhanceConfirmMenu component.
	/// </summary>
	public static EquipTypeEnhanceConfirmMenu Create()
	{
		GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/" + "EquipTypeEnhanceMenu/EquipTypeEnhanceConfirmMenu");
		
		return obj.GetComponent<EquipTypeEnhanceConfirmMenu>();
	}






	protected override void Awake()
	{
		base.Awake();
		
		// 閉じるボタンに対してコントローラを用意
        this.m_closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		// The close and OK buttons are the labels' parent objects, and the added
		// UiComponentControl routes their clicks to OnChildClick.
		this.m_okButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        //------------------------------------------------------------------------------------------


		m_leftTitleLabel.text		= StringTable.GetStringTable(StringTable.TableData.SubmissionUI_5);
		m_rightTitleLabel.text		= StringTable.GetStringTable(StringTable.TableData.EquipTypeEnhanceUI_15);

		m_selectTypeDescLabel.text	= StringTable.GetStringTable(StringTable.TableData.EquipTypeEnhanceUI_16);
		m_selectTypeTitleLabel.text	= StringTable.GetStringTable(StringTable.TableData.EquipTypeEnhanceUI_17);

		m_costMatetialLabel.text	= StringTable.GetStringTable(StringTable.TableData.StatusUI_ConflictItemList);
		m_costMatetialTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.StatusUI_ConflictItem);

		m_costMoneyTitleLabel.text	= StringTable.GetStringTable(StringTable.TableData.StatusUI_ConflictPrice);

		m_okButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.EquipTypeEnhanceUI_18);
		m_closeButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.StatusUI_Return);

		// Only one item bar is created. InitInfo overwrites its contents for each selection
		// instead of making a new one.
		m_itemBarBaseObject = ItemBarBase.Create();
		m_itemBarBaseObject.transform.parent = m_itemBarBaseCreatePoint.transform;
		m_itemBarBaseObject.transform.localPosition = Vector3.zero;
		m_itemBarBaseObject.transform.localScale = new Vector3(1f,1f,1f);

		SetFocus();
	}


	
	public IEnumerator InitInfo()
	{
		m_backEventSkip = true;
		

		ItemTypeEnhanceElement typeEle = EquipTypeEnhanceManager.inst.SelectTypeEnhanceEle;

		// The enhance element's type is cast to a byte to look up the monster race, and that
		// race's name is shown as the selected type.
		MonsterRaceElement raceEle = GlobalResources.instance.monsterRaceData.find((byte)typeEle.type);
		m_selectTypeLabel.text = raceEle.name;


		EquipTypeEnhanceManager.EquipItemInfo equipInfo = EquipTypeEnhanceManager.inst.SelectEquipItem;
		// Bag.Value requires the selected item's Bag to hold a value. Weapon info is applied when
		// present; otherwise cloth info is applied, and neither is applied when both are null.
		m_itemBarBaseObject.SetItem(equipInfo.Bag.Value );
		if (equipInfo.WeaponInfo != null)
		{
			m_itemBarBaseObject.SetWeaponUniqueInfo(equipInfo.Bag.Value, equipInfo.WeaponInfo);
		}
		else if (equipInfo.ClothInfo != null)
		{
			m_itemBarBaseObject.SetClothUniqueInfo(equipInfo.Bag.Value, equipInfo.ClothInfo);
		}

		string descText = string.Empty;
		string countText = string.Empty;
		// The manager fills descText and countText through ref. Both start empty, so the panel
		// shows empty text if the manager leaves them unchanged.
		bool ret = EquipTypeEnhanceManager.inst.GetCostItemString(typeEle, ref descText, ref countText);

		m_matDispPanel.CountLabel.text = countText;
		m_matDispPanel.DescText = descText;


		m_costMoneyLabel.text = EquipTypeEnhanceManager.inst.GetCostMoneyString();


		

		m_backEventSkip = false;
		yield break;
	}

	


	IEnumerator ClickOK()
	{
		m_backEventSkip = true;
		
		// Hides every child and shows the connecting dialog while the request runs. The children
		// are shown again only inside the result dialog's callback.
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);
		CommonUtilBase.CreateConnectDialog();
		

		EquipTypeEnhanceManager.EquipItemInfo equipInfo = EquipTypeEnhanceManager.inst.SelectEquipItem;
		ItemTypeEnhanceElement selectTypetEle = EquipTypeEnhanceManager.inst.SelectTypeEnhanceEle;

		// Stays Unknown unless the callback assigns it, and any value other than GAMEAPIRESULT_OK
		// takes the failure path.
		ServerApiResult result = ServerApiResult.Unknown;


		// Yielding waits for the request, which carries the item's unique number and the chosen
		// enhance element id, before the connect dialog is removed.
		yield return CommonApi.ItemTypeEnhances((ServerApiResult arg1)=>
		{
			result = arg1;
		},
		equipInfo.Bag.Value.itemUniqueNo,
		selectTypetEle.id
		);
		
		CommonUtilBase.DeleteConnectDialog();

		string _title = StringTable.GetStringTable(StringTable.TableData.EquipTypeEnhanceUI_9);
		string _msg = string.Empty;

		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			ItemElement equip_item	= GlobalResources.instance.itemData.find(equipInfo.Bag.Value.itemNo);


			// The success message is formatted with the item's name and the selected type label
			// text.
			_msg = string.Format(StringTable.GetStringTable(StringTable.TableData.EquipTypeEnhanceUI_19), equip_item.jpName, m_selectTypeLabel.text);


			// The inventory list and the equip list are fetched one after the other. Both are then
			// passed together to the shortcut manager and to the quest target update.
			InventoryListResponsePacket.Bag[] bags = null;
			yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) =>
			{
				bags = obj.inBag;
			});


			EquipListResponsePacket equip = null;
			yield return CommonUtil.GetEquipList((EquipListResponsePacket list)=>
			{
				equip = list;
			});




			ShortCutManager.m_inst.AllItemUpdate(bags,equip);


			// The quest target update runs as a separate coroutine, so the result dialog does not
			// wait for it to finish.
			CommonUtilBase.StartCoroutine(SceneManager.questProgressManager.UpdateTargetInfo(equip, bags));
		}
		else
		{
			_msg = StringTable.SystemUI1;
		}




		// In both cases the callback reactivates the children and re-enables the back key. On
		// success it then deactivates this menu and switches the manager to ReInit; on failure the
		// menu stays open.
		OkWindowExec.Create((bool _ret) =>
		{
			m_backEventSkip = false;
			if (result == ServerApiResult.GAMEAPIRESULT_OK) // リクエスト成功時画面を閉じる
			{
				CommonUtilBase.SetChildActiveRecursively(gameObject, true);
				gameObject.SetActive(false);
				ChangeReInitEquipItemSelectWindow();
			}
			else
			{
				CommonUtilBase.SetChildActiveRecursively(gameObject, true);
			}
			
		},_title, _msg);
	}


	/// <summary>
	/// Shared by the close button and the back key; it moves the manager back to type selection.
	/// </summary>
	void ClickCancel()
	{
		EquipTypeEnhanceManager.inst.ChangeState(EquipTypeEnhanceManager.State.EnhanceTypeSelect);
	}

	void ChangeReInitEquipItemSelectWindow()
	{
		EquipTypeEnhanceManager.inst.ChangeState(EquipTypeEnhanceManager.State.ReInit);
	}







	public override void OnChildClick(GameObject component)
	{
		// OnClickTask finishes at once. The OK button starts ClickOK as a separate coroutine on
		// this component.
		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{

			// 閉じるボタンが押されたら
			case "CloseButton":
				ClickCancel();
				break;

			case "OKButton":
				StartCoroutine(ClickOK());
				break;
		}
		yield break;
	}

	
    public override void OnBackKey()
	{
		if(m_backEventSkip)
		{
			return;
		}
        ClickCancel();
	}


	/// <summary>
	/// Focus order: the material panel's objects, then the close button, then the OK button.
	/// </summary>
	public GameObject[] GetFocusObjList() {
        List<GameObject> objList = new List<GameObject>();
		objList.AddRange(m_matDispPanel.GetFocusObjList());
        objList.Add(m_closeButtonLabel.transform.parent.gameObject);
		objList.Add(m_okButtonLabel.transform.parent.gameObject);
        return objList.ToArray();
    }
    
    private void SetFocus() {
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }
}
