using System;
using CalviNor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameSaveTests : FreshSave
    {
        class TapCounter : GameSaveObject
        {
            public int Taps;

            public override void Save() { GameSave.TapAllTimes = Taps; }

            public override void Load() { Taps = GameSave.TapAllTimes; }
        }

        [Fact]
        public void SaveWritesTheRegisteredObjectsAndTheNextStartReadsEverythingBack()
        {
            Assert.True(GameSave.IsNewGame);
            Assert.Equal(1, GameSave.GetHeroLevel(0));
            Assert.Equal(0, GameSave.GetHeroLevel(1));
            Assert.True(GameSave.IsOnProgress);

            var counter = new GameObject("Counter").AddComponent<TapCounter>();
            counter.Taps = 42;
            GameSave.IsNewGame = false;
            GameSave.MainCurrency = 1.2345678901234567e300;
            GameSave.Relics = 1L << 40;
            GameSave.SetHeroLevel(3, 25);
            GameSave.UnlockPassiveSkill(3, 2);
            GameSave.SetSelectedCustomization("effect", "fx_07");
            GameSave.PlayerBirthday = new DateTime(2001, 5, 20).ToString();
            GameSave.Save();
            counter.Taps = 50;
            GameSave.KilledBoss = 9;

            Engine.Reset();

            Assert.Empty(GameSave.SaveObjectList);
            Assert.Equal(42, new GameObject("Counter").AddComponent<TapCounter>().Taps);
            Assert.Equal(0, GameSave.KilledBoss);
            Assert.False(GameSave.IsNewGame);
            Assert.Equal(1.2345678901234567e300, GameSave.MainCurrency);
            Assert.Equal(1L << 40, GameSave.Relics);
            Assert.Equal(25, GameSave.GetHeroLevel(3));
            Assert.True(GameSave.VerifyPassiveSkill(3, 2));
            Assert.False(GameSave.VerifyPassiveSkill(3, 1));
            Assert.Equal("fx_07", GameSave.GetSelectedCustomization("effect"));
            Assert.Equal("05/20/2001", GameSave.PlayerBirthday);
        }

        [Fact]
        public void PrestigeRestartsTheJourneyAndKeepsWhatTheTimeTravelGrants()
        {
            GameSave.MainCurrency = 5e20;
            GameSave.TotalRound = 120;
            GameSave.EnemyIndex = 4;
            GameSave.IsOnProgress = false;
            GameSave.SetHeroLevel(0, 300);
            GameSave.SetHeroLevel(5, 80);
            GameSave.SetHeroEvolveCount(5, 1);
            GameSave.UnlockPassiveSkill(5, 0);
            GameSave.SetActiveSkillLevel(2, 3);
            GameSave.SetActiveSkillCoolDownTime(2, 60);
            GameSave.HighestRound = 120;
            GameSave.SetArtifactLevel(7, 4);
            GameSave.Relics = 900;
            GameSave.PremiumCurrency = 50;
            GameSave.StoreDPSPermanentMultiplier = 2f;
            // As ActionController.ExecutePrestige leaves the save before the prestige scene.
            GameSave.IsTimeTravelling = true;
            GameSave.CachedRelics = 350;
            GameSave.PrestigeTimes = 1;
            GameSave.ToggleJourney();
            GameSave.TotalRound = 30;
            GameSave.ToggleJourney();

            GameSave.Prestige();
            Engine.Reset();

            Assert.Equal(0, GameSave.MainCurrency);
            Assert.Equal(0, GameSave.TotalRound);
            Assert.Equal(0, GameSave.EnemyIndex);
            Assert.True(GameSave.IsOnProgress);
            Assert.Equal(1, GameSave.GetHeroLevel(0));
            Assert.Equal(0, GameSave.GetHeroLevel(5));
            Assert.Equal(0, GameSave.GetHeroEvolveCount(5));
            Assert.False(GameSave.VerifyPassiveSkill(5, 0));
            Assert.Equal(0, GameSave.GetActiveSkillLevel(2));
            Assert.Equal(0, GameSave.GetActiveSkillCoolDownTime(2));

            Assert.Equal(120, GameSave.HighestRound);
            Assert.Equal(4, GameSave.GetArtifactLevel(7));
            Assert.Equal(900, GameSave.Relics);
            Assert.Equal(50, GameSave.PremiumCurrency);
            Assert.Equal(2f, GameSave.StoreDPSPermanentMultiplier);
            Assert.True(GameSave.IsTimeTravelling);
            Assert.Equal(350, GameSave.CachedRelics);
            Assert.Equal(1, GameSave.PrestigeTimes);
            Assert.True(GameSave.IsFirstJourney);
            GameSave.ToggleJourney();
            Assert.Equal(30, GameSave.TotalRound);
        }

        [Fact]
        public void ToggleJourneySwitchesTheSceneAndTheProgressAndBack()
        {
            Assert.True(GameSave.IsFirstJourney);
            Assert.Equal("GameScene", GameSave.CurrentJourneySceneName);
            GameSave.MainCurrency = 1000;
            GameSave.TotalRound = 50;
            GameSave.SetHeroLevel(1, 10);
            GameSave.SetArtifactLevel(3, 2);
            GameSave.PremiumCurrency = 30;

            GameSave.ToggleJourney();

            Assert.True(GameSave.IsSecondJourney);
            Assert.False(GameSave.IsFirstJourney);
            Assert.Equal(GameSave.Journey.SecondJourney, GameSave.CurrentJourney);
            Assert.Equal("GameScene 2", GameSave.CurrentJourneySceneName);
            Assert.Contains(GameSave.CurrentJourneySceneName, Start.SceneTable.Scenes.Keys);
            Assert.Equal(0, GameSave.MainCurrency);
            Assert.Equal(0, GameSave.TotalRound);
            Assert.Equal(0, GameSave.GetHeroLevel(1));
            Assert.Equal(1, GameSave.GetHeroLevel(0));
            Assert.Equal(0, GameSave.GetArtifactLevel(3));
            Assert.Equal(30, GameSave.PremiumCurrency);
            GameSave.MainCurrency = 5;
            GameSave.Save();
            Engine.Reset();
            Assert.True(GameSave.IsSecondJourney);
            Assert.Equal(5, GameSave.MainCurrency);

            GameSave.ToggleJourney();

            Assert.True(GameSave.IsFirstJourney);
            Assert.Equal("GameScene", GameSave.CurrentJourneySceneName);
            Assert.Equal(1000, GameSave.MainCurrency);
            Assert.Equal(50, GameSave.TotalRound);
            Assert.Equal(10, GameSave.GetHeroLevel(1));
            Assert.Equal(2, GameSave.GetArtifactLevel(3));
        }
    }
}
