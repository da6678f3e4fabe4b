using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class EquipJobTests
    {
        [Fact]
        public void EquipWindowShowsTheWornWeaponOnItsPartAndListsItFirst()
        {
            FieldWorld.Enter();
            ItemServer.AnswerBag(new ItemServer.Item(602, 2001, 1), new ItemServer.Item(601, 2001, 1), new ItemServer.Item(501, 1001, 3));
            ItemServer.Equipped[(int)EquipListResponsePacket.EquipParts.RIGHT] = 601;
            try
            {
                GameObject manager = FieldWorld.Open(MainMenuExec.UIManagerKind.EQUIP);
                EquipSetPartsController parts = null;
                Assert.True(FieldWorld.Run(() => (parts = manager.GetComponent<EquipSetPartsController>()) != null
                    && parts.EquipItemDic[EquipListResponsePacket.EquipParts.RIGHT].Count == 2 && parts.AllowClick, 10f));

                // the worn sword heads the weapon list, the other one follows; the potion is no equipment
                Assert.Equal(601, parts.EquipItemDic[EquipListResponsePacket.EquipParts.RIGHT][0].itemUniqueNo);
                Assert.Equal(602, parts.EquipItemDic[EquipListResponsePacket.EquipParts.RIGHT][1].itemUniqueNo);
                EquipPartsBar weaponBar = Object.FindObjectsOfType<EquipPartsBar>().First(b => b.m_PartsName == EquipListResponsePacket.EquipParts.RIGHT);
                Assert.Contains("ブロンズソード", weaponBar.transform.Find("NameLabel").GetComponent<UILabel>().text);
            }
            finally { ItemServer.Leave(); }
        }
    }
}
