/*
 * Builds multi-line text from item numbers. Each number is looked up in the global item table, and
 * the caller's selector turns each found item into one line.
 */
using System;
using System.Text;

namespace Avabel
{
    public class DataUtil
    {
        public static string ItemElementToNameString(params int[] itemNos)
        {
            // Uses each item's jpName as its line, in the order the numbers were passed.
            return ItemElementToString(item => item.jpName, itemNos);
        }

        public static string ItemElementToString(Func<ItemElement, string> action, params int[] itemNos)
        {
            StringBuilder strBuilder = new StringBuilder();
            var itemData = GlobalResources.instance.itemData;

            for (int i = 0; i < itemNos.Length; ++i)
            {
                int itemNo = itemNos[i];
                ItemElement item = itemData.find(itemNo);

                // Numbers with no matching item are skipped silently, so the result can have fewer
                // lines than inputs, or none at all.
                if (item == null) continue;

                // AppendLine ends every entry with a newline, including the last one.
                strBuilder.AppendLine(action(item));
            }

            return strBuilder.ToString();
        }
    }
}
