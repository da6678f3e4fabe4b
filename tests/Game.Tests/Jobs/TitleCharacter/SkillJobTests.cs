using System.Linq;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // SKILL of the main menu: the menu lists the character's default skills (a novice has no skill tree of its own) and,
    // after the first job change, the skills of its job's tree (SkillTreeNodes) with the job exp each costs to learn, as
    // none is learnt yet (LERNING_SKILL_LOAD_KBN), greyed while the job exp held is short; the close button gives the field back.
    [Collection("Field")]
    public class SkillJobTests
    {
        [Fact]
        public void SkillMenuListsTheDefaultSkillsAndTheSwordsmansTree()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            try
            {
                int[] defaults = GlobalResources.instance.skillItemData.FindDefaultSkill().Select(s => s.skill_item_no).OrderBy(n => n).ToArray();
                Assert.Equal(defaults, OpenMenu(defaults.Length).Select(b => b.Element.skill_item_no).OrderBy(n => n));
                CloseMenu();

                alice.Job = 2;                         // a swordsman (a job a new character has not reached)
                int[] tree = GlobalResources.instance.skillTreeNodeList.Where(n => n.jobNo == 2).Select(n => n.skillItem.skill_item_no).ToArray();
                Assert.Equal(new[] { 201, 211 }, tree);
                SkillItemBar[] bars = OpenMenu(tree.Length);
                Assert.Equal(tree, bars.Select(b => b.Element.skill_item_no).OrderBy(n => n));
                SkillItemBar slash = bars.Single(b => b.Element.skill_item_no == 201);
                // the new swordsman holds no job exp: name and cost grey
                Assert.Equal("[808080]スラッシュ", slash.transform.Find("m_SkillNameLabel").GetComponent<UILabel>().text);
                Assert.Equal("[808080]" + slash.Element.costPoint + "Jexp", slash.transform.Find("m_LevelUpNeedJexplabel").GetComponent<UILabel>().text);
                CloseMenu();
            }
            finally
            {
                alice.Job = 1;
                SkillMenuWindow menu = Object.FindObjectOfType<SkillMenuWindow>();
                if (menu != null) Player.Click(menu.transform.Find("CloseButton").gameObject);
                FieldWorld.Leave();
            }
        }

        // the skill menu from the main menu, once it shows its bars
        static SkillItemBar[] OpenMenu(int count)
        {
            FieldWorld.Open(MainMenuExec.UIManagerKind.SKILL);
            SkillItemBar[] bars = null;
            Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<SkillItemBar>().Where(b => b.gameObject.activeSelf).ToArray()).Length == count, 10f));
            return bars;
        }

        static void CloseMenu()
        {
            Player.Click(Object.FindObjectOfType<SkillMenuWindow>().transform.Find("CloseButton").gameObject);
            Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<SkillMenuWindow>() == null && GameSystem.inst.nowWindowManager == null && UIManager.MainUIVisible, 5f));
        }
    }
}
