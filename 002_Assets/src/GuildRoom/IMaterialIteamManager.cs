using System;

namespace GuildRoom
{
	// 資材アイテムの所持状況
	public interface IMaterialIteamManager
	{
		MaterialInfo material_info { get; }
		UnityEngine.Coroutine UpdateMaterialInfo(Action dst);
	}
}
