using UnityEngine;

namespace GuildRoomMining
{
	/// <summary>
	/// ギルドルーム採掘場テキスト管理
	/// </summary>
	public class ITextManager
	{
		/// <summary>
		/// 総力の情報テキスト
		/// </summary>
		public virtual string mightiness_info
		{
			get { return string.Empty; }
		}
		
		/// <summary>
		/// 行動名テキスト
		/// </summary>
		public virtual string action_name
		{
			get { return string.Empty; }
		}
		
		/// <summary>
		/// ギルドルーム素材獲得タイトルテキスト
		/// </summary>
		public virtual string guild_room_material_get_message
		{
			get { return string.Empty; }
		}		
	}
}
