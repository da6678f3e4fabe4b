/*
 * Entry point for the WvW menu. It builds the menu and rank operation sets, hands them to a UI
 * factory with the finish callback, resets the connect counter and opens the force status window
 * first.
 */
namespace WvWMenu {
	public class UIClient {

		public void Start(System.Action dst) {

			// WvWメニューの命令
			Operations wvw_menu_operations = new Operations();
			
			wvw_menu_operations.CreateOperations(new OperationFactory());

			// WvW順位の命令
			WvWRank.Operations wvw_rank_operations = new WvWRank.Operations();

			wvw_rank_operations.CreateOperations(new WvWRank.OperationFactory());

			UIFactory ui_factory = new UIFactory(dst);

			ui_factory.operations = wvw_menu_operations;
			ui_factory.wvw_rank_operations = wvw_rank_operations;

			ConnectCounter.GetInstance().ResetCount();
			
			// 部隊状況のウィンドウを表示する
			ui_factory.CreateForceStatusWindow();
		}
	}
}
