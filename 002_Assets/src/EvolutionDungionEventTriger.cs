/*
 * Forwards trigger exits: after SetInfo stores a target, a method name and an object name, an
 * exiting collider whose object bears that exact name makes the target receive that method by
 * SendMessage.
 */
using UnityEngine;

/// <summary>進化ダンジョンのイベントトリガークラス</summary>
public class EvolutionDungionEventTriger : MonoBehaviour {

  private GameObject eventSendObject;  // イベントのメッセージを送る先オブジェクト
  private string eventSendMethod;      // イベントのメッセージを送る先メソッド名
  private string colliderJudgObjName;  // コライダーと接触したオブジェクト名

  /// <summary>各種情報をセットする</summary>
  public void SetInfo(GameObject sendObj, string sendMethod, string judgName) {
    eventSendObject = sendObj;
    eventSendMethod = sendMethod;
    colliderJudgObjName = judgName;
  }

  /// <summary>
  /// コライダーから抜けた時
  /// </summary>
  void OnTriggerExit(Collider col) {
    // Exits are ignored until SetInfo supplies a non-null target.
    if (eventSendObject == null) {
      return;
    }
    // コライダーと接触したオブジェクトの判断
    if (colliderJudgObjName == col.gameObject.name) {
      // メッセージを送信する
      eventSendObject.SendMessage(eventSendMethod);
    }
  }
}
