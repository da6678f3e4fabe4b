/*
 * Shows the result of a guild level-up request. Awake sets captions and hides the panel.
 * LevelUpStart sends the request; on success it fills in the new level and the unlocked-skill
 * text, then shows the panel. On failure it shows an OK dialog picked by the error code and
 * returns to the guild status screen. WindowClose is the shared exit for the OK button, the back
 * key and failure: it reactivates and reinitializes the status panel before hiding this one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildLevelUpExec : UiPanelControl
{

	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] UILabel m_GuildLvUpLabel;
	[SerializeField] UILabel m_OKBtnLabel;
	[SerializeField] UILabel m_enableSkillLabel;
	[SerializeField] UIDraggablePanel m_enableSkillInfoPanel;

	/// <summary>
	/// True while the failure dialog is up, so the back key cannot start a second WindowClose.
	/// </summary>
	private bool m_backEventSkip = false;

	/// <summary>
	/// Prefix and suffix passed to ConvertGuildSkillString for each skill line.
	/// </summary>
	private const string HEADER = "・";
	private const string FOOTER = "\n";

	/// <summary>
	/// Awake
	/// </summary>
	override protected void Awake () {
		base.Awake();
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_970);
		m_OKBtnLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_972);
		AllWindowOnOff(false);
		SetFocus();
	}

	public IEnumerator LevelUpStart()
	{
		GuildStatusExec statusExec = GuildManager.m_inst.guildMenu.guildStatus;
		CommonUtil.SetChildActiveRecursively(gameObject, false);
		CommonUtil.CreateConnectDialog();

		// The level is read before the request, so a guild at level 4 is shown as reaching 5, and
		// the skill wording is looked up with the old level 4.
		int temp_lv = statusExec.GuildLv;

		// Stays NONE if the callback never sets it, which the checks below treat as failure.
		ServerApiResult _result = ServerApiResult.NONE;
		yield return CommonApi.GuildLevelUpStart(arg0 => _result = (ServerApiResult)arg0);

		if (_result == ServerApiResult.GAMEAPIRESULT_OK){
			// レベル設定
			m_GuildLvUpLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_00971), temp_lv+1);
			// 解放されるスキル内容　テーブル情報取得
			string _table_name = string.Empty;	// ラベルタイトル
			int[] _skill_num = null;			// スキルの数値
			GlobalResources.instance.guildRankUpData.find_WordingInfo(temp_lv, out _table_name, out _skill_num);
			// 解放されるスキル内容　テキスト作成
			m_enableSkillLabel.text = CreateLevelUpString(_table_name, _skill_num);
		}
		// 通信インジケータ削除
		CommonUtil.DeleteConnectDialog();
		// Waits one frame after the connecting dialog is removed, before the panel is shown or the
		// error dialog opens.
		yield return null;

		if (_result == ServerApiResult.GAMEAPIRESULT_OK){
			// 表示
			AllWindowOnOff(true);
			m_enableSkillInfoPanel.ResetPosition();
			m_backEventSkip = false;
		} else {
			string _title = StringTable.GetStringTable(StringTable.TableData.GUILD_00970);
			string _text = string.Empty;
			// Reaching the maximum level gets its own message; every other error code shares
			// GUILD_00974.
			if (_result == ServerApiResult.GUILD_LV_MAX) {
				_text = StringTable.GetStringTable(StringTable.TableData.GUILD_00973);
			} else {
				_text = StringTable.GetStringTable(StringTable.TableData.GUILD_00974);
			}

			// The back key is blocked before the dialog opens; it is cleared again only by a later
			// successful LevelUpStart.
			m_backEventSkip = true;
			yield return GuildManager.CreateOkWindowTask(_title, _text);

			// 画面終了
			yield return WindowClose();
		}
	}

	/// <summary>
	/// レベルアップ解放スキルの内容
	/// </summary>
	private string CreateLevelUpString(string _table_name, int[] _skill_array)
	{
		string _str = string.Empty;
		string _str_table = StringTable.StringTableGetValue(_table_name);

		// Cases 6 and 7 build the same string as the default; only the table names 4 and 5 use the
		// table text without formatting.
		switch (_table_name) {
		//　string.Formatエラー対策
		case "GuildLevelUpResultDetailUI4":
		case "GuildLevelUpResultDetailUI5":
			_str = _str_table;
			break;
		case "GuildLevelUpResultDetailUI6":
		case "GuildLevelUpResultDetailUI7":
			_str = string.Format(_str_table, GuildUtil.ConvertGuildSkillString(_skill_array, HEADER, FOOTER));
			break;
		default:
			_str = string.Format(_str_table, GuildUtil.ConvertGuildSkillString(_skill_array, HEADER, FOOTER));
			break;
		}

		return _str;
	}

	private void AllWindowOnOff(bool _b)
	{
		CommonUtil.SetActiveRecursively(gameObject, _b);
	}

	/// <summary>
	/// 画面終了
	/// </summary>
	private IEnumerator WindowClose()
	{
		// Children are hidden first, and this object itself is deactivated only after the status
		// panel has finished InitInfo.
		CommonUtil.SetChildActiveRecursively(gameObject, false);
		CommonUtil.SetActiveRecursively(GuildManager.m_inst.guildMenu.guildStatus.gameObject, true);
		yield return GuildManager.m_inst.guildMenu.guildStatus.InitInfo ();

		AllWindowOnOff(false);
	}

	/// <summary>
	/// ボタンがクリックされたときの挙動
	/// </summary>
	public override void OnChildClick (GameObject component)
	{
		StartCoroutine (OnClickTask (component));
	}
	
	IEnumerator OnClickTask (GameObject component)
	{
		switch (component.name) {
		case "OKButton"://OKボタン
		{
			yield return WindowClose ();
		}
			break;
		}
		yield return null;
	}

	/// <summary>
	/// Ignored while the failure dialog is showing; otherwise it closes the panel the same way as
	/// the OK button.
	/// </summary>
	public override void OnBackKey ()
	{
		if (m_backEventSkip) {
			return;
		}

		StartCoroutine(WindowClose ());
	}
	
	private void SetFocus()
	{
		var list = new List<GameObject>();
		// Focus order is the skill info frame, found by its child path, then the OK button.
		list.Add(transform.Find("Disp/EnableSkillInfoFrame").gameObject);
		list.Add(m_OKBtnLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}
}
