/*
 * Static helpers that turn guild data into display text and checks: skill name lists, style
 * descriptions with level bonuses, style unlock tests, last-login labels, message headers and
 * wrapped comments, and the application policy list. The style methods share one lookup chain: a
 * player's style exp is found via GetGuildStyleStatusInfo, then turned into a level row by
 * guildStyleLevelData.find(style_no, exp), which supplies bonuses or a level.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// ギルド用ユーティリティ
/// </summary>
public sealed class GuildUtil{

	//-------------------------------------------
	// スキルに関する情報
	//-------------------------------------------

	/// <summary>
	/// ギルドスキルのストリング変換
	/// </summary>
	/// <param name="_guildSkillNo">ギルドスキルナンバー郡</param>
	/// <param name="_header">ヘッダ文字</param>
	/// <param name="_footer">フッタ文字</param>
	/// <returns>ギルドスキルストリング</returns>
	public static string ConvertGuildSkillString( int[] _guildSkillNo, string _header, string _footer ){

		string ret_string = string.Empty;

		if( _guildSkillNo != null ){
			// Each number is looked up on its own; numbers with no skill row are skipped, and a
			// null array yields an empty string.
			foreach( int num in _guildSkillNo ){
				GuildSkillElement element = GlobalResources.instance.guildSkillData.find( num );
				if( element != null ){
					ret_string += _header + element.skill_name + _footer;
				}
			}
		}
		return ret_string;
	}

	/// <summary>
	/// ギルドスキル解説の取得
	/// </summary>
	/// <param name="_guildStyle">ギルドスタイル要素</param>
	/// <param name="_styleStatus">スタイルステータス情報</param>
	/// <returns></returns>
	public static string CreateGuildStyleDescription( GuildStyleElement _guildStyle, GuildStyleStatusInfo? _styleStatus ){

		string ret_string = string.Empty;

		if( _guildStyle != null ){

			// With no status entry the exp counts as 0, so the level row for zero exp is used.
			int exp = _styleStatus != null ? ((GuildStyleStatusInfo)_styleStatus).exp : 0;
			GuildStyleLevelElement level = GlobalResources.instance.guildStyleLevelData.find( _guildStyle.style_no, exp );

			float value1 = level != null ? level.effect_bonus1 : 0.0f;
			float value2 = level != null ? level.effect_bonus2 : 0.0f;

			// 値が入っているなら反映
			if( _guildStyle.effect_value1 > 0.0f &&
				_guildStyle.effect_value2 > 0.0f){
				// Base effect plus level bonus is shown as a rounded percentage: 0.10 + 0.05 gives
				// RoundToInt(15.0) = 15. Both placeholders are filled only when both base values
				// are positive; otherwise only the first is.
				ret_string += string.Format( _guildStyle.style_description, Mathf.RoundToInt( ((_guildStyle.effect_value1 + value1)*100.0f )),
																			Mathf.RoundToInt( ((_guildStyle.effect_value2 + value2)*100.0f )));
			}
			else{
				ret_string += string.Format( _guildStyle.style_description, Mathf.RoundToInt( ((_guildStyle.effect_value1 + value1)*100.0f )) );
			}
		}
		return ret_string;
	}

	/// <summary>
	/// ギルドスタイルの開放条件判定
	/// </summary>
	/// <param name="_guildStyle">ギルドスタイル要素</param>
	/// <param name="_styleStatusInfo">スタイルステータス情報</param>
	/// <returns></returns>
	public static bool isEnableGuildStyle( GuildStyleElement _guildStyle, GuildStyleStatusInfo[] _styleStatusInfo ){

		bool ret_b = true;

		if( _guildStyle != null ){

			// ギルドスタイル開放必要情報
			StyleUnlockInfo[] unlock = new StyleUnlockInfo[1]{_guildStyle.unlock_info};
			// The single unlock_info is wrapped in a one-element array, so this loop runs exactly
			// once.
			foreach( StyleUnlockInfo info in unlock ){

				// 前提条件スタイル
				GuildStyleElement style = GlobalResources.instance.guildStyleData.find( info.style_no );
				// If the prerequisite style is not found, the check is skipped and the result
				// stays true.
				if( style != null ){
					GuildStyleStatusInfo? statusInfo = GetGuildStyleStatusInfo( _styleStatusInfo, style );
					int exp = statusInfo != null ? ((GuildStyleStatusInfo)statusInfo).exp : 0;
					GuildStyleLevelElement level = GlobalResources.instance.guildStyleLevelData.find( style.style_no, exp );

					// A style with no matching level row counts as level 1.
					int lv = level == null ? 1 : level.style_lv;
	
					if( lv >= info.style_lv ){
						// Trueのまま
					}else{
						// Falseへ
						ret_b = false;
						break;
					}
				}
			}
		}else{
			// A null style is never enabled.
			ret_b = false;
		}

		return ret_b;
	}

	/// <summary>
	/// ギルドスタイルステータス情報の取得
	/// </summary>
	/// <param name="_styleStatusInfo">スタイルステータス情報群</param>
	/// <param name="_guildStyle">ギルドスタイル要素</param>
	/// <returns>ギルドスタイルステータスの情報</returns>
	public static GuildStyleStatusInfo? GetGuildStyleStatusInfo( GuildStyleStatusInfo[] _styleStatusInfo, GuildStyleElement _guildStyle ){

		GuildStyleStatusInfo? ret_info = null;

		if( _styleStatusInfo != null &&
			_guildStyle != null ){
			// The loop does not break, so if several entries share the style number the last one
			// is returned; null means none matched or an argument was null.
			foreach( GuildStyleStatusInfo info in _styleStatusInfo ){
				if( info.style_no == _guildStyle.style_no ){
					ret_info = info;
				}
			}
		}
		return ret_info;
	}

	/// <summary>
	/// ギルドメンバーの最終ログイン時間を文字列で返す
	/// </summary>
	/// <param name="_login_date">情報</param>
	public static string GetLastLoginTimeString( DateTime _login_date )
	{
		string ret_str = "-----";

		// 最終ログイン情報が記されているなら
		if( _login_date.Ticks > 0 ){

			// 現時刻と最終ログイン時刻の差分取得
			TimeSpan diff_time = DateTime.Now - _login_date;
			// Days are capped at 8 so anything from 8 days up shares one label; a future date
			// gives negative days, clamped to 0.
			int day = Mathf.Clamp( diff_time.Days, 0, 8 );
			// Hours are clamped to at least 1, so 30 minutes ago shows as 1 hour; with day 0,
			// Hours is the whole gap.
			int hour = Mathf.Clamp( diff_time.Hours, 1, 24 );

			// 結果表示
			if( day >= 8 ){
				ret_str = StringTable.GetStringTable( (StringTable.TableData)684 );
			} else if( day >= 1 ){
				ret_str = string.Format( StringTable.GetStringTable( (StringTable.TableData)685 ), day );
			} else{
				ret_str = string.Format( StringTable.GetStringTable( (StringTable.TableData)686 ), hour );
			}
		}
		
		return ret_str;
	}

	//===========================================
	//　ギルドメッセージ関係
	//===========================================
	/// <summary>
	/// ギルドメッセージ要素から、ギルドメッセージ名とタイムスタンプ情報を取得する
	/// </summary>
	/// <param name="ele">GuildMessageElement要素</param>
	/// <returns>ギルドメッセージ情報の第一行</returns>
	public static string GetGuildMessageNameString(GuildMessageElement ele)
	{
		string ret_str = ele.name;
		// The timestamp in parentheses is appended only when update_date is set.
		if( ele.update_date.Ticks > 0 ){
			ret_str += string.Format( "({0})", ele.update_date.ToString("yyyy/MM/dd HH:mm") );
		}
		return ret_str;
	}

	/// <summary>
	/// ギルドメッセージからコメント内容を取得して、文字数を制限する。
	/// </summary>
	/// <param name="ele">GuildMessageElement要素</param>
	/// <returns>制限文字数を含んだギルドメッセージコメント情報</returns>
	public static string GetGuildMessageCommentString(GuildMessageElement ele,int chrsPerLine,int textMax)
	{

		string ret_str = ele.message;
		ret_str = NGUITools.StripSymbols( ret_str, "*" );

		// 文字数制限では
		if(textMax > 0 && ret_str.Length > textMax){
			// Truncation happens before wrapping, so the inserted newlines are not counted against
			// textMax.
			ret_str = ret_str.Remove(textMax);
		}

		// 空白が２連続かしていされた場合、文字数で改行させる
		if(chrsPerLine > 0 && (ret_str.Contains("  ") || ret_str.Length > chrsPerLine)){
			//文字数による改行
			int lines = ret_str.Length / chrsPerLine;
			if(ret_str.Length%chrsPerLine == 0){
				lines--;
			}
			for(int Count=0;Count<lines;Count++){
				// Each earlier newline shifts later positions by one, hence the +Count: for length
				// 10 and 4 per line, breaks go at 4 then 9, giving "abcd\nefgh\nij".
				ret_str = ret_str.Insert((Count+1)*chrsPerLine+Count,"\n");
			}
		}

		return ret_str;
	}

	//=================================
	// ギルド申請条件関係
	//=================================
	/// <summary>
	/// ギルド申請条件を取得。
	/// </summary>
	/// <returns>ギルド申請条件情報</returns>
	public static string[] GetGuildPolicyList()
	{
		// A new five-entry array is built on each call from the string table.
		string[] ret_str = new string[5];
		ret_str[0] = StringTable.GetStringTable((StringTable.TableData)868);
		ret_str[1] = StringTable.GetStringTable((StringTable.TableData)869);
		ret_str[2] = StringTable.GetStringTable((StringTable.TableData)870);
		ret_str[3] = StringTable.GetStringTable((StringTable.TableData)871);
		ret_str[4] = StringTable.GetStringTable((StringTable.TableData)872);
		return ret_str;
	}

	/// <summary>
	/// 現在のポリシー設定文字列から、Indexを返す。ポップアップ初期表示のリストの初期値に使用する。
	/// </summary>
	/// <param name="policyStr">ギルドポリシー文字列</param>
	/// <returns>引数に対応した条件文字配列要素</returns>
	public static int GetGuildPolicyIndex(string policyStr)
	{
		string[] policyList = GetGuildPolicyList();
		for(int Count=0;Count<policyList.Length;Count++)
		{
			// Matching is against the table text, so a string that matches no entry falls back to
			// index 0.
			if(policyStr == policyList[Count])
			{
				return Count;
			}
		}
		return 0;
	}
}
