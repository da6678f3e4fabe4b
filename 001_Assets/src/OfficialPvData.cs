/*
 * Parses tournament records from binary data into a dictionary keyed by tournament_no. Each record
 * is localized as it is read. Every lookup then hides records whose permitLangCSV fails the locale
 * check. The date queries compare a given DateTime against the parsed date fields. Each window is
 * widened by one day at its end, because the dates carry no time of day.
 */
using System;
using System.Collections.Generic;
using Avabel;

public class OfficialPvData : DataDicAbstract<int, OfficialPvElement>
{
	public OfficialPvData()
	{
	}

	public override bool Create(byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}

	private int KeyGet(OfficialPvElement element)
	{
		return element.tournament_no;
	}

	private int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	//========== 広場統合 ここから.
	private OfficialPvElement ReadElement(BinaryStreamReader reader)
	{
		OfficialPvElement element = new OfficialPvElement();

		element.tournament_no					= reader.ReadInt();
		element.tournament_name					= reader.ReadShortString();
		// Dates are stored as eight-digit strings such as "20150603", which parse to midnight of
		// that day. ParseExact throws FormatException on any other shape.
		element.tournament_start_date			= DateTime.ParseExact(reader.ReadShortString(), "yyyyMMdd", null);
		element.tournament_end_date				= DateTime.ParseExact(reader.ReadShortString(), "yyyyMMdd", null);
		element.entry_description				= reader.ReadString();
		element.qualifying_start_date			= DateTime.ParseExact(reader.ReadShortString(), "yyyyMMdd", null);
		element.qualifying_end_date				= DateTime.ParseExact(reader.ReadShortString(), "yyyyMMdd", null);
		element.qualifying_rule_no				= reader.ReadInt();
		element.qualifying_description			= reader.ReadString();
		element.finalselection_end_date			= DateTime.ParseExact(reader.ReadShortString(), "yyyyMMdd", null);
		element.finalselection_rule_no			= reader.ReadInt();
		element.finalselection_description		= reader.ReadString();
		element.watch_max_num					= reader.ReadShort();
		// The loop count comes from the array that the OfficialPvElement constructor allocates,
		// which has 5 slots. The data must therefore hold exactly 5 ranking entries, followed by
		// exactly 5 battle-point entries.
		for (int i = 0; i < element.ranking_rewards.Length; i++ )
		{
			element.ranking_rewards[i].lank_upper_limit				= reader.ReadByte();
			element.ranking_rewards[i].lank_lower_limit				= reader.ReadByte();
			element.ranking_rewards[i].reward_item_no				= reader.ReadInt();
			element.ranking_rewards[i].reward_item_num				= reader.ReadByte();
		}
		for (int i = 0; i < element.battle_point_rewards.Length; i++)
		{
			element.battle_point_rewards[i].need_battle_point		= reader.ReadInt();
			element.battle_point_rewards[i].reward_item_no			= reader.ReadInt();
			element.battle_point_rewards[i].reward_item_num			= reader.ReadByte();
		}

		// The selection start date sits after the reward tables in the binary, not next to the
		// selection end date.
		element.finalselection_start_date			= DateTime.ParseExact(reader.ReadShortString(), "yyyyMMdd", null);

		// トーナメント表のバイナリに格納されているが、
		// 広場では使用していないのでスキップ
		reader.ReadString();
		reader.ReadString();
		reader.ReadString();
		reader.ReadString();
		reader.ReadShortString();

		// The type is stored as one byte and cast with no range check.
		element.tournament_type						= (OfficialPvElement.TournamentType)reader.ReadByte();
		// This short string is read only to move past it and is not stored.
		reader.ReadShortString();
		element.limit_level_lower 					= reader.ReadInt();
		element.limit_level_upper 					= reader.ReadInt();

		// These two fields are read only while the reader still has data. Without them, shopNo
		// stays 0 and permitLangCSV stays null.
		if (!reader.endOfStream)
		{
			element.shopNo								= reader.ReadInt();
			element.permitLangCSV = reader.ReadShortString();
		}

		// For any language other than Japanese, the texts read from the binary are replaced by
		// table entries when those entries exist. For example, tournament 12 looks up
		// "OfficialPv12_1" to "OfficialPv12_4" for the name and the three descriptions. A missing
		// key keeps the binary text.
		if (StringTable.languageType != LanguageType.Japanese)
		{
			string value;
			if (StringTable.XlsDataDictionary.TryGetValue("OfficialPv" + element.tournament_no + "_1", out value))
			{
				element.tournament_name = value;
			}
			if (StringTable.XlsDataDictionary.TryGetValue("OfficialPv" + element.tournament_no + "_2", out value))
			{
				element.entry_description = value;
			}
			if (StringTable.XlsDataDictionary.TryGetValue("OfficialPv" + element.tournament_no + "_3", out value))
			{
				element.qualifying_description = value;
			}
			if (StringTable.XlsDataDictionary.TryGetValue("OfficialPv" + element.tournament_no + "_4", out value))
			{
				element.finalselection_description = value;
			}
		}
		return element;
	}
	//========== 広場統合 ここまで.

