/*
 * Adds a panel that owns the shared exit button. On Awake it registers a handler that hides the
 * main UI, blocks gameplay and opens a modal yes/no dialog. Yes goes to the guild room; No
 * restores the UI and gameplay. Destroying the panel removes the button.
 */
using UnityEngine;

namespace GuildRoomEdit
{
	public class LayoutMapExitButtonManager : UiPanelControl 
  {
    private GameObject exitButton;

    #region static method

    public static GameObject Create ()
    {
      var _obj = new GameObject("LayoutMapExitManager");
      // On an active new object, AddComponent runs Awake at once, so the exit button exists as
      // soon as Create returns.
      _obj.AddComponent<LayoutMapExitButtonManager>();
      return _obj;
    }

    #endregion static method

    protected override void Awake ()
    {
      base.Awake ();
      UIManager.CreateExitButton(OnExitButton, null);
    }

    //============================
    // 終了確認ダイアログを生成
    //============================
    protected virtual void OnExitButton()
    {
      //ゲームプレイ無効
      UIManager.MainUIVisible = false;
      SceneManager.invalidGamePlay = true;

      var yesNo = YesNoWindow.Create((res) => 
      {
        // On the yes path, the UI and gameplay flags stay disabled; they are restored only when
        // the dialog is declined.
        if( res == true )
        {
          GoGuildRoomManager goInst = new GoGuildRoomManager();
          goInst.GoGuildRoom();
        }
        else
        {
          UIManager.MainUIVisible = true;
          SceneManager.invalidGamePlay = false;
        }
      
      });
      yesNo.SetModal( );
      yesNo.SetText(StringTable.GetStringTable(StringTable.TableData.GUILDROOMEDIT_EXIT_LONGTEXT),StringTable.GetStringTable(StringTable.TableData.GUILDROOMEDIT_EXIT_SHORTTEXT));
      yesNo.SetButtonText(StringTable.GetStringTable(StringTable.TableData.SYS_NO),StringTable.GetStringTable(StringTable.TableData.SYS_YES));
    }

		
		// 終了。
		void OnDestroy()
    {
      UIManager.DestroyExitButton();
    }
  }
}
