/*
 * ログボ用のUtilクラス
 */
using UnityEngine;


/// <summary>
/// Static helpers that turn a running gain count into a position within a cycle and build the login
/// bonus notice window.
/// </summary>
public sealed class LoginBonusUtil
{
//--------------------------------------------------
#region static method

	// ボーナスゲイン数から日数を割り出す処理
	public static int GetGainCount( int total_gain )
	{
		int ret_count = 0;
		if( total_gain != 0 )
		{
			// Positions run 1 to 7: 15 gives 1, and 14 gives 0, which becomes 7; an input of zero
			// returns 0.
			ret_count = total_gain % 7;
			if( ret_count == 0 )
			{
				ret_count = 7;
			}
		}
		
		return ret_count;
	}

	// 期間最終日のデータが何日かを取得する処理
	public static int GetFinalDay()
	{
		// ログボ終了日をデータから取得する
		int finalDay = 360;
		// If the data has no final-day entry, 360 stays as the fallback.
		LoginBonussElement endBonus = GlobalResources.instance.loginBonussData.getFinalDay();
		if(endBonus != null)
		{
			finalDay = endBonus.day;
		}

		return finalDay;
	}

	//全体のログボを元に自身の日数取得
	public static int GetTotalGainCount( int total_gain )
	{
		// Unlike GetGainCount, zero input returns 1. With a final day of 360, an input of 361
		// gives 1 and 720 gives 360.
		int ret_count = 1;
		if( total_gain != 0 )
		{
			int finalDay = GetFinalDay();
			ret_count = total_gain % finalDay;
			if( ret_count == 0 )
			{
				ret_count = finalDay;
			}
		}
		
		return ret_count;
	}
	
	// 最終日を超えた2周目かどうか
	public static bool Is2ndCycle(int total_gain)
	{
		int finalDay = GetFinalDay();
		// The comparison is strict, so a gain equal to the final day still counts as the first
		// cycle.
		return 	total_gain > finalDay;
	}


	public static OkWindowLoginBonusNotify CreateOkWindowLoginBonusNotify(
		System.Action<bool> result,
		string title,
		bool isSendMailBonus,
		LoginBonussElement nowBonus,
		LoginBonussElement nextBonus,
		bool isTotalBonus,
		int loginDay,
		bool nowBonusIs2ndCycle,
		bool nextBonusIs2ndCycle)
	{
		string message = StringTable.GetStringTable((StringTable.TableData)402);
		// もしメールボックスが満杯だったら警告メッセージを追記
		if (isSendMailBonus)		// ログボ未受け取りの場合　景品をメールボックスに送った場合
		{
			// The warning goes on its own line and is tinted with a colour tag.
			message = message + "\n[ff0000]" + StringTable.GetStringTable((StringTable.TableData)403);
		}

		string okMessage = StringTable.GetStringTable((StringTable.TableData)404);
		string pointText = string.Empty;
		if (isTotalBonus)
		{
			// 累計ログイン○日目
			pointText = string.Format(StringTable.GetStringTable((StringTable.TableData)401), loginDay);
		}
		else
		{
			// 連続ログイン○日目
			pointText = string.Format(StringTable.GetStringTable((StringTable.TableData)400), loginDay);
		}

		// The callback is wrapped so that a null result handler is tolerated.
		OkWindowLoginBonusNotify window = OkWindowLoginBonusNotify.Create(
			(bool ret) =>
		{
			if (result != null)
			{
				result(ret);
			}
		},
		title,
		message,
		okMessage,
		nowBonus,
		nextBonus,
		pointText,
		nowBonusIs2ndCycle,
		nextBonusIs2ndCycle
		);

		return window;
	}
#endregion
//--------------------------------------------------
}
