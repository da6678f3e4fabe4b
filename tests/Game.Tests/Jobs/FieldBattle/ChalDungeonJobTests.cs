using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class ChalDungeonJobTests
    {
        // the dungeon reception (NPC 30 of field 99, type Dungeon) opens the dungeon choice (evolution / challenge) where
        // this language may use both, is handed the NPC (its campaign mark read from the challenge dungeon table), names the
        // challenge dungeon from the string table, and its close gives the field back
        [Fact]
        public void DungeonReceptionOffersTheChallengeDungeonAndClosesBackToTheField()
        {
            FieldWorld.Enter();
            try
            {
                GameSystem.inst.StartCoroutine(NPCController.ExecNPCFunctionTask(GlobalResources.instance.npcData.find(30), 0, null));
                DungeonSelectMenu menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<DungeonSelectMenu>()) != null, 5f), "the dungeon choice did not open");
                Assert.False(UIManager.MainUIVisible);
                Assert.Equal(30, menu.npcElement.npcNo);
                Assert.Equal("チャレンジダンジョン",
                    menu.transform.Find("ChallengeDungeonButton/Label").GetComponent<UILabel>().text);
                Assert.Equal("進化ダンジョン",
                    menu.transform.Find("EvoDungeonButton/Label").GetComponent<UILabel>().text);

                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<DungeonSelectMenu>() == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5f),
                    "the field was not given back");
            }
            finally
            {
                FieldWorld.Server.ClearAnswers();
                UIManager.MainUIVisible = true;
                FieldWorld.Leave();
            }
        }
    }
}
