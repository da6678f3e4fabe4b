/*
 * Builds the category bar data for one shop from the global category table and takes the screen
 * title from the first matching entry; callers read both properties after Initialize.
 */
namespace ItemExchange
{
    public class CategoryListAcquisition : ICategoryListAcquisition
    {
        private string m_title_text = string.Empty;
        private CategoryBar.BarMetaData[] m_categories = new CategoryBar.BarMetaData[0];

        public string title_text
        {
            get
            {
                return this.m_title_text;
            }
        }

        public CategoryBar.BarMetaData[] categories
        {
            get
            {
                return this.m_categories;
            }
        }

        public void Initialize(int shop_no)
        {
            // Each call replaces the whole array with one bar per matching element, in the order
            // FindAll returns them.
            ItemExchangeCategoryElement[] elements = GlobalResources.instance.itemExchangeCategoryData.FindAll(shop_no);
            int count = elements.Length;
            this.m_categories = new CategoryBar.BarMetaData[count];
            for (int i = 0; i < count; i++)
            {
                this.m_categories[i] = new CategoryBar.BarMetaData(elements[i]);
            }

            // With zero matches the title is left as it was, not cleared.
            if (count >= 1)
            {
                this.m_title_text = elements[0].ui_title_name;
            }
        }
    }
}
