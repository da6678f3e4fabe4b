using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // SKILL of the main menu: the skill menu lists the novice's default skills and the skills of its job from the skill
    // tree, the ones the server reports learned (LERNING_SKILL_LOAD) as learned.
    [Collection("Field")]
    public class SkillJobTests
    {
        [Fact]
        public void SkillMenuListsTheJobsSkillsMarkingTheOnesTheServerReportsLearned()
        {
            FieldWorld.Enter();
            TitleCharacterAnswers.SkillMenu();
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.SKILL);
                // the novice's default skills (attack, jump, step ...), then its tree's skills
                int defaults = GlobalResources.instance.skillItemData.FindDefaultSkill().Count;
                SkillItemBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<SkillItemBar>().Where(b => b.gameObject.activeSelf).ToArray()).Length == defaults + 2, 10f));
                bars = bars.Where(b => !b.Element.IsDefaultSKill).OrderBy(b => b.Element.skill_item_no).ToArray();
                Assert.Equal(new[] { "スキル1Lv1", "スキル2Lv1" }, bars.Select(b => Label(b, "m_SkillNameLabel").text));
                // learned: no JEXP to learn it; not learned: the JEXP it costs
                Assert.False(Label(bars[0], "m_LevelUpNeedJexplabel").enabled);
                Assert.True(Label(bars[1], "m_LevelUpNeedJexplabel").enabled);
                Assert.Equal(bars[1].Element.costPoint + "Jexp", Label(bars[1], "m_LevelUpNeedJexplabel").text);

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

        static UILabel Label(Component bar, string name)
        {
            return bar.transform.Find(name).GetComponent<UILabel>();
        }
    }
}
