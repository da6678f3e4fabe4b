using MyRoom;

namespace MyRoomEnter
{
	public interface IOperationFactory
	{
		IEnterRoomListAcquisition CreateEnterRoomListAcquisition();

		IPossessionMoneyAcquisition CreatePossessionMoenyAcquisition();

		ILevelConditionAcquisition CreateLevelConditionAcquisition();

		IRoomOpenStatusAcquisition CreateRoomOpenStatusAcquisition();

		IRoomEnterManager CreateRoomEnterManager();

		IRoomBuyManager CreateRoomBuyManager();
	}
}
