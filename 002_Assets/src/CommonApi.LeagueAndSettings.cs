/*
 * Static helpers on the partial CommonApi class that the rest of the game calls to talk to the
 * server, keep local settings and do small UI and cost calculations. Most methods build a request
 * packet, hand it to NetManager.inst.ExchangePacket and pass the typed response, or one field of
 * it, to the caller's callback. The returned Coroutine lets the caller yield until that callback
 * has run. Other methods read and write PlayerPrefs keys, some of them per player, or chain
 * several requests inside an IEnumerator that the caller must start on a MonoBehaviour. The rest
 * are self-contained helpers: truncating a name list to a label's width, pricing a rental,
 * formatting remaining time, swapping preview shaders and requesting a map change through
 * GameCommandApi.
 */
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System;
using System.Globalization;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public partial class CommonApi : CommonUtil
{
    //************************************************
    // API とは
    // ゲーム内処理の呼び出し
    //************************************************



    //************************************************
    // #UserRaidGetInfo レイドデータを取得する	
    //************************************************
    public static Coroutine UserRaidGetInfoStart(  Action<UserRaidInfoResponsePacket> dst, int raid_uid )
    {
        // ExchangePacket sends the request and invokes the lambda with the parsed response. The
        // whole response is forwarded, so dst sees every field the server returned.
        return NetManager.inst.ExchangePacket<UserRaidInfoResponsePacket>(
            (output)=>
            {
                dst(output);
            }, 
            new UserRaidInfoRequestPacket( raid_uid ) );
    }

	// 臼武具を取得する
	public static Coroutine GetItemStatusStart( Action<GetItemStatusResponse> dst, long item_uid )
	{
		// The WithTrap variant takes an extra predicate as its last argument. Here the predicate
		// compares the response's item_uid with the uid that was requested, so the match rule for
		// this call lives in that lambda.
		return NetManager.inst.ExchangePacketWithTrap<GetItemStatusResponse>(
			(output)=>
			{
				dst(output);
			}, 
			new GetItemStatusRequest( item_uid ),
            ( output ) =>
            {
                // Compares against the captured argument, so each call of this method carries its
                // own uid to check.
                return output.item_uid == item_uid;
            }
			);
	}
	
	//************************************************
	// 臼武装を生産する	
	//************************************************
	public static Coroutine BuildArosalStart( Action<ServerApiResult, bool> dst, long tgt_item_uid, long cost_item_uid, AmountStackInfo[] oab_itemS, AmountStackInfo[] stone_itemS, AmountStackInfo[] spc_itemS )
	{
		// The caller only gets the result code and the sucess flag; everything else in the
		// response is dropped here.
		return NetManager.inst.ExchangePacket<BuildArosalResponse>(
			(output)=>
			{
				dst(output.result, output.sucess);
			}, 
			new BuildArosalRequest( tgt_item_uid, cost_item_uid, oab_itemS, stone_itemS, spc_itemS  ) );
	}


    //************************************************
    // #GameGachaDo	
    //************************************************
    public static Coroutine GameGachaDoStart(  Action<GameGachaDoResponse> dst, int gacha_no, bool do_set )
	{
		// do_set is passed straight into the request along with the gacha number; nothing is
		// checked on the client side.
		return NetManager.inst.ExchangePacket<GameGachaDoResponse>(
                (output) =>
                {
                    dst(output);
                }, 
				new GameGachaDoRequest( gacha_no, do_set ) );
	}

    //************************************************
    // #GameGachaList ラインナップを処理する	
    //************************************************
    [System.Obsolete]
	public static Coroutine GameGachaListLineupStart(  Action<int[]> dst, int gacha_no )
	{
		// Sends the same GameGachaListRequest as the _New variant below, but reduces each lineup
		// entry to its item number before calling dst.
		return NetManager.inst.ExchangePacket<GameGachaListLineupResponse>(
			(output)=>
			{
                // The output array has one slot per lineup entry and keeps the server's order. For
                // example, entries with item_no 10, 20 and 30 give {10, 20, 30}.
                int[] rets = new int[output.dataS.Length];

                for( int i = 0 ; i < rets.Length; ++i )
                {
                    rets[i] = output.dataS[i].item_no;
                }

				dst( rets );
			}, 
			new GameGachaListRequest( gacha_no ) );
	}

    //************************************************
    // #GameGachaList ラインナップを処理する	
    //************************************************
    public static Coroutine GameGachaListLineupStart_New(  Action<GameGachaListLineupResponse.LineupData[]> dst, int gacha_no )
	{
		// Unlike the older variant, this passes the lineup entries whole, so callers can read
		// fields other than item_no.
		return NetManager.inst.ExchangePacket<GameGachaListLineupResponse>(
			(output)=>
			{
				dst( output.dataS );
			}, 
			new GameGachaListRequest( gacha_no ) );
	}
    //************************************************
    //#GetRecentChatLog
    //************************************************
    public static Coroutine GetRecentChatLog( Action<ServerApiResult> dst, long last_history_no )
    {
        // This goes through GameCommandApi.CallCommand by command name instead of a packet. The
        // reply is a string array, and its first element is parsed as an integer and cast to
        // ServerApiResult. int.Parse throws if that element is not an integer.
        return GameCommandApi.CallCommand(
            ( res ) =>
            {
                // Only res[0] is read; any further elements of the reply are ignored.
                dst( (ServerApiResult)int.Parse( res[ 0 ] ) );
            },
            "GetRecentChatLog",
            last_history_no
            );
    }

    //************************************************
    // #GetWorldChatCoolTime	
    //************************************************
    public static Coroutine GetWorldChatCoolTime( Action<WorldRegionChatCoolTimeResponsePacket> dst )
    {
        // No parameters are needed; the empty request asks for the current cooldown and the full
        // response is handed on.
        return NetManager.inst.ExchangePacket<WorldRegionChatCoolTimeResponsePacket>(
            (res) =>
            {
                dst( res );
            },
            new WorldRegionChatCoolTimeRequestPacket() );
    }  

//************************************************
// #装備強化
//************************************************
	public static Coroutine ItemTypeEnhances( Action<ServerApiResult> dst, long targetItemUniqueID ,int enhanceTypeID)
	{
		// Sends the target item's unique id and the enhancement type id; the caller only learns
		// the result code.
		return NetManager.inst.ExchangePacket<ItemTypeEnhancesResponse>(
			(res) =>
			{
                dst( res.result );
			},
            new ItemTypeEnhancesRequest(targetItemUniqueID, enhanceTypeID));
	}

    //スリープ状態のときに操作が入力されたらアプリ終了
    //セーブロード
    public static bool LoadSleepStop(bool defaultValue = true)
    {
        // The flag is stored as an int. A missing key falls back to defaultValue mapped to 1 or 0,
        // and any stored value other than 1 reads as false.
        return PlayerPrefs.GetInt("OptionControlSleepStop", defaultValue ? 1 : 0) == 1;
    }

    //ショートカットページ数上限をチェックして返す処理
    public static IEnumerator GetShortcutPageMax(Action<int> dst, MonoBehaviour parent)
    {
        // Records whether this coroutine had to start authentication itself, so it ends only an
        // auth session it opened.
        bool needLogin = !NetManager.inst.isAuthLogin;
        if (needLogin)
        {
            // Waits for authentication to finish before any course request is sent.
            yield return NetManager.inst.StartAuth();
        }

        // Refreshes the course information with an empty callback. This step runs only for its
        // side effect before the course type is queried.
        yield return parent.StartCoroutine(MyPageCourseInfo.UpdateCourseInfo((result) =>
        {
        }, parent));

        //◆ショートカットの最大ページ数を取得する (マクロの処理で必要)
        int shortcutPageMax = 3;
        // The callback picks the page limit from the course type. If it does not run,
        // shortcutPageMax keeps its initial value of 3.
        yield return MyPageCourseInfo.GetEnableCourseType_1Day((result) =>
        {
            // The ShortcutPageMax constant holds two values: index 0 is the normal limit and index
            // 1 is the limit for the All course type.
            ConstElement tempConstElem = GlobalResources.instance.constData.Find("ShortcutPageMax");
            // These defaults of 3 and 5 apply only when the constant is absent from the table.
            int pageMax = 3;
            int pageMaxCommon = 5;
            if (tempConstElem != null)
            {
                // int.Parse throws if either value is not an integer. For example, values
                // {"4","6"} give a normal limit of 4 and an All-course limit of 6.
                pageMax = int.Parse(tempConstElem.value[0]);
                pageMaxCommon = int.Parse(tempConstElem.value[1]);
            }

            // When IsCouseType_All_ is true for the returned course type, the larger shared limit
            // is used; otherwise the normal limit is used.
            if (MyPageCourseInfo.IsCouseType_All_(result))
            {
                shortcutPageMax = pageMaxCommon;
            }
            else
            {
                shortcutPageMax = pageMax;
            }
        }, AccountInfo.inst.user_course_types);

        // Pairs with the StartAuth above; the session is closed only when this coroutine opened
        // it.
        if (needLogin)
        {
            NetManager.inst.EndAuth();
        }

        // dst is called last, after auth has been ended, with the limit chosen in the callback.
        dst(shortcutPageMax);
    }

    //ショートカットページ数上限の更新処理
    public static Coroutine UpdateShortcutPageMax(Action<int> dst, MonoBehaviour parent)
    {
        // Only lowers the stored page counts to fit the new limit and never raises them. For
        // example, a limit of 3 with a saved skill page of 5 writes 3 to PlayerPrefs, to the
        // control config and to the live ShortCutManager.
        return parent.StartCoroutine(GetShortcutPageMax(
            (ret) =>
            {
                // The skill and emotion page counts are clamped separately against the same limit.
                var skillShortcutPage = SceneManager.inst.controlConfig.skillShortcutPage;
                if (ret < skillShortcutPage)
                {
                    skillShortcutPage = ret;
                    PlayerPrefs.SetInt("OptionControlShortcutPage", skillShortcutPage);
                    SceneManager.inst.controlConfig.skillShortcutPage = skillShortcutPage;
                    // ShortCutManager may not exist in the current scene; then only the saved and
                    // config values change.
                    if (ShortCutManager.m_inst != null)
                    {
                        ShortCutManager.m_inst.NormalShortCutPageMax = skillShortcutPage;
                    }
                }

                // Clamped in the same way as the skill page, but under its own PlayerPrefs key and
                // its own ShortCutManager field.
                var emotionShortcutPage = SceneManager.inst.controlConfig.emotionShortcutPage;
                if (ret < emotionShortcutPage)
                {
                    emotionShortcutPage = ret;
                    PlayerPrefs.SetInt("OptionControlEmotionShortcutPage", emotionShortcutPage);
                    SceneManager.inst.controlConfig.emotionShortcutPage = emotionShortcutPage;
                    if (ShortCutManager.m_inst != null)
                    {
                        ShortCutManager.m_inst.EmoShortCutPageMax = emotionShortcutPage;
                    }
                }

                // dst receives the skill page count after clamping, not the limit. For example,
                // limit 5 with a skill page of 2 passes 2.
                dst(skillShortcutPage);
            },
            parent));
    }

    //プロフィール内装機能の開放状態を調べる
    public static IEnumerator LoadProfileInspectionReleaseEnable(Action<bool> dst)
    {
        // Stays false unless the profile callback sets it, so dst gets false if that callback
        // never runs.
        var isRelease = false;

        // Looks up the profile of the main player's own playerNo and keeps only the
        // release_enabled flag.
        yield return CommonApi.GetCharacterProfileStart((profile) =>
        {
            isRelease = profile.release_enabled;
        }, NetManager.inst.mainPlayer.playerNo);
        dst(isRelease);
    }

    //美容室の初回遷移を取得する。初回時は特別なログが出るため保持しておく。
    public static int LoadSalonIsFirst()
    {
        // The first call seeds the key with 0 so later reads find it. Any other value must be
        // written by separate code, since this method only writes 0.
        var key = "HairSalonIsFirst";
        if (!PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.SetInt(key, 0);
        }

        return PlayerPrefs.GetInt(key);
    }

    //最終ログインサーバーを記録
    public static void SaveLastLoginServer(int playerNo, int serverGroupNo)
    {
        // Each player gets a separate key; for example, playerNo 12 uses "LastLoginedServer-12".
        var key = "LastLoginedServer-" + playerNo;
        PlayerPrefs.SetInt(key, serverGroupNo);
    }

    //最終ログインサーバーを読込
    public static int LoadLastLoginServer(int playerNo, int defaultNo)
    {
        var key = "LastLoginedServer-" + playerNo;
        // Returns defaultNo when nothing has been saved for this player yet.
        return PlayerPrefs.GetInt(key, defaultNo);
    }

    //最終ログインチャンネルを記録
    public static void SaveLastLoginChannel(int playerNo, int channelNo)
    {
        // Uses the same per-player key pattern as the server value, with a channel prefix.
        var key = "LastLoginedChannel-" + playerNo;
        PlayerPrefs.SetInt(key, channelNo);
    }

    //最終ログインチャンネルを読込
    public static int LoadLastLoginChannel(int playerNo, int defaultNo)
    {
        // Returns defaultNo when nothing has been saved for this player yet.
        var key = "LastLoginedChannel-" + playerNo;
        return PlayerPrefs.GetInt(key, defaultNo);
    }

    //最終ログインタウンを読込
    public static int LoadLastLoginField(int playerNo, int defaultNo)
    {
        // Reads under the same key that SaveLastLoginField writes; for example, playerNo 12 uses
        // "LastLoginedField-12".
        var key = "LastLoginedField-" + playerNo;
        return PlayerPrefs.GetInt(key, defaultNo);
    }

    //最終ログインタウンを記録
    public static void SaveLastLoginField(int playerNo, int fieldNo)
    {
        // Writes the key that LoadLastLoginField reads back.
        var key = "LastLoginedField-" + playerNo;
        PlayerPrefs.SetInt(key, fieldNo);
    }

    /// <summary>
    /// The first read seeds the setting with 1, so a fresh install reports 1 and not PlayerPrefs'
    /// default of 0.
    /// </summary>
    public static int LoadSkillBoostSetting()
    {
        var key = "SkillBoostSetting";
        if (!PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.SetInt(key, 1);
        }

        return PlayerPrefs.GetInt(key);
    }

    /// <summary>
    /// Overwrites the value with no range check, so whatever id is passed is what
    /// LoadSkillBoostSetting returns next.
    /// </summary>
    public static void SetSkillBoostSetting(int settingID)
    {
        var key = "SkillBoostSetting";

        PlayerPrefs.SetInt(key, settingID);
    }
    // ***********************************************
    //  EventCharacterReset
    // キャラ交換の権利を持っているか　持っているいるならリセットしてキャラ選択、持っていない場合は何もしない
    // ***********************************************
    public static Coroutine EventCharacterReset( Action<ServerApiResult> dst )
    {
        // The empty request carries no data; what the reset does is decided by the server, and
        // only the result code returns here.
        return NetManager.inst.ExchangePacket<EventCharacterResetResponse>(
            ( res ) =>
            {
                dst(res.result);
            },
            new EventCharacterResetRequest() );
    }

    /// <summary>
    /// Leaves at once when there is no PlayerController. In that case dst is not called, so callers
    /// waiting on it get no signal.
    /// </summary>
    public static IEnumerator UpdatePlayerAvater(Action dst)
    {
        if (PlayerController.inst == null)
        {
            yield break;
        }
            
        // Both locals are filled by the callbacks below and stay null if a callback does not run.
        EquipListResponsePacket equip_response = null;
        InventoryListResponsePacket.Bag[] bag_items = null;

        // The equipment list and then the inventory are fetched in sequence; both must be in hand
        // before the avatar is rebuilt.
        yield return GetEquipList((list_response) => { equip_response = list_response; });
        yield return GetInventoryItemListStart((list_response) => { bag_items = list_response.inBag; });
        // The avatar task runs as a coroutine on the PlayerController itself, and this method
        // waits for it to finish.
        yield return PlayerController.inst.StartCoroutine(AvatarUtil.SetAvatarTask(PlayerController.inst, equip_response, bag_items));

        // Called only after the equipment fetch, the inventory fetch and the avatar rebuild have
        // all completed.
        dst();
    }

    /// <summary>
    /// A new director is made on each call; the builder passed in decides what kind of window is
    /// built.
    /// </summary>
    public static ICommonWindow CreateCommonWindow(ICommonWindowBuilder builder)
    {
        var director = new CommonWindowDirector();
        return director.Create(builder);
    }

    //************************************************
    // #CrystalCaseCrystallize	
    //************************************************
    public static Coroutine CrystalCaseCrystallizeStart( Action<ServerApiResult> dst,
                                                            long item_uid,
                                                            int amount,
                                                            InventoryType src_inventory,
                                                            long cost_item_uid )
	{
		// Moves the given amount of the item out of src_inventory using the cost item; only the
		// result code is returned.
		return NetManager.inst.ExchangePacket<CrystalCaseCrystallizeResponse>(
                (output) =>
                {
                    dst( output.result );
                },
				new CrystalCaseCrystallizeRequest( item_uid,amount,src_inventory, cost_item_uid ) );
	}

    //************************************************
    // #CrystalCaseRestore	
    //************************************************
    public static Coroutine CrystalCaseRestoreStart(    Action<ServerApiResult> dst, 
                                                        long item_uid, 
                                                        int amount, 
                                                        InventoryType dst_inventory, 
                                                        long cost_item_uid )
	{
		// The mirror of crystallize: the amount goes back into dst_inventory, again paying with
		// cost_item_uid.
		return NetManager.inst.ExchangePacket<CrystalCaseRestoreResponse>(
                (output) =>
                {
                    dst( output.result );
                },
				new CrystalCaseRestoreRequest( item_uid,amount,dst_inventory, cost_item_uid ) );
	}

    //************************************************
    // #CrystalCaseList	
    //************************************************
    public static Coroutine ListupCrystalCaseStart( Action<InventoryListResponsePacket.Bag[],int> dst )
	{
		// Hands the caller both the stored items and the case capacity in a single callback.
		return NetManager.inst.ExchangePacket<CrystalCaseListResponse>(
                (output) =>
                {
                    dst( output.dataS, output.capacity );
                },
				new CrystalCaseListRequest() );
	}

    //************************************************
    // #CrystalCaseGetAddStatus	 
    //************************************************
    public static Coroutine CrystalCaseGetAddStatusStart( Action<CrystalCaseGetAddStatusResponse> dst )
    {
        // Forwards the whole response for the add-status query.
        return NetManager.inst.ExchangePacket<CrystalCaseGetAddStatusResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new CrystalCaseGetAddStatusRequest() );
    }

    //************************************************
    // #ニコニココラボ チーム状態取得	 
    //************************************************
    public static Coroutine GetNicoTeamDetailList( Action<NicoTeamGetTeamDetailResponse> dst )
    {
        // Forwards the whole team detail response unchanged.
        return NetManager.inst.ExchangePacket<NicoTeamGetTeamDetailResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new NicoTeamGetTeamDetailRequest() );
    }

    //************************************************
    // #クッキーの認証	 
    //************************************************
    public static Coroutine IsAuthenticationCookie( Action<AuthenticationCookieResponse.AuthenticationCookieInfo> dst, string cookie )
    {
        // Sends the cookie string and passes only the nested info object to dst.
        return NetManager.inst.ExchangePacket<AuthenticationCookieResponse>(
                ( output ) =>
                {
                    dst( output.info );
                },
                new AuthenticationCookieRequest(cookie) );
    }

    //************************************************
    // #クッキー認証番号取得	 
    //************************************************
    public static Coroutine AuthenticationSeed( Action<AuthenticationSeedResponse.AuthenticationSeedInfo> dst )
    {
        // Asks for authentication seed info; only the nested info object is passed on.
        return NetManager.inst.ExchangePacket<AuthenticationSeedResponse>(
                ( output ) =>
                {
                    dst( output.info );
                },
                new AuthenticationSeedRequest() );
    }

    //************************************************
    // #ギルド勧誘おすすめ一覧	 
    //************************************************
    public static Coroutine GuildListRecruitRecommended( Action<GuildRecruitListRespons.GuildRecruitInfo[]> dst )
    {
        // Passes on only the array of recommended guild entries, typed as the normal recruit
        // list's info records.
        return NetManager.inst.ExchangePacket<GuildRecruitListRecommendedRespons>(
            (output) =>
            {
                dst(output.infoS);
            },
            new GuildRecruitListRecommended());
    }


    //************************************************
    // #ギルドメンバー全員に一斉通知	 
    //************************************************
    public static Coroutine GuildAllMail( Action<ServerApiResult> dst, string title, string message )
    {
        // The title and body are sent as given; only the result code comes back.
        return NetManager.inst.ExchangePacket<GuilAllMailResponsePacket>(
            (output) =>
            {
                dst(output.result);
            },
            new GuildAllMailRequestPacket( title, message ));
    }

    //************************************************
    // #フレンドへのメール一斉送信	 
    //************************************************
    public static Coroutine FriendMailMultiPost( Action<ServerApiResult> dst, int[] send_list, string title, string message )
    {
        // One request carries every recipient number in send_list along with a shared title and
        // body.
        return NetManager.inst.ExchangePacket<FriendMailMultiPostResponsePacket>(
            ( output ) =>
            {
                dst( output.result );
            },
            new FriendMailMultiPostRequestPacket(send_list, title, message ) );
    }

    //************************************************
    // #AccountVoiceListRequestPacket	 
    //************************************************
    public static Coroutine AccountVoiceList( Action<int[]> dst )
    {
        // Returns the array of voice ids from the response.
        return NetManager.inst.ExchangePacket<AccountVoiceListResponsePacket>(
            ( output ) =>
            {
                dst( output.voice_id );
            },
            new AccountVoiceListRequestPacket() );
    }

    //************************************************
    // #AccountEmotionListRequestPacket	 
    //************************************************
    public static Coroutine AccountEmotionListRequestPacket( Action<int[]> dst )
    {
        // Returns the array of emotion ids from the response.
        return NetManager.inst.ExchangePacket<AccountEmotionListResponsePacket>(
            ( output ) =>
            {
                dst( output.emotion_id );
            },
            new AccountEmotionListRequestPacket() );
    }

    /// <summary>
    /// Sends the command and does not wait: there is no callback and no Coroutine to yield on.
    /// </summary>
    public static void SendPlayVoice( int voice_id )
    {
        GameCommandApi.RequestCommand( "PlayVoice", voice_id );
    }

    //マルチアドレス表記名を省略表示する処理
    public static string GetMultiAddressNameOmission( string[] player_names, UILabel label )
    {
        // Returns an empty string when there are no names or no label.
        string rtn_text = string.Empty;

        if( player_names == null || player_names.Length == 0 || label == null )
        {
            return rtn_text;
        }

        // lineWidth serves as the width budget, and every measured width is scaled by the label's
        // local x scale so both are in the same units.
        var font = label.font;
        var span = label.lineWidth;

        //接続詞「,」
        string text_conn = ",";
        var conn_width = font.CalculatePrintedSize( text_conn, label.supportEncoding, label.symbolStyle ).x * label.transform.localScale.x;

        //接続詞「...」
        string text_omi = "...";
        var omi_width = font.CalculatePrintedSize( text_omi, label.supportEncoding, label.symbolStyle ).x * label.transform.localScale.x;

        //区画表示名の個別長
        var widthS = new float[ player_names.Length ];
        // Each name's printed width is measured once, up front.
        for( int i = 0; i < widthS.Length; ++i )
        {
            widthS[ i ] = font.CalculatePrintedSize( player_names[i], label.supportEncoding, label.symbolStyle ).x * label.transform.localScale.x;
        }

        // A greedy pass: rear_idx ends at the last name to show, and rear_width sums the shown
        // names plus one comma after each kept name. The first name is always kept, even when it
        // is wider than the label.
        int rear_idx = 0;
        var rear_width = 0f;        
        for( int i = 0; i < widthS.Length; ++i )
        {
            rear_idx = i;
            rear_width += widthS[ i ];

            // Before moving on, the next name is tested with its comma. Room for "..." is also
            // reserved when names would still remain after that next one.
            if( i + 1 < widthS.Length )
            {
                var check_width = rear_width;
                check_width += conn_width;

                check_width += widthS[ i + 1 ];

                if( i + 2 < widthS.Length )
                {
                    check_width += omi_width;
                }

                //枠内判定
                if( check_width <= span )
                {
                    // The next name fits, so its leading comma is counted and the loop moves on to
                    // add it.
                    rear_width += conn_width;
                }
                else
                {
                    // Stops with rear_idx on the current name. For example, with span 100, name
                    // widths 40, 30 and 40, comma 5 and "..." 10, name two fits (40+5+30+10=85)
                    // but name three does not (75+5+40=120), so the text becomes "A,B...".
                    break;
                }
            }
        }

        // Writes every kept name before the last one. Here i+1 is at most rear_idx, so a comma
        // follows each of them.
        for( int i = 0; i < rear_idx; ++i )
        {
            rtn_text += player_names[ i ];
            if( i + 1 < player_names.Length )
            {
                rtn_text += text_conn;
            }
        }

        // The last kept name is added without a comma after it.
        rtn_text += player_names[ rear_idx ];   //略を含む

        // "..." is added only when at least one name was left out.
        if( rear_idx < player_names.Length - 1 )    //略の有無
        {
            rtn_text += text_omi;
        }

        return rtn_text;
    }

    //********************************************************************
    // 手紙を受け取ったときのタスク
    // これ以外にもタスクが発生するメールは
    // MailItemに追加してください
    //********************************************************************
    public static void NotifyMailRecieveTask( MailNotifyWindow.NotifyType notify_type )
    {
        // On WvW or sport worlds, or when notifications are off, nothing is shown. With no current
        // server info, only NotifyEnable decides.
        if( ( ServerInfo.currentServerInfo != null && ( GameConstants.IsWvWServer( ServerInfo.currentServerInfo.worldNo ) || GameConstants.IsSportServer( ServerInfo.currentServerInfo.worldNo ) ) )
            || !SceneManager.inst.NotifyEnable )
        {
            return;
        }

        // Queues the mail-received message, adds the mail menu icon and sets the flag for this
        // notify type, in that order.
        TweenMessageManager.Instance.AddMessageQueue( new ApplyMessage.Info(
                                                StringTable.GetStringTable( StringTable.TableData.MAIL_RECEIVE_NOTIFY ),
                                                ApplyMessage.TYPE.MAIL ) );
        MenuIconExec.AddIcon( MenuIconDatas.IconKind.Mail );
        //表示設定取得
        MailNotifyWindow.SetNotifyFlag( notify_type, true );
    }

    /// <summary>
    /// The price works out to total × (1 − days/limit). For example, 100 GP per day for 35 days
    /// with a limit of 70 gives 3500 − 3500 × 0.5 = 1750, and 70 days gives 0.
    /// </summary>
    public static int CalculateGuildFacilityRentalGP( int rental_gp_par_day, int rental_day )
    {
        float inval_limit_day = 70.0f;//70日以内での契約が不利になり始める日数

        //定数テーブルから契約が不利になる日数を取得
        ConstElement const_elem = GlobalResources.instance.constData.Find( GameConstants.GUIlD_ROOM_RENTAL_COST_BASE_VALUE );
        if( const_elem != null && string.IsNullOrEmpty( const_elem.value[ 0 ] ) == false )
        {
            // The value is parsed with the invariant culture and may contain thousands separators;
            // unparsable text resets the limit to 70.
            if( float.TryParse( const_elem.value[ 0 ], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out inval_limit_day ) == false )
            {
                inval_limit_day = 70.0f;
            }
        }

        //70日以内での契約で損をする金額計算用。契約数の約２乗で損をする金額が増える
        int dicount_inval_gp = (int)( ( rental_gp_par_day * rental_day ) * ( rental_day / inval_limit_day ) );

        //実際の値段は 総額‐( 70日以内での契約で損をする金額 )
        return ( rental_gp_par_day * rental_day ) - dicount_inval_gp;
    }

    /*
     * 残り時間を表示用の文字列で返す
     * 計算結果の余りは切り上げる
     */
    public static string GetRestTimeText( TimeSpan rest_time, bool is_date_indication )
    {
        // Two branches: an hour or more shows hours, or days when allowed; under an hour shows
        // minutes.
        string res_text = string.Empty;
        //1時間以上
        if( rest_time.TotalHours >= 1.0 )
        {
            if( is_date_indication && rest_time.TotalDays >= 1.0 )
            {
                // One is added before truncating, so 1.2 days shows 2 and 2.5 hours shows 3.
                res_text = string.Format( StringTable.GetStringTable( StringTable.TableData.REST_TIME_DAY ), (int)( rest_time.TotalDays + 1 ) );
            }
            else
            {
                // Hours use the same add-one-then-truncate step; for example, 2.5 hours shows 3.
                res_text = string.Format( StringTable.GetStringTable( StringTable.TableData.REST_TIME_TIME ), (int)( rest_time.TotalHours + 1 ) );
            }
        }
        else
        {
            // Whole minutes plus one when any time is left, so 30 seconds shows 1 and 90 seconds
            // shows 2. Zero or negative time shows 0.
            int rest_time_minutes = (int)rest_time.TotalMinutes;
            if( rest_time.TotalSeconds > 0.0 )
            {
                rest_time_minutes++;
            }
            else
            {
                rest_time_minutes = 0;
            }
            res_text = string.Format( StringTable.GetStringTable( StringTable.TableData.REST_TIME_MIN ), rest_time_minutes );
        }

        return res_text;
    }

    //ゲームオブジェクトのシェーダーを差し替える
    public static void ChangePreviewShader( GameObject preview_object )
    {
        // Every Renderer under the object, including ones on child objects, is processed.
        var items = preview_object.GetComponentsInChildren<Renderer>();

        if( items != null )
        {
            foreach( var item in items )
            {
                if( item.materials != null )
                {
                    // Each slot gets a new Material copied from the renderer's current material,
                    // so changing the shader does not touch the source material.
                    var materials = new Material[ item.materials.Length ];
                    for( int n = materials.Length - 1; n >= 0; --n )
                    {
                        materials[ n ] = new Material( item.materials[ n ] );
                        //集合装備での別キャラ装備を見る場合、ShareMaterial(本体のマテリアル)を渡していると、Resourceから読み込んだシェーダーを使うので、
                        //古いシェーダーが参照されまくり、エラーの原因になるため、item.materialsを使用するようにしています。

                        //superとFastestのシェーダーを修正厚化する。(自身に修正があるとき)
                        var replace_shader = avatargen.shaders.GetPreviewShader( item.sharedMaterial.shader.name );
                        // When the shader lookup returns null, the copy keeps its original shader.
                        if( replace_shader != null )
                        {
                            materials[ n ].shader = replace_shader;
                        }
                    }
                    // Assigning the whole array back is what applies the copies; changing elements
                    // of item.materials in place would not.
                    item.materials = materials;
                }
            }
        }
    }


    #region リーグ

    /// <summary>
    /// Asks the server for the initial league data and forwards the whole response.
    /// </summary>
    public static Coroutine LeagueDataInitStart( Action<LeagueDataInitResponse> dst )
    {
        return NetManager.inst.ExchangePacket<LeagueDataInitResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeagueDataInitRequest() );
    }

    /// <summary>
    /// This overload sends -1 where the other overload sends a character number.
    /// </summary>
    public static Coroutine LeagueStatusGetStart( Action<LeagueStatusGetResponse> dst )
    {
        return NetManager.inst.ExchangePacket<LeagueStatusGetResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeagueStatusGetRequest( -1 ) );
    }

    /// <summary>
    /// Same request as the overload above, with an explicit character number.
    /// </summary>
    public static Coroutine LeagueStatusGetStart( Action<LeagueStatusGetResponse> dst, int character_no )
    {
        return NetManager.inst.ExchangePacket<LeagueStatusGetResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeagueStatusGetRequest( character_no ) );
    }

    /// <summary>
    /// The entry rule chosen by the caller is sent as an int inside the request.
    /// </summary>
    public static Coroutine LeagueEntryStart( Action<LeagueEntryResponse> dst, int entryRule )
    {
        return NetManager.inst.ExchangePacket<LeagueEntryResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeagueEntryRequest( entryRule ) );
    }

    public static Coroutine LeagueEntryCancelStart( Action<LeagueEntryCancelResponse> dst )
    {
        return NetManager.inst.ExchangePacket<LeagueEntryCancelResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeagueEntryCancelRequest() );
    }

    /// <summary>
    /// The ranking requests take the type as an int, a flag and a feature number. This overload
    /// asks for the current ranking (flag false) with feature number 1.
    /// </summary>
    public static Coroutine LeagueGetPvRankingStart( Action<LeaguePvRankingResponse> dst, LeagueUtil.RankingType type ) 
    {
        return NetManager.inst.ExchangePacket<LeaguePvRankingResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeaguePvRankingRequest( (int)type, false, 1 ) );
    }

    /// <summary>
    /// Same as the current ranking overload but with the flag set to true, which gives the previous
    /// period's ranking for feature number 1.
    /// </summary>
    public static Coroutine LeagueGetLastPvRankingStart( Action<LeaguePvRankingResponse> dst, LeagueUtil.RankingType type )
    {
        return NetManager.inst.ExchangePacket<LeaguePvRankingResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeaguePvRankingRequest( (int)type, true, 1 ) );
    }

    /// <summary>
    /// Current ranking for a feature number chosen by the caller instead of the fixed 1.
    /// </summary>
    public static Coroutine LeagueGetPvRankingStart( Action<LeaguePvRankingResponse> dst, LeagueUtil.RankingType type, int featureNo )
    {
        return NetManager.inst.ExchangePacket<LeaguePvRankingResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeaguePvRankingRequest( (int)type, false, featureNo ) );
    }

    /// <summary>
    /// Previous period's ranking for a feature number chosen by the caller.
    /// </summary>
    public static Coroutine LeagueGetLastPvRankingStart( Action<LeaguePvRankingResponse> dst, LeagueUtil.RankingType type, int featureNo )
    {
        return NetManager.inst.ExchangePacket<LeaguePvRankingResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeaguePvRankingRequest( (int)type, true, featureNo ) );
    }

    public static Coroutine LeagueListEntryStart( Action<LeagueListEntryResponse> dst )
    {
        return NetManager.inst.ExchangePacket<LeagueListEntryResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeagueListEntryRequest() );
    }

    public static Coroutine LeagueGetMatchingInfoStart( Action<LeagueMatchingInfoResponse> dst )
    {
        return NetManager.inst.ExchangePacket<LeagueMatchingInfoResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeagueMatchingInfoRequest() );
    }

    /// <summary>
    /// This overload sends -1 where the other overload sends a character number.
    /// </summary>
    public static Coroutine LeagueResultGetStart( Action<LeagueResultGetResponse> dst )
    {
        return NetManager.inst.ExchangePacket<LeagueResultGetResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeagueResultGetRequest( -1 ) );
    }

    public static Coroutine LeagueResultGetStart( Action<LeagueResultGetResponse> dst, int character_no )
    {
        return NetManager.inst.ExchangePacket<LeagueResultGetResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeagueResultGetRequest( character_no ) );
    }

    /// <summary>
    /// The Gv methods below mirror the individual league calls for guild play, using their own
    /// request types.
    /// </summary>
    public static Coroutine LeagueGvDataInitStart( Action<LeagueGvDataInitResponse> dst )
    {
        return NetManager.inst.ExchangePacket<LeagueGvDataInitResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeagueGvDataInitRequest() );
    }

    public static Coroutine LeagueGvEntryReadyStart( Action<LeagueGvEntryReadyResponse> dst )
    {
        return NetManager.inst.ExchangePacket<LeagueGvEntryReadyResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeagueGvEntryReadyRequest() );
    }

    public static Coroutine LeagueGvEntryReadyCancelStart( Action<LeagueGvEntryReadyCancelResponse> dst )
    {
        return NetManager.inst.ExchangePacket<LeagueGvEntryReadyCancelResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeagueGvEntryReadyCancelRequest() );
    }

    public static Coroutine LeagueGetGvEntryReadyInfoStart( Action<LeagueGvEntryReadyInfoResponse> dst )
    {
        return NetManager.inst.ExchangePacket<LeagueGvEntryReadyInfoResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeagueGvEntryReadyInfoRequest() );
    }

    /// <summary>
    /// This overload sends -1 where the other overload sends a guild number.
    /// </summary>
    public static Coroutine LeagueGvStatusGetStart( Action<LeagueGvStatusGetResponse> dst )
    {
        return NetManager.inst.ExchangePacket<LeagueGvStatusGetResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeagueGvStatusGetRequest( -1 ) );
    }

    public static Coroutine LeagueGvStatusGetStart( Action<LeagueGvStatusGetResponse> dst, int guild_no )
    {
        return NetManager.inst.ExchangePacket<LeagueGvStatusGetResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeagueGvStatusGetRequest( guild_no ) );
    }

    /// <summary>
    /// Gv ranking requests take only the type and the previous-period flag; there is no feature
    /// number.
    /// </summary>
    public static Coroutine LeagueGetGvRankingStart( Action<LeagueGvRankingResponse> dst, LeagueUtil.RankingType type )
    {
        return NetManager.inst.ExchangePacket<LeagueGvRankingResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeagueGvRankingRequest( (int)type, false ) );
    }

    public static Coroutine LeagueGetLastGvRankingStart( Action<LeagueGvRankingResponse> dst, LeagueUtil.RankingType type )
    {
        return NetManager.inst.ExchangePacket<LeagueGvRankingResponse>(
                ( output ) =>
                {
                    dst( output );
                },
                new LeagueGvRankingRequest( (int)type, true ) );
    }

    /// <summary>
    /// Uses the general PVP room list with fixed arguments: League mode and the search-all team
    /// type. dst receives the reserved map uid and the room array.
    /// </summary>
    public static Coroutine LeagueListRoomForInspectStart( Action<long, PvpRoomInfo[]> dst )
    {
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(
            ( output ) =>
            {
                dst( output.reserve_map_uid, output.infoS );
            },
            new PvpListRequest( true, 0, PvpRoomMode.League, PvRuleElement.TeamType.SEACH_ALL, false ) );
    }
    #endregion

    #region MAPチェンジ


    /// <summary>
    /// Does nothing when the constant is missing, when its first value is empty or when that value
    /// is not an integer.
    /// </summary>
    public static void MapChangeInConstElement( string const_name, int entrance_no = 0 )
    {
        var map_no = 0;

        //ConstElementから該当データを探す
        var const_elem = GlobalResources.instance.constData.Find( const_name );

        //データ存在確認
        if( const_elem != null )
        {
            // On a successful parse, the number becomes the map to change to.
            if( string.IsNullOrEmpty( const_elem.value[ 0 ] ) == false && int.TryParse( const_elem.value[ 0 ], out map_no ) == true )
            {
                //mapchange
                MapChange( map_no, entrance_no );
            }
        }
    }

    public static void MapChange( int map_no, int entrance_no = 0 )
    {
        // Looks for the map's WARP entrance. When one is found, the command includes its
        // coordinates; otherwise only the map number is sent.
        var data = GlobalResources.instance.fieldEntranceData.find( map_no, (byte)FieldEntranceElement.Change_Type.WARP );
        if( data != null )
        {
            GameCommandApi.RequestCommand( "mapchange", map_no, data.position_x, data.position_y, data.position_z );
        }
        else
        {
            GameCommandApi.RequestCommand( "mapchange", map_no );
        }
    }
    #endregion


}
