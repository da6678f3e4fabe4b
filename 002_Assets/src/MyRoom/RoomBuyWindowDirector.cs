/*
 * Builds the room buy window by calling the builder's setup steps in a fixed sequence. It starts
 * with CreateWindow and ends with GetWindow, which returns the finished window.
 */
using UnityEngine;

namespace MyRoom {
	public class RoomBuyWindowDirector {
		public RoomBuyWindow Create(IRoomBuyWindowBuilder builder) {
			builder.CreateWindow();
			builder.SetRoomBuyManager();
			builder.SetHousingButtonCommand();
			builder.SetPermissionButtonCommand();
			builder.SetRoomChangeButtonCommand();
			builder.SetModelRoomButtonCommand();
			builder.SetCloseButtonCommand();
			builder.SetPurchaseRooms();
			builder.SetPossessionMoney();
			builder.SetCancelButtonCommand();
			return builder.GetWindow();
		}
	}
}
