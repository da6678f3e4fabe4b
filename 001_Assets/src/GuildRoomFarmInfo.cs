/// <summary>
/// Numbers farm room kinds from 1 to 4 and names layout moves.
/// </summary>
public enum GuildRoomFarmKind
{
    kField = 1,
    kFish = 2,
    kTree = 3,
    kMine = 4,
    kTypeCount
}

public enum GuildRoomLayoutChangeType
{
	MoveToGarage, 
	MoveToRoom, 
	RoomToRoom, 
};
