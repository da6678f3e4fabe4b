/*
 * Drives a craft category window builder through a fixed order: create the window, set its kind,
 * request categories, connect OK and Cancel, then return the window.
 */
using UnityEngine;


namespace MyRoom
{
    public class CreateCategorySelectWindowDirector
    {
        public CreateCategorySelectWindowDirector()
        {
        }

        public CreateCategorySelectWindow Create(ICreateCategorySelectWindowBuilder builder, MyRoomRecipeCategoryElement.CATEGORY category)
        {
            builder.CreateWindow();
            // Must come before SetFurnitureCategories, which reads the kind back from the window.
            builder.SetCreateKind(category);
            builder.SetFurnitureCategories();
            builder.SetOKButtonCommand();
            builder.SetCancelButtonCommand();

            return builder.GetCreateCategoryWindow();
        }
    }
    
}
