/*
 * Xunit tests that start the game through GameRun on a fresh save and check the start, the age
 * gate, prestige, the two journeys, the settings, the news and the sounds. A test can seed
 * GameSave in the beforeStart callback, which runs before Program.Boot, so the first boot already
 * sees that save. It then advances frames or seconds, types commands such as press, tap and wait,
 * and asserts on the scene sequence, the shown texts, the GameSave values, the audio sources and
 * the logged exceptions. Tests that change the thread culture or Localization.language restore
 * them in finally, because that state outlives the run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CalviNor;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start, the age gate, prestige, the second journey, the settings, the news and the sounds, as the start runs them.</summary>
    public class FlowTests
    {
        /// <summary>The scenes the game passes through until it reaches the given one.</summary>
        static List<string> ScenesUntil(string scene)
        {
            // The list starts with the current scene, so it holds the starting scene even when no
            // frame has to run.
            var scenes = new List<string> { Engine.ActiveSceneName };
            // The loop stops after 900 frames, so a scene that is never reached does not hang the
            // test; the returned list then fails the caller's Assert.Equal.
            for (int i = 0; i < 900 && Engine.ActiveSceneName != scene; i++)
            {
                Engine.Frame();
                // A scene is added only when the active name changes, so a scene that lasts many
                // frames appears once.
                if (scenes.Last() != Engine.ActiveSceneName) scenes.Add(Engine.ActiveSceneName);
            }
            return scenes;
        }

        /// <summary>
        /// The path is resolved the same way as the tests' tap and show paths.
        /// </summary>
        static T Find<T>(string path) where T : Component { return Commands.Find(path).GetComponent<T>(); }

        [Fact]
        public void ANewGameGoesThroughTheOpeningIntoTheJourneyAndTheNextStartStraightThere()
        {
            using (var run = new GameRun())
            {
                // A new save passes through the opening; reaching the journey clears IsNewGame.
                Assert.Equal(new[] { "boot", "opening", "GameScene" }, ScenesUntil("GameScene"));
                Assert.False(GameSave.IsNewGame);

                run.Restart();
                // The restart reuses the same save, and because it is no longer new, boot goes
                // straight to the journey with no opening.
                Assert.Equal(new[] { "boot", "GameScene" }, ScenesUntil("GameScene"));
                Assert.Empty(run.Exceptions());
            }
        }

        [Fact]
        public void AnUnfinishedPrestigeResumesInThePrestigeSceneAndEndsInTheJourneyWithItsRelics()
        {
            // The seeded save looks like a prestige left unfinished, with 5 relics still pending.
            using (var run = new GameRun(r => { GameSave.IsNewGame = false; GameSave.IsTimeTravelling = true; GameSave.CachedRelics = 5; }))
            {
                run.WaitForScene("PrestigeScene");
                run.WaitForScene("GameScene");
                // The journey runs for 15 seconds before the relic count is read.
                run.Wait(15);
                Assert.Equal("5", run.Text("MainMenuInfoUpdater/keyCount"));
                Assert.False(GameSave.IsTimeTravelling);
            }
        }

        [Fact]
        public void InACoppaCountryTheBirthdayIsAskedBeforeTheGame()
        {
            // On a device that writes the day first; the birthday is on the 20th, a day that is no month.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            // This sets the 20th of the current month, twenty years back; for example, on the 7th,
            // AddDays(13) gives the 20th, and on the 25th, AddDays(-5) also gives the 20th.
            DateTime birthday = DateTime.Today.AddDays(20 - DateTime.Today.Day).AddYears(-20);
            try
            {
                // The country variable makes the location lookup report the US for this run.
                using (var run = new GameRun(r => Environment.SetEnvironmentVariable(GeoIp.GeoIpLookup.CountryVariable, "US")))
                {
                    run.Wait(3);
                    // After three seconds the game is still in boot, so the age gate holds the
                    // start.
                    Assert.Equal("boot", Engine.ActiveSceneName);
                    run.Run("press BirthdayPopup(Clone) SelectDate", "press datePicker AddDays " + (20 - DateTime.Today.Day),
                        "press datePicker AddYears -20", "press datePicker Done");
                    // The popup shows the day first, while the save stores the month first in the
                    // invariant culture no matter which culture the device uses.
                    Assert.Equal(birthday.ToString("dd-MM-yyyy"), run.Text("BirthdayPopup(Clone)/selectedDateText"));
                    run.Run("press BirthdayPopup(Clone) EnterGame");
                    run.WaitForScene("GameScene");
                    Assert.Equal(birthday.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture), GameSave.PlayerBirthday);
                    Assert.True(PluginWrapper.Instance.IsValidAge);

                    // The next start reads the saved birthday and enters the game without asking again.
                    run.Restart();
                    run.WaitForScene("GameScene");
                    Assert.Empty(run.Exceptions());
                }
            }
            finally
            {
                // CurrentCulture is the thread's culture, so it is restored even when an assertion
                // fails, keeping later tests on this thread unaffected.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AnInvalidSavedBirthdayShowsThePickerAgain()
        {
            using (var run = new GameRun(r =>
            {
                GameSave.GeoIpLocationCountryCode = "US";
                // The save marks the birthday as valid, but the stored string does not parse as a
                // date.
                GameSave.IsValidBirthday = true;
                GameSave.PlayerBirthday = "not a date";
            }))
            {
                run.Wait(5);
                Assert.Equal("boot", Engine.ActiveSceneName);
                // The game stays in boot and opens the birthday picker again instead of trusting
                // the flag.
                Assert.NotNull(Commands.Find("BirthdayPopup(Clone)"));
            }
        }

        [Fact]
        public void APrestigeGrantsItsRelicsAndResetsTheProgress()
        {
            // The relic of gold after a prestige at level 1 gives the gold of round 1; Gold Up doubles it.
            using (var run = GameRun.InJourney(r =>
            {
                GameSave.SetHeroLevel(0, 400);
                GameSave.TotalRound = 40;
                GameSave.SetArtifactLevel(6, 1);
                GameSave.StoreGoldPermanentMultiplier = 2;
            }))
            {
                // The time-travel skill opens the prestige popup, and the wait lets it appear
                // before its texts are read.
                run.Run("press ActiveSkillButtonManager TimeTravelSkill", "wait 1");
                Assert.Equal("<sprite=2> 14", run.Text("PrestigePopup(Clone)/dataTexts (4)"));
                run.Run("press PrestigePopup(Clone) Comfirm");
                run.WaitForScene("PrestigeScene");
                run.WaitForScene("GameScene");
                run.Wait(15);

                // The relic count shown in the popup is the count the journey shows after the
                // prestige.
                Assert.Equal("14", run.Text("MainMenuInfoUpdater/keyCount"));
                Assert.Equal(1, GameSave.PrestigeTimes);
                // The prestige resets the hero from level 400 back to level 1 and the stage back
                // to 1.
                Assert.Equal(1, GameSave.GetHeroLevel(0));
                Assert.Equal("Stage 1 - 1 / 10", run.Text("stageBar/description"));
                Assert.Contains(run.Texts(), l => l.EndsWith("tableViewCell(Clone)/description: Watch a video for 26.6 gold"));
                Assert.Equal("26.6", run.Text("MainUIController/mainCurrency"));
                Assert.Empty(run.Exceptions());
            }
        }

        [Fact]
        public void APrestigeWithNoBonusIsRefused()
        {
            // With the relic multiplier at zero, the prestige has no bonus to grant.
            using (var run = GameRun.InJourney(r => { GameSave.SetHeroLevel(0, 400); GameSave.StoreRelicsPermanentMultiplier = 0; }))
            {
                run.Run("press ActiveSkillButtonManager TimeTravelSkill", "wait 1", "press PrestigePopup(Clone) Comfirm", "wait 2");
                // The confirm press starts no prestige: the game stays in the scene, time travel
                // is not set, and the prestige count stays 0.
                Assert.Equal("GameScene", Engine.ActiveSceneName);
                Assert.False(GameSave.IsTimeTravelling);
                Assert.Equal(0, GameSave.PrestigeTimes);
            }
        }

        [Fact]
        public void TheSecondJourneyOpensFromTheSwitchCellWithItsOwnData()
        {
            // The seeded first journey has hero 0 at level 1000 before boot.
            using (var run = GameRun.InJourney(r => { GameSave.IsNewGame = false; GameSave.SetHeroLevel(0, 1000); }))
            {
                Assert.Equal("Switch Journey", run.Text("switchJourneyCell/switchJourneyText"));
                // On the first switch an info popup comes first, and its confirm button starts the
                // switch.
                run.Run("press switchJourneyCell SwitchJourneyButtonOnClick", "wait 1", "tap SecondJourneyInfoPopup(Clone)/confirmButton");
                // The list begins at opening 2, so the scene change has already happened during
                // the commands above.
                Assert.Equal(new[] { "opening 2", "GameScene 2" }, ScenesUntil("GameScene 2"));
                run.Wait(1);
                Assert.True(GameSave.IsSecondJourney);
                // The second journey has its own hero at level 1, not the first journey's level
                // 1000.
                Assert.Equal("Champion", run.Text("mainHeroCell(Clone)/name"));
                Assert.Equal("1", run.Text("mainHeroCell(Clone)/level"));
                Assert.Empty(run.Exceptions());
            }
        }

        [Fact]
        public void EachJourneyKeepsItsProgressAndTheReturnCellComesBackToTheFirst()
        {
            using (var run = GameRun.InJourney(r =>
            {
                // FirstTimeSwitchJourney set to false skips the info popup, so the switch goes
                // through SwitchJourneyScene.
                GameSave.IsNewGame = false;
                GameSave.FirstTimeSwitchJourney = false;
                // Each journey holds its own values: the second journey's hero is set to 50, then
                // the first journey's hero to 1000 and its round to 12, leaving the first journey
                // active at boot.
                GameSave.SwitchToJourney(GameSave.Journey.SecondJourney);
                GameSave.SetHeroLevel(0, 50);
                GameSave.SwitchToJourney(GameSave.Journey.FirstJourney);
                GameSave.SetHeroLevel(0, 1000);
                GameSave.TotalRound = 12;
            }))
            {
                // The first journey's stage text is kept so it can be compared after the return.
                string firstStage = run.Text("stageBar/description");
                run.Run("press switchJourneyCell SwitchJourneyButtonOnClick");
                run.WaitForScene("SwitchJourneyScene");
                run.WaitForScene("GameScene 2");
                run.Wait(1);
                Assert.Equal("50", run.Text("mainHeroCell(Clone)/level"));
                Assert.Equal("Stage 1 - 1 / 10", run.Text("stageBar/description"));

                run.Run("press customizationCell(Clone) SwitchJourney");
                run.WaitForScene("SwitchJourneyScene");
                run.WaitForScene("GameScene");
                run.Wait(1);
                Assert.True(GameSave.IsFirstJourney);
                Assert.Equal("1000", run.Text("mainHeroCell(Clone)/level"));
                Assert.Equal(firstStage, run.Text("stageBar/description"));
            }
        }

        [Fact]
        public void TheSettingsSwitchTheMusicTheLanguageAndReplayTheStory()
        {
            // The try sits inside the using, so the finally resets the static language even when
            // an assertion fails.
            using (var run = GameRun.InJourney())
            try
            {
                run.Run("press MainUIController ShowSetting", "wait 1", "press SettingPopup(Clone) ToggleMusic False");
                Assert.False(GameSave.MusicOn);
                // The looping source is the one the tests treat as the music.
                Assert.True(SoundManager.Instance.GetComponents<AudioSource>().First(a => a.loop).mute);

                string english = run.Text("hpBar/monsterName");
                run.Run("press SettingPopup(Clone) ChangeLanguages French");
                Assert.NotEqual(english, run.Text("hpBar/monsterName"));
                // The monster name follows the localized name of the current enemy.
                Assert.Equal(Localization.Get(DataCenter.Instance.CurrentEnemy.Name), run.Text("hpBar/monsterName"));
                Assert.Equal("Étape 1 - 1 / 10", run.Text("stageBar/description"));
                Assert.Equal("Hero 3", Localization.Get("txt_master_3"));

                run.Run("press SettingPopup(Clone) ShowStory");
                // ShowStory replays the opening and then returns to the journey scene.
                Assert.Equal(new[] { "opening", "GameScene" }, ScenesUntil("GameScene"));
                run.RestartInJourney();
                // After the restart, the language and the muted music both come back from the
                // saved settings.
                Assert.Equal("French", Localization.language);
                Assert.Equal(Localization.Get(DataCenter.Instance.CurrentEnemy.Name), run.Text("hpBar/monsterName"));
                Assert.True(SoundManager.Instance.GetComponents<AudioSource>().First(a => a.loop).mute);
                Assert.Empty(run.Exceptions());
            }
            finally
            {
                Localization.language = "English";
            }
        }

        [Fact]
        public void NotificationsTurnBackOnOnlyBehindTheMathGate()
        {
            using (var run = GameRun.InJourney())
            {
                Assert.True(GameSave.NotificationOn);
                // Turning notifications off needs no gate.
                run.Run("press MainUIController ShowSetting", "wait 1", "press SettingPopup(Clone) ToggleNotification");
                Assert.False(GameSave.NotificationOn);

                run.Run("press SettingPopup(Clone) ToggleNotification", "wait 1");
                // The answer 100 is typed; the test relies on it not being the sum shown, so the
                // gate refuses it.
                run.Run("tap \"MathGatePopup(Clone)/numberButtons (1)\"", "tap \"MathGatePopup(Clone)/numberButtons (0)\"", "tap \"MathGatePopup(Clone)/numberButtons (0)\"",
                    "press MathGatePopup(Clone) Enter", "wait 1");
                Assert.False(GameSave.NotificationOn);
                Assert.Equal("That is not the right answer. Ask a grown-up for help.", run.Text("SimplePopup(Clone)/descriptionText"));

                // After the refusal is dismissed, three Backspaces clear the three typed digits
                // before PassMathGate enters the real sum.
                run.Run("tap SimplePopup(Clone)/confirmButton", "press MathGatePopup(Clone) Backspace", "press MathGatePopup(Clone) Backspace",
                    "press MathGatePopup(Clone) Backspace");
                run.PassMathGate();
                Assert.True(GameSave.NotificationOn);
                Assert.Null(Commands.Find("MathGatePopup(Clone)"));
            }
        }

        [Fact]
        public void ANewGameShowsTheNewsInTheirWebViewUntilTheyAreNotToBeShownAgain()
        {
            // NewsVersion 0 replaces the 1 that FreshSave sets, so the news popup opens on this
            // start.
            using (var run = GameRun.InJourney(r => GameSave.NewsVersion = 0))
            {
                var page = Find<WebViewObject>("WhatsNewPopup(Clone)");
                Assert.Equal("https://www.example.com/news/event", page.Url);
                Assert.True(page.Visible);

                run.Run("press WhatsNewPopup(Clone) DontShowAgain", "press WhatsNewPopup(Clone) Close", "wait 1");
                // DontShowAgain stores version 1, and the restart then shows no news.
                Assert.Equal(1, GameSave.NewsVersion);
                run.RestartInJourney();
                Assert.Null(Commands.Find("WhatsNewPopup(Clone)"));

                run.Run("press MainUIController ShowSetting", "wait 1", "press SettingPopup(Clone) ShowTutorial", "wait 1");
                // The tutorial page's address carries the current language and the platform.
                Assert.Equal("https://www.example.com/tutorial?lang=English&platform=android", Find<WebViewObject>("TutorialPopup(Clone)").Url);
                Assert.Empty(run.Exceptions());
            }
        }

        [Fact]
        public void NoNewsWhileTheGeneralTutorialRunsNorWithoutTheNetwork()
        {
            // GeneralTutorial 0 means the general tutorial is running.
            using (var run = GameRun.InJourney(r => { GameSave.NewsVersion = 0; GameSave.GeneralTutorial = 0; }))
            {
                Assert.Null(Commands.Find("WhatsNewPopup(Clone)"));
                // After the tutorial is set to -1, the network is turned off; the variable stays
                // off for the rest of this test, and the next FreshSave clears it.
                GameSave.GeneralTutorial = -1;
                Environment.SetEnvironmentVariable(Application.NetworkVariable, "off");
                run.RestartInJourney();
                Assert.Null(Commands.Find("WhatsNewPopup(Clone)"));
            }
        }

        /// <summary>
        /// Seeds the second journey with 100000 gold before boot, so heroes can be hired at once.
        /// </summary>
        static GameRun InSecondJourneyWithGold()
        {
            return GameRun.InJourney(r =>
            {
                GameSave.IsNewGame = false;
                GameSave.SwitchToJourney(GameSave.Journey.SecondJourney);
                GameSave.MainCurrency = 100000;
            });
        }

        /// <summary>
        /// A hero cell's index is appended after the hash sign.
        /// </summary>
        const string Hero = "HeroesTableView/tableViewScript/tableViewCell(Clone)#";
        /// <summary>
        /// The voice source is looked up again on each read, so it always reflects the current
        /// scene.
        /// </summary>
        static AudioSource Voice { get { return Find<AudioSource>("InGameVoiceOverController/voAudioSource/baseAudioSource"); } }
        /// <summary>
        /// The first non-looping source is the one the tests treat as sound effects, and the
        /// looping one as the music.
        /// </summary>
        static AudioSource Sound { get { return SoundManager.Instance.GetComponents<AudioSource>().First(a => !a.loop); } }

        [Fact]
        public void AVoiceOverAnswersAHiredHeroAndAMenuTapClicks()
        {
            using (var run = InSecondJourneyWithGold())
            {
                // Pressing the first hero cell hires it, which starts an unlock voice clip at full
                // volume.
                run.Run("press " + Hero + "0 OnFirstClick");
                Assert.StartsWith("unlock_master_", Voice.clip.name);
                Assert.True(Voice.isPlaying);
                Assert.Equal(1f, Voice.volume);

                run.Run("tap \"menuButtons (1)\"");
                Assert.Equal("MenuButtonClick", Sound.clip.name);
                Assert.True(Sound.isPlaying);
                Assert.Empty(run.Exceptions());
            }
        }

        [Fact]
        public void MutedSwitchesSilenceTheVoiceTheSoundsAndTheMusic()
        {
            using (var run = InSecondJourneyWithGold())
            {
                // The voice, sound and music switches are all turned off, and the popup is closed
                // before the checks.
                run.Run("press MainUIController ShowSetting", "wait 1", "press SettingPopup(Clone) ToggleVO False",
                    "press SettingPopup(Clone) ToggleSfx False", "press SettingPopup(Clone) ToggleMusic False", "press SettingPopup(Clone) Close", "wait 1");
                // The voice is silenced by setting its volume to zero, while the music is silenced
                // with mute.
                Assert.Equal(0f, Voice.volume);
                Assert.True(SoundManager.Instance.GetComponents<AudioSource>().First(a => a.loop).mute);

                run.Run("press " + Hero + "0 OnFirstClick", "tap \"menuButtons (1)\"", "wait 2");
                Assert.False(Voice.isPlaying);
                // No unlock clip is logged while the voice is off.
                Assert.DoesNotContain("unlock_master_", run.Log.ToString());
                Assert.False(Sound.isPlaying);
                // The hire still takes effect while silent: the save shows hero 1 at level 1.
                Assert.Equal(1, GameSave.GetHeroLevel(1));
            }
        }
    }
}
