/*
 * Builds the publish setting window. It creates the window first, then attaches the publish
 * setting manager and the navigation, close and back button commands, and finally returns the
 * window from GetWindow.
 */
namespace MyRoom
{
  // 公開設定Windowディレクター
  public class PublishSettingWindowDirector
  {
    /***** WIN生成 *****/
    public PublishSettingWindow Create(IPublishSettingWindowBuilder builder)
    {
      // Window
      builder.CreateWindow();

      builder.SetPublishSettingManager();
      builder.SetHousingButtonCommand();
      builder.SetPermissionButtonCommand();
      builder.SetRoomChangeButtonCommand();
      builder.SetModelRoomButtonCommand();
      builder.SetCloseButtonCommand();
      builder.SetBackButtonCommand();

      // Windowを返す
      return builder.GetWindow();
    }
  }
} // MyRoom
