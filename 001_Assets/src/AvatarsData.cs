/*
 * Loads avatar rows and finds a row by id through the base predicate search. Each row is an id
 * plus an AvatarDisplay holding sex, face, body color, hair and hair color, head, tops, bottoms,
 * both weapons and four accessories.
 */
using UnityEngine;
using Avabel;

public class AvatarsData : MasterData<AvatarsElement>
{
    public AvatarsData() { }

    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        elements = new AvatarsElement[element_count];

        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);
            AvatarsElement element = elements[i] = new AvatarsElement();
            element.id = dis.readInt();
            // The reads keep the stored widths: byte for sex, face, body color and hair color,
            // short for hair, and int for every equipment id. Changing any width shifts the rest
            // of the row.
            AvatarDisplay avatarDisplay = element.avatarDisplay = new AvatarDisplay();
            avatarDisplay.sex_no = dis.readByte();
            avatarDisplay.faceId = dis.readByte();
            avatarDisplay.bodyColorId = dis.readByte();
            avatarDisplay.hairId = dis.readShort();
            avatarDisplay.hairColorId = dis.readByte();
            avatarDisplay.headId = dis.readInt();
            avatarDisplay.topsId = dis.readInt();
            avatarDisplay.bottomsId = dis.readInt();
            avatarDisplay.rightWeaponId = dis.readInt();
            avatarDisplay.leftWeaponId = dis.readInt();
            avatarDisplay.acce1Id = dis.readInt();
            avatarDisplay.acce2Id = dis.readInt();
            avatarDisplay.acce3Id = dis.readInt();
            avatarDisplay.acce4Id = dis.readInt();
        }
    }

    public AvatarsElement Find(int id)
    {
        return Find(ele => ele.id == id);
    }
}
