/*
 * Runs as a coroutine to return from layout editing to the player's room. It refreshes the room's
 * furniture info for the field player's character, then tells the server the layout change is
 * finished, and then changes map to that character's room even when the server result is not OK.
 */
using System.Collections;

namespace MyRoomEdit
{
		public class GoMyRoomManager : GuildRoomEdit.IGoGuildRoomManager
	{
		/// <summary>
		/// マイルームに戻る.
		/// </summary>
		public void GoGuildRoom()
		{
			CommonUtilBase.StartCoroutine(GoGuildRoomTask());
		}

		/// <summary>
		/// マイルームに戻る.
		/// </summary>
		public IEnumerator GoGuildRoomTask()
		{
			int character_id = PlayerController.inst.fieldPlayer.playerNo;

			//マイルームの家具情報を更新.
			yield return MyRoomEditManager.GetInstance().SetRoomInfo(() => {

			}, character_id, false);

			//レイアウト変更を終了.
			yield return CommonApi.FinishMyRoomLayoutChange((result) => {
				if(result != ServerApiResult.GAMEAPIRESULT_OK){
					return;
				}
			});

			//マイルームを表示.
			CommonApi.MapChangeCharactorRoom(character_id);
		}
	}
}
