/*
 * Wraps client-to-server calls for several game features and forwards chosen parts of each reply
 * to a caller's callback. It also holds coroutines that gather and load the resources a field
 * transfer needs, load a map, and open a one-off authenticated connection outside the normal
 * session. Most wrappers pass a typed request to NetManager.inst.ExchangePacket, or to its dialog
 * variant with a cancel action, and return that Coroutine. Others call GameCommandApi.CallCommand
 * with a command name and parse the reply's string array. Results reach callers only through the
 * callback, never through the returned Coroutine.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// これまでCommonUtilに定義していた関数のうち、Api関係の関数をこちらに切り出して集約する。
/// ゲーム本体は当然、起動するためだけに必要な関数はここに定義しない。
/// タイトルやクエストラウンジ、ユーザ詳細画面などのように、敢えて適切なシーン下で呼ぶことにより、
/// 不具合発生時の挙動を予測可能にする為の関数がここに格納されている。
/// CommonUtilのコネクションスタイルと、icu-editorのコネクションスタイルの融合をも兼ねている。
/// </summary>
public partial class CommonApi : CommonUtil
{
    #region サロン

    /// <summary>
    /// ヘアサロン
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="hairType"></param>
    /// <param name="hairColor"></param>
    /// <param name="skinColor"></param>
    /// <param name="faceType"></param>
    /// <param name="useMakeupStone"></param>
    /// <returns></returns>
    public static Coroutine HairSalonModify(
        Action<ServerApiResult> dst,
        ushort hairType,
        byte hairColor,
        byte skinColor,
        short faceType,
        bool useMakeupStone)
    {
        // The callback receives only the result code of the response. Every other field of the
        // reply is discarded here.
        return NetManager.inst.ExchangePacket<HairSalonModifyResponse>(
            obj =>
            {
                dst(obj.result);
            },
            new HairSalonModifyRequest(hairType, hairColor, skinColor, faceType, useMakeupStone));
    }
    #endregion

    #region 収集研究所
    /// <summary>
    /// 収集研究が指定された装備品を研究したら得られるボーナスの情報を取得する。
    /// </summary>
    /// <param name="dst">メッセージ受信時に実行されるデリゲート</param>
    /// <param name="target_item_uid">鑑定したいアイテムのUID</param>
    /// <returns></returns>
    public static Coroutine CollectBookAnalyze(
        Action<CollectBookAnalyzeResponse.Info> dst,
        long target_item_uid)
    {
        // Only the info part of the response is handed to dst, so the caller never sees a result
        // code.
        return NetManager.inst.ExchangePacket<CollectBookAnalyzeResponse>
        (
        obj =>
        {
            dst(obj.info);
        },
         new CollectBookAnalyzeRequest(target_item_uid)
        );
    }

    /// <summary>
    /// 収集研究一覧を取得する。
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="target_character_id"></param>
    /// <returns></returns>
    public static Coroutine CollectBookGetDisplayList(Action<CollectBookDisplayListResponse.CollectBookItemInfo[]> dst, int target_character_id, int list_start, byte limit)
    {
        // list_start and limit go into the request unchanged. Because limit is a byte, one request
        // can ask for at most 255 entries.
        return NetManager.inst.ExchangePacket<CollectBookDisplayListResponse>
        (
            obj =>
            {
                dst(obj.infoS);
            },
            new CollectBookDisplayListRequest(target_character_id, list_start, limit)
        );
    }

    /// <summary>
    /// 収集研究一覧を取得する。
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="target_character_id">対象のキャラID</param>
    /// <returns></returns>
    public static Coroutine CollectBookGetDisplayListShort(Action<CollectBookDisplayListShortResponse.CollectBookItemInfo[]> dst, int target_character_id, int list_start, byte limit)
    {
        // Same paging arguments as the full list, but it uses the short request and response
        // types, whose item info type is a different nested class.
        return NetManager.inst.ExchangePacket<CollectBookDisplayListShortResponse>
        (
            obj =>
            {
                dst(obj.infoS);
            },
            new CollectBookDisplayListShortRequest(target_character_id, list_start, limit)
        );
    }
    /// <summary>
    /// 収集研究一覧を取得する。キャンセル可
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="target_character_id"></param>
    /// <returns></returns>
    public static Coroutine CollectBookGetDisplayListShort_WaitDialog(Action<CollectBookDisplayListShortResponse.CollectBookItemInfo[]> dst, Action cancel, int target_character_id, int list_start, byte limit)
    {
        // The cancel action is passed through to ExchangePacketWithDialog. That call alone decides
        // when cancel runs relative to dst.
        return NetManager.inst.ExchangePacketWithDialog<CollectBookDisplayListShortResponse>
            (
                (obj) =>
                {
                    dst(obj.infoS);
                }, cancel,
                new CollectBookDisplayListShortRequest(target_character_id, list_start, limit)
            );
    }

    /// <summary>
    /// 収集研究所の公開範囲を設定する。
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="permission"></param>
    /// <returns></returns>
    public static Coroutine CollectBookPermissionSet(
            Action<ServerApiResult> dst,
            CollectBookPermissionGetResponse.AccessPermission permission)
    {
        // The permission value is typed as the nested type of the get response, so the same shape
        // is read by CollectBookPermissionGet and written here.
        return NetManager.inst.ExchangePacket<CollectBookPermissionSetResponse>
        (
        obj =>
        {
            dst(obj.result);
        },
        new CollectBookPermissionSetRequest(permission)
        );
    }

    /// <summary>
    /// 指定キャラクターの収集研究所の公開情報を取得する。
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="target_character_id"></param>
    /// <returns></returns>
    public static Coroutine CollectBookPermissionGet(
            Action<ServerApiResult, CollectBookPermissionGetResponse.AccessPermission> dst,
            int target_character_id)
    {
        // Both the result and the info go to the callback, so the caller can check the result
        // before it trusts info.
        return NetManager.inst.ExchangePacket<CollectBookPermissionGetResponse>
        (
        obj =>
        {
            dst(obj.result, obj.info);
        },
            new CollectBookPermissionGetRequest(target_character_id)
        );
    }

    /// <summary>
    /// 収集研究所に資料を寄付する
    /// </summary>
    /// <returns></returns>
    public static Coroutine CollectBookRegisterPaper(Action<ServerApiResult> dst, long paper_uid, int target_item_id)
    {
        // Sends the paper UID together with the target item id and forwards only the result code.
        return NetManager.inst.ExchangePacket<CollectBookRegisterPaperResponse>(obj => dst.Invoke(obj.result),
            new CollectBookRegisterPaperRequest(paper_uid, target_item_id));
    }

    /// <summary>
    /// Forwards the result and the response's item_id for the given registered paper UID, so a
    /// caller can tell which item that paper was registered against.
    /// </summary>
    public static Coroutine CollectBookGetPaperRegisteredId(Action<ServerApiResult, int> dst, long registered_paper_uid)
    {
        return NetManager.inst.ExchangePacket<CollectBookGetPaperResisteredIdResponse>(obj => dst.Invoke(obj.result, obj.item_id),
            new CollectBookGetPaperResisteredIdRequest(registered_paper_uid));
    }
    #endregion

    #region 遷移ロード
    /// <summary>
    /// フィールドへの移動が必要とするリソースのロード
    /// </summary>
    /// <param name="dst">ロードが完了した時に実行されるデリゲート。ロードリソースをアセットバンドル名+パスをKeyにしたD-de配列を引数とする。以後、この引数を resource_list と表現する</param>
    /// <param name="mobfieldin">フィールドへの移動のMessage</param>
    public static Coroutine LoadMapResourceStart(Action<CompactDictionary<string, UnityEngine.Object>> dst, MobfieldInResponse mobfieldin, bool test_only)
    {
        // An empty extra-path array makes the AddRange in LoadMapResourceTask add nothing.
        return StartCoroutine(LoadMapResourceTask(dst, mobfieldin, test_only, new string[0]));
    }

    /// <summary>
    /// フィールドへの移動が必要とするリソースのロード
    /// </summary>
    /// <param name="dst">ロードが完了した時に実行されるデリゲート。ロードリソースをアセットバンドル名+パスをKeyにしたD-de配列を引数とする。以後、この引数を resource_list と表現する</param>
    /// <param name="add_resource_paths">追加でロードしたいリソースの一覧リスト</param>
    /// <param name="mobfieldin">フィールドへの移動のMessage</param>
    public static Coroutine LoadMapResourceStart(Action<CompactDictionary<string, UnityEngine.Object>> dst, MobfieldInResponse mobfieldin, bool test_only, string[] add_resource_paths)
    {
        // Extra paths are appended after the field paths without a duplicate check, unlike field
        // object paths.
        return StartCoroutine(LoadMapResourceTask(dst, mobfieldin, test_only, add_resource_paths));
    }

    /// <summary>
    /// フィールドへの移動が必要とするリソースのロード
    /// </summary>
    /// <param name="dst">ロードが完了した時に実行されるデリゲート。ロードリソースをアセットバンドル名+パスをKeyにしたD-de配列を引数とする。以後、この引数を resource_list と表現する</param>
    /// <param name="add_resource_paths">追加でロードしたいリソースの一覧リスト</param>
    /// <param name="mobfieldin">フィールドへの移動のMessage</param>
    public static IEnumerator LoadMapResourceTask(Action<CompactDictionary<string, UnityEngine.Object>> dst, MobfieldInResponse mobfieldin, bool test_only, string[] add_resource_paths)
    {
        // The field number drives the monster, NPC and field object lookups, while the geometry
        // number selects the FieldElement used for BGM and the PvP rule.
        int fldNo = mobfieldin.inFieldNumber;
        FieldElement fldEle = GlobalResources.instance.fieldData.find(mobfieldin.inFieldGeometryNumber);

        // Each entry here is loaded through LoadResource, and the final wait compares the loaded
        // key count against this list's count.
        System.Collections.Generic.List<string> res_pathS = new System.Collections.Generic.List<string>();
        //モンスターのAI種別IDを個別で格納しておく
        System.Collections.Generic.List<string> mobAISkillSetIds = new System.Collections.Generic.List<string>();
        // Mesh names gathered here are loaded only after dst has been called, through mobManager
        // at the end of the task.
        System.Collections.Generic.List<string> monsterList = new System.Collections.Generic.List<string>();
        // Monsters are deduplicated by AI skill set id, not by monster number. If two monsters
        // share an ai_skill_set_id but have different meshes, only the first monster's mesh is
        // added to monsterList.
        System.Collections.Generic.List<FieldMonster> fieldMonsters = GlobalResources.instance.fieldMonsterData.GetMobsInField(mobfieldin.inFieldNumber);
        foreach (FieldMonster fieldMonster in fieldMonsters)
        {
            Monster monster = GlobalResources.instance.monsterData.find(fieldMonster.monster_no);
            if (mobAISkillSetIds.Contains(monster.ai_skill_set_id) == false)
            {
                monsterList.Add(monster.msh_name);
                mobAISkillSetIds.Add(monster.ai_skill_set_id);
            }
        }
        //フィールドギミックのモンスターを読み込み
        for (int i = 0; i < mobfieldin.mob_idS.Length; ++i)
        {
            // Gimmick monsters from the response go through the same dedup. A gimmick monster
            // whose AI set already appeared among the field monsters adds no mesh.
            Monster monster = GlobalResources.instance.monsterData.find(mobfieldin.mob_idS[i]);
            if (mobAISkillSetIds.Contains(monster.ai_skill_set_id) == false)
            {
                monsterList.Add(monster.msh_name);
                mobAISkillSetIds.Add(monster.ai_skill_set_id);
            }
        }

        //NPC(概念的AIモブ)ともに発生する常駐エフェクトのロード
        var npcData = GlobalResources.instance.npcData;
        // Only NPCs on this field with a non-empty resident effect id are handled. Each effect
        // load is awaited before the next NPC is checked, so these effects load one at a time
        // before the main phase.
        for (int npc_idx = 0; npc_idx < npcData.elements.Length; ++npc_idx)
        {
            //フィールドが一緒で常駐エフェクトが存在するならロードさせる
            if (fldNo == npcData.elements[npc_idx].fieldNo && npcData.elements[npc_idx].resident_effect_id != string.Empty)
            {
                // An effect id that is not in the effect table is skipped without any error.
                EffectElement ele = GlobalResources.instance.effectData.find(npcData.elements[npc_idx].resident_effect_id);
                if (ele != null)
                {
                    //常駐エフェクトはロードを待っても構わない。
                    yield return EffectManager.inst.LoadResidentEffectPrehabStart(ele);
                }
            }
        }

        // The BGM path is the first entry, so a field object path equal to it is skipped by the
        // Contains check below.
        res_pathS.Add(fldEle.bgm_name);
        {
            // Object paths are chosen using the current server time, so the set can change between
            // calls for the same field. A path already present is not added again.
            string[] fieldObjPath = GlobalResources.instance.fieldObjectData.GetResourcePaths(fldNo, SceneManager.serverTimeManager.SeverTime);
            for (int fieldObjNo = 0; fieldObjNo < fieldObjPath.Length; ++fieldObjNo)
            {
                if (!res_pathS.Contains(fieldObjPath[fieldObjNo]))
                {
                    res_pathS.Add(fieldObjPath[fieldObjNo]);
                }
            }
        }

        // While the jump flag is set, its effects are loaded and awaited before any cache check or
        // main load starts.
        if (JobNPCJampManager.IsJump)
        {
            yield return JobNPCJampManager.EffectLoad();
        }

        //AI種別エフェクトの取得
        System.Collections.Generic.List<EffectElement> effEleS = GlobalResources.instance.aiSkillSetData.GetEffectsByAISkillSetIds(mobAISkillSetIds.ToArray());
        //PVP
        if (fldEle.field_rule != FieldVsRule.RayTower)
        {
            // PvP effects are merged into the AI effect list for every field rule except RayTower.
            // Entries already in the list are skipped.
            System.Collections.Generic.List<EffectElement> elist = GlobalResources.instance.effectData.GetNecessaryPvPEffects();
            for (int p = 0; p < elist.Count; ++p)
            {
                if (!effEleS.Contains(elist[p]))
                {
                    effEleS.Add(elist[p]);
                }
            }
        }

        // Extra paths are appended last, after the field object dedup. They are counted in
        // progress_max and in the completion wait like any other path.
        res_pathS.AddRange(add_resource_paths);

        // This flag is only computed in test mode. Otherwise it stays false and the load runs
        // anyway because test_only is false.
        bool exist_uncached = false;
        // Test mode checks every resource path and every effect path against the cache. A single
        // uncached file is enough to trigger the full load.
        if (test_only == true)
        {
            foreach (var res in res_pathS)
            {
                if (AssetBundleManager.IsFileCached(res) == false)
                {
                    exist_uncached = true;
                }
            }

            foreach (var effEle in effEleS)
            {
                // Effect cache checks use RESOURCE_PATH_EFFECT plus the system effect path, which
                // is not the form kept in effEleS.
                string path = GameConstants.RESOURCE_PATH_EFFECT + EffectManager.GetSystemEffectPath(effEle);
                if (AssetBundleManager.IsFileCached(path) == false)
                {
                    exist_uncached = true;
                }
            }
        }

        // This dictionary is written by the LoadResource callbacks as each load finishes, keyed by
        // the requested path.
        CompactDictionary<string, UnityEngine.Object> resList = new CompactDictionary<string, UnityEngine.Object>();
        // Loading runs unless test mode found everything cached and no effect quality change is
        // pending. In that skip case, dst receives this empty, non-null dictionary.
        if ((test_only == false) || (exist_uncached == true) || (EffectManager.needChangeEffectQuality == true))
        {
            // Progress is reset, then max is set to paths plus effects. For example, 5 paths and 3
            // effects give a max of 8, and current counts up from LoadResource callbacks and the
            // effect loop.
            NetManager.inst.progress_current = 0;
            NetManager.inst.progress_max = 0;
            NetManager.inst.progress_max += res_pathS.Count + effEleS.Count;

            //フィールドマップロード時はフィールド街音楽のダウンロード画面を抑制する。
            AssetBundleManager.inst.IsLoadingMapResource = true;

            //全てのリソースのロードを開始
            for (int res_path_idx = 0; res_path_idx < res_pathS.Count; ++res_path_idx)
            {
                // LoadResource only starts each load and returns, so these loads overlap with the
                // effect loading below.
                LoadResource(resList, res_pathS[res_path_idx]);
            }

            //エフェクトエフェクトの品質変更をする。
            if (EffectManager.needChangeEffectQuality == true)
            {
                // The effect prefab cache is cleared and the quality change awaited before the
                // effect loop. The effects in that loop are therefore loaded after the change.
                EffectManager.inst.ClearEffectPrefabChache();
                yield return EffectManager.ChangeSystemEffectQualityTask();
            }

            {
                //全てのリソースのロードを開始
                for (int effect_idx = 0; effect_idx < effEleS.Count; ++effect_idx)
                {
                    // Effects load one at a time, each awaited. Progress rises once per effect
                    // whatever the load produced.
                    yield return EffectManager.inst.LoadResidentEffectPrehabStart(effEleS[effect_idx]);
                    NetManager.inst.progress_current++;
                }
            }

            //全てのリソースのロードが完了するまで待機
            while (resList.Keys.Count < res_pathS.Count)
            {
                // Waits one frame per pass. The loop has no time limit and ends only when the key
                // count reaches the path count.
                yield return null;
            }
            // The flag is cleared only after every path has an entry, so it covers the whole load.
            AssetBundleManager.inst.IsLoadingMapResource = false;

            if (test_only == true)
            {
                // In test mode each non-null loaded resource is released again. resList is then
                // set to null, so dst receives null in this branch but an empty dictionary when
                // loading was skipped.
                foreach (var data in resList.GetEnumerable())
                {
                    if (data.Value != null)
                    {
                        AssetBundleManager.inst.removeResource(data.Key, false);
                    }
                }
                resList = null;
            }
        }

        //フィールド移動が完了した（をコールバックで通知する）
        dst(resList);

        // Monster mesh loads start only after the callback has run, and only when a mob manager
        // exists. These calls are not awaited.
        if (SceneManager.mobManager == null)
        {
            yield break;
        }
        for (int i = 0; i < monsterList.Count; ++i)
        {
            SceneManager.mobManager.loadResouceExtra(monsterList[i]);
        }
    }

    /// <summary>
    /// The entry is added under the requested path, not under the name reported back, so keys match
    /// res_pathS. A null object still adds a key and counts toward completion.
    /// </summary>
    private static void LoadResource(CompactDictionary<string, UnityEngine.Object> list, string path)
    {
        AssetBundleManager.LoadResourceStart((name, obj) =>
        {
            list.Add(path, obj);
            NetManager.inst.progress_current++;
        }, path);
    }

    /// <summary>
    /// マップのロードを開始する
    /// </summary>
    /// <param name="path">マップのアセットバンドル名</param>
    /// <param name="owner">MonoBehaviourを継承したインスタンス</param>
    /// <param name="dst">ロードが完了した際に実行するデリゲート。生成したマップを引数とし、エラーの場合はnullを引数とする</param>
    public static IEnumerator LoadMapScene(Action<GameObject> dst, string path, MonoBehaviour owner)
    {
        UnityEngine.Object prefabObj = null;
        string errorText = string.Empty;
        string scenetext = string.Empty;

        // The callback copies the error, loaded object and scene name into locals, and the code
        // reads them after the yield.
        yield return AssetBundleManager.loadMapResourceStart
        (
            (error, bundle, sceneName) =>
            {
                errorText = error;
                prefabObj = bundle;
                scenetext = sceneName;
            },
            path
        );

        // Any non-empty error text ends the task with dst(null). Neither a scene load nor an
        // instantiation is attempted.
        if (!string.IsNullOrEmpty(errorText))
        {
            dst(null);
            yield break;
        }

        GameObject mapInst = null;
        // A scene name takes priority over the loaded object. After the additive load, the map is
        // found by GameObject.Find using the scene name, so dst gets null if no active object has
        // that name.
        if (!string.IsNullOrEmpty(scenetext))
        {
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scenetext, UnityEngine.SceneManagement.LoadSceneMode.Additive);
            mapInst = GameObject.Find(scenetext);
        }
        else
        {
            // Without a scene name the loaded object is instantiated. The as-cast yields null if
            // the object is not a GameObject.
            mapInst = GameObject.Instantiate(prefabObj) as GameObject;
        }

        dst(mapInst);
    }
    #endregion

    #region ランダムキャラ
    /// <summary>
    /// ランダムキャラの取得を取得する。
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine RandomCharaGetStart(Action<RandomCharaListGetResponsePacket.Element[]> dst)
    {
        // Only the element array of the response reaches dst.
        return NetManager.inst.ExchangePacket<RandomCharaListGetResponsePacket>(obj =>
        {
            dst(obj.infoS);
        }, new RandomCharaListGetRequest());
    }
    #endregion

    #region セーブ
    /// <summary>
    /// 次のジュエル増加が起こるまでの残り時間を取得する。
    /// </summary>
    /// <param name="dst"></param>
    public static Coroutine GetJuelRestTimeStart(Action<int> dst)
    {
        // The first reply string is parsed with int.Parse, so a non-numeric reply throws inside
        // the callback.
        return GameCommandApi.CallCommand(
            res => dst(int.Parse(res[0])),
            "GetJuelRestTime");
    }
    #endregion

    #region 降臨クエ・オフライン蘇生

    /// <summary>
    /// オフライン状態で通信を行うのに必要なタスク。
    /// 第三者関数側で判定し、適切な切り出しをされることを推奨するが、
    /// 途中で引っかかる事件が多い場合使用してもよい
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static IEnumerator OfflineConnectTask<T>(Action<T> dst, AccountInfo accinfo, RequestPacket request) where T : ResponsePacket
    {
        // When IgnoreNeoAuthLogin is false the newer auth path is used, otherwise the host-by-host
        // path. Either way an unstarted enumerator is returned, which the caller must run, as the
        // shop helpers do with StartCoroutine.
        if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreNeoAuthLogin)
        {
            return NeoOfflineConnectTask(dst, accinfo, request);
        }
        return OldOfflineConnectTask(dst, accinfo, request);
    }

    public static IEnumerator NeoOfflineConnectTask<T>(Action<T> dst, AccountInfo accinfo, RequestPacket request) where T : ResponsePacket
    {
        // The socket is assigned only by AuthLoginTask's callback. If it stays null, no request is
        // sent and dst receives default(T).
        TcpSocketWrapper socket = null;

        // The host list comes from the title server mapping of the current server info and is
        // handed to AuthLoginTask along with the scene's GameSystem.
        HostAndPort[] hostS = ServerInfo.currentServerInfo.serverMappingInfoList.GetTitleServerHostArray(true);
        yield return StartCoroutine(AuthLoginTask((authResult, s) =>
        {
            socket = s;
        },
        accinfo, hostS, 10, FindObjectOfType<GameSystem>()));

        // ret stays default when no socket or no response arrives. The shop wrappers turn that
        // into ERR_SERVER_MAINTENANCE.
        T ret = default(T);

        if (socket != null)
        {
            yield return socket.exchangePaketStart<T>(
                (obj, obj2) =>
                {
                    ret = obj;
                }, request);

            // The socket is closed after the single exchange, and dst is called exactly once on
            // both paths.
            socket.closeSocket();
        }

        dst(ret);
        yield break;
    }

    public static IEnumerator OldOfflineConnectTask<T>(Action<T> dst, AccountInfo info, RequestPacket request) where T : ResponsePacket
    {
        // This limit is passed only to the auth exchange. The later request exchange is started
        // without a timeout argument.
        float auth_timeout_limit = 30f;

        T ret = default(T);
        HostAndPort[] hostS = ServerInfo.currentServerInfo.serverMappingInfoList.GetTitleServerHostArray(true);
        // Hosts are tried in order, and a failed socket setup or a missing auth response moves on
        // to the next one. The first host that answers auth at all ends the loop, even with a
        // rejecting result, which leaves ret at default.
        foreach (var host in hostS)
        {
            AuthResponse authRes = null;
            TcpSocketWrapper socket = new TcpSocketWrapper();
            if (socket.setupSocket(host.host, host.port))
            {
                Exception e = null;
                yield return socket.exchangePaketStart<AuthResponse>(
                    (obj, obj2) =>
                    {
                        authRes = obj;
                        e = obj2;
                    }, new AuthRequest(info, ServerInfo.currentServerInfo.proxyWebSiteCode), auth_timeout_limit);

                if (authRes != null)
                {
                    //オフライン状態でおk
                    if ((ServerApiResult)authRes.inResult == ServerApiResult.GAMEAPIRESULT_OK ||
                        ((ServerApiResult)authRes.inResult == ServerApiResult.ERR_LOGOUT_PASSWORD_ONLY && authRes.gmFlag))
                    {
                        yield return socket.exchangePaketStart<T>(
                            (obj, obj2) =>
                            {
                                ret = obj;
                                e = obj2;
                            }, request);
                    }
                }

                // Exceptions from closing are swallowed, so the loop can go on to the next host or
                // finish.
                try
                {
                    socket.closeSocket();
                }
                catch (Exception) { }
            }

            if (authRes == null)
            {
                continue;
            }
            break;
        }
        dst(ret);
        yield break;

    }
   
    /// <summary>
    /// オフライン知人復活用の為に必要。知人報酬コインだけでも払い戻したい拡張性を失くしたくないため
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine OfflineReviveStart(Action<bool> dst)
    {
        // Any non-zero first value becomes true.
        return GameCommandApi.CallCommand(
            res => dst(int.Parse(res[0]) != 0),
            "OfflineRevive");
    }

    [Obsolete("廃止予定です。ShopProductConsumeAtOfflineStartByGameProductIdに切り替えて下さい。")]
    public static Coroutine ShopProductConsumeAtOfflineStartObsolete(Action<ServerApiResult> dst, AccountInfo info, int product_no, int target_character_no = 0)
    {
        // The offline form passes true as the third request argument, while the title form passes
        // false. A null response is reported as ERR_SERVER_MAINTENANCE.
        return StartCoroutine(OfflineConnectTask((ShopProductConsumeResponse respons) =>
        {
            if (respons == null)
            {
                dst(ServerApiResult.ERR_SERVER_MAINTENANCE);
                return;
            }
            dst(respons.result);
        }, info,
            new ShopProductConsumeRequest(product_no, target_character_no, true)));
    }
    
    public static Coroutine ShopProductConsumeAtOfflineStartByGameProductId(Action<ServerApiResult> dst, AccountInfo info,
        int game_product_id, int target_character_no)
    {
        // Sends 0 as the product number and identifies the product by game_product_id instead,
        // with the same offline flag and null handling as above.
        return StartCoroutine(OfflineConnectTask((ShopProductConsumeResponse respons) =>
        {
            if (respons == null)
            {
                dst(ServerApiResult.ERR_SERVER_MAINTENANCE);
                return;
            }
            dst(respons.result);
        }, info,
            new ShopProductConsumeRequest(0, target_character_no, true, game_product_id)));
    }

    [Obsolete("廃止予定です。ShopProductConsumeAtTitleStartByGameProductIdniに切り替えて下さい。")]
    public static Coroutine ShopProductConsumeAtTitleStartObsolete(Action<ServerApiResult> dst, AccountInfo info, int product_no, int target_character_no = 0)
    {
        // Same as the offline version except the third request argument is false.
        return StartCoroutine(OfflineConnectTask((ShopProductConsumeResponse respons) =>
        {
            if (respons == null)
            {
                dst(ServerApiResult.ERR_SERVER_MAINTENANCE);
                return;
            }
            dst(respons.result);
        }, info,
            new ShopProductConsumeRequest(product_no, target_character_no, false)));
    }

    public static Coroutine ShopProductConsumeAtTitleStartByGameProductId(Action<ServerApiResult> dst, AccountInfo info,
        int game_product_id, int target_character_no)
    {
        // Title-side form by game product id, passing 0 as the product number and false as the
        // third request argument.
        return StartCoroutine(OfflineConnectTask((ShopProductConsumeResponse respons) =>
        {
            if (respons == null)
            {
                dst(ServerApiResult.ERR_SERVER_MAINTENANCE);
                return;
            }
            dst(respons.result);
        }, info,
            new ShopProductConsumeRequest(0, target_character_no, false, game_product_id)));
    }

    /// <summary>
    /// ちゃームーンや神獣の禍が使用された場合にステータスをランダムに上昇させる
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="target_character_no"></param>
    /// <returns></returns>
    public static Coroutine ShopRandomStatusProductGain(Action<ServerApiResult, InventoryListResponsePacket.AdditionalStatus_New[]> dst, AccountInfo info,
        int game_product_id, int target_character_no)
    {
        // Uses the live NetManager session rather than a separate connection, and forwards the
        // result with the additional status array.
        return NetManager.inst.ExchangePacket<ShopRandomStatusProductGainResponse>(response =>
        {
            dst(response.result, response.additional_status);
        }, new ShopRandomStatusProductGainRequest(game_product_id, target_character_no));
    }

    public static Coroutine ShopRandomStatusProductGainAtTitle(Action<ServerApiResult, InventoryListResponsePacket.AdditionalStatus_New[]> dst, AccountInfo info,
        int game_product_id)
    {
        // Runs through OfflineConnectTask with target character 0. A null response yields
        // ERR_SERVER_MAINTENANCE and a null status array.
        return StartCoroutine(OfflineConnectTask((ShopRandomStatusProductGainResponse response) =>
        {
            if (response == null)
            {
                dst(ServerApiResult.ERR_SERVER_MAINTENANCE, null);
                return;
            }
            dst(response.result, response.additional_status);
        }, info,
            new ShopRandomStatusProductGainRequest(game_product_id, 0)));
    }
    #endregion

    #region 主権クエ
    /// <summary>
    /// 攻城兵器を前線拠点から臨時に修理する
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="object_id"></param>
    /// <returns></returns>
    public static Coroutine FortRepairStart(Action<ServerApiResult> dst, int object_id)
    {
        // The object id is the only command argument, and the reply's first value is cast directly
        // to ServerApiResult.
        return GameCommandApi.CallCommand(
            res => dst((ServerApiResult)int.Parse(res[0])), //0 成功, 0以外 失敗
            "RepareFortObj",
            object_id);
    }

    /// <summary>
    /// 拠点状態の概略表示全情報を取得する。毎ターン確認されることを
    /// 前提にしていないため、ヘビー処理に繋がらない設計とする。
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine FortInfoListingStart(Action<SiegeFortSimpleInfo[]> dst)
    {
        // The full fort array from the response is forwarded as is.
        return NetManager.inst.ExchangePacket<FortInfoListResponse>(obj =>
        {
            dst(obj.infoS);
        }, new FortInfoListRequest());
    }

    /// <summary>
    /// 拠点内部兵器状態の概略表示全情報を取得する。毎ターン確認されることを
    /// 前提にしていないため、ヘビー処理に繋がらない設計とする。
    /// </summary>
    public static Coroutine FortInfoDetailStart(Action<SiegeFortDetailInfo?> dst)
    {
        // info is nullable and passed through unchanged, so the caller must handle null.
        return NetManager.inst.ExchangePacket<FortInfoDetailResponse>(obj =>
        {
            dst(obj.info);
        }, new FortInfoDetailRequest());
    }

    /// <summary>
    /// 主権クエの拠点からアイテムを受け取る
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="to_garage"></param>
    /// <returns></returns>
    public static Coroutine FortGainItemStart(Action<ServerApiResult, MinimumItemInfo> dst, bool to_garage)
    {
        // The reply is read positionally: the result, then two integers for one MinimumItemInfo.
        // to_garage is sent as 1 or 0.
        return GameCommandApi.CallCommand(
            res => dst(
                (ServerApiResult)int.Parse(res[0]),
                new MinimumItemInfo(
                    int.Parse(res[1]),
                    int.Parse(res[2])
                    )),
                "GainFortReward",
                to_garage ? 1 : 0);
    }

    /// <summary>
    /// This overload differs from the one above only by callback type. The second reply field holds
    /// semicolon-separated "a,b" pairs, so "10,2;11,5" gives two items, while a missing or empty
    /// field gives an empty array.
    /// </summary>
    public static Coroutine FortGainItemStart(Action<ServerApiResult, MinimumItemInfo[]> dst, bool to_garage)
    {
        return GameCommandApi.CallCommand(
            (res) =>
            {
                string[] s = (res.Length >= 2 && !string.IsNullOrEmpty(res[1]))
                    ? res[1].Split(';') : new string[0];

                MinimumItemInfo[] obj = new MinimumItemInfo[s.Length];
                for (int i = 0; i < obj.Length; ++i)
                {
                    // Each entry must contain at least two comma-separated integers, or int.Parse
                    // or the index throws inside the callback.
                    string[] val = s[i].Split(',');
                    obj[i] = new MinimumItemInfo(int.Parse(val[0]), int.Parse(val[1]));
                }
                dst((ServerApiResult)int.Parse(res[0]), //0 成功, 0以外 失敗
                    obj);
            },
            "GainFortRewardList",
            to_garage ? 1 : 0);
    }

    #endregion

    #region 幻武具構成

    public static Coroutine RecycleStart(Action<CreationResponsePacket> dst, int gain_item_no, long[] cost_item_uidS)
    {
        // Recycle mode with item UIDs as the cost, plus empty coin-cost and trailing arrays.
        return NetManager.inst.ExchangePacket<CreationResponsePacket>(obj =>
        {
            dst(obj);
        }, new CreatinRequest(CreatinRequest.CreationMode.Recycle, gain_item_no, cost_item_uidS, new MinimumItemInfo[0], false, new int[0]));
    }

    public static Coroutine RecycleStartByCoin(Action<CreationResponsePacket> dst, int gain_item_no, MinimumItemInfo[] costItems)
    {
        // The coin variant sends an empty UID list and puts the cost in costItems instead.
        long[] cost_item_uidS = new long[0];
        return NetManager.inst.ExchangePacket<CreationResponsePacket>(obj =>
        {
            dst(obj);
        }, new CreatinRequest(CreatinRequest.CreationMode.Recycle, gain_item_no, cost_item_uidS, costItems, false, new int[0]));
    }

    public static Coroutine RecycleSecondStart(Action<CreationResponsePacket> dst, int recipe_no, long base_item_uid, long[] plus_item_uidS)
    {
        // The base item is placed at index 0, followed by the plus items, because the request
        // takes a single combined UID array.
        System.Collections.Generic.List<long> items = new System.Collections.Generic.List<long>();
        items.Add(base_item_uid);
        items.AddRange(plus_item_uidS);

        return NetManager.inst.ExchangePacket<CreationResponsePacket>(obj =>
        {
            dst(obj);
        }, new CreatinRequest(CreatinRequest.CreationMode.RecycleSecond, recipe_no, items.ToArray(), new MinimumItemInfo[0], false, new int[0]));
    }
    #endregion

    #region Test用
    /// <summary>
    /// テストチャレンジクエにパーティをまとめて入場する
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine TestChallengeMakeRoomStart(Action<MapApiResult> dst, int mission_no)
    {
        // Uses the short PvpMakeRoomRequest form with Challenge mode and the given mission number.
        return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>(obj =>
        {
            dst(obj.result_as_mapapi);
        }, new PvpMakeRoomRequest(0, PvpRoomMode.Challenge, mission_no));
    }
    #endregion

    #region チャレンジ
    /// <summary>
    /// チャレンジ専用の独立した部屋を作成する。オフラインでコミュ割引が起きてはならない。
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="maximum_jon"></param>
    /// <param name="timeLimit_sec"></param>
    /// <param name="waitTime_sec"></param>
    /// <param name="comment"></param>
    /// <param name="password"></param>
    /// <param name="rule"></param>
    /// <param name="rule_option"></param>
    /// <param name="mission_no">floor_id</param>
    /// <param name="campaignId">キャンペーンID,ない場合は0</param>
    /// <returns></returns>
    /// 
    public static Coroutine ChallengeMakeRoomStart(Action<MapApiResult> dst, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, int mission_no, int limit_lv_min, int limit_lv_max, int campaignId)
    {
        // The mode is always Challenge. The values after limit_lv_max are fixed, including FREE
        // team type and campaignId passed last.
        return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>(obj =>
            {
                dst(obj.result_as_mapapi);
            }, new PvpMakeRoomRequest(0, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.Challenge, mission_no, limit_lv_min, limit_lv_max, false, PvRuleElement.TeamType.FREE, false, 0, -1, string.Empty, false, campaignId));
    }

    /// <summary>
    /// チャレンジ専用の部屋の一覧を確認する。オフラインで起動してはならない。
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine ChallengeListRoomStart(Action<long, PvpRoomInfo[]> dst, PvpRoomSerchOrganizeType serch_organize_type)
    {
        // The search type is cast to int for the request. The team type is always SEACH_ALL.
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(obj =>
        {
            dst(obj.reserve_map_uid, obj.infoS);
        }, new PvpListRequest(false, (int)serch_organize_type, PvpRoomMode.Challenge, PvRuleElement.TeamType.SEACH_ALL, false));
    }

    /// <summary>
    /// チャレンジ情報リストを取得する。floor_id == 0で全部。非ログイン状態で案内してはならない。
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine ChallengeItemListStart(Action<ChallengeItemListResponse> dst, int floor_id)
    {
        // floor_id is sent unchanged, and the whole response goes to dst.
        return NetManager.inst.ExchangePacket<ChallengeItemListResponse>(obj =>
        {
            dst(obj);
        }, new ChallengeItemListRequest(floor_id));
    }

    /// <summary>
    /// チャレンジ情報リストを取得する。
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine ChallengeItemListStart(Action<ChallengeItemListResponse> dst)
    {
        // Same as the overload above with floor_id fixed at 0.
        return NetManager.inst.ExchangePacket<ChallengeItemListResponse>(obj =>
        {
            dst(obj);
        }, new ChallengeItemListRequest(0));
    }

    /// <summary>
    /// 合成確率を上昇させる。
    /// </summary>
    /// <param name="dst"></param>
    public static Coroutine ChallengeItemExpertStart(Action<ServerApiResult> dst, long cost_item_uid)
    {
        // Sends the cost item UID and forwards only the result code.
        return NetManager.inst.ExchangePacket<ChallengeItemExpertResponse>(obj =>
        {
            dst(obj.result);
        }, new ChallengeItemExpertRequest(cost_item_uid));
    }

    /// <summary>
    /// チャレンジアイテムの支払いを行う。
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="floor_id"></param>
    /// <returns></returns>
    public static Coroutine ChallengeItemPayStart(Action<ServerApiResult> dst, int floor_id)
    {
        // Sends only the floor id, and the callback gets the result code.
        return NetManager.inst.ExchangePacket<ChallengeItemPayResponse>(obj =>
        {
            dst(obj.result);
        }, new ChallengeItemPayRequest(floor_id));
    }

    /// <summary>
    /// 小出しの報酬を受け取る。受けとる数より少なかったならガレージへ格納する。
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine ChallengeItemGainStart(Action<ServerApiResult> dst, int floor_id, bool to_garage, CatalogItemInfo request_item, short amount)
    {
        // The floor, garage flag, requested item and amount go into one request, and only the
        // result comes back.
        return NetManager.inst.ExchangePacket<ChallengeItemGainResponse>(obj =>
        {
            dst(obj.result);
        }, new ChallengeItemGainRequest(floor_id, to_garage, request_item, amount));
    }




    /// <summary>
    /// チャレンジクエスト・ダンジョンタイプのクリア状況一覧を取得する。
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine ChallengeDungeonGetClearListStart(Action<DungeonClearInfo[]> dst)
    {
        // Forwards the clear info array from the response.
        return NetManager.inst.ExchangePacket<ChallengeDungeonClearListResponsePacket>
             (obj =>
            {
                dst(obj.infoS);
            }, new ChallengeDungeonClearListRequest());
    }

    /// <summary>
    /// 錬装バフ情報のリストを取得する。冒険で起動してはならない。
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine GetEquipBuffListStart(Action<BuffExInfo[]> dst)
    {
        // Forwards only the BuffEx array of the response.
        return NetManager.inst.ExchangePacket<EquipBuffListResponsePacket>(obj =>
        {
            dst(obj.BuffEx);
        }, new EquipBuffListRequestPacket());
    }

    /// <summary>
    /// 錬装バフ情報のリストを取得する。冒険で起動してはならない。
    /// 通信のダイアログを表示。共鳴芸能から使用用。
    /// 現状はキャンセルしない。
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine GetEquipBuffListStart_WaitDialog(Action<BuffExInfo[]> dst,Action cancelAction)
    {
        // Dialog variant of the buff list request. The cancel action is handed through unchanged.
        return NetManager.inst.ExchangePacketWithDialog<EquipBuffListResponsePacket>
            ((obj) =>
            {
                dst(obj.BuffEx);
            }, cancelAction, new EquipBuffListRequestPacket());
    }


    public static Coroutine PvpCountResultGetStart(Action<PvpCountResultResponse> dst)
    {
        // The whole response object is handed to dst.
        return NetManager.inst.ExchangePacket<PvpCountResultResponse>(obj =>
            {
                dst(obj);
            }, new PvpCountResultRequest());
    }


    /// <summary>
    /// 装備情報を取得する, 装備詳細確認の前に必ず使用いたします。
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine GetEquipInfoListStart(Action<EquipListResponsePacket> dst)
    {
        // The whole response is forwarded so the caller can read every field of the equipment
        // list.
        return NetManager.inst.ExchangePacket<EquipListResponsePacket>(obj =>
        {
            dst(obj);
        }, new EquipListRequestPacket());
    }

    /// <summary>
    /// 装備情報を取得する, 装備詳細確認の前に必ず使用いたします。
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="cancel"></param>
    /// <returns></returns>
    public static Coroutine GetEquipInfoListStart_WaitDialog(Action<EquipListResponsePacket> dst, Action cancel)
    {
        // Same request as above, sent with a wait dialog and the given cancel action.
        return NetManager.inst.ExchangePacketWithDialog<EquipListResponsePacket>((obj) =>
            {
                dst(obj);
            }, cancel, new EquipListRequestPacket());
    }


    #endregion



}
