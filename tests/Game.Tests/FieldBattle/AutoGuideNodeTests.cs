using Avabel.AutoGuide;
using Avabel.AutoGuide.ActionNode;
using Torrelix.AutoGuide.ActionNode;
using Xunit;

namespace Game.Tests.FieldBattle
{
    // Auto-play runs node chains read from preset JSON (AutoGuideNodePresets -> ActionNodeConverter).
    [Collection("AutoGuide")]
    public class AutoGuideNodeTests
    {
        const string TwoNodePreset =
            "{\"nodeList\":[" +
            "{\"id\":1,\"nodeType\":\"WaitForSeconds\",\"x\":0,\"y\":0,\"parameters\":{\"Duration\":2.5,\"NextNode\":2}}," +
            "{\"id\":2,\"nodeType\":\"Stop\",\"x\":100,\"y\":0,\"parameters\":{\"errorStringIndex\":\"{P:QuestId}\"}}]," +
            "\"firstNode\":1,\"lastNode\":2}";

        [Fact]
        public void PresetJsonBuildsTheLinkedNodesWithTheirParameters()
        {
            GlobalParameter.Set(ParameterType.QuestId, 2);
            ActionNodeConverter.ActionNodeSet nodeSet;
            ActionNodeConverter.ImportFromJson(TwoNodePreset, out nodeSet);
            IActionNode first, last;
            ActionNodeConverter.GenerateNode(nodeSet, out first, out last);

            var wait = Assert.IsType<WaitForSecondsActionNode>(first);
            Assert.Equal(2.5f, wait.Duration);
            var stop = Assert.IsType<StopActionNode>(last);
            Assert.Same(stop, wait.NextNode);
            Assert.Equal(2, stop.errorStringIndex);
        }

        [Fact]
        public void PresetTextSurvivesTheEncryption()
        {
            string sealedText = ActionNodeConverter.Encrypt(TwoNodePreset);

            Assert.NotEqual(TwoNodePreset, sealedText);
            Assert.Equal(TwoNodePreset, ActionNodeConverter.Decrypt(sealedText));
        }

        [Fact]
        public void ConditionNodeGoesOnToTheBranchItsConditionPicks()
        {
            var low = new WaitForSecondsActionNode() { Duration = 10 };
            var high = new WaitForSecondsActionNode() { Duration = 10 };

            GlobalParameter.Set(ParameterType.PlayerHPRate, 20);
            IActionNode node = new CustomConditionActionNode()
            {
                valueType = ParameterType.PlayerHPRate,
                comparisonType = CustomConditionActionNode.ComparisonType.LessThan,
                comparisonValue = 30,
                TrueNode = low,
                FalseNode = high,
            };
            AutoGuideUtils.StartNode(ref node);
            AutoGuideUtils.UpdateNode(ref node);
            Assert.Same(low, node);

            GlobalParameter.Set(ParameterType.PlayerHPRate, 80);
            node = new CustomConditionActionNode()
            {
                valueType = ParameterType.PlayerHPRate,
                comparisonType = CustomConditionActionNode.ComparisonType.LessThan,
                comparisonValue = 30,
                TrueNode = low,
                FalseNode = high,
            };
            AutoGuideUtils.StartNode(ref node);
            AutoGuideUtils.UpdateNode(ref node);
            Assert.Same(high, node);
        }
    }
}
