/*
 * Sets the LayoutMapNo map-change element to 0, then reports GAMEAPIRESULT_OK to the callback
 * without waiting for or checking the change.
 */
using System;

namespace GuildRoom
{
	public class GoLayoutMapManager : IGoLayoutMapManager
	{
		public void GoLayoutMap(Action<ServerApiResult> dst)
		{
			CommonApi.MapChangeInConstElement("LayoutMapNo",0);
			dst(ServerApiResult.GAMEAPIRESULT_OK);
		}
	}
}
