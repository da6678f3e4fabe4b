/*
 * Displays a recipe as a list bar by its created item's name. The metadata also carries
 * per-material delivery info, which this bar stores but does not display.
 */
using UnityEngine;

namespace MyRoom {
	public class RecipeBar : HighlightBarBase {
		[SerializeField]
		UILabel m_name_label = null;

		BarMetaData m_meta_data;

		public override object MetaData {
			get { return m_meta_data; }
			set {
				m_meta_data = (BarMetaData)value;
				MyRoomRecipeElement recipe = GlobalResources.instance.myRoomRecipeData.Find(m_meta_data.recipe_id);
				if (recipe != null) {
					// If the recipe id is not found, the label keeps its previous text.
					m_name_label.text = recipe.create_item_name;
				}
			}
		}

		public class BarMetaData {
			public int recipe_id;
			public RecipeMaterialBar.BarMetaData[] deliver_infos;

			public BarMetaData() {}
			public BarMetaData(int recipe_id, RecipeMaterialBar.BarMetaData[] deliver_infos) {
				this.recipe_id = recipe_id;
				this.deliver_infos = deliver_infos;
			}
		}
	}
}
