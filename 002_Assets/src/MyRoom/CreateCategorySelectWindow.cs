/*
 * Adds a recipe preview to the furniture category picker: when a category bar is clicked, the
 * recipes that match that category and the stored housing level, materials and delivery recipes
 * are listed by name in a side label. The filters arrive through the four-argument
 * SetFurnitureCategories and stay in fields until a click reads them. Awake fills the fixed
 * labels. The recipe list scroll is added to the focus targets inherited from the base window.
 */
using UnityEngine;
using System.Collections.Generic;


namespace MyRoom
{
    public class CreateCategorySelectWindow : FurnitureCategorySelectWindow
    {
        [SerializeField]
        private UILabel m_right_title_label;

        [SerializeField]
        private UILabel m_menu_label;

        [SerializeField]
        private UILabel m_recipe_list_label;

        [SerializeField]
        private Collider m_recipe_list_scroll;

        private int m_housing_level;
        private MyRoomRecipeCategoryElement.CATEGORY m_category;
        /// <summary>
        /// Starts as an empty array, as m_delivery_recipes does. A click that comes before the
        /// four-argument SetFurnitureCategories runs therefore filters with empty arrays and
        /// housing level 0.
        /// </summary>
        private MyRoomRecipeElement.MaterialInfo[] m_items = new MyRoomRecipeElement.MaterialInfo[ 0 ];
        private int[] m_delivery_recipes = new int[ 0 ];

        public static CreateCategorySelectWindow Create()
        {
            // Instantiates the window prefab under the UI root and returns its component.
            // GetComponent gives null if the prefab has no such component.
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyRoom/CreateCategorySelectWindow").GetComponent<CreateCategorySelectWindow>();
        }

        public MyRoomRecipeCategoryElement.CATEGORY category
        {
            get
            {
                return m_category;
            }
            set
            {
                m_category = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // Both buttons are tied to this panel only after base.Awake has run.
            ok_button.SetPanelControl(this);
            cancle_button.SetPanelControl(this);

            this.title_label_text = StringTable.GetStringTable(5166);
            cancle_button.label_text = StringTable.GetStringTable(0);
            m_right_title_label.text = StringTable.GetStringTable(5182);
            m_menu_label.text = StringTable.GetStringTable(5183);
            // Stays empty until a category bar is clicked.
            m_recipe_list_label.text = string.Empty;
        }

        public void SetFurnitureCategories(
            FurnitureCategoryBar.BarMetaData[] meta_datas,
            int housing_level,
            MyRoomRecipeElement.MaterialInfo[] items,
            int[] delivery_recipes)
        {
            // Stores the filters that ClickFurnitureCategoryBar reads, then hands the bars to the
            // one-argument overload.
            m_housing_level = housing_level;
            m_items = items;
            m_delivery_recipes = delivery_recipes;
            SetFurnitureCategories(meta_datas);
        }

        protected override GameObject[] GetFocusObjects()
        {
            var focus_objects = new List<GameObject>(base.GetFocusObjects());

            // m_recipe_list_scroll must be assigned in the inspector; if it is null, this line
            // throws.
            focus_objects.Add(m_recipe_list_scroll.gameObject);

            return focus_objects.ToArray();
        }

        protected override void ClickFurnitureCategoryBar(BarBase bar)
        {
            base.ClickFurnitureCategoryBar(bar);

            // The cast throws InvalidCastException if the bar carries metadata of another type.
            var meta_data = (FurnitureCategoryBar.BarMetaData)bar.MetaData;

            var recipes = GlobalResources.instance.myRoomRecipeData.FindAll(meta_data.category_id, m_housing_level, m_items, m_delivery_recipes);

            // The text is rebuilt on every click and then replaces the label, so the label lists
            // only the last clicked category; if FindAll returns null, the label is cleared.
            string text = string.Empty;

            if (recipes != null)
            {
                foreach (var recipe in recipes)
                {
                    string create_item_name = recipe.create_item_name;

                    // Recipes with a null or empty name add nothing. For example, three recipes
                    // where one has an empty name give two formatted entries, joined with no
                    // separator beyond what the format string holds.
                    if (string.IsNullOrEmpty(create_item_name) == false)
                    {
                        text += string.Format(StringTable.GetStringTable(5211), create_item_name);
                    }
                }
            }

            m_recipe_list_label.text = text;
        }
    }
    
}
