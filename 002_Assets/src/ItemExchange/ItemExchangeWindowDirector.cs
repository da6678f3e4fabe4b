/*
 * Drives any window builder through a fixed order of steps. CreateWindow runs first because every
 * setter needs the window it makes, and the finished window is returned last.
 */
using UnityEngine;

namespace ItemExchange {
    public class ItemExchangeWindowDirector {
        public ItemExchangeWindowDirector() {}

        public ItemExchangeWindow Create(IItemExchangeWindowBuilder builder) {
            builder.CreateWindow();
            builder.SetItemListAcquisition();
            builder.SetItemExchangeManager();
            builder.SetTitleText();
            builder.SetCategories();
            builder.SetCloseButtonCommand();
            builder.SetHelpBookElement();

            return builder.GetWindow();
        }
    }
}
