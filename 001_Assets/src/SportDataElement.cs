/*
 * Holds one sports tournament master record and answers where a given time falls in its schedule.
 * The day counts and the two start dates set the entry, cancel, preliminary, finals and reward
 * windows. The round helpers walk tournament_process.preliminary_tournament_rounds in array order,
 * adding each offset to preliminary_start_date and treating a match as lasting battle_time
 * minutes. Every window is half-open: the start is included and the end is excluded.
 */
using UnityEngine;
using System;



/// <summary>
/// スポーツ大会データの格納クラス
/// 1つのマスター情報を格納する
/// </summary>
public class SportElement
{
	/// <summary>
	/// 大会タイプ列挙子
	/// </summary>
	public enum TournamentType : byte
	{
		kPvP = 1,	// PVP
		kGvG,		// GVG 
	};
	public int tournament_no;						// スポーツ大会NO
	public byte tournament_type;					// 大会タイプ
	public string tournament_name;					// 大会名
	public int process_no;							// 進行NO
	/// <summary>
	/// Must be set before any round helper or preliminary_start_time is used, because each of them
	/// dereferences it.
	/// </summary>
	public SportProcessElement tournament_process;	// 大会進行
	public int announcement_dates;					// 告知日数
	public int entry_period;						// 受付日数
	public int reward_acceptance_period;			// 報酬受取日数
	public DateTime preliminary_start_date;			// 予選開始日
	public int preliminary_held_days;				// 予選開催日数
	public DateTime finals_start_date;				// 決勝開始日
	public int finals_held_days;					// 決勝開催日数
	public int entry_cancel_period;					// エントリー受付キャンセル可能日数

	#region 追加プロパティ
	/// <summary>
	/// 予選開始時間補助プロパティ
	/// </summary>
	public DateTime preliminary_start_time { get{ return preliminary_start_date.Add (tournament_process.preliminary_tournament_rounds [0] );} }
	#endregion //追加プロパティ

	/// <summary>
	/// エントリー受付キャンセル期間チェック用補助処理
	/// </summary>
	/// <param name="now_time">現在時刻</param>
	/// <returns>true:期間内</returns>
	public bool IsEntryCancelPeriod(DateTime now_time)
	{
		// Example: the preliminary starts on the 10th at 00:00, entry_period is 3 and
		// entry_cancel_period is 1, which gives a cancel window from the 7th at 00:00 up to the
		// 8th at 00:00.
		DateTime start_time = preliminary_start_date.Add (new TimeSpan (-entry_period, 0, 0, 0));
		DateTime end_time = preliminary_start_date.Add (new TimeSpan (-entry_period + entry_cancel_period, 0, 0, 0));
		return (start_time <= now_time && now_time < end_time);
	}
	/// <summary>
	/// エントリー受付期間チェック用補助処理
	/// </summary>
	/// <param name="now_time">現在時刻</param>
	/// <returns>true:期間内</returns>
	public bool IsEntryPeriod(DateTime now_time)
	{
		DateTime start_time = preliminary_start_date.Add (new TimeSpan (-entry_period, 0, 0, 0));
		// The three-argument TimeSpan is (hours, minutes, seconds), so entry closes one hour
		// before preliminary_start_date, not one day. With the example above, entry runs from the
		// 7th at 00:00 to the 9th at 23:00.
		DateTime end_time = preliminary_start_date.Add (new TimeSpan (-1, 0, 0));
		return (start_time <= now_time && now_time < end_time);
	}
	/// <summary>
	/// 予選大会期間チェック用補助処理
	/// </summary>
	/// <param name="now_time">現在時刻</param>
	/// <returns>true:期間内</returns>
	public bool IsPreliminaryPeriod(DateTime now_time)
	{
		// Starts at the same one-hour-early point where IsEntryPeriod stops, so the two windows
		// meet with no gap and no overlap.
		DateTime start_time = preliminary_start_date.Add (new TimeSpan (-1, 0, 0));
		DateTime end_time = preliminary_start_date.Add (new TimeSpan(preliminary_held_days, 0, 0, 0));
		return (start_time <= now_time && now_time < end_time);
	}

	/// <summary>
	/// 決勝大会期間チェック用補助処理
	/// </summary>
	/// <param name="now_time">現在時刻</param>
	/// <returns>true:期間内</returns>
	public bool IsFinlasPeriod(DateTime now_time)
	{
		DateTime start_time = finals_start_date;
		DateTime end_time = finals_start_date.Add (new TimeSpan(finals_held_days, 0, 0, 0));
		return (start_time <= now_time && now_time < end_time);
	}

