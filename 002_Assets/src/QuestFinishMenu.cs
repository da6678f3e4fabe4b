/*
 * Runs the quest-completion flow. An init coroutine keeps the panel hidden while it gathers the
 * item unique IDs to hand in, either from a selection window or from the opened item. It asks for
 * confirmation for collect quests, grouped quests and owner-bound rewards, then calls the server
 * finish API and either shows the rewards or shows an error window. OK or the back key then
 * auto-accepts a follow-up quest, reopens the quest list, or returns to the category menu.
 * m_backEventSkip is raised while nested dialogs are open, and m_closeAllWhenFinished chooses
 * which menus are restored when this panel is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestFinishMenu : UiPanelControl {
	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_finishLabel;

	[SerializeField]
	private UILabel m_okButtonLabel;

	[SerializeField]
	private UILabel m_questInfoLabel;

	[SerializeField]
	private UILabel m_rewardLabel;

	[SerializeField]
	private UIDraggablePanel m_questRewardPanel;

	/// <summary>
	/// While true, OnBackKey ignores the back key. InitInfo raises it around each nested dialog it
	/// waits on, and leaves it raised once the error window is shown.
	/// </summary>
	private bool m_backEventSkip;

	/// <summary>
	/// Set only by InitUseOpenItemStart. It skips item selection and reconfirmation, sends
	/// m_OpenItemUID as the first hand-in ID, and is passed on to the finish API.
	/// </summary>
	private bool m_useOpenItem;

	private long m_OpenItemUID;

	private QuestElement m_Quest;

	private QuestUtilInfo.OrderCategory m_OrderCategory;

	/// <summary>
	/// When true, every exit path only calls InfoUpdateAfterWindowClose on the category menu
	/// instead of reopening the detail, list or category windows.
	/// </summary>
	private bool m_closeAllWhenFinished;

	private RoutineCampaignElement campaignElement { get; set; }

	/// <summary>
	/// Instantiates the finish window under the UI root; the caller must then start InitStart or
	/// InitUseOpenItemStart to run the flow.
	/// </summary>
	public static QuestFinishMenu Create()
	{
		GameObject gameObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestFinishWindow");
		return gameObject.GetComponent<QuestFinishMenu>();
	}

	/// <summary>
	/// The labels get fixed table strings, and cursor focus goes to the OK button.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_VALUE_TITLE);
		m_finishLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH_EXPLAIN);
		m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_QUEST_BUTTON_OK);
		SetFocus();
	}

	/// <summary>
	/// Returns the coroutine so a caller can yield until the confirmations, the server call and the
	/// result display have all run.
	/// </summary>
	public Coroutine InitStart(QuestElement _questElement, RoutineCampaignElement _campaignElement, QuestUtilInfo.OrderCategory _orderCategory, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo, string _infoText, bool isReconfirmation = true, bool _closeAllWhenFinished = false)
	{
		return StartCoroutine(InitInfo(_questElement, _campaignElement, _orderCategory, _bag, _eqinfo, _infoText, isReconfirmation, _closeAllWhenFinished));
	}

	public void InitUseOpenItemStart(QuestElement _questElement, RoutineCampaignElement _campaignElement, QuestUtilInfo.OrderCategory _orderCategory, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo, string _infoText, long _openItemUID, bool _closeAllWhenFinished = false)
	{
		m_useOpenItem = true;
		m_OpenItemUID = _openItemUID;
		StartCoroutine(InitInfo(_questElement, _campaignElement, _orderCategory, _bag, _eqinfo, _infoText, true, _closeAllWhenFinished));
	}

	private IEnumerator InitInfo(QuestElement _questElement, RoutineCampaignElement _campaignElement, QuestUtilInfo.OrderCategory _orderCategory, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo, string _infoText, bool isReconfirmation, bool _closeAllWhenFinished = false)
	{
		// The panel stays hidden until the server reports success, so a cancel or an error
		// destroys it without it ever being shown.
		CommonUtilBase.SetChildActiveRecursively(base.gameObject, active: false);
		m_Quest = _questElement;
		campaignElement = _campaignElement;
		m_OrderCategory = _orderCategory;
		m_closeAllWhenFinished = _closeAllWhenFinished;
		// Three hand-in slots; a value of zero means no item, and non-positive IDs are dropped
		// before the shortcut update.
		long[] _finishItemUniqueID = new long[3];
		if (!m_useOpenItem)
		{
			// Event collection quests skip both item selection and reconfirmation, so they send
			// the all-zero array.
			if (!_questElement.isEventColQuest)
			{
				_finishItemUniqueID = QuestUtil.CreateFinishItemUniqueID(_questElement, _bag, _eqinfo);
				// When several slots could match, the player picks. Only positive picks overwrite
				// a slot, so unpicked slots keep the IDs from CreateFinishItemUniqueID.
				if (QuestUtil.isFinishItemMultiSlot(_questElement, _bag, _eqinfo))
				{
					GameObject _obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestTargetItemSelectWindow");
					QuestTargetItemSelectMenu _cmp = _obj.GetComponent<QuestTargetItemSelectMenu>();
					_cmp.InitStart(_questElement, _bag, _eqinfo);
					m_backEventSkip = true;
					while (!_cmp.isEnd)
					{
						yield return null;
					}
					m_backEventSkip = false;
					bool _decide = _cmp.isDecide;
					for (int i = 0; i < _cmp.FinishItemSelectUniqueID.Length; i++)
					{
						if (_cmp.FinishItemSelectUniqueID[i] > 0)
						{
							_finishItemUniqueID[i] = _cmp.FinishItemSelectUniqueID[i];
						}
					}
					Object.Destroy(_obj);
					if (!_decide)
					{
						WindowCancelClose();
						yield break;
					}
				}
				else if (isReconfirmation && QuestUtil.IsCollectQuest(_questElement))
				{
					// Single-slot collect quests ask a yes/no question only when isReconfirmation
					// is true; "no" closes the panel.
					bool _yes_no = false;
					m_backEventSkip = true;
					yield return GuildManager.CreateYesNoWindowTask(delegate(bool _ret)
					{
						_yes_no = _ret;
					}, StringTable.GetStringTable(StringTable.TableData.QUEST_COLLECT_CHECK_00), StringTable.GetStringTable(StringTable.TableData.QUEST_COLLECT_CHECK_01));
					m_backEventSkip = false;
					if (!_yes_no)
					{
						WindowCancelClose();
						yield break;
					}
				}
			}
		}
		else
		{
			_finishItemUniqueID[0] = m_OpenItemUID;
		}
		// A group with more than one member lists every other quest name in the group, one per
		// line, for confirmation; a group of three lists two names.
		QuestGroupElement[] array = GlobalResources.instance.questGroupData.findSameGroupListFromQuestID(_questElement.quest_id);
		if (array != null && array.Length > 1)
		{
			string text = string.Empty;
			text += "\n";
			QuestGroupElement[] array2 = array;
			foreach (QuestGroupElement questGroupElement in array2)
			{
				if (questGroupElement.questID == _questElement.quest_id)
				{
					continue;
				}
				QuestElement questElement = GlobalResources.instance.questData.find(questGroupElement.questID);
				if (questElement != null)
				{
					text += $"{questElement.quest_name}\n";
				}
			}
			bool isOK = false;
			YesNoWindowWithFrame wnd = YesNoWindowWithFrame.CreateWihtScroll(delegate(bool ok)
			{
				isOK = ok;
			});
			wnd.Msg.pivot = UIWidget.Pivot.Top;
			wnd.SetMsgLabel(StringTable.GetStringTable(StringTable.TableData.QUEST_VALUE_TITLE), StringTable.GetStringTable(StringTable.TableData.QUEST_COMPLETE_GROUPQUEST_CONFIRM), text, string.Empty);
			wnd.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.COM_BUTTON_OK), StringTable.GetStringTable(StringTable.TableData.COM_BUTTON_CANCEL));
			m_backEventSkip = true;
			// Unity's bool conversion turns false once the window is destroyed, so this loop waits
			// for the player's answer.
			while ((bool)wnd)
			{
				yield return null;
			}
			m_backEventSkip = false;
			if (!isOK)
			{
				WindowCancelClose();
				yield break;
			}
		}
		ItemElement itemElement = GlobalResources.instance.itemData.find(_questElement.rewardItem1.id);
		ItemElement itemElement2 = GlobalResources.instance.itemData.find(_questElement.rewardItem2.id);
		ItemElement itemElement3 = GlobalResources.instance.itemData.find(_questElement.rewardItem3.id);
		// Confirmation is needed if any reward item has a positive itemNo and fixing_owner_flg
		// set; the list then shows the names of all found rewards, not only the bound ones.
		if ((itemElement != null && itemElement.itemNo > 0 && itemElement.fixing_owner_flg) || (itemElement2 != null && itemElement2.itemNo > 0 && itemElement2.fixing_owner_flg) || (itemElement3 != null && itemElement3.itemNo > 0 && itemElement3.fixing_owner_flg))
		{
			bool isOK2 = false;
			string itemNames = ((itemElement != null) ? (itemElement.jpName + "\n") : string.Empty) + ((itemElement2 != null) ? (itemElement2.jpName + "\n") : string.Empty) + ((itemElement3 != null) ? itemElement3.jpName : string.Empty);
			YesNoWindowWithFrame wnd2 = YesNoWindowWithFrame.Create(delegate(bool ok)
			{
				isOK2 = ok;
			});
			wnd2.Msg.pivot = UIWidget.Pivot.Top;
			wnd2.SetMsgLabel(StringTable.GetStringTable(StringTable.TableData.QUEST_COMPLETE_FIXING_OWNER_REWARD), StringTable.GetStringTable(StringTable.TableData.QUEST_COMPLETE_FIXING_OWNER_REWARD_CAUTION), itemNames, string.Empty);
			wnd2.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.COM_BUTTON_OK), StringTable.GetStringTable(StringTable.TableData.COM_BUTTON_CANCEL));
			m_backEventSkip = true;
			while ((bool)wnd2)
			{
				yield return null;
			}
			m_backEventSkip = false;
			if (!isOK2)
			{
				WindowCancelClose();
				yield break;
			}
		}
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult _result = ServerApiResult.SERVER_NOTHING;
		QuestRewardInfo _rewardInfo = default(QuestRewardInfo);
		// Zero is sent when no campaign applies.
		int campaignId = (campaignElement == null) ? 0 : campaignElement.id;
		yield return CommonApi.QuestFinishStart(delegate(QuestFinishResponse _obj)
		{
			_result = _obj.result;
			_rewardInfo = _obj.rewardInfo;
		}, _questElement.quest_id, _finishItemUniqueID, m_useOpenItem, campaignId);
		// Fixed half-second pause after the API call completes, before the results are read.
		yield return new WaitForSeconds(0.5f);
		if (_result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			List<long> _uniqueList = new List<long>();
			// Handed-in and rewarded unique IDs are merged, skipping non-positive ones: hand-in
			// {12,0,0} and rewards {0,45,0} give {12,45} for the shortcut refresh.
			long[] _rewardID = new long[3]
			{
				_rewardInfo.reward1_unique,
				_rewardInfo.reward2_unique,
				_rewardInfo.reward3_unique
			};
			long[] array3 = _finishItemUniqueID;
			foreach (long item in array3)
			{
				if (item > 0)
				{
					_uniqueList.Add(item);
				}
			}
			long[] array4 = _rewardID;
			foreach (long item2 in array4)
			{
				if (item2 > 0)
				{
					_uniqueList.Add(item2);
				}
			}
			if (_uniqueList.Count > 0)
			{
				yield return ShortCutManager.m_inst.ItemShortCutUpdate(_uniqueList.ToArray());
			}
			// Progress tracking for the finished quest is suspended only after a successful
			// finish.
			SceneManager.questProgressManager.SuspendQuest(_questElement.quest_id);
		}
		// The connect dialog is removed in both outcomes, after any shortcut update.
		CommonUtilBase.DeleteConnectDialog();
		if (_result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			m_backEventSkip = false;
			m_questInfoLabel.text = _infoText;
			m_rewardLabel.text = QuestUtil.ConvertQuestRewardString(_questElement, _rewardInfo);
			// The panel is revealed only here, and the reward panel's scroll is reset after the
			// labels are filled.
			CommonUtilBase.SetChildActiveRecursively(base.gameObject, active: true);
			m_questRewardPanel.ResetPosition();
			EffectManager.inst.StartCompleteEffect();
			UISoundManager.PlaySound(UISoundManager.SoundType.QuestResult);
			// Clears the quest's new-accept mark, marks it cleared on the field, notifies the
			// category menu, and stops auto-guidance if a player exists.
			QuestUtil.DeleteNewAcceptQuest(m_Quest.quest_id);
			SceneManager.fieldObjectManager.SetQuestState(m_Quest.quest_id, is_cleard: true);
			QuestOrderCategoryMenu.OnQuestFinish(_questElement);
			if ((bool)PlayerController.inst)
			{
				PlayerController.inst.autoGuideController.StopNode();
			}
		}
		else
		{
			string _title = StringTable.GetStringTable(StringTable.TableData.QUEST_VALUE_TITLE);
			string _message = string.Empty;
			bool flag = false;
			// Each failure code maps to a message. flag selects the scrolling window for the two
			// cases that list the quest's rewards.
			switch (_result)
			{
			case ServerApiResult.QUEST_CLEAR_READED_MAX:
			case ServerApiResult.QUEST_CLEAR_READED_FIRST:
			{
				flag = true;
				string text2 = string.Empty;
				// World, world-boss and guerrilla raid quests list their ranking reward; other
				// quests list up to three reward items.
				if (_questElement.isWorldQuest || _questElement.isWorldBossQuest || _questElement.isGuerrillaRaidQuest)
				{
					text2 = text2 + GlobalResources.instance.itemData.find(_questElement.rankingReward.itemID).jpName + "×" + _questElement.rankingReward.num;
				}
				else
				{
					// A newline goes before the second or third reward only when its id is
					// non-zero, so absent rewards leave no blank lines.
					text2 = text2 + GetItemName(_questElement.rewardItem1) + ((_questElement.rewardItem2.id != 0) ? "\n" : string.Empty) + GetItemName(_questElement.rewardItem2) + ((_questElement.rewardItem3.id != 0) ? "\n" : string.Empty) + GetItemName(_questElement.rewardItem3);
				}
				_message = StringTable.GetStringTable(StringTable.TableData.QUEST_INFO_FINISH_SHORTAGE_WINDOW_MESSAGE_0) + text2;
				break;
			}
			case ServerApiResult.TREASURE_FULL:
			{
				// The recommendation text is followed by the total reward weight from
				// CalcRewardItemWeight.
				string text = StringTable.GetStringTable(StringTable.TableData.QUEST_INFO_FINISH_SHORTAGE_WINDOW_RECOMMEND) + CalcRewardItemWeight(_questElement);
				_message = StringTable.GetStringTable(StringTable.TableData.QUEST_INFO_END_QUEST_ERR_TREASURE_FULL) + "\n\n" + text;
				break;
			}
			case ServerApiResult.EXTERNAL_API_ERROR:
				_message = StringTable.GetStringTable(StringTable.TableData.QUEST_ERR_SEASONEXPIRED);
				break;
			case ServerApiResult.MAP_ERR_MISSING_ITEM:
				_message = StringTable.GetStringTable(StringTable.TableData.QUEST_MAP_ERR_MISSING_ITEM);
				break;
			case ServerApiResult.MAP_ERR_MISSING_WEAPON:
				_message = StringTable.GetStringTable(StringTable.TableData.MAP_ERR_MISSING_ITEM);
				break;
			case ServerApiResult.MAP_ERR_MIX_CONDITION:
				_message = StringTable.GetStringTable(StringTable.TableData.QUEST_DETAIL_WARMING_MAP);
				break;
			case ServerApiResult.MAP_GOAL_ENEMY_LV:
				_message = StringTable.GetStringTable(StringTable.TableData.QUEST_MAP_ERR_ENEMY_LEVEL);
				break;
			default:
				_message = StringTable.GetStringTable(StringTable.TableData.MAP_ERR_MISSING_ITEM);
				break;
			}
			// The back key stays disabled; closing the OK window calls WindowCancelClose, which
			// destroys this panel.
			m_backEventSkip = true;
			if (flag)
			{
				OkWindowExec.CreateLabelScrollMenu(delegate
				{
					WindowCancelClose();
				}, _title, _message);
			}
			else
			{
				OkWindowExec.Create(delegate
				{
					WindowCancelClose();
				}, _title, _message);
			}
		}
	}

	/// <summary>
	/// Formats a reward as its name, "×", and its count, or returns an empty string when the item
	/// is unknown or has no name.
	/// </summary>
	private string GetItemName(QuestRewardItemInfo item)
	{
		ItemElement itemElement = GlobalResources.instance.itemData.find(item.id);
		if (itemElement == null || string.IsNullOrEmpty(itemElement.jpName))
		{
			return string.Empty;
		}
		return itemElement.jpName + "×" + item.num;
	}

	/// <summary>
	/// Sums weight times count over the rewards, using only the ranking reward for world,
	/// world-boss and raid quests. A reward of weight 5 ×2 plus one of weight 3 ×1 gives 13;
	/// rewards with id 0 add nothing.
	/// </summary>
	private int CalcRewardItemWeight(QuestElement qEle)
	{
		int num = 0;
		if (qEle.isWorldQuest || qEle.isWorldBossQuest || qEle.isGuerrillaRaidQuest)
		{
			num += GlobalResources.instance.itemData.find(qEle.rankingReward.itemID).weight * qEle.rankingReward.num;
		}
		else
		{
			if (qEle.rewardItem1.id != 0)
			{
				num += GlobalResources.instance.itemData.find(qEle.rewardItem1.id).weight * qEle.rewardItem1.num;
			}
			if (qEle.rewardItem2.id != 0)
			{
				num += GlobalResources.instance.itemData.find(qEle.rewardItem2.id).weight * qEle.rewardItem2.num;
			}
			if (qEle.rewardItem3.id != 0)
			{
				num += GlobalResources.instance.itemData.find(qEle.rewardItem3.id).weight * qEle.rewardItem3.num;
			}
		}
		return num;
	}

	public void WindowOFF()
	{
		CommonUtilBase.SetChildActiveRecursively(base.gameObject, active: false);
	}

	/// <summary>
	/// Restores the menus underneath according to m_closeAllWhenFinished, then destroys this panel.
	/// </summary>
	private void WindowCancelClose()
	{
		if (m_closeAllWhenFinished)
		{
			QuestOrderCategoryMenu.instance.InfoUpdateAfterWindowClose();
		}
		else
		{
			QuestDetailMenu.instance.WindowON();
			QuestListMenu.instance.WindowON();
		}
		Object.Destroy(base.gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// Only the object named OKButton acts; a quest progress check is reserved before the OK
		// flow runs.
		string name = component.name;
		if (name != null && name == "OKButton")
		{
			SceneManager.questProgressManager.ReservationQuestProgressCheck(0f, QuestProgressManager.RESERVE_TYPE.DEFAULT);
			yield return CommonUtilBase.StartCoroutine(ClickOK());
		}
		yield return null;
	}

	public override void OnBackKey()
	{
		// Outside nested dialogs, the back key behaves like OK.
		if (!m_backEventSkip)
		{
			CommonUtilBase.StartCoroutine(ClickOK());
		}
	}

	private IEnumerator ClickOK()
	{
		// The auto-accept path applies only to normal, event or account quests with a positive
		// AutoAcceptQuestID; anything else goes straight to OKTask.
		if (m_Quest.AutoAcceptQuestID <= 0 || (!m_Quest.isNormalQuest && !m_Quest.isEventQuest && !m_Quest.isAccountQuest))
		{
			StartCoroutine(OKTask());
			yield break;
		}
		// The panel is deactivated here, so later steps start coroutines through CommonUtilBase,
		// because an inactive object cannot run its own coroutines.
		base.gameObject.SetActive(value: false);
		// The accept cap is parsed from the first value of a constant-table entry, and the
		// accepted count is refreshed before the comparison.
		int QUEST_ACCEPTMAX = int.Parse(GlobalResources.instance.constData.Find(GameConstants.QUEST_ACCEPT_MAX).value[0]);
		yield return CommonUtilBase.StartCoroutine(QuestOrderCategoryMenu.instance.AcceptOrderCount());
		if (QuestOrderCategoryMenu.instance.AcceptQuestNum >= QUEST_ACCEPTMAX)
		{
			CommonUtilBase.StartCoroutine(OKTask());
			yield break;
		}
		QuestElement nextQuestElement = GlobalResources.instance.questData.find(m_Quest.AutoAcceptQuestID);
		if (nextQuestElement == null)
		{
			CommonUtilBase.StartCoroutine(OKTask());
			yield break;
		}
		RoutineCampaignElement nextQuestCampaign = RoutineCampaignUtil.FindActiveCampaign(nextQuestElement);
		QuestAutoAcceptMng.Create(nextQuestElement, nextQuestCampaign, false);
		// When the follow-up quest exists and the cap is not reached, QuestAutoAcceptMng takes
		// over and this panel is destroyed without restoring the other menus.
		Object.Destroy(base.gameObject);
	}

	private IEnumerator OKTask()
	{
		// Categories other than the NPC accept and report orders return straight to the category
		// window.
		if (m_OrderCategory != QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER && m_OrderCategory != QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER)
		{
			ChangeCategoryWindow();
			yield break;
		}
		bool isNone = true;
		CommonUtilBase.CreateConnectDialog();
		List<QuestAcceptInfo> questAcceptInfo = new List<QuestAcceptInfo>();
		// Accepted quests, inventory, equipment and cleared achievements are fetched one after
		// another, because the filters below need all of them.
		yield return CommonApi.QuestAcceptListStart(delegate(QuestAcceptListResponse dst)
		{
			questAcceptInfo.AddRange(dst.infoS);
		});
		InventoryListResponsePacket.Bag[] bag = null;
		yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket dst)
		{
			bag = dst.inBag;
		});
		EquipListResponsePacket eqInfo = null;
		yield return CommonApi.GetEquipInfoListStart(delegate(EquipListResponsePacket dst)
		{
			eqInfo = dst;
		});
		int[] achieves = null;
		yield return CommonApi.AchieveGetClearListStart(delegate(int[] dst)
		{
			achieves = dst;
		});
		int[] shopNo = QuestOrderCategoryMenu.instance.ShopNo;
		// When no quest is being tracked, this picks the accepted quest with the smallest ID that
		// is not a world, world-boss or raid quest. For accepted IDs 40 (a world quest), 55 and
		// 30, it picks 30.
		if (SceneManager.questProgressManager.progressQuestId < 0 && questAcceptInfo.Count > 0)
		{
			int num = int.MaxValue;
			int num2 = 0;
			QuestElement questElement = null;
			for (int i = 0; i < questAcceptInfo.Count; i++)
			{
				if (num <= questAcceptInfo[i].quest_id)
				{
					continue;
				}
				QuestElement questElement2 = GlobalResources.instance.questData.find(questAcceptInfo[i].quest_id);
				if (questElement2 != null && !questElement2.isGuerrillaRaidQuest && !questElement2.isWorldBossQuest && !questElement2.isWorldQuest)
				{
					num = questAcceptInfo[i].quest_id;
					num2 = i;
					questElement = questElement2;
				}
			}
			if (questElement != null)
			{
				SceneManager.questProgressManager.SetQuestData(questElement, questAcceptInfo[num2], bag, eqInfo, achieves, false);
			}
		}
		CommonUtilBase.DeleteConnectDialog();
		// Accept orders keep same-genre quests that are not world, boss, raid or item-use quests.
		// Report orders keep quests of the current shop whose progress is at least 100.
		List<QuestElement> questElements = new List<QuestElement>();
		foreach (QuestAcceptInfo item in questAcceptInfo)
		{
			QuestElement questElement3 = GlobalResources.instance.questData.find(item.quest_id);
			if (questElement3 == null)
			{
				continue;
			}
			switch (m_OrderCategory)
			{
			case QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER:
				if (questElement3.genre == m_Quest.genre && !questElement3.isWorldQuest && !questElement3.isWorldBossQuest && !questElement3.isGuerrillaRaidQuest && !questElement3.isItemUseQuest)
				{
					questElements.Add(questElement3);
					isNone = false;
				}
				break;
			case QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER:
				if (QuestUtilBase.isEqualShopNo(questElement3, shopNo))
				{
					int questProgress = QuestUtil.GetQuestProgress(questElement3, item, bag, eqInfo, achieves);
					if (questProgress >= 100)
					{
						questElements.Add(questElement3);
						isNone = false;
					}
				}
				break;
			}
		}
		// If nothing matches, the flow returns to the category window; otherwise the list reopens
		// with the matches.
		if (isNone)
		{
			ChangeCategoryWindow();
		}
		else
		{
			yield return ChangeListWindow(questElements, m_OrderCategory, questAcceptInfo, achieves);
		}
	}

	/// <summary>
	/// Unless m_closeAllWhenFinished is set, waits for the category menu refresh before reopening
	/// the list with the filtered quests and the detail view.
	/// </summary>
	private IEnumerator ChangeListWindow(List<QuestElement> elements, QuestUtilInfo.OrderCategory category, List<QuestAcceptInfo> questAcceptInfo, int[] achieves)
	{
		if (m_closeAllWhenFinished)
		{
			QuestOrderCategoryMenu.instance.InfoUpdateAfterWindowClose();
		}
		else
		{
			yield return QuestOrderCategoryMenu.instance.InfoUpdate();
			QuestListMenu.instance.WindowON();
			QuestListMenu.instance.ResetInfo(elements, category, questAcceptInfo, achieves);
			QuestDetailMenu.instance.QuestFinishWindowON();
		}
		Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Reactivates both menus before reinitialising them, then destroys this panel.
	/// </summary>
	private void ChangeCategoryWindow()
	{
		if (m_closeAllWhenFinished)
		{
			QuestOrderCategoryMenu.instance.InfoUpdateAfterWindowClose();
		}
		else
		{
			QuestOrderCategoryMenu.instance.gameObject.SetActive(value: true);
			QuestListMenu.instance.gameObject.SetActive(value: true);
			QuestOrderCategoryMenu.instance.InitStartAfterFinish();
			QuestListMenu.instance.MoveOrderCategoryPos();
		}
		Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Focus goes to the OK label's parent object, which is the clickable button.
	/// </summary>
	private void SetFocus()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_okButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}
}
