/*
 * Draws a paged debug panel for the defense-battle features, using immediate-mode GUI and the
 * layout sizes passed into OnGUI_Draw. Each button either starts a coroutine or sends a slash
 * command through CommonApi.ChatSay. A coroutine awaits a CommonApi request and posts the response
 * into chat as a system announcement; the state-0 slash commands are followed by a status query.
 * Text fields are reparsed into int fields on every draw. In each row the button is drawn before
 * its field, so a press uses the value parsed and clamped on the previous draw. The page index
 * state selects which group of rows is drawn below the header row.
 */
using System.Collections;
using System.Linq;
using UnityEngine;


public class DefenseDebug : MonoBehaviour
{
    /// <summary>
    /// Current page, kept between 0 and stateMax - 1; the arrow buttons wrap it around instead of
    /// stopping at either end.
    /// </summary>
    private int state = 0;
    /// <summary>
    /// Number of pages. OnGUI_Draw has branches for pages 0 to 3, so a larger value would give
    /// pages that show only the header row.
    /// </summary>
    private int stateMax = 4;

    // ステータスデバッグ用
    private int stamina = 3;
    /// <summary>
    /// Value sent by the item-use-count button, clamped between 0 and GetUseRecoverItemUseMax on
    /// each +1 or -1 press.
    /// </summary>
    private int useCount = 0;

    // 防衛戦結果用防衛戦ID
    private string inputScore = "-1";
    /// <summary>
    /// -1 stands for "no score": the win and lose buttons then send their command with an empty
    /// argument.
    /// </summary>
    private int score = -1;

    // 防衛戦開始用防衛戦ID
    private int id = 1;
    /// <summary>
    /// The string is what the text field shows and edits; the int is reparsed from it on every draw
    /// and falls back to 1 when the text is not a number. The other input pairs below follow the
    /// same pattern.
    /// </summary>
    private string inputID = "1";

    // 防衛戦ランキング取得用防衛戦ID
    private int rankingID = 1;
    private string inputRankingID = "1";

    // 防衛戦ランキング詳細取得用行番号
    private int dataNo = 1;
    private string inputDataNo = "1";

    // 防衛戦ランキング報酬送信用防衛戦ID
    private int rewardRankingID = 1;
    private string inputRewardRankingID = "1";

    // アイテム使用用アイテムNO
    private int useItemNo = 900000309;
    private string inputUseItemNo = "900000309";

    /// <summary>
    /// Reads the cap from the constant table and parses the entry's first value string; returns 3
    /// when the entry is missing. int.Parse throws if that string is not a valid integer.
    /// </summary>
    private int GetStaminaMax()
    {
        var ele = GlobalResources.instance.constData.Find(GameConstants.DEFENSE_STAMINA_MAX);
        return ele != null ? int.Parse(ele.value[0]) : 3;
    }

    /// <summary>
    /// Same lookup as GetStaminaMax, for the limit on recovery-item uses, also defaulting to 3 when
    /// the entry is absent.
    /// </summary>
    private int GetUseRecoverItemUseMax()
    {
        var ele = GlobalResources.instance.constData.Find(GameConstants.DEFENSE_RECOVER_ITEM_USE_LIMIT);
        return ele != null ? int.Parse(ele.value[0]) : 3;
    }

