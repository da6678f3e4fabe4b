using System;

namespace GuildRoomEdit
{
	/// <summary>配置家具クリアインターフェース</summary>
	public interface IClearManager
	{
		void Clear(Action dst);
	}
}
