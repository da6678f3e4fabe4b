using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildSkillDetail : UiPanelControl
{
	[SerializeField]
	private UILabel SkillNameLabel;

	[SerializeField]
	private UISprite SkillTexture;

	[SerializeField]
	private UILabel SkillDetailLabel;

	[SerializeField]
	private UILabel CoolTimeLabel;

	[SerializeField]
	private UILabel LearnButtonLabel;

	[SerializeField]
	private UILabel UseButtonLabel;

	public GuildSkillElement element;

	private GuildSkillMenu menu;

	public static GuildSkillDetail Create(GuildSkillMenu in_menu)
	{
		GuildSkillDetail component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildSkillDetailWindow").GetComponent<GuildSkillDetail>();
		component.menu = in_menu;
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		LearnButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildSkillLearnButton);
	}

	public void InfoUpdate(GuildSkillElement ele, System.TimeSpan coolTime, bool learn)
	{
		element = ele;
		SkillNameLabel.text = ele.skill_name;
		AtlasResources.inst.SetSkillSpriteAtlas(SkillTexture, ele.icon_path);
		SkillDetailLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildSkillLearnRequirement) + ":" + ele.cost_point + "\n\n" + ele.skill_description;
		CoolTimeLabel.text = (coolTime.TotalSeconds > 0.0) ? CommonApi.GetRestTimeText(coolTime, false) : string.Empty;

		// 習得：権限があり、ギルドランクが足りていて、まだ習得していないスキル
		bool canLearn = menu.IsLeaderFlag() && !learn && menu.GetGuildRank() >= ele.learn_guild_lv;
		SetButtonEnabled(LearnButtonLabel, canLearn);

		// 使用：習得済みのアクティブスキルで、効果中でなく、ログイン人数とGPが足りている
		bool canUse = menu.IsLeaderFlag() && learn && ele.skill_type == (byte)GuildSkillElement.SkillType.Active
			&& coolTime.TotalSeconds <= 0.0
			&& menu.GetLoginMemberNum() >= ele.available_loguin_num
			&& menu.GetGuildPoint() >= ele.use_cost_point;
		SetButtonEnabled(UseButtonLabel, canUse);
	}

	private void SetButtonEnabled(UILabel label, bool enable)
	{
		label.transform.parent.GetComponent<UIButton>().isEnabled = enable;
		label.color = enable ? Color.white : Color.gray;
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		if (element == null)
		{
			yield break;
		}
		switch (component.name)
		{
		case "LearnButton":
			menu.Exec(false);
			GuildSkillLevelUp.Create(delegate(GuildManager.Result res)
			{
				menu.Exec(true);
			}, menu, element);
			break;
		case "UseButton":
		{
			ServerApiResult s_result = ServerApiResult.GAMEAPIRESULT_OK;
			CommonUtilBase.CreateConnectDialog();
			yield return CommonApi.GuildSkillUseStart(delegate(ServerApiResult res)
			{
				s_result = res;
			}, element.skill_no);
			CommonUtilBase.DeleteConnectDialog();
			if (s_result != ServerApiResult.GAMEAPIRESULT_OK)
			{
				OkWindowExec.Create(delegate
				{
				}, element.skill_name, StringTable.GetStringTable(StringTable.TableData.GuildSkillErr));
			}
			yield return menu.Exec();
			break;
		}
		}
	}

	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(LearnButtonLabel.transform.parent.gameObject);
		list.Add(UseButtonLabel.transform.parent.gameObject);
		return list;
	}
}
