using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class MainHudJobTests
    {
        [Fact]
        public void StatusOpensFromTheMainMenuShowingTheCharacter()
        {
            FieldWorld.Enter();
        }
    }
}
