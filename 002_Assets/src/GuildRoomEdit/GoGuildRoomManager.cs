/*
 * Opens the guild room layout session with the server while the connection count is raised, then
 * changes map to the "GuildRoomMapNo" entry whatever the result.
 */
namespace GuildRoomEdit
{
	public class GoGuildRoomManager : IGoGuildRoomManager
	{
		public GoGuildRoomManager()
		{
		}

		public void GoGuildRoom()
		{
			ConnectCounter.GetInstance().PlusCount();
			
			CommonApi.GuildRoomHouseLayoutStart(delegate (ServerApiResult result)
			{
				ConnectCounter.GetInstance().MinusCount();
				CommonApi.MapChangeInConstElement("GuildRoomMapNo",0);
			},false);
			
		}
	}
}
