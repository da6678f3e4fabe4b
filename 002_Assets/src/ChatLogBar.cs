/*
 * Shows one chat log entry. SetData fills the name, message and colon labels, stores the character
 * number, origin name and chat type info for the getters, and tints all three labels with that
 * chat type's color.
 */
using UnityEngine;

public class ChatLogBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UILabel m_MessageLabel;
	[SerializeField]
	private UILabel m_ColonLabel;

	private ChatTypeInfo m_chatType;

	private int m_charNo;

	public int CharNo
	{
		get { return m_charNo; }
	}

	/// <summary>
	/// This is stored apart from the name label, so CharName returns the in_originName given to
	/// SetData, not the displayed name text.
	/// </summary>
	private string m_OriginName;
	public string CharName
	{
		get { return m_OriginName; }
	}

	public string Msg
	{
		get { return m_MessageLabel.text; }
	}

	public ChatTypeInfo chatType
	{
		get { return m_chatType; }
	}

	public void SetData(string in_name, string in_message, ChatType in_chatType, int in_charNo, string in_originName, string in_colon)
	{
		m_NameLabel.text = in_name;
		m_MessageLabel.text = in_message;
		m_chatType = ChatTypeInfo.GetChatTypeInfo(in_chatType);
		m_charNo = in_charNo;
		m_OriginName = in_originName;
		m_ColonLabel.text = in_colon;
		Color replaceColor = m_chatType.color;
		m_MessageLabel.color = replaceColor;
		m_ColonLabel.color = replaceColor;
		m_NameLabel.color = replaceColor;
	}
}
