/*
 * Builds the runtime object for one switch action ID by looking up its data record and branching
 * on its type: message, effect, NPC, sound effect or BGM. Each branch obtains a GameObject,
 * attaches the matching ISwitchAction component carrying the record's id, and passes it to dst.
 * Effect, NPC and SE objects come from asynchronous start calls, so for them dst runs inside the
 * completion callback and may run after AddAction returns. A clear_condition of 2 means timed
 * removal after clear_value seconds, applied through a SwitchActionTimer or, for messages, the
 * text life.
 */
using UnityEngine;

/// <summary>
/// スイッチアクションクラス　作成
/// </summary>
public class SwitchActionFactory
{
    /// <summary>
    /// アクション追加
    /// </summary>
    /// <param name="dst">アクションの追加先</param>
    /// <param name="id">アクションのID</param>
    public static void AddAction(System.Action<ISwitchAction> dst, int id)
    {
        // An unknown ID returns without calling dst, so the caller receives no action for it.
        SwitchActionElement actionElement = GlobalResources.instance.switchActionData.Find(id);
        if(actionElement == null) return; // アクションが存在しない時は停止
        switch(actionElement.action_type) { // アクション種別で分岐
            case (byte)SwitchActionData.ActionType.kMessage:{ // メッセージのアクションを追加
                    // textNo stays -1 when clear_condition is 0, meaning no persistent text was
                    // shown; the message component is still created and passed to dst.
                    int textNo = -1;
                    if(actionElement.clear_condition > 0){ // メッセージを画面に残す場合
                        // clear_condition 1 passes life -1, so the text has no timed expiry;
                        // clear_condition 2 passes clear_value, e.g. clear_value 5 gives a life of
                        // 5.
                        float life = -1;
                        if(actionElement.clear_condition == 2){ // 秒を指定して消去する場合
                            life = actionElement.clear_value;
                        }   
                        textNo = UGUI.InformTextWindow.ShowPersistentText(actionElement.action_value, false, Color.white, life); // メッセージをstatic扱いで、画面に保存
                    }
                    // The message action sits on its own new GameObject, not on the text; textNo
                    // is its only link to the shown text.
                    SwitchActionMessage action = (new GameObject("SwitchActionMessage")).AddComponent<SwitchActionMessage>();
                    action.textNo = textNo;
                    action.id = actionElement.id;
                    dst(action);
                break;
            }
            case (byte)SwitchActionData.ActionType.kEffect: { // エフェクトのアクションを追加
                    // With no clear condition the effect starts with life 10; otherwise life 0 is
                    // passed and autoDestroy is also turned off in the callback, leaving removal
                    // to the action or its timer.
                    float life = 10; // 寿命
                    if(actionElement.clear_condition > 0){ // アクションをする場合
                        life = 0; // 自動消滅を止める
                    }
                    // エフェクト作成
                    EffectManager.StartEffect(delegate (EffectController result)
                    {
                        // If the effect could not be created, dst is never called for this ID.
                        if(result != null){ // エフェクトが正しく作成された時
                            // action_position and angle are nullable, and only values that are set
                            // override what the effect started with.
                            if(actionElement.action_position != null) { // 位置が指定されている時
                                result.transform.position = (Vector3)actionElement.action_position; // 引数で取得した位置にエフェクトを移動
                            }
                            if(actionElement.angle != null) { // 回転が指定されている時
                                result.transform.eulerAngles = new Vector3(0.0f, (float)actionElement.angle, 0.0f); // 引数で取得した回転角度に回転（x、zは0で固定）
                            }

                            if(actionElement.clear_condition > 0) { // アクションをする場合
                                result.autoDestroy = false; // エフェクト側の消滅を止める
                                if(actionElement.clear_condition == 2){ // 時間を指定する場合
                                    // 指定された時間になったら消滅するタイマーを作成
                                    result.gameObject.AddComponent<SwitchActionTimer>().SetRestTime(new System.TimeSpan(0, 0, actionElement.clear_value));
                                }
                            }
                            
                            // The component lives on the effect's own GameObject, so it goes away
                            // together with the effect.
                            SwitchActionEffect action = result.gameObject.AddComponent<SwitchActionEffect>();
                            action.id = actionElement.id;
                            dst(action); // アクションを追加
                        }
                    },actionElement.action_value, life, 0);
                break;
            }
            case (byte)SwitchActionData.ActionType.kNPC:{ // NPCのアクション追加
                    // For this type action_value holds the NPC data ID as decimal text; int.Parse
                    // throws if it is not an integer.
                    NPCElement element = GlobalResources.instance.npcData.find(int.Parse(actionElement.action_value));
                    NPCManager npcManager = SceneManager.inst.gameObject.GetComponent<NPCManager>();
                    npcManager.AddNewNPCStart(delegate (FieldPlayerController result) {
                        if(actionElement.action_position != null){ // 位置が指定されている時
                            result.transform.position = (Vector3)actionElement.action_position; // 引数で取得した位置にNPCを移動
                        }
                        if(actionElement.angle != null){ // 回転が指定されている時
                            result.transform.eulerAngles = new Vector3(0.0f, (float)actionElement.angle, 0.0f);  // 引数で取得した回転角度に回転（x、zは0で固定）
                        }

                        // Unlike the effect and SE branches, nothing here tests clear_condition >
                        // 0; only the timed case adds anything.
                        if(actionElement.clear_condition == 2){ // 時間を指定する場合
                            // 指定された時間になったら消滅するタイマーを作成
                            result.gameObject.AddComponent<SwitchActionTimer>().SetRestTime(new System.TimeSpan(0, 0, actionElement.clear_value));
                        }

                        SwitchActionNPC action = result.gameObject.AddComponent<SwitchActionNPC>();
                        action.id = actionElement.id;
                        dst(action); // アクションを追加
                    }, element);
                break;
            }
            case (byte)SwitchActionData.ActionType.kSE:{ // SEのアクション追加
                    // The sound plays at the player's current position unless action_position is
                    // set.
                    Vector3 position = PlayerController.inst.transform.position;
                    if(actionElement.action_position != null)
                    { // 位置が指定されている時
                        position = (Vector3)actionElement.action_position; // 引数で取得した位置にSEを移動（SEのスタート位置はプレイヤー中心）
                    }
                    // SE作成
                    SoundManager.inst.AddSound(delegate (SoundController result)
                    {
                        if(actionElement.clear_condition > 0) { // アクションをする場合
                            // Looping is enabled only when the action is to be cleared later;
                            // otherwise IsLoop stays as AddSound set it.
                            result.IsLoop = true; // 再生停止するまで再生を続ける
                            if(actionElement.clear_condition == 2){ // 時間を指定する場合
                                // 指定された時間になったら停止するタイマーを作成
                                result.gameObject.AddComponent<SwitchActionTimer>().SetRestTime(new System.TimeSpan(0, 0, actionElement.clear_value));   
                            }
                        }
                        
                        SwitchActionSE action = result.gameObject.AddComponent<SwitchActionSE>();
                        action.id = actionElement.id;
                        dst(action); // アクションを追加
                    },actionElement.action_value, position, 0);
                break;
            }
            case (byte)SwitchActionData.ActionType.kBGM:{ // BGMのアクション追加
                    // BGM has no asset object of its own, so a bare GameObject carries the timer
                    // and the action component.
                    GameObject gameObj = new GameObject("SwitchActionBGM");
                    if(actionElement.clear_condition == 2){ // 時間を指定する場合
                        // 指定された時間になったら停止するタイマーを作成
                        gameObj.AddComponent<SwitchActionTimer>().SetRestTime(new System.TimeSpan(0, 0, actionElement.clear_value));
                    }

                    SwitchActionBGM action = gameObj.AddComponent<SwitchActionBGM>();
                    action.id = actionElement.id;
                    // The current clip is stored on the action before BgmCrossFade replaces it.
                    action.old_bgm_clip = SoundManager.inst.BgmAudioSource.clip;
                    SoundManager.inst.BgmCrossFade(actionElement.action_value); // BGMの切り替え

                    // Unlike the asynchronous branches, dst is called here before AddAction
                    // returns.
                    dst(action); // アクションを追加
                break;
            }
        }
    }
}
