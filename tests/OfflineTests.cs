using CalviNor;
using Start;
using Xunit;

namespace Game.Tests
{
    public class OfflineTests
    {
        /// <summary>A new start on a save last seen by the time server that long ago (the stand-in answers this machine's clock), with hero 1 dead for deadTime more seconds;
        /// network false: the start has no network.</summary>
        static GameRun AwayFor(int seconds, float deadTime, bool network = true)
        {
            int now = InGameTimer.CurrentSystemTime;
            var run = GameRun.InJourney(r =>
            {
                if (!network) System.Environment.SetEnvironmentVariable(UnityEngine.Application.NetworkVariable, "off");
                GameSave.LastEffectiveServerGameTime = now - seconds;
                GameSave.SetHeroLevel(1, 10);
                GameSave.HighestHero = 1;
                GameSave.SetHeroDeadTime(1, deadTime);
            });
            run.Wait(1.5f);
            return run;
        }

        [Fact]
        public void AnHourAwayRevivesADeadHeroAndItsGoldIsCollectedDoubledAfterAVideo()
        {
            using var run = AwayFor(3600, 1000);
            Assert.Equal(159, DataCenter.Instance.TotalHeroDPS);
            double bonus = GameSave.OfflineBonus;
            Assert.True(bonus > 0);
            Assert.Equal("Offline Gold", run.Text("TutorialHints(Clone)/titleText"));

            run.Run("tap TutorialHints(Clone)/confirmButton", "tap OfflineBonus(Clone)", "wait 1");
            Assert.Equal("Double It", run.Text("OfflinePopup(Clone)/confirmButtonText"));
            Assert.Equal(bonus.ToDecimalDisplay(), run.Text("OfflinePopup(Clone)/goldText"));
            double gold = DataCenter.Instance.MainCurrency;
            run.Run("tap OfflinePopup(Clone)/confirmButton", "wait 5");
            // The hero's kills meanwhile add a little.
            Assert.InRange(DataCenter.Instance.MainCurrency - gold, 2 * bonus, 2.05 * bonus);
            Assert.Equal(0, GameSave.OfflineBonus);
            Assert.Null(Commands.Find("OfflineBonus(Clone)"));
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void UnderFiveMinutesAwayEarnsNoGoldButShortensADeadHerosWait()
        {
            using var run = AwayFor(200, 500);
            Assert.Equal(0, GameSave.OfflineBonus);
            Assert.Null(Commands.Find("OfflineBonus(Clone)"));
            Assert.InRange(DataCenter.Instance.HeroDic[1].DeadTime, 295f, 302f);
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void TheSecondsPlayedBeforeTheTimeServerAnswersAreNotCountedAsAway()
        {
            // Away 200 s, then a minute played without a network; the network comes back and the player leaves and comes back.
            int seen = InGameTimer.CurrentSystemTime - 200;
            using var run = AwayFor(200, 500, false);
            run.Wait(60);
            System.Environment.SetEnvironmentVariable(UnityEngine.Application.NetworkVariable, null);
            run.Pause();
            // The dead hero's wait is down by the time the server saw pass since it last saw the game (the minute played among
            // it), and by the second after its answer; not by the minute played twice.
            float expected = 500 - (InGameTimer.ServerTime - seen) - 1;
            Assert.InRange(DataCenter.Instance.HeroDic[1].DeadTime, expected - 2, expected + 2);
            Assert.Empty(run.Exceptions());
        }
    }
}
