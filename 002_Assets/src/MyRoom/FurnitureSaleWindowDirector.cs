/*
 * Runs a furniture sale window builder through a fixed sequence of setup calls, then returns the
 * window the builder produced.
 */
using GuildRoom;

namespace MyRoom
{
	public class FurnitureSaleWindowDirector
	{
		public FurnitureSaleWindow Create( IFurnitureSaleWindowBuilder builder )
		{
			builder.CreateWindow();
			builder.SetSaleManager();
			builder.SetFurnitureStatusPreviewInfoFactory();
			builder.SetFurnitures();
			builder.SetBackButtonCommand();
			builder.SetPossessionMoney();
			
			return builder.GetWindow();
		}
	}
}
