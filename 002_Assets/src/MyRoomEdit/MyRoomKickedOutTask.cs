/*
 * Tells the player they were removed from the room. It shows the given message in yellow, waits
 * three seconds, and then sends a logged-in player to their home field.
 */
using System.Collections;
using UnityEngine;
using UGUI;

namespace MyRoomEdit
{
    public class MyRoomKickedOutTask
    {
        public MyRoomKickedOutTask()
        {

        }

        public Coroutine Execute(string message)
        {
            return CommonUtilBase.StartCoroutine(ExecuteTask(message));
        }
        public IEnumerator ExecuteTask(string message)
        {
            InformTextWindow.ShowText(message, true, Color.yellow);
            yield return new WaitForSeconds(kWaitTime);

            // If the session logged out during the wait, no map change is requested.
            if (NetManager.inst.isLogin)
            {
                CommonApi.MapChange(NetManager.inst.homeFieldNo, 0);
            }
        }

        const float kWaitTime = 3.0f;
    }
}
