/*
 * Drives the builder in a fixed order: CreateWindow comes first so that each setter has a window
 * to configure, then the setters run, and GetWindow returns the finished window.
 */
namespace MyRoom
{
  // 権限編集WINディレクター
  public class PermissionEditWindowDirector
  {
    /***** WIN生成 *****/
    public PermissionEditWindow Create(IPermissionEditWindowBuilder builder)
    {
      // Window
      builder.CreateWindow();

      builder.SetPermissionManager();
      builder.SetApprovedListAcquisition();
      builder.SetMaxCount();
      builder.SetBackButtonCommand();

      // Windowを返す
      return builder.GetWindow();
    }
  }
} // MyRoom
