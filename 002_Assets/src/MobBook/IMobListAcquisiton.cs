using UnityEngine;

namespace MobBook
{
	//! モンスター一覧の取得
	public interface IMobListAcquisiton
	{
		MobBar.BarMetaData[] mobs { get; }

		//! 更新開始
		Coroutine UpdateStart(System.Action dst);
	}
}
