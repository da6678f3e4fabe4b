using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class PetJobTests
    {
        [Fact]
        public void PetCollectionShowsTheCollectedPetsAndDescribesTheFirst()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_PET_COLLECTION_LISTING, PacketType.PACKET_TYPE_PET_COLLECTION_LISTING, (rq, so) => {
                so.WriteShort(1);
                so.WriteInt(1);                    // the slime is collected, the wolf not
            });
            int describedPet = 0;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_PET_GET_EFFECT, PacketType.PACKET_TYPE_PET_GET_EFFECT, (rq, so) => {
                rq.ReadLongLong();
                describedPet = rq.ReadInt();
                so.WriteBool(true);
                so.WriteInt(120);                  // hp
                so.WriteInt(0);                    // sp
                for (int i = 0; i < 5; i++) so.WriteShort(0);
            });
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.PET_COLLECTS);
                PetCollectionMenu menu = null;
                ItemDescPanel desc = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<PetCollectionMenu>()) != null
                    && (desc = menu.GetComponentInChildren<ItemDescPanel>()) != null && desc.DescText.Contains("ぷるぷる"), 10f));

                PetCollectionBar[] bars = menu.GetComponentsInChildren<PetCollectionBar>().Where(b => b.gameObject.activeSelf).ToArray();
                Assert.Equal(2, bars.Length);
                Assert.Equal(1, bars[0].Element.pet_no);
                Assert.Null(bars[1].Element);
                Assert.Equal(1, describedPet);
                Assert.Contains("120", desc.DescText);
            }
            finally { ItemServer.Leave(); }
        }
    }
}
