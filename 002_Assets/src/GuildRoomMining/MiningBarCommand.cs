/*
 * Handles a click on a mining bar. Its collaborators are set through write-only properties and
 * must all be assigned before Execute runs. Execute marks the mining window busy and passes the
 * bar's situation to the frame selector. If the finish time has passed, it updates the accept
 * items, accepts the material, opens window 1 and destroys the current window; otherwise it clears
 * the busy flag.
 */
using UnityEngine;

namespace GuildRoomMining
{
	public class MiningBarCommand : IBarCommand
	{
		
		/// <summary>
		/// ウィンドウ生成インターフェース
		/// </summary>
		private IWindowFactory m_factory;
		public IWindowFactory factory
		{
			set{ m_factory = value; }
		}
		
		/// <summary>
		/// 任務ウィンドウ
		/// </summary>
		private GameObject m_window_object;
		public GameObject window_object
		{
			set{ m_window_object = value; }
		}
		
		/// <summary>
		/// ウィンドウ
		/// </summary>
		private MiningWindow m_mining_window;
		public MiningWindow mining_window
		{
			set{ m_mining_window = value; }
		}
		
		/// <summary>
		/// 情報入手先
		/// </summary>
		private GuildRoomField.ISelectFrameManager m_select_frame_manager;
		public GuildRoomField.ISelectFrameManager select_frame_manager
		{
			set{m_select_frame_manager = value; }
		}
		
		/// <summary>
		/// 総力とのブリッジ
		/// </summary>
		private IMiningManager m_mining_manager;
		public IMiningManager mining_manager
		{
			set{ m_mining_manager = value; }
		}
		
		/// <summary>
		/// バーがクリックされた時に呼び出す処理を定義する
		/// </summary>
		public void Execute( BarBase bar )
		{
			m_mining_window.isProcessing = true;
			// The explicit cast throws if the bar's MetaData is not a MiningBar.BarMetaData.
			MiningBar.BarMetaData meta_data = (MiningBar.BarMetaData)bar.MetaData;
			m_select_frame_manager.situation = meta_data.situation;
			
			// 終了している場合
			if ((meta_data.situation.finish_time - System.DateTime.Now).TotalSeconds <= 0)
			{
				// The result is ignored; acceptance starts only inside this callback, so it
				// follows the item update.
				m_mining_manager.UpdateAcceptItems( ( result ) => {
					m_mining_manager.AcceptGuildRoomMaterial(()=>
					{
						m_factory.CreateWindow(1);
						// DestroyImmediate removes the window object only after window 1 has been
						// created.
						GameObject.DestroyImmediate(m_window_object);
					});
				});
				
			}
			else
			{
				// 処理中ではなく戻る
				m_mining_window.isProcessing = false;
			}
		}
	}
}
