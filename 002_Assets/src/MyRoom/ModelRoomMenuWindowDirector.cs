/*
 * Runs a model room menu builder in order, setting the go-model-room manager before the menu bar
 * commands and the model room list.
 */
namespace MyRoom
{
	public class ModelRoomMenuWindowDirector
	{
		public ModelRoomMenuWindow Create( IModelRoomMenuWindowBuilder builder )
		{
			builder.CreateWindow();
			builder.SetGoModelRoomManager();
			builder.SetHousingButtonCommand();
			builder.SetPermissionButtonCommand();
			builder.SetRoomChangeButtonCommand();
			builder.SetCloseButtonCommand();
			builder.SetModelRooms();

			return builder.GetWindow();
		}
	}
}
