/*
 * Holds the texts and result callback for a valuable-item confirmation window as plain get/set
 * properties. The item name text is instead built from an item array, one formatted string table
 * entry per item found in the item data, joined end to end.
 */
using System;

/**
 * ItemConfirmationWindow.
 */
public class ValuableItemConfirmationWindow : IValuableItemConfirmationWindow {
	private string m_title_text;
	private string m_header_text;
	private string m_item_name_text;
	private string m_white_message_text;
	private string m_red_message_text;
	private string m_cancel_button_text;
	private string m_ok_button_text;
	/// <summary>
	/// Only stored and returned here; nothing in this class invokes it.
	/// </summary>
	private Action<ValuableItemConfirmationResult> m_call_back;

	public string title_text{
		get{
			return m_title_text;
		}

		set{
			m_title_text = value;
		}
	}

	public string header_text {
		get{
			return m_header_text;
		}

		set{
			m_header_text = value;
		}
	}

	public string white_message_text{
		get{
			return m_white_message_text;
		}

		set{
			m_white_message_text = value;
		}
	}

	public string red_message_text{
		get{
			return m_red_message_text;
		}

		set{
			m_red_message_text = value;
		}
	}

	public string cancel_button_text{
		get{
			return m_cancel_button_text;
		}

		set{
			m_cancel_button_text = value;
		}
	}

	public string ok_button_text{
		get{
			return m_ok_button_text;
		}

		set{
			m_ok_button_text = value;
		}
	}

	public Action<ValuableItemConfirmationResult> call_back{
		get{
			return m_call_back;
		}

		set{
			m_call_back = value;
		}
	}

	/// <summary>
	/// Has no setter; SetItemNameText is the only way to change it.
	/// </summary>
	public string item_name_text{
		get{
			return m_item_name_text;
		}
	}

	public void SetItemNameText(FullItemInfo[] items) {
		// Cleared first so each call replaces the previous text; an empty array leaves it empty.
		m_item_name_text = string.Empty;

		foreach (FullItemInfo info in items) {
			ItemElement itemElement = GlobalResources.instance.itemData.find(info.item_no);
			// Items missing from the item data are skipped, so the text can list fewer items than
			// the array holds.
			if (itemElement == null) {
				continue;
			}
			// Fills the template with jpName and item_amount; no separator is added between
			// entries.
			m_item_name_text += string.Format(StringTable.GetStringTable(StringTable.TableData.COM_4100_15), itemElement.jpName, info.item_amount);
		}
	}
}
