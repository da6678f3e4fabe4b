namespace GuildRoom
{
	// 操作権限
	public interface IAuthorityManager
	{
		bool authority { get; }
		UnityEngine.Coroutine Update();
	}
}
