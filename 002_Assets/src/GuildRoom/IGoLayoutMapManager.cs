using System;

namespace GuildRoom
{
	// レイアウト画面（マップ）へ移動する
	public interface IGoLayoutMapManager
	{
		void GoLayoutMap(Action<ServerApiResult> dst);
	}
}
