/*
 * Tracks trigger areas of switch actions on the current field and fires them when the player walks
 * in. SetMapNo resets the areas and the action manager and loads the map's actions; AddArea keeps
 * only area-condition actions of the connected field and ignores IDs already present.
 * CheckCondition, called repeatedly, first adds areas queued by ActionFinishCallback for looping
 * actions, then removes each entered area and reports its ID to hit_action, skipping areas whose
 * action is still playing. Running actions are registered through AddAction and dropped on finish
 * or when another action clears them via ClearActionInActionStart.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// スイッチ条件管理クラス
/// </summary>
public class SwitchConditionManager
{
    /// <summary>
    /// A triggered area is removed, so each fires once unless its action loops and re-queues it.
    /// </summary>
    private List<SwitchActionArea> m_areas = new List<SwitchActionArea>();
    private SwitchActionManager m_action_manager = new SwitchActionManager();
    /// <summary>
    /// IDs of finished looping actions; they become areas again only at the start of the next
    /// CheckCondition, not inside the finish callback.
    /// </summary>
    private List<int> m_area_create_tasks = new List<int>();

    /// <summary>
    /// スイッチ条件判定リスト
    /// </summary>
    protected SwitchActionArea[] areas { get { return this.m_areas.ToArray(); } }

    /// <summary>
    /// フィールドIDの設定
    /// </summary>
    /// <param name="map_no">フィールドID</param>
    public virtual void SetMapNo(int map_no)
    {
        m_areas.Clear();
        // The manager is replaced rather than cleared, so running-action registrations from the
        // previous map are dropped.
        m_action_manager = new SwitchActionManager();

        SwitchActionElement[] actionArray = GlobalResources.instance.switchActionData.FindInMapNo(map_no);
        foreach (SwitchActionElement action in actionArray)
        {
            this.AddArea(action);
        }
    }

    /// <summary>
    /// スイッチ条件の判定
    /// </summary>
    /// <param name="hit_action">条件に当てはまっていた場合の関数</param>
    public virtual void CheckCondition(System.Action<int> hit_action)
    {
        if (this.m_area_create_tasks.Count > 0){ // 追加予約がある場合
            foreach(int id in this.m_area_create_tasks) {
                SwitchActionElement action = GlobalResources.instance.switchActionData.Find(id);
                // AddArea reapplies its filters, so a queued ID whose area already exists or
                // belongs to another field is not added.
                this.AddArea(action);
            }
            this.m_area_create_tasks.Clear();
        }

        Vector3 player_pos = PlayerController.inst.transform.position; // プレイヤーの位置
        // Iterating backwards lets RemoveAt(i) delete a hit area without skipping the entry after
        // it.
        for(int i = this.m_areas.Count - 1; i >= 0; --i) { // アクション用スイッチ判定リスト全体参照
            // アクションが再生中は処理を停止
            if(this.m_action_manager.IsPlayingAction(this.m_areas[i].switch_id)) {
                continue;
            }

            if(this.m_areas[i].InArea(player_pos)) { // 判定に当たっている時
                int id = this.m_areas[i].switch_id;
                // The area is removed before the callback runs; it comes back only through the
                // loop queue.
                this.m_areas.RemoveAt(i); // スイッチ判定リストを削除
                hit_action(id); // 引数で指定された関数を実行
            }
        }
    }

    /// <summary>
    /// アクションの追加
    /// </summary>
    /// <param name="id">アクションのID</param>
    /// <param name="action">アクション</param>
    public void AddAction(int id, ISwitchAction action)
    {
        this.m_action_manager.AddAction(id, action);
    }

    /// <summary>
    /// アクションの実行開始に呼ぶ関数（自身を消すアクションを持つ特殊アクションを再生時呼ぶ）
    /// </summary>
    /// <param name="id">アクションのID</param>
    public void ClearActionInActionStart(int id)
    {
        // Looks up the actions that the action with this id clears when it starts, and clears each
        // one that is running; null means there are none.
        SwitchActionElement[] actionArray = GlobalResources.instance.switchActionData.FindInClearSwitchID(id);
        if(actionArray != null){
            foreach (SwitchActionElement action in actionArray)
            {
                m_action_manager.ClearAction(action.id);
            }
        }
    }

    /// <summary>
    /// アクション終了時のコールバック
    /// </summary>
    /// <param name="id">アクションのID</param>
    public void ActionFinishCallback(int id)
    {
        SwitchActionElement action = GlobalResources.instance.switchActionData.Find(id);
        // A looping action re-arms its area once finished; a non-looping one stays removed until
        // SetMapNo reloads the map.
        if(action != null && action.loop){ // ループ開始の場合
            this.m_area_create_tasks.Add(id); // スイッチ判定リスト追加を予約
        }

        this.m_action_manager.RemoveAction(id);
    }

    /// <summary>
    /// スイッチ判定リストの追加
    /// </summary>
    /// <param name="element">スイッチ判定の情報</param>
    /// <returns>追加された新規作成されたスイッチ判定リスト</returns>
    public virtual SwitchActionArea AddArea(SwitchActionElement element)
    {
        // Returns null for any element that gets no area, including ones that are filtered out or
        // already present.
        if(element.switch_condition != (int)SwitchActionData.SwitchCondition.kArea){ // 範囲内に入った時以外は処理をしない
            return null;
        }
        
        if(element.map_no != NetManager.inst.channelFieldNo){ // フィールドIDが違う場合は処理をしない
            return null;
        }

        // Duplicate IDs are rejected so one action never has two live areas.
        for(int i = this.m_areas.Count - 1; i >= 0; --i) { // スイッチ判定リスト全体参照
            if(this.m_areas[i].switch_id == element.id) { // スイッチ判定リストに存在
                return null;
            }
        }
        // スイッチ範囲データの取得
        Vector3 leftBottom, rightTop;
        // The two corners bounding the trigger area are read from the element's data.
        element.GetSwitchArea(out leftBottom, out rightTop);
        
        // スイッチ判定リストの新規作成
        SwitchActionArea area = new SwitchActionArea();
        area.switch_id = element.id;
        area.left_bottom = leftBottom;
        area.right_top = rightTop;
        this.m_areas.Add(area);
        return area;
    }
}
