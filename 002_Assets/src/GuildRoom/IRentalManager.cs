using System;

namespace GuildRoom
{
	// 施設のレンタル
	public interface IRentalManager
	{
		int id { get; set; }
		int frame_index { set; }
		int day { set; }
		bool is_new_rental { set; }
		UnityEngine.Coroutine Rental(Action<ServerApiResult> dst);
	}
}
