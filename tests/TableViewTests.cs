using System.Linq;
using System.Reflection;
using Tacticsoft;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TableViewTests : FreshSave
    {
        public class SkillRowCell : GameTableViewCell
        {
            public int Refreshes;

            public override void UpdateInformations() { Refreshes++; }

            public override void UpdateProgressiveInformations() { }
        }

        [Fact]
        public void TheTableGivesEveryDataRowACellAndRefreshesThemWhenShownAgain()
        {
            var table = Object.Instantiate(Resources.Load<HeroPassiveSkillTableView>("Prefab/SkillTable"));
            // The cell prefab, as the scene wires it.
            typeof(TableViewBase).GetField("tableViewCell", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(table, Resources.Load<SkillRowCell>("Prefab/SkillRowCell"));

            HeroPassiveSkillTableView.SelectedHeroId = 3;
            Engine.Frame();
            SkillRowCell[] rows = table.TableViewScript.GetComponentsInChildren<SkillRowCell>();
            Assert.Equal(Enumerable.Range(0, GameSetting.PassiveSkillCount), rows.Select(c => c.RowNumber));

            HeroPassiveSkillTableView.SelectedHeroId = 0;
            table.Reload();
            rows = table.TableViewScript.GetComponentsInChildren<SkillRowCell>();
            Assert.Equal(Enumerable.Range(0, GameSetting.ActiveSkillCount), rows.Select(c => c.RowNumber));
            Assert.Equal(GameSetting.ActiveSkillCount, table.TableViewScript.GetComponentsInChildren<TableViewCell>(true).Length);

            table.gameObject.SetActive(false);
            table.gameObject.SetActive(true);
            Assert.All(rows.Take(GameSetting.PassiveSkillCount), c => Assert.Equal(3, c.Refreshes));
            Assert.All(rows.Skip(GameSetting.PassiveSkillCount), c => Assert.Equal(2, c.Refreshes));
        }
    }
}
