using UnityEngine;

namespace FurnitureControl
{
    public interface ISelectAccessoryManager
    {
        Transform transform { get; set; }
        GuildRoom.Accessory accessory { get; set; }
    }
}
