/*
 * Builds the permission menu window through its builder. The window is created first, then its
 * button commands and permission characters are set in this order, and GetWindow returns the
 * configured window.
 */
namespace MyRoom
{
  // 権限メニューWINディレクター
  public class PermissionMenuWindowDirector
  {
    /***** WIN生成 *****/
    public PermissionMenuWindow Create(IPermissionMenuWindowBuilder builder)
    {
      // Window
      builder.CreateWindow();

      builder.SetHousingButtonCommand();
      builder.SetRoomChangeButtonCommand();
      builder.SetModelRoomButtonCommand();
      builder.SetCloseButtonCommand();
      builder.SetPermissionCharacters();
      builder.SetEditButtonCommand();
      builder.SetPublishSettingButtonCommand();

      // Windowを返す
      return builder.GetWindow();
    }
  }
} // MyRoom
