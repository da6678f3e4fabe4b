/*
 * Builds a recipe select window by running the builder's steps in a fixed order, creating the
 * window first and returning it from GetWindow last.
 */
using UnityEngine;

namespace MyRoom {
	public class RecipeSelectWindowDirector {
		public RecipeSelectWindow Create(IRecipeSelectWindowBuilder builder) {
			builder.CreateWindow();
			builder.SetFurnitureCreateManager();
			builder.SetFurnitureStatusPreviewInfoFactory();
			builder.SetRecipes();
			builder.SetPossessionG();
			builder.SetCloseButtonCommand();
			builder.SetDeliverButtonCommand();
			builder.SetShopReturnCommand();
			return builder.GetWindow();
		}
	}
}
