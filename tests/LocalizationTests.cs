using CalviNor;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LocalizationTests : FreshSave
    {
        [Fact]
        public void LocalizeShowsItsKeysTextWithTheParametersFilled()
        {
            var label = new GameObject("label").AddComponent<TMProLocalize>();
            TextMeshProUGUI field = label.TextField;

            label.Key = "txt_level_up";
            Assert.Equal("Level Up", field.text);
            label.Set("txt_daily_bonus_reward_day", 3);
            Assert.Equal("Day 3", field.text);
            label.Key = "txt_no_such_key";
            Assert.Equal("txt_no_such_key", field.text);

            Assert.Equal("Get Heman to level 40 to unlock",
                string.Format(Localization.InsideLocalize(Localization.Get("txt_second_journey_button_requirement")), 40));
        }

        [Fact]
        public void SwitchingTheLanguageRefreshesTextsAndFontSizes()
        {
            var go = new GameObject("label");
            var label = go.AddComponent<TMProLocalize>();
            TextMeshProUGUI field = label.TextField;
            field.fontSize = 40;
            go.AddComponent<TMProFontSetter>();
            label.Set("txt_daily_bonus_reward_day", 2);
            int updates = 0;
            MethodVoid count = () => updates++;
            Localization.LocalizeUpdate += count;
            try
            {
                Localization.language = "French";
                Assert.Equal(1, updates);
                Assert.Equal("Niveau +", Localization.Get("txt_level_up"));
                Assert.Equal("Jour 2", field.text);
                Assert.Equal(38, field.fontSize);

                Localization.language = "English";
                Assert.Equal("Day 2", field.text);
                Assert.Equal(40, field.fontSize);
            }
            finally
            {
                Localization.LocalizeUpdate -= count;
                Localization.language = "English";
            }
        }
    }
}
