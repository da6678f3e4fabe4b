/// <summary>
/// マイルーム家具配置変更 
/// </summary>
public enum MyRoomLayoutChangeType
{
    MoveToGarage,
    MoveToRoom,
    RoomToRoom,
} ;

//- 最少スタンプ
public struct MinimumStampInfo
{
    public int stamp_id;
}
