using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 同盟ギルドの情報（同盟からの解除）
/// </summary>
public class SiegeAllianceGuildInfoWindow : UiPanelControl {

	[SerializeField] private UILabel m_GuildNameLabel;
	[SerializeField] private UILabel m_GuildLevelLabel;
	[SerializeField] private UILabel m_MemberNumLabel;
	[SerializeField] private UILabel m_MessageLabel;
	[SerializeField] private UILabel m_ReleaseButtonLabel;
	[SerializeField] private UILabel m_BackButtonLabel;

	private Action<GameConstants.WindowResult> m_Result = null;

	private int m_GuildNo;
	private int m_AlliNo;
	private GuildInfo m_GuildInfo;

	private bool m_isProcessing;

	public static SiegeAllianceGuildInfoWindow Create(Action<GameConstants.WindowResult> res, int guildNo, int alliNo) {
		SiegeAllianceGuildInfoWindow component = CommonApiBase.CreateUi("UI Root (2D)", "ui/SiegeWindow/SiegeAllianceGuildInfoWindow").GetComponent<SiegeAllianceGuildInfoWindow>();
		component.m_Result = res;
		component.m_GuildNo = guildNo;
		component.m_AlliNo = alliNo;
		return component;
	}

	protected override void Awake() {
		base.Awake();

		m_ReleaseButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3568);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_WORD_BACK);
	}

	private IEnumerator Start() {
		m_isProcessing = true;
		CommonUtilBase.CreateConnectDialog();

		GuildMemberInfo[] members = new GuildMemberInfo[0];
		yield return CommonApi.GetGuildInfoStart((info, memberInfo) => {
			m_GuildInfo = info;
			members = memberInfo;
		}, m_GuildNo, true);

		CommonUtilBase.DeleteConnectDialog();

		m_GuildNameLabel.text = m_GuildInfo.name;
		m_GuildLevelLabel.text = "Lv" + m_GuildInfo.lv;
		m_MemberNumLabel.text = members.Length.ToString();
		m_MessageLabel.text = m_GuildInfo.message;
		m_isProcessing = false;
	}

	/// <summary>
	/// 同盟から解除する
	/// </summary>
	private IEnumerator AllianceReleaseTask() {
		m_isProcessing = true;
		CommonUtilBase.CreateConnectDialog();

		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
		yield return CommonApi.SiegeAllianceRelease(res => { result = res; }, m_GuildNo, m_AlliNo);

		CommonUtilBase.DeleteConnectDialog();

		string text = (result == ServerApiResult.GAMEAPIRESULT_OK)
			? StringTable.GetStringTable((StringTable.TableData)3570)
			: StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_FAILED_MESSAGE);
		gameObject.SetActive(false);
		OkWindowExec.Create(res => {
			m_Result(GameConstants.WindowResult.Update);
			Destroy(gameObject);
		},
		StringTable.GetStringTable((StringTable.TableData)3568),
		text);
	}

	public override void OnChildClick(GameObject component) {
		if (m_isProcessing) {
			return;
		}

		switch (component.name) {
			case "ReleaseButton":
				YesNoExec.Create(res => {
					if (res) {
						StartCoroutine(AllianceReleaseTask());
					}
				},
				StringTable.GetStringTable((StringTable.TableData)3568),
				string.Format(StringTable.GetStringTable((StringTable.TableData)3569), m_GuildInfo.name));
				break;
			case "BackButton":
				m_Result(GameConstants.WindowResult.Back);
				Destroy(gameObject);
				break;
		}
	}

	public override void OnBackKey() {
		if (m_isProcessing) {
			return;
		}
		m_Result(GameConstants.WindowResult.Back);
		Destroy(gameObject);
	}
}
