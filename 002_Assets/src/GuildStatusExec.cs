/*
 * Runs the guild status panel. Awake hides the panel, fills its fixed labels and sets cursor
 * focus. The InitInfo coroutine then loads guild info, learned skills and style lists from the
 * server, in that order, behind a connect dialog. It fills up to three skill icons and three style
 * icons, then shows the panel. Clicks and the back key hand control to other guildMenu panels
 * through GuildManager.m_inst. m_eventSkip blocks input once the style list detail is open, and
 * stays set until InitInfo runs again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ギルドステータスUIの実行クラス.
/// </summary>
public class GuildStatusExec : UiPanelControl {
	/// <summary>
	/// GuildInfo.
	/// </summary>
	public GuildInfo GuildInfo { 
		get {
			return m_guildInfo;
		}
	}

    /// <summary>
    /// 習得済みスキル情報.
    /// </summary>
    public GuildSkillInfo[] LearnSkill {
        get {
            return m_LearnSkill;
        }
    }

    /// <summary>
    /// ギルドレベル.
    /// </summary>
    public int GuildLv {
        get {
            // Reads m_guildInfo, which is set only by the guild info callback in InitInfo, so this
            // level means nothing before that request completes.
            return m_guildInfo.lv;
        }
    }

    /// <summary>
    /// リーダー or サブリーダー.
    /// </summary>
    public bool isLeader {
        get {
            // True for either the leader or a sub-leader; InitInfo uses it to decide whether the
            // level-up button is shown.
            return m_isLeader || m_isSubLeader;
        }
    }

    /// <summary>
    /// ギルドメンバー数.
    /// </summary>
    public int GuildMemberCnt {
        get {
            // Holds the length of the member array from the last guild info response, so it counts
            // every returned member, including this player.
            return m_memberCnt;
        }
    }

    /// <summary>
    /// ギルドレベルアップチェック用.
    /// </summary>
    public void TestLvUp() {
    }

    /// <summary>
    /// ギルドレベルリセットチェック用.
    /// </summary>
    public void TestLvReset() {
    }

    /// <summary>
    /// アクティブスキル選択時イベント送信先メソッド.
    /// </summary>
    private readonly string ACTIVE_ICON_SELECT_EVENT = "IconSelectExec";

    /// <summary>
    /// Name of the event method passed to each style icon; it matches DispGuildStyleListDetail in
    /// this class.
    /// </summary>
    private readonly string ACTIVE_STYLE_SELECT_EVENT = "DispGuildStyleListDetail";

    #region SERIALIZE
    [SerializeField] private UILabel m_TitleLabel;
    [SerializeField] private UILabel m_ActiveSkillLabel;
    [SerializeField] private UILabel m_CloseBtnLabel;
    [SerializeField] private UILabel m_LevelUpBtnLabel;
    [SerializeField] private UILabel m_GuildLvLabel;
    [SerializeField] private UILabel m_GuildStyleLabel;
    [SerializeField] private UILabel m_GuildStyleListBtnLabel;
    [SerializeField] private GuildStatusActiveSkillIcon m_ActiveSkillIcon1;
    [SerializeField] private GuildStatusActiveSkillIcon m_ActiveSkillIcon2;
    [SerializeField] private GuildStatusActiveSkillIcon m_ActiveSkillIcon3;
    [SerializeField] private GuildStatusActiveStyleIcon m_ActiveStyleIcon1;
    [SerializeField] private GuildStatusActiveStyleIcon m_ActiveStyleIcon2;
    [SerializeField] private GuildStatusActiveStyleIcon m_ActiveStyleIcon3;
    [SerializeField] private GameObject m_LvUpButtonObj;
    #endregion SERIALIZE

    /// <summary>
    /// GuildInfo.
    /// </summary>
    private GuildInfo m_guildInfo;

    /// <summary>
    /// 習得済みスキル.
    /// </summary>
    private GuildSkillInfo[] m_LearnSkill = null;

    /// <summary>
    /// ギルドの装飾スタイル一覧.
    /// </summary>
    private GuildStyleEnableInfo[] m_styleEnableInfo = null;
    /// <summary>
    /// Kept only so it can be handed unchanged to the style list detail panel in
    /// DispGuildStyleListDetail.
    /// </summary>
    private GuildStyleStatusInfo[] m_styleStatusInfo = null;

    /// <summary>
    /// イベントスキップフラグ.
    /// </summary>
    private bool m_eventSkip = false;

    /// <summary>
    /// ギルドリーダーかどか.
    /// </summary>
    private bool m_isLeader = false;
    /// <summary>
    /// サブリーダーか.
    /// </summary>
    private bool m_isSubLeader = false;

    /// <summary>
    /// ギルドメンバー数.
    /// </summary>
    private int m_memberCnt = 0;

    /// <summary>
    /// 初期化.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        //ウィンドウ消しておく
        AllWindowOnOff(false);
        //文字設定
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_LABEL1);			//ギルドステータス
        m_ActiveSkillLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_LABEL2);		//アクティブ装飾
        m_CloseBtnLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_CLOSE);    //閉じる
        m_LevelUpBtnLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_LABEL3);		//レベルアップ
        m_GuildStyleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_LABEL4);      //ギルドの装飾
        m_GuildStyleListBtnLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_CONFIRMATION); //一覧確認

        // Runs after the labels are set, and targets the parents of the button labels, so the
        // focusable objects exist already.
        SetFocus();
    }
    /// <summary>
    /// ギルドステータス初期化.
    /// </summary>
    public IEnumerator InitInfo() {
		// The children stay hidden while the requests run; AllWindowOnOff(true) near the end shows
		// them again.
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);

		// Clearing the skip flag lets clicks and the back key work again after returning from the
		// style list detail.
		m_eventSkip = false;
        // If the skill list callback never runs, m_LearnSkill stays null and the whole skill icon
        // block below is skipped rather than reusing an old list.
        m_LearnSkill = null;

        // The dialog stays up through all three requests and the icon setup, and is removed just
        // before the panel is shown.
        CommonUtilBase.CreateConnectDialog();
        // The player number serves twice: it is compared with the guild leader number, and it is
        // used to find this player's own member entry.
        int player_no = PlayerController.inst.fieldPlayer.playerNo;

		Action<GuildInfo, GuildMemberInfo[]> act_guild_info = (GuildInfo _info, GuildMemberInfo[] _menbers) => {
			m_guildInfo = _info;
			if(_info.leader_no == player_no) {
				m_isLeader = true;
			}
            // Finds this player's own entry by matching charactor_no against the player number.
            GuildMemberInfo find = Array.Find(_menbers, (GuildMemberInfo member_info) => { return player_no == member_info.charactor_no; });
            // A sub_leader_flg of 1 marks a sub-leader; any other value clears the flag.
            m_isSubLeader = (find.sub_leader_flg == 1);
            m_memberCnt = _menbers.Length;
		};
		// ギルド情報取得
        yield return CommonApi.GetGuildInfoStart(
			act_guild_info, 
			0,
			true,
			false,
			true);

		// ギルドスキルリスト取得
        yield return CommonApi.GuildSkillListStart((GuildSkillInfo[] _skill_list) => {
            m_LearnSkill = _skill_list;
        });

        // ギルドスタイルリスト取得
        yield return CommonApi.GuildStyleListStart((GuildStyleListResponse _obj) => {
            m_styleEnableInfo = _obj.infoS;
            m_styleStatusInfo = _obj.status_infoS;
        });

        //アクティブスキル情報
        ResetActiveIcon();

        //ギルドレベル情報
        m_GuildLvLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_LABEL5) + GuildLv;

        // Only learned skills whose element is of Active type and whose enable_time has positive
        // ticks fill icons, in list order. For example, with [passive, active A, active B with
        // zero enable_time, active C], A goes to icon 1 and C to icon 2, and icon 3 stays as
        // ResetActiveIcon left it.
        if (m_LearnSkill != null) {
            GuildStatusActiveSkillIcon[] icons = new GuildStatusActiveSkillIcon[] { m_ActiveSkillIcon1, m_ActiveSkillIcon2, m_ActiveSkillIcon3 };
            int find = 0;
            foreach (GuildSkillInfo info in m_LearnSkill) {
                GuildSkillElement eleme = GlobalResources.instance.guildSkillData.find(info.skill_no);
                if (null != eleme && (int)GuildSkillElement.SkillType.Active == eleme.skill_type && info.enable_time.Ticks > 0) {
                    // A null icon slot is not filled and does not use up a slot, so the next
                    // qualifying skill tries the same index again.
                    if (find < icons.Length && null != icons[find]) {
                        icons[find].InitInfo(gameObject, ACTIVE_ICON_SELECT_EVENT, eleme);
                        find++;
                    }
                }
                // The loop stops once three icons are filled, so any further active skills are not
                // shown.
                if (find >= icons.Length) {
                    break;
                }
            }
            // The first icon is highlighted only when at least one skill was placed.
            if (find > 0) {
                IconSelectExec(m_ActiveSkillIcon1);
            }
        }

        // The first three style entries fill style icons in order, with slot numbers 1 to 3 passed
        // as find + 1, the same numbering ResetActiveIcon uses.
        if (m_styleEnableInfo != null) {
            GuildStatusActiveStyleIcon[] icons = new GuildStatusActiveStyleIcon[] { m_ActiveStyleIcon1, m_ActiveStyleIcon2, m_ActiveStyleIcon3 };
            int find = 0;
            foreach(var info in m_styleEnableInfo) {
                icons[find].InitInfo(gameObject, ACTIVE_STYLE_SELECT_EVENT, find + 1, info, GuildLv);
                find++;
                if(find >= icons.Length) {
                    break;
                }
            }
        }

        CommonUtilBase.DeleteConnectDialog();

        //ウィンドウ表示
        AllWindowOnOff(true);

        // The level-up button is shown only to a leader or sub-leader, after the whole panel has
        // been shown.
        CommonUtilBase.SetActiveRecursively(m_LvUpButtonObj, isLeader);
    }
    /// <summary>
    /// 全UI一括して表示処理.
    /// </summary>
    private void AllWindowOnOff( bool _b ) {
        //フレーム類
        CommonUtilBase.SetActiveRecursively(gameObject, _b);
    }
    /// <summary>
    /// アクティブアイコンのリセット.
    /// </summary>
    private void ResetActiveIcon() {
        //アクティブアイコンのリセット
        m_ActiveSkillIcon1.ResetInfo();
        m_ActiveSkillIcon2.ResetInfo();
        m_ActiveSkillIcon3.ResetInfo();
        // Style icons are reset with their slot number and the current guild level, which need
        // m_guildInfo to be loaded first.
        m_ActiveStyleIcon1.ResetInfo(1, GuildLv);
        m_ActiveStyleIcon2.ResetInfo(2, GuildLv);
        m_ActiveStyleIcon3.ResetInfo(3, GuildLv);
    }
    /// <summary>
    /// アクティブアイコンの選択時の処理.
    /// </summary>
    /// <param name="_icon"></param>
    private void IconSelectExec(GuildStatusActiveSkillIcon _icon) {
        // Each icon is told whether it is the selected one, so exactly the matching icon is
        // highlighted; an argument that matches none clears all three.
        m_ActiveSkillIcon1.SelectExec((_icon==m_ActiveSkillIcon1));
        m_ActiveSkillIcon2.SelectExec((_icon == m_ActiveSkillIcon2));
        m_ActiveSkillIcon3.SelectExec((_icon == m_ActiveSkillIcon3));
    }

    /// <summary>
    /// ウィンドウを閉じる.
    /// </summary>
    private IEnumerator WindowClose() {
        // Hides this panel's children and shows the guild info panel. It waits for that panel's
        // bulletin board update to finish before switching this whole object off.
        CommonUtilBase.SetChildActiveRecursively(gameObject, false);
        CommonUtilBase.SetActiveRecursively(GuildManager.m_inst.guildMenu.guildInfo.gameObject, true);
        yield return GuildManager.m_inst.guildMenu.guildInfo.BulletinBoardInfoUpdate();
        AllWindowOnOff(false);
    }

    /// <summary>
    /// ギルド装飾リスト詳細表示.
    /// </summary>
    /// <param name="_style_no">style_no.装飾スタイル選択なしの場合Null.</param>
    private void DispGuildStyleListDetail(int? _style_no) {
        // Hands control to the style list detail panel, passing the chosen style number, or null
        // when opened from the list button, together with the stored status info.
        CommonUtilBase.SetChildActiveRecursively(gameObject, false);
        CommonUtilBase.SetActiveRecursively(GuildManager.m_inst.guildMenu.guildStyleListDetail.gameObject, true);

        GuildManager.m_inst.guildMenu.guildStyleListDetail.InitInfo(_style_no, m_styleStatusInfo);

        // From here on, clicks and the back key on this panel are ignored until InitInfo clears
        // the flag.
        m_eventSkip = true;
    }

    /// <summary>
    /// 本体UIクリック時.
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component) {
        if(m_eventSkip) {
            return;
        }
        StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component) {
        // Buttons are told apart by GameObject name, so these strings must match the object names
        // in the scene; other names do nothing.
        switch (component.name) {
            case "CloseButton":
                yield return WindowClose();
                break;

            case "LvUpButton":
				// レベルアップ
				CommonUtilBase.SetChildActiveRecursively(gameObject, false);
				CommonUtilBase.SetActiveRecursively(
					GuildManager.m_inst.guildMenu.guildLvUpInfo.gameObject,
					true);

				// Waits for the level-up panel to initialise before switching this whole object
				// off.
				yield return GuildManager.m_inst.guildMenu.guildLvUpInfo.InitInfo();

				//ウィンドウ消しておく
				AllWindowOnOff(false);
                break;

            case "GuildStyleListButton":
                DispGuildStyleListDetail(null);
                break;

            default:
                break;
        }
    }

	/// <summary>
	/// バックキー.
	/// Window閉じる.
	/// </summary>
	public override void OnBackKey() {
        if (m_eventSkip) {
            return;
        }
        StartCoroutine(WindowClose());
    }

    /// <summary>
    /// 選択状態に移行する.
    /// </summary>
    private void SetFocus() {
        // Focus order is level-up, style list, then close. Each entry is the parent of a button
        // label, which is taken to be the button object.
        List<GameObject> focus_obj_list = new List<GameObject>();
        focus_obj_list.Add(m_LevelUpBtnLabel.transform.parent.gameObject);
        focus_obj_list.Add(m_GuildStyleListBtnLabel.transform.parent.gameObject);
        focus_obj_list.Add(m_CloseBtnLabel.transform.parent.gameObject);
        UIFocusableComponent.CreateAndSetFocus(focus_obj_list.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }
}
