/*
 * A log window with a title, a panel title, a dynamic-height log list and a close button. After
 * creation the builder supplies the log metadata and the close action. Clicks run the clicked
 * button's command component, and the back key acts as close. Focus covers only the close button.
 */
using System;
using UnityEngine;

namespace WvWMenu {
	public class RacentLogWindow : UiPanelControl {

		[SerializeField]
		private UILabel m_title_label;

		[SerializeField]
		private UILabel m_log_panel_title_label;

		[SerializeField]
		private UITextButton m_close_button;

		[SerializeField]
		private DynamicLayoutBarListManager m_log_list;

		private UIFocusableComponent m_focus;
		
		public static RacentLogWindow Create() {
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/WvW/WvWMenu/RacentLogWindow").GetComponent<RacentLogWindow>();
		}

		protected override void Awake() {
			base.Awake();
			
			// Added in Awake so that SetCloseButtonCommand, which looks it up with GetComponent,
			// finds it.
			m_close_button.gameObject.AddComponent<ActionCommandComponent>();

			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.WVWMENU_WINDOW_TITLE);
			m_log_panel_title_label.text = StringTable.GetStringTable(StringTable.TableData.WVWMENU_RACENT_LOG_LIST_TITLE);
			m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData.TEXT_COMMON_BUTTON_CAPTION_CLOSE);
		}

		public void SetLogs(RacentLogBar.BarMetaData[] meta_datas) {
			// Assigning meta_datas fills the list, one dynamic-height bar per entry.
			m_log_list.meta_datas = meta_datas;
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
				GameObject.Destroy(m_focus.gameObject);//古いものを削除
			}

			// The previous focus object is removed first, so only one focus controller exists for
			// this window.
			m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		}

		protected virtual GameObject[] GetFocusObjects()
		{
			GameObject[] focus_objects = new GameObject[] {
				m_close_button.gameObject,
			};
			return focus_objects;
		}

		public void Delete() {
			Destroy(this.gameObject);
		}

	}
}
