/*
 * Fills one reward row with its rank or rank range and one line per rewarded item, then stretches
 * the background so the extra lines fit. The height read in Awake is the one-line baseline that
 * SetRewardInfo grows from.
 */
using System.Text;
using UnityEngine;

public class DefenseRankingRewardBar : MonoBehaviour
{
	[SerializeField]
	private UISprite _background;

	[SerializeField]
	private UILabel _rankLabel;

	[SerializeField]
	private UILabel _rewardLabel;

	private UISprite background => this._background;

	private UILabel rankLabel => this._rankLabel;

	private UILabel rewardLabel => this._rewardLabel;

	private float labelHeight => this.rewardLabel.transform.localScale.y;

	private float defaultHeight
	{
		get;
		set;
	}

	public float barHeight
	{
		get
		{
			return this.background.transform.localScale.y;
		}
		set
		{
			this.background.transform.SetLocalScaleY(value);
		}
	}

	private void Awake()
	{
		defaultHeight = barHeight;
	}

	public void SetRewardInfo(DefenseRankingRewardElement reward)
	{
		if (reward.reward_min_rank == reward.reward_max_rank)
		{
			rankLabel.text = string.Format(StringTable.GetStringTable(4585u), reward.reward_min_rank);
		}
		else
		{
			rankLabel.text = string.Format(StringTable.GetStringTable(4611u), reward.reward_min_rank, reward.reward_max_rank);
		}
		int num = 0;
		StringBuilder stringBuilder = new StringBuilder();
		// Items end at the array end or at the first zero id.
		for (int i = 0; i < reward.item.Length && reward.item[i] != 0; i++)
		{
			num++;
			ItemElement itemElement = GlobalResources.instance.itemData.find(reward.item[i]);
			if (num > 1)
			{
				stringBuilder.AppendLine();
			}
			stringBuilder.AppendFormat(StringTable.GetStringTable(4612u), itemElement.jpName, reward.item_num[i]);
		}
		rewardLabel.text = stringBuilder.ToString();
		// Each line after the first adds one label height: three items give defaultHeight plus two
		// label heights.
		if (num > 1)
		{
			float num2 = labelHeight * (num - 1);
			barHeight = defaultHeight + num2;
		}
	}
}
