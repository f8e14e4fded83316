/*
 * Checks that a localized label shows its key's text and fills in parameters. When the key is
 * unknown, it falls back to showing the bare key. A stored text can also be formatted with a
 * number after localizing.
 */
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
    }
}
