/*
 * Starts a journey with hero 0 at level 30 and 1000 gold, then checks what a later start restores.
 * After a normal quit it restores the stage, gold and hero level. When the game is killed without
 * quitting, it restores the last autosaved or pause-saved state. After a cloud save is uploaded
 * and then downloaded, it restores the uploaded game.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        const string Gold = "MainUIController/mainCurrency";
        const string StageBar = "MainUIController/stageBar/description";
        const string Level = "mainHeroCell(Clone)/level";

        static GameRun Started()
        {
            return GameRun.InJourney(r =>
            {
                GameSave.SetHeroLevel(0, 30);
                GameSave.MainCurrency = 1000;
            });
        }

        [Fact]
        public void TheNextStartResumesAtTheSameStageWithTheSameGoldAndHeroes()
        {
            using var run = Started();
            // Three kills and an eight-second wait put the stage bar at the fourth of ten enemies;
            // the press then lifts hero 0 from 30 to 31.
            for (int kill = 0; kill < 3; kill++) run.Kill();
            run.Wait(8f);
            run.Run("press mainHeroCell(Clone) OnFirstClick");
            string gold = run.Text(Gold);
            Assert.Equal("Stage 1 - 4 / 10", run.Text(StageBar));

            run.RestartInJourney();
            Assert.Equal(gold, run.Text(Gold));
            Assert.Equal("Stage 1 - 4 / 10", run.Text(StageBar));
            Assert.Equal("31", run.Text(Level));
            Assert.Empty(run.Exceptions());
        }

        [Fact]
        public void TheAutosaveAndThePauseKeepTheGoldOfAGameThatIsKilled()
        {
            using var run = Started();
            run.Run("press mainHeroCell(Clone) OnFirstClick", "wait 5");
            string gold = run.Text(Gold);
            run.Run("press mainHeroCell(Clone) OnFirstClick");
            // With quit: false the game is restarted without a normal quit; the gold read before
            // the last press comes back, so that press is lost and hero 0 is back at 31.
            run.RestartInJourney(quit: false);
            Assert.Equal(gold, run.Text(Gold));

            run.Run("press mainHeroCell(Clone) OnFirstClick");
            Engine.ApplicationPause(true);
            gold = run.Text(Gold);
            run.Run("press mainHeroCell(Clone) OnFirstClick");
            run.RestartInJourney(quit: false);
            Assert.Equal(gold, run.Text(Gold));
            // Tracing the level: 31 kept and 32 lost before the first kill; pressed to 32 again
            // and kept by the pause, then 33 lost, so 32 is restored.
            Assert.Equal("32", run.Text(Level));
        }

        [Fact]
        public void TheCloudSaveBringsBackTheUploadedGame()
        {
            using var run = Started();
            run.Run("press MainUIController ShowGameServices", "press GameServicesPopup(Clone) OnCloudSaveButtonPressed",
                "press GameServicesPopup(Clone) OnAutoSaveClicked", "press GameServicesPopup(Clone) OnCloudSaveUploadButtonPressed", "wait 1");
            Assert.True(GameSave.AutoSaveEnabled);
            Assert.Equal("Auto Save: On", run.Text("GameServicesPopup(Clone)/autosaveText"));
            Assert.True(File.Exists(Path.Combine(run.Folder, "cloudsave.json")));

            run.Run("press mainHeroCell(Clone) OnFirstClick");
            Assert.Equal("31", run.Text(Level));
            run.Run("press GameServicesPopup(Clone) OnCloudSaveDownloadButtonPressed");
            run.WaitForScene("SetCloudSaveScene");
            run.WaitForScene(GameSave.CurrentJourneySceneName);
            run.Wait(1f);
            // The download passes through SetCloudSaveScene and back into the journey, replacing
            // the local level 31 with the uploaded 30 and 1000 gold, shown as 1K.
            Assert.Equal("30", run.Text(Level));
            Assert.Equal("1K", run.Text(Gold));
            Assert.Empty(run.Exceptions());
        }
    }
}
