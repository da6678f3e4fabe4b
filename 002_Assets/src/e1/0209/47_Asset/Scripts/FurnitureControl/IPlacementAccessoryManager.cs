namespace FurnitureControl
{
    public interface IPlacementAccessoryManager
    {
        GuildRoom.Furniture furniture { get; set; }
        GuildRoom.Furniture pedestal { set; }

        void PlacementAccessory(System.Action dst);
    }
}
