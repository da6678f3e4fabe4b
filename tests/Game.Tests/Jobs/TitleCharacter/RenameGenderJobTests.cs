using System.Linq;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // The name-change item used from the item bag's detail window: the job first asks the server whether the character
    // may change its name; a refusal is shown in an OK window over the hidden bag, closed by its OK button.
    [Collection("Field")]
    public class RenameGenderJobTests
    {
        [Fact]
        public void UsingTheNameChangeItemAsksTheServerAndShowsItsRefusal()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((5080, 1));
            bool mainUIVisible = UIManager.MainUIVisible;
            int asked = 0;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_CAN_CHANGE_NAME, PacketType.PACKET_TYPE_CAN_CHANGE_NAME, (rq, so) => {
                asked++;
                so.WriteInt((int)ServerApiResult.NAME_CHANGE_USED);
                so.WriteInt(0);
            });
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.ITEM_BAG);
                ItemBagWindow bag = null;
                Assert.True(FieldWorld.Run(() => (bag = Object.FindObjectOfType<ItemBagWindow>()) != null && bag.GetItemBagInfos().Length == 1 && !bag.IsUseClick, 10f));
                Player.Click(bag.GetComponentsInChildren<ItemInfoBar>().First(b => b.gameObject.activeSelf && b.Bag.itemUniqueNo == held[0].Uid).gameObject);
                ItemDetailWindow detail = Object.FindObjectOfType<ItemDetailWindow>();
                Assert.True(FieldWorld.Run(() => !detail.IsUseClick, 5f));
                Player.Click(detail.transform.Find("UseButton").gameObject);

                // the refusal's message in an OK window, the bag hidden behind it
                string used = "このキャラクターはすでに名前を変更しています。";
                OKWindow refusal = null;
                Assert.True(FieldWorld.Run(() => (refusal = Object.FindObjectsOfType<OKWindow>().FirstOrDefault(w => w.gameObject.activeSelf && w.transform.Find("Message").GetComponent<UILabel>().text == used)) != null, 10f));
                Assert.Equal(1, asked);
                Assert.False(bag.gameObject.activeSelf);

                Player.Click(refusal.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => refusal == null, 5f));
            }
            finally
            {
                foreach (CharacterNameChange task in Object.FindObjectsOfType<CharacterNameChange>()) Object.Destroy(task.gameObject);
                ItemServer.Leave();
                FieldWorld.Server.ClearAnswers();
                UIManager.MainUIVisible = mainUIVisible;
            }
        }
    }
}
