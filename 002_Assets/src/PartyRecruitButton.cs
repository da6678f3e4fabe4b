/*
 * Drives one clickable party recruitment entry for a field player; SetData must run after creation
 * to store the party info and recruiter, fill the comment and show the key icon for a password.
 * Update destroys the entry once the recruiter is gone or the client logs out. A click opens a
 * join-check window, and the main UI stays hidden until that window reports back.
 */
using UnityEngine;
using System.Collections;

public class PartyRecruitButton : MonoBehaviour
{
	[SerializeField]
	private UnityEngine.UI.Text m_Comment;
	[SerializeField]
	private UnityEngine.UI.Image m_KeyTexture;
	[SerializeField]
	private UnityEngine.UI.Button button;

	public PartyAcceptInfo PartyInfo
	{
		get { return m_PartyInfo; }
	}
	private PartyAcceptInfo m_PartyInfo;

	private FieldPlayerController RecruitPlayer;

	private PartyManager partyMane
	{
		get { return PartyManager.inst; }
	}

    public bool DispEnable
    {
        get
        {
            // 表示判定
            return this.gameObject.activeSelf;
        }
        set
        {
            this.gameObject.SetActive(value);
        }
    }

	void Awake()
	{
		// Stays hidden until SetData sees a non-empty password.
		m_KeyTexture.enabled = false;

		button.onClick.AddListener(OnClick);
	}
	void Update()
	{
		if (!RecruitPlayer || !NetManager.inst.isLogin)
		{
			Destroy(this.gameObject);
			return;
		}
		else if (m_PartyInfo.amount <= 0 || m_PartyInfo.amount > PartyManager.PARTY_MEMBER_MAX)
		{
			if(!RecruitPlayer.isOwnPC && this.gameObject)
				Destroy(this.gameObject);
			return;
		}
	}

	private void OnClick()
	{
		// With no own accept info, any entry opens; otherwise only entries from a different seat
		// do.
		if (partyMane.myPartyAcceptInfo == null || m_PartyInfo.seatNo != partyMane.myPartyAcceptInfo.Value.seatNo)
		{
			if (UIManager.MainUIVisible)
			{
				CommonUtilBase.StartCoroutine(OnClickTask(m_PartyInfo, RecruitPlayer.fieldPlayer.playerNo));
			}
		}
	}
	private IEnumerator OnClickTask(PartyAcceptInfo partyInfo, int characterNo)
	{
		// Asks the server for the recruiter character's party info before choosing which info the
		// window shows.
		yield return CommonApi.GetPartyAcceptInfoByCharacter((info) =>
		{
			if (info.count > 0)
			{
				UIManager.MainUIVisible = false;
				PartyJoinCheckWithMemberWindow.Create((bool res) =>
				{
					UIManager.MainUIVisible = true;
				}, info.info);
			}
			else
			{
				// 版登録だった場合
				UIManager.MainUIVisible = false;
				// An empty result falls back to the info captured when the entry was clicked.
				PartyJoinCheckWithMemberWindow.Create((bool res) =>
				{
					UIManager.MainUIVisible = true;
				}, partyInfo);
			}
		}, characterNo);
	}
	public void SetData(PartyAcceptInfo in_PartyInfo, FieldPlayerController recruitPlayer)
	{
        transform.localScale = new Vector3(1, 1, 1);

		m_PartyInfo = in_PartyInfo;
		m_Comment.text = in_PartyInfo.comment;
		RecruitPlayer = recruitPlayer;

		if (m_PartyInfo.seatNo == NetManager.inst.mainPlayer.SeatId && !partyMane.recruitFlag || 
			RecruitPlayer == null || 
			(m_PartyInfo.amount <= 0 && m_PartyInfo.amount >= PartyManager.PARTY_MEMBER_MAX || !NetManager.inst.isLogin))
		{
			Destroy(this.gameObject);
			return;
		}
		if (m_PartyInfo.password != string.Empty)
		{
			m_KeyTexture.enabled = true;
		}
	}
}
