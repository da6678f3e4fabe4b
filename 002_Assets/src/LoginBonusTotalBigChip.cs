/*
 * A larger cumulative-login chip that adds item name and count labels to the base chip. It writes
 * a localized day label and grays both labels whenever the base enters its stamped or dark state.
 */
using UGUI;
using UnityEngine;

public class LoginBonusTotalBigChip : LoginBonusTotalChip
{
	[SerializeField] private UILabel labelItemName = null;
	[SerializeField] private UILabel labelItemCount = null;

	/// <summary>
	/// Only the setter is overridden: it formats the day through the TODAY_DAY table string and
	/// stores it in m_day.
	/// </summary>
	public override int Day
	{
		set
		{
			if (m_DayLabel != null)
			{
				m_DayLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TODAY_DAY), value);
			}

			m_day = value;
		}
	}

	public override int Count
	{
		set
		{
			// The base handling runs first, and then the count label shows "×N".
			base.Count = value;

			if (labelItemCount != null)
			{
				labelItemCount.text = "×" + (value);
			}
		}
	}

	public override void SetBonusInfo(LoginBonussElement bonus, int day, int totalLoginGainCnt, bool is2ndCycle)
	{
		// The base fills the shared chip parts before the name label is chosen here.
		base.SetBonusInfo(bonus, day, totalLoginGainCnt, is2ndCycle);

		if (bonus != null)
		{
			int itemNo = bonus.item_no;
			int itemNum = bonus.item_num;
			int shopCoin = bonus.gain_shop_coin;
			int gachaTicket = bonus.gain_gacha_ticket;
			//繰り返しの場合は報酬に増加値を加える
			bonus.GetBonusDetailInfo(is2ndCycle, out itemNo, out itemNum, out shopCoin, out gachaTicket);

			// The name follows a priority: item name first, then shop coin, then gacha ticket
			// (read from the bonus field itself); only the first match writes the label.
			if (itemNo > 0)
			{
				ItemElement itemelem = GlobalResources.instance.itemData.find(itemNo);
				if (itemelem != null && labelItemName != null)
				{
					labelItemName.text = itemelem.jpName;
				}
			}
			else if (shopCoin > 0)
			{
				if (labelItemName != null)
				{
					labelItemName.text = StringTable.GetStringTable(StringTable.TableData.SHOP_POINT);
				}
			}
			else if (bonus.gain_gacha_ticket > 0)
			{
				if (labelItemName != null)
				{
					labelItemName.text = StringTable.GetStringTable(StringTable.TableData.GACHA_TICKET);
				}
			}
		}
	}

	public override void StampIcon_SetHide(bool _hide)
	{
		base.StampIcon_SetHide(_hide);

		Color col = Color.white;
		Color cnt_col = Color.yellow;

		//スタンプ表示中ならグレー
		if (!_hide)
		{
			col = cnt_col = Color.gray;
		}

		if (labelItemName != null) { labelItemName.color = col; }
		if (labelItemCount != null) { labelItemCount.color = cnt_col; }
	}
	
	public override void ChangeColorImage(bool isDark)
	{
		base.ChangeColorImage(isDark);

		Color col = Color.white;
		Color cnt_col = Color.yellow;

		//隠す状態ならグレー
		if (isDark)
		{
			col = cnt_col = Color.gray;
		}

		if (labelItemName != null) { labelItemName.color = col; }
		if (labelItemCount != null) { labelItemCount.color = cnt_col; }
	}

	protected override void OnTweenScaleFinish()
	{
		base.OnTweenScaleFinish();

		// When the scale tween ends, the chip is forced into its dark state.
		ChangeColorImage(true);
	}
}
