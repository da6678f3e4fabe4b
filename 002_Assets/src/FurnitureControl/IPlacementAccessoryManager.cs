namespace FurnitureControl
{
    public interface IPlacementAccessoryManager : ISelectAccessoryManager
    {
        GuildRoom.Furniture furniture { get; set; }
        GuildRoom.Furniture pedestal { set; }

        void PlacementAccessory(System.Action dst);
    }
}
