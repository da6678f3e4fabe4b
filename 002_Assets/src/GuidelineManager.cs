/*
 * Walks an ordered queue of guide-line steps and shows the first step that is still unmet, through
 * a line object and the onMissionUpdate event. Steps outside the player's level range, already
 * achieved or already satisfied are dropped on the way. Steps that target menus, the shop,
 * shortcuts or text windows are never shown themselves: they collect menu masks, focus hints and
 * text, which are applied when the next shown step is reached. Quest manager events feed back in,
 * and when one shows that the current step is met, the walk restarts from that step. The
 * isUpdatingTask flag holds later walks back until the running one ends, and an exhausted queue
 * ends in Reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GuidelineManager
{
	/// <summary>
	/// Steps are dequeued as they are passed, so a skipped or finished step is never revisited
	/// until the queue is refilled.
	/// </summary>
	private Queue<GuideLineElement> m_guideLineQueue = new Queue<GuideLineElement>();

	/// <summary>
	/// The step currently shown, or the step the walk is standing on. Null once the queue is
	/// exhausted or after Reset.
	/// </summary>
	private GuideLineElement m_processingGuideLineEle;

	private GuideLineObject m_lineObject;

	/// <summary>
	/// Acts as a lock around CreateGuideLineAsync. It is cleared when a walk stops on a step, when
	/// the queue runs out, and by Reset.
	/// </summary>
	private bool isUpdatingTask;

	/// <summary>
	/// Kept so that a line object created later starts with the last requested visibility.
	/// </summary>
	private bool isVisible;

	/// <summary>
	/// Maps each condition type to a coroutine that reports through its callback whether the
	/// current step's condition already holds. Only the four types added in the constructor are
	/// registered.
	/// </summary>
	private Dictionary<GuideLineElement.ConditionType, Func<Action<bool>, IEnumerator>> progressStatusFuncDic = new Dictionary<GuideLineElement.ConditionType, Func<Action<bool>, IEnumerator>>();

	/// <summary>
	/// Maps each quest manager notification to a check of whether it has just satisfied the current
	/// step.
	/// </summary>
	private Dictionary<NotifyType, Func<int, bool>> receivedNotifyCallFuncDic = new Dictionary<NotifyType, Func<int, bool>>();

	/// <summary>
	/// IDs of steps found finished during this session. These are skipped without re-checking until
	/// ClearCache runs.
	/// </summary>
	private HashSet<int> achievedGuideLineList = new HashSet<int>();

	private UpdateEvent _onMissionUpdate = new UpdateEvent();

	public GuideLineElement ProcessingGuideLine => m_processingGuideLineEle;

	public bool IsUpdating => isUpdatingTask;

	public bool Visible
	{
		set
		{
			isVisible = value;
			if (m_lineObject != null)
			{
				m_lineObject.SetActive(value);
			}
		}
	}

	public virtual UpdateEvent onMissionUpdate => _onMissionUpdate;

	/// <summary>
	/// GameSystem.inst.questManager must already exist here, because its events are subscribed to
	/// at construction.
	/// </summary>
	public GuidelineManager()
	{
		progressStatusFuncDic.Add(GuideLineElement.ConditionType.QUEST_ACCEPT, IsQuestAcceptStatus);
		progressStatusFuncDic.Add(GuideLineElement.ConditionType.QUEST_PROGRESS, IsQuestProgresStatus);
		progressStatusFuncDic.Add(GuideLineElement.ConditionType.QUEST_CLEAR, IsQuestClearStatus);
		progressStatusFuncDic.Add(GuideLineElement.ConditionType.ACHIEVEMENT_CLEAR, IsAchievementClearStatus);
		receivedNotifyCallFuncDic.Add(NotifyType.QUEST_ACCEPT, HasAchievedWhenAcceptedQuest);
		receivedNotifyCallFuncDic.Add(NotifyType.QUEST_STOP, HasAchievedWhenStoppedQuest);
		receivedNotifyCallFuncDic.Add(NotifyType.QUEST_CLEAR, HasAchievedWhenClearedQuest);
		receivedNotifyCallFuncDic.Add(NotifyType.ACHIEVEMENT_CLEAR, HasAchievedWhenClearedAchievement);
		GameSystem.inst.questManager.OnAcceptQuestEvent += OnNotifyAcceptQuestId;
		GameSystem.inst.questManager.OnStopQuestEvent += OnNotifyStopQuestid;
		GameSystem.inst.questManager.OnClearQuestEvent += OnNotifyClearQuestId;
		GameSystem.inst.questManager.OnProgressQuestEvent += OnNotifyProgressQuest;
		GameSystem.inst.questManager.OnClearAchievementEvent += OnNotifyClearAchievementId;
	}

	/// <summary>
	/// The prefab is loaded and instantiated only once, then reinitialised for each shown step.
	/// </summary>
	private void CreateGuideLineObject(GuideLineElement ele)
	{
		if (m_lineObject == null)
		{
			UnityEngine.Object original = Resources.Load("guideline/GuideLineObject");
			GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
			m_lineObject = gameObject.GetComponent<GuideLineObject>();
		}
		m_lineObject.Init(ele, SceneManager.inst.uiConfig.dispGuideLine);
		m_lineObject.SetActive(isVisible);
	}

	/// <summary>
	/// World-vs-world servers get no guide line at all. Otherwise the queue is refilled from the
	/// guide-line data and walked without the notification sound.
	/// </summary>
	public IEnumerator CheckGuideLineCreate()
	{
		if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
		{
			Reset();
		}
		else
		{
			GlobalResources.instance.guideLineData.GetElementToQueue(ref m_guideLineQueue);
			m_processingGuideLineEle = GetNextElement();
			yield return CommonUtilBase.StartCoroutine(CreateGuideLineAsync(isFromLogin: true));
		}
	}

	private GuideLineElement GetNextElement()
	{
		return (m_guideLineQueue.Count <= 0) ? null : m_guideLineQueue.Dequeue();
	}

	/// <summary>
	/// Walks the queue from m_processingGuideLineEle and stops at the first step that is not yet
	/// satisfied. The mask and inform locals start empty on every run, so only target steps met
	/// during this run are applied to the step it stops on.
	/// </summary>
	private IEnumerator CreateGuideLineAsync(bool isFromLogin = false)
	{
		// Waits for any running walk to finish, so two walks never advance the shared queue at
		// once.
		yield return new WaitWhile(() => isUpdatingTask);
		isUpdatingTask = true;
		if (!GameSystem.inst.questManager.isLoadedClearedAchievement)
		{
			yield return new WaitUntil(() => GameSystem.inst.questManager.isLoadedClearedAchievement);
		}
		int? lastMainMenuMask = null;
		int? lastShopMenuMask = null;
		int?[] lastSubMenuMask = new int?[4];
		GuideLineElement.TargetInfo? lastInform = null;
		int elementCountAfterInform = 0;
		string lastTextInform = null;
		int elementCountAfterTextInform = 0;
		// Each pass either consumes the current step and continues, or shows it and ends the walk.
		while (m_processingGuideLineEle != null)
		{
			GuideLineElement.TargetInfo targetInfo = m_processingGuideLineEle.targetInfo;
			// A bound of zero means no limit. For example, with min 10, max 0 and player level 8,
			// the step is dropped for good.
			if ((m_processingGuideLineEle.conditionMinLv > 0 && PlayerController.inst.playerStatus.level < m_processingGuideLineEle.conditionMinLv) || (m_processingGuideLineEle.conditionMaxLv > 0 && m_processingGuideLineEle.conditionMaxLv < PlayerController.inst.playerStatus.level))
			{
				m_processingGuideLineEle = GetNextElement();
				continue;
			}
			if (targetInfo.type == GuideLineElement.TargetType.MAINMENU)
			{
				// Reads the four low decimal digits of the id, and any nonzero digit sets a bit.
				// The ones digit lands in the highest bit: id 11 gives 1, 3, 6, 12, so the mask is
				// 1100 in binary.
				int num = 0;
				for (int i = 0; i < 4; i++)
				{
					num <<= 1;
					if (targetInfo.id / (int)Mathf.Pow(10f, i) % 10 != 0)
					{
						num++;
					}
				}
				lastMainMenuMask = num;
				m_processingGuideLineEle = GetNextElement();
				continue;
			}
			if (targetInfo.type == GuideLineElement.TargetType.SUBMENU)
			{
				// The hundred-millions digit picks a submenu slot from 1 to 4, and 0 means the
				// step is ignored. The eight digits below it are then read in written order as
				// bits, so id 200000011 stores mask 3 in slot index 1.
				int num2 = targetInfo.id / (int)Mathf.Pow(10f, 8f) % 10;
				if (num2 > 0)
				{
					int num3 = 0;
					for (int num4 = 7; num4 >= 0; num4--)
					{
						num3 <<= 1;
						if (targetInfo.id / (int)Mathf.Pow(10f, num4) % 10 != 0)
						{
							num3++;
						}
					}
					lastSubMenuMask[num2 - 1] = num3;
				}
				m_processingGuideLineEle = GetNextElement();
				continue;
			}
			// The four low digits are read in written order as bits and shifted into the upper
			// nibble. For example, id 1010 gives 10, which is stored as 160.
			if (targetInfo.type == GuideLineElement.TargetType.SHOP_MENU)
			{
				int num5 = 0;
				for (int num6 = 3; num6 >= 0; num6--)
				{
					num5 <<= 1;
					if (targetInfo.id / (int)Mathf.Pow(10f, num6) % 10 != 0)
					{
						num5++;
					}
				}
				lastShopMenuMask = num5 << 4;
				m_processingGuideLineEle = GetNextElement();
				continue;
			}
			// A new focus hint replaces any earlier one and restarts its count.
			if (targetInfo.type == GuideLineElement.TargetType.MENU1 || targetInfo.type == GuideLineElement.TargetType.MENU2 || targetInfo.type == GuideLineElement.TargetType.PORTRAIT || targetInfo.type == GuideLineElement.TargetType.AUTOGUIDE)
			{
				lastInform = targetInfo;
				elementCountAfterInform = 0;
				m_processingGuideLineEle = GetNextElement();
				continue;
			}
			if (targetInfo.type == GuideLineElement.TargetType.WINDOW)
			{
				lastTextInform = m_processingGuideLineEle.missionDescText;
				elementCountAfterTextInform = 0;
				m_processingGuideLineEle = GetNextElement();
				continue;
			}
			// A hint survives only the first ordinary step after it. The count reaches 2 on the
			// second ordinary step, even when the first one was skipped as finished, so the hint
			// is dropped before that second step can be shown.
			if (lastInform.HasValue)
			{
				elementCountAfterInform++;
				if (elementCountAfterInform >= 2)
				{
					lastInform = null;
				}
			}
			if (lastTextInform != null)
			{
				elementCountAfterTextInform++;
				if (elementCountAfterTextInform >= 2)
				{
					lastTextInform = null;
				}
			}
			// Also true when the step's skip-trigger achievement is cleared, which skips the step
			// without evaluating its condition.
			if (ContainsAchieveGuideLine(m_processingGuideLineEle))
			{
				m_processingGuideLineEle = GetNextElement();
				continue;
			}
			// Starts as true, so the step counts as finished unless the condition check reports
			// otherwise.
			bool finish = true;
			yield return CommonUtilBase.StartCoroutine(CheckConditionStatus(delegate(bool res)
			{
				finish = res;
			}, m_processingGuideLineEle));
			if (finish)
			{
				achievedGuideLineList.Add(m_processingGuideLineEle.guideID);
				m_processingGuideLineEle = GetNextElement();
				continue;
			}
			// No sound on the login walk, nor while another UI sound is playing.
			if (!isFromLogin && !UISoundManager.isPlaying)
			{
				UISoundManager.PlaySound(UISoundManager.SoundType.GuildeLine);
			}
			CreateGuideLineObject(m_processingGuideLineEle);
			CreateMissionPanel(m_processingGuideLineEle);
			if (lastMainMenuMask.HasValue)
			{
				UIManager.inst.mainUI.SetMainMenuVisible((byte)lastMainMenuMask.Value);
			}
			for (int j = 0; j < lastSubMenuMask.Length; j++)
			{
				if (lastSubMenuMask[j].HasValue)
				{
					UIManager.inst.mainUI.SetSubMenuVisible(j, lastSubMenuMask[j].Value);
				}
			}
			if (lastShopMenuMask.HasValue)
			{
				UIManager.inst.mainUI.SetShopMenuVisible(lastShopMenuMask.Value);
			}
			if (lastInform.HasValue)
			{
				if (lastInform.Value.type == GuideLineElement.TargetType.MENU1)
				{
					UIManager.inst.mainUI.SetMainMenuGuideFocus(lastInform.Value.id * 10);
				}
				else if (lastInform.Value.type == GuideLineElement.TargetType.MENU2)
				{
					UIManager.inst.mainUI.SetMainMenuGuideFocus(lastInform.Value.id);
				}
				else if (lastInform.Value.type == GuideLineElement.TargetType.PORTRAIT)
				{
					UIManager.inst.mainUI.SetShortcutMenuGuideFocus(lastInform.Value.id);
				}
				else if (lastInform.Value.type == GuideLineElement.TargetType.AUTOGUIDE && AutoGuideButton.inst != null)
				{
					AutoGuideButton.inst.SetAutoGuideFocus(null);
				}
			}
			if (!string.IsNullOrEmpty(lastTextInform))
			{
				CommonUtilBase.StartCoroutine(CreateInformText(lastTextInform));
			}
			// The step stays in m_processingGuideLineEle so that later notifications are checked
			// against it.
			isUpdatingTask = false;
			yield break;
		}
		// Reached only when the queue runs out, so listeners receive null and the line object is
		// removed.
		Reset();
		isUpdatingTask = false;
	}

	/// <summary>
	/// Reports true straight away for achieved steps. Otherwise it runs the condition coroutine
	/// registered for the current step's type as a nested coroutine.
	/// </summary>
	private IEnumerator CheckConditionStatus(Action<bool> res, GuideLineElement ele)
	{
		if (ContainsAchieveGuideLine(ele))
		{
			res(true);
		}
		else
		{
			yield return progressStatusFuncDic[m_processingGuideLineEle.conditionType](delegate(bool result)
			{
				res(result);
			});
		}
	}

	private bool ContainsAchieveGuideLine(GuideLineElement ele)
	{
		if (achievedGuideLineList.Contains(ele.guideID))
		{
			return true;
		}
		if (GameSystem.inst.questManager.ContainsClearedAchievement(ele.skipTriggerId))
		{
			return true;
		}
		return false;
	}

	private IEnumerator CreateInformText(string text)
	{
		yield return new WaitUntil(() => UIManager.MainUIVisible);
		UGUI.InformTextWindow.ShowText(text, false);
	}

	/// <summary>
	/// The condition list is an OR of AND groups: it holds when every quest in at least one group
	/// is cleared. For example, [[1,2],[3]] holds once quests 1 and 2, or quest 3, are cleared. An
	/// empty outer list gives false, and an empty group gives true.
	/// </summary>
	private IEnumerator IsQuestClearStatus(Action<bool> res)
	{
		if (!GameSystem.inst.questManager.isLoadedClearedQuest)
		{
			yield return new WaitUntil(() => GameSystem.inst.questManager.isLoadedClearedQuest);
		}
		int[][] conditionIdList = m_processingGuideLineEle.conditionIdList;
		foreach (int[] array in conditionIdList)
		{
			bool flag = true;
			int[] array2 = array;
			foreach (int num in array2)
			{
				if (!GameSystem.inst.questManager.ContainsClearedQuest(num))
				{
					flag = false;
					break;
				}
			}
			if (flag)
			{
				res(true);
				yield break;
			}
		}
		res(false);
	}

	/// <summary>
	/// A cleared condition also satisfies an accept condition. Only after that check does it wait
	/// for the accepted-quest data and test the same groups against accepted quests.
	/// </summary>
	private IEnumerator IsQuestAcceptStatus(Action<bool> res)
	{
		bool isClear = false;
		yield return IsQuestClearStatus(delegate(bool _isClear)
		{
			isClear = _isClear;
		});
		if (isClear)
		{
			res(isClear);
			yield break;
		}
		if (!GameSystem.inst.questManager.isLoadedAcceptedQuest)
		{
			yield return new WaitUntil(() => GameSystem.inst.questManager.isLoadedAcceptedQuest);
		}
		int[][] conditionIdList = m_processingGuideLineEle.conditionIdList;
		foreach (int[] array in conditionIdList)
		{
			bool flag = true;
			int[] array2 = array;
			foreach (int questID in array2)
			{
				if (!GameSystem.inst.questManager.ContainsAcceptedQuest(questID))
				{
					flag = false;
					break;
				}
			}
			if (flag)
			{
				res(true);
				yield break;
			}
		}
		res(false);
	}

	/// <summary>
	/// Reports true only when the quests are cleared. Otherwise it schedules an immediate progress
	/// check and reports false, and completion then arrives through OnProgressQuestEvent and
	/// CheckQuestProgress.
	/// </summary>
	private IEnumerator IsQuestProgresStatus(Action<bool> res)
	{
		bool isClear = false;
		yield return IsQuestClearStatus(delegate(bool _isClear)
		{
			isClear = _isClear;
		});
		if (isClear)
		{
			res(isClear);
			yield break;
		}
		SceneManager.questProgressManager.ReservationQuestProgressCheck(0f, QuestProgressManager.RESERVE_TYPE.DEFAULT);
		res(false);
	}

	/// <summary>
	/// Uses the same OR-of-AND-groups rule as the quest checks, applied to cleared achievements.
	/// </summary>
	private IEnumerator IsAchievementClearStatus(Action<bool> res)
	{
		if (!GameSystem.inst.questManager.isLoadedClearedAchievement)
		{
			yield return new WaitUntil(() => GameSystem.inst.questManager.isLoadedClearedQuest);
		}
		bool isClear = false;
		int[][] conditionIdList = m_processingGuideLineEle.conditionIdList;
		foreach (int[] array in conditionIdList)
		{
			bool flag = true;
			int[] array2 = array;
			foreach (int num in array2)
			{
				if (!GameSystem.inst.questManager.ContainsClearedAchievement(num))
				{
					flag = false;
					break;
				}
			}
			if (flag)
			{
				isClear = flag;
				break;
			}
		}
		res(isClear);
	}

	public bool ShouldDoCheckQuestProgress()
	{
		if (m_processingGuideLineEle == null || m_processingGuideLineEle.conditionType != GuideLineElement.ConditionType.QUEST_PROGRESS)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Progress of 100 or more on a condition quest marks the step achieved before the walk
	/// restarts. That way the walk skips the step without asking its condition again.
	/// </summary>
	public void CheckQuestProgress(int questID, int questProgress)
	{
		if (ShouldDoCheckQuestProgress() && m_processingGuideLineEle.ContainsConditionId(questID))
		{
			if (questProgress >= 100)
			{
				achievedGuideLineList.Add(m_processingGuideLineEle.guideID);
				CommonUtilBase.StartCoroutine(CreateGuideLineAsync());
			}
		}
	}

	public void OnNotifyAcceptQuestId(int questId)
	{
		CheackProgressCondition(NotifyType.QUEST_ACCEPT, questId);
	}

	public void OnNotifyStopQuestid(int questId)
	{
		CheackProgressCondition(NotifyType.QUEST_STOP, questId);
	}

	public void OnNotifyClearQuestId(int questId)
	{
		CheackProgressCondition(NotifyType.QUEST_CLEAR, questId);
	}

	public void OnNotifyProgressQuest(int questId, int progress)
	{
		CheckQuestProgress(questId, progress);
	}

	public void OnNotifyClearAchievementId(int achievementId)
	{
		CheackProgressCondition(NotifyType.ACHIEVEMENT_CLEAR, achievementId);
	}

	/// <summary>
	/// Starts a new walk only when a step is active and the notification satisfies it. The walk
	/// then re-checks the step and moves past it.
	/// </summary>
	private void CheackProgressCondition(NotifyType type, int id)
	{
		if (m_processingGuideLineEle != null && receivedNotifyCallFuncDic[type](id))
		{
			CommonUtilBase.StartCoroutine(CreateGuideLineAsync());
		}
	}

	/// <summary>
	/// Ignores which quest was accepted and re-tests every group against the accepted quests.
	/// </summary>
	private bool HasAchievedWhenAcceptedQuest(int questId)
	{
		if (m_processingGuideLineEle.conditionType == GuideLineElement.ConditionType.QUEST_ACCEPT)
		{
			int[][] conditionIdList = m_processingGuideLineEle.conditionIdList;
			foreach (int[] array in conditionIdList)
			{
				bool flag = true;
				int[] array2 = array;
				foreach (int questID in array2)
				{
					if (!GameSystem.inst.questManager.ContainsAcceptedQuest(questID))
					{
						flag = false;
						break;
					}
				}
				if (flag)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Stopping a quest never advances the guide line.
	/// </summary>
	private bool HasAchievedWhenStoppedQuest(int questId)
	{
		return false;
	}

	/// <summary>
	/// Any of the three quest condition types advances only when the cleared quest is one of the
	/// step's condition IDs and some group is now fully cleared.
	/// </summary>
	private bool HasAchievedWhenClearedQuest(int questId)
	{
		switch (m_processingGuideLineEle.conditionType)
		{
		case GuideLineElement.ConditionType.QUEST_ACCEPT:
		case GuideLineElement.ConditionType.QUEST_PROGRESS:
		case GuideLineElement.ConditionType.QUEST_CLEAR:
			if (m_processingGuideLineEle.ContainsConditionId(questId))
			{
				int[][] conditionIdList = m_processingGuideLineEle.conditionIdList;
				foreach (int[] array in conditionIdList)
				{
					bool flag = true;
					int[] array2 = array;
					foreach (int num in array2)
					{
						if (!GameSystem.inst.questManager.ContainsClearedQuest(num))
						{
							flag = false;
							break;
						}
					}
					if (flag)
					{
						return true;
					}
				}
			}
			break;
		}
		return false;
	}

	/// <summary>
	/// A matching skip-trigger achievement advances the step whatever its condition type.
	/// </summary>
	private bool HasAchievedWhenClearedAchievement(int achievementId)
	{
		if (m_processingGuideLineEle.skipTriggerId == achievementId)
		{
			return true;
		}
		if (m_processingGuideLineEle.conditionType == GuideLineElement.ConditionType.ACHIEVEMENT_CLEAR && m_processingGuideLineEle.ContainsConditionId(achievementId))
		{
			int[][] conditionIdList = m_processingGuideLineEle.conditionIdList;
			foreach (int[] array in conditionIdList)
			{
				bool flag = true;
				int[] array2 = array;
				foreach (int num in array2)
				{
					if (!GameSystem.inst.questManager.ContainsClearedAchievement(num))
					{
						flag = false;
						break;
					}
				}
				if (flag)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// After this, steps finished earlier are re-evaluated the next time a walk reaches them.
	/// </summary>
	public void ClearCache()
	{
		achievedGuideLineList.Clear();
	}

	/// <summary>
	/// Has no effect before the first line object exists.
	/// </summary>
	public void SettingOptionFlag(bool isDrawLine)
	{
		if (m_lineObject != null)
		{
			m_lineObject.IsPermitDraw = isDrawLine;
		}
	}

	/// <summary>
	/// Listeners receive null, which tells them that no step is active.
	/// </summary>
	public void Reset()
	{
		isUpdatingTask = false;
		m_guideLineQueue.Clear();
		m_processingGuideLineEle = null;
		if (m_lineObject != null)
		{
			UnityEngine.Object.Destroy(m_lineObject.gameObject);
		}
		onMissionUpdate.Invoke(null);
	}

	private void CreateMissionPanel(GuideLineElement ele)
	{
		onMissionUpdate.Invoke(ele);
	}

	/// <summary>
	/// Concrete subclass of the generic UnityEvent that carries the shown step, or null.
	/// </summary>
	public class UpdateEvent : UnityEvent<GuideLineElement>
	{
	}

	private enum NotifyType
	{
		QUEST_ACCEPT = 0,
		QUEST_STOP = 1,
		QUEST_CLEAR = 2,
		ACHIEVEMENT_CLEAR = 3
	}
}
