/*
 * Handles a tap on a shortening-item row by storing its item number in the shorten manager,
 * opening the next window and destroying the current one.
 */
using UnityEngine;

namespace GuildRoom
{
	public class ShorteningItemBarCommand : IBarCommand
	{
		private	GameObject			m_window_object;
		private	IWindowFactory		m_window_factory;
		private	IShortenManager		m_shorten_manager;

		/// <summary>
		/// Execute uses the factory and shorten manager without null checks, so these setters must
		/// be called before any row is tapped.
		/// </summary>
		public GameObject		window_object { set { m_window_object	= value; } }
		public IWindowFactory	factory { set { m_window_factory		= value; } }
		public IShortenManager	shorten_manager { set { m_shorten_manager	= value; } }

		#region IBarCommand members
		public void Execute(BarBase bar)
		{
			var meta_data					= (ShorteningItemBar.BarMetaData)bar.MetaData;

			//短縮に使うアイテムを格納
			m_shorten_manager.select_shortening_item	= meta_data.item_no;

			//次の画面を作成してから自分の画面を削除する
			m_window_factory.CreateWindow(27);
			UnityEngine.Object.Destroy(m_window_object);
		}
		#endregion
	}
}
