/*
 * Shows third-tier jobs as a scrollable list of bars and, for the selected bar, one of three
 * detail roots (locked, unlocked, mastered), from which the player can request an unlock or change
 * job. Awake wires the buttons back to this panel, fills fixed labels, decides whether the help
 * button shows and builds the focus component. Init then builds the bars from the manager's job
 * list, with a state for each, and selects the first. Clicks arrive by object name in
 * OnChildClick. The OK button either hands off to the manager's unlock menu or runs the JobChange
 * coroutine on the manager while this panel is hidden.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ThirdJobChangeMenu : UiPanelControl
{
	[SerializeField]
	private UILabel			m_LeftTitleLabel;
	[SerializeField]
	private UILabel			m_RightTitleLabel;
	[SerializeField]
	private UILabel			m_CloseButtonLabel;
	[SerializeField]
	private GameObject		m_CloseButton;
	[SerializeField]
	private GameObject		m_OKButton;
	[SerializeField]
	private UILabel			m_OKButtonLabel;
	[SerializeField]
	private UISprite		m_OKButtonSprite;
	[SerializeField]
	private GameObject		m_helpBookButton;				// ヘルプブックボタン

	[SerializeField]
	private GameObject		m_LockRoot;
	[SerializeField]
	private GameObject		m_MasterRoot;
	[SerializeField]
	private GameObject		m_UnlockRoot;

	[SerializeField]
	private ScrollBarPanel	m_ScrollBarPanel;
	[SerializeField]
	private ItemDescPanel	m_LockJobDescPanel;
	[SerializeField]
	private ItemDescPanel	m_LockConditionPanel;

	[SerializeField]
	private GameObject		m_SkillListButton;
	[SerializeField]
	private UISprite		m_MasterSkillIConSprite;
	[SerializeField]
	private UILabel			m_MasterSkillNameLabel;
	[SerializeField]
	private UILabel			m_MasterHaveJEXPLabel;
	[SerializeField]
	private UILabel			m_MasterHaveJEXPValLabel;
	[SerializeField]
	private UILabel			m_SkillListLabel;
	[SerializeField]
	private UILabel			m_JobMasterLabel;

	[SerializeField]
	private ItemDescPanel	m_UnlockJobDescPanel;
	[SerializeField]
	private UILabel			m_UnlockHaveJEXPLabel;
	[SerializeField]
	private UILabel			m_UnlockHaveJEXPValLabel;

	/// <summary>
	/// Cleared while JobChange is running so the back key cannot close the menu mid-request.
	/// </summary>
	private bool m_isBackKey;								// バックキーチェック用
	/// <summary>
	/// Set by the first handled click and cleared in Update, so at most one click is processed per
	/// frame.
	/// </summary>
	private bool m_isClick;									// クリックチェック用
	/// <summary>
	/// Bars in creation order; CreateBar selects the first one.
	/// </summary>
	private List<ThirdJobChangeMenuBar> m_JobBarList;
	private ThirdJobChangeMenuBar m_NowSelectBar;
	private HelpBookElement m_helpBookElement;

	private UIFocusableComponent m_FocusCom;

	protected override void Awake()
	{
		base.Awake();
		m_JobBarList = new List<ThirdJobChangeMenuBar>();
		// OnChildClick dispatches on GameObject name, so these objects' names must match its
		// switch cases.
		m_OKButton.AddComponent<UiComponentControl>().panelControll = this;
		m_CloseButton.AddComponent<UiComponentControl>().panelControll = this;
		m_SkillListButton.AddComponent<UiComponentControl>().panelControll = this;
		m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;
		m_isClick = false;
		m_isBackKey = true;
		SetText();
		SetHelpBookElement();
		SetFocus();
	}

	/// <summary>
	/// Must run after Awake, because CreateBar uses the list and the focus component that Awake
	/// creates.
	/// </summary>
	public void Init()
	{
		CreateBar();
	}

	private void SetText()
	{
		m_LeftTitleLabel.text		= StringTable.GetStringTable(StringTable.TableData.STR_THIRD_JOB_CHANGE_LEFT_TITLE);
		m_CloseButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.STR_COMMON_BACK_TO);

		m_SkillListLabel.text		= StringTable.GetStringTable(StringTable.TableData.STR_SKILL_LIST);
		m_MasterHaveJEXPLabel.text	= StringTable.GetStringTable(StringTable.TableData.STR_HAVE_JEXP);
		m_UnlockHaveJEXPLabel.text	= StringTable.GetStringTable(StringTable.TableData.STR_HAVE_JEXP);

		m_JobMasterLabel.text		= StringTable.GetStringTable(StringTable.TableData.STR_JOB_MASTER);
	}

	private void SetFocus()
	{
		// Only the close button is focusable; CreateBar resets the focus parts from the same list.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> tmpList = new List<GameObject>();
		tmpList.Add(m_CloseButton);
		return tmpList;
	}

	private void SetHelpBookElement()
	{
		// The help button stays visible only if an invite entry for this window exists, is
		// enabled, and its help book id resolves to an element.
		ContentInviteElement? elem = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.ThirdJobChangeMenu);
		if (elem != null)
		{
			if (elem.Value.isEnable)
			{
				m_helpBookElement = GlobalResources.instance.helpBookData.find(elem.Value.help_book_id);
			}
		}
		if (m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}

	private void Update()
	{
		m_isClick = false;
	}

	public override void OnChildClick(GameObject component)
	{
		// Any further click in the same frame is dropped until Update clears the flag.
		if (m_isClick) return;
		m_isClick = true;

		switch (component.name)
		{
			case "SkillListButton"		: ClickSkillListButton();			break;
			case "OKButton"				: ClickOKButton();					break;
			case "CloseButton"			: ClickCloseButton();				break;
			case "ThirdJobChangeMenuBar": ClickThirdJobChangeBar(component);break;
			case "HelpBookButton"		: ClickHelpBookButton();			break;
		}
	}

	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			ClickCloseButton();
		}
	}

	private void ClickCloseButton()
	{
		ThirdJobChangeMenuManager.Inst.Close();
	}

	private void ClickOKButton()
	{
		// The OK button's meaning follows whichever detail root SetJobInfo activated: locked jobs
		// go to the unlock menu, while unlocked or mastered jobs start a job change.
		if (m_LockRoot.activeSelf)
		{
			ThirdJobChangeMenuManager.Inst.ChangeUnlockMenu(m_NowSelectBar.JobInfo);
		}
		else if (m_UnlockRoot.activeSelf || m_MasterRoot.activeSelf)
		{
			// The coroutine is started on the manager because Unity stops coroutines owned by an
			// object once it is deactivated, and this panel hides itself first.
			gameObject.SetActive(false);
			ThirdJobChangeMenuManager.Inst.StartCoroutine(JobChange());
		}
	}

	private void ClickSkillListButton()
	{
		ThirdJobChangeMenuManager.Inst.ChangeSkillListMenu(m_NowSelectBar);
	}

	private void ClickThirdJobChangeBar(GameObject obj)
	{
		ThirdJobChangeMenuBar tmp = obj.GetComponent<ThirdJobChangeMenuBar>();
		// Clicking the already selected bar, or a bar in the Hide state, changes nothing.
		if (tmp == m_NowSelectBar || tmp.JobState == ThirdJobChangeMenuBar.ThirdJobState.Hide) return;

		tmp.Select();
		m_NowSelectBar.NotSelect();
		m_NowSelectBar = tmp;
		SetJobInfo(tmp.JobState, tmp.JobInfo);
	}

	private void ClickHelpBookButton()
	{
		if (m_helpBookElement == null)
		{
			return;
		}
		// The panel is hidden while help is shown, and the callback reactivates it whatever result
		// it receives.
		gameObject.SetActive(false);

		var h = HelpContentExec.Create(
			(res) => {
				gameObject.SetActive(true);
			},
			m_helpBookElement);
	}

	/// <summary>
	/// Each call activates exactly one of the three roots and rewrites the OK button to match.
	/// </summary>
	private void SetJobInfo(ThirdJobChangeMenuBar.ThirdJobState state, FeaturesElement jobInfo)
	{
		switch (state)
		{
			case ThirdJobChangeMenuBar.ThirdJobState.Lock:	  SetLockInfo(jobInfo);						break;
			case ThirdJobChangeMenuBar.ThirdJobState.Master:  SetMasterInfo(jobInfo);					break;
			case ThirdJobChangeMenuBar.ThirdJobState.Unlock:  SetUnlockInfo(jobInfo);					break;
		}
	}

	private void SetMasterInfo(FeaturesElement jobInfo)
	{
		m_LockRoot.SetActive(false);
		m_UnlockRoot.SetActive(false);
		m_MasterRoot.SetActive(true);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_CHANGE_JOB);
		m_RightTitleLabel.text = jobInfo.name;

		// If no stored entry has this job id, a freshly constructed info is used for experience
		// and the master skill.
		JobStrageRespons.JobStrageInfo tmpInfo = new JobStrageRespons.JobStrageInfo();
		List<JobStrageRespons.JobStrageInfo> tmpList = ThirdJobChangeMenuManager.Inst.JobStrageList;
		for(int i=0; i < tmpList.Count; i++)
		{
			if (tmpList[i].job_no == jobInfo.id)
			{
				tmpInfo = tmpList[i];
				break;
			}
		}
		// For the job currently held, OK is disabled and grayed, and experience comes from the
		// manager's live value rather than the stored entry.
		if (jobInfo.id == ThirdJobChangeMenuManager.Inst.NowJobNo)
		{
			m_OKButton.GetComponent<Collider>().enabled = false;
			m_OKButtonLabel.color = Color.gray;
			m_OKButtonSprite.color = Color.gray;
			m_MasterHaveJEXPValLabel.text = String.Format("{0}", ThirdJobChangeMenuManager.Inst.NowJobEXP);
		}
		else
		{
			m_OKButton.GetComponent<Collider>().enabled = true;
			m_OKButtonLabel.color = Color.white;
			m_OKButtonSprite.color = Color.white;
			m_MasterHaveJEXPValLabel.text = String.Format("{0}", tmpInfo.job_exp);
		}


		// A master skill number of 0 means no skill, so a placeholder icon and the "no skill" text
		// are shown.
		if (tmpInfo.master_skillitem_no != 0)
		{
			SkillItemElement tmpElem = GlobalResources.instance.skillItemData.find(tmpInfo.master_skillitem_no);
			AtlasResources.inst.SetSkillSpriteAtlas(m_MasterSkillIConSprite, tmpElem.icon_texture_name);
			m_MasterSkillNameLabel.text = tmpElem.japanese_name;
		}
		else
		{
			m_MasterSkillIConSprite.atlas	= AtlasResources.inst.novice_atlas1;
			m_MasterSkillIConSprite.spriteName = "skill";
			m_MasterSkillNameLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_NONE_SKILL);
		}
	}

	private void SetLockInfo(FeaturesElement jobInfo)
	{
		m_LockRoot.SetActive(true);
		m_UnlockRoot.SetActive(false);
		m_MasterRoot.SetActive(false);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_CHANGE_UNLOCK);
		m_OKButtonSprite.color = Color.white;
		m_OKButtonLabel.color = Color.white;
		m_OKButton.GetComponent<Collider>().enabled = true;
		m_RightTitleLabel.text = jobInfo.name;

		m_LockJobDescPanel.DescText = jobInfo.descript;
		m_LockJobDescPanel.ScrollReset();

		SecondFeatureSettingElement elem = GlobalResources.instance.secondFeatureSettingData.find(jobInfo.id);

		string needConditionsStr = string.Empty;
		// The level line comes first, using the table string as a format with the unlock level,
		// then the item header. Each required mastered job adds a line, again using the table
		// string as a format with that job's name.
		needConditionsStr = string.Format(StringTable.GetStringTable(StringTable.TableData.STR_NEED_LEVEL_2), elem.unlockLevel);
		needConditionsStr += string.Format("{0}\n", StringTable.GetStringTable(StringTable.TableData.STR_NEED_ITEM));

		foreach (var masterJob in elem.needMasterJobIDList)
		{
			FeaturesElement tmpFeatures = GlobalResources.instance.featuresData.FindByJobID(masterJob);
			string tmpText = String.Format("{0}\n", StringTable.GetStringTable(StringTable.TableData.STR_NEED_MASTER_JOB_TEXT));
			needConditionsStr += string.Format(tmpText, tmpFeatures.name);
		}

		foreach (var itemID in elem.unlockItemDict.Keys)
		{
			ItemElement tmpItemInfo = GlobalResources.instance.itemData.find(itemID);
			int tmpNum = elem.unlockItemDict[itemID];
			// Each required item adds a line of its name and count; an entry with count 3 renders
			// as its name followed by "x3" and a newline.
			needConditionsStr += string.Format("{0}x{1}\n", tmpItemInfo.jpName, tmpNum);
		}

		m_LockConditionPanel.DescText = needConditionsStr;
		m_LockConditionPanel.ScrollReset();
	}

	/// <summary>
	/// Mirrors SetMasterInfo for the button and experience, but shows the job description instead
	/// of the master skill.
	/// </summary>
	private void SetUnlockInfo(FeaturesElement jobInfo)
	{
		m_LockRoot.SetActive(false);
		m_UnlockRoot.SetActive(true);
		m_MasterRoot.SetActive(false);

		m_RightTitleLabel.text = jobInfo.name;
		m_UnlockJobDescPanel.DescText = jobInfo.descript;
		m_UnlockJobDescPanel.ScrollReset();

		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_CHANGE_JOB);


		JobStrageRespons.JobStrageInfo tmpInfo = new JobStrageRespons.JobStrageInfo();
		List<JobStrageRespons.JobStrageInfo> tmpList = ThirdJobChangeMenuManager.Inst.JobStrageList;
		for(int i=0; i < tmpList.Count; i++)
		{
			if (tmpList[i].job_no == jobInfo.id)
			{
				tmpInfo = tmpList[i];
				break;
			}
		}
		if (jobInfo.id == ThirdJobChangeMenuManager.Inst.NowJobNo)
		{
			m_OKButton.GetComponent<Collider>().enabled = false;
			m_OKButtonLabel.color = Color.gray;
			m_OKButtonSprite.color = Color.gray;
			m_UnlockHaveJEXPValLabel.text = String.Format("{0}", ThirdJobChangeMenuManager.Inst.NowJobEXP);
		}
		else
		{
			m_OKButton.GetComponent<Collider>().enabled = true;
			m_OKButtonLabel.color = Color.white;
			m_OKButtonSprite.color = Color.white;
			m_UnlockHaveJEXPValLabel.text = String.Format("{0}", tmpInfo.job_exp);
		}
	}

	/// <summary>
	/// The whole sequence runs on the manager, and the back key is blocked from start to end.
	/// </summary>
	private IEnumerator JobChange()
	{
		m_isBackKey = false;
		CommonUtilBase.CreateConnectDialog();

		ServerApiResult res = ServerApiResult.NG;
		// Stays 0 unless the server callback supplies another value; 1 triggers the
		// job-change-limit notice.
		int takeOff = 0;
		yield return CommonApi.JobChangeStart((ServerApiResult arg1, int arg2) => { res = arg1; takeOff = arg2; }, m_NowSelectBar.JobInfo.id);

		CommonUtilBase.DeleteConnectDialog();
		GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
		OKWindow okw = okWindow.AddComponent<OKWindow>();
		okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.STR_COMMON_OK));

		if (takeOff == 1)
		{
			UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.STR_JOB_CHANGE_LIMIT_INFORM), false);
		}
		if (res == ServerApiResult.GAMEAPIRESULT_OK)
		{
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.STR_JOB_CHANGE_SUCCESS_TITLE)
						, String.Format(StringTable.GetStringTable(StringTable.TableData.STR_JOB_CHANGE_SUCCESS), m_NowSelectBar.JobInfo.name));
		}
		else
		{
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.STR_JOB_CHANGE_FAILE_TITLE)
						, StringTable.GetStringTable(StringTable.TableData.STR_JOB_CHANGE_FAILE));
		}
		okw.SetModal();

		// Waits until the modal window deactivates itself before destroying it, so follow-up work
		// starts only after the player dismisses the result.
		while (okWindow.activeSelf) { yield return null; }
		UnityEngine.Object.DestroyImmediate(okWindow);

		if (res == ServerApiResult.GAMEAPIRESULT_OK)
		{
			CommonUtilBase.CreateConnectDialog();

			// On success, character status and job storage are reloaded first, then equipment,
			// skill shortcuts and skill boosts are refreshed in turn, each awaited before the
			// next.
			yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(ThirdJobChangeMenuManager.Inst.GetCharcterStatus());
			yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(ThirdJobChangeMenuManager.Inst.GetJobStrageInfo());

			yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(RemoveEquip());
			yield return RemoveSkill();

			yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(PlayerController.inst.LoadSkillBoostList());

			CommonUtilBase.DeleteConnectDialog();
			// Runs after the reloads, so the details for the selected bar are redrawn from the
			// refreshed job storage list.
			SetJobInfo(m_NowSelectBar.JobState, m_NowSelectBar.JobInfo);
		}
		m_isBackKey = true;
		gameObject.SetActive(true);
		yield return null;
	}

	/// <summary>
	/// Returns the Coroutine so a caller such as JobChange can yield on the shortcut check
	/// finishing.
	/// </summary>
	public static Coroutine RemoveSkill()
	{
		return CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.ShortcutSkillLearningCheck(null, null, 0, true));										// ショートカット登録チェック
	}

	/// <summary>
	/// Fetches the equipment list, then the inventory bag, and only then passes both to AvatarUtil
	/// to rebuild the player's avatar. Each request is awaited in order, so the avatar task
	/// receives whatever the callbacks stored.
	/// </summary>
	public static IEnumerator RemoveEquip()
	{
		EquipListResponsePacket eqResPacket = null;
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(
														(EquipListResponsePacket obj) =>
														{
															eqResPacket = obj;
														},
														new EquipListRequestPacket());

		InventoryListResponsePacket.Bag[] items = null;
		yield return CommonApi.GetInventoryItemListStart((r) => { items = r.inBag; });

		yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(AvatarUtil.SetAvatarTask(PlayerController.inst, eqResPacket, items));
		yield break;
	}

	/// <summary>
	/// Rebuilds all bars from the manager's display list. Jobs with no setting entry, or whose
	/// unlock level is above the player's level, get no bar. A job with a storage entry is Master
	/// if the manager says so and Unlock otherwise; a job without one is Lock.
	/// </summary>
	private void CreateBar()
	{
		DestroyBar();
		m_NowSelectBar = null;

		foreach (var josItem in ThirdJobChangeMenuManager.Inst.DispJobInfoList)
		{
			SecondFeatureSettingElement elem = GlobalResources.instance.secondFeatureSettingData.find(josItem.id);
			if (elem == null) continue;

			if (elem.unlockLevel <= ThirdJobChangeMenuManager.Inst.NowLevel)
			{
				// JobInfo is set before the bar is added to the scroll panel, and JobState right
				// after.
				GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ThirdJobChangeMenu/ThirdJobChangeMenuBar", true);
				ThirdJobChangeMenuBar tmpBar = obj.GetComponent<ThirdJobChangeMenuBar>();
				tmpBar.JobInfo = josItem;

				m_ScrollBarPanel.AddBar(tmpBar.gameObject, this);
				m_JobBarList.Add(tmpBar);
				if (IsUnlock(josItem.id))
				{
					if (ThirdJobChangeMenuManager.Inst.IsMaster(josItem.id))
					{
						tmpBar.JobState = ThirdJobChangeMenuBar.ThirdJobState.Master;
					}
					else
					{
						tmpBar.JobState = ThirdJobChangeMenuBar.ThirdJobState.Unlock;
					}
				}
				else
				{
					tmpBar.JobState = ThirdJobChangeMenuBar.ThirdJobState.Lock;
				}
			}
		}

		// With no eligible jobs, nothing is selected and the detail roots keep their previous
		// content.
		if (m_JobBarList.Count > 0)
		{
			m_NowSelectBar = m_JobBarList[0];
			m_NowSelectBar.Select();
			SetJobInfo(m_NowSelectBar.JobState, m_NowSelectBar.JobInfo);
		}
		m_ScrollBarPanel.ScrollReset(false);

		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	/// <summary>
	/// A job counts as unlocked when the job storage list has an entry with its number; the search
	/// is linear.
	/// </summary>
	private bool IsUnlock(int jobID)
	{
		foreach(var jobStrage in ThirdJobChangeMenuManager.Inst.JobStrageList)
		{
			if (jobStrage.job_no == jobID) return true;
		}
		return false;
	}

	/// <summary>
	/// Drops the selection and the list before the scroll panel destroys the bar objects, so no
	/// reference to a destroyed bar remains.
	/// </summary>
	private void DestroyBar()
	{
		m_NowSelectBar = null;
		m_JobBarList.Clear();
		m_ScrollBarPanel.AllBarDestroy();
	}
}
