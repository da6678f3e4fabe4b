namespace MyRoom
{
	/// <summary>
	/// 公開の許可編集画面ビルダ
	/// </summary>
	public interface IPermissionEditWindowBuilder
	{
		void CreateWindow();

		void SetPermissionManager();

		void SetApprovedListAcquisition();

		void SetMaxCount();

		void SetBackButtonCommand();

		PermissionEditWindow GetWindow();
	}
}
