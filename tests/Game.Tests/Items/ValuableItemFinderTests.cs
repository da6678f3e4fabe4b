using Xunit;

namespace Game.Tests.Items
{
    // Before destroying, selling or trading, the windows ask ItemFinderDirector/ValuableItemFinderBuilder
    // which of the chosen items are valuable (built up, aroused, element, monster type, slot items, rare).
    public class ValuableItemFinderTests
    {
        [Fact]
        public void FindsItemsThatMatchAnyValuableRule()
        {
            ItemFinder finder = new ItemFinderDirector().Create(new ValuableItemFinderBuilder());

            FullItemInfo plain = new FullItemInfo { item_uid = 1, build_lv = 1 };
            FullItemInfo builtUp = new FullItemInfo { item_uid = 2, build_lv = 2 };
            FullItemInfo aroused = new FullItemInfo { item_uid = 3, arousal_count = 1 };
            FullItemInfo notAroused = new FullItemInfo { item_uid = 4, arousal_count = 0 };
            FullItemInfo element = new FullItemInfo { item_uid = 5, element_item_no = 51 };
            FullItemInfo elementCase = new FullItemInfo { item_uid = 6, element_item_no = 50 };
            FullItemInfo monster = new FullItemInfo { item_uid = 7, monster_type = 2 };
            FullItemInfo slotted = new FullItemInfo { item_uid = 8, extend_item_noS = new[] { 0, 4401 } };
            FullItemInfo emptySlots = new FullItemInfo { item_uid = 9, extend_item_noS = new[] { 0, 0 } };

            FullItemInfo[] found = finder.FindItems(new[] { plain, builtUp, aroused, notAroused, element, elementCase, monster, slotted, emptySlots });

            Assert.Equal(new long[] { 2, 3, 5, 7, 8 }, System.Array.ConvertAll(found, item => item.item_uid));
        }
    }
}
