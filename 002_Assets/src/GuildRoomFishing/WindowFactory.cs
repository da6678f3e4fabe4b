/*
 * Specialises the field window chain for the fishing room by overriding two window types and
 * passing every other code to the base CreateWindow. The main window loads a fishing-specific
 * prefab and is not given a harvest manager. The harvest result flow first asks the server to
 * update accepted items, and only on GAMEAPIRESULT_OK does it open the same selection or no-item
 * windows as the base. A failed update shows a network error dialog and returns to the main
 * window.
 */
using UnityEngine;

namespace GuildRoomFishing
{
	public class WindowFactory : GuildRoomField.WindowFactory
	{

		/// <summary>
		/// Holds the same client as the base class; the harvest branch reads harvest_manager
		/// through it.
		/// </summary>
		private UIClient m_client;

		/// <summary>
		/// ウィンドウコンテナ
		/// </summary>
        public new UIClient client
		{
			set{
				// The setter writes both the local field and base.client, so both classes refer to
				// the same client object.
				m_client = value;
       			base.client = value;
			}
		}

		/// <summary>
		/// ウィンドウ生成
		/// </summary>
		public override void CreateWindow ( int window_type )
		{
			switch(window_type)
			{
			// ウィンドウを表示する
			case WINDOW_MAIN:
				{
					// The fishing main window is built from its own prefab path but uses the field
					// MainWindow component and the fishing help entry.
					GuildRoomField.MainWindow window = CommonApiBase.CreateUi(base.client.gameObject, GameConstants.UI_ROOT_PATH, "ui/GuildRoomFishing/MainWindow").GetComponent<GuildRoomField.MainWindow>();
					window.SetWindowFactory(this);
					window.SetFrameSelectManager(base.client.select_frame_manager);
					window.SetPlantManager(base.client.plant_manager);
					window.SetText (base.client.text_manager);
					window.SetHelpBookElement(UiWindowNameEnum.GuildRoomFishing);
					window.CloseRightWindow();
					window.title_text = base.client.text_manager.mightiness_info;
					window.SetFrameSituations(base.client.frame_manager.situations);
					// 所持種をセットする(ウィンドウ生成したタイミングなので）
					base.client.seed_manager.GetSeeds((result)=>
					{
						if(window==null)
						{
							return;
						}
						window.SetPossessionSeeds(result);
					});
				}
				break;
			// 採集結果画面を表示する
			case WINDOW_HARVEST_SELECT_ITEM_WINDOW:
				// サーバに必要な情報を送信して受け取る
				m_client.harvest_manager.UpdateAcceptItems( ( result ) => {
					if(result == ServerApiResult.GAMEAPIRESULT_OK)
					{
						if(base.client.select_frame_manager.situation.harvest_items != null && base.client.select_frame_manager.situation.harvest_items.Count > 0)
						{
							GuildRoomField.HarvestItemSelectBagWindow bag_window = CommonApiBase.CreateUi(base.client.gameObject, GameConstants.UI_ROOT_PATH, GuildRoomField.HarvestItemSelectBagWindow.kResourcePath).GetComponent<GuildRoomField.HarvestItemSelectBagWindow>();
							GuildRoomField.HarvestItemSelectWindow window = CommonApiBase.CreateUi(base.client.gameObject, GameConstants.UI_ROOT_PATH, GuildRoomField.HarvestItemSelectWindow.kResourcePath).GetComponent<GuildRoomField.HarvestItemSelectWindow>();
							
							bag_window.harvest_item_select_window = window;
							bag_window.mightiness_name = base.client.text_manager.mightiness_name;
							bag_window.close_message = StringTable.GetStringTable(StringTable.TableData.MESSAGE_FRAME_RESULT_CLOSE_CONFIRM);	
							bag_window.factory = this;
							bag_window.harvest_manager = m_client.harvest_manager;
							
							window.harvest_item_select_bag_window = bag_window;
							window.harvest_manager = base.client.harvest_manager;
							
							bag_window.SetFocus();
						}
						else
						{
							CreateOKWindow(()=>{
								base.client.harvest_manager.AllDestroy(()=>
								{
									CreateWindow(WINDOW_MAIN);
								});
							}, 
							base.client.text_manager.mightiness_name,
							base.client.text_manager.not_item_message);
						}
					}
					else
					{
						// Any result other than GAMEAPIRESULT_OK shows a network error dialog that
						// leads back to the main window.
						CreateOKWindow(() => {
							CreateWindow(WINDOW_MAIN);
						}, 
							StringTable.GetStringTable( StringTable.TableData.MESSAGE_NETWORK_ERROR_TITLE),
							StringTable.GetStringTable( StringTable.TableData.MESSAGE_SERVER_NG_RESULT_ERROR ));
						
					}
				} );
				break;
			default:
				// All shortening, seed and plant window types reuse the base implementation
				// unchanged.
				base.CreateWindow(window_type);
				break;
			}
		}
	}
}
