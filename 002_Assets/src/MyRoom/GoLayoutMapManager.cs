/*
 * Implements IGoLayoutMapManager by loading the field player's room info, then, in its callback,
 * switching to the character-edit room map and reporting OK.
 */
using UnityEngine;
using GuildRoom;

namespace MyRoom
{
   public class GoLayoutMapManager : global::GuildRoom.IGoLayoutMapManager
    {

        public GoLayoutMapManager()
        {
        }

        /// <summary>
        /// マップ配置画面へ遷移
        /// </summary>
        public void GoLayoutMap(global::System.Action<ServerApiResult> dst)
        {
            MyRoomEdit.MyRoomEditManager.GetInstance().SetRoomInfo(() => 
            {
                CommonApi.MapChangeCharactorEditRoom();
                // dst is called only from inside this callback, after the map change call.
                dst(ServerApiResult.GAMEAPIRESULT_OK);
            }, PlayerController.inst.fieldPlayer.playerNo, true);
        }

    }
}
