using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 同盟申請の確認（受け入れ・拒否）
/// </summary>
public class SiegeAllianceGuildApplyWindow : UiPanelControl {

	/// <summary>申請への回答</summary>
	private const int ANSWER_ACCEPT = 1;
	private const int ANSWER_REFUSE = -1;

	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_AcceptButtonLabel;
	[SerializeField] private UILabel m_RefuseButtonLabel;
	[SerializeField] private UILabel m_BackButtonLabel;

	[SerializeField] private ScrollBarPanel_lambda m_GuildScrollBarPanel;
	private List<SiegeAllianceGuildBar> m_GuildBarList;
	private GameObject m_GuildBarPrefab;
	private SiegeAllianceGuildBar m_SelectBar;

	private AllianceData[] m_ApplyData = new AllianceData[0];

	private Action<GameConstants.WindowResult> m_Result = null;

	private bool m_isProcessing;

	public static SiegeAllianceGuildApplyWindow Create(Action<GameConstants.WindowResult> res) {
		SiegeAllianceGuildApplyWindow component = CommonApiBase.CreateUi("UI Root (2D)", "ui/SiegeWindow/SiegeAllianceGuildApplyWindow").GetComponent<SiegeAllianceGuildApplyWindow>();
		component.m_Result = res;
		return component;
	}

	protected override void Awake() {
		base.Awake();

		m_GuildBarList = new List<SiegeAllianceGuildBar>();
		m_GuildBarPrefab = Resources.Load("ui/SiegeWindow/SiegeAllianceGuildBar") as GameObject;

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_LIST_TITLE);
		m_AcceptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.eCmn_btnNameYes);
		m_RefuseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.eCmn_btnNameNo);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_WORD_BACK);

		m_GuildScrollBarPanel.BarClickFunc = (GameObject bar) => { ClickGuildBar(bar); };
	}

	private IEnumerator Start() {
		yield return InfoUpdate();
	}

	/// <summary>
	/// 申請一覧を取得して並べる
	/// </summary>
	private IEnumerator InfoUpdate() {
		CommonUtilBase.CreateConnectDialog();

		GuildBarDelete();
		m_SelectBar = null;

		yield return CommonApi.SiegeGetAppList(arg1 => { m_ApplyData = arg1; });

		for (int i = 0; i < m_ApplyData.Length; i++) {
			GameObject obj = CommonApiBase.CreatePreUI(m_GuildBarPrefab, m_GuildScrollBarPanel.BarRoot.transform);
			if (obj != null) {
				SiegeAllianceGuildBar bar = obj.GetComponent<SiegeAllianceGuildBar>();

				//スクロール用コンポーネントを登録する
				var dp = obj.AddComponent<UIDragPanelContents>();
				dp.draggablePanel = m_GuildScrollBarPanel.draggablePanel;

				obj.transform.SetLocalPosZ(0f);
				bar.SetInfo(m_ApplyData[i]);
				m_GuildBarList.Add(bar);
				m_GuildScrollBarPanel.AddBar(obj);

				if (m_SelectBar == null) {
					ClickGuildBar(obj);
				}
			}
		}

		m_GuildScrollBarPanel.ScrollReset();

		CommonUtilBase.DeleteConnectDialog();
	}

	private void GuildBarDelete() {
		for (int i = 0; i < m_GuildBarList.Count; i++) {
			DestroyImmediate(m_GuildBarList[i].gameObject);
		}
		m_GuildBarList.Clear();
	}

	private void ClickGuildBar(GameObject obj) {
		if (obj == null) {
			return;
		}
		var bar = obj.GetComponent<SiegeAllianceGuildBar>();
		if (bar == null) {
			return;
		}
		m_SelectBar = bar;
		foreach (var guildBar in m_GuildBarList) {
			guildBar.BackColorCheck(bar.GuildNo);
		}
	}

	/// <summary>
	/// 選択中のギルドの申請に回答する
	/// </summary>
	private IEnumerator AnswerTask(int answer) {
		if (m_SelectBar == null) {
			yield break;
		}

		CommonUtilBase.CreateConnectDialog();

		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
		yield return CommonApi.SiegeAnsAppRes(res => { result = res; }, answer, m_SelectBar.GuildNo);

		CommonUtilBase.DeleteConnectDialog();

		if (result != ServerApiResult.GAMEAPIRESULT_OK) {
			gameObject.SetActive(false);
			OkWindowExec.Create((bool res) => {
				gameObject.SetActive(true);
			},
			StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_FAILED_TITLE),
			StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_FAILED_MESSAGE)
			);
		}

		yield return InfoUpdate();
	}

	public override void OnChildClick(GameObject component) {
		if (m_isProcessing) {
			return;
		}
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component) {
		m_isProcessing = true;
		switch (component.name) {
			case "AcceptButton":
				yield return AnswerTask(ANSWER_ACCEPT);
				break;
			case "RefuseButton":
				yield return AnswerTask(ANSWER_REFUSE);
				break;
			case "BackButton":
				m_Result(GameConstants.WindowResult.Back);
				DestroyImmediate(gameObject);
				yield break;
		}
		m_isProcessing = false;
	}

	public override void OnBackKey() {
		if (m_isProcessing) {
			return;
		}
		m_Result(GameConstants.WindowResult.Back);
		DestroyImmediate(gameObject);
	}
}
