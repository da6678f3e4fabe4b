/*
 * Assembles the furniture-create menu by calling a builder's steps in a fixed order, window first
 * and GetWindow last, so each setter acts on a window that already exists.
 */
namespace MyRoom
{
	public class FurnitureCreateMenuWindowDirector
	{
		public FurnitureCreateMenuWindowDirector() {
		}

		public FurnitureCreateMenuWindow Create(IFurnitureCreateMenuWindowBuilder builder)
		{
			builder.CreateWindow();

			builder.SetCreateFurnitureAcceptManager();
			builder.SetWarehouseStack();
			builder.SetHousingLevel();
			builder.SetFurnitureListButtonCommand();
			builder.SetProductionSituation();
			builder.SetCloseButtonCommand();
			builder.SetFurnitureCreateButton_Material_Command();
			builder.SetFurnitureCreateButton_Gold_Command();
			return builder.GetWindow();
		}
	}
}
