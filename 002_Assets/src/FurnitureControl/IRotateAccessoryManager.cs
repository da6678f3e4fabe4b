using GuildRoomEdit;

namespace FurnitureControl
{
    public interface IRotateAccessoryManager
    {
        IEditManager edit_manager { set; }
        GuildRoom.Accessory accessory { set; }
        int angle { set; }

        void RotateAccessory();
    }
}
