/*
 * Shows the occupation map: a title, navigation buttons, and one map icon per field filled from
 * field data. An icon is marked when its field is the player's login field. Clicking an icon opens
 * a detail window built from that icon's metadata and the rescue command manager. While the detail
 * window exists, button clicks on this panel are ignored. Focus runs through the two top buttons,
 * then the map icons sorted top-left to bottom-right, then close. Deleting this window also
 * deletes any open detail window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WvWMenu {
	public class OccupationWindow : UiPanelControl {
		[SerializeField]
		private UILabel m_title_label;

		[SerializeField]
		private UITextButton m_force_status_button;

		[SerializeField]
		private UITextButton m_occupation_button;

		[SerializeField]
		private UITextButton m_simple_command_button;

		[SerializeField]
		private UITextButton m_close_button;

		[SerializeField]
		private MapIcon[] m_map_icons;
		
		private UIFocusableComponent m_focus;

		private OccupationDetailWindow m_detail_window = null;

		private IRescueCommandManager m_rescue_command_manager;

		public static OccupationWindow Create() {
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/WvW/WvWMenu/OccupationWindow").GetComponent<OccupationWindow>();
		}

		protected override void Awake() {
			base.Awake();

			// Action components are added in Awake so that the Set...ButtonCommand methods, which
			// look them up with GetComponent, find them. The occupation button gets none here.
			m_force_status_button.gameObject.AddComponent<ActionCommandComponent>();
			m_simple_command_button.gameObject.AddComponent<ActionCommandComponent>();
			m_close_button.gameObject.AddComponent<ActionCommandComponent>();

			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.WVWMENU_WINDOW_TITLE);
			m_force_status_button.label_text = StringTable.GetStringTable(StringTable.TableData.WVWMENU_BUTTON_TEXT_FORCE_STATUS);
			m_occupation_button.label_text = StringTable.GetStringTable(StringTable.TableData.WVWMENU_BUTTON_TEXT_OCCUPATION);
			m_simple_command_button.label_text = StringTable.GetStringTable(StringTable.TableData.WVWMENU_BUTTON_TEXT_SIMPLE_COMMAND);
			m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData.TEXT_COMMON_BUTTON_CAPTION_CLOSE);

			foreach (MapIcon map_icon in m_map_icons) {
				// Each icon reports to this panel and calls ClickMapIcon with its metadata when
				// clicked.
				map_icon.gameObject.AddComponent<UiComponentControl>().panelControll = this;

				map_icon.click_action = ClickMapIcon;
			}
		}

		public void SetRescueCommandManager(IRescueCommandManager rescue_command_manager) {
			m_rescue_command_manager = rescue_command_manager;
		}
		
		/// <summary>
		/// An icon whose field has no entry keeps what it showed before, but every icon still gets
		/// its in-player marker set.
		/// </summary>
		public void SetFieldInfos(IFieldInfoAcquisition field_info_acquisition) {
			foreach (MapIcon map_icon in m_map_icons) {
				FieldInfo field_info = field_info_acquisition.GetFieldInfo(map_icon.field_no);

				if (field_info != null) {
					map_icon.SetFieldInfo(field_info);
				}

				map_icon.SetInPlayer(map_icon.field_no == field_info_acquisition.login_field_no);
			}
		}

		public void SetForceStatusButtonCommand(Action command) {
			m_force_status_button.GetComponent<ActionCommandComponent>().action = command;
		}

		public void SetSimpleCommandButtonCommand(Action command) {
			m_simple_command_button.GetComponent<ActionCommandComponent>().action = command;
		}

		public void SetCloseButtonCommand(Action command) {
			m_close_button.GetComponent<ActionCommandComponent>().action = command;
		}

		private void Start() {
			UpdateFocus();
		}
		
		public override void OnChildClick(GameObject component) {
			// 詳細情報表示中は操作できなくする
			if (m_detail_window != null) {
				return;
			}

			ButtonCommandComponent bcc = component.GetComponent<ButtonCommandComponent>();
			if (bcc != null) {
				bcc.Execute();
			}
		}

		public override void OnBackKey() {
			// The back key acts as a press on close, so it is ignored in the same way while a
			// detail window is open.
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
			List<GameObject> focus_objects = new List<GameObject>(new GameObject[] {
				m_force_status_button.gameObject,
				m_simple_command_button.gameObject,
			});

			// フィールド情報表示
			int field_count = m_map_icons.Length;

			// Sorting a copy keeps m_map_icons in its serialized order.
			MapIcon[] map_icons = new MapIcon[field_count];
			Array.Copy(m_map_icons, map_icons, field_count);

			// 左上から右下に向かって
			Array.Sort(map_icons, (x, y) => {
				float offset_y = -(x.transform.localPosition.y - y.transform.localPosition.y);

				if (Mathf.Abs(offset_y) < 1f) {
					offset_y = x.transform.localPosition.x - y.transform.localPosition.x;
				}

				return (int)offset_y;
			});

			GameObject[] map_icon_objects = new GameObject[field_count];

			for (int no = 0; no < field_count; ++no) {
				map_icon_objects[no] = map_icons[no].gameObject;
			}

			focus_objects.AddRange(map_icon_objects);

			// Close comes last so cursor order ends after the map icons.
			focus_objects.Add(m_close_button.gameObject);

			return focus_objects.ToArray();
		}

		/// <summary>
		/// The detail window is deleted separately. Destroy of this object takes effect at frame
		/// end, so m_detail_window can still be read here.
		/// </summary>
		public void Delete() {
			Destroy(gameObject);
			
			// 詳細情報表示中だったら削除する
			if (m_detail_window != null) {
				m_detail_window.Delete();
			}
		}

		public void ClickMapIcon(MapIcon.MetaData meta_data) {
			// 詳細情報表示中だったら削除する
			if (m_detail_window != null) {
				m_detail_window.Delete();
			}

			// Builds the detail window from the clicked icon's metadata and the manager given to
			// SetRescueCommandManager, so that setter should run before icons can be clicked.
			OccupationDetailWindowDirector director = new OccupationDetailWindowDirector();
			m_detail_window = director.Create(new OccupationDetailWindowBuilder(meta_data, m_rescue_command_manager));
		}
	}
}
