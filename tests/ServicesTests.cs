using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ServicesTests : FreshSave
    {
        public ServicesTests()
        {
            Start.SceneTable.Install();
        }

        [Fact]
        public void TheBirthdayIsAskedOnlyInsideAListedCountry()
        {
            Assert.False(PluginWrapper.Instance.IsCountryInCOPPAList());
            GameSave.GeoIpLocationCountryCode = "us";
            Assert.True(PluginWrapper.Instance.IsCountryInCOPPAList());
            GameSave.GeoIpLocationCountryCode = "FR";
            Assert.False(PluginWrapper.Instance.IsCountryInCOPPAList());
        }

        [Fact]
        public void ACloudSaveIsUploadedAndLaterRestoredOverTheLocalSave()
        {
            string uploaded = null;
            Action<string> onUploaded = message => uploaded = message;
            PGCloudSavedGameManager.SaveGameDataDidSuccessEvent += onUploaded;
            try
            {
                var menu = new GameObject("CloudSaveMenu").AddComponent<CloudSaveMenu>();
                GameSave.HighestRound = 12;
                GameSave.PremiumCurrency = 70;
                menu.OnCloudSaveUploadButtonPressed();
                Assert.Null(uploaded);
                Engine.RunFrames(1);
                Assert.Equal("Stage 12", uploaded);

                GameSave.PremiumCurrency = 5;
                menu.OnCloudSaveDownloadButtonPressed();
                Engine.RunFrames(3);
                Assert.Equal(70, GameSave.PremiumCurrency);
                Assert.Equal(12, GameSave.HighestRound);
                Assert.Equal(GameSave.CurrentJourneySceneName, Engine.ActiveSceneName);
            }
            finally
            {
                PGCloudSavedGameManager.SaveGameDataDidSuccessEvent -= onUploaded;
            }
        }
    }
}
