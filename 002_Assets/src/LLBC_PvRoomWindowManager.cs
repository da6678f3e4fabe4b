/*
 * Drives the PvP room screens. It caches localized labels, counts the player's online party and
 * guild members, and works out which team types the current shop's rules allow. It then builds
 * five window prefabs, all hidden, and shows one of them. Start runs these steps in order behind a
 * connect dialog, and the static inst exposes the shared text, counts and player data to other
 * code. The Open methods swap windows by hiding the one held in m_NowWindow, showing the target
 * and starting its Init; Close destroys them all.
 */
using System.Collections;
using System.Collections.Generic;
using UGUI;
using UnityEngine;


public class PvRoomWindowManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in Close; when several instances exist, only the most recently
    /// awoken one is held here.
    /// </summary>
    public static PvRoomWindowManager inst;

    /// <summary>
    /// GameObject of the window currently shown. Every Open method deactivates it first, so
    /// CreateWindow must have assigned it before any of them is called.
    /// </summary>
    private GameObject m_NowWindow;
    private PvRoomSearchWindow m_SearchWindow;
    private PvRoomDetailWindow m_DetailWindow;
    private PvRoomCreateWindow m_CreateWindow;
    private PvRoomPassInputWindow m_PassInputWindow;
    private PvRoomCountResultWindow m_CountResultWindow;

    private PvpRoomInfo m_RoomInfo;

    private int m_MyPlayerLevel;
    /// <summary>
    /// Zero until the status reply at the end of Start has been received.
    /// </summary>
    public int PlayerLevel { get { return m_MyPlayerLevel; } }

    private int m_MyPlayerJob;
    private FeaturesElement m_jobInfo;
    /// <summary>
    /// Returns an empty string while no job entry is held, for example before the status reply or
    /// when FindByJobID finds nothing.
    /// </summary>
    public string JobName { get { return m_jobInfo != null ? m_jobInfo.name : string.Empty; } }
    
    private GuildInfo m_guildInfo;
    /// <summary>
    /// Both guild properties read m_guildInfo, which is assigned only inside the GetGuildInfo
    /// callback.
    /// </summary>
    public string GuildName { get { return m_guildInfo.name; } }
    public bool GuildEnable { get { return m_guildInfo.enable; } }

    /// <summary>
    /// These count online members only, and GetPartyMemberCnt and GetGuildInfo recompute them from
    /// zero on each call.
    /// </summary>
    private int m_party_member_cnt;
    private int m_guild_member_cnt;

    public int PartyMemberCnt { get { return m_party_member_cnt; } }
    public int GuildMemberCnt { get { return m_guild_member_cnt; } }

    /// <summary>
    /// A team type is offered only when at least one member is online and a rule of that type
    /// exists. For example, a party rule with 0 party members online still gives false.
    /// </summary>
    public bool isChooseableParty { get { return (0 < PartyMemberCnt && _isChooseableParty); } }
    public bool isChooseableGuild { get { return (0 < GuildMemberCnt && _isChooseableGuild); } }
    /// <summary>
    /// Set by CheckChooseableTeamType and never reset to false anywhere in this class.
    /// </summary>
    private bool _isChooseableParty;
    private bool _isChooseableGuild;

    private int m_shopNo;
    private bool m_enableLeagueMode;//派閥対抗戦 チーム選択表示フラグ

    /// <summary>
    /// Shop whose rules CheckChooseableTeamType reads during Start, so it must be assigned before
    /// Start reaches that step.
    /// </summary>
    public int NPCShopNo
    {
        get { return m_shopNo; }
        set { m_shopNo = value; }
    }

    private bool m_isEventPvP;
    /// <summary>
    /// When true, CheckChooseableTeamType skips every rule whose shopNo is 0.
    /// </summary>
    public bool IsEventPvP { get { return m_isEventPvP; } set { m_isEventPvP = value; } }

    public bool isEnableLeagueMode { get { return m_enableLeagueMode; } }

    /// <summary>
    /// Each member's default integer value (0 upward in declaration order) is its key in
    /// m_TextDict. Inserting a member shifts every later key and needs a matching assignment in
    /// LoadText.
    /// </summary>
    public enum TEXT_KEY
    {
        //閲覧画面
        SCH_LEFT_TITLE,
        SCH_LEFT_COUNT_TITLE,
        SCH_RIGHT_TITLE,

        SCH_ROOM_CREATE,
        SCH_QUICK_IN,
        SCH_UPDATE,
        SCH_ALL,
        SCH_GUILD,
        SCH_TEAM_DEATH,
        SCH_LEADER,
        SCH_TEAM_DESTROY,
        SCH_GUILD_DEATH,
        SCH_WAIT,
        SCH_PLAYING,

        //通常戦戦績閲覧
        SCH_COUNT_RESULT,
        SCH_COUNT_MODE_LABEL,
        SCH_COUNT_MODE_OFF,
        SCH_COUNT_MODE_ON,

        //派閥対抗戦閲覧
        SCH_LEAGUE_MODE_ON,

        //連勝記録
        SCH_CNTWIN_TITLE,
        SCH_CNTWIN_MSG,
        SCH_CNTWIN_CHECK,

        BAR_NON_RULE,
        SCHD_NON_RULE_TITLE,
        SCHD_NON_RULE_MSG,

        SCHD_IN,
        SCHD_QUICK_TITLE,
        SCHD_QUICK_MSG,

        //作成画面
        CRE_LEFT_TITLE,
        CRE_RIGHT_TITLE,
        CRE_CREATE,
        CRE_JOIN_NUM,
        CRE_HUNDRED,
        CRE_PASS,
        CRE_START_TIME,
        CRE_MEMBER_JOIN_NUM,
        CRE_KILL,
        CRE_MINUTES,
        CRE_PERSON,
        CRE_TARGET_KILL,
        CRE_LIMIT_TIME,
        CRE_MINUTE_LATER,
        CRE_MAP_SELECT,

        CRE_TEAM_TYPE_SELECT,
        CRE_TEAM_TYPE_FREE,
        CRE_TEAM_TYPE_PARTY,
        CRE_TEAM_TYPE_GUILD,

        //PASSマネージャー
        PASSIN_TAP,

        //パスワード設定
        PASS_TITLE,
        PASS_MSG,

        //完了ウィンドウ
        CRED_COMP_TITLE,
        CRED_ROOM_COMP_MSG,
        CRED_CREATE,
        CRED_GUILD_FAIL_MSG,
        CRED_FAIL_MSG,

        //詳細画面
        DET_RIGHT_TITLE,
        DET_PERSON_NUM,
        DET_START_TIME,
        DET_PLAYING,
        DET_REDIST_DEL,
        DET_REDIST,
        DET_IN,
        DET_RULE_SETTING,
        DET_RULE_DESC,
        DET_LIMIT_TIME,
        DET_TARGET_KILL,
        DET_MINUTES,
        DET_KILL,
        DET_FIELD_NAME,
        DET_TEAM_TYPE,
        DET_TEAM_TYPE_DESC_FREE,
        DET_TEAM_TYPE_DESC_PARTY,
        DET_TEAM_TYPE_DESC_GUILD,

        //詳細画面お知らせ
        DETD_FILED_IN_TITILE,
        DETD_FAIL_IN,
        DETD_REDIST_TITLE,
        DETD_FAIL_REDIST_MSG,
        DETD_REDIST_DEL_TITLE,
        DETD_REDIST_DEL_MSG,
        DETD_CONECT_FAIL_MSG,
        DETD_YN_REDIST_DEL,
        DETD_REDIST_DEL_BUTTON,
        DETD_YN_IN,
        DETD_ROOM_DEL_TITLE,
        DETD_ROOM_DEL_MSG,
        DETD_PASS_FAIL_MSG,
        DETD_REDIST_FAIL_TITLE,
        DETD_ALREADY_GAMESET_MSG,
        DETD_GUILD_OVER_MSG,

        //戦績閲覧画面
        CNT_RESULT_JOB,
        CNT_RESULT_GUILD,
        CNT_RESULT_RESULT_TITLE,
        CNT_RESULT_TOTAL_PLAY_TITLE,
        CNT_RESULT_DAY_PLAY_TITLE,
        CNT_RESULT_WIN_RATE_TITLE,
        CNT_RESULT_KD_TITLE,
        CNT_RESULT_COUNT,
        CNT_RESULT_FAIL,

        CLOSE,
        BACK,
        OK,
        YES,
        NO,
        CANCEL
    };

    /// <summary>
    /// Label cache keyed by (int)TEXT_KEY, filled once by LoadText during Awake.
    /// </summary>
    public CompactDictionary<int, string> m_TextDict;

    private void LoadText()
    {
        m_TextDict = new CompactDictionary<int, string>();

        // Seeds one entry per TEXT_KEY member so keys 0 to count-1 all exist before the
        // assignments below. Any key not overwritten below keeps this seed value.
        for (int i = 0; i < System.Enum.GetNames(typeof(TEXT_KEY)).Length; ++i)
        {
            string temp_string = "aa";
            m_TextDict.Add(i, temp_string);
        }

        // Each assignment maps one TEXT_KEY to its StringTable entry. Most keys use PVP_ROOM_
        // entries, while OK, YES and NO reuse the COMMON_ entries.
        m_TextDict[((int)TEXT_KEY.SCH_LEFT_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_LEFT_TITLE);
        m_TextDict[((int)TEXT_KEY.SCH_LEFT_COUNT_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_LEFT_COUNT_TITLE);
        m_TextDict[((int)TEXT_KEY.SCH_RIGHT_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_RIGHT_TITLE);
        m_TextDict[((int)TEXT_KEY.SCH_ROOM_CREATE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_ROOM_CREATE);
        m_TextDict[((int)TEXT_KEY.SCH_QUICK_IN)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_QUICK_IN);
        m_TextDict[((int)TEXT_KEY.SCH_UPDATE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_UPDATE);
        m_TextDict[((int)TEXT_KEY.SCH_ALL)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_ALL);
        m_TextDict[((int)TEXT_KEY.SCH_GUILD)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_GUILD);
        m_TextDict[((int)TEXT_KEY.SCH_TEAM_DEATH)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_TEAM_DEATH);
        m_TextDict[((int)TEXT_KEY.SCH_LEADER)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_LEADER);
        m_TextDict[((int)TEXT_KEY.SCH_TEAM_DESTROY)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_TEAM_DESTROY);
        m_TextDict[((int)TEXT_KEY.SCH_GUILD_DEATH)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_GUILD_DEATH);
        m_TextDict[((int)TEXT_KEY.SCH_WAIT)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_WAIT);
        m_TextDict[((int)TEXT_KEY.SCH_PLAYING)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_PLAYING);
        m_TextDict[((int)TEXT_KEY.SCH_COUNT_RESULT)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_COUNT_RESULT);
        m_TextDict[((int)TEXT_KEY.SCH_COUNT_MODE_LABEL)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_COUNT_MODE_LABEL);
        m_TextDict[((int)TEXT_KEY.SCH_COUNT_MODE_OFF)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_COUNT_MODE_OFF);
        m_TextDict[((int)TEXT_KEY.SCH_COUNT_MODE_ON)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_COUNT_MODE_ON);
        m_TextDict[((int)TEXT_KEY.SCH_LEAGUE_MODE_ON)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_LEAGUE_MODE_ON);
        m_TextDict[((int)TEXT_KEY.SCH_CNTWIN_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_CNTWIN_TITLE);
        m_TextDict[((int)TEXT_KEY.SCH_CNTWIN_MSG)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_CNTWIN_MSG);
        m_TextDict[((int)TEXT_KEY.SCH_CNTWIN_CHECK)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCH_CNTWIN_CHECK);
        m_TextDict[((int)TEXT_KEY.BAR_NON_RULE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_BAR_NON_RULE);
        m_TextDict[((int)TEXT_KEY.SCHD_NON_RULE_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCHD_NON_RULE_TITLE);
        m_TextDict[((int)TEXT_KEY.SCHD_NON_RULE_MSG)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCHD_NON_RULE_MSG);
        m_TextDict[((int)TEXT_KEY.SCHD_IN)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCHD_IN);
        m_TextDict[((int)TEXT_KEY.SCHD_QUICK_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCHD_QUICK_TITLE);
        m_TextDict[((int)TEXT_KEY.SCHD_QUICK_MSG)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_SCHD_QUICK_MSG);

        m_TextDict[((int)TEXT_KEY.CRE_LEFT_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRE_LEFT_TITLE);
        m_TextDict[((int)TEXT_KEY.CRE_RIGHT_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRE_RIGHT_TITLE);
        m_TextDict[((int)TEXT_KEY.CRE_CREATE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRE_CREATE);
        m_TextDict[((int)TEXT_KEY.CRE_JOIN_NUM)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRE_JOIN_NUM);
        m_TextDict[((int)TEXT_KEY.CRE_HUNDRED)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRE_HUNDRED);
        m_TextDict[((int)TEXT_KEY.CRE_PASS)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRE_PASS);
        m_TextDict[((int)TEXT_KEY.CRE_START_TIME)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRE_START_TIME);
        m_TextDict[((int)TEXT_KEY.CRE_MEMBER_JOIN_NUM)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRE_MEMBER_JOIN_NUM);
        m_TextDict[((int)TEXT_KEY.CRE_KILL)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRE_KILL);
        m_TextDict[((int)TEXT_KEY.CRE_MINUTES)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRE_MINUTES);
        m_TextDict[((int)TEXT_KEY.CRE_PERSON)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRE_PERSON);
        m_TextDict[((int)TEXT_KEY.CRE_TARGET_KILL)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRE_TARGET_KILL);
        m_TextDict[((int)TEXT_KEY.CRE_LIMIT_TIME)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRE_LIMIT_TIME);
        m_TextDict[((int)TEXT_KEY.CRE_MINUTE_LATER)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRE_MINUTE_LATER);
        m_TextDict[((int)TEXT_KEY.CRE_MAP_SELECT)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRE_MAP_SELECT);

        m_TextDict[((int)TEXT_KEY.CRE_TEAM_TYPE_SELECT)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRE_TEAM_TYPE_SELECT);
        m_TextDict[((int)TEXT_KEY.CRE_TEAM_TYPE_FREE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRE_TEAM_TYPE_FREE);
        m_TextDict[((int)TEXT_KEY.CRE_TEAM_TYPE_PARTY)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRE_TEAM_TYPE_PARTY);
        m_TextDict[((int)TEXT_KEY.CRE_TEAM_TYPE_GUILD)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRE_TEAM_TYPE_GUILD);

        m_TextDict[((int)TEXT_KEY.PASSIN_TAP)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_PASSIN_TAP);
        m_TextDict[((int)TEXT_KEY.PASS_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_PASS_TITLE);
        m_TextDict[((int)TEXT_KEY.PASS_MSG)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_PASS_MSG);

        m_TextDict[((int)TEXT_KEY.CRED_COMP_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRED_COMP_TITLE);
        m_TextDict[((int)TEXT_KEY.CRED_ROOM_COMP_MSG)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRED_ROOM_COMP_MSG);
        m_TextDict[((int)TEXT_KEY.CRED_CREATE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRED_CREATE);
        m_TextDict[((int)TEXT_KEY.CRED_GUILD_FAIL_MSG)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRED_GUILD_FAIL_MSG);
        m_TextDict[((int)TEXT_KEY.CRED_FAIL_MSG)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CRED_FAIL_MSG);

        m_TextDict[((int)TEXT_KEY.DET_RIGHT_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DET_RIGHT_TITLE);
        m_TextDict[((int)TEXT_KEY.DET_PERSON_NUM)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DET_PERSON_NUM);
        m_TextDict[((int)TEXT_KEY.DET_START_TIME)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DET_START_TIME);
        m_TextDict[((int)TEXT_KEY.DET_PLAYING)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DET_PLAYING);
        m_TextDict[((int)TEXT_KEY.DET_REDIST_DEL)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DET_REDIST_DEL);
        m_TextDict[((int)TEXT_KEY.DET_REDIST)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DET_REDIST);
        m_TextDict[((int)TEXT_KEY.DET_IN)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DET_IN);
        m_TextDict[((int)TEXT_KEY.DET_RULE_SETTING)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DET_RULE_SETTING);
        m_TextDict[((int)TEXT_KEY.DET_RULE_DESC)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DET_RULE_DESC);
        m_TextDict[((int)TEXT_KEY.DET_LIMIT_TIME)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DET_LIMIT_TIME);
        m_TextDict[((int)TEXT_KEY.DET_TARGET_KILL)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DET_TARGET_KILL);
        m_TextDict[((int)TEXT_KEY.DET_MINUTES)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DET_MINUTES);
        m_TextDict[((int)TEXT_KEY.DET_KILL)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DET_KILL);
        m_TextDict[((int)TEXT_KEY.DET_FIELD_NAME)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DET_FIELD_NAME);

        m_TextDict[((int)TEXT_KEY.DET_TEAM_TYPE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DET_TEAM_TYPE);
        m_TextDict[((int)TEXT_KEY.DET_TEAM_TYPE_DESC_FREE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DET_TEAM_TYPE_DESC_FREE);
        m_TextDict[((int)TEXT_KEY.DET_TEAM_TYPE_DESC_PARTY)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DET_TEAM_TYPE_DESC_PARTY);
        m_TextDict[((int)TEXT_KEY.DET_TEAM_TYPE_DESC_GUILD)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DET_TEAM_TYPE_DESC_GUILD);

        m_TextDict[((int)TEXT_KEY.DETD_FILED_IN_TITILE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DETD_FILED_IN_TITILE);
        m_TextDict[((int)TEXT_KEY.DETD_FAIL_IN)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DETD_FAIL_IN);
        m_TextDict[((int)TEXT_KEY.DETD_REDIST_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DETD_REDIST_TITLE);
        m_TextDict[((int)TEXT_KEY.DETD_FAIL_REDIST_MSG)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DETD_FAIL_REDIST_MSG);
        m_TextDict[((int)TEXT_KEY.DETD_REDIST_DEL_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DETD_REDIST_DEL_TITLE);
        m_TextDict[((int)TEXT_KEY.DETD_REDIST_DEL_MSG)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DETD_REDIST_DEL_MSG);
        m_TextDict[((int)TEXT_KEY.DETD_CONECT_FAIL_MSG)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DETD_CONECT_FAIL_MSG);
        m_TextDict[((int)TEXT_KEY.DETD_YN_REDIST_DEL)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DETD_YN_REDIST_DEL);
        m_TextDict[((int)TEXT_KEY.DETD_REDIST_DEL_BUTTON)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DETD_REDIST_DEL_BUTTON);
        m_TextDict[((int)TEXT_KEY.DETD_YN_IN)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DETD_YN_IN);
        m_TextDict[((int)TEXT_KEY.DETD_ROOM_DEL_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DETD_ROOM_DEL_TITLE);
        m_TextDict[((int)TEXT_KEY.DETD_ROOM_DEL_MSG)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DETD_ROOM_DEL_MSG);
        m_TextDict[((int)TEXT_KEY.DETD_PASS_FAIL_MSG)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DETD_PASS_FAIL_MSG);
        m_TextDict[((int)TEXT_KEY.DETD_REDIST_FAIL_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DETD_REDIST_FAIL_TITLE);
        m_TextDict[((int)TEXT_KEY.DETD_ALREADY_GAMESET_MSG)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DETD_ALREADY_GAMESET_MSG);
        m_TextDict[((int)TEXT_KEY.DETD_GUILD_OVER_MSG)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_DETD_GUILD_OVER_MSG);

        m_TextDict[((int)TEXT_KEY.CNT_RESULT_JOB)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CNT_RESULT_JOB);
        m_TextDict[((int)TEXT_KEY.CNT_RESULT_GUILD)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CNT_RESULT_GUILD);
        m_TextDict[((int)TEXT_KEY.CNT_RESULT_RESULT_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CNT_RESULT_RESULT_TITLE);
        m_TextDict[((int)TEXT_KEY.CNT_RESULT_TOTAL_PLAY_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CNT_RESULT_TOTAL_PLAY_TITLE);
        m_TextDict[((int)TEXT_KEY.CNT_RESULT_DAY_PLAY_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CNT_RESULT_DAY_PLAY_TITLE);
        m_TextDict[((int)TEXT_KEY.CNT_RESULT_WIN_RATE_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CNT_RESULT_WIN_RATE_TITLE);
        m_TextDict[((int)TEXT_KEY.CNT_RESULT_KD_TITLE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CNT_RESULT_KD_TITLE);
        m_TextDict[((int)TEXT_KEY.CNT_RESULT_COUNT)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CNT_RESULT_COUNT);
        m_TextDict[((int)TEXT_KEY.CNT_RESULT_FAIL)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CNT_RESULT_FAIL);

        m_TextDict[((int)TEXT_KEY.CLOSE)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CLOSE);
        m_TextDict[((int)TEXT_KEY.BACK)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_BACK);
        m_TextDict[((int)TEXT_KEY.OK)] = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);
        m_TextDict[((int)TEXT_KEY.YES)] = StringTable.GetStringTable(StringTable.TableData.COMMON_YES);
        m_TextDict[((int)TEXT_KEY.NO)] = StringTable.GetStringTable(StringTable.TableData.COMMON_NO);
        m_TextDict[((int)TEXT_KEY.CANCEL)] = StringTable.GetStringTable(StringTable.TableData.PVP_ROOM_CANCEL);
    }

    /// <summary>
    /// Text is loaded before inst is published, so anything that reaches the manager through inst
    /// finds the dictionary filled. The league-mode flag is read once here and cached for the
    /// object's lifetime.
    /// </summary>
    private void Awake()
    {
        LoadText();

        inst = this;
        m_enableLeagueMode = LeagueUtil.IsEnableLeagueMode();
    }

    /// <summary>
    /// Runs after Awake as a coroutine, and each yield waits for the step before it to finish.
    /// Member counts and guild info are therefore in place before CheckChooseableTeamType, and the
    /// windows exist before the status request is sent.
    /// </summary>
    private IEnumerator Start()
    {
        // The connect dialog stays up through every request below and is removed only after the
        // status reply.
        CommonUtilBase.CreateConnectDialog();

        yield return GetPartyMemberCnt();
        yield return GetGuildInfo();

        // The chooseable getters that this method checks also test the member counts, so the two
        // count requests have to run first.
        CheckChooseableTeamType();

        yield return StartCoroutine(CreateWindow());

        // Level, job and job entry are filled only here, after CreateWindow has returned. Windows
        // whose Init started inside CreateWindow may therefore still see PlayerLevel as 0 and
        // JobName as empty.
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
            (obj) =>
            {
                m_MyPlayerLevel = obj.inBaseLv;
                m_MyPlayerJob = obj.inJobNo;
                m_jobInfo = GlobalResources.instance.featuresData.FindByJobID(m_MyPlayerJob);
            },
            new ChrStatRequestPacket());

        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// Scans the shop's rules and turns on the guild or party flag when a rule of that type is
    /// found. A type with no online members keeps failing the getter check and is set again on
    /// later rules, but the result is unchanged.
    /// </summary>
    private void CheckChooseableTeamType()
    {
        var rule = GlobalResources.instance.pvRuleData.findShopNoList(NPCShopNo);
        for(int i = 0; i < rule.Count; i++)
        {
            // Example: with IsEventPvP true and rules {shopNo 0, GUILD} and {shopNo 5, PARTY},
            // only the party flag is set.
            if (IsEventPvP && rule[i].shopNo == 0) { continue; }
            // The else-if lets one rule set at most one flag, which is enough because each rule
            // carries a single teamType.
            if (!isChooseableGuild && (rule[i].teamType == (byte)PvRuleElement.TeamType.GUILD)) _isChooseableGuild = true;
            else if (!isChooseableParty && (rule[i].teamType == (byte)PvRuleElement.TeamType.PARTY)) _isChooseableParty = true;
        }
    }

    /// <summary>
    /// Builds all five windows up front, each hidden, then chooses which one to show from the
    /// player's reservation state.
    /// </summary>
    private IEnumerator CreateWindow()
    {
        Transform trans = null;

        {
            // Each window keeps its prefab x and y but gets a z of -1. It is deactivated right
            // after creation so that only the chosen window becomes visible.
            m_SearchWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvRoomCreate/PvRoomSearchWindow")
                .GetComponent<PvRoomSearchWindow>();
            trans = m_SearchWindow.transform;
            trans.localPosition = new Vector3(
                trans.localPosition.x,
                trans.localPosition.y,
                -1
                );
            m_SearchWindow.gameObject.SetActive(false);
        }
        {
            m_CreateWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvRoomCreate/PvRoomCreateWindow")
                .GetComponent<PvRoomCreateWindow>();
            trans = m_CreateWindow.transform;
            trans.localPosition = new Vector3(
                trans.localPosition.x,
                trans.localPosition.y,
                -1
                );
            m_CreateWindow.gameObject.SetActive(false);
        }

        {
            m_DetailWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvRoomCreate/PvRoomDetailWindow")
                .GetComponent<PvRoomDetailWindow>();
            trans = m_DetailWindow.transform;
            trans.localPosition = new Vector3(
               trans.localPosition.x,
               trans.localPosition.y,
               -1
               );
            m_DetailWindow.gameObject.SetActive(false);
        }

        {
            m_PassInputWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvRoomCreate/PvRoomPassInputWindow")
                .GetComponent<PvRoomPassInputWindow>();
            trans = m_PassInputWindow.transform;
            trans.localPosition = new Vector3(
               trans.localPosition.x,
               trans.localPosition.y,
               -1
               );
            m_PassInputWindow.gameObject.SetActive(false);
        }

        {
            m_CountResultWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvRoomCreate/PvRoomCountResultWindow")
                .GetComponent<PvRoomCountResultWindow>();
            trans = m_CountResultWindow.transform;
            trans.localPosition = new Vector3(
               trans.localPosition.x,
               trans.localPosition.y,
               -1
               );
            m_CountResultWindow.gameObject.SetActive(false);
        }

        //共通API
        long uid = 0;
        //通常戦のみでチェック
        yield return CommonApi.PvpListRoomStart(
            res => { uid = res.reserve_map_uid; },
            serch_organize_type: 0,
            search_teamType: PvRuleElement.TeamType.SEACH_INVALID,
            is_count_mode: false
            );
        // A nonzero reserve_map_uid means the player already holds a reservation. The count-mode
        // list is queried only when the normal-mode list returned 0, so a normal reservation takes
        // precedence.
        if( uid == 0)
        {
            //他もチェック
            yield return CommonApi.PvpListRoomStart(
                res => { uid = res.reserve_map_uid; },
                serch_organize_type: 0,
                search_teamType: PvRuleElement.TeamType.SEACH_INVALID,
                is_count_mode: true
                );
        }

        // With a reservation, the detail window opens in Remove mode for that uid. Otherwise the
        // search window builds its bar before Init.
        if (uid != 0)
        {
            m_DetailWindow.gameObject.SetActive(true);
            StartCoroutine(
                m_DetailWindow.Init(PvRoomDetailWindow.Mode.Remove, uid)
                );

            m_NowWindow = m_DetailWindow.gameObject;
        }
        else
        {
            m_SearchWindow.gameObject.SetActive(true);
            // CreateBar is called only on this first opening; later OpenSearchWindow calls go
            // straight to Init.
            m_SearchWindow.CreateBar();

            StartCoroutine(
                m_SearchWindow.Init()
                );

            m_NowWindow = m_SearchWindow.gameObject;
        }
    }

    /// <summary>
    /// uID is passed unchanged to Init and may be null. Init runs on this manager's coroutine
    /// runner, so it keeps running even if the detail window is deactivated again before it ends.
    /// </summary>
    public void OpenDetailWindow(PvRoomDetailWindow.Mode mode, long? uID)
    {
        m_NowWindow.SetActive(false);

        m_DetailWindow.gameObject.SetActive(true);

        StartCoroutine(
            m_DetailWindow.Init(mode, uID)
            );

        m_NowWindow = m_DetailWindow.gameObject;
    }

    /// <summary>
    /// Same swap as OpenDetailWindow, but Init is called without a count mode, unlike
    /// OpenSearchWindow_SetCountMode.
    /// </summary>
    public void OpenSearchWindow()
    {
        m_NowWindow.SetActive(false);

        m_SearchWindow.gameObject.SetActive(true);

        StartCoroutine(
            m_SearchWindow.Init()
            );

        m_NowWindow = m_SearchWindow.gameObject;
    }

    /// <summary>
    /// Unlike the other Open methods, Init here is an ordinary call that finishes before
    /// m_NowWindow is updated.
    /// </summary>
    public void OpenCreateWindow(bool _countMode)
    {
        m_NowWindow.SetActive(false);

        m_CreateWindow.gameObject.SetActive(true);
        m_CreateWindow.Init(_countMode);

    m_NowWindow = m_CreateWindow.gameObject;
}

    /// <summary>
    /// Init starts as a coroutine, so the window is active and m_NowWindow points to it before Init
    /// has run to completion.
    /// </summary>
    public void OpenCountResultWindow()
    {
        m_NowWindow.SetActive(false);

        m_CountResultWindow.gameObject.SetActive(true);

        StartCoroutine(
            m_CountResultWindow.Init()
            );

        m_NowWindow = m_CountResultWindow.gameObject;
    }

    /// <summary>
    /// Same as OpenSearchWindow except that the requested count mode is passed to Init.
    /// </summary>
    public void OpenSearchWindow_SetCountMode(PvRoomSearchWindow.COUNT_MODE mode)
    {
        m_NowWindow.SetActive(false);

        m_SearchWindow.gameObject.SetActive(true);

        StartCoroutine(
            m_SearchWindow.Init(mode)
            );

        m_NowWindow = m_SearchWindow.gameObject;
    }

    /// <summary>
    /// Unity defers Destroy to the end of the frame, so the windows and this object still exist for
    /// the rest of the current frame. inst is cleared at once, so later lookups find no manager.
    /// </summary>
    public void Close()
    {
        UnityEngine.Object.Destroy(m_SearchWindow.gameObject);
        UnityEngine.Object.Destroy(m_CreateWindow.gameObject);
        UnityEngine.Object.Destroy(m_DetailWindow.gameObject);
        UnityEngine.Object.Destroy(m_PassInputWindow.gameObject);
        UnityEngine.Object.Destroy(m_CountResultWindow.gameObject);
        UnityEngine.Object.Destroy(this.gameObject);

        inst = null;
    }

    /// <summary>
    /// Loads the timer prefab from Resources and instantiates it without a parent. The call then
    /// relies on PvStartTimer.inst having been set by the new instance by the time Instantiate
    /// returns; time and id are passed on unchanged.
    /// </summary>
    public void TimeManagerCreate(int time, long id)
    {
        var temp = Resources.Load("ui/PvRoomCreate/PvStartTimer");

        Instantiate(temp);

        PvStartTimer.inst.Init(time, id);
    }

    /// <summary>
    /// The count is reset before the request so repeated calls do not add up. Only members flagged
    /// logined are counted, so a party of 4 with 3 logged in gives 3.
    /// </summary>
    public IEnumerator GetPartyMemberCnt()
    {
        m_party_member_cnt = 0;

        yield return CommonApi.GetPartyMemberListStart((in_memberInfoS, in_leaderInfo) =>
        {
            for (int i = 0; i < in_memberInfoS.Length; ++i)
            {
                if (in_memberInfoS[i].logined)
                {
                    ++m_party_member_cnt;
                }
            }
        },
        true
        );
    }

    /// <summary>
    /// Counts members whose login_active is set, starting from zero on each call, and stores the
    /// guild info from the same reply. If the callback never runs, the count stays 0 and
    /// m_guildInfo keeps its earlier value.
    /// </summary>
    public IEnumerator GetGuildInfo()
    {
        m_guild_member_cnt = 0;

        yield return CommonApi.GetGuildInfoStart((in_info, memberInfo) =>
        {
            for(int i = 0; i < memberInfo.Length; i++)
            {
                if (memberInfo[i].login_active) m_guild_member_cnt++;
            }
            m_guildInfo = in_info;
        },
        0,
        true,
        true,
        false
        );
    }
}
