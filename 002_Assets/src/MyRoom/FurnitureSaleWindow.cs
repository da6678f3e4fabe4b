/*
 * Furniture sale window with a possession list and a sale list. Each bar in either list first
 * opens a status preview, and only a yes runs the base select or sale command. Awake replaces the
 * back button's window-change component with an action component and wires both preview commands.
 * SetFurnitureStatusPreviewInfoFactory and SetBackButtonCommand rely on those objects, so they
 * must run after Awake. Each selection change rebuilds the sale set, the total price and the sale
 * button state. The sale button passes the set to a confirmation window and hides this window.
 */
using UnityEngine;
using System;
using GuildRoom;

namespace MyRoom
{
	public class FurnitureSaleWindow : GuildRoom.FilterSortFurnitureSaleWindow
	{
		private FurnitureSaleBarCommandPreview m_select_preview_command = null;
		private FurnitureSaleBarCommandPreview m_sale_preview_command = null;

		public static FurnitureSaleWindow Create()
		{
			return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/MyRoom/FurnitureSaleWindow" )
				.GetComponent<FurnitureSaleWindow>();
		}

		protected override void Awake()
		{
			base.Awake();

			// The back button then runs the action given to SetBackButtonCommand instead of the
			// base window change.
			Destroy( back_button.GetComponent<ChangeWindowComponent>() );
			back_button.AddComponent<ActionCommandComponent>();

			total_value_label_text = "";

			gp_label_text = StringTable.GetStringTable( StringTable.TableData.MyRoom_Gp );

			gp_value_label_text = "";

			// Each preview command is also kept in a field here, so the status preview factory can
			// be assigned to it later.
			select_preview_command = m_select_preview_command = new FurnitureSaleBarCommandPreview
			(
				gameObject,
				select_command,
				StringTable.GetStringTable( StringTable.TableData.MyRoom_FurnitureSaleWindow_SelectCommandPreview_YesButtonText )
			);

			sale_preview_command = m_sale_preview_command = new FurnitureSaleBarCommandPreview
			(
				gameObject,
				sale_command,
				StringTable.GetStringTable( StringTable.TableData.MyRoom_FurnitureSaleWindow_SaleCommandPreview_YesButtonText )
			);

			possession_list.bar_command = m_select_preview_command;
			sale_list.bar_command = m_sale_preview_command;
		}

		protected override void SelectBarCallBack()
		{
			// Copies the selector's chosen furniture into a fresh array, which replaces the sale
			// manager's furniture set.
			Furniture[] furnitures = new Furniture[ furniture_selecter.select_datas.Length ];

			for ( int i = furnitures.Length - 1; i >= 0; i-- )
			{
				furnitures[ i ] = furniture_selecter.select_datas[ i ].furniture;
			}

			if ( sale_manager != null )
			{
				sale_manager.furnitures = furnitures;
			}

			var total_sell_price = 0;
			foreach ( var furniture in furnitures )
			{
				var item = furniture.item_element;
				if ( item == null )
				{
					continue;
				}
				
				total_sell_price += item.sellPrice;
			}
			
			SetTotalGPText( total_sell_price );

			// With nothing selected, the sale button is disabled and greyed and the message label
			// is hidden.
			bool exist_sale_count = furnitures.Length > 0;

			sale_button.GetComponent<UIButton>().isEnabled = exist_sale_count;
			sale_button_label_color = exist_sale_count ? Color.white : Color.gray;
			message_label_active = exist_sale_count;
			
			UpdateFocusObject();
		}

		public void SetFurnitureStatusPreviewInfoFactory( IStatusPreviewInfoFactory factory )
		{
			m_select_preview_command.status_preview_info_factory = factory;
			m_sale_preview_command.status_preview_info_factory = factory;
		}

		public void SetBackButtonCommand( Action dst )
		{
			back_button.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				Destroy( gameObject );
			};
		}
		
		public override void SetGP( long value )
		{
			gp_value_label_text = string.Format( StringTable.GetStringTable( StringTable.TableData.MyRoom_FurnitureSaleConfirmationWindow_TotaliAmount_Format ), value );
		}
		
		protected override void SetTotalGPText( int value )
		{
			total_value_label_text = string.Format( StringTable.GetStringTable( StringTable.TableData.MyRoom_FurnitureSaleConfirmationWindow_TotaliAmount_Format ), value );
		}

		protected override void ClickSaleButton()
		{
			FurnitureSaleConfirmationWindow.Create( OnConfirmationWindowClose, sale_manager.furnitures );
			gameObject.SetActive( false );
		}
	}
}
