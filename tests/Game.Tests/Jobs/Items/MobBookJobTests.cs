using System.Linq;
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
            try
            {
                // the mob book sets no window manager: its menu window is the job's window
                FieldWorld.Open(MainMenuExec.UIManagerKind.MONSTER_COLLECTS);
                MobBook.MenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<MobBook.MenuWindow>()) != null, 10f));
                Assert.False(UIManager.MainUIVisible);

                // the race menu lists the races of ServerResources/dat/MonsterRaces.json shown in the mob book
                menu.OnChildClick(menu.transform.Find("m_race_button").gameObject);
                MobBook.RaceSelectWindow races = null;
                Assert.True(FieldWorld.Run(() => (races = Object.FindObjectOfType<MobBook.RaceSelectWindow>()) != null && menu == null, 5f));
                MobBook.RaceBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = races.GetComponentsInChildren<MobBook.RaceBar>()).Length > 0, 5f));
                Assert.Equal(new byte[] { 1, 2 }, System.Array.ConvertAll(bars, b => ((MobBook.RaceBar.BarMetaData)b.MetaData).id));
                Assert.Equal("獣", bars[0].transform.Find("m_name_label").GetComponent<UILabel>().text);

                // 獣 lists the slime, whose race (Monsters.json) is 1 (MonsterRaceElement.MONSTER_RACE.ANIMAL)
                Player.Click(bars[0].gameObject);
                MobBook.MobListWindow list = null;
                MobBook.MobBar[] mobs = null;
                Assert.True(FieldWorld.Run(() => (list = Object.FindObjectOfType<MobBook.MobListWindow>()) != null
                    && (mobs = list.GetComponentsInChildren<MobBook.MobBar>()).Length > 0, 5f));
                Assert.Equal(101, ((MobBook.MobBar.BarMetaData)mobs.Single().MetaData).monster_id);
                Assert.Equal("スライム", mobs[0].transform.Find("m_name_label").GetComponent<UILabel>().text);
                list.OnBackKey();
                Assert.True(FieldWorld.Run(() => (races = Object.FindObjectOfType<MobBook.RaceSelectWindow>()) != null && list == null, 5f));
                races.OnBackKey();
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<MobBook.MenuWindow>()) != null, 5f));

                menu.OnBackKey();
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<MobBook.MenuWindow>() == null, 5f));
                Assert.True(UIManager.MainUIVisible);
            }
            finally
            {
                UIManager.MainUIVisible = true;
                FieldWorld.Leave();
            }
        }

        // the field menu lists the fields of the transporter's shop (Consts MobBookFieldListShopNo) where a monster of the
        // mob book lives (FieldMonsters.json): the eastern meadow, whose list names its slime (MobBook.json), registered
        [Fact]
        public void MobBookFieldMenuListsTheEasternMeadowAndItsSlime()
        {
            FieldWorld.Enter();
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.MONSTER_COLLECTS);
                MobBook.MenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<MobBook.MenuWindow>()) != null, 10f));
                menu.OnChildClick(menu.transform.Find("m_field_button").gameObject);
                MobBook.FieldBar[] fields = null;
                Assert.True(FieldWorld.Run(() => (fields = Object.FindObjectsOfType<MobBook.FieldBar>()).Length > 0, 5f));
                Assert.Equal(new[] { 2 }, System.Array.ConvertAll(fields, b => ((MobBook.FieldBar.BarMetaData)b.MetaData).id));
                Assert.Equal("東の草原", fields[0].transform.Find("m_name_label").GetComponent<UILabel>().text);

                Player.Click(fields[0].gameObject);
                MobBook.MobListWindow list = null;
                MobBook.MobBar[] mobs = null;
                Assert.True(FieldWorld.Run(() => (list = Object.FindObjectOfType<MobBook.MobListWindow>()) != null
                    && (mobs = list.GetComponentsInChildren<MobBook.MobBar>()).Length > 0, 5f));
                MobBook.MobBar.BarMetaData slime = (MobBook.MobBar.BarMetaData)mobs.Single().MetaData;
                Assert.Equal(101, slime.monster_id);
                Assert.True(slime.is_opened);
                Assert.Equal("スライム", mobs[0].transform.Find("m_name_label").GetComponent<UILabel>().text);
                Assert.Equal("1", list.transform.Find("m_register_count_value_label").GetComponent<UILabel>().text);

                // back: the field menu, the mob book's menu, closed
                list.OnBackKey();
                MobBook.FieldSelectWindow select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<MobBook.FieldSelectWindow>()) != null && list == null, 5f));
                select.OnBackKey();
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<MobBook.MenuWindow>()) != null, 5f));
                menu.OnBackKey();
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<MobBook.MenuWindow>() == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                UIManager.MainUIVisible = true;
                FieldWorld.Leave();
            }
        }

        // the element menu lists the seven elements of ElementListAcquisition, five a page; 無属性, on the second, lists the
        // slime, whose defence element (Monsters.json) is 0 (ElementType.Unattributed1)
        [Fact]
        public void MobBookElementMenuListsTheElementsAndUnattributedListsTheSlime()
        {
            FieldWorld.Enter();
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.MONSTER_COLLECTS);
                MobBook.MenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<MobBook.MenuWindow>()) != null, 10f));
                Player.Click(menu.transform.Find("m_element_button").gameObject);
                MobBook.ElementSelectWindow select = null;
                System.Func<string[]> names = () => System.Array.ConvertAll(select.GetComponentsInChildren<MobBook.ElementBar>(),
                    b => b.transform.Find("m_name_label").GetComponent<UILabel>().text);
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<MobBook.ElementSelectWindow>()) != null && names().Length > 0, 5f));
                Assert.Equal(new[] { "火属性", "水属性", "風属性", "地属性", "光属性" }, names());
                Player.Click(select.transform.Find("BarPage/RightButton").gameObject);
                Assert.Equal(new[] { "闇属性", "無属性" }, names());

                Player.Click(select.GetComponentsInChildren<MobBook.ElementBar>()[1].gameObject);
                MobBook.MobListWindow list = null;
                MobBook.MobBar[] mobs = null;
                Assert.True(FieldWorld.Run(() => (list = Object.FindObjectOfType<MobBook.MobListWindow>()) != null
                    && (mobs = list.GetComponentsInChildren<MobBook.MobBar>()).Length > 0, 5f));
                Assert.Equal(101, ((MobBook.MobBar.BarMetaData)mobs.Single().MetaData).monster_id);
                Assert.Equal("無属性のモンスター", list.transform.Find("m_left_title_label").GetComponent<UILabel>().text);

                // back: the element menu, the mob book's menu, closed
                list.OnBackKey();
                Assert.True(FieldWorld.Run(() => select.gameObject.activeInHierarchy && list == null, 5f));
                select.OnBackKey();
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<MobBook.MenuWindow>()) != null, 5f));
                menu.OnBackKey();
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<MobBook.MenuWindow>() == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                UIManager.MainUIVisible = true;
                FieldWorld.Leave();
            }
        }
    }
}
