/*
 * Configures a housing menu window builder in a fixed order. It creates the window, assigns the
 * four menu bar commands and the five panel button commands, and then returns it.
 */
namespace MyRoom
{
	public class HousingMenuWindowDirector
	{
		public HousingMenuWindow Create( IHousingMenuWindowBuilder builder )
		{
			builder.CreateWindow();
			builder.SetPermissionButtonCommand();
			builder.SetRoomChangeButtonCommand();
			builder.SetModelRoomButtonCommand();
			builder.SetCloseButtonCommand();
			builder.SetFurnitureListButtonCommand();
			builder.SetFurnitureBuyButtonCommand();
			builder.SetFurnitureCreateButtonCommand();
			builder.SetFurnitureSaleButtonCommand();
			builder.SetChangeLayoutButtonCommand();

			return builder.GetWindow();
		}
	}
}
