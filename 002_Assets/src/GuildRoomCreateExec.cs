using System;

/// <summary>
/// ギルドルームを開設する
/// </summary>
public static class GuildRoomCreateExec
{
	/// <summary>
	/// 開設コマンドを送る（結果は NetManager の "GuildRoomOpen" で受け取り、通信ダイアログを閉じて結果を表示する）
	/// </summary>
	public static void Create(Action<GuildManager.Result> result)
	{
		CommonUtilBase.CreateConnectDialog();
		CommonApi.GuildRoomOpenStart();
		result(GuildManager.Result.Close);
	}
}
