/*
 * Plays fights through GameRun's scripted taps, presses and waits, and checks their outcome on
 * screen and in the save: taps and critical hits, weak points, boss timeouts and kills, stage
 * changes, hero level-ups, evolution, passive and active skills, revival and the statistics. Each
 * test may write GameSave values in the setup callback of GameRun.InJourney, and HireFirstHero
 * does so to give hero 1 ten levels. The first stage's enemies have 8 HP and the main hero starts
 * with a tap damage of 1, which many expected numbers are traced from. Most tests end by asserting
 * that no exception was logged.
 */
using System;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FightTests
    {
        const string Hp = "MainUIController/hpBar/description";
        const string Gold = "MainUIController/mainCurrency";
        const string StageBar = "MainUIController/stageBar/description";
        const string MainHeroCell = "mainHeroCell(Clone)";
        const string HeroCell = "HeroesTableView/tableViewScript/tableViewCell(Clone)";

        [Fact]
        public void ATapHurtsTheEnemyAndItsKillDropsGoldThatIsCollectedAndTheNextEnemyComes()
        {
            using var run = GameRun.InJourney();
            // A fresh journey's first enemy has 8 HP; one tap of damage 1 leaves 7 and shows a
            // damage text of 1.
            Assert.Equal("8 HP", run.Text(Hp));
            run.Run("tap InputHandler");
            Assert.Equal("7 HP", run.Text(Hp));
            Assert.Contains(run.Texts(), l => l.EndsWith("DamageEffectObject(Clone)/textBox: 1"));

            // After the kill, the next enemy comes at full health and the stage bar counts enemy 2
            // of 10.
            run.Kill();
            Assert.Equal("8 HP", run.Text(Hp));
            Assert.Equal("Stage 1 - 2 / 10", run.Text(StageBar));
            // The wait lets the dropped gold land and be collected, after which the shown gold and
            // the save agree.
            run.Wait(8f);
            Assert.NotEqual("0", run.Text(Gold));
            Assert.Equal(DataCenter.Instance.MainCurrency, GameSave.MainCurrency);
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void ACriticalHitDealsTenTimesTheTapDamage()
        {
            // A relic of critical chance at its top level: about one tap in four is critical.
            using var run = GameRun.InJourney(r => GameSave.SetArtifactLevel(11, 25));
            string tap = run.Text("MainMenuInfoUpdater/tapDamage");
            bool critical = false;
            // Taps until one is critical, at most 60 times; a critical shows ten times the tap
            // damage, and the line below asserts that it kills the 8 HP enemy.
            for (int i = 0; i < 60 && !critical; i++)
            {
                string before = run.Text(Hp);
                run.Run("tap InputHandler");
                critical = run.Texts().Any(l => l.EndsWith("textBox: " + double.Parse(tap) * 10));
                if (critical) Assert.Equal("0 HP", run.Text(Hp));
                // A tap that killed waits an extra 1.5 s for the next enemy before the next try.
                if (before != run.Text(Hp) && run.Text(Hp) == "0 HP") run.Wait(1.5f);
                run.Wait(1f);
            }
            Assert.True(critical);
        }

        [Fact]
        public void AWeakPointComesOnANormalEnemyAndATapOnItDealsFiftyTimesTheDamage()
        {
            using var run = GameRun.InJourney();
            // Waits up to 900 steps of 1/30 s, 30 s in all, for a weak point to come.
            for (int i = 0; i < 900 && !run.Active("WeakPointFocus(Clone)"); i++) run.Wait(1f / 30);
            // So early in the journey a weak point does not move: it stays where it came.
            Vector3 spot = Commands.Find("WeakPointFocus(Clone)").transform.position;
            run.Wait(0.2f);
            Assert.Equal(spot, Commands.Find("WeakPointFocus(Clone)").transform.position);
            // A tap on the weak point kills the 8 HP enemy with a damage text of 52, and the weak
            // point goes away.
            run.Run("tap WeakPointFocus(Clone)");
            Assert.Equal("0 HP", run.Text(Hp));
            Assert.Contains(run.Texts(), l => l.EndsWith("textBox: 52"));
            Assert.False(run.Active("WeakPointFocus(Clone)"));
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void ABossNotKilledInTimeGoesBackAndOneLeftGoesBackToo()
        {
            // The wave is done and the boss waits for the player.
            using var run = GameRun.InJourney(r => GameSave.EnemyIndex = 10);
            Assert.True(run.Active("MainUIController/leaveBattleButton"));
            Assert.Equal("Fight Boss", run.Text("leaveBattleButtonDescription"));

            // Fighting the boss hides the enemy HP bar and starts its timer, showing 28 after the
            // 1.5 s wait.
            run.Run("press MainUIController BossSwitch", "wait 1.5");
            Assert.False(run.Active("MainUIController/hpBar"));
            Assert.Equal("28", run.Text("bossHpBar/timeText"));
            // One tap leaves the boss alive; 27 s later 1 is left, and 1.5 s more runs the time
            // out.
            run.Run("tap InputHandler", "wait 27");
            Assert.Equal("1", run.Text("bossHpBar/timeText"));
            run.Run("wait 1.5");
            Assert.False(run.Active("MainUIController/bossHpBar"));
            // Once the time is out, the game returns to a normal 8 HP enemy, offers Fight Boss
            // again, shows the Boss Too Strong hint and clears IsOnProgress.
            Assert.Equal("8 HP", run.Text(Hp));
            Assert.Equal("Fight Boss", run.Text("leaveBattleButtonDescription"));
            Assert.Equal("Boss Too Strong", run.Text("TutorialHints(Clone)/titleText"));
            Assert.False(GameSave.IsOnProgress);

            // BossSwitch fights the boss again and then leaves it, which marks it paused and keeps
            // the stage bar at 10 of 10.
            run.Run("press MainUIController BossSwitch", "wait 1.5");
            Assert.True(run.Active("MainUIController/bossHpBar"));
            run.Run("press MainUIController BossSwitch", "wait 1.5");
            Assert.False(run.Active("MainUIController/bossHpBar"));
            Assert.True(GameSave.BossPaused);
            Assert.Equal("Stage 1 - 10 / 10", run.Text(StageBar));
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void AKilledBossMovesOnAndTheFifthRoundsBossToTheNextStageAndItsBackground()
        {
            using var run = GameRun.InJourney(r =>
            {
                // TotalRound 4 is stage 5, here at its last enemy, with hero 0 at level 30.
                GameSave.TotalRound = 4;
                GameSave.EnemyIndex = 9;
                GameSave.SetHeroLevel(0, 30);
            });
            Assert.Equal("Stage 5 - 10 / 10", run.Text(StageBar));
            // The first kill ends the wave and brings the boss; the second kills it.
            run.Kill();
            Assert.True(run.Active("MainUIController/bossHpBar"));
            run.Kill();
            // After the move: stage 6's first enemy, the next background, rounds 5 to 7 in the
            // progress strip, and TotalRound at 5.
            run.Wait(2f);
            Assert.Equal("Stage 6 - 1 / 10", run.Text(StageBar));
            Assert.Equal("bg_2", Commands.Find("GameController/background").GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal(new[] { "5", "6", "7" }, Enumerable.Range(0, 3).Select(i => run.Text("StageProgress/roundTexts (" + i + ")")));
            Assert.Equal(5, GameSave.TotalRound);

            // A transition's callback that starts another transition keeps that one's callback (direct: no caller chains two).
            bool fadedOut = false;
            TransitionHandler.Instance.StartStageTransitionFadeIn(false, () => TransitionHandler.Instance.StartStageTransitionFadeOut(true, () => fadedOut = true));
            // The wait lets both transitions play, so the inner callback runs.
            run.Wait(3f);
            Assert.True(fadedOut);
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void TheMainHeroLevelsUpByOneAndByTenForGoldAndHitsHarder()
        {
            using var run = GameRun.InJourney(r => GameSave.MainCurrency = 200);
            // A level costs 3 gold at level 1, 200 - 3 = 197; the second button buys ten more, to
            // level 12, with a damage of 22.
            run.Run("press " + MainHeroCell + " OnFirstClick");
            Assert.Equal("2", run.Text(MainHeroCell + "/level"));
            Assert.Equal("197", run.Text(Gold));
            run.Run("press " + MainHeroCell + " OnSecondClick");
            Assert.Equal("12", run.Text(MainHeroCell + "/level"));
            Assert.Equal("22", run.Text(MainHeroCell + "/description"));
            // A tap of 22 kills the 8 HP enemy at once.
            run.Run("tap InputHandler");
            Assert.Equal("0 HP", run.Text(Hp));
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void AHiredHeroLevelsUpAndKillsEnemiesOverTime()
        {
            using var run = GameRun.InJourney(r => GameSave.MainCurrency = 1000);
            // Hiring hero 1 costs 50 of the 1000 gold, 1000 - 50 = 950, for 15 damage; the second
            // button adds ten levels, to 11.
            run.Run("press " + HeroCell + " OnFirstClick");
            Assert.Equal("1", run.Text(HeroCell + "/level"));
            Assert.Equal("15", run.Text(HeroCell + "/description"));
            Assert.Equal("950", run.Text(Gold));
            run.Run("press " + HeroCell + " OnSecondClick");
            Assert.Equal("11", run.Text(HeroCell + "/level"));
            Assert.Equal(11, GameSave.GetHeroLevel(1));

            // Over 10 s, the heroes' damage reaches at least the fifth enemy.
            run.Wait(10f);
            Assert.True(GameSave.EnemyIndex >= 5);
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void AHeroAtLevelOneThousandWithAllItsSkillsEvolves()
        {
            using var run = GameRun.InJourney(r =>
            {
                // Hero 1 at level 1000 with every passive skill unlocked, and gold enough for
                // anything.
                GameSave.SetHeroLevel(1, 1000);
                for (int i = 0; i < GameSetting.PassiveUnlockLevel.Length; i++) GameSave.UnlockPassiveSkill(1, i);
                GameSave.MainCurrency = 1e40;
            });
            Assert.Equal("Evolve", run.Text(HeroCell + "/buttonDescription"));
            string damage = run.Text(HeroCell + "/description");
            // The first button evolves the hero: the count goes to 1, the level stays at 1000, the
            // damage changes and the button returns to Level Up.
            run.Run("press " + HeroCell + " OnFirstClick");
            Assert.Equal(1, GameSave.GetHeroEvolveCount(1));
            Assert.Equal(1000, GameSave.GetHeroLevel(1));
            Assert.NotEqual(damage, run.Text(HeroCell + "/description"));
            Assert.StartsWith("Level Up", run.Text(HeroCell + "/buttonDescription"));
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void AnEvolvedHeroPastLevelOneThousandBuysTheLevelsItsGoldPaysForAtTheRelicsLowerCost()
        {
            // Hero 1's next level costs 50 * 1.075^1200, halved by the upgrade cost relic at its top level; the gold pays for 6 levels.
            double next = 50 * Math.Pow(1.075, 1200) * 0.5;
            using var run = GameRun.InJourney(r =>
            {
                GameSave.SetHeroLevel(1, 1200);
                GameSave.SetHeroEvolveCount(1, 1);
                for (int i = 0; i < GameSetting.PassiveUnlockLevel.Length; i++) GameSave.UnlockPassiveSkill(1, i);
                GameSave.SetArtifactLevel(5, 25);
                GameSave.MainCurrency = 8 * next;
            });
            // The second button buys as many levels as the gold pays for.
            run.Run("press " + HeroCell + " OnSecondClick");
            Assert.Equal(1206, GameSave.GetHeroLevel(1));
            // k levels cost next × (1.075^k − 1) / 0.075: for k = 6 about 7.24 × next, within 8 ×
            // next, while k = 7 would need about 8.79 × next. The sums are huge, so the tolerance
            // is a millionth of next.
            Assert.Equal(8 * next - next * (Math.Pow(1.075, 6) - 1) / 0.075, DataCenter.Instance.MainCurrency, next * 1e-6);
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void APassiveSkillUnlocksAtItsLevelAndRaisesTheHerosDamage()
        {
            using var run = GameRun.InJourney(r =>
            {
                // Hero 1 at level 10 with 10000 gold, with its first passive skill next to unlock.
                HireFirstHero(r);
                GameSave.MainCurrency = 10000;
            });
            Assert.Equal("Unlock Skill", run.Text(HeroCell + "/buttonDescription"));
            string damage = run.Text(HeroCell + "/description");
            run.Run("press " + HeroCell + " OnFirstClick");
            // Skill 0 is now unlocked; the shown damage is rounded, so the 1.5× check below allows
            // a difference of 1.
            Assert.True(GameSave.VerifyPassiveSkill(1, 0));
            // Skill 0 of this hero: +50% of its own damage.
            Assert.Equal(double.Parse(damage) * 1.5, double.Parse(run.Text(HeroCell + "/description")), 1.0);
            Assert.StartsWith("Level Up", run.Text(HeroCell + "/buttonDescription"));
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void AHerosDetailListsItsPassiveSkillsTheOwnedOneUnlockedAndTheMainHerosItsActiveSkills()
        {
            using var run = GameRun.InJourney(r =>
            {
                HireFirstHero(r);
                GameSave.UnlockPassiveSkill(1, 0);
            });
            // The hero's detail lists eight passive skills: the owned first one shows no lock, and
            // the second shows its lock and unlock level 25.
            run.Run("press " + HeroCell + " ShowHeroDetail", "wait 1");
            var rows = Commands.Find("HeroDetailPopup(Clone)/tableViewScript").GetComponentsInChildren<PassiveSkillDetailCell>();
            Assert.Equal(8, rows.Length);
            Assert.Equal("Hero Damage", run.Text("HeroDetailPopup(Clone)/tableViewScript/tableViewCell(Clone)/skillName"));
            Assert.Equal("This hero's damage +50%", run.Text("HeroDetailPopup(Clone)/tableViewScript/tableViewCell(Clone)/skillDescription"));
            Assert.False(rows[0].transform.Find("lockImage").gameObject.activeSelf);
            Assert.True(rows[1].transform.Find("lockImage").gameObject.activeSelf);
            Assert.Equal("Lv25", rows[1].transform.Find("unlockLevel").GetComponent<TMPro.TextMeshProUGUI>().text);

            // The main hero's detail lists eleven rows, the first, Bounce Slash, unlocking at
            // level 50.
            run.Run("press HeroDetailPopup(Clone) Close", "wait 1", "press " + MainHeroCell + " ShowHeroDetail", "wait 1");
            rows = Commands.Find("MainHeroDetailPopup(Clone)/tableViewScript").GetComponentsInChildren<PassiveSkillDetailCell>();
            Assert.Equal(11, rows.Length);
            Assert.Equal("Bounce Slash", run.Text("MainHeroDetailPopup(Clone)/tableViewScript/tableViewCell(Clone)/skillName"));
            Assert.Equal("50", run.Text("MainHeroDetailPopup(Clone)/tableViewScript/tableViewCell(Clone)/unlockLevel"));
            // A float figure prints as the engine printed it, 7 significant digits (0.4 * 100 is not 39.999996).
            Assert.Equal("Tap damage +40% for 30 seconds.", rows[1].transform.Find("skillDescription").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Empty(run.Exceptions());
        }

        /// <summary>
        /// Used inside setup callbacks: hero 1 hired at level 10 and made the highest hero.
        /// </summary>
        static void HireFirstHero(GameRun run)
        {
            GameSave.SetHeroLevel(1, 10);
            GameSave.HighestHero = 1;
        }

        [Fact]
        public void AHeroWoundedByRetributionRevivesForGems()
        {
            using var run = GameRun.InJourney(r =>
            {
                HireFirstHero(r);
                // Retribution at level 1, and 10 gems for the revive.
                GameSave.SetActiveSkillLevel(ActiveSkillData.Retribution, 1);
                GameSave.PremiumCurrency = 10;
            });
            // Using the skill wounds hero 1, whose DPS is out of the total until it recovers.
            run.Run("press ActionController UseActiveSkill " + ActiveSkillData.Retribution, "wait 3");
            Assert.Equal("Hero 1 is wounded!", run.Text("RevivePopup(Clone)/description"));
            Assert.Equal("Recover", run.Text(HeroCell + "/buttonDescription"));
            Assert.Equal(0, DataCenter.Instance.TotalHeroDPS);

            // The revive costs 3 gems, 10 - 3 = 7, closes the popup and brings the total DPS back
            // to 159.
            run.Run("press RevivePopup(Clone) OnClick", "wait 1");
            Assert.Equal(7, GameSave.PremiumCurrency);
            Assert.StartsWith("Unlock Skill", run.Text(HeroCell + "/buttonDescription"));
            Assert.Equal(159, DataCenter.Instance.TotalHeroDPS);
            Assert.Null(Commands.Find("RevivePopup(Clone)"));
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void ADeadHeroRevivesWhenItsTimerEnds()
        {
            using var run = GameRun.InJourney(r =>
            {
                HireFirstHero(r);
                // Hero 1 is dead for 5 s: its countdown already shows 4 s left, and after 5 s it
                // is back with its DPS.
                GameSave.SetHeroDeadTime(1, 5);
            });
            Assert.Equal("Recover", run.Text(HeroCell + "/buttonDescription"));
            Assert.Equal("Back in <color=#1A89FFFF>00:04</color>", run.Text(HeroCell + "/countDownText"));
            run.Wait(5f);
            Assert.Equal("Unlock Skill", run.Text(HeroCell + "/buttonDescription"));
            Assert.Equal(159, DataCenter.Instance.TotalHeroDPS);
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void NotEnoughGoldRefusesALevelUp()
        {
            // 2 gold is one short of the 3 a level costs, so both buy buttons change nothing.
            using var run = GameRun.InJourney(r => GameSave.MainCurrency = 2);
            run.Run("press " + MainHeroCell + " OnFirstClick", "press " + MainHeroCell + " OnThirdClick");
            Assert.Equal("1", run.Text(MainHeroCell + "/level"));
            Assert.Equal("2", run.Text(Gold));
            Assert.Equal(1, GameSave.GetHeroLevel(0));
        }

        [Fact]
        public void TapsKillsAndABossAreCountedInTheStatisticsAndKeptForTheNextStart()
        {
            using var run = GameRun.InJourney(r =>
            {
                // The last enemy of stage 1 and then the boss are killed: 2 hits, 2 monsters, 1
                // boss and 3 gold.
                GameSave.EnemyIndex = 9;
                GameSave.SetHeroLevel(0, 30);
            });
            run.Kill();
            run.Kill();
            // The coins land and are collected; the figures are saved every 5 s and the settings show what was saved.
            run.Run("wait 12", "press MainUIController ShowSetting", "wait 1");
            Assert.Equal(new[] { "2", "2", "1", "3" }, new[] { "totalHit", "totalMonsterDefeated", "totalBossDefeated", "totalGold" }
                .Select(t => run.Text("SettingPopup(Clone)/" + t)));

            run.RestartInJourney();
            // After a restart, one tap adds to the 2 saved hits, making 3; the wait lets the
            // figure be saved before the settings read it.
            run.Run("tap InputHandler", "wait 5", "press MainUIController ShowSetting", "wait 1");
            Assert.Equal("3", run.Text("SettingPopup(Clone)/totalHit"));
            Assert.Equal("1", run.Text("SettingPopup(Clone)/totalBossDefeated"));
            Assert.Empty(run.Exceptions());
        }
    }
}
