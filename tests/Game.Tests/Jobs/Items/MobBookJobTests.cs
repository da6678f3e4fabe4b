using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class MobBookJobTests
    {
        [Fact]
        public void MobBookFromTheMenuListsTheMobBookRacesAndItsCloseButtonGivesTheMainUIBack()
        {
            FieldWorld.Enter();
            int questListAsked = 0;
            // the mob list waits for the cleared quests (the fields a mob is shown in unlock by quest): none cleared
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_QUEST_CLEAR_LIST, PacketType.PACKET_TYPE_QUEST_CLEAR_LIST, (rq, so) => {
                questListAsked++;
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteShort(0);
            });
            try
            {
                // the mob book sets no window manager: its menu window is the job's window
                FieldWorld.Open(MainMenuExec.UIManagerKind.MONSTER_COLLECTS);
                MobBook.MenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<MobBook.MenuWindow>()) != null, 10f));
                Assert.Equal(1, questListAsked);
                Assert.False(UIManager.MainUIVisible);

                // the race menu lists the races of ServerResources/dat/MonsterRaces.json shown in the mob book
                menu.OnChildClick(menu.transform.Find("m_race_button").gameObject);
                MobBook.RaceSelectWindow races = null;
                Assert.True(FieldWorld.Run(() => (races = Object.FindObjectOfType<MobBook.RaceSelectWindow>()) != null && menu == null, 5f));
                MobBook.RaceBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = races.GetComponentsInChildren<MobBook.RaceBar>()).Length > 0, 5f));
                Assert.Equal(new byte[] { 1, 2 }, System.Array.ConvertAll(bars, b => ((MobBook.RaceBar.BarMetaData)b.MetaData).id));
                Assert.Equal("獣", bars[0].transform.Find("m_name_label").GetComponent<UILabel>().text);
                races.OnBackKey();
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<MobBook.MenuWindow>()) != null, 5f));

                menu.OnBackKey();
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<MobBook.MenuWindow>() == null, 5f));
                Assert.True(UIManager.MainUIVisible);
            }
            finally
            {
                UIManager.MainUIVisible = true;
                FieldWorld.Server.ClearAnswers();
                FieldWorld.Leave();
            }
        }
    }
}
