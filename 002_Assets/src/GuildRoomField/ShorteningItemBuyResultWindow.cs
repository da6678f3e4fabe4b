/*
 * Fills a multi-message OK dialog shown after shortening items are bought. Start writes the fixed
 * captions into message slots 1, 2, 4 and 6, along with the title and button text. SetCommodity
 * fills slots 0 and 8, and SetAmount fills slots 3, 5 and 7, so caller values and fixed captions
 * alternate by slot index. The callback is handed straight to the OK window.
 */
using System;
using UnityEngine;

namespace GuildRoomField
{
	// 短縮アイテム購入完了ウィンドウ
	public class ShorteningItemBuyResultWindow : MonoBehaviour 
	{
		/// <summary>
		/// This is the resource path string that this class exposes for the code that creates the
		/// window.
		/// </summary>
		public static readonly string kResourcePath = "ui/GuildRoomField/ShorteningItemBuyResultWindow";

		#region editor members

		// OK ウィンドウ player/OKWindowWithMultiMessage.cs
		[SerializeField]
		private OKWindowWithMultiMessage m_ok_window;

		#endregion

		#region properties

		// 呼ばれるコールバック処理を設定する。
		public System.Action callback { set { this.m_ok_window.call_back = value; } }

		#endregion

		#region unity methods

		/// <summary>
		/// Start runs later than calls made right after the window is created. It only writes
		/// caption slots, so it does not overwrite the slots set by SetCommodity or SetAmount.
		/// </summary>
		void Start () 
		{
			this.m_ok_window.title_label_text 	= StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_SHORTEN      );
			this.m_ok_window.SetMessageLabelText( 1, StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_POSSESSION ) );
			this.m_ok_window.SetMessageLabelText( 2, StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_AMOUNT     ) );
			this.m_ok_window.SetMessageLabelText( 4, StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_USE        ) );
			this.m_ok_window.SetMessageLabelText( 6, StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_SET        ) );
			this.m_ok_window.ok_button_label_text = StringTable.GetStringTable( StringTable.TableData.UI_COMMON_OK               );
		}

		#endregion

		#region public methods

		// 商品セット
		public void SetCommodity( string name, int stack, int amount, int item_id )
		{
			// If the item id is unknown, slots 0 and 8 are left as they are.
			ItemElement shortening_item = GlobalResources.instance.itemData.find( item_id );
			if( shortening_item != null )
			{
				// The last argument is the total number of pieces. For example, a stack of 3
				// bought 2 times gives 6.
				this.m_ok_window.SetMessageLabelText( 0, string.Format( StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_SHORTENING_ITEM_BUY_RESULT_MESSAGE ), name, amount, shortening_item.jpName, stack * amount ) );
				this.m_ok_window.SetMessageLabelText( 8, string.Format( StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_SHORTENING_ITEM_BUY_RESULT_USE ), shortening_item.jpName ) );
			}
		}

		// 残アイテムと使用予定セット
		public void SetAmount( int buy_amount, int use_amount )
		{
			this.m_ok_window.SetMessageLabelText( 3, string.Format( StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_FARM_COUNT ), buy_amount ) );
			this.m_ok_window.SetMessageLabelText( 5, string.Format( StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_FARM_COUNT ), use_amount ) );
			// Slot 7 shows what is left after use. For example, buying 10 and using 4 shows 6, and
			// the value goes negative if use_amount is larger than buy_amount.
			this.m_ok_window.SetMessageLabelText( 7, string.Format( StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_FARM_COUNT ), buy_amount - use_amount ) );
		}

		#endregion
	}
}
