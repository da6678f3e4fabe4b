/*
 * Tracks the scene's NPC controllers: it creates each one from an NPCElement after several
 * filters, loads its model or custom avatar in a coroutine while it stays hidden, and destroys
 * NPCs on request. Creation has two steps: CreateEmptyNPC adds a disabled controller to npcList,
 * then InitEmptyNPCTask builds its look. AddNewNPCStart chains both steps, and the AddNPCTask
 * variants first load a resident effect and skip duplicates. Update shows or hides every NPC by
 * ground distance from the player about once a second, and reruns level and time display checks
 * about every five seconds. Quest manager events trigger condition checks. Awake must run first,
 * because it creates npcList and looks up the player object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Events;
using MyRoomEdit;

public class NPCManager : MonoBehaviour {
	/// <summary>
	/// Instance field, not static: Awake sets it to this component, so it can only be reached
	/// through a reference to this manager.
	/// </summary>
	public NPCManager inst;
	public class UpdateEvent : UnityEvent<NPCController> { }
	private UpdateEvent _onAdd = new UpdateEvent();
	/// <summary>
	/// Fired from CreateEmptyNPC as soon as the controller joins npcList, while the component is
	/// still disabled and before any model is loaded.
	/// </summary>
	public virtual UpdateEvent onAdd {
		get { return _onAdd; }
	}

	/// <summary>
	/// デフォルトのモデルのパス。
	/// </summary>
	public static readonly string DEFAULT_NPC_MODEL_PATH = "npc/f_mng_0001/Prefabs/f_mng_0001_low";

    /// <summary>
    /// The manager owns these controllers and destroys their GameObjects when they are removed.
    /// Entries whose objects were destroyed elsewhere compare equal to null and are pruned during
    /// the distance pass.
    /// </summary>
    List<NPCController> npcList;
    /// <summary>
    /// Found by name once in Awake; CreateDrawNPCList reads its position every pass, so an object
    /// with this name must exist when Awake runs.
    /// </summary>
    GameObject player;

    /// <summary>
    /// Seconds since the last distance pass, compared against RENDER_CHECK_INTERVAL.
    /// </summary>
    float renderJudgeCount;
    /// <summary>
    /// Seconds since the last level and time check; it is zeroed only inside
    /// CheckDisplayAtLevelAndTime.
    /// </summary>
    float m_dispCheckInterval;

    /// <summary>
    /// These values match the distances GetDispDistance returns for each draw distance setting.
    /// </summary>
    enum DrawDistance {
        SHORT = 20,
        MIDDLE = 30,
        LONG = 40,
    }

    readonly float RENDER_CHECK_INTERVAL = 1f;//描画チェック間隔
    readonly float DISP_CHECK_INTERVAL = 5f;//レベルや時間による表示非表示チェック間隔

    bool visible = true;
    public bool Visible {
        get { return visible; }
        // Setting the value reruns the distance pass at once instead of waiting for the next tick;
        // false hides every NPC.
        set {
            visible = value;
            CreateDrawNPCList();
        }
    }

    void Awake() {
        inst = this;
        npcList = new List<NPCController>();

        player = GameObject.Find( "MyPlayer" );

        renderJudgeCount = 0;

        // Events are subscribed only if GameSystem and its quest manager already exist at Awake.
        // Otherwise no event-driven checks happen for this manager's lifetime.
        if( GameSystem.inst != null && GameSystem.inst.questManager != null ) {
            GameSystem.inst.questManager.OnAcceptQuestEvent += OnNotifyAcceptQuestId;
            GameSystem.inst.questManager.OnStopQuestEvent += OnNotifyStopQuestid;
            GameSystem.inst.questManager.OnClearQuestEvent += OnNotifyClearQuestId;
            GameSystem.inst.questManager.OnProgressQuestEvent += OnNotifyProgressQuest;
            GameSystem.inst.questManager.OnClearAchievementEvent += OnNotifyClearAchievementId;
        }
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    void OnDestroy() {
        //オブザーバー削除
        if( GameSystem.inst != null && GameSystem.inst.questManager != null ) {
            GameSystem.inst.questManager.OnAcceptQuestEvent -= OnNotifyAcceptQuestId;
            GameSystem.inst.questManager.OnStopQuestEvent -= OnNotifyStopQuestid;
            GameSystem.inst.questManager.OnClearQuestEvent -= OnNotifyClearQuestId;
            GameSystem.inst.questManager.OnProgressQuestEvent -= OnNotifyProgressQuest;
            GameSystem.inst.questManager.OnClearAchievementEvent -= OnNotifyClearAchievementId;
        }
    }

    void OnNotifyAcceptQuestId( int questId ) {
        CheckDisp( NPCConditionType.QUEST_ACCEPT );
    }

    /// <summary>
    /// Stopping a quest rechecks the same QUEST_ACCEPT condition as accepting one.
    /// </summary>
    void OnNotifyStopQuestid( int questId ) {
        CheckDisp( NPCConditionType.QUEST_ACCEPT );
    }

    void OnNotifyClearQuestId( int questId ) {
        CheckDisp( NPCConditionType.QUEST_CLEAR );
    }

    /// <summary>
    /// Only completed progress counts: for example, 99 does nothing and 100 triggers the check.
    /// </summary>
    void OnNotifyProgressQuest( int questId, int progress ) {
        if( progress >= 100 )
            CheckDisp( NPCConditionType.QUEST_PROGRESS_HUNDRED );
    }

    void OnNotifyClearAchievementId( int questId ) {
        CheckDisp( NPCConditionType.ACHIEVE_ACCEPT );
    }

    /// <summary>
    /// 空のフィールドキャラクターを生成します。
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="npcEle"></param>
    public Coroutine AddNewNPCStart(Action<FieldPlayerController> dst, NPCElement npcEle)
    {
        // CreateEmptyNPC may return null. The task then calls back with null, because the lambda
        // passes the captured npc_controller and ignores its own argument.
        var npc_controller = CreateEmptyNPC(npcEle);
        return StartCoroutine(InitEmptyNPCTask(
            npc =>
            {
                dst(npc_controller);
            }
            , npc_controller)
        );
    }


    public NPCController CreateEmptyNPC(NPCElement npc_element)
    {
        // Filters apply in this order: locale, room owner, then the filter data keyed by WvW rank,
        // reincarnation count and level. Any failure returns null and adds nothing.
        if (!npc_element.isPermitLocale ) return null;

		// マイルームにモデルを表示するケースでは、他人のマイルームにNPCモデルの表示をしない
		if (npc_element.npcType == (byte)NPCType.MyRoom)
        {
			int owner = MyRoomEditManager.GetInstance().owner;
			// An owner of 0 or less counts as no owner. With owner 5 and local player 7, the NPC
			// is skipped.
			if (0 < owner && owner != PlayerController.inst.fieldPlayer.playerNo)
				return null;
		}
        var wvwRankId = PlayerController.inst.playerStatus.WvWRankId;
		var reincarnationCount = PlayerController.inst.playerStatus.reincarnationCount;
        var level = PlayerController.inst.playerStatus.level;		
        if (!GlobalResources.instance.npcFilterData.IsDisplay(npc_element.npcNo, wvwRankId, reincarnationCount, level)) return null;

        var npc = new GameObject("NPC" + npc_element.name);
        var npc_controller = npc.AddComponent<NPCController>();
        npc.layer = AvabelLayerMask.inst.RECEIVE_LIGHT;
        npc_controller.NpcElement = npc_element;

        // The controller stays disabled until InitEmptyNPCTask enables it.
        npc_controller.enabled = false;

        // The controller is listed before its model exists, so the distance pass may already call
        // SetVisible on it while it is still loading.
        npcList.Add(npc_controller);

        onAdd.Invoke(npc_controller);
        return npc_controller;
    }

    /// <summary>
    /// 空のフィールドキャラクターの生成タスクです。
    /// 生成後にモデルを作成（非同期）します。
    /// </summary>
    public IEnumerator InitEmptyNPCTask(Action<NPCController> dst, NPCController npcCtrl)
    {
        // A null controller, such as one filtered out by CreateEmptyNPC, reports null to the
        // callback and ends the task.
        if (npcCtrl == null)
        {
            if (dst != null)
                dst(null);
            yield break;
        }

        var npc_element = npcCtrl.NpcElement;

        var npc = npcCtrl.gameObject;
        GameObject avatar_prefab = null;

        // 非同期でNPCの初期化がおこなわれ、描画対象になってしまった時に、
        // 一瞬NPCがT-POSEで表示されてしまうのを防ぐために、
        // ロード中は非表示にしておく。
        npcCtrl.enabled = true;
        npcCtrl.Init(npc_element);
        npcCtrl.SetVisible(false);

        // NPCの見た目を初期化する
        {
            if (npc_element.is_custom_npc)
            {
                var custom_element = npc_element.custom_element;
				if (custom_element != null)
                {
                    GameObject avatar = null;
                    // Waits for avatar generation. avatar is set only by the callback and may
                    // still be null afterwards.
                    yield return avatargen.AvatarGenerateStart(
                        (game_object, display) =>
                        {
                            avatar = game_object;
                        },
                        custom_element.avatar_display, npc, AssetBundleManager.LOAD_PRIORITY.HIGH);

                    // アバターを生成している間にNPCが消える場合を想定
                    if (!npc) {
                        // Unity's overloaded bool test is false for a destroyed object, so the
                        // freshly built avatar is discarded instead of being left without a
                        // parent.
                        if (avatar) {
                            Destroy(avatar);
                        }
                        yield break;
                    }

                    if (avatar)
                    {
                        // The avatar is kept inactive while its clips load one by one, and is
                        // attached without keeping world position.
                        avatar.SetActive(false);
                        avatar.transform.SetParent(npc.transform, false);

                        var animation = avatar.GetComponent<Animation>();
                        if (animation == null) {
                            animation = avatar.AddComponent<Animation>();
                        }

                        // モーションを登録
                        var motion_elements = custom_element.GetAllMotionElementList(npcCtrl.equip_weapon_category, npcCtrl.dual_weapon_type);
                        // Each clip is loaded in turn and registered under its motion_name, and
                        // only if the Animation component still exists.
                        for (int i = 0, length = motion_elements.Count; i < length; ++i)
                        {
                            var sysmotion_element = motion_elements[i];
                            yield return sysmotion_element.GetAnimationClip(
                                (animation_clip) =>
                                {
                                    if (animation)
                                    {
                                        animation.AddClip(animation_clip, sysmotion_element.motion_name);
                                    }
                                }
                            );
                        }

                        // The first motion element is loaded again to become the default clip,
                        // which is played once the avatar is activated.
                        var base_motion_element = motion_elements[0];
                        yield return base_motion_element.GetAnimationClip(
                            (animation_clip) =>
                            {
                                if (animation)
                                {
                                    animation.clip = animation_clip;
                                }
                            }
                        );

                        // コルーチン実行中にNPCが削除された場合はここから先の処理をしない
                        if (!npc) {
                            if (avatar) {
                                Destroy(avatar);
                            }
                            yield break;
                        }

                        avatar.SetActive(true);
                        if (animation && animation.clip)
                        {
                            animation.Play(animation.clip.name);
                        }
                    }

                    // This runs whether or not an avatar was produced.
                    npcCtrl.InitCustomNPC();
                }
            }
            else
            {
                UnityEngine.Object prefab = null;
                // A non-custom NPC with an empty modelPath gets no model, but still finishes the
                // setup below.
                if (!string.IsNullOrEmpty(npc_element.modelPath))
                {
                    var modelPath = npc_element.modelPath;

                    //Unityリソースロード
                    yield return AssetBundleManager.LoadResourceStart(
                        (path, asset) =>
                        {
                            // The asset is registered to unload on scene load, so the instance
                            // made from it lives only within the current scene.
                            prefab = asset;
                        }
                        //遷移毎に削除
                        ,modelPath
                        , AssetBundleManager.UnloadTiming.SceneLoad
                        , AssetBundleManager.LOAD_PRIORITY.HIGH);

                    // アバターを生成している間にNPCが消える場合を想定
                    if (!npcCtrl) yield break;

                    // The prefab is cast to GameObject and parented to the NPC without keeping
                    // world position.
                    if (prefab != null)
                    {
                        avatar_prefab = (GameObject)Instantiate(prefab);
                        avatar_prefab.transform.SetParent(npc.transform, false);
                    }
                }
            }
        }

        // charAnim is the first Animation found among the NPC's children: the custom avatar's
        // component or the prefab's own, or null if there is none.
        npcCtrl.isRendering = true;
        npcCtrl.charAnim = npcCtrl.gameObject.GetComponentInChildren< Animation >();
        // The NPC is hidden again here, and the next distance pass decides whether it becomes
        // visible.
        npcCtrl.SetVisible(false);
        npcCtrl.AttachLightDirection();

        // The callback runs only when setup completes; the early exits for a destroyed NPC never
        // invoke it.
        if (dst != null)
            dst(npcCtrl);
    }

    /// <summary>
    /// Yields the live list, so adding or removing NPCs during enumeration makes List throw
    /// InvalidOperationException.
    /// </summary>
    public IEnumerator<FieldPlayerController> GetEnumerator()
    {
        foreach (var obj in npcList)
        {
            yield return obj;
        }
    }

    public void Reset()
    {
        // The loop walks backwards so RemoveAt does not shift entries that have not been visited
        // yet. Null entries are removed too, leaving the list empty.
        for (int i = npcList.Count - 1; i >= 0; i--) {
            var npc = npcList[i];
            if (npc != null) {
                Destroy(npc.gameObject);
            }
            npcList.RemoveAt(i);
        }
    }

    void Update()
    {
        renderJudgeCount += Time.deltaTime;
        // The counter restarts at zero rather than keeping the overshoot, so passes run at least a
        // second apart.
        if (RENDER_CHECK_INTERVAL < renderJudgeCount)
        {
            CreateDrawNPCList();
            renderJudgeCount = 0;
        }

        //一定時間ごとにレベルと時間による表示非表示チェック
        m_dispCheckInterval += Time.deltaTime;
        // This is reset inside CheckDisplayAtLevelAndTime, so an outside call to that method also
        // restarts the wait.
        if (m_dispCheckInterval > DISP_CHECK_INTERVAL)
        {
            CheckDisplayAtLevelAndTime();
        }
    }

    /// <summary>
    /// NPCを描画する
    /// </summary>
    void CreateDrawNPCList()
    {
        float drawDistance = GetDispDistance();

        var pos = player.transform.position;
        for (int i = npcList.Count - 1; i >= 0; i--)
        {
            // Destroyed controllers compare equal to null here and are dropped from the list.
            if (npcList[i] == null || npcList[i].gameObject == null)
            {
                if (npcList[i] != null) {
                    Destroy(npcList[i].gameObject);
                }
                npcList.RemoveAt(i);
                continue;
            }
            var oc_pos = npcList[i].transform.position;
            // Only X and Z are compared, and because the squares are summed, the swapped dz and dx
            // names do not change the result. For example, the player at (0,0,0) and an NPC at
            // (12,5,16) give 144+256=400, which is within 20² and so visible at Short.
            var dz = pos.x - oc_pos.x;
            var dx = pos.z - oc_pos.z;//反転しないとだめ
            var controller = npcList[i];
            if (Visible && ((dz * dz) + (dx * dx) <= drawDistance * drawDistance))
            {
                controller.SetVisible(true);
            }
            else
            {
                controller.SetVisible(false);
            }
        }
    }

    /// <summary>
    /// 描画距離を取得する
    /// </summary>
    public float GetDispDistance()
    {
        // Any setting not listed falls through to the short distance of 20.
        switch(SceneManager.inst.graphicConfig.drawDistance)
        {
        case Config.GraphicConfig.DrawDistanceType.Long:    return 40.0f;
        case Config.GraphicConfig.DrawDistanceType.Middle:  return 30.0f;
        case Config.GraphicConfig.DrawDistanceType.Short:   return 20.0f;
        }
        return 20.0f;
    }



    /// <summary>
    /// チュートリアル：ジルアーク初ログインメッセージを表示する オフラインで作成を行う
    /// </summary>
    public bool CreateFirstLoginMessage()
    {
        foreach (var controller in npcList)
        {
            // Only the first NPC numbered 1 is asked, and its result is returned; false is
            // returned when no such NPC exists.
            if (controller.NpcElement.npcNo == 1)
            {
                return controller.CreateFirstLoginMessage();
            }
        }
        return false;
    }

    /// <summary>
    /// NPCを追加する
    /// </summary>
    public IEnumerator AddNPCTask(Action<FieldPlayerController> fldcl, NPCElement npcEle)
    {
        // fldcl is invoked here without a null check.
        if (npcEle == null)
        {
            fldcl(null);
            yield break;
        }

        // Any resident effect is loaded before the NPC is created.
        if (npcEle.resident_effect_id != string.Empty)
        {
            var ele = GlobalResources.instance.effectData.find(npcEle.resident_effect_id);
            if (ele != null)
            {
                yield return EffectManager.inst.LoadResidentEffectPrehabStart(ele);
            }
        }

        yield return AddNewNPCStart( fieldNPC => fldcl(fieldNPC), npcEle);
    }

	/// <summary>
	/// 攻城戦に敵拠点に出すNPCを追加する
	/// </summary>
	public IEnumerator AddNPCTaskSiegeObj(Action<FieldPlayerController> fldcl, NPCElement npcEle, int objID)
	{
        if (npcEle == null)
        {
            fldcl(null);
            yield break;
        }

        // If an NPC with this siege object ID already exists, the task ends without invoking
        // fldcl.
        foreach(var npcCtrl in npcList)
        {
            if (npcCtrl.siegeObjectID == objID)
            {
                yield break;
            }
        }

        if (npcEle.resident_effect_id != string.Empty)
        {
            var ele = GlobalResources.instance.effectData.find(npcEle.resident_effect_id);
            if (ele != null)
            {
                yield return EffectManager.inst.LoadResidentEffectPrehabStart(ele);
            }
        }

        yield return AddNewNPCStart( fieldNPC => fldcl(fieldNPC), npcEle);
	}

	/// <summary>
	/// 救援クエストの報酬IF表示用NPCを作る
	/// </summary>
	public IEnumerator AddNPCTaskUserRaidReward(Action<FieldPlayerController> fldcl, NPCElement npcEle, int raid_uid)
    {
        if (npcEle == null)
        {
            fldcl(null);
            yield break;
        }

        // Duplicates are matched by raid UID; when one is found, fldcl is not invoked.
        var npcObj = npcList.Find((obj) => { return (obj.userRaidUID == raid_uid); } );
        if (npcObj != null)
        {
            yield break;
        }

        if (npcEle.resident_effect_id != string.Empty)
        {
            var ele = GlobalResources.instance.effectData.find(npcEle.resident_effect_id);
            if (ele != null)
            {
                yield return EffectManager.inst.LoadResidentEffectPrehabStart(ele);
            }
        }

        yield return AddNewNPCStart( fieldNPC => fldcl(fieldNPC), npcEle);
	}

    /// <summary>
    /// NPCを削除する
    /// </summary>
    public void DestroyNPC(FieldPlayerController npcCtrl)
    {
        // The GameObject is destroyed even when the controller was not in the list.
        npcList.Remove((NPCController)npcCtrl);
        Destroy(npcCtrl.gameObject);
    }

    public void DestroyNPC(int npc_no)
    {
        // Every NPC with this number is removed; null entries are skipped and stay in the list.
        for (int i = npcList.Count - 1; 0 <= i; --i)
        {
            var controller = npcList[i];
            if (controller == null)
                continue;

            if (controller.NpcElement.npcNo == npc_no)
            {
                Destroy(controller.gameObject);
                npcList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// 攻城戦NPCObjIDで指定したNPCを除外する
    /// </summary>
    public void DestroyNPCBySiegeObjID(int obj_id)
    {
        NPCController remove_object = null;
        // When several NPCs share the ID, the last match wins, and only that one is removed.
        foreach (var controller in npcList)
        {
            if (controller.siegeObjectID == obj_id)
            {
                remove_object = controller;
            }
        }

        if (remove_object != null)
        {
            npcList.Remove(remove_object);
            Destroy(remove_object.gameObject);
        }
    }

    /// <summary>
    /// NPCの表示非表示チェック
    /// </summary>
    public IEnumerator CheckDisp(NPCController npcCtrl)
    {
        // Must run as a coroutine. After waiting for the quest manager to load, it runs the NON
        // check on a single NPC.
        if (!npcCtrl)
        {
            yield break;
        }

        // クエストマネージャが何かの理由でまだロードできていないとき
        // ロードが終了するまでまつようにする
        if (GameSystem.inst.questManager.isLoaded == false)
        {
            yield return new WaitUntil(() => GameSystem.inst.questManager.isLoaded);
        }

        npcCtrl.CheckDisp(NPCConditionType.NON);
    }

    /// <summary>
    /// NPCの表示非表示チェック
    /// </summary>
    public void CheckDisp(NPCConditionType checkType)
    {
        // The loop runs backwards and skips destroyed entries without removing them.
        for (int i = npcList.Count - 1; 0 <= i; --i)
        {
            var controller = npcList[i];
            if (controller == null)
                continue;

            controller.CheckDisp(checkType);
        }
    }

    /// <summary>
    /// レベルや日時による表示チェック
    /// </summary>
    public void CheckDisplayAtLevelAndTime()
    {
        for (int i = npcList.Count - 1; 0 <= i; --i)
        {
            var controller = npcList[i];
            if (controller == null)
                continue;

            controller.CheckDispAtLevelAndTime();
        }
        // Restarts the five-second timer used by Update.
        m_dispCheckInterval = 0;
    }

    /// <summary>
    /// マッピング
    /// </summary>
    public void SetRenderQueue(int queue)
    {
        // Applies the queue to every live NPC; ResetRenderQueue below undoes it in the same way.
        for (int i = npcList.Count - 1; i >= 0; i--)
        {
            var npc = npcList[i];
            if (npc == null)
            {
                continue;
            }

            npc.SetRenderQueue(queue);
        }
    }
    
    public void ResetRenderQueue()
    {
        for (int i = npcList.Count - 1; i >= 0; i--)
        {
            var npc = npcList[i];
            if (npc == null)
            {
                continue;
            }

            npc.ResetRenderQueue();
        }
    }
}
