/*
 * Shows a dialog that delivers the items listed in its bar list, one server request per item, and
 * reports each result. Create instantiates the prefab, and the caller then hands over an
 * IDeliverManager, the bar metadata and a cancel callback. Focus covers the bar list's objects
 * plus both buttons and is rebuilt whenever the list changes. Pressing deliver hides the window,
 * runs the requests in order, then finishes through the cancel button's command, so the cancel
 * callback also runs after a delivery.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MyRoom {
	public class DeliverWindow : UiPanelControl {
		[UnityEngine.SerializeField]
		private UILabel m_title_label = null;
		
		[UnityEngine.SerializeField]
		private UILabel m_message_label1 = null;
		
		[UnityEngine.SerializeField]
		private UILabel m_message_label2 = null;
		
		[UnityEngine.SerializeField]
		private UITextButton m_deliver_button = null;
		
		[UnityEngine.SerializeField]
		private UITextButton m_cancel_button = null;
		
		[UnityEngine.SerializeField]
		private BarListManager m_bar_list = null;
		
		/// <summary>
		/// Focus handler for the current focus set; it is destroyed and replaced on each rebuild so
		/// only one exists at a time.
		/// </summary>
		private UIFocusableComponent m_focus = null;
		
		private IDeliverManager m_deliver_manager = null;
		
		/// <summary>
		/// The same array handed to the bar list; the deliver task reads deliver_count from it, so
		/// it must be set before deliver is pressed.
		/// </summary>
		private DeliverBar.BarMetaData[] m_meta_datas = null;
		
		public static DeliverWindow Create () {
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyRoom/DeliverWindow")
				.GetComponent<DeliverWindow>();
		}
		
		protected override void Awake() {
			base.Awake();
			this.m_deliver_button.gameObject.AddComponent<ActionCommandComponent>().action = this.ClickDeliverButton;
			this.m_cancel_button.gameObject.AddComponent<ActionCommandComponent>();
			// Rebuilds focus whenever the bar list changes, so newly created bars can be reached
			// by cursor.
			this.m_bar_list.list_chagne_event = this.UpdateFocus;
			this.m_title_label.text = StringTable.GetStringTable((StringTable.TableData.candidate_title_deliverTitle));
			this.m_message_label1.text = StringTable.GetStringTable((StringTable.TableData.candidate_message_deliverMessage1));
			this.m_message_label2.text = StringTable.GetStringTable((StringTable.TableData.candidate_message_deliverMessage2));
			this.m_deliver_button.label_text = StringTable.GetStringTable((StringTable.TableData.deliver));
			this.m_cancel_button.label_text = StringTable.GetStringTable((StringTable.TableData.messageWindow_backKey_cacel));
		}
		
		public void SetDeliverManager(IDeliverManager deliver_manager) {
			this.m_deliver_manager = deliver_manager;
		}
		
		public void SetDeliverItems(DeliverBar.BarMetaData[] meta_datas) {
			this.m_meta_datas = meta_datas;
			this.m_bar_list.meta_datas = meta_datas;
			this.UpdateFocus();
		}
		
		/// <summary>
		/// Wraps the callback so that cancelling, the back key and the end of a delivery all run it
		/// and then destroy this window.
		/// </summary>
		public void SetCancelButtonCommand(System.Action dst) {
			this.m_cancel_button.GetComponent<ActionCommandComponent>().action = () => {
				dst();
				GameObject.Destroy(base.gameObject);
			};
		}
		
		private void Start() {
			this.UpdateFocus();
		}
		
		/// <summary>
		/// Called from Start, from SetDeliverItems and on each list change; destroying the old
		/// handler first keeps the old and new focus sets from being active together.
		/// </summary>
		private void UpdateFocus() {
			if(this.m_focus != null) {
				GameObject.Destroy(this.m_focus.gameObject);
			}
			this.m_focus = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		}
		
		/// <summary>
		/// Cursor order is the bar list's objects first, then deliver, then cancel.
		/// </summary>
		protected virtual GameObject[] GetFocusObjects() {
			List<GameObject> list = new List<GameObject>(this.m_bar_list.GetFocusObjects());
			list.AddRange(new GameObject[] {
				this.m_deliver_button.gameObject,
				this.m_cancel_button.gameObject
			});
			return list.ToArray();
		}
		
		/// <summary>
		/// A clicked child with no ButtonCommandComponent is ignored.
		/// </summary>
		public override void OnChildClick(GameObject component) {
			ButtonCommandComponent com = component.GetComponent<ButtonCommandComponent>();
			if(com != null) {
				com.Execute();
			}
		}
		
		public override void OnBackKey() {
			this.OnChildClick(this.m_cancel_button.gameObject);
		}
		
		/// <summary>
		/// The task deactivates this object first, and Unity stops coroutines started on a
		/// component whose object goes inactive, so the task is not started with this component's
		/// own StartCoroutine.
		/// </summary>
		private void ClickDeliverButton() {
			CommonUtilBase.StartCoroutine(this.ClickDeliverButtonTask());
		}
		
		private IEnumerator ClickDeliverButtonTask() {
			this.gameObject.SetActive(false);
			for(int i = 0, length = this.m_meta_datas.Length; i < length; i++) {
				DeliverBar.BarMetaData meta_data = this.m_meta_datas[i];
				// Bars with a count of zero or less send nothing; counts of 2, 0 and 1 give two
				// requests and two result dialogs.
				if(meta_data.deliver_count <= 0) {
					continue;
				}
				this.m_deliver_manager.item_id = meta_data.item_id;
				this.m_deliver_manager.item_amount = meta_data.deliver_count;
				// Stays Error if the callback never sets it, which shows the failure message.
				ServerApiResult result = ServerApiResult.Error;
				yield return this.m_deliver_manager.DeliverStart((deliver_result) => {
					result = deliver_result;
				});
				// Stays empty when the item id has no entry, so the message is formatted with an
				// empty name.
				string item_name = string.Empty;
				ItemElement item_element = GlobalResources.instance.itemData.find(meta_data.item_id);
				if(item_element != null) {
					item_name = item_element.jpName;
				}
				string title_text = StringTable.GetStringTable((StringTable.TableData.deliver));
				string message_text = string.Format(StringTable.GetStringTable(StringTable.TableData.candidate_message_deliverFailed), item_name);
				if(result == ServerApiResult.GAMEAPIRESULT_OK) {
					message_text = string.Format(StringTable.GetStringTable(StringTable.TableData.candidate_message_deliverSucceeded), item_name);
				}
				OKWindowWithMultiMessage dialog = OKWindowWithMultiMessage.Create(delegate(){}, title_text, message_text);
				// Waits a frame at a time until the dialog compares equal to null, so each result
				// is acknowledged before the next request is sent.
				while(dialog != null) {
					yield return 0;
				}
			}
			// Runs the cancel command, which calls the cancel callback and destroys the window.
			this.OnChildClick(this.m_cancel_button.gameObject);
		}
	}
}
