/*
 * Shows and edits two room publishing settings held by an IPublishSettingManager. The first is
 * whether entry is allowed in absence (entry_in_absence), which is flipped directly on the
 * manager. The second is how many users may enter through a profile (currentPerson), which is kept
 * locally until the decision button sends it. The click handlers use the manager, so
 * SetPublishSettingManager must be called before the panel is used. Sub-dialogs hide the panel
 * while they are open and show it again from their callbacks. The back and close buttons run the
 * action the caller supplies and then destroy the panel.
 */
using UnityEngine;

namespace MyRoom {
	public class PublishSettingWindow : UiPanelControl {
		[SerializeField]
		private MenuUI m_menu_ui;
		[SerializeField]
		private UILabel m_title_label;
		[SerializeField]
		private UILabel m_menu_label;
		[SerializeField]
		private UILabel m_permission_label;
		[SerializeField]
		private UITextButton m_permission_button;
		[SerializeField]
		private UITextButton m_description_button;
		[SerializeField]
		private UILabel m_profile_permission_label;
		[SerializeField]
		private UITextButton m_profile_permission_button;
		[SerializeField]
		private UITextButton m_max_palyer_button;
		[SerializeField]
		private UITextButton m_decision_button;
		[SerializeField]
		private UITextButton m_back_button;

		/// <summary>
		/// Cursor-focus helper built by UpdateFocus; the previous one's GameObject is destroyed
		/// first so only one exists at a time.
		/// </summary>
		private UIFocusableComponent m_focus;
		private IPublishSettingManager m_publish_setting_manager;
		/// <summary>
		/// Upper limit passed to the count dialog; the default of 10 is replaced in Awake when the
		/// constant table has an entry.
		/// </summary>
		private int maxUserFromProfile = 10;
		/// <summary>
		/// Zero means profile entry is closed and any positive value is the admitted count; the
		/// toggle sets 0 or 1, and the count dialog sets a value from 1 to maxUserFromProfile.
		/// </summary>
		private int currentPerson = 1;

		public static PublishSettingWindow Create() {
			return CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "ui/MyRoom/PublishSettingWindow").GetComponent<PublishSettingWindow>();
		}

		protected override void Awake() {
			base.Awake();
			
			this.m_title_label.text = StringTable.GetStringTable(StringTable.TableData._5227_その他の設定);
			this.m_menu_label.text = StringTable.GetStringTable(StringTable.TableData._5243_メニュー);
			this.m_permission_label.text = StringTable.GetStringTable(StringTable.TableData._5244_ワールドの公開設定);
			this.m_permission_button.gameObject.AddComponent<ActionCommandComponent>().action = this.ClickPermissionButton;
			this.m_permission_button.SetPanelControl(this);
			this.m_permission_button.label_text = StringTable.GetStringTable(StringTable.TableData._5245_公開);
			this.m_description_button.gameObject.AddComponent<ActionCommandComponent>().action = this.ClickDescriptionButton;
			this.m_description_button.SetPanelControl(this);
			this.m_description_button.label_text = StringTable.GetStringTable(StringTable.TableData._5247_ワールドの公開設定の説明);
			this.m_profile_permission_label.text = StringTable.GetStringTable(StringTable.TableData._5274_プロフィール非参加時の入場設定);
			this.m_profile_permission_button.gameObject.AddComponent<ActionCommandComponent>().action = this.ClickProfilePermissionButton;
			this.m_profile_permission_button.SetPanelControl(this);
			this.m_profile_permission_button.label_text = StringTable.GetStringTable(StringTable.TableData._5245_公開);
			this.m_max_palyer_button.gameObject.AddComponent<ActionCommandComponent>().action = this.ClickMaxFriendButton;
			this.m_max_palyer_button.SetPanelControl(this);
			this.m_max_palyer_button.label_text = StringTable.GetStringTable(StringTable.TableData._5275_入場許可ユーザ数);
			this.m_decision_button.gameObject.AddComponent<ActionCommandComponent>().action = this.ClickDecisionButton;
			this.m_decision_button.SetPanelControl(this);
			this.m_decision_button.label_text = StringTable.GetStringTable(StringTable.TableData._5256_まいルームへ戻る);
			// The back button's action stays unset here and is filled in by SetBackButtonCommand.
			this.m_back_button.gameObject.AddComponent<ActionCommandComponent>();
			this.m_back_button.SetPanelControl(this);
			this.m_back_button.label_text = StringTable.GetStringTable(StringTable.TableData._1_戻る);

			// Only the first string of the constant's value list is used; int.Parse throws if it
			// is not an integer.
			ConstElement maxUserFromProfileElement = GlobalResources.instance.constData.Find(GameConstants.MY_ROOM_MAX_USER_FROM_PROFILE);
			if (maxUserFromProfileElement != null) {
				maxUserFromProfile = int.Parse(maxUserFromProfileElement.value[0]);
			}
		}

