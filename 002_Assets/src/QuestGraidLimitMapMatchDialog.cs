/*
 * A waiting dialog that, once open for more than 2 seconds, requests a world-boss map instance
 * through QuestUtil and retries every 2 seconds until the request succeeds. Meanwhile it redraws
 * the second message with 0 to 3 trailing dots, changing once per second. The outcome is read
 * through MatchSuccess.
 */
using System.Collections;
using UnityEngine;

public class QuestGraidLimitMapMatchDialog : OkWindowExec
{
	[SerializeField]
	private UILabel m_Message2Label;

	[SerializeField]
	private UILabel m_ButtonLabel;

	private const float WAIT_TIME = 2f;

	private const float DOT_WAIT_TIME = 1f;

	private const int DOT_COUNT_MAX = 3;

	private QuestElement m_questElement;

	private float m_timer;

	private bool m_isRequest;

	private bool m_success;

	private string m_message2 = string.Empty;

	private float m_dot_timer;

	private int m_dot_count;

	public bool MatchSuccess => m_success;

	public static QuestGraidLimitMapMatchDialog Create(System.Action<bool> result, QuestElement _questElement, string title, string message, string message2, string buttonLabel)
	{
		QuestGraidLimitMapMatchDialog questGraidLimitMapMatchDialog = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestGraidLimitMapMatchDialog").GetComponent<QuestGraidLimitMapMatchDialog>();
		questGraidLimitMapMatchDialog.SetLabel(title, message, message2, buttonLabel);
		questGraidLimitMapMatchDialog.result = result;
		questGraidLimitMapMatchDialog.m_questElement = _questElement;
		// Starting at 1 makes the first Update draw the message immediately.
		questGraidLimitMapMatchDialog.m_dot_timer = 1f;
		return questGraidLimitMapMatchDialog;
	}

	public void SetLabel(string title, string message, string message2, string buttonLabel)
	{
		SetLabel(title, message);
		m_message2 = message2;
		m_Message2Label.text = message2;
		m_ButtonLabel.text = buttonLabel;
	}

	private void Update()
	{
		m_timer += Time.deltaTime;
		m_dot_timer += Time.deltaTime;
		// m_isRequest blocks a new request while one is pending; it stays set after a success, so
		// no further requests are made.
		if (m_timer > 2f && !m_isRequest)
		{
			m_isRequest = true;
			StartCoroutine(MakeInstanceWorldBossMap());
		}
		if (m_dot_timer > 1f)
		{
			m_Message2Label.text = m_message2;
			for (int i = 0; i < m_dot_count; i++)
			{
				m_Message2Label.text += ".";
			}
			m_dot_timer = 0f;
			m_dot_count++;
			// The count cycles 0, 1, 2, 3 and back to 0, so the dots show as none, one, two,
			// three, then none again.
			m_dot_count = ((m_dot_count <= 3) ? m_dot_count : 0);
		}
	}

	private IEnumerator MakeInstanceWorldBossMap()
	{
		yield return QuestUtil.MakeInstanceWorldBossMap(delegate(ServerApiResult _res, MapApiResult _result_as_mapapi)
		{
			m_success = (_res == ServerApiResult.GAMEAPIRESULT_OK);
		}, m_questElement);
		// On failure, the flag and timer reset so Update retries after another 2 seconds.
		if (!m_success)
		{
			m_isRequest = false;
			m_timer = 0f;
		}
	}
}
