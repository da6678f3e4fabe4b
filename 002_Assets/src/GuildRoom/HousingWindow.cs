/*
 * Drives the housing panel of the guild room. It labels its buttons from the string table, wires
 * each button to a window switch, a close or a help action, and shows the stone and wood amounts
 * against their maximums. Awake attaches the window-switch components, and SetWindowFactory later
 * fills in their factory by looking them up on the same button objects, so it must run after
 * Awake. Start adds close, help and click-linking components, sets all texts and builds cursor
 * focus. Child clicks run the clicked object's button command, and the back key runs the close
 * button's command.
 */
using UnityEngine;

namespace GuildRoom
{
	public class HousingWindow : UiPanelControl
	{
		/// <summary>
		/// Stays null unless SetHelpBookElement finds an enabled invite entry for the guild room;
		/// while null, the help button does nothing.
		/// </summary>
		private HelpBookElement						m_helpBookElement		= null;

		[SerializeField] private UILabel			m_left_title_label			= null;
		[SerializeField] private UILabel			m_facility_button_label		= null;
		[SerializeField] private UILabel			m_housing_button_label		= null;
		[SerializeField] private UILabel			m_close_button_label		= null;
		[SerializeField] private UILabel			m_right_title_label			= null;
		[SerializeField] private UILabel			m_stone_label				= null;
		[SerializeField] private UILabel			m_wood_label				= null;
		[SerializeField] private UILabel			m_warehouse_button_label	= null;
		[SerializeField] private UILabel			m_create_button_label		= null;
		[SerializeField] private UILabel			m_sale_button_label			= null;
		[SerializeField] private UILabel			m_change_button_label		= null;
		[SerializeField] private GameObject			m_helpBookButton			= null;
		
		private UIFocusableComponent				m_focus						= null;
		/// <summary>
		/// Amounts and maximums are cached so that setting either side can redraw both numbers of a
		/// label; a value not yet set shows as 0.
		/// </summary>
		private int									m_stone_amount				= 0;
		private int									m_stone_max					= 0;
		private int									m_wood_amount				= 0;
		private int									m_wood_max					= 0;
		public static readonly string kResourcePath = "ui/GuildRoom/HousingWindow";

