/*
 * Builds the operations and the UI factory, then asks the room-open-status acquisition to update;
 * when that finishes, it shows the menu window if the room is open and the open window otherwise.
 */
using System;
using UnityEngine;

namespace MyRoomEnter
{
	/// <summary>
	/// UIクライアント
	/// </summary>
	public class UIClient
	{
		/// <summary>
		/// 開始処理
		/// </summary>
		public void Start(Action dst)
		{
			// ファクトリ
			Operations operations = new Operations();
			operations.CreateOperations(new OperationFactory());
			UIFactory ui_factory = new UIFactory(dst);
			ui_factory.operations = operations;
			IRoomOpenStatusAcquisition room_open_status = ui_factory.operations.room_open_status_acquisition;
			room_open_status.UpdateStart(() =>
			{
				// ルームが開いていれば
				if (room_open_status.is_opened)
				{
					// 開いているウィジット
					ui_factory.CreateMenuWindow();
				}
				else
				{
					// 初期ウィジット表示
					ui_factory.CreateOpenWindow();
				}
			});
		}
	}
}
