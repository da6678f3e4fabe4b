using System;

namespace GuildRoomEdit
{
	/// <summary>撤去インターフェース</summary>
	public interface IRemovalManager
	{
		GuildRoom.Furniture furniture { get; set; }

		void Removal(Action dst);
	}
}