		protected override void Awake()
		{
			base.Awake();
			// Components go on each label's parent object, the same object that later gets a
			// factory, a panel link and focus.
			m_facility_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, WindowType.FACILITY);
			m_warehouse_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, WindowType.FURNITURE_LIST_FILTER_SORT);
			m_create_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, WindowType.FURNITURE);
			m_sale_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, WindowType.FURNITURE_SALE_LIST_FILTER_SORT);
			m_change_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, WindowType.YES_NO_LAYOUT_MAP);
		}

		public void SetWindowFactory(IWindowFactory factory)
		{
			// Looks up the components Awake added, so calling this before Awake would fail on a
			// null component.
			m_facility_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
			m_warehouse_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
			m_create_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
			m_sale_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
			m_change_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}

		public void SetHelpBookElement()
		{
			// Find returns a nullable struct; the help entry is looked up only when an invite
			// entry exists and is enabled.
			ContentInviteElement? contentInviteElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.GuildRoom);
			if(contentInviteElement != null)
			{
				if(contentInviteElement.Value.isEnable == true)
				{
					m_helpBookElement = GlobalResources.instance.helpBookData.find(contentInviteElement.Value.help_book_id);
				}
			}

			// Hides the help button when no entry was found; a later call does not clear an
			// element found earlier.
			if(m_helpBookElement == null)
			{
				m_helpBookButton.SetActive(false);
			}
		}
		
		private void Start()
		{
			// Closing destroys this panel's parent object, not just the panel itself.
			m_close_button_label.transform.parent.gameObject.AddComponent<CloseWindowComponent>().destroy_object = transform.parent.gameObject;
			m_helpBookButton.AddComponent<ActionCommandComponent>().action = OnClickHelpBook;
			// Links each button, the help button included, back to this panel, which handles child
			// clicks in OnChildClick.
			m_facility_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_housing_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_warehouse_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_create_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_sale_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_change_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;
			m_left_title_label.text				= StringTable.GetStringTable(StringTable.TableData.housing_main_title);
			m_facility_button_label.text		= StringTable.GetStringTable(StringTable.TableData.housing_facility_btn);
			m_housing_button_label.text			= StringTable.GetStringTable(StringTable.TableData.housing_housing_btn);
			m_close_button_label.text			= StringTable.GetStringTable(StringTable.TableData.closebtn);
			m_warehouse_button_label.text		= StringTable.GetStringTable(StringTable.TableData.housing_material_btn_warehouse);
			m_create_button_label.text			= StringTable.GetStringTable(StringTable.TableData.housing_material_btn_tool);
			m_sale_button_label.text			= StringTable.GetStringTable(StringTable.TableData.housing_material_btn_buy);
			m_change_button_label.text			= StringTable.GetStringTable(StringTable.TableData.housing_material_btn_gacha);
			// Runs after the buttons are set up; the help button is not part of the focus list.
			UpdateFocusObjects();
		}
		public void SetHousinglevel(int level)
		{
			// The level fills the placeholder of the table string, e.g. level 3 puts 3 into the
			// title.
			m_right_title_label.text			= string.Format(StringTable.GetStringTable(StringTable.TableData.housing_material_title),level);
		}
		public void SetStoneMax(int stone_max)
		{
			m_stone_max							= stone_max;
			// The cached amount goes in as the first argument and the new max as the second, e.g.
			// amount 40 and max 100 show both numbers in the table's layout.
			m_stone_label.text					= string.Format(StringTable.GetStringTable(StringTable.TableData.housing_material_stone_max),m_stone_amount,m_stone_max);
		}
		public void SetWoodMax(int wood_max)
		{
			m_wood_max							= wood_max;
			m_wood_label.text 					= string.Format(StringTable.GetStringTable(StringTable.TableData.housing_material_wood_max),m_wood_amount,m_wood_max);
		}
		public void SetMaterialAmount(int stone_amount,int wood_amount)
		{
			m_stone_amount						= stone_amount;
			m_wood_amount						= wood_amount;
			// Both labels are redrawn with the cached maximums, so a max set earlier is kept.
			m_stone_label.text					= string.Format(StringTable.GetStringTable(StringTable.TableData.housing_material_stone_max),m_stone_amount,m_stone_max);
			m_wood_label.text					= string.Format(StringTable.GetStringTable(StringTable.TableData.housing_material_wood_max),m_wood_amount,m_wood_max);
		}
		private void UpdateFocusObjects()
		{
			GameObject[] focus_objects = new GameObject[]
			{
				m_housing_button_label.transform.parent.gameObject
				, m_close_button_label.transform.parent.gameObject
				, m_warehouse_button_label.transform.parent.gameObject
				, m_create_button_label.transform.parent.gameObject
				, m_sale_button_label.transform.parent.gameObject
				, m_change_button_label.transform.parent.gameObject
				, m_facility_button_label.transform.parent.gameObject
			};
			// An earlier focus object is destroyed at once before a new one is made, so repeated
			// calls leave only one.
			if(m_focus != null)
			{
				DestroyImmediate(m_focus.gameObject);
			}
			m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects, UIFocusableComponent.OperationMode.Cursor, gameObject);
		}
		
		public override void OnChildClick(GameObject component)
		{
			// Clicks on objects without a button command are ignored.
			ButtonCommandComponent button_component = component.GetComponent<ButtonCommandComponent>();
			if(button_component != null)
			{
				button_component.Execute();
			}
		}
		
		public override void OnBackKey()
		{
			// Acts like pressing the close button and requires that object to carry a button
			// command.
			m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
		}

		private void OnClickHelpBook()
		{
			// The help button may still be active if SetHelpBookElement was never called, so a
			// missing entry is checked here too.
			if(m_helpBookElement == null)
			{
				return;
			}
			// 黒背景非表示
			gameObject.SetActive(false);

			// ヘルプ演出
			HelpContentExec execute = HelpContentExec.Create((bool res) =>
			{
				// 黒背景復元
				gameObject.SetActive(true);
			}, m_helpBookElement);
		}
	}
}
