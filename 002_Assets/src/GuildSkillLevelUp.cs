/*
 * Shows a confirmation panel for learning one guild skill. Create loads the prefab, and InfoUpdate
 * fills it with the skill's name, icon, cost and description. The Learn button hides the panel and
 * checks the menu's guild point against the skill's cost, then shows either an error dialog or a
 * yes/no question. On yes, LearnTask sends the request, shows the outcome and reports Update to
 * the callback before destroying the panel. The Back button and the back key report Back and
 * destroy the panel at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildSkillLevelUp : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private UILabel BackButtonLabel;

	[SerializeField]
	private UILabel LearnButtonLabel;

	[SerializeField]
	private UILabel SkillNameLabel;

	[SerializeField]
	private UILabel SkillEffectLabel;

	[SerializeField]
	private UISprite SkillTexture;

	[SerializeField]
	private UILabel SkillDetailLabel;

	[SerializeField]
	private GameObject DetailWindow;

	private GuildSkillMenu menu;

	private GuildSkillElement element;

	private System.Action<GuildManager.Result> result;

	public static GuildSkillLevelUp Create(System.Action<GuildManager.Result> res, GuildSkillMenu in_menu, GuildSkillElement ele)
	{
        GuildSkillLevelUp component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildSkillLevelUpWindow").GetComponent<GuildSkillLevelUp>();
		// The callback, owning menu and skill element are only set here, so every handler below
		// depends on Create having run this.
		component.InfoUpdate(res, in_menu, ele);
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildLogTitle);
		BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_M53_BACK);
		LearnButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildSkillLearnButton);
		SetFocus();
	}

	public void InfoUpdate(System.Action<GuildManager.Result> res, GuildSkillMenu in_menu, GuildSkillElement ele)
	{
		result = res;
		menu = in_menu;
		element = ele;
		SkillNameLabel.text = element.skill_name;
		AtlasResources.inst.SetSkillSpriteAtlas(SkillTexture, element.icon_path);
		SkillDetailLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildSkillLearnRequirement) + ":" + element.cost_point + "\n\n" + element.skill_description;
		// The collider is turned on only when the scaled text height exceeds the window's height
		// less a 10-unit margin. For example, 40 × 1 against a window of 60 gives 40 ≤ 50, so it
		// stays off.
		if (SkillDetailLabel.relativeSize.y * SkillDetailLabel.transform.localScale.y <= DetailWindow.transform.localScale.y - 10f)
		{
			DetailWindow.GetComponent<Collider>().enabled = false;
		}
		else
		{
			DetailWindow.GetComponent<Collider>().enabled = true;
		}
	}

	private IEnumerator LearnTask()
	{
		// Starts as OK, so the outcome dialog is still built if the server callback never assigns
		// a value.
		ServerApiResult s_result = ServerApiResult.GAMEAPIRESULT_OK;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.LerningGuildSkillStart( delegate(ServerApiResult res)
		{
			s_result = res;
		}, element.skill_no);
		// Fixed pause before the connect dialog is removed, whatever the server answered.
		yield return new WaitForSeconds(0.55f);

		CommonUtilBase.DeleteConnectDialog();
		string tit = StringTable.GetStringTable(StringTable.TableData.GuildSkillLearn);
		// Only PC_Gld picks the GuildErr1 text; every other result, OK included, shows the
		// GuildSkillErr text.
		string text = (s_result != ServerApiResult.PC_Gld) ? StringTable.GetStringTable(StringTable.TableData.GuildSkillErr) : StringTable.GetStringTable(StringTable.TableData.GuildErr1);
		CommonUtilBase.SetActiveRecursively(base.gameObject, active: false);
		OkWindowExec.Create(delegate
		{
			// Reports Update no matter what s_result was, then removes this panel once the dialog
			// is dismissed.
			result(GuildManager.Result.Update);
            UnityEngine.Object.DestroyImmediate(this.gameObject);
		}, tit, text);
		yield break;
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
		case "LearnButton":
		{
			// Hidden while a dialog is up; each dialog path below decides whether it comes back.
			CommonUtilBase.SetActiveRecursively(base.gameObject, active: false);
			if (menu.GetGuildPoint() < element.cost_point)
			{
				OkWindowExec.Create(delegate
				{
					result(GuildManager.Result.Back);
				}, StringTable.GetStringTable(StringTable.TableData.GuildSkillLearn), StringTable.GetStringTable(StringTable.TableData.GuildSkillErr00));
			}
			else
			{
				YesNoExec.Create(delegate(bool res)
				{
					if (res)
					{
						// Unity cannot start coroutines on an inactive object, so the root is
						// reactivated but its children are hidden, keeping the panel invisible
						// while LearnTask runs.
						CommonUtilBase.SetActiveRecursively(base.gameObject, active: true);
						CommonUtilBase.SetChildActiveRecursively(base.gameObject, active: false);
						StartCoroutine(LearnTask());
					}
					else
					{
						CommonUtilBase.SetActiveRecursively(base.gameObject, active: true);
					}
				}, StringTable.GetStringTable(StringTable.TableData.IDS_M0022_YESNO_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.GuildSkillLput), element.skill_name) + "\n" + StringTable.GetStringTable(StringTable.TableData.GuildSkillLputD));
			}
			break;
		}
		case "BackButton":
			result(GuildManager.Result.Back);
			Object.DestroyImmediate(base.gameObject);
			break;
		}
		yield break;
	}

	public override void OnBackKey()
	{
		result(GuildManager.Result.Back);
		Object.DestroyImmediate(base.gameObject);
	}

	private void SetFocus()
	{
		// Cursor focus follows the list order: info window, then Learn button, then Back button.
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
        // Looked up by path, so renaming that child in the prefab breaks this lookup.
        list.Add(base.transform.Find("Disp/InfoWindow").gameObject);
        list.Add(LearnButtonLabel.transform.parent.gameObject);
        list.Add(BackButtonLabel.transform.parent.gameObject);
		return list;
	}
}
