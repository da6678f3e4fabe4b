/*
 * Exit handler for the layout map. Create makes a new game object that holds this manager. The
 * exit button hides the main UI, sets invalidGamePlay and opens a modal yes/no dialog. A yes moves
 * to the guild room through a new GoMyRoomManager, and a no restores the main UI and clears
 * invalidGamePlay.
 */
using UnityEngine;

namespace MyRoomEdit
{
	public class LayoutMapExitButtonManager : GuildRoomEdit.LayoutMapExitButtonManager
	{
		public static GameObject Create()
		{
			GameObject manager = new GameObject( "LayoutMapExitManager" );
			manager.AddComponent<LayoutMapExitButtonManager>();
			return manager;
		}

		protected override void OnExitButton()
		{
			UIManager.MainUIVisible = false;
			SceneManager.invalidGamePlay = true;

			var yes_no_window = YesNoWindow.Create( ( bool res ) =>
			{
				if ( res )
				{
					GoMyRoomManager goMyRoomManager = new GoMyRoomManager();
					goMyRoomManager.GoGuildRoom();
				}
				else
				{
					UIManager.MainUIVisible = true;
					SceneManager.invalidGamePlay = false;
				}
			} );
			yes_no_window.SetModal();
			yes_no_window.SetText( StringTable.GetStringTable( StringTable.TableData.MyRoom_LayoutMapExitButtonManager_Caption ), StringTable.GetStringTable( StringTable.TableData.MyRoom_LayoutMapExitButtonManager_Text ) );
			yes_no_window.SetButtonText( StringTable.GetStringTable( StringTable.TableData.Common_No ), StringTable.GetStringTable( StringTable.TableData.Common_Yes ) );
		}
	}
}
