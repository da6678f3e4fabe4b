using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class WvWPrepareJobTests
    {
        // while a WvW period runs, the WvW NPC opens the preparation for a player with no copy on the WvW world yet; its
        // steps (order, items, force, crystals, confirmation) lead to the copy, after which the player has one
        [Fact]
        public void WvWNpcPreparesAndCopiesThePlayerToTheWvWWorld()
        {
            FieldWorld.Enter();
            WvW.PrepareWindow2 window = null;
            try
            {
                NpcTalk.To(133);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<WvW.PrepareWindow2>()) != null
                    && window.transform.Find("Prepare01Label").GetComponent<UILabel>().color == Color.green, 10f));
                UILabel title = window.transform.Find("RightTitleLabel").GetComponent<UILabel>();
                // steps 2 (items), 3 (force), 4 (crystals) and the confirmation, each on OK
                foreach (StringTable.TableData step in new[] { StringTable.TableData.WvWPrepareState02, StringTable.TableData.WvWPrepareState03,
                    StringTable.TableData.WvWCrystalChangeWindowTitle, StringTable.TableData.WvWPrepareContents })
                {
                    FieldWorld.Run(() => false, 0.3f);
                    Player.Click(window.transform.Find("OKButton").gameObject);
                    Assert.True(FieldWorld.Run(() => title.text == StringTable.GetStringTable(step), 5f), step + " not reached");
                    Assert.NotEmpty(title.text);
                }
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(window.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null, 10f), "the copy did not end the preparation");
                // the player logs in again on the WvW world (this one server plays it)
                Assert.True(FieldWorld.Run(() => NetManager.inst.isLoginWorking, 10f));
                Assert.True(FieldWorld.Run(() => !NetManager.inst.isLoginWorking && NetManager.inst.isLogin && PlayerController.inst != null, 30f));
                WvwSimpleCopyCharacterInfo? copy = null;
                CommonApi.WorldOverCharacterInfoGetStart((result, info) => copy = info);
                Assert.True(FieldWorld.Run(() => copy != null, 10f));
                Assert.Equal(30, copy.Value.field_no);
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                FieldWorld.Leave();
            }
        }
    }
}
