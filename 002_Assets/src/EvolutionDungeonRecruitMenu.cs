using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 進化ダンジョンの募集中ルームへの参加画面
/// </summary>
public class EvolutionDungeonRecruitMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;			// ダンジョン名
	[SerializeField]
	private UILabel m_LimitTimeValLabel;	// 制限時間
	[SerializeField]
	private UILabel m_JoinNumValLabel;		// 参加人数（現在/最大）
	[SerializeField]
	private UILabel m_UseDPValLabel;		// 消費DP
	[SerializeField]
	private UILabel m_CommentLabel;			// 募集コメント

	private PvpRoomInfo m_RoomInfo;
	private EvolutionDungeonElement m_DungeonInfo;
	private bool m_isClick;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="room">参加するルーム</param>
	public void Init(PvpRoomInfo room)
	{
		m_RoomInfo = room;
		m_DungeonInfo = GlobalResources.instance.evoDungeonData.find(room.mission_no);
		m_isClick = false;

		TimeSpan limitTime = TimeSpan.FromSeconds(room.duration_sec);
		m_LimitTimeValLabel.text = string.Format("{0}:{1:D2}:{2:D2}", limitTime.Hours, limitTime.Minutes, limitTime.Seconds);
		m_JoinNumValLabel.text = string.Format("{0}/{1}", room.current_join, room.maximum_join);
		m_CommentLabel.text = room.comment;
		if (m_DungeonInfo != null)
		{
			m_TitleLabel.text = m_DungeonInfo.dungeon_name;
			m_UseDPValLabel.text = string.Format("{0}DP", m_DungeonInfo.use_dp);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_isClick || ConnectingDialogBase.Inst != null)
		{
			return;
		}
		switch (component.name)
		{
			case "OKButton":
				m_isClick = true;
				StartCoroutine(JoinRoom());
				break;
			case "CancelButton":
				EvolutionDungeonMenuManager.Instance.ChangeMainWindow(true);
				break;
		}
	}

	public override void OnBackKey()
	{
		if (!m_isClick)
		{
			EvolutionDungeonMenuManager.Instance.ChangeMainWindow(true);
		}
	}

	/// <summary>
	/// ルームに参加する（キーアイテムとDPを確認してから入室）
	/// </summary>
	private IEnumerator JoinRoom()
	{
		if (m_DungeonInfo == null)
		{
			m_isClick = false;
			yield break;
		}

		bool isPossibleTry = false;
		yield return EvolutionDungeonMenuManager.Instance.CheckHaveKeyItem(res => { isPossibleTry = res; }, m_DungeonInfo, true);
		if (!isPossibleTry)
		{
			m_isClick = false;
			yield break;
		}

		int dungeonPoint = 0;
		CommonUtilBase.CreateConnectDialog();
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(obj =>
		{
			dungeonPoint = obj.inAdventurePoint;
		}, new ChrStatRequestPacket());
		CommonUtilBase.DeleteConnectDialog();

		if (dungeonPoint < m_DungeonInfo.use_dp)
		{
			// DP不足：補修画面へ
			EvolutionDungeonMenuManager.Instance.ChangeTryFailWindow(null, gameObject, true);
			m_isClick = false;
			yield break;
		}

		EvolutionDungeonController.isAuthorFirstEnter = false;
		CommonApi.PvpEnterMap(m_RoomInfo.room_uid);
		EvolutionDungeonMenuManager.Instance.AllClose();
	}
}
