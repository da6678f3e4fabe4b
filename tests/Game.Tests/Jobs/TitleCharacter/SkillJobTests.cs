using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // SKILL of the main menu: the novice's skill menu lists its default skills (attack, jump, step ...); the novice has
    // no skill tree of its own (SkillTreeNodes holds the trees of the jobs after it).
    [Collection("Field")]
    public class SkillJobTests
    {
        [Fact]
        public void SkillMenuListsTheNovicesDefaultSkills()
        {
            FieldWorld.Enter();
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.SKILL);
                int[] defaults = GlobalResources.instance.skillItemData.FindDefaultSkill().Select(s => s.skill_item_no).OrderBy(n => n).ToArray();
                SkillItemBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<SkillItemBar>().Where(b => b.gameObject.activeSelf).ToArray()).Length == defaults.Length, 10f));
                Assert.Equal(defaults, bars.Select(b => b.Element.skill_item_no).OrderBy(n => n));

                Player.Click(Object.FindObjectOfType<SkillMenuWindow>().transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<SkillMenuWindow>() == null && GameSystem.inst.nowWindowManager == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                SkillMenuWindow menu = Object.FindObjectOfType<SkillMenuWindow>();
                if (menu != null) Player.Click(menu.transform.Find("CloseButton").gameObject);
                FieldWorld.Leave();
            }
        }
    }
}
