/*
 * Shows the simple command menu. A range button cycles through the command lists, a paged list
 * shows the commands, and a remark button sends the selected command after a confirmation dialog.
 * SetCommands must run before the range button is used; it stores the lists and the shared command
 * manager and selects the first list. Each range change gives the manager the list's chat type,
 * reloads the bars and rebuilds focus. Picking a bar sets the manager's command index and enables
 * remark. This window is hidden while the dialog is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WvWMenu {
	public class SimpleCommandWindow : UiPanelControl {

		[SerializeField]
		private UILabel m_title_label;

		[SerializeField]
		private UITextButton m_force_status_button;

		[SerializeField]
		private UITextButton m_occupation_button;

		[SerializeField]
		private UITextButton m_simple_command_button;

		[SerializeField]
		private UITextButton m_range_button;

		[SerializeField]
		private BarListManager m_command_list;

		[SerializeField]
		private BarPageControl m_page_control;

		[SerializeField]
		private UITextButton m_remark_button;

		[SerializeField]
		private UITextButton m_close_button;

		private UIFocusableComponent m_focus;

		private ISimpleCommandListAcquisition[] m_command_list_acquisitions;
		private ISimpleCommandManager m_command_manager;

		/// <summary>
		/// Starts at -1 so the first ClickRangeButton lands on index 0.
		/// </summary>
		private int m_select_command_list = -1;
		private string m_select_command_name;
		private string m_dialog_message;
		
		public static SimpleCommandWindow Create() {
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/WvW/WvWMenu/SimpleCommandWindow").GetComponent<SimpleCommandWindow>();
		}
		
		protected override void Awake() {
			base.Awake();

			m_force_status_button.gameObject.AddComponent<ActionCommandComponent>();
			m_occupation_button.gameObject.AddComponent<ActionCommandComponent>();
			// Range and remark actions are wired here. The other three buttons get theirs from the
			// Set...Command methods, which find these components.
			m_range_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickRangeButton;
			m_remark_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickRemarkButton;
			m_close_button.gameObject.AddComponent<ActionCommandComponent>();

			m_command_list.SetBarClickAction(ClickCommandBar);
			// Focus is rebuilt whenever the list reports a change, since its bars are focus
			// targets.
			m_command_list.list_chagne_event = UpdateFocus;

			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.WVWMENU_WINDOW_TITLE);
			m_force_status_button.label_text = StringTable.GetStringTable(StringTable.TableData.WVWMENU_BUTTON_TEXT_FORCE_STATUS);
			m_occupation_button.label_text = StringTable.GetStringTable(StringTable.TableData.WVWMENU_BUTTON_TEXT_OCCUPATION);
			m_simple_command_button.label_text = StringTable.GetStringTable(StringTable.TableData.WVWMENU_BUTTON_TEXT_SIMPLE_COMMAND);
			m_range_button.label_text = StringTable.GetStringTable(StringTable.TableData.WVWMENU_COMMAND_RANGE_AREA);
			m_remark_button.label_text = StringTable.GetStringTable(StringTable.TableData.WVWMENU_BUTTON_TEXT_COMMAND_REMARK);
			m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData.TEXT_COMMON_BUTTON_CAPTION_CLOSE);

			// Disabled until a bar is clicked, so nothing can be remarked without a chosen
			// command.
			m_remark_button.is_enabled = false;
		}

		public void SetCommands(ISimpleCommandListAcquisition[] command_list_acquisitions, ISimpleCommandManager command_manager) {

			m_command_list_acquisitions = command_list_acquisitions;
			m_command_manager = command_manager;

			m_select_command_list = -1;
			ClickRangeButton();
		}

		public void SetForceStatusButtonCommand(Action command) {
			m_force_status_button.GetComponent<ActionCommandComponent>().action = command;
		}

		public void SetOccupationButtonCommand(Action command) {
			m_occupation_button.GetComponent<ActionCommandComponent>().action = command;
		}
		
		public void SetCloseButtonCommand(Action command) {
			m_close_button.GetComponent<ActionCommandComponent>().action = command;
		}
		
		private void Start() {
			UpdateFocus();
		}
		
		public override void OnChildClick(GameObject component) {
			ButtonCommandComponent bcc = component.GetComponent<ButtonCommandComponent>();
			if (bcc != null) {
				bcc.Execute();
			}
		}

		public override void OnBackKey() {
			OnChildClick(m_close_button.gameObject);
		}

		private void UpdateFocus() {
			
			if (m_focus != null) {
				Destroy(m_focus.gameObject);//古いものを削除
			}

			m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		}

		protected virtual GameObject[] GetFocusObjects()
		{
			// Focus order: navigation and range buttons, command bars, page controls, then remark
			// and close.
			List<GameObject> focus_objects = new List<GameObject>(new GameObject[] {
				m_force_status_button.gameObject,
				m_occupation_button.gameObject,
				m_range_button.gameObject,
			});

			focus_objects.AddRange(m_command_list.GetFocusObjects());

			focus_objects.AddRange(m_page_control.GetFocusObjList().ToArray());

			focus_objects.AddRange(new GameObject[] {
				m_remark_button.gameObject,
				m_close_button.gameObject,
			});

			return focus_objects.ToArray();
		}

		public void Delete() {
			Destroy(gameObject);
		}

		private void ClickRangeButton() {
			int num = m_command_list_acquisitions.Length;
			// With no lists the call returns early, leaving the selection, labels and list
			// unchanged.
			if (num < 1) {
				return;
			}

			// Wraps around. With two lists the index goes -1, 0, 1, 0, and so on.
			m_select_command_list = (m_select_command_list + 1) % num;

			ISimpleCommandListAcquisition command_list_acquisition = m_command_list_acquisitions[m_select_command_list];

			m_range_button.label_text = command_list_acquisition.name;
			m_command_manager.chat_type = command_list_acquisition.chat_type;
			m_dialog_message = command_list_acquisition.dialog_message;

			m_command_list.meta_datas = command_list_acquisition.commands;

			m_command_list.FirstBarClick();
			m_command_list.ScrollReset();

			UpdateFocus();
		}

		private void ClickCommandBar(BarBase bar) {

			SimpleCommandBar.BarMetaData meta_data = (SimpleCommandBar.BarMetaData)bar.MetaData;

			m_command_manager.command_index = meta_data.index;
			m_select_command_name = meta_data.name;

			m_remark_button.is_enabled = true;
		}

		private void ClickRemarkButton() {
			// Captured so the No branch can check whether the window still exists before showing
			// it again.
			GameObject window = gameObject;

			YesNoWindowWithMultiMessage.Create(
				(bool result) => {
					// Yes sends the command and shows the window again. No shows it again only if
					// it still exists.
					if (result) {
						ClickCommandDialogYesButton();
					} else if (window) {
						window.SetActive(true);
					}
				},
				"ui/WvW/WvWMenu/CommandDialog",
				GameObject.Find(GameConstants.UI_ROOT_PATH),
				StringTable.GetStringTable(StringTable.TableData.WVWMENU_COMMAND_DIALOG_TITLE),
				new string[] {
					m_select_command_name,
					m_dialog_message,
				},
				StringTable.GetStringTable(StringTable.TableData.WVWMENU_BUTTON_TEXT_COMMAND_REMARK),
				StringTable.GetStringTable(StringTable.TableData.TEXT_COMMON_BUTTON_CAPTION_CANCEL)
				);

			// Hidden after the dialog is created; both answers make it active again.
			gameObject.SetActive(false);
		}

		private void ClickCommandDialogYesButton() {

			// Uses the chat type set by ClickRangeButton and the command index set by
			// ClickCommandBar.
			m_command_manager.Remark();

			gameObject.SetActive(true);
		}
	}
}
