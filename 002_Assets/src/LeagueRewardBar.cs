/*
 * Fills one league reward row with its point or rank text, its reward text and an optional "got
 * it" marker. Each public setter first applies one of two private layouts, which move and resize
 * the labels and turn the marker label on or off. It then writes the text from a reward element,
 * looking item names up in the global item data. A missing item or a non-positive gain blanks the
 * labels instead, so a reused bar never keeps text from an earlier entry.
 */
using UnityEngine;


public class LeagueRewardBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_pointLabel;
	[SerializeField]
	private UILabel m_itemLabel;
	[SerializeField]
	private UILabel m_getLabel;

	[SerializeField]
	private UISprite m_backSprite;

	/// <summary>
	/// Static, so the path can be read without an instance of the bar.
	/// </summary>
	public static string ResPath { get { return "ui/League/LeagueRewardBar"; } }

	/// <summary>
	/// 特定ポイント報酬情報をセット
	/// </summary>
	public void SetPointRewardInfo(LeaguePointRewardElement ele, bool get)
	{
		// ポイント報酬モード
		this.SetPointRewardMode();

		// The PV flag is tested before the GV flag. An element with neither flag leaves all three
		// labels empty.
		if (ele.isPvReward)
		{
			ItemElement Item	= GlobalResources.instance.itemData.find(ele.item_id);
			if (Item != null)
			{
				// 報酬テキスト
				m_pointLabel.text	= string.Format(StringTable.GetStringTable(StringTable.TableData.League5000), ele.need_point) + ":";
				m_itemLabel.text	= Item.jpName;
				// A count suffix is added only above one. For example, item_num 3 gives "Namex3",
				// while 1 gives just the name.
				if (ele.item_num > 1)
				{
					m_itemLabel.text	+= "x" + ele.item_num;
				}
				// The [ff0000] colour tag draws the claimed text in red. When get is false, the
				// marker is cleared.
				m_getLabel.text		= get ? "[ff0000]" + StringTable.GetStringTable(StringTable.TableData.League5052) : string.Empty;
			}
			else
			{
				// 報酬テキスト
				m_pointLabel.text	= string.Empty;
				m_itemLabel.text	= string.Empty;
				m_getLabel.text		= string.Empty;
			}
		}
		else if (ele.isGvReward)
		{
			// A GV row shows only for a positive gain. A gain of zero or below blanks the row.
			if (ele.gain_gp > 0)
			{
				// 報酬テキスト
				m_pointLabel.text	= string.Format(StringTable.GetStringTable(StringTable.TableData.League5019), ele.need_point) + ":";
				m_itemLabel.text	= string.Format(StringTable.GetStringTable(StringTable.TableData.GvG0818), ele.gain_gp);
				m_getLabel.text		= get ? "[ff0000]" + StringTable.GetStringTable(StringTable.TableData.League5052) : string.Empty;
			}
			else
			{
				// 報酬テキスト
				m_pointLabel.text	= string.Empty;
				m_itemLabel.text	= string.Empty;
				m_getLabel.text		= string.Empty;
			}
		}
		else
		{
			// 報酬テキスト
			m_pointLabel.text	= string.Empty;
			m_itemLabel.text	= string.Empty;
			m_getLabel.text		= string.Empty;
		}
	}

	/// <summary>
	/// PVランキング報酬情報をセット
	/// </summary>
	public void SetPvRankingRewardInfo(LeaguePvRankingRewardElement ele)
	{
		// ランキング報酬モード
		this.SetRankingRewardMode();

		// The success path never writes m_getLabel, but ranking mode has already disabled that
		// label, so any old text stays hidden.
		ItemElement Item	= GlobalResources.instance.itemData.find(ele.reward_item_id);
		if (Item != null)
		{
			// An equal minimum and maximum rank uses the one-argument format. Otherwise the
			// two-argument format gets both bounds, e.g. ranks 4 and 10.
			if (ele.reward_min_rank == ele.reward_max_rank)
			{
				// 報酬テキスト
				m_pointLabel.text	= string.Format(StringTable.GetStringTable(StringTable.TableData.League3349), ele.reward_min_rank);
			}
			else
			{
				// 報酬テキスト
				m_pointLabel.text	= string.Format(StringTable.GetStringTable(StringTable.TableData.League3350), ele.reward_min_rank, ele.reward_max_rank);
			}
			m_itemLabel.text	= Item.jpName;
			if (ele.reward_item_num > 1)
			{
				m_itemLabel.text	+= "x" + ele.reward_item_num;
			}
		}
		else
		{
			// 報酬テキスト
			m_pointLabel.text	= string.Empty;
			m_itemLabel.text	= string.Empty;
			m_getLabel.text		= string.Empty;
		}
	}

	/// <summary>
	/// GVランキング報酬情報をセット
	/// </summary>
	public void SetGvRankingRewardInfo(LeagueGvRankingRewardElement ele)
	{
		// ランキング報酬モード
		this.SetRankingRewardMode();

		// As with PV items, a non-positive gain blanks the row rather than showing a zero reward.
		if (ele.reward_gain_gp > 0)
		{
			if (ele.reward_min_rank == ele.reward_max_rank)
			{
				// 報酬テキスト
				m_pointLabel.text	= string.Format(StringTable.GetStringTable(StringTable.TableData.League3349), ele.reward_min_rank);
			}
			else
			{
				// 報酬テキスト
				m_pointLabel.text	= string.Format(StringTable.GetStringTable(StringTable.TableData.League3350), ele.reward_min_rank, ele.reward_max_rank);
			}
			m_itemLabel.text	= string.Format(StringTable.GetStringTable(StringTable.TableData.GvG0818), ele.reward_gain_gp);
		}
		else
		{
			// 報酬テキスト
			m_pointLabel.text	= string.Empty;
			m_itemLabel.text	= string.Empty;
			m_getLabel.text		= string.Empty;
		}
	}

	/// <summary>
	/// ランキング報酬情報をセット
	/// </summary>
	public void SetRankingRewardInfo(LeagueRankingRewardElement ele)
	{
		// ランキング報酬モード
		this.SetRankingRewardMode();

		// 報酬テキスト
		m_pointLabel.text	= string.Empty;
		// These resets are needed because the item text below is built by appending. Without them,
		// names from the previous entry would pile up.
		m_itemLabel.text	= string.Empty;
		m_getLabel.text		= string.Empty;
		if (ele.reward_min_rank == ele.reward_max_rank)
		{
			// 報酬テキスト
			m_pointLabel.text	= string.Format(StringTable.GetStringTable(StringTable.TableData.League3349), ele.reward_min_rank);
		}
		else
		{
			// 報酬テキスト
			m_pointLabel.text	= string.Format(StringTable.GetStringTable(StringTable.TableData.League3350), ele.reward_min_rank, ele.reward_max_rank);
		}

		ItemElement Item1	= GlobalResources.instance.itemData.find(ele.reward_item1_id);
		if (Item1 != null)
		{
			// テキスト
			m_itemLabel.text	+= Item1.jpName;
			if (ele.reward_item1_num > 1)
			{
				m_itemLabel.text	+= "x" + ele.reward_item1_num;
			}
		}
		ItemElement Item2	= GlobalResources.instance.itemData.find(ele.reward_item2_id);
		if (Item2 != null)
		{
			// The comma goes in only when something is already shown, so there is never a leading
			// comma. If item 1 is missing and item 2 exists, the label reads just "Name2".
			if (m_itemLabel.text != string.Empty)
			{
				m_itemLabel.text	+= ",";
			}
			// テキスト
			m_itemLabel.text	+= Item2.jpName;
			if (ele.reward_item2_num > 1)
			{
				m_itemLabel.text	+= "x" + ele.reward_item2_num;
			}
		}
		ItemElement Item3	= GlobalResources.instance.itemData.find(ele.reward_item3_id);
		if (Item3 != null)
		{
			if (m_itemLabel.text != string.Empty)
			{
				m_itemLabel.text	+= ",";
			}
			// テキスト
			m_itemLabel.text	+= Item3.jpName;
			if (ele.reward_item3_num > 1)
			{
				m_itemLabel.text	+= "x" + ele.reward_item3_num;
			}
		}
		// コイン
		if (ele.shop_coin > 0)
		{
			if (m_itemLabel.text != string.Empty)
			{
				m_itemLabel.text	+= ",";
			}
			// Unlike items, coins always carry an "x" count, even when the count is 1.
			m_itemLabel.text	+= StringTable.GetStringTable(StringTable.TableData.PVPSHOP_COIN) + "x" + ele.shop_coin;
		}
		// ガチャチケット
		if (ele.gacha_ticket > 0)
		{
			if (m_itemLabel.text != string.Empty)
			{
				m_itemLabel.text	+= ",";
			}
			// Tickets come last, after items and coins, with the same separator rule.
			m_itemLabel.text	+= StringTable.GetStringTable(StringTable.TableData.PVPSHOP_GACHA_TICKET) + "x" + ele.gacha_ticket;
		}
	}

	/// <summary>
	/// ポイント報酬モードにする
	/// </summary>
	private void SetPointRewardMode()
	{
		// The point label is right-aligned at x -170 and the item label left-aligned at x -175.
		// The points text therefore ends just where the item text begins, and the marker label is
		// shown.
		m_pointLabel.pivot							= UIWidget.Pivot.Right;
		m_pointLabel.transform.localPosition		= new Vector3(-170.0f, 0.0f, -1.0f);
		m_pointLabel.lineWidth						= 180;

		m_itemLabel.pivot							= UIWidget.Pivot.Left;
		m_itemLabel.transform.localPosition			= new Vector3(-175.0f, 0.0f, -1.0f);
		m_itemLabel.lineWidth						= 470;

		m_getLabel.enabled							= true;
	}

	/// <summary>
	/// ランキング報酬モードにする
	/// </summary>
	private void SetRankingRewardMode()
	{
		// The item label switches to right alignment, anchored at x 350, so reward lists end flush
		// at the row's right side. The marker label is hidden.
		m_pointLabel.pivot							= UIWidget.Pivot.Right;
		m_pointLabel.transform.localPosition		= new Vector3(-125.0f, 0.0f, -1.0f);
		m_pointLabel.lineWidth						= 230;

		m_itemLabel.pivot							= UIWidget.Pivot.Right;
		m_itemLabel.transform.localPosition			= new Vector3(350.0f, 0.0f, -1.0f);
		m_itemLabel.lineWidth						= 470;

		m_getLabel.enabled							= false;
	}
}
