/*
 * Lists ranking reward rows stacked top to bottom, or a no-reward message when there are none, and
 * closes itself through a back button. Init must be called before the back button is used, since
 * closing invokes the callback Init stores and then destroys the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DefenseRankingRewardWindow : UiPanelControl
{
	[SerializeField]
	private Transform barRoot;

	[SerializeField]
	private UILabel labelTitle;

	[SerializeField]
	private UILabel labelNonReward;

	[SerializeField]
	private UILabel labelBackButton;

	private DefenseRankingRewardBar[] rewardBars
	{
		get;
		set;
	}

	private Action resultAction
	{
		get;
		set;
	}

	protected override void Awake()
	{
		base.Awake();
		labelTitle.text = StringTable.GetStringTable(5725u);
		labelBackButton.text = StringTable.GetStringTable(1u);
		labelNonReward.text = StringTable.GetStringTable(3881u);
		SetFocus();
	}

	public void Init(Action resultAction, DefenseRankingRewardElement[] rankingRewards)
	{
		this.resultAction = resultAction;
		CreateRewardBarList(rankingRewards);
	}

	private void CreateRewardBarList(DefenseRankingRewardElement[] rankingRewards)
	{
		GameObject original = (GameObject)Resources.Load("ui/Defense/DefenseRankingRewardBar");
		rewardBars = new DefenseRankingRewardBar[rankingRewards.Length];
		float num = 0f;
		// Each bar sits directly below the previous one by its grown height: with heights 40 and
		// 60 the bars land at 0 and -40, and a third would go at -100.
		for (int i = 0; i < rankingRewards.Length; i++)
		{
			rewardBars[i] = CommonApiBase.CreatePreUI(original, barRoot).GetComponent<DefenseRankingRewardBar>();
			DefenseRankingRewardBar rewardBar = rewardBars[i];
			rewardBar.SetRewardInfo(rankingRewards[i]);
			Transform barTransform = rewardBar.transform;
			barTransform.SetLocalPosY(num);
			num -= rewardBar.barHeight;
		}
		if (rankingRewards.Length > 0)
		{
			this.labelNonReward.enabled = false;
		}
		else
		{
			this.labelNonReward.enabled = true;
		}
	}

	public override void OnBackKey()
	{
		ClickBackButton();
	}

	/// <summary>
	/// Matches the clicked object by name, so only a child named BackButton closes the window.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "BackButton":
			ClickBackButton();
			break;
		}
	}

	private void ClickBackButton()
	{
		resultAction();
		base.gameObject.SetActive(value: false);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void SetFocus()
	{
		// The back button's parent is the only focus target and is also registered as the cancel
		// button, so cancel input acts on it.
		UIFocusableComponent uIFocusableComponent = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		uIFocusableComponent.SetCancelButtonChange(labelBackButton.transform.parent.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		return new List<GameObject>
		{
			labelBackButton.transform.parent.gameObject
		};
	}
}
