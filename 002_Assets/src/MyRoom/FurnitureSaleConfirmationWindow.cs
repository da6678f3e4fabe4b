/*
 * Builds the furniture sale confirmation window. Create instantiates the prefab under the UI root,
 * fills its labels from the given furniture and stores the callback that receives the user's
 * answer.
 */
using GuildRoom;

namespace MyRoom
{
	public class FurnitureSaleConfirmationWindow : GuildRoom.FurnitureSaleConfirmationWindow
	{
		public static FurnitureSaleConfirmationWindow Create
		(
			System.Action<bool> dst,
			Furniture[] furnitures
		)
		{
			FurnitureSaleConfirmationWindow window =
				CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/MyRoom/FurnitureSaleConfirmationWindow" )
				.GetComponent<FurnitureSaleConfirmationWindow>();

			window.SetFurnitures( furnitures );
			window.call_back = dst;

			return window;
		}

		/// <summary>
		/// Sums the sell prices and joins the item names, each followed by a newline, skipping
		/// furniture without an item element; for example, prices 100 and 250 give a total of 350.
		/// </summary>
		public override void SetFurnitures( Furniture[] furnitures )
		{
			int sale_price = 0;
			string furnitures_name = string.Empty;

			foreach ( Furniture furniture in furnitures )
			{
				ItemElement item_element = furniture.item_element;

				if ( item_element == null )
				{
					continue;
				}

				sale_price += item_element.sellPrice;
				furnitures_name += item_element.jpName + "\n";
			}

			total_value_label_text = string.Format( StringTable.GetStringTable( StringTable.TableData.MyRoom_FurnitureSaleConfirmationWindow_TotaliAmount_Format ), sale_price );
			furnitures_label_text = furnitures_name;
		}
	}
}