		public void SetPublishSettingManager(IPublishSettingManager manager) {
			m_publish_setting_manager = manager;
			// The GameObject is captured because Unity's overloaded == makes a destroyed object
			// compare equal to null, so the callback skips updating a panel that was destroyed
			// before the load finished.
			GameObject gameObject = base.gameObject;
			this.m_publish_setting_manager.UpdateStart(delegate {
				if (gameObject == null) {
					return;
				}
				this.UpdatePermissionButton();
				// The manager's maxPerson seeds the local count, and a positive count is shown as
				// open with the count button enabled.
				this.currentPerson = this.m_publish_setting_manager.maxPerson;
				this.UpdatePermissionFromProfileButton(this.currentPerson > 0);
			});
		}

		public void SetHousingButtonCommand(System.Action dst) {
			this.m_menu_ui.SetHousingButtonCommand(dst);
		}

		public void SetPermissionButtonCommand(System.Action dst) {
			this.m_menu_ui.SetPermissionButtonCommand(dst);
		}

		public void SetRoomChangeButtonCommand(System.Action dst) {
			this.m_menu_ui.SetRoomChangeButtonCommand(dst);
		}

		public void SetModelRoomButtonCommand(System.Action dst) {
			this.m_menu_ui.SetModelRoomButtonCommand(dst);
		}

		public void SetCloseButtonCommand(System.Action dst) {
			// The caller's action runs first and the whole panel is destroyed afterwards.
			this.m_menu_ui.close_button.GetComponent<ActionCommandComponent>().action = delegate {
				dst.Invoke();
				Destroy(gameObject);
			};
		}

		public void SetBackButtonCommand(System.Action dst) {
			this.m_back_button.GetComponent<ActionCommandComponent>().action = delegate {
				dst.Invoke();
				Destroy(gameObject);
			};
		}

		private void Start() {
			UpdateFocus();
		}

