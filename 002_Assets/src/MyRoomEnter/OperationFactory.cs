/*
 * Supplies the six room operation objects, building a new concrete instance on every call with no
 * caching or shared state.
 */
using MyRoom;

namespace MyRoomEnter
{
	public class OperationFactory : IOperationFactory
	{
		public OperationFactory(){
		}

		public IEnterRoomListAcquisition CreateEnterRoomListAcquisition()
		{
			// Operations.CreateOperations takes the interface, so another IOperationFactory can
			// supply different implementations.
			return new EnterRoomListAcquisition();
		}
		
		public IPossessionMoneyAcquisition CreatePossessionMoenyAcquisition()
		{
			return new PossessionMoneyAcquisition();
		}
		
		public ILevelConditionAcquisition CreateLevelConditionAcquisition()
		{
			return new LevelConditionAcquisition();
		}
		
		public IRoomOpenStatusAcquisition CreateRoomOpenStatusAcquisition()
		{
			return new RoomOpenStatusAcquisition();
		}
		
		public IRoomEnterManager CreateRoomEnterManager()
		{
			return new RoomEnterManager();
		}
		
		public IRoomBuyManager CreateRoomBuyManager()
		{
			return new RoomBuyManager();
		}
	}
}
