/*
 * Holds one instance of each of the six room operations, filled from an operation factory so that
 * callers can reach them all through one object.
 */
using MyRoom;

namespace MyRoomEnter
{
	public class Operations
	{
		/// <summary>
		/// All six properties stay null until CreateOperations runs.
		/// </summary>
		public IEnterRoomListAcquisition enter_room_list_acquisition { get; set; }
		public IPossessionMoneyAcquisition possession_money_acquisition { get; set; }
		public ILevelConditionAcquisition level_condition_acquisition { get; set; }
		public IRoomOpenStatusAcquisition room_open_status_acquisition { get; set; }
		public IRoomEnterManager room_enter_manager { get; set; }
		public IRoomBuyManager room_buy_manager { get; set; }
		
		public Operations(){
		}
		
		public void CreateOperations(IOperationFactory factory)
		{
			// Each call replaces every property with new instances from the factory.
			enter_room_list_acquisition = factory.CreateEnterRoomListAcquisition();
			possession_money_acquisition = factory.CreatePossessionMoenyAcquisition();
			level_condition_acquisition = factory.CreateLevelConditionAcquisition();
			room_open_status_acquisition = factory.CreateRoomOpenStatusAcquisition();
			room_enter_manager = factory.CreateRoomEnterManager();
			room_buy_manager = factory.CreateRoomBuyManager();
		}
	}
}
