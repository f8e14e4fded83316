using System;
using CalviNor;
using Xunit;

namespace Game.Tests
{
    public class EconomyTests
    {
        const int Day = 86400;

        [Fact]
        public void TheDailyRewardIsClaimedOnceADayAndAMissedDayRestartsTheStreak()
        {
            using var run = GameRun.InJourney();
            int now = InGameTimer.CurrentSystemTime;
            run.Run("press DailyRewardHandler OnServerTimeUpdated " + now, "tap DailyRewardButton(Clone)", "wait 1",
                "press DailyRewardPopup(Clone) ClaimDailyReward", "wait 12");
            Assert.Equal("5", run.Text("MainMenuInfoUpdater/gemCount"));
            Assert.Equal(1, GameSave.DailyRewardIndex);

            run.Run("press DailyRewardHandler OnServerTimeUpdated " + (now + 3600), "press DailyRewardPopup(Clone) ClaimDailyReward", "wait 1");
            Assert.Equal(5, GameSave.PremiumCurrency);
            Assert.Equal(1, GameSave.DailyRewardIndex);

            GameSave.LastDailyRewardCollectTime -= Day;
            run.Run("press DailyRewardHandler OnServerTimeUpdated " + now, "press DailyRewardPopup(Clone) ClaimDailyReward", "wait 1");
            Assert.Equal(2, GameSave.DailyRewardIndex);
            Assert.Equal("txt_daily_reward_desc_2", run.Text("DailyRewardPopup(Clone)/todayRewardDesc"));

            GameSave.LastDailyRewardCollectTime -= 2 * Day + 1;
            run.Run("press DailyRewardHandler OnServerTimeUpdated " + now, "wait 1");
            Assert.Equal(0, GameSave.DailyRewardIndex);
            Assert.Empty(run.Exceptions());
        }
    }
}
