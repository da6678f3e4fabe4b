/*
 * Shows one item's details while equipment is chosen for evolution. A decide button returns to the
 * main menu and a back button returns to the select window. setInfo disables the decide button for
 * locked items, fills the item bar, and then waits for ItemDescription.SetDescription to fill in
 * the name, icon and description text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EquipEvolutionItemDetailWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_DecideButtonLabel;

	[SerializeField]
	private UILabel m_BackButtonLable;

	[SerializeField]
	private DispItemBarBase m_DispItemBar;

	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;

	private ItemDescription.ItemDescInfo m_ItemDescInfo;

	private UIFocusableComponent focus;

	protected override void Awake()
	{
		base.Awake();
		m_DecideButtonLabel.transform.parent.gameObject.AddComponent<ActionCommandComponent>().action = EquipEvolutionMenuManager.Inst.ChangeMainMenu;
		m_BackButtonLable.transform.parent.gameObject.AddComponent<ActionCommandComponent>().action = EquipEvolutionMenuManager.Inst.ChangeSelectWindow;
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUI_BUTTON_949);
		m_DecideButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUI_BUTTON_248);
		m_BackButtonLable.text = StringTable.GetStringTable(StringTable.TableData.MES_BTN_CANCEL);
		SetFocus();
	}

	public IEnumerator setInfo(InventoryListResponsePacket.Bag item, bool isInCase)
	{
		// A locked item cannot be decided, so the decide button is disabled and its label drawn in
		// gray.
		if (item.locked)
		{
			m_DecideButtonLabel.transform.parent.GetComponent<UIButton>().isEnabled = false;
			m_DecideButtonLabel.color = new Color32(121, 121, 121, byte.MaxValue);
		}
		else
		{
			m_DecideButtonLabel.transform.parent.GetComponent<UIButton>().isEnabled = true;
			m_DecideButtonLabel.color = Color.white;
		}
		m_DispItemBar.SetItemInfo(item);
		// m_ItemDescInfo keeps the description most recently received.
		yield return CommonUtilBase.StartCoroutine(ItemDescription.SetDescription(item, 0, delegate(ItemDescription.ItemDescInfo arg1)
		{
			m_ItemDescInfo = arg1;
			m_ItemDescPanel.DescText = arg1.desc;
			m_DispItemBar.NameLabel.text = arg1.name;
			m_DispItemBar.ElementIconPath = arg1.attIconName;
			m_DispItemBar.CommonParts.SetDescription(arg1);
		}));
	}

	/// <summary>
	/// A click runs the clicked object's ButtonCommandComponent, if it has one.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		ButtonCommandComponent component2 = component.GetComponent<ButtonCommandComponent>();
		if (component2 != null)
		{
			component2.Execute();
		}
	}

	/// <summary>
	/// Back is handled as a click on the back button, which returns to the select window.
	/// </summary>
	public override void OnBackKey()
	{
		OnChildClick(m_BackButtonLable.transform.parent.gameObject);
	}

	private void SetFocus()
	{
		List<GameObject> focusObjList = GetFocusObjList();
		focus = UIFocusableComponent.CreateAndSetFocus(focusObjList.ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_DecideButtonLabel.transform.parent.gameObject);
		list.Add(m_BackButtonLable.transform.parent.gameObject);
		return list;
	}
}
