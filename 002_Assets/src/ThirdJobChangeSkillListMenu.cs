/*
 * Lists the skills of one third job as bars, shows the selected skill's description, and registers
 * it on the server as the job's master skill. The manager calls Init with a main-menu bar, which
 * rebuilds the bars from the job's skill-tree nodes, selects the first one and resets the focus
 * targets. OK sends the highest learned level of the selected skill and then refreshes the
 * manager's job records, while Back and the back key return to the main menu. m_isClick lets only
 * one click through per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThirdJobChangeSkillListMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_LeftTitleLabel;
	[SerializeField]
	private UILabel m_RightTitleLabel;
	[SerializeField]
	private UILabel m_OKButtonLabel;
	[SerializeField]
	private UILabel m_BackButtonLabel;
	[SerializeField]
	private ItemDescPanel m_SkillDescPanel;

	/// <summary>スキル名</summary>
	[SerializeField]
	private UILabel m_SkillNameLabel;

	/// <summary>スキルアイコン</summary>
	[SerializeField]
	private UISprite m_SkillIconSprite;

	/// <summary>スキル枠</summary>
	[SerializeField]
	private UISprite m_SkillFrameSprite;

	[SerializeField]
	private ScrollBarPanel m_ScrollBarPanel;

	[SerializeField]
	private UISprite m_OKButtonSprite;

	[SerializeField]
	private GameObject m_OKButton;

	/// <summary>
	/// m_isClick is reset in every Update; m_isBackKey is false until Init and while an OK request
	/// is running.
	/// </summary>
	private bool m_isClick;
	private bool m_isBackKey;
	private FeaturesElement m_JobInfo;
	private List<ThirdJobChangeSkillBar> m_SkillBarList;
	private ThirdJobChangeSkillBar m_NowSelectBar;
	private UIFocusableComponent m_FocusCom;

	protected override void Awake()
	{
		base.Awake();
		m_isBackKey = false;
		m_SkillBarList = new List<ThirdJobChangeSkillBar>();
		this.SetText();
		// At Awake the bar list is still empty, so focus covers only the back button, the
		// description panel and OK until Init resets it.
		this.SetFocus();
	}

	public void Init(ThirdJobChangeMenuBar bar)
	{
		m_JobInfo = bar.JobInfo;

		// OK stays hidden until SetSkillDesc finds a learned level of the selected skill.
		m_OKButton.SetActive(false);

		this.CreateBar();
		m_FocusCom.SetParts(this.GetFocusObjList(), true);
		m_isBackKey = true;
	}

	private void SetText()
	{
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.THIRDJOB_MASTER_SKILL_TITLE);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.THIRDJOB_MASTER_SKILL_REGIST);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();

		foreach (ThirdJobChangeSkillBar bar in m_SkillBarList)
		{
			list.Add(bar.gameObject);
		}

		// The focusable back button is the label's parent object.
		list.Add(m_BackButtonLabel.transform.parent.gameObject);
		list.AddRange(m_SkillDescPanel.GetFocusObjList());
		list.Add(m_OKButton);

		return list;
	}

	private void Update()
	{
		m_isClick = false;
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_isClick)
		{
			return;
		}

		m_isClick = true;

		switch (component.name)
		{
			case "OKButton":
				// The coroutine runs on the manager because this window is deactivated on the next
				// line, and a coroutine on an inactive object would stop.
				ThirdJobChangeMenuManager.Inst.StartCoroutine(ClickOKButton());
				this.gameObject.SetActive(false);
				break;

			case "BackButton":
				ClickBackButton();
				break;

			case "ThirdJobChangeSkillBar":
				ClickBar(component);
				break;
		}
	}

	public override void OnBackKey()
	{
		if (m_isBackKey && !m_isClick)
		{
			m_isClick = true;
			ClickBackButton();
		}
	}

	private void ClickBackButton()
	{
		ThirdJobChangeMenuManager.Inst.ChangeMainMenu();
	}

	private IEnumerator ClickOKButton()
	{
		m_isBackKey = false;

		CommonUtilBase.CreateConnectDialog();

		ServerApiResult res = ServerApiResult.NG;

		// Sends the highest learned level, not the bar's own node level: e.g. if the bar shows
		// level 1 and level 3 of the same node is learned, level 3's number is sent. OK is shown
		// only when this lookup is non-null.
		int redistSkillNo = this.GetSkillLearningMaxLevel(m_NowSelectBar.SkillNode.skillItem.skill_item_no).skill_item_no;

		yield return CommonApi.ModifyJobStrageInfo((ServerApiResult arg1) =>
		{
			res = arg1;
		}, m_JobInfo.id, redistSkillNo);

		CommonUtilBase.DeleteConnectDialog();

		// On success the manager's job records are reloaded so that IsMaster and
		// master_skillitem_no reflect the new registration; any other result shows a generic
		// server error. In both cases the window comes back at the end.
		if (res == ServerApiResult.GAMEAPIRESULT_OK)
		{
			this.RemoveShortCutPreMasterSkill(redistSkillNo);

			OKWindowWithFrame okw = OKWindowWithFrame.Create(false);
			okw.SetModal();
			okw.SetMsg(StringTable.GetStringTable(StringTable.TableData.THIRDJOB_MASTER_SKILL_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.THIRDJOB_MASTER_SKILL_REGIST_MSG), m_NowSelectBar.SkillNode.skillItem.japanese_name), StringTable.GetStringTable(StringTable.TableData.THIRDJOB_MASTER_SKILL_REGIST_OK));

			while (okw)
			{
				yield return null;
			}

			CommonUtilBase.CreateConnectDialog();

			// 情報の更新
			yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(ThirdJobChangeMenuManager.Inst.GetJobStrageInfo());

			CommonUtilBase.DeleteConnectDialog();
		}
		else
		{
			GameObject okwObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
			OKWindow okw = okwObj.AddComponent<OKWindow>();
			okw.SetModal();
			okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COMMON_OK));
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.THIRDJOB_ERROR_TITLE), StringTable.GetStringTable(StringTable.TableData.SERVER_ERROR_MSG));

			while (okw)
			{
				yield return null;
			}
		}

		this.gameObject.SetActive(true);
		m_isBackKey = true;
	}

	private void ClickBar(GameObject obj)
	{
		// Clicking the bar that is already selected changes nothing.
		if (obj == m_NowSelectBar.gameObject)
		{
			return;
		}

		ThirdJobChangeSkillBar bar = obj.GetComponent<ThirdJobChangeSkillBar>();
		bar.Select();
		m_NowSelectBar.NonSelect();

		m_NowSelectBar = bar;

		this.SetSkillDesc(bar.SkillNode);
	}

	private void SetSkillDesc(SkillTreeNodeElement ele)
	{
		// A null node clears the panel to a placeholder icon and hides OK; this happens when no
		// bar was created.
		if (ele == null)
		{
			m_SkillDescPanel.DescText = string.Empty;
			m_SkillNameLabel.text = string.Empty;

			m_SkillIconSprite.atlas = AtlasResources.inst.novice_atlas1;
			m_SkillIconSprite.spriteName = "skill";

			m_SkillFrameSprite.atlas = AtlasResources.inst.novice_atlas1;
			m_SkillFrameSprite.spriteName = "waku";

			m_OKButton.SetActive(false);

			return;
		}

		SkillDescription skillDescription = new SkillDescription(ele.skillItem);

		m_RightTitleLabel.text = ele.skillItem.japanese_name;
		m_SkillDescPanel.DescText = skillDescription.GetDescriptionText();

		m_SkillNameLabel.text = ele.skillItem.japanese_name;

		AtlasResources.inst.SetSkillSpriteAtlas(m_SkillIconSprite, ele.skillItem.icon_texture_name);

		m_SkillFrameSprite.atlas = m_SkillIconSprite.atlas;
		m_SkillFrameSprite.spriteName = "waku";
		// OK is visible only if the player has learned some level of this skill's node.
		m_OKButton.SetActive(this.GetSkillLearningMaxLevel(ele.skillItem.skill_item_no) != null);
	}

	private List<SkillTreeNodeElement> GetDispSkillList()
	{
		List<SkillTreeNodeElement> list = new List<SkillTreeNodeElement>();

		foreach (SkillTreeNodeElement ele in GlobalResources.instance.skillTreeNodeList)
		{
			// jobNoが引数のJobに該当しているか判定
			if (ele.jobNo == m_JobInfo.id)
			{
				list.Add(ele);
			}
		}

		return list;
	}

	/// <summary>
	/// Starts from the item for the given number and scans the learning list; each entry of the
	/// same node whose level is at least the current best replaces it. E.g. base level 1 with
	/// learned levels 2 then 4 ends at level 4. Returns null when no entry matched.
	/// </summary>
	private SkillItemElement GetSkillLearningMaxLevel(int skillNodeID)
	{
		bool isLearn = false;
		SkillItemElement skillItemElement = GlobalResources.instance.skillItemData.find(skillNodeID);

		foreach (int skillNo in ThirdJobChangeMenuManager.Inst.LearningSkillList)
		{
			SkillItemElement element = GlobalResources.instance.skillItemData.find(skillNo);
			bool isSame = GlobalResources.instance.skillItemData.CompareSkill_Node(element.skill_item_no, skillItemElement.skill_item_no);
			if (isSame && skillItemElement.skill_level <= element.skill_level)
			{
				skillItemElement = element;
				isLearn = true;
			}
		}

		if (!isLearn)
		{
			skillItemElement = null;
		}

		return skillItemElement;
	}

	private void RemoveShortCutPreMasterSkill(int newSkillNo)
	{
	}

	private void CreateBar()
	{
		this.BarDestroy();
		List<SkillTreeNodeElement> list = this.GetDispSkillList();

		foreach (SkillTreeNodeElement element in list)
		{
			// Skips nodes without a skill item, and nodes whose condition_display is 1 unless some
			// level of them has been learned.
			if (element.skillItem == null || (element.skillItem.condition_display == 1 && this.GetSkillLearningMaxLevel(element.skillItem.skill_item_no) == null))
			{
				continue;
			}

			ThirdJobChangeSkillBar bar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ThirdJobChangeMenu/ThirdJobChangeSkillBar", true).GetComponent<ThirdJobChangeSkillBar>();
			bar.SkillNode = element;
			m_ScrollBarPanel.AddBar(bar.gameObject, this);
			m_SkillBarList.Add(bar);

			bar.gameObject.SetActive(false);
			bar.gameObject.SetActive(true);
		}

		// After all bars are added the scroll resets, and the first bar, if there is one, becomes
		// the selection.
		m_ScrollBarPanel.ScrollReset(false);

		if (m_SkillBarList.Count != 0)
		{
			m_SkillBarList[0].Select();
			this.SetSkillDesc(m_SkillBarList[0].SkillNode);
			m_NowSelectBar = m_SkillBarList[0];
		}
		else
		{
			this.SetSkillDesc(null);
		}
	}

	private void BarDestroy()
	{
		// The list is cleared and the panel destroys its bars, so each Init starts from an empty
		// list.
		m_SkillBarList.Clear();
		m_ScrollBarPanel.AllBarDestroy();
	}
}
