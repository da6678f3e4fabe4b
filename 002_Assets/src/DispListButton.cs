/*
 * Toggle button for one chat type filter. Awake picks the chat type from the GameObject's name and
 * reads its enabled state from GameSystem.inst.chatDatas. Each click flips that state, recolors
 * the background and reports the new value back through DispChange.
 */
using UnityEngine;

public class DispListButton : MonoBehaviour
{
	[SerializeField] UILabel m_buttonLabel;
	[SerializeField] UISlicedSprite m_buttonBack;

	private bool m_dispOnOffFlag = true;
	/// <summary>
	/// Background tint used while the filter is off; white is used while it is on.
	/// </summary>
	private Color m_color = new Color(0.6f, 0.6f, 0.6f);
	public ChatTypeInfo chatTypeInfo
	{
		get;
		private set;
	}
	public bool dispOnOffFlag
	{
		get { return m_dispOnOffFlag; }
		set {
			m_dispOnOffFlag = value;
			if (m_dispOnOffFlag)
			{
				m_buttonBack.color = Color.white;
			}
			else
			{
				m_buttonBack.color = m_color;
			}
		}
	}

	public int category_bit { get { return chatTypeInfo.maslBit; } }


	private void Awake()
	{
		chatTypeInfo = GetChatType(gameObject);
		// Assigning through the setter here also sets the background color, so the button shows
		// the stored state from the start.
		dispOnOffFlag = GameSystem.inst.chatDatas.TypeEnabled(category_bit);
	}

	private void OnClick()
	{
		dispOnOffFlag = !dispOnOffFlag;
		GameSystem.inst.chatDatas.DispChange(chatTypeInfo.type, dispOnOffFlag);

	}

	/// <summary>
	/// Matches the exact GameObject name, so any unlisted name falls to the default and the button
	/// acts as the SAY filter.
	/// </summary>
	private ChatTypeInfo GetChatType(GameObject component)
	{
		switch (component.name)
		{
			case "SayButton":
				return ChatTypeInfo.GetChatTypeInfo(ChatType.SAY);
			case "AllianceButton":
				return ChatTypeInfo.GetChatTypeInfo(ChatType.ALLIANCE);
			case "ShoutButton":
				return ChatTypeInfo.GetChatTypeInfo(ChatType.SHOUT);
			case "PartyButton":
				return ChatTypeInfo.GetChatTypeInfo(ChatType.PARTY);
			case "GuildButton":
				return ChatTypeInfo.GetChatTypeInfo(ChatType.GUILD);
			case "WisperButton":
				return ChatTypeInfo.GetChatTypeInfo(ChatType.WHIS);
			case "WorldButton":
				return ChatTypeInfo.GetChatTypeInfo(ChatType.WORLD);
			case "SysButton":
				return ChatTypeInfo.GetChatTypeInfo(ChatType.SYSTEM);
			default:
				return ChatTypeInfo.GetChatTypeInfo(ChatType.SAY);
		}

	}
}
