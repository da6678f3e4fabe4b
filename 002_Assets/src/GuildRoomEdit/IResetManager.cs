using System;

namespace GuildRoomEdit
{
	/// <summary>保存データに戻すインターフェース</summary>
	public interface IResetManager
	{
		void Reset(Action dst);
	}
}