		private void UpdateFocus() {
			if (this.m_focus != null) {
				Destroy(this.m_focus.gameObject);
			}

			this.m_focus = UIFocusableComponent.CreateAndSetFocus (GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		}

		protected virtual GameObject[] GetFocusObjects() {
			return new GameObject[] {
				this.m_permission_button.gameObject,
				this.m_description_button.gameObject,
				this.m_profile_permission_button.gameObject,
				this.m_max_palyer_button.gameObject,
				this.m_decision_button.gameObject,
				this.m_back_button.gameObject,
				this.m_menu_ui.housing_button.gameObject,
				this.m_menu_ui.permission_button.gameObject,
				this.m_menu_ui.room_change_button.gameObject,
				this.m_menu_ui.model_room_button.gameObject,
				this.m_menu_ui.shop_button.gameObject,
				this.m_menu_ui.close_button.gameObject
			};
		}

		public override void OnChildClick(GameObject component) {
			var buttonCommandComponent = component.GetComponent<ButtonCommandComponent> ();
			if ( buttonCommandComponent != null ) {
				buttonCommandComponent.Execute ();
			}
		}

		public override void OnBackKey () {
			// The hardware back key behaves exactly like the close button, running whatever
			// SetCloseButtonCommand installed.
			this.OnChildClick (this.m_menu_ui.close_button.gameObject);
		}

		private void ClickPermissionButton() {
			// The flag changes on the manager immediately; it only reaches the server when the
			// decision button calls ReflectionAbsenceStart.
			m_publish_setting_manager.entry_in_absence = !m_publish_setting_manager.entry_in_absence;
			this.UpdatePermissionButton();
		}

		private void ClickDescriptionButton() {
			GameObject gameObject = base.gameObject;
			OKWindowWithMultiMessage.Create(delegate {
				if (gameObject != null) {
					gameObject.SetActive(true);
				}
			}, "ui/MyRoom/PublishSettingDescDialog", GameObject.Find(GameConstants.UI_ROOT_PATH), StringTable.GetStringTable(StringTable.TableData._5248_ワールドの公開設定の説明), new string[] {
				StringTable.GetStringTable(StringTable.TableData._5249_ワールドの公開設定の説明の本文)
			}, StringTable.GetStringTable(StringTable.TableData._11_強制退場しない));
			// The panel is hidden after the dialog is created; the dialog's close callback shows
			// it again unless it has been destroyed.
			gameObject.SetActive(false);
		}

		private void ClickProfilePermissionButton() {
			// Any positive count collapses to 0, and 0 becomes 1, so a count of 5 toggled twice
			// ends at 1, not 5.
			this.currentPerson = this.currentPerson > 0 ? 0 : 1;
			this.UpdatePermissionFromProfileButton(this.currentPerson > 0);
		}

		private void ClickMaxFriendButton() {
			GameObject gameObject = base.gameObject;
			// The count dialog opens at the current count with a range of 1 to maxUserFromProfile;
			// its callback stores the chosen amount and writes it into the button label.
			CountSettingWindow.Create(delegate(int amount) {
				if (gameObject != null) {
					gameObject.SetActive(true);
				}
				this.currentPerson = amount;
				this.m_max_palyer_button.label_text = string.Format(StringTable.GetStringTable(StringTable.TableData._5277_入場許可ユーザ数値), this.currentPerson);
			}, StringTable.GetStringTable(StringTable.TableData._5275_入場許可ユーザ数),
				StringTable.GetStringTable(StringTable.TableData._5276_入場許可ユーザ数除外ありの表記), StringTable.GetStringTable(StringTable.TableData._5278_入場許可ユーザ数変更の注意事項),
				this.currentPerson, 1, this.maxUserFromProfile);
			gameObject.SetActive(false);
		}

		private void ClickDecisionButton() {
			// Both server requests are started with empty callbacks, so the completion dialog
			// appears without waiting for their results.
			this.m_publish_setting_manager.ReflectionAbsenceStart(delegate(ServerApiResult result) {
			});
			this.m_publish_setting_manager.ReflectionProfileStart(delegate(ServerApiResult result) {
			}, this.currentPerson);

			base.gameObject.SetActive(false);
			OkWindowExec.Create(delegate(bool res) {
				base.gameObject.SetActive(true);
			}, StringTable.GetStringTable(StringTable.TableData._5280_ワールド公開設定完了), StringTable.GetStringTable(StringTable.TableData._5279_ワールド公開設定の完了メッセージ));
		}

		/// <summary>
		/// The label shows one of two table strings depending on the manager's absence-entry flag.
		/// </summary>
		private void UpdatePermissionButton() {
			if (m_publish_setting_manager.entry_in_absence) {
				this.m_permission_button.label_text = StringTable.GetStringTable(StringTable.TableData._5245_公開);
			}
			else {
				this.m_permission_button.label_text = StringTable.GetStringTable(StringTable.TableData._5246_非公開);
			}
		}

		private void UpdatePermissionFromProfileButton(bool enable) {
			// The count button is clickable only while profile entry is open; when it is enabled,
			// the label formats the count into string 5277, and otherwise it shows the plain
			// caption.
			this.m_max_palyer_button.is_enabled = enable;
			if (enable) {
				this.m_profile_permission_button.label_text = StringTable.GetStringTable(StringTable.TableData._5245_公開);
				m_max_palyer_button.label_text = string.Format(StringTable.GetStringTable(StringTable.TableData._5277_入場許可ユーザ数値), this.currentPerson);
			}
			else {
				this.m_profile_permission_button.label_text = StringTable.GetStringTable(StringTable.TableData._5246_非公開);
				m_max_palyer_button.label_text = StringTable.GetStringTable(StringTable.TableData._5275_入場許可ユーザ数);
			}
		}
	}
}