	//=========== クライアント構成共通 ここから.
	//広場 and クライアント共通
	public OfficialPvElement find(int in_tournament_no)
	{
		OfficialPvElement element = FindInternal(in_tournament_no);
		if (element.isPermitLocale)
		{
			return element;
		}
		else
		{
			return null;
		}
	}

	//広場 and クライアント共通
	public OfficialPvElement GetTournamentBeingHeld(DateTime dateTime)
	{
		// Returns the first permitted record whose window holds dateTime. Both bounds are
		// inclusive. The end bound is midnight after the end day: an end date of 20150603 accepts
		// times up to 2015-06-04 00:00.
		return FindInternal((check) =>
		{
			return check.isPermitLocale
				&& dateTime >= check.tournament_start_date
				&& dateTime <= check.tournament_end_date.AddDays(1);
		});
	}

	// 開催中の全てのトーナメントを返す(ショップ情報でフィルタあり).
	public OfficialPvElement[] GetTournamentsBeingHeld(DateTime dateTime, int[] shopNos)
	{
		List<OfficialPvElement> list = FindAllInternal((check) =>
		{
			return check.isPermitLocale
				&& Array.Exists(shopNos, no => no == 0 || no == check.shopNo)
				&& dateTime >= check.tournament_start_date
				&& dateTime <= check.tournament_end_date.AddDays(1);
		});

		return list.ToArray();
	}

	// 選出期間終了後からトーナメント終了までの全てのトーナメントを返す.
	public OfficialPvElement[] GetTournamentsGracePeriod(DateTime dateTime)
	{
		// The grace window runs from midnight at the start of the selection end day to midnight
		// after the tournament end day, both inclusive.
		List<OfficialPvElement> list = FindAllInternal((check) =>
		{
			return check.isPermitLocale
				&& dateTime >= check.finalselection_end_date
				&& dateTime <= check.tournament_end_date.AddDays(1);
		});

		return list.ToArray();
	}

	//=========== マイページ表示データ ここから.
	// アイコン表示
	public OfficialPvElement[] GetTournamentIconPeriod(DateTime dateTime)
	{
		// This window is the same as the grace window but starts one day later.
		List<OfficialPvElement> list = FindAllInternal((check) =>
		{
			return check.isPermitLocale
				&& dateTime >= check.finalselection_end_date.AddDays(1)	// 終了日や終了時刻は本選とかわらないので +1. ex)2015/06/03本選終了なら 2015/06/04タイトル終了.
				&& dateTime <= check.tournament_end_date.AddDays(1);		
		});

		return list.ToArray();
	}
	//=========== マイページ表示データ ここまで.
}
