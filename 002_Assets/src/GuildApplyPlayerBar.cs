/*
 * Shows one guild applicant's name, level and short job name, and reports clicks to a receiver the
 * caller chooses. SetInfo must run before any click: OnClick sends the stored applicant info to
 * the method named by callWhenSelected on eventReceiver, and DontRequireReceiver means a missing
 * method is skipped without error.
 */
using UnityEngine;

public class GuildApplyPlayerBar : MonoBehaviour
{
	//ウィンドーは縦に約320は必ず見えている
	const int WINDOW_HALF_SIZE = 160;

	//必要な物を登録してもらう必要がある
	[SerializeField]
	UILabel nameLabel;
	[SerializeField]
	UILabel levelLabel;
	[SerializeField]
	UILabel jobLabel;

	//子要素
	GuildApplicationListRespons.GuildApplicationInfo m_applyInfo;
	GameObject eventReceiver;
	string callWhenSelected;

	UIPanel m_panel;
	Transform parent;

	void Start(){
		//親を取得
		parent = transform.parent;

		//自身の親のUIPanelを使用する
		m_panel = parent.parent.GetComponent<UIPanel>();
	}

	void Update(){
	}

	public void SetInfo(GameObject in_eventReceiver, string callName, GuildApplicationListRespons.GuildApplicationInfo in_info)
	{
		//コールバック用
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;

		//引数を受け取る
		m_applyInfo = in_info;

		//表示を設定する
		nameLabel.text = m_applyInfo.name;
		levelLabel.text = m_applyInfo.lv.ToString();
		// The job number is shown as its short name from the shared features data.
		jobLabel.text = GlobalResources.instance.featuresData.GetShortName(m_applyInfo.job_no);
	}

	//ボタンが押されたときに実行される自分のオブジェクトでは無いので注意
	void OnClick()
	{
		//コールバックを渡す
		eventReceiver.SendMessage(callWhenSelected, m_applyInfo, SendMessageOptions.DontRequireReceiver);
	}
}
