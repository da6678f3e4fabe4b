namespace MyRoom
{
	/// <summary>
	/// 輸送画面ビルダ
	/// </summary>
	public interface IDeliverWindowBuilder
	{
		void CreateWindow();

		void SetDeliverManager();

		void SetDeliverItems();

		void SetCancelButtonCommand();

		DeliverWindow GetWindow();
	}
}