    public void OnGUI_Draw(float cx, float bw, float bm, float bh, float wy)
    {
        int colmax = 4;
        // The left edge centres four columns of width bw with three gaps of bm on cx, while the
        // area itself is six buttons wide and twelve tall. For example, cx=400, bw=100, bm=10
        // gives x = 400 - (400 + 30) / 2 = 185.
        var rect = new Rect(cx - (bw * colmax + bm * (colmax - 1)) / 2.0f, wy, bw * 6, bh * 12);
        GUILayout.BeginArea(rect);

        GUILayout.BeginHorizontal();
        {
            if (GUILayout.Button("<", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                this.state--;
                if (this.state < 0)
                {
                    // Stepping back from the first page wraps to the last one, which is page 3
                    // when stateMax is 4.
                    this.state = this.stateMax - 1;
                }
            }

            // Label-only button with an empty handler; it shows the page 1-based, e.g. "1/4" for
            // state 0.
            if (GUILayout.Button(string.Format("防衛戦\n{0}/{1}", this.state + 1, this.stateMax), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
            }

            if (GUILayout.Button(">", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                this.state++;
                if (this.state >= this.stateMax)
                {
                    this.state = 0;
                }
            }
        }
        GUILayout.EndHorizontal();

        if (this.state == 0)
        {
            GUILayout.BeginHorizontal();
            {


                if (GUILayout.Button("防衛戦用データ\n作成通信", GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    CommonUtilBase.StartCoroutine(this.Test_DefenseDataInitStart());
                }

                if (GUILayout.Button("防衛戦用データ\n取得通信", GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    CommonUtilBase.StartCoroutine(this.Test_DefenseStatusGetStart());
                }

                if (GUILayout.Button("防衛戦参加権\n情報取得", GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    CommonApi.ChatSay(ChatType.SYSTEM, "/getDefenseSt", 0);
                }

                if (GUILayout.Button("防衛戦参加権\n管理データ\n情報削除", GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    CommonApi.ChatSay(ChatType.SYSTEM, "/delDefenseInfo", 0);
                }
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            {
                if (GUILayout.Button("参加権\n最終回復時間\n前日指定", GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setDefenseStHlTime {0}", 1), 0);// 現在の時刻 - 1日
                    // Each set command is followed by a status query, so the new server-side
                    // values come back in chat right away.
                    CommonApi.ChatSay(ChatType.SYSTEM, "/getDefenseSt", 0);
                }

                // This button and the next one send the same stamina value, each with a different
                // command.
                if (GUILayout.Button(string.Format("参加権数\n設定({0})", this.stamina), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setDefenseSt {0}", this.stamina), 0);
                    CommonApi.ChatSay(ChatType.SYSTEM, "/getDefenseSt", 0);
                }

                if (GUILayout.Button(string.Format("アイテムによる\n参加権数\n設定({0})", this.stamina), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setDefenseItemSt {0}", this.stamina), 0);
                    CommonApi.ChatSay(ChatType.SYSTEM, "/getDefenseSt", 0);
                }

                if (GUILayout.Button(string.Format("参加権数+1"), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    // The cap is read from constant data on every press, so lowering the cap pulls
                    // the value down on the next press. For example, with a cap of 3 and stamina
                    // at 3, +1 keeps it at 3.
                    this.stamina = Mathf.Clamp(this.stamina + 1, 0, this.GetStaminaMax());
                }

                if (GUILayout.Button(string.Format("参加権数-1"), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    this.stamina = Mathf.Clamp(this.stamina - 1, 0, this.GetStaminaMax());
                }
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            {
                if (GUILayout.Button("参加権使用回数\n回復時間\n前日指定", GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setDefenseCntRstTime {0}", 1), 0);// 現在の時刻 - 1日
                    CommonApi.ChatSay(ChatType.SYSTEM, "/getDefenseSt", 0);
                }

                if (GUILayout.Button(string.Format("参加権\n回復アイテム\n使用回数設定({0})", this.useCount), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setDefenseCnt {0}", this.useCount), 0);
                    CommonApi.ChatSay(ChatType.SYSTEM, "/getDefenseSt", 0);
                }

                if (GUILayout.Button(string.Format("使用回数+1"), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    // With the default limit of 3, repeated presses go 0, 1, 2, 3, 3; -1 from 0
                    // stays at 0.
                    this.useCount = Mathf.Clamp(this.useCount + 1, 0, this.GetUseRecoverItemUseMax());
                }

                if (GUILayout.Button(string.Format("使用回数-1"), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    this.useCount = Mathf.Clamp(this.useCount - 1, 0, this.GetUseRecoverItemUseMax());
                }
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            {
                if (GUILayout.Button(string.Format("参加権アイテム\n使用\n({0})", this.useItemNo), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    // The item number comes from the previous draw's parse of the text field
                    // below.
                    CommonUtilBase.StartCoroutine(this.Test_DefenseStaminaRecoverItemUseStart(this.useItemNo));
                }

                if (GUILayout.Button(string.Format("ItemID:"), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                }

                this.inputUseItemNo = GUILayout.TextField(this.inputUseItemNo, GUILayout.Width(bw), GUILayout.Height(bh));
                // TryParse writes 0 into the field on failure, so the fallback sets 1; the Max
                // that follows also lifts a typed 0 or any negative number to 1. An empty field
                // therefore yields item 1.
                if (!int.TryParse(this.inputUseItemNo, out this.useItemNo))
                {
                    this.useItemNo = 1;
                }

                this.useItemNo = Mathf.Max(1, this.useItemNo);
            }
            GUILayout.EndHorizontal();
        }
        else if (this.state == 1)
        {
            GUILayout.BeginHorizontal();
            {
                if (GUILayout.Button(string.Format("防衛戦用\n部屋作成/移動\n({0})", this.id), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    // Starts room creation for the defense entry whose id is in the field; an id
                    // not found in defense data does nothing.
                    CommonUtilBase.StartCoroutine(this.Test_DefenseMakeRoomStart(this.id));
                }

                if (GUILayout.Button(string.Format("ID:"), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                }

                this.inputID = GUILayout.TextField(this.inputID, GUILayout.Width(bw), GUILayout.Height(bh));
                if (!int.TryParse(this.inputID, out this.id))
                {
                    this.id = 1;
                }

                this.id = Mathf.Max(1, this.id);
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            {
                if (GUILayout.Button(string.Format("防衛戦用\n部屋移動"), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    CommonUtilBase.StartCoroutine(this.Test_DefenseRoomJoinStart());
                }

                if (GUILayout.Button(string.Format("防衛戦用\n部屋一覧取得"), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    CommonUtilBase.StartCoroutine(this.Test_DefenseListRoomStart());
                }

                if (GUILayout.Button(string.Format("防衛戦\nリザルト取得"), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    CommonUtilBase.StartCoroutine(this.Test_DefenseResultGetStart());
                }
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            {
                if (GUILayout.Button(string.Format("防衛戦勝利\n(-1で省略)\n({0})", this.score), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    // A negative score becomes an empty string, so the command goes out as the
                    // bare command text followed by a space.
                    string scoreString = this.score < 0 ? string.Empty : this.score.ToString();
                    CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/defW {0}", scoreString), 0);
                }

                if (GUILayout.Button(string.Format("防衛戦敗北\n(-1で省略)\n({0})", this.score), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    string scoreString = this.score < 0 ? string.Empty : this.score.ToString();
                    CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/defL {0}", scoreString), 0);
                }

                if (GUILayout.Button(string.Format("スコア:"), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                }

                this.inputScore = GUILayout.TextField(this.inputScore, GUILayout.Width(bw), GUILayout.Height(bh));
                if (!int.TryParse(this.inputScore, out this.score))
                {
                    this.score = -1;
                }

                // Keeps the score between -1 and 1000000000. For example, typing -5 becomes -1 and
                // is then treated as omitted.
                this.score = Mathf.Clamp(this.score, -1, 1000000000);
            }
            GUILayout.EndHorizontal();
        }
        else if (this.state == 2)
        {
            GUILayout.BeginHorizontal();
            {
                if (GUILayout.Button(string.Format("今週防衛戦\nランキング\n取得通信({0})", this.rankingID), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    // The bool argument chooses between this week's request (false) and last
                    // week's request (true).
                    CommonUtilBase.StartCoroutine(this.Test_DefenseRankingGetStart(this.rankingID, false));
                }

                if (GUILayout.Button(string.Format("先週防衛戦\nランキング\n取得通信({0})", this.rankingID), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    CommonUtilBase.StartCoroutine(this.Test_DefenseRankingGetStart(this.rankingID, true));
                }

                if (GUILayout.Button(string.Format("ID:"), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                }

                this.inputRankingID = GUILayout.TextField(this.inputRankingID, GUILayout.Width(bw), GUILayout.Height(bh));
                if (!int.TryParse(this.inputRankingID, out this.rankingID))
                {
                    this.rankingID = 1;
                }

                this.rankingID = Mathf.Max(1, this.rankingID);
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            {
                if (GUILayout.Button(string.Format("今週防衛戦\nランキング詳細\n取得通信({0}:{1})", this.rankingID, this.dataNo), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    // Sends the ranking id from the row above together with the row number parsed
                    // in this row.
                    CommonUtilBase.StartCoroutine(this.Test_DefenseRankingDetailGetStart(this.rankingID, false, this.dataNo));
                }

                if (GUILayout.Button(string.Format("先週防衛戦\nランキング詳細\n取得通信({0}:{1})", this.rankingID, this.dataNo), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    CommonUtilBase.StartCoroutine(this.Test_DefenseRankingDetailGetStart(this.rankingID, true, this.dataNo));
                }

                if (GUILayout.Button(string.Format("行番号:"), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                }

                this.inputDataNo = GUILayout.TextField(this.inputDataNo, GUILayout.Width(bw), GUILayout.Height(bh));
                if (!int.TryParse(this.inputDataNo, out this.dataNo))
                {
                    this.dataNo = 1;
                }

                // The row number is limited to 1 through 100, so 250 becomes 100 and 0 becomes 1.
                this.dataNo = Mathf.Clamp(this.dataNo, 1, 100);
            }
            GUILayout.EndHorizontal();
        }
        else if (this.state == 3)
        {
            GUILayout.BeginHorizontal();
            {
                if (GUILayout.Button(string.Format("今週防衛戦\nランキング報酬\n送信実行({0})", this.rewardRankingID), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    // Reward commands use their own id field, separate from the ranking page's id.
                    CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/DefSendReward {0}", this.rewardRankingID), 0);
                }

                if (GUILayout.Button(string.Format("今週防衛戦\nランキング報酬\n受取リセット({0})", this.rewardRankingID), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                    CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/DefSendRwdRes {0}", this.rewardRankingID), 0);
                }

                if (GUILayout.Button(string.Format("ID:"), GUILayout.Width(bw), GUILayout.Height(bh)))
                {
                }

                this.inputRewardRankingID = GUILayout.TextField(this.inputRewardRankingID, GUILayout.Width(bw), GUILayout.Height(bh));
                if (!int.TryParse(this.inputRewardRankingID, out this.rewardRankingID))
                {
                    this.rewardRankingID = 1;
                }

                this.rewardRankingID = Mathf.Max(1, this.rewardRankingID);
            }
            GUILayout.EndHorizontal();
        }

        GUILayout.EndArea();
    }
    
    /// <summary>
    /// Yields to the init request; its callback posts only the result code as a chat announcement.
    /// </summary>
    private IEnumerator Test_DefenseDataInitStart()
    {
        yield return CommonApi.DefenseDataInitStart((DefenseDataInitResponse response) =>
        {
            string debugLog = string.Empty;
            debugLog += string.Format("CommonApi.DefenseDataInitStart={0}\n", response.result);
            Chat.AddMessage("<SYSTEM>", debugLog, ChatType.ANNOUNCE, 0, false, 0);
        });
    }
    
    private IEnumerator Test_DefenseStatusGetStart()
    {
        // The callback posts the current and maximum stamina, and the current and maximum item-use
        // counts, in one line.
        yield return CommonApi.DefenseStatusGetStart((DefenseStatusGetResponse response) =>
        {
            string debugLog = string.Empty;
            debugLog += string.Format("CommonApi.DefenseStatusGetStart stamina={0}/{1} item_use_count={2}/{3}\n",
                response.stamina, response.stamina_max,
                response.item_use_count, response.item_use_count_max);
            Chat.AddMessage("<SYSTEM>", debugLog, ChatType.ANNOUNCE, 0, false, 0);
        });
    }

    /// <summary>
    /// Looks up the defense entry by id; an unknown id ends the coroutine with no request and no
    /// message. Otherwise it creates a room from the entry's join count, time limit, and level and
    /// reincarnation ranges. If creation returns OK, it lists rooms and enters the uid given as the
    /// list callback's first argument.
    /// </summary>
    private IEnumerator Test_DefenseMakeRoomStart(int id)
    {
        // Both results start at failure values, so if the callback never assigns them, the success
        // branch is skipped.
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
        MapApiResult result_as_mapapi = MapApiResult.NON_SPECIFIED;

        var ele = GlobalResources.instance.defenseData.find(id);
        if (ele == null)
        {
            yield break;
        }

        yield return CommonApi.DefenseMakeRoomStart(
            (ServerApiResult arg1, MapApiResult arg2) =>
            {
                result = arg1;
                result_as_mapapi = arg2;
            }, 0, ele.join_num, ele.limit_time_sec, 30, string.Empty, string.Empty,
            ele.id, ele.limit_lv_min, ele.limit_lv_max, ele.limit_reincarnation_min, ele.limit_reincarnation_max);

        // 作成に成功したので入室
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            // The connect dialog is shown only while the room list request runs, and is removed
            // before entering the map.
            CommonUtilBase.CreateConnectDialog();

            long room_uid = 0;
            yield return CommonApi.DefenseListRoomStart((long arg1, PvpRoomInfo[] arg2) =>
            {
                room_uid = arg1;
            }, 0);

            CommonUtilBase.DeleteConnectDialog();
            
            CommonApi.PvpEnterMap(room_uid);
        }
    }

    private IEnumerator Test_DefenseResultGetStart()
    {
        yield return CommonApi.DefenseResultGetStart((DefenseResultResponsePacket response) =>
        {
            string debugLog = string.Empty;
            debugLog += string.Format("CommonApi.DefenseResultGetStart={0} {1}\n", response.result, response.info);
            Chat.AddMessage("<SYSTEM>", debugLog, ChatType.ANNOUNCE, 0, false, 0);
        });
    }

    /// <summary>
    /// Joins the first listed defense room. It fetches that room's details, gives up if the room is
    /// finished or nearly out of time, then reserves a slot and enters the map only if the
    /// reservation returns OK. Each request is yielded in turn, so every step reads the value
    /// captured by the previous step's callback.
    /// </summary>
    private IEnumerator Test_DefenseRoomJoinStart()
    {
        long roomUID = 0;
        // Only the first room's uid is kept. An empty list leaves roomUID at 0, which skips all
        // later steps.
        yield return CommonApi.DefenseListRoomStart((long reserve_map_uid, PvpRoomInfo[] infoS) =>
        {

            if (0 < infoS.Length)
            {
                roomUID = infoS[0].room_uid;
            }
        },
        0);

        if (0 < roomUID)
        {
            System.Nullable<PvpRoomDetailInfo> info = null;
            yield return CommonApi.PvpGetRoomDetailStart(
                    (System.Nullable<PvpRoomDetailInfo> obj) =>
                    {
                        info = obj;
                    }, roomUID);

            if (info != null && info.HasValue)
            {
                // Example: a duration of 5 s and a wait of 4 s add up to 9, which is within 10, so
                // the room counts as finished and no reservation is made.
                bool isFinished = false;
                if (info.Value.finished// 残り時間なし,成立しなかったので終了
                    || 10 >= info.Value.duration_sec + info.Value.waitTime_sec)//エントリー時間残りわずかで次の試合が出来ないので終了
                {
                    isFinished = true;
                }

                if (false == isFinished)
                {
                    // Starts at FAIL so the map is entered only when the reservation callback
                    // reports OK.
                    ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
                    yield return CommonApi.PvpReserveStart((ServerApiResult arg_result) =>
                    {
                        result = arg_result;
                    }, roomUID);

                    // 予約に成功
                    if (result == ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        CommonApi.PvpEnterMap(roomUID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Posts the room list in chat with one bracketed record per room.
    /// </summary>
    private IEnumerator Test_DefenseListRoomStart()
    {
        yield return CommonApi.DefenseListRoomStart((long reserve_map_uid, PvpRoomInfo[] infoS) =>
        {
            string debugLog = string.Empty;
            bool once = false;
            for (int i = 0; i < infoS.Length; i++)
            {
                debugLog += string.Format("[uid={0} rule={1} sec={2} wait={3} rest={4} join=({5}/{6}) map={7} team=({8}/{9})]",
                    infoS[i].room_uid, infoS[i].rule, infoS[i].duration_sec, infoS[i].waitTime_sec, infoS[i].rest_time_sec, infoS[i].current_join, infoS[i].maximum_join, infoS[i].map_no, infoS[i].team_amount, infoS[i].team_capacity);

                // A message is sent only after the tenth room (i = 9) and carries the first ten
                // rooms. Later multiples of ten just clear the buffer. With 25 rooms, chat
                // therefore shows rooms 1 to 10 only.
                if ((i + 1) % 10 == 0)
                {
                    if (10 >= i)
                    {
                        once = true;
                        Chat.AddMessage("<SYSTEM>", debugLog + " ...", ChatType.ANNOUNCE, 0, false, 0);
                    }

                    debugLog = string.Empty;
                }
            }

            // Covers lists shorter than ten: with 7 rooms nothing is posted inside the loop, so
            // all seven go out here. An empty list posts nothing.
            if (debugLog != string.Empty && false == once)
            {
                Chat.AddMessage("<SYSTEM>", debugLog + " ...", ChatType.ANNOUNCE, 0, false, 0);
            }
        },
        0);
    }

    /// <summary>
    /// is_last selects last week's request instead of this week's; both responses go to the same
    /// logger with a different title line.
    /// </summary>
    private IEnumerator Test_DefenseRankingGetStart(int defense_id, bool is_last)
    {
        if (false == is_last)
        {
            yield return CommonApi.DefenseRankingGetStart((DefenseRankingResponsePacket response) =>
            {
                LogDefenseRankingResponse(response, string.Format("CommonApi.DefenseRankingGetStart"));
            },
            defense_id);
        }
        else
        {
            yield return CommonApi.DefenseLastWeekRankingGetStart((DefenseRankingResponsePacket response) =>
            {
                LogDefenseRankingResponse(response, string.Format("CommonApi.DefenseLastWeekRankingGetStart"));
            },
            defense_id);
        }
    }

    /// <summary>
    /// Returns without posting anything when dataS is null. Each entry is formatted with its own
    /// ToString on a separate line, under the title.
    /// </summary>
    private static void LogDefenseRankingResponse(DefenseRankingResponsePacket response, string title)
    {
        DefenseRanking[] rankingS = response.dataS;
        if (null == rankingS)
        {
            return;
        }

        string debugLog = string.Empty;
        debugLog = string.Format("{0}\n", title);
        bool once = false;
        // With an empty array the loop is skipped and the final check posts the title alone.
        for (int i = 0; i < rankingS.Length; i++)
        {
            debugLog += rankingS[i].ToString() + "\n";

            if ((i + 1) % 10 == 0)
            {
                debugLog = string.Empty;
            }

            if (1 > i)
            {
                once = true;
                Chat.AddMessage("<SYSTEM>", debugLog + " ...", ChatType.ANNOUNCE, 0, false, 0);
            }
        }

        if (debugLog != string.Empty && false == once)
        {
            Chat.AddMessage("<SYSTEM>", debugLog + " ...", ChatType.ANNOUNCE, 0, false, 0);
        }
    }

    /// <summary>
    /// data_no is the 1-to-100 row number from the ranking page, sent along with the defense id.
    /// </summary>
    private IEnumerator Test_DefenseRankingDetailGetStart(int defense_id, bool is_last, int data_no)
    {
        if (false == is_last)
        {
            yield return CommonApi.DefenseRankingDetailGetStart((DefenseRankingDetailResponsePacket response) =>
            {
                LogDefenseRankingDetailResponse(response.dataS, string.Format("CommonApi.DefenseRankingDetailGetStart"));
            },
            defense_id, data_no);
        }
        else
        {
            yield return CommonApi.DefenseLastWeekRankingDetailGetStart((DefenseRankingDetailResponsePacket response) =>
            {
                LogDefenseRankingDetailResponse(response.dataS, string.Format("CommonApi.DefenseLastWeekRankingDetailGetStart"));
            },
            defense_id, data_no);
        }
    }

    /// <summary>
    /// Follows the same flow as LogDefenseRankingResponse, but each line is built from the
    /// character number, level, job number and name.
    /// </summary>
    private static void LogDefenseRankingDetailResponse(DefenseRanking.CharaInfo[] infoS, string title)
    {
        if (null == infoS)
        {
            return;
        }

        string debugLog = string.Empty;
        debugLog += string.Format("{0}\n", title);
        bool once = false;
        for (int i = 0; i < infoS.Length; i++)
        {
            string dbg = string.Format("[chr={0} lv={1} job={2} name={3}]\n",
                infoS[i].character_no, infoS[i].level, infoS[i].job_no, infoS[i].name);
            debugLog += dbg;

            if ((i + 1) % 10 == 0)
            {
                debugLog = string.Empty;
            }

            if (1 > i)
            {
                once = true;
                Chat.AddMessage("<SYSTEM>", debugLog + " ...", ChatType.ANNOUNCE, 0, false, 0);
            }
        }

        if (debugLog != string.Empty && false == once)
        {
            Chat.AddMessage("<SYSTEM>", debugLog + " ...", ChatType.ANNOUNCE, 0, false, 0);
        }
    }

    /// <summary>
    /// Sends the item number taken from the text field, which is at least 1, and posts only the
    /// result code from the response.
    /// </summary>
    private IEnumerator Test_DefenseStaminaRecoverItemUseStart(int item_no)
    {
        yield return CommonApi.DefenseStaminaRecoverItemUseStart((DefenseStaminaRecoverItemUseResponse response) =>
        {
            string debugLog = string.Empty;
            debugLog += string.Format("CommonApi.DefenseStaminaRecoverItemUseStart={0}\n", response.result);
            Chat.AddMessage("<SYSTEM>", debugLog, ChatType.ANNOUNCE, 0, false, 0);
        }, item_no);
    }
}
