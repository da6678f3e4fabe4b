/*
 * Builds the furniture list window by creating it, then setting the preview factory, the furniture
 * entries and the back action, in that order.
 */
namespace MyRoom
{
	public class FurnitureListWindowDirector
	{
		public FurnitureListWindowDirector() {
		}

		public FurnitureListWindow Create(IFurnitureListWindowBuilder builder)
		{
			builder.CreateWindow();

			builder.SetFurnitureStatusPreviewInfoFactory();
			builder.SetFurnitures();
			builder.SetBackButtonCommand();

			return builder.GetWindow();
		}
	}
}
