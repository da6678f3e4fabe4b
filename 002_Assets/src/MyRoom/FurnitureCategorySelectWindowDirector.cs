/*
 * Drives a category-select window builder in a fixed order: create the window, fill its
 * categories, wire the OK and Cancel buttons, then return it.
 */
namespace MyRoom
{
	public class FurnitureCategorySelectWindowDirector
	{
		public FurnitureCategorySelectWindowDirector() {
		}

		public FurnitureCategorySelectWindow Create(IFurnitureCategorySelectWindowBuilder builder)
		{
			builder.CreateWindow();

			builder.SetFurnitureCategories();
			builder.SetOKButtonCommand();
			builder.SetCancelButtonCommand();

			return builder.GetWindow();
		}
	}
}
