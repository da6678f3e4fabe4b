using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// スイッチアクション管理クラス
/// </summary>
public class SwitchActionManager {
    private CompactDictionary<int, ISwitchAction> m_actions = new CompactDictionary<int, ISwitchAction>(); // アクションリスト

    /// <summary>
    /// リスト管理の中のアクションが実行終了したアクションを削除する
    /// </summary>
    /// <param name="id">アクションのID</param>
    public void CheckAction(int id){
        if(!m_actions.ContainsKey(id)){ // IDが管理に存在しない時、停止
            return;
        }

        if(m_actions[id] == null || !m_actions[id].IsPlaying()){ // アクションの実行が終了している時、削除
            m_actions.Remove(id);
            return;
        }
    }

    /// <summary>
    /// アクション追加
    /// </summary>
    /// <param name="id">アクションのID</param>
    /// <param name="action">アクション</param>
    public void AddAction(int id, ISwitchAction action){
        CheckAction(id);

        if(m_actions.ContainsKey(id)){ // 管理しているアクションが同じIDの時、古いアクションを削除
            ClearAction(id);
        }
        m_actions.Add(id, action);
    }

    /// <summary>
    /// アクションが動いているか判定
    /// </summary>
    /// <param name="id">アクションのID</param>
    /// <returns>アクションが動いているか</returns>
    public bool IsPlayingAction(int id) {
        CheckAction(id);

        if(m_actions.ContainsKey(id)){ // アクションが存在している時
            return m_actions[id].IsPlaying();
        }
        return false;
    }

    /// <summary>
    /// アクションの中止
    /// </summary>
    /// <param name="id">アクションのID</param>
    public void ClearAction(int id){
        CheckAction(id);
        if(!m_actions.ContainsKey(id)){ // IDが管理に存在しない時、停止
            return;
        }

        m_actions[id].ClearAction();
        m_actions.Remove(id);
    }

    /// <summary>
    /// アクションを管理から削除
    /// </summary>
    /// <param name="id">アクションのID</param>
    public void RemoveAction(int id){
        CheckAction(id);
        if(!m_actions.ContainsKey(id)){ // IDが管理に存在しない時、停止
            return;
        }

        m_actions.Remove(id);
    }
}
