/*
 * Runs the game's social and online features against local services and checks what the player
 * sees and what the save keeps. Facebook sign-in, posts and invites go through the local graph and
 * leave traces in the run's log. Friend codes, tournaments and nicknames go through PlayFabManager
 * and the local Fuel server, whose events a test can end on demand. Toy scans go through the
 * scanner controller after a math gate. Network loss is made by setting the application's network
 * variable to off, and several tests restart the game to see what a new start restores.
 */
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using PelreRa.Sdk;
using Xunit;

namespace Game.Tests
{
    /// <summary>Facebook, friend codes, tournaments, toy scans and game services, as the start runs them.</summary>
    public class SocialTests
    {
        /// <summary>
        /// Pressing the first event tab opens the tournament start popup before joining and the
        /// info popup after; the object's name holds a space, so it is quoted.
        /// </summary>
        const string Tab = "press \"eventTabs (0)\" PressButton";

        [Fact]
        public void FacebookSignInLoadsTheFriendsScoresOnTheNextStart()
        {
            // Starts the game with friend Ann, id 111 and score 42, in the local graph, and waits
            // for the journey scene before pressing anything.
            using var run = new GameRun(r => LocalGraph.AddFriend("111", "Ann", 42));
            run.WaitForScene(GameSave.CurrentJourneySceneName);
            run.Run("press SocialMenu OnLoginButtonClick", "wait 1");
            Assert.True(FB.IsLoggedIn);
            // Signing in leaves the friend list unloaded in this run; it is filled on the next
            // start.
            Assert.Null(SocialMenu.Instance.PlayerList);

            run.RestartInJourney();
            Player friend = Assert.Single(SocialMenu.Instance.PlayerList);
            Assert.Equal(("Ann", 42), (friend.Name, friend.Score));
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void AFacebookPostWithoutThePublishPermissionAsksForItAndOfflineOnesAreRefused()
        {
            using var run = GameRun.InJourney();
            run.Run("press SocialMenu OnLoginButtonClick", "press SocialMenu PublishScore 12");
            // PublishScore does not ask for the permission: the token still lacks publish_actions,
            // and the log holds the Graph error text.
            Assert.DoesNotContain("publish_actions", AccessToken.CurrentAccessToken.Permissions);
            Assert.Contains("Requires extended permission: publish_actions", run.Log.ToString());

            SocialWrapper.Instance.PrepareScreenShotForSharing("Stage 1", "txt_shared");
            run.Run("wait 0.1", "press SocialWrapper OnClickFacebookShare", "wait 1");
            // Sharing the prepared screenshot is what asks for publish_actions; the permission is
            // granted and the popup reads "Shared!".
            Assert.Contains("publish_actions", AccessToken.CurrentAccessToken.Permissions);
            Assert.Equal("Shared!", run.Text("SimplePopup(Clone)/descriptionText"));
            run.Run("press SocialMenu InviteFriends");
            // The invite dialog's result is read from the log, where it is written as JSON.
            Assert.Contains("FB Invite: {\"didComplete\":true}", run.Log.ToString());

            System.Environment.SetEnvironmentVariable(UnityEngine.Application.NetworkVariable, "off");
            // The confirm tap closes the "Shared!" popup first, so the text read next belongs to
            // the offline refusal.
            run.Run("tap SimplePopup(Clone)/confirmButton", "wait 1", "press SocialMenu PublishScreenshot", "wait 1");
            Assert.Equal("No internet connection. Please try again later.", run.Text("SimplePopup(Clone)/descriptionText"));
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void TwoFriendsAddedByTheirCodesUnlockTheFriendOutfit()
        {
            using var run = GameRun.InJourney();
            run.Run("wait 10", "press MainUIController ShowSocialPopup", "wait 1");
            string ownCode = run.Text("FriendCodePopup(Clone)/friendCode");
            Assert.Matches("^[0-9A-F]{16}$", ownCode);

            // The first code is written in lowercase and the second differs from it in its last
            // character; both count, reaching 2 of 2.
            run.Run("press FriendCodePopup(Clone) AddFriend 0123456789abcdef", "press FriendCodePopup(Clone) AddFriend 0123456789ABCDEE", "wait 2");
            Assert.Equal("2/2", run.Text("mainRewardCell(Clone)/progressNum"));
            run.Run("press mainRewardCell(Clone) collectRewards");
            Assert.True(DataCenter.Instance.HemanCustomization[79]);
            // Collecting unlocks outfit 79 and moves the counter on to the next goal, 2 of 3.
            Assert.Equal("2/3", run.Text("mainRewardCell(Clone)/progressNum"));

            run.RestartInJourney();
            run.Run("wait 10", "press MainUIController ShowSocialPopup", "wait 1");
            // After a restart, the own code and both friends are loaded again.
            Assert.Equal(ownCode, run.Text("FriendCodePopup(Clone)/friendCode"));
            Assert.Equal(2, PlayFabManager.Instance.FriendGameData.Count);
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void AFriendRewardIsNotGivenBeforeTwoFriends()
        {
            using var run = GameRun.InJourney();
            run.Run("wait 10", "press MainUIController ShowSocialPopup", "wait 1");
            string ownCode = run.Text("FriendCodePopup(Clone)/friendCode");
            // Three adds are tried: the player's own code, a string that is not a code, and one
            // valid code. Only the last counts, so the counter stays at 1 of 2 and collecting
            // gives nothing.
            run.Run("press FriendCodePopup(Clone) AddFriend " + ownCode, "press FriendCodePopup(Clone) AddFriend not-a-code",
                    "press FriendCodePopup(Clone) AddFriend 0123456789ABCDEF", "wait 2", "press mainRewardCell(Clone) collectRewards");
            Assert.Equal(1, GameSave.CollectedFriendNumber);
            Assert.Equal("1/2", run.Text("mainRewardCell(Clone)/progressNum"));
            Assert.False(GameSave.FriendMainRewardUnlocked);
            Assert.False(DataCenter.Instance.HemanCustomization[79]);
        }

        [Fact]
        public void AJoinedTournamentEndsAndItsPrizesAreCollected()
        {
            // The 7 rounds set here become the player's points on the board once joined.
            using var run = GameRun.InJourney(r => GameSave.TotalRound = 7);
            run.Run(Tab, "wait 1", "press TournamentStartPopup(Clone) Join", "wait 1", Tab, "wait 1");
            Assert.Equal("#1", run.Text("TournamentInfoPopup(Clone)/leaderList/leader1/leaderPosition"));
            Assert.Equal("7", run.Text("TournamentInfoPopup(Clone)/leaderList/leader1/leaderPoints"));
            Assert.Equal(GameModeType.Tournament, ActionController.GameMode);

            // Ends the local event local-1 at once instead of at its end time; two seconds later
            // the collect popup is open.
            FuelLocalServer.EndEvent("local-1");
            run.Run("wait 2");
            Assert.Equal("You finished in place 1", run.Text("TournamentCollectRewardPopup(Clone)/positionText"));
            run.Run("press TournamentCollectRewardPopup(Clone) CollectRewardsButton", "wait 6");
            // Place 1's prize here is 100 gems, and after collecting, the game mode returns to
            // Normal.
            Assert.Equal(100, GameSave.PremiumCurrency);
            Assert.Equal(GameModeType.Normal, ActionController.GameMode);
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void CollectingATournamentWhoseCascadeIsAlreadyRewardedClosesTheLoadingPopup()
        {
            // Before start, PlayerPrefs marks this cascade as already rewarded, as a JSON object
            // keyed by its id.
            using var run = GameRun.InJourney(r => UnityEngine.PlayerPrefs.SetString("CascadeRewarded", "{\"" + FuelLocalServer.CascadeId + "\": true}"));
            run.Run(Tab, "wait 1", "press TournamentStartPopup(Clone) Join", "wait 1", Tab, "wait 1");
            FuelLocalServer.EndEvent("local-1");
            run.Run("wait 2");
            Assert.Equal("You finished in place 1", run.Text("TournamentCollectRewardPopup(Clone)/positionText"));
            run.Run("press TournamentCollectRewardPopup(Clone) CollectRewardsButton", "wait 12");
            // Twelve seconds after the collect, the simple popup must no longer read "Loading...".
            Assert.NotEqual("Loading...", run.Text("SimplePopup(Clone)/descriptionText"));
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void ATournamentsBoardNameAndPrizesAreThoseOfItsEntryInFuelJson()
        {
            using var run = GameRun.InJourney(r =>
            {
                // The run folder is created before fuel.json is written into it.
                Directory.CreateDirectory(r.Folder);
                // One event, local-1, open from now for a day, with the board named "Most stages"
                // and 3 keys for ranks 1 to 5.
                File.WriteAllText(Path.Combine(r.Folder, "fuel.json"), "{\"Events\": [{\"Id\": \"local-1\", \"Number\": 1, \"Start\": \"" +
                    DateTime.UtcNow.ToString("o") + "\", \"End\": \"" + DateTime.UtcNow.AddDays(1).ToString("o") + "\", \"Board\": \"Most stages\"," +
                    " \"Prizes\": [{\"First\": 1, \"Last\": 5, \"Goods\": [\"key:3\"]}]}]}");
            });
            run.Run(Tab, "wait 1", "press TournamentStartPopup(Clone) Join", "wait 1", Tab, "wait 1");
            Assert.Equal("Most stages", run.Text("TournamentInfoPopup(Clone)/tournamentDescription"));
            Assert.Equal("Rank 1-5", run.Text("TournamentInfoPopup(Clone)/currentReward/rankText"));

            FuelLocalServer.EndEvent("local-1");
            run.Run("wait 2", "press TournamentCollectRewardPopup(Clone) CollectRewardsButton", "wait 6");
            // Place 1 falls within ranks 1-5, so the 3 keys are paid and the key count reads 3.
            Assert.Equal("3", run.Text("MainMenuInfoUpdater/keyCount"));
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void AnEmptyNicknameIsRefusedAndAnotherIsTaken()
        {
            using var run = GameRun.InJourney();
            // The input field's text is set to empty directly, then OK is tapped.
            run.Run(Tab, "wait 1", "press TournamentStartPopup(Clone) ChangeName", "wait 1",
                    "press userNameInputField set_text \"\"", "tap okButton", "wait 1");
            Assert.Equal("That name is not accepted.", run.Text("SimplePopup(Clone)/descriptionText"));
            // The refused name leaves the stored user name empty.
            Assert.Equal("", FuelPoweredDataManager.Instance.UserName);

            run.Run("tap SimplePopup(Clone)/confirmButton", "wait 1", "press userNameInputField set_text Bob", "tap okButton", "wait 1");
            Assert.Equal("Bob", FuelPoweredDataManager.Instance.UserName);
            // After an accepted name, the start popup is still open.
            Assert.NotNull(Start.Commands.Find("TournamentStartPopup(Clone)"));
        }

        [Fact]
        public void LosingTheTournamentServiceOffersToOptOut()
        {
            using var run = GameRun.InJourney();
            run.Run(Tab, "wait 1", "press TournamentStartPopup(Clone) Join", "wait 1");
            // Going offline and then forcing an event update brings up the no-internet popup.
            System.Environment.SetEnvironmentVariable(UnityEngine.Application.NetworkVariable, "off");
            FuelPoweredDataManager.Instance.UpdatedEvents();
            run.Run("wait 1");
            Assert.Equal("Go online to join the tournament.", run.Text("TournamentNoInternetPopup(Clone)/description"));

            run.Run("press TournamentNoInternetPopup(Clone) OptOut", "wait 1", "press TournamentOptOutConfirmPopup(Clone) OptOut", "wait 1");
            // The opt-out is stored per cascade id; afterwards the tab still opens the start
            // popup.
            Assert.True(GameSave.GetOptOut(FuelLocalServer.CascadeId));
            run.Run("press TournamentOptOutDonePopup(Clone) Close", "wait 1", Tab, "wait 1");
            Assert.NotNull(Start.Commands.Find("TournamentStartPopup(Clone)"));
            Assert.Empty(run.Exceptions());
        }

        /// <summary>The scanner opened behind the math gate, the toy held to it, and its bonus taken.</summary>
        static void ScanToy(GameRun run, string code)
        {
            run.Run("press PelreRaController OpenPelreRaScanning", "wait 1");
            run.PassMathGate();
            run.Run("scan " + code, "wait 1", "press PelreRaController ExecuteEffect", "wait 1");
        }

        [Fact]
        public void WithoutANetworkTheToyScannerShowsItsNotice()
        {
            using var run = GameRun.InJourney(r => System.Environment.SetEnvironmentVariable(UnityEngine.Application.NetworkVariable, "off"));
            run.Run("press PelreRaController OpenPelreRaScanning", "wait 1");
            // Offline, the scanner popup shows pages (2) and no scan is started.
            Assert.True(Start.Commands.Find("PelreRaPopup(Clone)/pages (2)").activeSelf);
            Assert.False(PCOSdkManager.Instance.IsScanning);
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void AToyScanGivesItsHeroTheBonusOnceADay()
        {
            using var run = GameRun.InJourney();
            string tapDamage = run.Text("MainMenuInfoUpdater/tapDamage");
            ScanToy(run, "1");
            // Toy 1 gives hero 0 a 0.5 damage modifier, and tap damage changes with it.
            Assert.Equal(0.5f, GameSave.GetPelreRaDamageModifier(0));
            Assert.NotEqual(tapDamage, run.Text("MainMenuInfoUpdater/tapDamage"));

            ScanToy(run, "1");
            // A second scan of the same toy on the same day ends on pages (2); the toy count stays
            // 1 and hero 0's reward is unavailable.
            Assert.True(Start.Commands.Find("PelreRaPopup(Clone)/pages (2)").activeSelf);
            Assert.Equal(1, GameSave.PelreRaToysCount);
            Assert.False(SceneInstance<PelreRaCallbackHandler>.Instance.GetRewardAvalibility(0));

            // The flag is set before the restart, and the reward is read only once the journey
            // scene is back.
            GameSave.ResetPelreRaReward = true;
            run.Restart();
            run.WaitForScene(GameSave.CurrentJourneySceneName);
            Assert.True(SceneInstance<PelreRaCallbackHandler>.Instance.GetRewardAvalibility(0));
            Assert.Empty(run.Exceptions());
        }

        /// <summary>The ad campaign listener's callbacks, as Java would call them by name; nothing in the game subscribes to them.</summary>
        [Fact]
        public void AdCampaignCallbacksWithNoHandlerDoNotThrow()
        {
            // Each callback gets 0 as its second argument, with an empty campaign list and then an
            // id; the test passes if neither call throws.
            PCOAdCampaignManager.Instance.onCampaignFetched("{\"campaigns\": []}", 0);
            PCOAdCampaignManager.Instance.onCampaignLeavingApplication("1", 0);
        }

        [Fact]
        public void GameServicesOpenTheLeaderboardsAndAchievements()
        {
            using var run = GameRun.InJourney();
            run.Run("press MainUIController ShowGameServices", "wait 1", "press GameServicesPopup(Clone) OnLeaderboardsButtonPressed",
                    "press GameServicesPopup(Clone) OnAchievementsButtonPressed");
            // Both buttons are checked through the lines the Social layer writes to the log.
            Assert.Contains("[Social] ShowLeaderboardUI", run.Log.ToString());
            Assert.Contains("[Social] ShowAchievementsUI", run.Log.ToString());
            Assert.Empty(run.Exceptions());
        }
    }
}
