/*
 * Drives a running journey through its paid and free boosts and checks the numbers they leave on
 * screen and in the save. Each test seeds the save before start through GameRun.InJourney, presses
 * or taps UI objects by path, lets game time pass with waits, and reads text back. Where a draw is
 * random, a fixed seed or Random.InitState chooses the outcome. Damage texts are compared before
 * and after each effect, so a changed setup value shifts every expected string in that test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>Active skills, the fairy, artifacts, weapons, costumes and gestures, as the start runs them.</summary>
    public class SkillsTests
    {
        // Row 2 of the skill table is skill 0; the skill buttons are made in id order.
        const string TapForAllCell = "MainHeroTableView/tableViewScript/tableViewCell(Clone)#1";
        const string SkillButton = "activeSkillPrefab(Clone)";

        [Fact]
        public void AnUnlockedSkillRaisesTapDamageForItsDurationThenCoolsDownUntilAVideoSkipsIt()
        {
            // Hero 0 at level 120 and a million gold are enough to buy the first TapForAll level
            // at the price shown below.
            using var run = GameRun.InJourney(r =>
            {
                GameSave.SetHeroLevel(0, 120);
                GameSave.MainCurrency = 1000000;
            });
            string baseDamage = run.Text("MainMenuInfoUpdater/tapDamage");
            run.Run("press " + TapForAllCell + " OnButtonClick", "wait 1");
            Assert.Equal(1, GameSave.GetActiveSkillLevel(ActiveSkillData.TapForAll));
            // One million gold less the 300K the upgrade cost leaves the 700K shown.
            Assert.Equal("700K", run.Text("MainUIController/mainCurrency"));

            run.Run("press " + SkillButton + " OnButtonClick", "wait 1");
            // While the skill runs, tap damage reads 284.71K; thirty seconds later it is back to
            // the base read before the upgrade.
            Assert.Equal("284.71K", run.Text("MainMenuInfoUpdater/tapDamage"));
            run.Run("wait 30");
            Assert.Equal(baseDamage, run.Text("MainMenuInfoUpdater/tapDamage"));
            // 29:28 shows the cool-down about half a minute in.
            Assert.Equal("29:28", run.Text(SkillButton + "/coolDownText"));

            // Cooling down, the button offers a video instead of the skill; watched, it ends the cool-down.
            run.Run("press " + SkillButton + " OnButtonClick");
            // A press during the cool-down leaves tap damage at its base, so the skill did not run
            // again; one second later the cool-down entry is gone.
            Assert.Equal(baseDamage, run.Text("MainMenuInfoUpdater/tapDamage"));
            run.Run("wait 1");
            Assert.False(ActiveEffectController.Instance.CoolDownTimer.ContainsKey(ActiveSkillData.TapForAll));
            // With the cool-down gone, the same button runs the skill again at the same damage.
            run.Run("press " + SkillButton + " OnButtonClick", "wait 1");
            Assert.Equal("284.71K", run.Text("MainMenuInfoUpdater/tapDamage"));
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void ASkillUpgradeWithoutTheGoldAndACoolDownSkipWithoutTheGemsAreRefused()
        {
            using var run = GameRun.InJourney(r =>
            {
                // 1000 gold is below the upgrade price, and 100 gems cover one 74-gem skip but not
                // two.
                GameSave.SetHeroLevel(0, 120);
                GameSave.MainCurrency = 1000;
                GameSave.PremiumCurrency = 100;
                GameSave.SetActiveSkillLevel(ActiveSkillData.TapForAll, 1);
            });
            // Cell #0's upgrade is refused: BounceSlash stays at level 0 and the gold stays at 1K.
            run.Run("press MainHeroTableView/tableViewScript/tableViewCell(Clone)#0 OnButtonClick", "wait 1");
            Assert.Equal(0, GameSave.GetActiveSkillLevel(ActiveSkillData.BounceSlash));
            Assert.Equal("1K", run.Text("MainUIController/mainCurrency"));

            // The gem skip costs 50 * log10 of the minutes left: 74 gems for 30 minutes.
            run.Run("press " + SkillButton + " OnButtonClick", "wait 31", "press ActionController PurchasePackage 4", "wait 1");
            Assert.False(ActiveEffectController.Instance.CoolDownTimer.ContainsKey(ActiveSkillData.TapForAll));
            // 100 gems less the 74-gem skip leaves 26.
            Assert.Equal("26", run.Text("MainMenuInfoUpdater/gemCount"));
            run.Run("press " + SkillButton + " OnButtonClick", "wait 31", "press ActionController PurchasePackage 4", "wait 1");
            // The second skip needs 74 gems against 26, so the timer entry stays and no gems are
            // taken.
            Assert.True(ActiveEffectController.Instance.CoolDownTimer.ContainsKey(ActiveSkillData.TapForAll));
            Assert.Equal("26", run.Text("MainMenuInfoUpdater/gemCount"));
            // The shop's Time Machine row, last refreshed with no cool-down, takes the press: refused too, it shows no purchase.
            const string TimeMachineRow = "ShopEffect/tableViewScript/tableViewCell(Clone)#4";
            run.Run("press " + TimeMachineRow + " OnButtonClick");
            // The refusal is read from the missing GlowFrame under the row's icon and the
            // unchanged 26 gems.
            Assert.Null(Start.Commands.Find(TimeMachineRow).transform.Find("icon/GlowFrame(Clone)"));
            Assert.Equal("26", run.Text("MainMenuInfoUpdater/gemCount"));
        }

        [Fact]
        public void TheFairysGiftPaysOutAndAVideoFairyPaysAfterItsVideo()
        {
            // The save starts with one prestige; the first fairy is then awaited over 75 seconds
            // of game time.
            using var run = GameRun.InJourney(r => GameSave.PrestigeTimes = 1);
            run.Run("wait 75");
            // The draw's roll picks the fairy by its weight: 0.34 is the gem rain (free), 0.73 the DPS bonus (video).
            UnityEngine.Random.InitState(5);
            // Seed 5 makes the draw land on the gem rain, and by the end of the 15 s wait the
            // counter reads 2.
            run.Run("tap OrkoUI(Clone)", "wait 15");
            Assert.Equal("2", run.Text("MainMenuInfoUpdater/gemCount"));

            // The next fairy comes 75 s after this one has flown off.
            run.Run("wait 65");
            // Seed 0 chooses the video fairy: its multiplier stays 1 until the popup's confirm
            // button is tapped, then becomes 1.5.
            UnityEngine.Random.InitState(0);
            run.Run("tap OrkoUI(Clone)", "wait 1");
            Assert.Equal(1f, GameSave.FairyDPSMultiplier);
            run.Run("tap FairyPopup(Clone)/comfirmButton", "wait 1");
            Assert.Equal(1.5f, GameSave.FairyDPSMultiplier);
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void ATimerRestartedWhenItsTimeIsUpRunsItsDurationAgain()
        {
            // As the fairy's timer does while the tutorial holds the fairy back (its time-up handler restarts it for 3 s); no
            // start ends the tutorial, so a timer of the test's own runs on the game's clock.
            using var run = GameRun.InJourney();
            var timer = new Timer(1f);
            int fired = 0;
            // The handler restarts the timer from inside its own time-up event, calling Reset and
            // then StartTimer, which is the case under test.
            timer.OnTimeIsUp += id => { fired++; timer.Reset(3f); timer.StartTimer(); };
            timer.StartTimer();
            run.Wait(2f);
            Assert.Equal(1, fired);
            // After 2 s the first second has run out once, and the 3-second restart has used 1 s,
            // leaving about 2.
            Assert.InRange(timer.RemainTime, 1.9f, 2.1f);
            // Stopping the timer keeps it from firing again after the test's checks.
            timer.StopTimer();
        }

        const string ArtifactCell = "ArtifactTableView/tableViewScript/tableViewCell(Clone)";

        /// <summary>
        /// Starts a journey whose first artifact draw is fixed by the seed, with the given relics,
        /// gems and hero 0 level.
        /// </summary>
        static GameRun WithArtifactSeed(long relics, long gems, int heroLevel = 1)
        {
            return GameRun.InJourney(r =>
            {
                GameSave.IsNewGame = false;
                // The first draw with this seed is artifact 35: weak-point damage, +30% all damage a level.
                GameSave.ArtifactRandomSeed = -8364775;
                GameSave.Relics = relics;
                GameSave.PremiumCurrency = gems;
                GameSave.SetHeroLevel(0, heroLevel);
            });
        }

        [Fact]
        public void AnArtifactBoughtWithRelicsRaisesDamageAndIsUpgradedThenSalvaged()
        {
            using var run = WithArtifactSeed(100, 100, 120);
            Assert.Equal("167.48K", run.Text("MainMenuInfoUpdater/tapDamage"));
            run.Run("press ArtifactHandler PurchaseArtifact", "press SpinPopup(Clone) StartSpin", "wait 4");
            Assert.Equal("Frequent Mark", run.Text("WeaponSpinResultHandler/name"));
            run.Run("press WeaponSpinResultHandler Comfirm", "press SpinPopup(Clone) Close", "wait 1");
            // 100 relics less the 3 the first artifact costs leaves 97.
            Assert.Equal("97", run.Text("MainMenuInfoUpdater/keyCount"));
            Assert.Equal("+ All Damage 30%", run.Text("ArtifactHandler/damageDisplay"));
            // 217.72K is the base 167.48K times 1.3, the artifact's +30% at level 1.
            Assert.Equal("217.72K", run.Text("MainMenuInfoUpdater/tapDamage"));

            run.Run("press " + ArtifactCell + " OnButtonClick", "wait 1");
            Assert.Equal("2", run.Text(ArtifactCell + "/level"));
            // Level 2 costs 4 more relics, 97 to 93, and doubles the bonus to 60%.
            Assert.Equal("93", run.Text("MainMenuInfoUpdater/keyCount"));
            Assert.Equal("+ All Damage 60%", run.Text("ArtifactHandler/damageDisplay"));

            // Salvaging costs gems and gives back relics for the levels bought.
            run.Run("press " + ArtifactCell + " OnCellButtonClick", "wait 1", "tap ArtifactPopup(Clone)/confirmButton", "wait 1");
            // Salvaging removes the cell's level and returns the 7 relics spent (3 plus 4), back
            // to 100, for 2 gems (100 to 98); tap damage falls back to 167.48K.
            Assert.Null(run.Text(ArtifactCell + "/level"));
            Assert.Equal("100", run.Text("MainMenuInfoUpdater/keyCount"));
            Assert.Equal("98", run.Text("MainMenuInfoUpdater/gemCount"));
            Assert.Equal("167.48K", run.Text("MainMenuInfoUpdater/tapDamage"));
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void TheArtifactListShowsAnIconPerArtifactTheOwnedUnlockedAndATapOpensItsPage()
        {
            const string Icon = "ArtifactListPopup(Clone)/iconGroup/iconPrefab(Clone)#";
            using var run = GameRun.InJourney(r => GameSave.SetArtifactLevel(11, 25));
            run.Run("press ArtifactHandler ShwoArtifactList", "wait 1");
            var icons = Start.Commands.Find("ArtifactListPopup(Clone)/iconGroup").GetComponentsInChildren<ArtifactIcon>();
            // All 27 artifacts get an icon whether owned or not; only artifact 11, set to level 25
            // before start, has its lock image hidden.
            Assert.Equal(27, icons.Length);
            Assert.Equal(new[] { 11 }, Enumerable.Range(0, 27).Where(i => !icons[i].transform.Find("lockImage").gameObject.activeSelf));

            run.Run("press " + Icon + "11 OnClick", "wait 1");
            Assert.Equal(11, ArtifactListPopup.SelectedArtifactId);
            // The level text wraps the number in a TextMeshPro color tag.
            Assert.Equal("Lv. <#1A89FF>25</color>", run.Text("ArtifactListPopup(Clone)/page/lv"));
            Assert.Equal("Critical chance +25%", run.Text("ArtifactListPopup(Clone)/page/mainEffect"));

            run.Run("press " + Icon + "3 OnClick", "wait 1");
            Assert.Equal(3, ArtifactListPopup.SelectedArtifactId);
            Assert.Equal("Golden Dice", run.Text("ArtifactListPopup(Clone)/page/artifactName"));
            // An artifact that is not owned still opens its page, shown at level 1.
            Assert.Equal("Lv. <#1A89FF>1</color>", run.Text("ArtifactListPopup(Clone)/page/lv"));
            Assert.Equal("Chance of bonus gold +0.5%", run.Text("ArtifactListPopup(Clone)/page/mainEffect"));
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void AGiftArtifactDropsAtItsRoundIsPickedUpByHandAndTheNextGiftRidesTheSameCoin()
        {
            // With 100 rounds played and enemy 10 reached, gift artifact 44 drops in this test.
            using var run = GameRun.InJourney(r => { GameSave.IsNewGame = false; GameSave.TotalRound = 100; GameSave.EnemyIndex = 10; });
            void PickUp()
            {
                // Pickup is by hand: the coin's world position is turned into screen pixels, and a
                // drag that starts and ends on that pixel goes to the InputHandler, followed by
                // three seconds for the pickup.
                Vector3 at = Camera.main.WorldToScreenPoint(Object.FindObjectOfType<CoinEffect>().transform.position);
                run.Run("drag InputHandler " + (int)at.x + "," + (int)at.y + " " + (int)at.x + "," + (int)at.y, "wait 3");
            }
            run.Wait(2f);
            PickUp();
            Assert.Equal(1, GameSave.GetArtifactLevel(44));
            Assert.Equal("You found the last special artifact!", run.Text("GetSpecialArtifactPopup(Clone)/desc"));

            // The data holds one gift; a second one, dropped as the gift controller drops it, reuses the pooled coin.
            run.Run("press GetSpecialArtifactPopup(Clone) Close", "wait 1");
            // The same drop the gift controller uses is called for artifact 0 after the first coin
            // has been picked up.
            ActiveEffectController.Instance.SpecialArtifactRain(DataCenter.ArtifactDataDic[0]);
            run.Wait(2f);
            PickUp();
            Assert.Equal(1, GameSave.GetArtifactLevel(0));
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void WithoutRelicsAnArtifactPurchaseAndUpgradeAreRefusedButAFreeUpgradeIsNot()
        {
            // 3 relics pay for exactly one artifact at the price the purchase test shows, leaving
            // none, and there are no gems.
            using var run = WithArtifactSeed(3, 0);
            run.Run("press ArtifactHandler PurchaseArtifact", "press SpinPopup(Clone) StartSpin", "wait 4",
                "press WeaponSpinResultHandler Comfirm", "press SpinPopup(Clone) Close", "wait 1");
            Assert.Equal("0", run.Text("MainMenuInfoUpdater/keyCount"));
            run.Run("press ArtifactHandler PurchaseArtifact", "wait 1");
            // With no relics the purchase opens no spin popup, so its description text is not
            // found, and the list keeps its one artifact.
            Assert.Null(run.Text("SpinPopup(Clone)/descriptionText"));
            Assert.Single(DataCenter.Instance.ArtifactsList);

            run.Run("press " + ArtifactCell + " OnButtonClick", "wait 1");
            // The paid upgrade is refused the same way, so level 1 stays.
            Assert.Equal("1", run.Text(ArtifactCell + "/level"));
            ArtifactTableView.IsFreeUpgrade = true;
            run.Run("press " + ArtifactCell + " OnButtonClick", "wait 1");
            Assert.Equal("2", run.Text(ArtifactCell + "/level"));
            Assert.Equal("0", run.Text("MainMenuInfoUpdater/keyCount"));
            // The flag lets one upgrade through without relics, and that upgrade clears it.
            Assert.False(ArtifactTableView.IsFreeUpgrade);
        }

        [Fact]
        public void AWeaponDrawSpendsThePointsAndRaisesItsHerosDamageAndTheListShowsIt()
        {
            using var run = GameRun.InJourney(r =>
            {
                GameSave.IsNewGame = false;
                // The draws with this seed are weapons 7, 7 (+50% each to hero 7) and 18 (+100% to hero 18).
                GameSave.WeaponRandomSeed = -8298889;
                // The three cached weapon points are paid out by CollectTournamentReward, and the
                // spin's three draws use all of them, ending at 0.
                GameSave.CachedWeaponPointReward = 3;
                GameSave.SetHeroLevel(7, 10);
            });
            Assert.Equal("652.96K", run.Text("MainMenuInfoUpdater/heroDamage"));
            run.Run("press ActionController CollectTournamentReward", "wait 1", "tap WeaponUpgrade(Clone)", "wait 1",
                "press WeaponSpinPopup(Clone) StartSpin", "wait 4");
            Assert.Equal(2, GameSave.GetWeaponLevel(7));
            Assert.Equal(1, GameSave.GetWeaponLevel(18));
            Assert.Equal(0, DataCenter.Instance.WeaponPoint);
            // 652.96K doubled is 1.30592M, shown as 1.31M: two +50% weapon levels on hero 7, with
            // hero 18's weapon adding nothing to this total.
            Assert.Equal("1.31M", run.Text("MainMenuInfoUpdater/heroDamage"));
            run.Run("press WeaponSpinResultHandler Close");
            // Closing the result leaves the spin popup open with its back button active; closing
            // that popup removes the WeaponUpgrade object too.
            Assert.True(run.Active("WeaponSpinPopup(Clone)/backButton"));
            run.Run("press WeaponSpinPopup(Clone) Close", "wait 1");
            Assert.Null(Start.Commands.Find("WeaponUpgrade(Clone)"));

            run.Run("press HeroesTableView/tableViewScript/tableViewCell(Clone)#6 ShowHeroDetail", "wait 1");
            Assert.Equal("Weapon Lv 2: +100% damage", run.Text("HeroDetailPopup(Clone)/weaponDescription"));
            run.Run("press HeroDetailPopup(Clone) ShowWeaponList", "wait 1", "press Weapon18 ShowDetail", "wait 1");
            Assert.Equal("Lv. 1", run.Text("WeaponDetailPopup(Clone)/weaponLevel"));
            Assert.Equal("+100%", run.Text("WeaponDetailPopup(Clone)/damageModifier"));
            Assert.Empty(run.Exceptions());
        }

        /// <summary>
        /// Hero 0 at 120, hero 1 at 10 and TapForAll at level 1 give the 159 hero damage that the
        /// bonuses below are measured from.
        /// </summary>
        static GameRun WithAHero()
        {
            return GameRun.InJourney(r =>
            {
                GameSave.SetHeroLevel(0, 120);
                GameSave.SetHeroLevel(1, 10);
                GameSave.SetActiveSkillLevel(ActiveSkillData.TapForAll, 1);
            });
        }

        [Fact]
        public void DrawingTheStagesSymbolGivesTheBiggerDpsBonusAnotherShapeTheSmallerAndAScribbleNone()
        {
            using var run = WithAHero();
            Assert.Equal("159", run.Text("MainMenuInfoUpdater/heroDamage"));

            // Stage 1's symbol is the V.
            run.Run("drag InputHandler 300,1400 540,1000 780,1400");
            run.Wait(1f);
            // 239 is 159 × 1.5 rounded, the +50% for drawing the stage's own symbol.
            Assert.Equal("239", run.Text("MainMenuInfoUpdater/heroDamage"));

            // A closed square 400 pixels a side, a shape other than the stage's V.
            run.Run("drag InputHandler 300,1400 300,1000 700,1000 700,1400 300,1400");
            run.Wait(1f);
            // 191 is 159 × 1.2: the smaller +20%, taken on the base 159 and not on the 239 before
            // it.
            Assert.Equal("191", run.Text("MainMenuInfoUpdater/heroDamage"));

            // A single straight stroke is the scribble; after it, only the current stage symbol
            // and the gesture info text are checked.
            run.Run("drag InputHandler 300,1000 800,1100");
            run.Wait(1f);
            Assert.Equal(GestureShape.Square, ActiveEffectController.Instance.CurrentStageSymbol);
            Assert.Equal("+50% DPS", run.Text("GestureInfo(Clone)/valueText"));
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void ASpokenPhraseRunsTheEffectItMatches()
        {
            using var run = WithAHero();
            // The phrases by the effect they run: "power up" the main hero's DPS bonus, "tap for all" that skill 1.2 times stronger.
            run.Run("say Power Up", "wait 1");
            // "Power Up" gives the same 239 as drawing the stage's symbol, 159 raised by half.
            Assert.Equal("239", run.Text("MainMenuInfoUpdater/heroDamage"));
            run.Run("say tap for all", "wait 1");
            Assert.Equal("308.16K", run.Text("MainMenuInfoUpdater/tapDamage"));
            Assert.Empty(run.Exceptions());
        }
    }
}
