using UnityEngine;
using Xunit;

namespace Game.Tests.UiFramework
{
    // The bar-list framework: BarListManager makes one bar per data item from its bar prefab, and a clicked bar
    // becomes the selected one and is handed to the bar command.
    [Collection("Engine")]
    public class BarListTests
    {
        static BarListManager CreateList(out System.Collections.Generic.List<BarBase> clicked)
        {
            var barPrefab = Resources.Load<GameObject>("ui/Common/StandardBar").GetComponent<StandardBar>();
            var manager = new GameObject("BarList").AddComponent<BarListManager>();
            manager.bar_prefab = barPrefab;
            var list = new System.Collections.Generic.List<BarBase>();
            manager.SetBarClickAction(bar => list.Add(bar));
            clicked = list;
            return manager;
        }

        [Fact]
        public void FillsOneBarPerDataItemWithItsText()
        {
            Player.Reset();
            System.Collections.Generic.List<BarBase> clicked;
            var manager = CreateList(out clicked);

            manager.meta_datas = new object[] { "Sword", "Shield", "Potion" };

            Assert.Equal(3, manager.bar_list.Count);
            Assert.Equal(new[] { "Sword", "Shield", "Potion" },
                manager.bar_list.ConvertAll(bar => bar.transform.Find("m_Label").GetComponent<UILabel>().text).ToArray());
            Assert.All(manager.bar_list, bar => Assert.Same(manager.gameObject, bar.parentScroll));
        }

        [Fact]
        public void ClickedBarIsSelectedAloneAndGoesToTheCommand()
        {
            Player.Reset();
            System.Collections.Generic.List<BarBase> clicked;
            var manager = CreateList(out clicked);
            manager.meta_datas = new object[] { "Sword", "Shield", "Potion" };

            Player.Click(manager.bar_list[0].gameObject);
            Player.RunFrames(1);
            Player.Click(manager.bar_list[2].gameObject);

            Assert.Equal(new BarBase[] { manager.bar_list[0], manager.bar_list[2] }, clicked.ToArray());
            Assert.False(manager.bar_list[0].IsSelected);
            Assert.True(manager.bar_list[2].IsSelected);
            Assert.Equal(1, manager.selected_count);
        }
    

        [Fact]
        public void MultiTypeListRunsTheCommandOfTheClickedBarsOwnInfo()
        {
            Player.Reset();
            var prefab = Resources.Load<StandardBar>("ui/Common/StandardBar").gameObject;
            var manager = new GameObject("MultiList").AddComponent<MultiTypeBarListManager>();
            var log = new System.Collections.Generic.List<string>();
            manager.bar_infos = new[] {
                new MultiTypeBarListManager.BarInfo { bar_prefab = prefab, meta_data = "Table", command = new ActionBarCommand { action = b => log.Add("place:" + b.MetaData) } },
                new MultiTypeBarListManager.BarInfo { bar_prefab = prefab, meta_data = "Chair", command = new ActionBarCommand { action = b => log.Add("pattern:" + b.MetaData) } },
            };

            Player.Click(manager.bar_list[1].gameObject);
            Player.RunFrames(1);
            manager.FirstBarClick();

            Assert.Equal(new[] { "pattern:Chair", "place:Table" }, log.ToArray());
            Assert.True(manager.bar_list[0].IsSelected);
            Assert.False(manager.bar_list[1].IsSelected);
        }
    }
}
