using UnityEngine;
using System;



/// <summary>
/// スポーツ大会進行データの格納クラス
/// 1つのマスター情報を格納する
/// </summary>
public class SportProcessElement
{
	public int tournament_process_no;				// 進行NO
	public byte tournament_type;					// 大会タイプ
	public int recipt_map;							// 申込受付エントランスマップ(multi-line-limit)
	public int edit_map;							// 編成受付エントランスマップ(multi-line-limit)
	public int preliminary_waiting_map;				// 予選待機エントランスマップ(multi-line-limit)
	public int inspe_map;							// 観戦エントランスマップ(multi-line-limit)
	public int team_max_limit;						// エントリー可能最大参加数(multi-line)
	public int period_limit;						// 予選成立ギルドランキング
	public byte battle_type;						// 対戦方式
	public int battle_map;							// 対戦マップ(multi-line)
	public int battle_time;							// 対戦時間
	public int battle_team_count;					// 対戦チーム値(multi-line)
	public int team_member_max;						// チームメンバー人数(multi-line)
	public int sub_member_max;						// サブメンバー人数(multi-line)
	public TimeSpan[] preliminary_tournament_rounds;// 予選トーナメントラウンド(8行固定)
	public string not_individual_entry_notes;		// 個人エントリー不可時の表示文言
	public string not_team_entry_notes;				// チームエントリー不可時の表示文言
	public string pre_entry_description;			// 申し込み画面内の説明文
	public string preliminary_description;			// 予選の表示文言
	public string finals_description;				// 決勝の表示文言

	public SportProcessElement()
	{
	}
}
