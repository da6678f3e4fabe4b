/*
 * Turns the guild room client into its fishing form. After the base Awake it replaces the text
 * manager and sets the status kind and frame manager to 2. CreateWindow adds a WindowFactory that
 * opens the main window.
 */
using UnityEngine;

namespace GuildRoomFishing
{
	public class UIClient : GuildRoomField.UIClient
	{
		protected override void Awake()
		{
			base.Awake();
			text_manager = new GuildRoomFishing.TextManager(status_manager);
			status_manager.kind = 2;
			frame_manager = new GuildRoomField.FrameManager(2);
		}

		public override void CreateWindow ()
		{
			WindowFactory window_factory = gameObject.AddComponent<WindowFactory>();
			window_factory.client = this;
			window_factory.CreateWindow(WindowFactory.WINDOW_MAIN);
		}
	}
}
