/*
 * Plays the economy of the running game through GameRun's scripted taps, presses and waits: daily
 * rewards, gem and real-money shop items, time-limited offers, starter tasks, achievements, remote
 * credits, costumes and statistics. Each test starts a journey, optionally writing GameSave values
 * in a setup callback first, then asserts on the on-screen texts, the save's fields and the run's
 * log. A real-money purchase grants nothing until Store.ApprovePayment has approved its product.
 * RestartInJourney checks that saved state survives a fresh start, and many tests end by asserting
 * that no exception was logged.
 */
using System;
using System.Linq;
using Billing;
using CalviNor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class EconomyTests
    {
        /// <summary>
        /// Seconds in a day; the save's time fields are moved back by it to make days pass.
        /// </summary>
        const int Day = 86400;
        /// <summary>
        /// Path prefix of the shop table's cells; a "#n" suffix picks row n.
        /// </summary>
        const string Shop = "ShopEffect/tableViewScript/";

        /// <summary>Taps down the stage's last enemy, then its boss: the next stage.</summary>
        static void KillTheLastEnemyAndTheBoss(GameRun run)
        {
            // Callers first set EnemyIndex to 9, so the first kill ends the stage's wave and
            // brings the boss, and the second kills the boss, which moves the save one stage on.
            run.Kill(2f);
            run.Kill(2f);
        }

        [Fact]
        public void TheDailyRewardIsClaimedOnceADayAndAMissedDayRestartsTheStreak()
        {
            using var run = GameRun.InJourney();
            // The first claim gives 5 gems and moves the streak index from 0 to 1; the long wait
            // lets the gem count show them.
            run.Run("tap DailyRewardButton(Clone)", "wait 1", "press DailyRewardPopup(Clone) ClaimDailyReward", "wait 12");
            Assert.Equal("5", run.Text("MainMenuInfoUpdater/gemCount"));
            Assert.Equal(1, GameSave.DailyRewardIndex);

            // A second claim on the same day, after a pause, grants nothing: the gems stay at 5
            // and the index at 1.
            run.Pause();
            run.Run("press DailyRewardPopup(Clone) ClaimDailyReward", "wait 1");
            Assert.Equal(5, GameSave.PremiumCurrency);
            Assert.Equal(1, GameSave.DailyRewardIndex);

            // The save's last claim, as a day later.
            GameSave.LastDailyRewardCollectTime -= Day;
            run.Pause();
            run.Run("press DailyRewardPopup(Clone) ClaimDailyReward");
            // The icon's transition, which ended after the first claim, plays again.
            Assert.True(Start.Commands.Find("todayRewardIconTransition/transitionAnimator").GetComponent<Animator>().enabled);
            run.Run("wait 1");
            // A day after the first claim, the claim moves the streak to index 2, and the popup
            // then names the next reward of 10 gems.
            Assert.Equal(2, GameSave.DailyRewardIndex);
            Assert.Equal("Today's reward: 10 gems", run.Text("DailyRewardPopup(Clone)/todayRewardDesc"));

            // Two days and a second back leaves more than a day unclaimed, so the pause alone
            // resets the streak to 0, with no claim pressed.
            GameSave.LastDailyRewardCollectTime -= 2 * Day + 1;
            run.Pause();
            Assert.Equal(0, GameSave.DailyRewardIndex);
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void AGemPowerUpIsPaidInGemsAndRefusedWithoutEnoughAndAVideoItemPaysAfterTheAd()
        {
            using var run = GameRun.InJourney(r => GameSave.PremiumCurrency = 60);
            // Row 0 costs 50 of the 60 gems, leaving 10, records one coin rain, and its gold lands
            // during the wait.
            run.Run("press " + Shop + "tableViewCell(Clone)#0 OnButtonClick", "wait 12");
            Assert.Equal(10, GameSave.PremiumCurrency);
            Assert.Equal(1, GameSave.GetPurchaseRecord(ShopItemData.CoinRain));
            Assert.True(GameSave.MainCurrency > 0);

            // Row 2 costs more than the 10 gems left: nothing is spent or recorded, and the gem
            // shop popup opens instead, its first pack at US$0.99.
            run.Run("press " + Shop + "tableViewCell(Clone)#2 OnButtonClick", "wait 1");
            Assert.Equal(10, GameSave.PremiumCurrency);
            Assert.Equal(0, GameSave.GetPurchaseRecord(ShopItemData.AutoTap));
            Assert.Equal("US$0.99", run.Text("GemShopPopup(Clone)/StorePopupCell(Clone)/price"));

            // Row 10 is a video item: once the ad's wait is over, the gem count goes from 10 to
            // 13.
            run.Run("press " + Shop + "tableViewCell(Clone)#10 OnButtonClick", "wait 12");
            Assert.Equal("13", run.Text("MainMenuInfoUpdater/gemCount"));
        }

        [Fact]
        public void ARealMoneyPackGoesToTheStoreAndGrantsNothingUnpaid()
        {
            using var run = GameRun.InJourney();
            // The first IAP cell is Gold Up; unpaid, it writes no record and the gold multiplier
            // stays at 1.
            run.Run("press " + Shop + "shopIAPCell(Clone)#0 OnButtonClick", "wait 1");
            Assert.Equal(0, GameSave.GetPurchaseRecord(ShopItemData.GoldUp));
            Assert.Equal(1f, GameSave.StoreGoldPermanentMultiplier);

            // Having no gems opens the gem shop; its first pack, unpaid, adds no gems and counts
            // no purchase success.
            run.Run("press " + Shop + "tableViewCell(Clone)#0 OnButtonClick", "press StorePopupCell(Clone)#0 OnClick", "wait 1");
            Assert.Equal("0", run.Text("MainMenuInfoUpdater/gemCount"));
            Assert.Equal(0, GameSave.IAPPurchaseSuccess);

            // Once gem_pack_1 is approved, the same press grants 100 gems and one recorded
            // success.
            Store.ApprovePayment("gem_pack_1");
            run.Run("press StorePopupCell(Clone)#0 OnClick", "wait 1");
            Assert.Equal("100", run.Text("MainMenuInfoUpdater/gemCount"));
            Assert.Equal(1, GameSave.IAPPurchaseSuccess);

            // Paid, Gold Up doubles every gold of the stage, the boss's and the chests' too.
            Assert.Equal("Gold rains down: 66.5", run.Text(Shop + "tableViewCell(Clone)/description"));
            // With gold_up approved, the permanent gold multiplier becomes 2 and the coin rain's
            // figure doubles, from 66.5 to 133.
            Store.ApprovePayment("gold_up");
            run.Run("press " + Shop + "shopIAPCell(Clone)#0 OnButtonClick", "wait 1");
            Assert.Equal(2f, GameSave.StoreGoldPermanentMultiplier);
            Assert.Equal("Gold rains down: 133", run.Text(Shop + "tableViewCell(Clone)/description"));

            // A shop of the IAP list (no scene of the start holds one, so its table's call is made here): row 0 is the first
            // gem pack, a real-money item, in the IAP cell.
            var shop = Start.Commands.Find("ShopEffect").GetComponent<ShopTableView>();
            // The shop's type field is private, so reflection sets it to ShopType.IAP before the
            // table is asked for row 0.
            typeof(ShopTableView).GetField("type", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(shop, ShopType.IAP);
            Assert.IsType<ShopNonConsumableCell>(shop.GetCellForRowInTableView(shop.TableViewScript, 0));
        }

        [Fact]
        public void RestoringPurchasesWithNothingBoughtSaysSo()
        {
            using var run = GameRun.InJourney();
            // With no purchase on record, the restore ends in the simple popup's message.
            run.Run("press MainUIController ShowSetting", "wait 1", "press SettingPopup(Clone) RestorePurchase", "wait 1");
            Assert.Equal("There is nothing to restore.", run.Text("SimplePopup(Clone)/descriptionText"));
        }

        [Fact]
        public void TheSubDollarOfferIsShownAtStageElevenForSeventyTwoHoursAndItsPurchaseGoesToTheStore()
        {
            using var run = GameRun.InJourney(r =>
            {
                // Stage 11 as the highest reached, the stage that brings the offer.
                GameSave.HighestRound = 11;
                // Format "g" keeps minutes but drops seconds, so the Easter end reads as a little
                // under two days away and its timer starts at 1d 23:, while the offer's 72 hours
                // show as 2d 23:.
                GameSave.EasterEventEndDate = DateTime.Now.AddDays(2).ToString("g");
            });
            Assert.StartsWith("2d 23:", run.Text("SubdollarButton(Clone)/timerText/text"));
            Assert.StartsWith("1d 23:", run.Text("BundleButton/timerText/text"));

            // Tapping the offer's button opens its popup with the same price and timer.
            run.Run("tap SubdollarButton(Clone)", "wait 1");
            Assert.Equal("US$0.99", run.Text("TripleDpsPopup(Clone)/price"));
            Assert.StartsWith("2d 23:", run.Text("TripleDpsPopup(Clone)/timerText/text"));

            // GoToStore leads to the store's Bundle22 entry at the same price.
            run.Run("press TripleDpsPopup(Clone) GoToStore", "wait 1");
            Assert.Equal("US$0.99", run.Text("Bundle22(Clone)/price"));
            // Unpaid, the press closes the offer popup but leaves the entry's button at Buy and
            // the DPS multiplier at 1.
            run.Run("press Bundle22(Clone) OnButtonClick", "wait 1");
            Assert.Null(run.Text("TripleDpsPopup(Clone)/price"));
            Assert.Equal("Buy", run.Text("Bundle22(Clone)/buttonText"));
            Assert.Equal(1f, GameSave.StoreDPSPermanentMultiplierSubdollar);

            // Once exclusive_pack is approved, the entry turns to Purchased, the multiplier
            // becomes 2 and an analytics transaction is logged in US dollars.
            Store.ApprovePayment("exclusive_pack");
            run.Run("press Bundle22(Clone) OnButtonClick", "wait 1");
            Assert.Equal("Purchased", run.Text("Bundle22(Clone)/buttonText"));
            Assert.Equal(2f, GameSave.StoreDPSPermanentMultiplierSubdollar);
            Assert.Contains("[Analytics] Transaction exclusive_pack 0.99 USD", run.Log.ToString());
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void AnExpiredSubDollarOfferIsGoneAndStaysGone()
        {
            using var run = GameRun.InJourney(r =>
            {
                GameSave.HighestRound = 11;
                // The offer ended an hour before the start.
                GameSave.SubdollarEndDate = DateTime.Now.AddHours(-1).ToString("g");
            });
            // A few seconds in, neither the button nor the store entry is there, and the save
            // marks the offer as shown; after a restart both stay gone.
            run.Wait(5f);
            Assert.Null(run.Text("SubdollarButton(Clone)/timerText/text"));
            Assert.Null(run.Text("Bundle22(Clone)/price"));
            Assert.True(GameSave.HaveShownSubdollar2);

            run.RestartInJourney();
            Assert.Null(run.Text("SubdollarButton(Clone)/timerText/text"));
            Assert.Null(run.Text("Bundle22(Clone)/price"));
            Assert.Empty(run.Exceptions());
        }
        [Fact]
        public void AStarterTaskFollowsTheGameMovesOnWhenDoneAndIsResumedAfterARestart()
        {
            // An earlier run in this process may have left a task popup open: its static flag stays set.
            using var run = GameRun.InJourney(r => { TaskPopup.IsShowing = false; GameSave.MainCurrency = 1e6; });
            // Path of the heroes table's rows; "#0" and "#1" below pick the first two.
            const string Heroes = "HeroesTableView/tableViewScript/tableViewCell(Clone)";
            // The preview bar shows the first step's goal of 100 before any gold is gained.
            Assert.Equal("<sprite=0>\n0/100", run.Text("TaskHandler/previewBar/textProgress"));

            // After a gold gain, the popup shows the gold held in the first step, 1e6 + 1 =
            // 1000001, already past 100, while the second step, ten main hero levels, is still at
            // 0.
            ActionController.Instance.GainMainCurrency(1);
            run.Wait(1f);
            Assert.Equal("1000001/100", run.Text("TaskPopup(Clone)/stepProgressBar (0)/textProgress"));
            Assert.Equal("0/10", run.Text("TaskPopup(Clone)/stepProgressBar (1)/textProgress"));
            run.Run("press TaskPopup(Clone) Next", "wait 1");
            Assert.Equal("First Steps", run.Text("TaskPopup(Clone)/taskName"));

            run.Run("press TaskPopup(Clone) Close", "wait 1");
            // Ten main hero levels complete the second step; Next then moves to Build a Team,
            // whose first step counts from 0 toward 1000.
            ActionController.Instance.UpgradeMainHero(10);
            run.Wait(1f);
            Assert.Equal("10/10", run.Text("TaskPopup(Clone)/stepProgressBar (1)/textProgress"));
            run.Run("press TaskPopup(Clone) Next", "wait 1");
            Assert.Equal("Build a Team", run.Text("TaskPopup(Clone)/taskName"));
            Assert.Equal("0/1000", run.Text("TaskPopup(Clone)/stepProgressBar (0)/textProgress"));

            // Its two steps done, the task bar pressed again shows it with no callback: its reward button throws nothing.
            ActionController.Instance.GainMainCurrency(1);
            // Closing the popup and hiring the first two heroes fills the second step, 2 of 2.
            run.Run("wait 1", "press TaskPopup(Clone) Close", "wait 1", "press " + Heroes + "#0 OnFirstClick", "press " + Heroes + "#1 OnFirstClick", "wait 1");
            Assert.Equal("2/2", run.Text("TaskPopup(Clone)/stepProgressBar (1)/textProgress"));
            // ShowProgress opens the popup with no callback, and Next must still throw nothing
            // there.
            run.Run("press TaskHandler ShowProgress", "press TaskPopup(Clone) Next", "wait 1");

            // After a restart the preview bar shows the second task's target of 1000, so the task
            // carries on instead of starting over from the first.
            run.RestartInJourney();
            Assert.Equal("<sprite=0>\n0/1000", run.Text("TaskHandler/previewBar/textProgress"));
            Assert.Empty(run.Exceptions());
        }
        [Fact]
        public void TheStatisticsCountHeroLevelsAndTheHighestStageWhoseEleventhBringsTheOffer()
        {
            using var run = GameRun.InJourney(r =>
            {
                // Stage 10 at its last enemy (TotalRound 9), hero 0 at level 100, a million gold,
                // and TaskTutorial at the total task count.
                GameSave.TotalRound = 9;
                GameSave.EnemyIndex = 9;
                GameSave.SetHeroLevel(0, 100);
                GameSave.MainCurrency = 1e6;
                GameSave.TaskTutorial = TaskHandler.TotalTask;
            });
            // Hero 1 is bought up in two steps, 1 and then 9 levels, which the settings show as a
            // total hero level of 10.
            ActionController.Instance.UpgradeHero(1, 1);
            ActionController.Instance.UpgradeHero(1, 9);
            // The boss kill makes 11 the highest stage, which shows the sub-dollar offer with its
            // 72-hour timer.
            KillTheLastEnemyAndTheBoss(run);
            Assert.StartsWith("2d 23:", run.Text("SubdollarButton(Clone)/timerText/text"));

            // The wait lets the statistics be saved before the settings popup reads them.
            run.Wait(5f);
            run.Run("press MainUIController ShowSetting", "wait 1");
            Assert.Equal("10", run.Text("SettingPopup(Clone)/totalHeroLevel"));
            Assert.Equal("11", run.Text("SettingPopup(Clone)/highestLevel"));
            Assert.NotEqual("00:00:00", run.Text("SettingPopup(Clone)/timePlayed"));
        }

        [Fact]
        public void AnAchievementRewardIsCollectedOncePerLevelReached()
        {
            // The prefs JSON puts achievement 3 at level 2; achievement 4 has no level.
            using var run = GameRun.InJourney(r => UnityEngine.PlayerPrefs.SetString("AchievementLevel", "{\"3\": 2}"));
            // Achievement 4 pays nothing, and achievement 3 pays each of its two levels once, so
            // its third press adds nothing and the count stops at 6.
            run.Run("press ActionController CollectAchievementReward 4", "press ActionController CollectAchievementReward 3",
                "press ActionController CollectAchievementReward 3", "press ActionController CollectAchievementReward 3", "wait 1");
            Assert.Equal("6", run.Text("MainMenuInfoUpdater/gemCount"));
            Assert.Equal(2, GameSave.GetAchievementRewardLevel(3));
            Assert.Equal(0, GameSave.GetAchievementRewardLevel(4));
        }
        [Fact]
        public void TheWinterfestPrePopupCountsDownToTheStartAndTwoHundredStagesADayUnlockACalendarPageUntilTheNextDay()
        {
            using var run = GameRun.InJourney(r =>
            {
                // The event starts in three days, shown as 2d 23:; 199 stages are passed today,
                // and the run is at the last enemy of stage 4.
                GameSave.WinterfestCalendarStartDate = DateTime.Now.AddDays(3).ToString("g");
                GameSave.LastEffectiveServerGameTime = InGameTimer.CurrentSystemTime;
                GameSave.StagesPassedToday = 199;
                GameSave.TotalRound = 3;
                GameSave.EnemyIndex = 9;
                GameSave.SetHeroLevel(0, 100);
            });
            run.Run("press MainUIController ShowCalendarPopupPreEvent", "wait 1");
            Assert.StartsWith("2d 23:", run.Text("CalendarPopupPreEvent(Clone)/timerText/text"));
            Assert.Equal(0, GameSave.CalendarPageBUnlockStatus);

            // The boss kill is the day's 200th stage, which unlocks page B (status 2) but not page
            // C.
            KillTheLastEnemyAndTheBoss(run);
            Assert.Equal(200, GameSave.StagesPassedToday);
            Assert.Equal(2, GameSave.CalendarPageBUnlockStatus);
            Assert.Equal(0, GameSave.CalendarPageCUnlockStatus);

            // With the last server time a day back, the pause resets the day's stage count and
            // page B's status.
            GameSave.LastEffectiveServerGameTime = InGameTimer.CurrentSystemTime - Day;
            run.Pause();
            Assert.Equal(0, GameSave.StagesPassedToday);
            Assert.Equal(0, GameSave.CalendarPageBUnlockStatus);
            Assert.Empty(run.Exceptions());
        }
        [Fact]
        public void RemoteCreditsAreGrantedEachByItsTypeOnceWithAPopup()
        {
            // The JSON uses single quotes; each entry is granted by its ProductType: gems, keys,
            // weapon points, and gold counted in seconds.
            using var run = GameRun.InJourney(r => GameSave.CachedRemoteCredits = "[" +
                "{'ProductType':'Gems','Message':'Sorry','Quantity':50,'Source':'support'}," +
                "{'ProductType':'DEBUG_KEY','Message':'','Quantity':7,'Source':'support'}," +
                "{'ProductType':'DEBUG_WP','Message':'','Quantity':3,'Source':'support'}," +
                "{'ProductType':'DEBUG_GOLD_SECOND','Message':'','Quantity':2,'Source':'support'}]");
            run.Wait(5f);
            Assert.Equal("50", run.Text("MainMenuInfoUpdater/gemCount"));
            Assert.Equal("7", run.Text("MainMenuInfoUpdater/keyCount"));
            // Once granted, the cache is emptied and the popup shows the gem entry's quantity and
            // message.
            Assert.Equal(3, DataCenter.Instance.WeaponPoint);
            Assert.Equal(string.Empty, GameSave.CachedRemoteCredits);
            Assert.Equal("Reward 50 from Gems\nSorry", run.Text("SimplePopup(Clone)/descriptionText"));
            // The gold credit's 170 is checked in the save reached by toggling the journey; the
            // second toggle switches back.
            GameSave.ToggleJourney();
            Assert.Equal(170, GameSave.MainCurrency, 6);
            GameSave.ToggleJourney();

            // A second wait grants nothing more, as the cache is empty.
            run.Wait(5f);
            Assert.Equal("50", run.Text("MainMenuInfoUpdater/gemCount"));
            Assert.Empty(run.Exceptions());
        }
        [Fact]
        public void TheMenuTabsAndTheShopSwitcherShowTheirPanelAndTheBarsFollowTheGame()
        {
            using var run = GameRun.InJourney(r => GameSave.TaskTutorial = TaskHandler.TotalTask);
            // At the start, the first menu panel is showing.
            Assert.True(run.Active("MenuController/menuAnimations (0)"));
            // The switcher's menu-change event, which a scene wires in the inspector (direct: no scene here wires it).
            int switchedTo = -1;
            ((MenuCallback)typeof(MenuSwitcher).GetField("callback", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(Start.Commands.Find("menuSwitcher").GetComponent<MenuSwitcher>())).AddListener(i => switchedTo = i);
            // Switching to menu 1 calls the listener with 1 and moves both the panels and the
            // switcher's transitions from 0 to 1.
            run.Run("press MenuController SwitchMenu 1", "press menuSwitcher Switch 1", "wait 1");
            Assert.Equal(1, switchedTo);
            Assert.False(run.Active("MenuController/menuAnimations (0)"));
            Assert.True(run.Active("MenuController/menuAnimations (1)"));
            Assert.True(run.Active("menuSwitcher/transitions (1)"));
            Assert.False(run.Active("menuSwitcher/transitions (0)"));

            // On menu 1 the top bars show 500 gold and 5 gems, while the menu's currency text
            // stays at 0.
            ActionController.Instance.GainMainCurrency(500);
            ActionController.Instance.GainPremiumCurrency(5);
            run.Wait(1f);
            Assert.Equal("500", run.Text("MainUIController/mainCurrency"));
            Assert.Equal("5", run.Text("MainMenuInfoUpdater/gemCount"));
            Assert.Equal("0", run.Text("MenuInfoUpdater/currencyInfoText"));

            // On the active skill menu the base menu shows, and its currency text follows the
            // gold; a main hero level then spends gold and raises the tap damage to 2.
            run.Run("press MenuController SwitchActiveSkillMenu", "wait 1");
            Assert.False(run.Active("MenuController/menuAnimations (1)"));
            Assert.True(run.Active("MenuInfoUpdater/baseMenu"));
            Assert.Equal("500", run.Text("MenuInfoUpdater/currencyInfoText"));
            ActionController.Instance.UpgradeMainHero(1);
            run.Wait(1f);
            Assert.Equal("Tap Damage 2", run.Text("MenuInfoUpdater/battleInfoText"));
            Assert.Equal("2", run.Text("MainMenuInfoUpdater/tapDamage"));
            Assert.NotEqual("500", run.Text("MenuInfoUpdater/currencyInfoText"));
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void ACostumeRowPreviewsItsCostumeUnlocksItForItsPriceOnlyWhenMetAndTheChosenOneIsPutOnWhenThePopupCloses()
        {
            using var run = GameRun.InJourney(r =>
            {
                // Hero 0 at level 120 with 400 gems.
                GameSave.SetHeroLevel(0, 120);
                GameSave.PremiumCurrency = 400;
            });
            const string Row = "CustomizationPopup(Clone)/tableViewScript/tableViewCell(Clone)#";
            run.Run("press MainHeroTableView/tableViewScript/customizationCell(Clone) OnClick", "wait 1");

            // The gun (row 7, 300 gems): previewed while locked, chosen once unlocked; the winter weapon (row 13, 500) refused,
            // and its preview leaves the saved effect alone.
            run.Run("press " + Row + "7 OnClick");
            // Previewing the locked row 7 leaves the saved weapon empty.
            Assert.Equal("", GameSave.GetSelectedCustomization("weapon"));
            // Row 7 is unlocked for 300 gems, leaving 100, and then chosen; row 13's 500 is
            // refused and it stays locked.
            run.Run("press " + Row + "7 Unlock", "press " + Row + "7 OnClick", "press " + Row + "13 Unlock", "press " + Row + "13 OnClick", "wait 1");
            Assert.Equal("", GameSave.GetSelectedCustomization("effect"));
            Assert.Equal("100", run.Text("MainMenuInfoUpdater/gemCount"));
            Assert.False(DataCenter.Instance.HemanCustomization[13]);
            Assert.Equal("gun_1_weapon", GameSave.GetSelectedCustomization("weapon"));
            // The chosen weapon's long-distance mode is not put on while the popup stays open.
            Assert.False(DataCenter.Instance.Heman.MainHeroAnimation.IsLongDistanceMode);

            // Closing the popup puts the gun on: long-distance mode and a tap damage of 200.97K,
            // both kept after a restart.
            run.Run("press CustomizationPopup(Clone) Close", "wait 1");
            Assert.True(DataCenter.Instance.Heman.MainHeroAnimation.IsLongDistanceMode);
            Assert.Equal("200.97K", run.Text("MainMenuInfoUpdater/tapDamage"));

            run.RestartInJourney();
            Assert.Equal("200.97K", run.Text("MainMenuInfoUpdater/tapDamage"));
            Assert.True(DataCenter.Instance.Heman.MainHeroAnimation.IsLongDistanceMode);
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void AnAchievementReachesALevelWhenItsCountMeetsATargetAndPaysItsGemsOncePerLevel()
        {
            const string Row = "AchievementPopup(Clone)/tableViewScript/tableViewCell(Clone)#";
            // 99 monsters killed, one short of the first target of 100.
            using var run = GameRun.InJourney(r => GameSave.KilledMonster = 99);
            // bar finds a row's progress bar; stars lists the names of its five star sprites,
            // where icon_star_2 marks a level reached.
            Func<int, Transform> bar = row => Start.Commands.Find(Row + row).transform.Find("progressBar");
            Func<int, string[]> stars = row => Enumerable.Range(0, 5)
                .Select(i => bar(row).Find("starProgress (" + i + ")").GetComponent<Image>().sprite.name).ToArray();
            run.Run("press MainUIController ShowAchievement", "wait 1");
            // Eleven rows show a progress text, and none of them has reached a level yet.
            Assert.Equal(11, run.Texts().Count(t => t.Contains("/progressBar/progress: ")));
            Assert.All(Enumerable.Range(0, 11), row => Assert.DoesNotContain("icon_star_2", stars(row)));
            Assert.Equal("Monsters defeated: 100", bar(4).Find("progress").GetComponent<Text>().text);
            // Collecting below the target pays nothing.
            run.Run("press " + Row + "4 OnCollectButtonClick", "press AchievementPopup(Clone) Close", "wait 1");
            Assert.Equal(0, DataCenter.Instance.PremiumCurrency);

            // The hundredth kill reaches level 1: one star lit and the next target, 1K, shown.
            run.Kill();
            run.Run("press MainUIController ShowAchievement", "wait 1");
            Assert.Equal(new[] { "icon_star_2", "icon_star_1", "icon_star_1", "icon_star_1", "icon_star_1" }, stars(4));
            Assert.Equal("Monsters defeated: 1K", bar(4).Find("progress").GetComponent<Text>().text);
            // Two collects pay the first reward only once.
            run.Run("press " + Row + "4 OnCollectButtonClick", "press " + Row + "4 OnCollectButtonClick", "wait 1");
            Assert.Equal(GameSetting.AchievementRewardList[0], DataCenter.Instance.PremiumCurrency);

            // The level and the paid reward level survive a restart, so a further collect still
            // pays nothing.
            run.RestartInJourney();
            Assert.Equal(1, GameSave.GetAchievementLevel(4));
            Assert.Equal(1, GameSave.GetAchievementRewardLevel(4));
            run.Run("press MainUIController ShowAchievement", "wait 1", "press " + Row + "4 OnCollectButtonClick", "wait 1");
            Assert.Equal(GameSetting.AchievementRewardList[0], DataCenter.Instance.PremiumCurrency);
            Assert.Empty(run.Exceptions());
        }
    }
}
