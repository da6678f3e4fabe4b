/*
 * Lists equipment that can be chosen for evolution, showing one inventory source at a time, and
 * passes a tapped bar on to the detail window. SetItemList takes one metadata list per
 * ITEMLIST_TYPE, indexed by the enum value. The source button cycles selectInventoryType, and the
 * checkbox decides whether locked items are listed. BarCommand, installed on the bar manager in
 * Awake, records the tapped bar and asks the manager to open the detail window. Focus is rebuilt
 * whenever the shown list changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EquipEvolutionEquipSelectWindow : UiPanelControl
{
	public class BarCommand : IBarCommand
	{
		private EquipEvolutionEquipSelectBar.BarMetaData m_selected_bar;

		private UILabel m_button_label;

		private UISprite m_button_back;

		public UILabel button_label
		{
			set
			{
				m_button_label = value;
			}
		}

		public UISprite button_back
		{
			set
			{
				m_button_back = value;
			}
		}

		public EquipEvolutionEquipSelectBar.BarMetaData selected_bar => m_selected_bar;

		/// <summary>
		/// The cast expects every bar passed in to carry EquipEvolutionEquipSelectBar.BarMetaData.
		/// </summary>
		public void Execute(BarBase bar)
		{
			m_selected_bar = (EquipEvolutionEquipSelectBar.BarMetaData)bar.MetaData;
			// The button is only changed when both a label and a back sprite were assigned, and a
			// locked item disables it. The detail window opens either way.
			if (m_button_label != null && m_button_back != null)
			{
				if (m_selected_bar.item_info.locked)
				{
					m_button_label.transform.parent.GetComponent<UIButton>().isEnabled = false;
					m_button_label.color = new Color32(121, 121, 121, byte.MaxValue);
				}
				else
				{
					m_button_label.transform.parent.GetComponent<UIButton>().isEnabled = true;
					m_button_label.color = Color.white;
				}
			}
			CommonUtilBase.StartCoroutine(EquipEvolutionMenuManager.Inst.ChangeDetailWindow(m_selected_bar.item_info, m_selected_bar.is_InCase));
		}
	}

	[SerializeField]
	private UILabel m_title_label;

	[SerializeField]
	private UILabel m_checkbox_label;

	[SerializeField]
	private UILabel m_close_button_label;

	[SerializeField]
	private UILabel m_buttonLabel_BagOrGrage;

	[SerializeField]
	private UICheckbox m_checkbox_obj;

	[SerializeField]
	private Collider checkboxCollider;

	[SerializeField]
	private ScrollBarPanel m_scroll_panel;

	[SerializeField]
	private BarListManager m_bar_manager;

	[SerializeField]
	private BarPageControl m_bar_page_control;

	private EquipEvolutionMenuManager.ITEMLIST_TYPE selectInventoryType;

	private List<EquipEvolutionEquipSelectBar.BarMetaData>[] m_item_list;

	private BarCommand m_bar_command;

	private UIFocusableComponent m_focus;

	private bool isBag = true;

	/// <summary>
	/// Returns the last tapped bar, read through the command created in Awake.
	/// </summary>
	public EquipEvolutionEquipSelectBar.BarMetaData selected_item => m_bar_command.selected_bar;

	protected override void Awake()
	{
		base.Awake();
		m_title_label.text = StringTable.GetStringTable(StringTable.TableData.MES_BTN_EVO_ITEM);
		m_checkbox_label.text = StringTable.GetStringTable(StringTable.TableData.MES_INFO_HIDE_EQUIPED);
		m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.MES_BTN_CANCEL);
		m_buttonLabel_BagOrGrage.text = StringTable.GetStringTable(StringTable.TableData.CBE0252);
		// The close button calls the manager's Close, and the source button is given this panel as
		// its panelControll.
		m_close_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>().action = EquipEvolutionMenuManager.Inst.Close;
		m_buttonLabel_BagOrGrage.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_bar_manager.bar_command = (m_bar_command = new BarCommand());
	}

	/// <summary>
	/// The change callback is hooked in Start, after Awake installed the command, so later list
	/// changes rebuild focus.
	/// </summary>
	private void Start()
	{
		m_bar_manager.list_chagne_event = UpdateFocus;
		UpdateFocus();
	}

	/// <summary>
	/// If the current source is empty, the panel advances once to the next source. That source may
	/// also be empty, in which case a single blank bar is shown.
	/// </summary>
	public void SetItemList(List<EquipEvolutionEquipSelectBar.BarMetaData>[] meta_datas)
	{
		m_item_list = meta_datas;
		if (m_item_list[(int)selectInventoryType].Count > 0)
		{
			SetBarMetaDatas();
		}
		else
		{
			SwitchBagOrGrage();
		}
	}

	/// <summary>
	/// An empty source still gets one default metadata entry, so a placeholder bar appears instead
	/// of nothing. The scroll is then reset and focus rebuilt.
	/// </summary>
	private void SetBarMetaDatas()
	{
		if (m_item_list[(int)selectInventoryType].Count > 0)
		{
			m_bar_manager.meta_datas = m_item_list[(int)selectInventoryType].ToArray();
		}
		else
		{
			EquipEvolutionEquipSelectBar.BarMetaData x = new EquipEvolutionEquipSelectBar.BarMetaData();
			m_bar_manager.meta_datas = new EquipEvolutionEquipSelectBar.BarMetaData[1]
			{
				x
			};
		}
		m_scroll_panel.ScrollReset();
		UpdateFocus();
	}

	/// <summary>
	/// Works like SetBarMetaDatas but drops locked items first; if every item is locked, only the
	/// blank bar remains.
	/// </summary>
	public void SetBarMetaDatasRemoveLockItem()
	{
		List<EquipEvolutionEquipSelectBar.BarMetaData> list = new List<EquipEvolutionEquipSelectBar.BarMetaData>();
		int index = (int)selectInventoryType;
		for (int i = 0; i < m_item_list[index].Count; i++)
		{
			if (!m_item_list[index][i].item_info.locked)
			{
				list.Add(m_item_list[index][i]);
			}
		}
		if (list.Count > 0)
		{
			m_bar_manager.meta_datas = list.ToArray();
		}
		else
		{
			EquipEvolutionEquipSelectBar.BarMetaData x = new EquipEvolutionEquipSelectBar.BarMetaData();
			m_bar_manager.meta_datas = new EquipEvolutionEquipSelectBar.BarMetaData[1]
			{
				x
			};
		}
		m_scroll_panel.ScrollReset();
		UpdateFocus();
	}

	/// <summary>
	/// Advances to the next source and wraps to BAG on reaching MAX. The checkbox is enabled only
	/// for BAG and GARAGE, but its stored state still picks the filter for every source: unchecked
	/// lists only unlocked items.
	/// </summary>
	private void SwitchBagOrGrage()
	{
		selectInventoryType++;
		if ((int)selectInventoryType >= (int)EquipEvolutionMenuManager.ITEMLIST_TYPE.MAX)
		{
			selectInventoryType = EquipEvolutionMenuManager.ITEMLIST_TYPE.BAG;
		}
		SetCheckboxState(selectInventoryType == EquipEvolutionMenuManager.ITEMLIST_TYPE.BAG || selectInventoryType == EquipEvolutionMenuManager.ITEMLIST_TYPE.GARAGE);
		m_buttonLabel_BagOrGrage.text = GetInventryTypeText(ref selectInventoryType);
		if (!m_checkbox_obj.isChecked)
		{
			SetBarMetaDatasRemoveLockItem();
		}
		else
		{
			SetBarMetaDatas();
		}
	}

	private void SetCheckboxState(bool isEnable)
	{
		checkboxCollider.enabled = isEnable;
		m_checkbox_obj.checkSprite.enabled = isEnable;
		m_checkbox_label.color = ((!isEnable) ? Color.gray : Color.white);
	}

	/// <summary>
	/// Any type without a case gives an empty button label.
	/// </summary>
	private string GetInventryTypeText(ref EquipEvolutionMenuManager.ITEMLIST_TYPE selectType)
	{
		return selectType switch
		{
			EquipEvolutionMenuManager.ITEMLIST_TYPE.BAG => StringTable.GetStringTable(StringTable.TableData.CBE0252), 
			EquipEvolutionMenuManager.ITEMLIST_TYPE.GARAGE => StringTable.GetStringTable(StringTable.TableData.CBE0407), 
			EquipEvolutionMenuManager.ITEMLIST_TYPE.CRYSTALCASE => StringTable.GetStringTable(StringTable.TableData.CBE0270), 
			EquipEvolutionMenuManager.ITEMLIST_TYPE.ELEMENTCASE => StringTable.GetStringTable(StringTable.TableData.CBE0271), 
			_ => string.Empty, 
		};
	}

	/// <summary>
	/// A checkbox click reapplies the filter from its new state. Other clicks run the object's
	/// ButtonCommandComponent if it has one.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "KeyCheckbox":
			if (!m_checkbox_obj.isChecked)
			{
				SetBarMetaDatasRemoveLockItem();
			}
			else
			{
				SetBarMetaDatas();
			}
			break;
		case "BagButton":
			SwitchBagOrGrage();
			break;
		default:
		{
			ButtonCommandComponent component2 = component.GetComponent<ButtonCommandComponent>();
			if (component2 != null)
			{
				component2.Execute();
			}
			break;
		}
		}
	}

	/// <summary>
	/// Back is handled as a click on the close button.
	/// </summary>
	public override void OnBackKey()
	{
		OnChildClick(m_close_button_label.transform.parent.gameObject);
	}

	/// <summary>
	/// Destroys the previous focus object, then builds a new one from the source button, checkbox,
	/// current bars, page controls and close button, so focus matches the shown list.
	/// </summary>
	private void UpdateFocus()
	{
		if (m_focus != null)
		{
			UnityEngine.Object.Destroy(m_focus.gameObject);
		}
		List<GameObject> list = new List<GameObject>();
		list.Add(m_buttonLabel_BagOrGrage.transform.parent.gameObject);
		list.Add(m_checkbox_obj.gameObject);
		list.AddRange(m_bar_manager.GetFocusObjects());
		list.AddRange(m_bar_page_control.GetFocusObjList());
		list.Add(m_close_button_label.transform.parent.gameObject);
		m_focus = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}
}
