/*
 * Reads the player's money from the character status request and passes the held amount to the
 * caller's callback. The shared connection counter is raised before the request and lowered when
 * it answers.
 */
using System;
using UnityEngine;

namespace GuildRoomField {
public class MyDataManager : IMyDataManager
{
  public MyDataManager() {}

  public Coroutine GetMoney(Action<int> dst) {
    ConnectCounter.GetInstance().PlusCount();
    return CommonApi.GetCharaStatusStart(result => {
      ConnectCounter.GetInstance().MinusCount();
      dst.Invoke(result.inHaveMoney);
    });
  }
}  
  
} // namespace GuildRoomField
