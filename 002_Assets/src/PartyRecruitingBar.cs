/*
 * Fills a party recruiting bar from leader info; setting AcceptInfo writes the comment, leader
 * name and key icon.
 */
using UnityEngine;

public class PartyRecruitingBar : MonoBehaviour
{
	// パーティ希望バーの設定
	[SerializeField] private UILabel m_CommentLabel;
	[SerializeField] private UILabel m_LeaderNameLabel;
	[SerializeField] private UISprite m_KeySprite;

	// リーダー情報
	private PartyAcceptInfo m_AcceptInfo;
	public PartyAcceptInfo AcceptInfo
	{
		get
		{
			return m_AcceptInfo;
		}
		set
		{
			m_AcceptInfo = value;
			m_CommentLabel.text = m_AcceptInfo.comment;

			// 他chの場合は括弧でチャンネル番号を入れる
			if (m_AcceptInfo.channel_no > 0 &&
				m_AcceptInfo.channel_no != NetManager.inst.channelNo)
			{
				m_CommentLabel.text += string.Format("(ch{0})", m_AcceptInfo.channel_no);
			}

			m_LeaderNameLabel.text = m_AcceptInfo.leader_name;
			m_KeySprite.enabled = (m_AcceptInfo.password != string.Empty);
		}
	}

	void Awake()
	{
		m_KeySprite.enabled = false;
	}
}