	/// <summary>
	/// 報酬受取期間チェック用補助処理
	/// </summary>
	/// <param name="now_time">現在時刻</param>
	/// <returns>true:期間内</returns>
	public bool IsRewardAcceptancePeriod(DateTime now_time)
	{
		// Begins exactly when the finals window ends.
		DateTime start_time = finals_start_date.Add (new TimeSpan(finals_held_days, 0, 0, 0));
		DateTime end_time = start_time.Add (new TimeSpan(reward_acceptance_period, 0, 0, 0));
		return (start_time <= now_time && now_time < end_time);
	}

	/// <summary>
	/// 予選もしくは、決勝大会期間チェック用補助処理
	/// </summary>
	/// <param name="now_time">現在時刻</param>
	/// <returns>true:期間内</returns>
	public bool IsDoringCompetition(System.DateTime now_time)
	{
		foreach(TimeSpan round in tournament_process.preliminary_tournament_rounds)
		{
			System.DateTime start_time = preliminary_start_date.Add (round);
			// The three-argument TimeSpan here is (hours, minutes, seconds), so battle_time counts
			// minutes.
			System.DateTime end_time = start_time.Add (new TimeSpan (0, tournament_process.battle_time, 0));
			if( start_time <= now_time && now_time < end_time )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 次に予選の試合が始まる時間を取得する
	/// </summary>
	/// <remark>現在時刻が先頭の時間よりも前の場合は、先頭の時間が返ります。</remark>
	/// <param name="now_time">現在時刻</param>
	/// <returns>次の試合が始まる時間</returns>
	public DateTime GetNextBattleStartTime(DateTime now_time)
	{
		for (int i = 0; i < tournament_process.preliminary_tournament_rounds.Length; ++i) 
		{
			// Example: round offsets are 10:00 and 12:00 from the start date. A now of 11:00 gives
			// 12:00, and a now of exactly 10:00 gives 10:00 because equality counts. A now of
			// 13:00 falls through to the last round, 12:00.
			DateTime check_time = this.preliminary_start_date + tournament_process.preliminary_tournament_rounds[i];
			if (now_time <= check_time)
			{
				return check_time;
			}
		}
		// Throws on an empty rounds array, as preliminary_start_time also does.
		return this.preliminary_start_date + tournament_process.preliminary_tournament_rounds[tournament_process.preliminary_tournament_rounds.Length-1];
	}

	/// <summary>
	/// 現在予選の大会で試合している場合に、その試合が終了する予定の時間を取得する
	/// </summary>
	/// <remark>現在時刻が予選開催終了時間以降だった場合は、最終ラウンドの終了時間が返ります</remark>
	/// <param name="now_time">現在時刻</param>
	/// <returns>試合終了予定の時間</returns>
	public DateTime GetNowBattleEndTime(DateTime now_time)
	{
		foreach(TimeSpan round in tournament_process.preliminary_tournament_rounds)
		{
			System.DateTime start_time = this.preliminary_start_date + round;
			System.DateTime end_time = start_time.Add( new TimeSpan(0,tournament_process.battle_time,0) );
			if( start_time <= now_time && now_time < end_time )
			{
				return end_time;
			}
		}
		// Reached before the first round, between rounds and after the last round, so any time
		// outside a match yields the last round's end.
		return this.preliminary_start_date + tournament_process.preliminary_tournament_rounds[tournament_process.preliminary_tournament_rounds.Length-1].Add( new TimeSpan(0,tournament_process.battle_time,0) );
	}

	/// <summary>
	/// 現在予選の大会のラウンド番号を取得する
	/// </summary>
	/// <remark>予選大会が開催中でない場合は、０となります</remark>
	/// <param name="now_time">現在時刻</param>
	/// <returns>現在予選の大会のラウンド番号</returns>
	public int GetNowRoundNumber(System.DateTime now_time)
	{
		for (int i = 0; i < tournament_process.preliminary_tournament_rounds.Length; ++i) 
		{
			TimeSpan round = tournament_process.preliminary_tournament_rounds[i];
			System.DateTime start_time = this.preliminary_start_date + round;;
			System.DateTime end_time = start_time.Add( new TimeSpan(0,tournament_process.battle_time,0) );
			// Only the end is tested, so the first round that has not yet finished wins. With
			// offsets 10:00 and 12:00 and a battle_time of 30, a now of 09:00 gives 1, 11:00 gives
			// 2 and 12:40 gives 0.
			if( now_time < end_time )
			{
				return i + 1;
			}
		}
		return 0;
	}
}
