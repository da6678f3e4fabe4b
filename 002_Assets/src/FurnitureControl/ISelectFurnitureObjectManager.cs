namespace FurnitureControl
{
    public interface ISelectFurnitureObjectManager
    {
        GuildRoomEdit.FurnitureObject furniture_object { get; set; }
    }
}
