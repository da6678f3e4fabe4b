/*
 * Lists the equipment items that can take a type enhancement and lets the player pick one.
 * InitInfo rebuilds the scroll panel from EquipTypeEnhanceManager.inst.EquipItemList, adding one
 * ItemBarBase for each item with isTypeEnhanceEnable set, or a single name bar when none qualify,
 * and then sets cursor focus. Each item bar carries an EquipTypeEnhanceItemSelectBar that holds
 * its equipment part. Clicking such a bar passes that part to the callback given to Create and
 * moves the manager to type selection. The close button and the back key move the manager to Close
 * instead.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Attached to each item bar so that a click on it can be mapped back to the equipment part it
/// shows.
/// </summary>
public class EquipTypeEnhanceItemSelectBar : MonoBehaviour
{
	public EquipListResponsePacket.EquipParts EquipParts { get; set; }
}


public class EquipTypeEnhanceItemSelectMenu : UiPanelControl
{

	
	[SerializeField]
	private UILabel m_leftTitleLabel;
	[SerializeField]
	private UILabel m_rightTitleLabel;
	
	[SerializeField]
	private UILabel m_closeButtonLabel;
	
	
	
	[SerializeField]
	private ItemDescPanel m_itemDescPanel;
	
	[SerializeField]
	private ScrollBarPanel m_ScrollBarPanel;


	

	/// <summary>
	/// Callback given to Create. It receives the chosen part before the state change.
	/// </summary>
	Action<EquipListResponsePacket.EquipParts> m_Result;
	

	bool m_backEventSkip = false;

	/// <summary>
	/// Holds only real item bars. The placeholder name bar is never added, so in that case focus
	/// covers just the description panel and the close button.
	/// </summary>
	List<ItemBarBase> m_BarList = new List<ItemBarBase>();
	
	

	public static EquipTypeEnhanceItemSelectMenu Create(Action<EquipListResponsePacket.EquipParts> in_result)
	{
		GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/" + "EquipTypeEnhanceMenu/EquipTypeEnhanceItemSelectMenu");
		
		EquipTypeEnhanceItemSelectMenu menu = obj.GetComponent<EquipTypeEnhanceItemSelectMenu>();
		menu.m_Result = in_result;

		return menu;
	}
	
	
	
	
	

	protected override void Awake()
	{
		base.Awake();
		
		// 閉じるボタンに対してコントローラを用意
		m_closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		
		
		
		//------------------------------------------------------------------------------------------
		

		m_leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EquipTypeEnhanceUI_9);
		m_rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EquipTypeEnhanceUI_10);
		m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.StatusUI_Close);

	}



	
	public IEnumerator InitInfo()
	{
		m_backEventSkip = true;

		m_itemDescPanel.DescText = "\n" + StringTable.GetStringTable(StringTable.TableData.EquipTypeEnhanceUI_11) + "\n";
		
		// Old bars are destroyed and the list is cleared first, so calling InitInfo again does not
		// stack bars.
		m_ScrollBarPanel.AllBarDestroy();
		m_BarList.Clear();


		foreach ( EquipTypeEnhanceManager.EquipItemInfo equipItemInfo in EquipTypeEnhanceManager.inst.EquipItemList )
		{
			if (equipItemInfo.isTypeEnhanceEnable)
			{
				CreateBar(equipItemInfo);
			}
		}

		// When no item qualifies, a single text bar is shown in place of the list.
		if (m_BarList.Count <= 0)
		{
			CreateNullBar();
		}



		m_backEventSkip = false;
		
		SetFocus();
		
		yield break;
	}
	
	private void CreateBar(EquipTypeEnhanceManager.EquipItemInfo equipItemInfo)
	{
		// Requests one bar. The first delegate fills it, and the second receives the created bars
		// so they can be added to m_BarList.
		m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>( delegate(ItemBarBase bar, int idx)
		{
			bar.SetItem(equipItemInfo.Bag.Value);
			if(equipItemInfo.WeaponInfo != null)
			{
				bar.SetWeaponUniqueInfo(equipItemInfo.Bag.Value, equipItemInfo.WeaponInfo);
			}
			else if (equipItemInfo.ClothInfo != null)
			{
				bar.SetClothUniqueInfo(equipItemInfo.Bag.Value, equipItemInfo.ClothInfo);
			}

			EquipTypeEnhanceItemSelectBar effectBar = bar.gameObject.AddComponent<EquipTypeEnhanceItemSelectBar>();
			effectBar.EquipParts = equipItemInfo.EquipParts;

			// Prefixes the object name with the part's integer value. For example, part value 3
			// gives "3:" followed by the prefab's name; the null bar uses "0:" in the same way.
			bar.gameObject.name = ((int)(equipItemInfo.EquipParts)).ToString() + ":" + bar.gameObject.name;

		}, (List<ItemBarBase> list)=>
		{
			m_BarList.AddRange(list);

		}, 1, ItemBarBase.ResPath, this);
	}

	private void CreateNullBar()
	{
		m_ScrollBarPanel.CreateAndSetBar<NameBar>( delegate(NameBar bar, int idx)
		{
			bar.NameText = StringTable.GetStringTable(StringTable.TableData.EquipTypeEnhanceUI_7);

			bar.gameObject.name = "0:" + bar.gameObject.name;

		}, (List<NameBar> list)=>
		{

		}, 1, NameBar.ResPath, this);
	}
	



	
	void WindowClose()
	{
		EquipTypeEnhanceManager.inst.ChangeState(EquipTypeEnhanceManager.State.Close);
	}

	void ChangeEnhanceTypeSelectWindow(EquipListResponsePacket.EquipParts parts)
	{
		m_Result(parts);
		EquipTypeEnhanceManager.inst.ChangeState(EquipTypeEnhanceManager.State.EnhanceTypeSelect);
	}



	
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}
	
	IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			

			// 閉じるボタンが押されたら
			case "CloseButton":
				WindowClose();
				break;
		}


		// After the name switch, any clicked object that carries the selection tag counts as an
		// item choice. Objects without the tag, such as the close button, do nothing more here.
		EquipTypeEnhanceItemSelectBar effectBar = component.GetComponent<EquipTypeEnhanceItemSelectBar>();

		if (effectBar != null)
		{
			ChangeEnhanceTypeSelectWindow(effectBar.EquipParts);
		}
		
		yield break;
	}
	
	public override void OnBackKey()
	{
		if(m_backEventSkip)
		{
			return;
		}
		WindowClose();
	}
	


	


	public GameObject[] GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();
		

		foreach (ItemBarBase bar in m_BarList)
		{
			objList.Add(bar.gameObject);
		}
		

		// Focus order: every item bar, then the description panel's objects, then the close
		// button.
		objList.AddRange(m_itemDescPanel.GetFocusObjList());
		objList.Add(m_closeButtonLabel.transform.parent.gameObject);


		return objList.ToArray();
	}
	
	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		
	}

}
