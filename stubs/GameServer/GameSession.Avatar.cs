// Stand-in for the game's servers: the looks (avatars) the avatar change puts on. Besides the avatar weapons and armour,
// an armour of the avatar sub kinds (shield, accessory, face, tops, under: EquipSetAvatarPartsController lists them as
// looks) is worn as a look, in the avatar part its sub kind names.
namespace GameServer
{
    public partial class GameSession
    {
        // an armour of the avatar sub kinds
        static bool IsLook(ItemRow row)
        {
            return row.Kind == (int)ItemElementBase.NewItemKind.ARMOR
                && row.SubKind >= (int)ItemElementBase.NewItemSubKind.Avatar_Shield && row.SubKind <= (int)ItemElementBase.NewItemSubKind.Avatar_Under;
        }

        // the avatar part of such a look (-1: an accessory, placed by the point asked)
        static int LookPart(ItemRow row)
        {
            switch ((ItemElementBase.NewItemSubKind)row.SubKind)
            {
                case ItemElementBase.NewItemSubKind.Avatar_Shield: return (int)EquipListResponsePacket.AvatarParts.LEFT;
                case ItemElementBase.NewItemSubKind.Avatar_Face: return (int)EquipListResponsePacket.AvatarParts.HEAD;
                case ItemElementBase.NewItemSubKind.Avatar_Tops: return (int)EquipListResponsePacket.AvatarParts.TOP;
                case ItemElementBase.NewItemSubKind.Avatar_Under: return (int)EquipListResponsePacket.AvatarParts.UNDER;
                default: return -1;
            }
        }
    }
}
