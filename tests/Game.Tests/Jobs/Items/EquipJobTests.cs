using System.Linq;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class EquipJobTests
    {
        [Fact]
        public void EquippingASwordFromTheWeaponListSendsThePutOn()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((2001, 1), (2001, 1), (1001, 3));
            long putOn = 0;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_EQUIPPUTON, PacketType.PACKET_TYPE_EQUIPPUTON, (rq, so) => {
                putOn = rq.ReadLongLong();
                so.WriteByte((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteLongLong(putOn);
            });
            try
            {
                GameObject manager = FieldWorld.Open(MainMenuExec.UIManagerKind.EQUIP);
                EquipSetPartsController parts = null;
                Assert.True(FieldWorld.Run(() => (parts = manager.GetComponent<EquipSetPartsController>()) != null
                    && parts.EquipItemDic[EquipListResponsePacket.EquipParts.RIGHT].Count == 2 && parts.AllowClick, 10f));
                // both swords are weapons of the right hand, the potion is no equipment
                Assert.Equal(new long[] { held[0].Uid, held[1].Uid }, parts.EquipItemDic[EquipListResponsePacket.EquipParts.RIGHT].Select(b => b.itemUniqueNo).ToArray());

                // the weapon part, the sword 601 in its list, OK, yes
                Player.Click(Object.FindObjectsOfType<EquipPartsBar>().First(b => b.m_PartsName == EquipListResponsePacket.EquipParts.RIGHT).gameObject);
                ItemBarBase sword = null;
                Assert.True(FieldWorld.Run(() => (sword = Object.FindObjectOfType<EquipSelectListWindow>().GetComponentsInChildren<ItemBarBase>()
                    .FirstOrDefault(b => !b.IsNoneBar && b.ItemInfo.itemUniqueNo == held[1].Uid)) != null, 5f));
                Player.Click(sword.gameObject);
                EquipChangeConformWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<EquipChangeConformWindow>()) != null && parts.AllowClick, 5f));
                Player.Click(confirm.transform.Find("OKButton").gameObject);
                YesNoExec yesNo = null;
                Assert.True(FieldWorld.Run(() => (yesNo = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(yesNo.transform.Find("Yes").gameObject);

                Assert.True(FieldWorld.Run(() => putOn != 0, 5f));
                Assert.Equal(held[1].Uid, putOn);
            }
            finally { ItemServer.Leave(); }
        }
    }
}
