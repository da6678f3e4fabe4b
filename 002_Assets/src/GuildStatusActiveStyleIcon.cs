/*
 * Shows one numbered guild style slot. When InitInfo is given style info, it finds the style in
 * guildStyleData and shows "index:name" and the remaining days. When it is not, ResetInfo shows a
 * level-dependent placeholder. A click sends the style number to the target only while a style is
 * bound.
 */
using UnityEngine;

public class GuildStatusActiveStyleIcon : MonoBehaviour
{
	[SerializeField]
	private UILabel m_StyleNameLabel;

	[SerializeField]
	private UILabel m_RestTimeLabel;

	private GameObject m_eventSendObj;

	private GuildStyleEnableInfo? m_style_info;

	private string m_eventName = string.Empty;

	public void InitInfo(GameObject _eventSendObj, string _eventName, int _idx, GuildStyleEnableInfo? _style_info, int _guildLv)
	{
		m_eventSendObj = _eventSendObj;
		m_eventName = _eventName;
		m_style_info = _style_info;
		if (m_style_info.HasValue)
		{
			GuildStyleElement guildStyleElement = GlobalResources.instance.guildStyleData.find(m_style_info.Value.style_no);
			if (guildStyleElement != null)
			{
				m_StyleNameLabel.text = _idx + ":" + guildStyleElement.style_name;
				m_RestTimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GuildMyPageRestDays), m_style_info.Value.RestDay);
			}
			else
			{
				// If the style number is not found, the handler is cleared so clicks do nothing,
				// and both labels keep whatever text they had before.
				m_eventSendObj = null;
				m_eventName = string.Empty;
				m_style_info = null;
			}
		}
		else
		{
			ResetInfo(_idx, _guildLv);
		}
	}

	public void ResetInfo(int _idx, int _guildLv)
	{
		// Each slot unlocks at a guild level: slot 1 at 2, slot 2 at 3, and any other index at 4.
		// For example, idx 2 with guildLv 2 shows "2:" followed by the Unequipped text.
		if (_idx == 1)
		{
			m_StyleNameLabel.text = _idx + ":" + ((_guildLv >= 2) ? StringTable.GetStringTable(StringTable.TableData.GuildStyleCarpoolStandby) : StringTable.GetStringTable(StringTable.TableData.GuildStyleCarpoolUnprepared));
		}
		else if (_idx == 2)
		{
			m_StyleNameLabel.text = _idx + ":" + ((_guildLv >= 3) ? StringTable.GetStringTable(StringTable.TableData.GuildStyleCarpoolStandby) : StringTable.GetStringTable(StringTable.TableData.GuildStyleCarpoolUnequipped));
		}
		else
		{
			m_StyleNameLabel.text = _idx + ":" + ((_guildLv >= 4) ? StringTable.GetStringTable(StringTable.TableData.GuildStyleCarpoolStandby) : StringTable.GetStringTable(StringTable.TableData.GuildStyleCarpoolSecond));
		}
		m_RestTimeLabel.text = string.Empty;
		// Clearing the target keeps OnClick from reading m_style_info.Value while it is null.
		m_eventSendObj = null;
		m_eventName = string.Empty;
		m_style_info = null;
	}

	private void OnClick()
	{
		if (m_eventSendObj != null)
		{
			// m_eventSendObj is non-null only after a successful lookup, so m_style_info has a
			// value here.
			m_eventSendObj.SendMessage(m_eventName, m_style_info.Value.style_no, SendMessageOptions.DontRequireReceiver);
		}
	}
}
