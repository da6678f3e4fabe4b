using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests.TitleCharacter
{
    // A skill boost runs for its remaining time, then cools down, then can be used again
    // (SkillBoost.SkillBoostInfo, fed by SkillBoostInfoResponsePacket and updated every frame).
    [Collection("Engine")]
    public class SkillBoostStateTests
    {
        [Fact]
        public void BoostTurnsToCoolTimeThenToNone()
        {
            Player.Reset();
            var info = new SkillBoost.SkillBoostInfo();
            info.SetSkillBoostInfo(new SkillBoostInfoResponsePacket {
                SkillBoostState = SKILLBOOST_STATE.VALID,
                EnableTime = 10, CoolTime = 10,
                RemainingEnableTime = 2, RemainingCoolTime = 3,
                SkillNoList = new List<int>(),
            });
            Assert.True(info.isSkillBoost);

            Player.RunUntil(() => { info.update(); return !info.isSkillBoost; }, 10f);
            Assert.True(info.isCoolTime);
            Assert.InRange(Time.time, 1.9f, 2.2f);

            Player.RunUntil(() => { info.update(); return !info.isCoolTime; }, 10f);
            Assert.True(info.isNone);
            Assert.InRange(Time.time, 4.9f, 5.2f);
            Player.Reset();
        }
    }
}
