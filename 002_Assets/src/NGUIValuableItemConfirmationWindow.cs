/*
 * Wraps a plain ValuableItemConfirmationWindow model in an NGUI panel. Each text setter stores the
 * value in the model and then shows the model's copy in the matching label, and SetItemNameText
 * builds the item name text the same way. Clicking OK or Cancel, or pressing the back key, passes
 * the matching result to the stored callback, if one was set, and then destroys the window. Start
 * routes button clicks to this panel and sets up cursor focus.
 */
using System;
using UnityEngine;

/**
 * NGUI用ItemConfirmationWindow.
 */
public class NGUIValuableItemConfirmationWindow : UiPanelControl,IValuableItemConfirmationWindow {
	[SerializeField]
	private UILabel m_title_label;
	[SerializeField]
	private UILabel m_header_label;
	[SerializeField]
	private UILabel m_item_name_label;
	[SerializeField]
	private UILabel m_white_message_label;
	[SerializeField]
	private UILabel m_red_message_label;
	[SerializeField]
	private UILabel m_cancel_button_label;
	[SerializeField]
	private UILabel m_ok_button_label;
	[SerializeField]
	private GameObject m_drag_collision;
	private ValuableItemConfirmationWindow m_window = new ValuableItemConfirmationWindow();

	public string title_text{
		set{
			m_window.title_text = value;
			// The label shows the model's stored value rather than the raw argument, so the model
			// and the screen stay in step.
			m_title_label.text = m_window.title_text;
		}
	}

	public string header_text{
		set{
			m_window.header_text = value;
			m_header_label.text = m_window.header_text;
		}
	}

	public string white_message_text{
		set{
			m_window.white_message_text = value;
			m_white_message_label.text = m_window.white_message_text;
		}
	}

	public string red_message_text{
		set{
			m_window.red_message_text = value;
			m_red_message_label.text = m_window.red_message_text;
		}
	}

	public string cancel_button_text{
		set{
			m_window.cancel_button_text = value;
			m_cancel_button_label.text = m_window.cancel_button_text;
		}
	}

	public string ok_button_text{
		set{
			m_window.ok_button_text = value;
			m_ok_button_label.text = m_window.ok_button_text;
		}
	}

	/// <summary>
	/// The callback has no label. It is only kept in the model and read back when the window is
	/// answered.
	/// </summary>
	public Action<ValuableItemConfirmationResult> call_back{
		set{
			m_window.call_back = value;
		}
	}

	public void SetItemNameText(FullItemInfo[] items) {
		m_window.SetItemNameText(items);
		m_item_name_label.text = m_window.item_name_text;
	}

	public override void OnChildClick(GameObject component) {
		// Only children named exactly "OKButton" or "CancelButton" close the window. Any other
		// child click is ignored.
		if(component.name == "OKButton" || component.name == "CancelButton") {
			if(m_window.call_back != null) {
				m_window.call_back(component.name == "OKButton" ? ValuableItemConfirmationResult.kConfirmationOK :
										ValuableItemConfirmationResult.kConfirmationCancel);
			}
			// The callback runs before the destroy, and the window closes even when no callback
			// was set.
			Destroy(this.gameObject);
		}
	}

	public override void OnBackKey() {
		if(m_window.call_back != null) {
			m_window.call_back(ValuableItemConfirmationResult.kConfirmationCancel);
		}
		Destroy(this.gameObject);
	}

	void Start() {
		// The buttons are the labels' parent objects, and the added component reports their clicks
		// to this panel through OnChildClick.
		m_cancel_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_ok_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		// The cursor moves in this order: the drag collision area, then Cancel, then OK.
		UIFocusableComponent.CreateAndSetFocus(new GameObject[] { m_drag_collision, m_cancel_button_label.transform.parent.gameObject,
																	m_ok_button_label.transform.parent.gameObject },
												UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}
}
