/*
 * Keeps local caches of cleared quests, accepted-quest progress and cleared achievements, and
 * refreshes them from the server through a queue of update requests that a coroutine runs one at a
 * time. Callers either apply a single change directly through the On* methods, which edit a cache
 * and raise the matching event, or queue a refresh with BeginUpdate, BeginFullUpdate or
 * BeginUpdateEnumerator. UpdateQueue reads the head entry and runs the matching request routine.
 * That routine then fires and removes every queued entry its response satisfied before the queue
 * moves on. The isCheckNow flag tells the Begin methods whether a queue coroutine is already
 * running, so that no second one is started, and Reset stops that coroutine and empties every
 * cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestManager : MonoBehaviour
{
    // --- 変数 ---
    private List<UpdateRoutineInfo> reservateUpdateQueue = new List<UpdateRoutineInfo>();

    /// <summary>
    /// クリアしているクエストのリスト
    /// </summary>
    private HashSet<int> clearedQuestCacheList = new HashSet<int>();

    /// <summary>
    /// 受注しているクエストのリスト(questId, progress)
    /// </summary>
    private Dictionary<int, int> questProgressCacheList = new Dictionary<int, int>();

    /// <summary>
    /// クリアしているアチーブメントのリスト
    /// </summary>
    private HashSet<int> clearedAchievementCacheList = new HashSet<int>();

    // --- プロパティ ---

    /// <summary>
    /// 更新チェック中かどうか
    /// </summary>
    public bool isCheckNow { get; private set; }

    /// <summary>
    /// クエストデータが全て読み込み済みかどうか
    /// </summary>
    public bool isLoaded { get { return isLoadedClearedQuest && isLoadedAcceptedQuest && isLoadedClearedAchievement; } }

    /// <summary>
    /// クリア済みクエストリストが読み込み済みかどうか
    /// </summary>
    public bool isLoadedClearedQuest { get; private set; }

    /// <summary>
    /// 受注済みクエストリストが読み込み済みかどうか
    /// </summary>
    public bool isLoadedAcceptedQuest { get; private set; }

    /// <summary>
    /// クリア済みアチーブメントリストが読み込み済みかどうか
    /// </summary>
    public bool isLoadedClearedAchievement { get; private set; }

    // --- クエリメソッド ---

    /// <summary>
    /// クエストをクリアしているかどうか
    /// </summary>
    public bool ContainsClearedQuest(int questId)
    {
        return clearedQuestCacheList.Contains(questId);
    }

    /// <summary>
    /// クエストを受注しているかどうか
    /// </summary>
    public bool ContainsAcceptedQuest(int questId)
    {
        return questProgressCacheList.ContainsKey(questId);
    }

    /// <summary>
    /// アチーブメントをクリアしているかどうか
    /// </summary>
    public bool ContainsClearedAchievement(int achievementId)
    {
        return clearedAchievementCacheList.Contains(achievementId);
    }

    // --- イベント ---
    public event Action<int> OnAcceptQuestEvent; // [Arg]questId
    public event Action<int> OnStopQuestEvent; // [Arg]questId
    public event Action<int> OnClearQuestEvent; // [Arg]questId
    public event Action<int, int> OnProgressQuestEvent; // [Arg]questId, progress
    public event Action<int> OnClearAchievementEvent; // [Arg]achievementId

    /// <summary>
    /// クエストの進捗[0～100]を取得
    /// </summary>
    public int GetQuestProgress(int questId)
    {
        // A cleared quest reports 100 even if a progress entry still exists. For example, quest 7
        // accepted at 40 returns 40, returns 100 after it is cleared, and an id found in neither
        // cache returns 0.
        if (clearedQuestCacheList.Contains(questId)) return 100;
        if (questProgressCacheList.ContainsKey(questId)) return questProgressCacheList[questId];
        return 0;
    }

    /// <summary>
    /// クエストクリアを追加
    /// </summary>
    /// <param name="questId"></param>
    private void AddClearedQuest(int questId)
    {
        // Moving the id out of the progress map keeps a quest from being both accepted and
        // cleared, so ContainsAcceptedQuest turns false once the quest is cleared.
        if (questProgressCacheList.ContainsKey(questId)) questProgressCacheList.Remove(questId);
        if (!clearedQuestCacheList.Contains(questId)) clearedQuestCacheList.Add(questId);
    }

    // --- 実行メソッド（クエストサーバー処理） ---

    /// <summary>
    /// クエスト受注実行
    /// </summary>
    public void OnAcceptQuest(int questId)
    {
        // Accepting always restarts progress at 0 and overwrites any value already cached for the
        // id.
        TDGAMission.OnBegin(questId.ToString());
        questProgressCacheList[questId] = 0;
        if (OnAcceptQuestEvent != null) OnAcceptQuestEvent(questId);
    }

    /// <summary>
    /// クエスト放棄実行
    /// </summary>
    public void OnStopQuest(int questId)
    {
        TDGAMission.OnFailed(questId.ToString(), "OnStopQuest");
        // Only the progress entry is dropped; a cleared record for the same id is left as it is.
        if(questProgressCacheList.ContainsKey(questId)) questProgressCacheList.Remove(questId);
        if (OnStopQuestEvent != null) OnStopQuestEvent(questId);
    }

    /// <summary>
    /// クエスト達成実行
    /// </summary>
    public void OnClearQuest(int questId)
    {
        TDGAMission.OnCompleted(questId.ToString());

        AddClearedQuest(questId);
        if (OnClearQuestEvent != null) OnClearQuestEvent(questId);
    }

    /// <summary>
    /// クエスト進行度更新実行
    /// </summary>
    public void OnProgressQuest(int questId, int progress)
    {
        // Progress is stored as given, with no clamping to 0..100 and no check of the cleared set,
        // so GetQuestProgress still returns 100 for a cleared id.
        questProgressCacheList[questId] = progress;
        if (OnProgressQuestEvent != null) OnProgressQuestEvent(questId, progress);
    }

    /// <summary>
    /// アチーブメント実行
    /// </summary>
    public void OnClearAchievement(int achievementNo)
    {
        if (!clearedAchievementCacheList.Contains(achievementNo)) clearedAchievementCacheList.Add(achievementNo);
        if (OnClearAchievementEvent != null) OnClearAchievementEvent(achievementNo);
    }

    // --- メソッド ---

    /// <summary>
    /// リセット
    /// </summary>
    public void Reset()
    {
        //Coroutine終了
        StopAllCoroutines();

        // Queued entries are dropped without invoking their callbacks, so anything waiting on
        // BeginUpdateEnumerator keeps waiting.
        reservateUpdateQueue.Clear();
        clearedQuestCacheList.Clear();
        questProgressCacheList.Clear();
        clearedAchievementCacheList.Clear();

        isLoadedAcceptedQuest = false;
        isLoadedClearedAchievement = false;
        isLoadedClearedQuest = false;
        // StopAllCoroutines has ended any running UpdateQueue, so the flag must be cleared here
        // too; otherwise later Begin calls would queue work and never start a coroutine to run it.
        isCheckNow = false;
    }

    // --- 親アクセス ---

    void Awake()
    {
        // Starts from empty caches and cleared flags before any Begin call.
        Reset();
    }

    /// <summary>
    /// クエスト全取得
    /// </summary>
    public void BeginFullUpdate()
    {
        //受注中クエストと達成クエスト全取得
        int offset = 0;
        // While a queue runs, entry 0 is the request in progress, so the full refreshes go right
        // behind it. For example, [ClearedQuest 5 (running), AcceptedQuestFull] becomes
        // [ClearedQuest 5, ClearedAchievementFull, AcceptedQuestFull, ClearedQuestFull,
        // AcceptedQuestFull]. The extra copy is removed by the first AcceptedQuestFull routine.
        if (isCheckNow && reservateUpdateQueue.Count > 0) offset = 1; //check中だった場合はその次の処理対象に追加
        reservateUpdateQueue.Insert(0 + offset, new UpdateRoutineInfo { Type = UpdateType.ClearedAchievementFull });
        reservateUpdateQueue.Insert(1 + offset, new UpdateRoutineInfo { Type = UpdateType.AcceptedQuestFull });
        // ClearedQuestFull is placed after AcceptedQuestFull, so clearing quests also removes
        // their entries from the freshly loaded progress map.
        reservateUpdateQueue.Insert(2 + offset, new UpdateRoutineInfo { Type = UpdateType.ClearedQuestFull });
        // StartCoroutine runs UpdateQueue up to its first yield at once, so isCheckNow is already
        // true when this returns, and a later call will not start a second queue.
        if (!isCheckNow) StartCoroutine(UpdateQueue()); //check中じゃない場合は実行
    }

    /// <summary>
    /// クエスト状態更新
    /// </summary>
    public void BeginUpdate(UpdateType type, Action callback, int targetId = 0)
    {
        //予約データから探して追加
        for (int i = 0; i < reservateUpdateQueue.Count; i++)
        {
            var info = reservateUpdateQueue[i];
            // A request matching both type and target is merged into the existing entry instead of
            // being queued twice. A ClearedQuest for id 5 and one for id 6 stay separate.
            if (info.Type == type && info.TargetId == targetId)
            {
                if (callback != null)
                {
                    info.Callback += callback;
                    // UpdateRoutineInfo is a struct, so info is a copy; without writing it back,
                    // the added callback would be lost.
                    reservateUpdateQueue[i] = info;
                }
                return; //すでに同じ処理が予約されていた
            }
        }
        var addInfo = new UpdateRoutineInfo { Type = type, TargetId = targetId };
        if (callback != null) addInfo.Callback += callback;
        // A full cleared-quest refresh goes before the first pending ClearedQuest entry. When it
        // runs, UpdateClearedQuestFull also fires and removes those single entries, so they never
        // send their own request. With [AcceptedQuestFull, ClearedQuest 3] it lands at index 1.
        if (addInfo.Type == UpdateType.ClearedQuestFull)
        {
            //全取得予約は個別予約より先にいれる
            int insertIndex = 0;
            for(; insertIndex < reservateUpdateQueue.Count; insertIndex++)
            {
                if (reservateUpdateQueue[insertIndex].Type == UpdateType.ClearedQuest) break;
            }
            reservateUpdateQueue.Insert(insertIndex, addInfo);
        }
        else
        {
            reservateUpdateQueue.Add(addInfo);
        }
        if (!isCheckNow) StartCoroutine(UpdateQueue()); //check中じゃない場合は実行
    }

    // --- Coroutine ---

    /// <summary>
    /// クエスト状態更新完了まで待つ
    /// </summary>
    public WaitUntil BeginUpdateEnumerator(UpdateType type, Action callback = null, int targetId = 0)
    {
        // Both lambdas capture this flag. It flips only when the queued entry is invoked, after
        // the caller's own callback has run. A coroutine can wait with yield return
        // BeginUpdateEnumerator(UpdateType.ClearedQuest, null, 5).
        bool isReceived = false;
        Action onReceived = () => {
            if (callback != null) callback();
            isReceived = true;
        };
        BeginUpdate(type, onReceived, targetId);
        return new WaitUntil(() => isReceived);
    }

    /// <summary>
    /// 予約されている事を全て処理する
    /// </summary>
    IEnumerator UpdateQueue()
    {
        isCheckNow = true;

        //予約が残っているだけ処理を行う
        while (reservateUpdateQueue.Count > 0)
        {
            // Entry 0 is read but not removed here; the routine it starts removes it along with
            // every other entry it satisfies.
            var info = reservateUpdateQueue[0];
            if (info.Type == UpdateType.AcceptedQuestFull)
            {
                yield return StartCoroutine(UpdateAcceptedQuestFull());
            }
            else if(info.Type == UpdateType.ClearedAchievementFull)
            {
                yield return StartCoroutine(UpdateClearedAchievementFull());
            }
            else if (info.Type == UpdateType.ClearedQuest)
            {
                yield return StartCoroutine(UpdateClearedQuest(info.TargetId));
            }
            else if (info.Type == UpdateType.ClearedQuestFull)
            {
                yield return StartCoroutine(UpdateClearedQuestFull());
            }
            else
            {
                // Types without a routine are removed directly, so the loop cannot stall on them.
                reservateUpdateQueue.RemoveAt(0);
            }

            //次の処理を見る前に１Fキルで安定感up
            yield return null;
        }

        isCheckNow = false;
    }

    /// <summary>
    /// 受注済みクエストを全更新する
    /// </summary>
    IEnumerator UpdateAcceptedQuestFull()
    {
        // The cache is emptied and the flag cleared before the request, so while the request is
        // pending ContainsAcceptedQuest answers false and isLoaded is false.
        isLoadedAcceptedQuest = false;
        questProgressCacheList.Clear();

        //プレイヤーが受けてるクエスト取得
        yield return CommonApi.QuestAcceptListStart((response) => {
            foreach (var info in response.infoS)
            {
                // A quest with clear_reserve set counts as 100, whatever progress is reported.
                questProgressCacheList[info.quest_id] = info.clear_reserve ? 100 : info.graid_quest_progress;
            }
            isLoadedAcceptedQuest = true;
        });

        //待たずに全て処理する
        for (int i = 0; i < reservateUpdateQueue.Count; i++)
        {
            // Every queued AcceptedQuestFull entry, including ones added while the request was
            // pending, is answered by this one response. The i-- keeps the index on the element
            // that shifted into the removed slot. Callbacks run once the request yield returns and
            // do not check isLoadedAcceptedQuest.
            var info = reservateUpdateQueue[i];
            if (info.Type == UpdateType.AcceptedQuestFull)
            {
                info.Invoke();
                reservateUpdateQueue.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// クリア済みアチーブメントを全て更新する
    /// </summary>
    IEnumerator UpdateClearedAchievementFull()
    {
        isLoadedClearedAchievement = false;
        clearedAchievementCacheList.Clear();

        //プレイヤーがクリアしているアチーブメント取得
        yield return CommonApi.AchieveGetClearListStart((array) => {
            foreach(var achieveNo in array)
            {
                // The set already ignores duplicates, so this check only skips a redundant Add.
                if (clearedAchievementCacheList.Contains(achieveNo)) continue;
                clearedAchievementCacheList.Add(achieveNo);
            }
            isLoadedClearedAchievement = true;
        });

        //待たずに全て処理する
        for (int i = 0; i < reservateUpdateQueue.Count; i++)
        {
            var info = reservateUpdateQueue[i];
            if (info.Type == UpdateType.ClearedAchievementFull)
            {
                info.Invoke();
                reservateUpdateQueue.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// クリア済みクエストを全更新する
    /// </summary>
    IEnumerator UpdateClearedQuestFull()
    {
        isLoadedClearedQuest = false;
        clearedQuestCacheList.Clear();

        //プレイヤーがクリアしているクエスト取得
        yield return CommonApi.QuestClearListStart((response) => {
            foreach (var info in response.infoS)
            {
                if (clearedQuestCacheList.Contains(info.quest_id)) continue;
                // AddClearedQuest also removes each cleared id from the progress map.
                AddClearedQuest(info.quest_id);
            }
            isLoadedClearedQuest = true;
        });

        //待たずに全て処理する
        for (int i = 0; i < reservateUpdateQueue.Count; i++)
        {
            var info = reservateUpdateQueue[i];
            // The full list also answers single ClearedQuest checks, so they are fired and removed
            // without a request of their own.
            if (info.Type == UpdateType.ClearedQuestFull || info.Type == UpdateType.ClearedQuest) //クリアリスト最新しておいたの影響だけうけるようclearedが重複していたら処理
            {
                info.Invoke();
                reservateUpdateQueue.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// クリア済みクエストを更新する
    /// </summary>
    IEnumerator UpdateClearedQuest(int questId)
    {
        yield return CommonApi.QuestClearCheckStart((_result) => {
            // Only a result of 16 counts as cleared. Any other value removes the id from the
            // cleared set and does not restore a progress entry.
            bool isCleared = (_result == 16);
            if (isCleared) AddClearedQuest(questId);
            else if (clearedQuestCacheList.Contains(questId)) clearedQuestCacheList.Remove(questId);
        }, questId);
        
        //待たずに全て処理する
        for (int i = 0; i < reservateUpdateQueue.Count; i++)
        {
            var info = reservateUpdateQueue[i];
            // Only entries for this same questId are satisfied; checks for other ids stay queued.
            if (info.Type == UpdateType.ClearedQuest && info.TargetId == questId)
            {
                info.Invoke();
                reservateUpdateQueue.RemoveAt(i);
                i--;
            }
        }
    }

    // --- 内部クラス ---

    public struct UpdateRoutineInfo
    {
        /// <summary>
        /// BeginUpdate merges requests by Type and TargetId together. TargetId stays 0 unless a
        /// caller passes one.
        /// </summary>
        public UpdateType Type;
        public int TargetId;
        /// <summary>
        /// Callbacks from merged requests are chained on this event, and Invoke fires them all
        /// once.
        /// </summary>
        public event Action Callback;

        public void Invoke()
        {
            if (Callback != null) Callback();
        }
    }

    // --- 列挙 ---

    public enum UpdateType
    {
        /// <summary>
        /// UpdateQueue dispatches each of these values to its own request routine.
        /// </summary>
        AcceptedQuestFull,
        ClearedQuest,
        ClearedQuestFull,
        ClearedAchievementFull
    }
}
