/*
 * Lists the player's facility rental frames beside a GP display and navigation buttons. Start sets
 * the labels, button handlers and bar click handler. CreateBar builds one bar per rental info and
 * attaches a command carrying the managers and factory, which a bar click then runs through
 * BarClickFunc. Start and CreateBar both end by rebuilding the focus list, so new bars become
 * focusable. The help book button is hidden when SetHelpBookElement finds no element, and opening
 * help hides this window until the help content calls back.
 */
using System.Collections.Generic;
using UnityEngine;
using GuildRoom;

namespace GuildRoom
{
	public class FacilityWindow : UiPanelControl
	{
		public static readonly string kResourcePath = "ui/GuildRoom/FacilityWindow";

		[SerializeField] UILabel m_left_title_label;
		
		[SerializeField] UILabel m_facility_button_label;
		
		[SerializeField] UILabel m_housing_button_label;
		
		[SerializeField] UILabel m_close_button_label;
		
		[SerializeField] UILabel m_right_title_label;
		
		[SerializeField] UILabel m_gp_label;
		
		[SerializeField] UILabel m_gp_value_label;
		
		[SerializeField] ScrollBarPanel_lambda m_scroll_bar_panel;

		[SerializeField] GameObject m_helpBookButton;

		HelpBookElement m_helpBookElement;

		UIFocusableComponent m_focus;


		/// <summary>
		/// 初期化直後に呼び出される処理。
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			// The housing button switches to the housing window; SetWindowFactory gives it the
			// factory later and must run after Awake.
			m_housing_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, WindowType.HOUSING);
		}
		
		/// <summary>
		/// ウィンドウを生成するファクトリを設定する。
		/// </summary>
		/// <param name="factory">ウィンドウ生成ファクトリ。</param>
		public void SetWindowFactory(IWindowFactory factory)
		{
			m_housing_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}

		public void SetHelpBookElement()
		{
			var contentInvite = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.GuildRoom);
			// The element is looked up only when an invite entry exists and is enabled; otherwise
			// it stays null and the button is hidden.
			if(contentInvite.HasValue && contentInvite.Value.isEnable)
			{
				m_helpBookElement = GlobalResources.instance.helpBookData.find(contentInvite.Value.help_book_id);
			}
			
			if (m_helpBookElement == null)
			{
				m_helpBookButton.SetActive(false);
			}
		}

		void Start()
		{
			// Closing destroys the window's parent object, not just this panel.
			m_close_button_label.transform.parent.gameObject.AddComponent<CloseWindowComponent>().destroy_object = transform.parent.gameObject;

			m_helpBookButton.AddComponent<ActionCommandComponent>().action = OnClickHelpBook;
			m_facility_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_housing_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;

			m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData.SFGR_FACILITY_WINDOW_LEFT_TITLE);
			m_facility_button_label.text = StringTable.GetStringTable(StringTable.TableData.SFGR_FACILITY_WINDOW_FACILITY_BUTTON_LABEL);
			m_housing_button_label.text = StringTable.GetStringTable(StringTable.TableData.SFGR_FACILITY_WINDOW_HOUSING_BUTTON_LABEL);
			m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.SFGR_CLOSEBUTTON_BACK);
			m_right_title_label.text = StringTable.GetStringTable(StringTable.TableData.SFGR_FACILITY_WINDOW_FACILITY_BUTTON_LABEL);
			
			m_gp_label.text = StringTable.GetStringTable(StringTable.TableData.SFGR_FACILITY_WINDOW_GP_LABEL);

			// バーのボタン押下処理
			m_scroll_bar_panel.BarClickFunc = (bar) =>
			{
				// Bars built by CreateBar carry a FacilityRentalFrameBarCommand, found here
				// through its ButtonCommandComponent base; a bar without a command does nothing.
				var command = bar.GetComponent<ButtonCommandComponent>();
				
				if (command != null)
				{
					command.Execute();
				}
			};
			
			UpdateFocusObjects();
		}
		
		public void CreateBar(FacilityRentalInfo[] rental_infos, ISelectFacilityManager select_facility_manager, IRentalManager rental_manager, IWindowFactory factory)
		{
			// The panel is asked for rental_infos.Length bars. For each index it passes,
			// rental_infos[index] becomes the bar's meta data, which the attached command reads on
			// click. The list callback does nothing.
			m_scroll_bar_panel.CreateAndSetBar<FacilityRentalFrameBar>(
				(bar, index) =>
				{
					var meta_data = new FacilityRentalFrameBar.BarMetaData{rental_info = rental_infos[index]};
					
					bar.MetaData = meta_data;
					
					bar.gameObject.AddComponent<FacilityRentalFrameBarCommand>().Set(this.gameObject, factory, select_facility_manager, rental_manager);
				},
				(list) => {},
				rental_infos.Length, FacilityRentalFrameBar.kResourcePath);

			// Rebuilt so the newly created bars join the focus list.
			UpdateFocusObjects();
		}
		
		/// <summary>
		/// GPを設定する。
		/// </summary>
		/// <param name="gp">プレイヤーの現在のGP。</param>
		public void SetGP(long gp)
		{
			// The GP format string comes from the string table, with gp as its first argument.
			m_gp_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SFGR_FACILITY_WINDOW_GP_FORMAT), gp);
		}
		
		void UpdateFocusObjects()
		{
			// フォーカスを設定するゲームオブジェクトの一覧。
			List<GameObject> focus_objects = new List<GameObject>{
				m_facility_button_label.transform.parent.gameObject,
				m_housing_button_label.transform.parent.gameObject,
				m_close_button_label.transform.parent.gameObject,
			};

			// バーを追加する。
			focus_objects.AddRange(m_scroll_bar_panel.BarList.ToArray());
			
			// The old focus object is destroyed before a new one is built from the three buttons
			// followed by the bars in BarList order.
			if (m_focus != null)
			{
				GameObject.DestroyImmediate(m_focus.gameObject);
			}
			
			m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		}
		
		/// <summary>
		/// 子コンポーネントのクリック処理。
		/// </summary>
		/// <param name="component">クリックされたゲームオブジェクト。</param>
		public override void OnChildClick(GameObject component)
		{
			
			
			ButtonCommandComponent btn_command_comp = component.GetComponent<ButtonCommandComponent>();
			if (btn_command_comp != null)
			{
				btn_command_comp.Execute();
			}
		}
		
		/// <summary>
		/// バックキー押した時に呼ばれる関数。
		/// </summary>
		public override void OnBackKey()
		{
			// The back key acts as the close button's command.
			m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
		}

		void OnClickHelpBook()
		{
			// Returns without action when SetHelpBookElement found no element or was never called.
			if (m_helpBookElement == null)
			{
				return;
			}

			// The window stays hidden while help is shown; the callback reactivates it whatever
			// result it receives.
			gameObject.SetActive(false);

			var helpContentExec = HelpContentExec.Create(
				(bool res) =>
				{
					gameObject.SetActive(true);
				},
				m_helpBookElement);
		}
	}
}
