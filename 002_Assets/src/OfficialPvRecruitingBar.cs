/*
 * Shows one recruiting party as a bar with the leader's name and a member count. When clicked, it
 * uses SendMessage to pass its team data to the receiver and method name given in SetInfo.
 */
using UnityEngine;

/// <summary>
/// パーティー募集Bar
/// </summary>
public class OfficialPvRecruitingBar : MonoBehaviour
{
	[SerializeField]
	private UILabel NameLabel;

	// 押した時に呼んでもらうオブジェクトとコールバック名
	private GameObject eventReceiver = null;
	private string callWhenSelected = "";

	[SerializeField]
	private UILabel NumberLabel;

	private UIPanel m_panel;

	// 親情報
	private Transform parent;
    // Bar情報
    private int player_no;
    private OfficialPvpTeamdata recruitTeamData;

	/// <summary>
	/// 情報を設定する
	/// </summary>
	/// <param name="in_eventReceiver">押した時に呼んでもらうオブジェクト</param>
	/// <param name="callName">押した時に呼んでもらうメソッド名</param>
	/// <param name="data">募集チーム情報</param>
	/// <param name="numMax">最大人数</param>
	public void SetInfo(GameObject in_eventReceiver, string callName, OfficialPvpTeamdata data, int numMax, float in_windowHalfSize)
	{
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
        recruitTeamData = data;

		NameLabel.text = data.leader_name;
        // For example, 3 members with a maximum of 5 shows "3/5".
        NumberLabel.text = data.member_num + "/" + numMax;
	}

	/// <summary>
	/// 押された時の処理 
	/// </summary>
	void OnClick()
    {
		// Nothing is sent until SetInfo has given a receiver and a method name that is not empty.
		// DontRequireReceiver means no error is raised if the receiver has no such method.
		if (eventReceiver != null && callWhenSelected != string.Empty)
		{
			// 選択したチーム情報を伝える
			eventReceiver.SendMessage(callWhenSelected, recruitTeamData, SendMessageOptions.DontRequireReceiver);
		}
    }
}
