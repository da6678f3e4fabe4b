/*
 * Shows the player's own outgoing trade offer in a panel and turns a tap on its state bar into the
 * next step of that trade. InfoUpdate asks the server for today's send count and the current
 * applying trade, sorts that trade into a SendState and fills the labels from it. It uses whatever
 * sendPossibleMaxCount holds, so course bonuses count only after GetCourseInfo has run. A click
 * passes through OnChildClick and OnClickTask to StateBarSelectExec, which hides the parent object
 * and opens a follow-up window. That window's close either re-runs InfoUpdate or, for ended
 * trades, collects items through InterruptionExec or CompleteExec and destroys the parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TradeSendStateWindow : UiPanelControl
{
	/// <summary>
	/// InfoUpdate picks the state: Non with no applying trade, Interruption if it is finished or
	/// refused, Complete if exchange_display_no is nonzero, Step2 if a request against it exists,
	/// and Step1 otherwise.
	/// </summary>
	public enum SendState
	{
		Non,
		Step1,
		Step2,
		Interruption,
		Complete
	}

	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private UILabel NameLabel;

	[SerializeField]
	private UILabel PlayerNoLabel;

	[SerializeField]
	private UILabel StateLabel;

	[SerializeField]
	private UILabel ApplyNumLabel;

	[SerializeField]
	private UILabel TextLabel;

	[SerializeField]
	private TradeMenuWindow TradeMenu;

	/// <summary>
	/// Starts at 5, is replaced by the TRADE_NUM_POSSIBLE constant in Awake when that exists, and
	/// GetCourseInfo adds course bonuses to it.
	/// </summary>
	private int sendPossibleMaxCount = 5;

	/// <summary>
	/// Sends left today, computed in InfoUpdate and checked in the Non branch of StateBarSelectExec
	/// before a new trade may be started.
	/// </summary>
	private int sendPossibleCount = 5;

	/// <summary>
	/// Panel's parent object, taken in Awake; it is hidden while follow-up windows show and
	/// destroyed once a trade's items are collected.
	/// </summary>
	private GameObject parent;

	/// <summary>
	/// Makes GetCourseInfo fetch course info from the server at most once per instance.
	/// </summary>
	private bool m_IsGetCourseInfo;

	/// <summary>
	/// Set to true on every click in OnClickTask; only Awake and OnEnable set it back to false.
	/// </summary>
	private bool m_isTradeBarUpdating;

	/// <summary>
	/// The trade this player offered, or null when none; cleared and refetched on each InfoUpdate.
	/// </summary>
	private TradeListResponse.TradeDisplayInfo? applyingTradeInfo;

	/// <summary>
	/// A request made against the applying trade, looked up by its display_no; in the Complete
	/// branch it may instead be filled with the trade whose number is exchange_display_no.
	/// </summary>
	private TradeListResponse.TradeDisplayInfo? requestTradeInfo;

	private string sendPlayerName = string.Empty;

	/// <summary>
	/// Set from the partner's profile in InfoUpdate and passed on to the Step1 and Step2 windows.
	/// </summary>
	private int sendPlayerNo;

	/// <summary>
	/// True while a flow started from the state bar is open; each window callback and collection
	/// result sets it back to false.
	/// </summary>
	private bool m_tradeContent;

	private SendState state;

	public bool IsTradeBarUpdating => m_isTradeBarUpdating;

	public bool isTradeContent => m_tradeContent;

	protected override void Awake()
	{
		base.Awake();
		parent = base.transform.parent.gameObject;
		// value[0] is read with int.Parse, so a non-numeric constant throws here.
		ConstElement constElement = GlobalResources.instance.constData.Find(GameConstants.TRADE_NUM_POSSIBLE);
		if (constElement != null)
		{
			sendPossibleMaxCount = int.Parse(constElement.value[0]);
		}
		TextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_TEXT), sendPossibleMaxCount);
		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_SEND);
		// Shows 0 remaining until InfoUpdate has fetched the real count.
		ApplyNumLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_SEND_COUNT), 0);
		m_isTradeBarUpdating = false;
	}

	protected void OnEnable()
	{
		m_isTradeBarUpdating = false;
	}

	public IEnumerator GetCourseInfo()
	{
		// When the constant exists this resets the max to its base value before bonuses are added,
		// so a second call does not add the bonuses twice.
		ConstElement constElement = GlobalResources.instance.constData.Find(GameConstants.TRADE_NUM_POSSIBLE);
		if (constElement != null)
		{
			sendPossibleMaxCount = int.Parse(constElement.value[0]);
		}
		if (!m_IsGetCourseInfo)
		{
			// The completion callback is empty; the call is made only to refresh course data
			// before the course type is read below.
			yield return GameSystem.inst.StartCoroutine(MyPageCourseInfo.UpdateCourseInfo(delegate
			{
			}, GameSystem.inst));
			m_IsGetCourseInfo = true;
		}
		int courseType = 0;
		yield return MyPageCourseInfo.GetEnableCourseType_1Day(delegate(int ret)
		{
			courseType = ret;
		}, AccountInfo.inst.user_course_types);
		// The course checks are independent, so matching ones add up: with base 5 and a 300 bonus
		// of 2 plus an All bonus of 3, a type matching both gives 10.
		if (MyPageCourseInfo.IsCourseType_Normal300_(courseType) || MyPageCourseInfo.IsCourseType_Normal350_(courseType))
		{
			ConstElement constElement2 = GlobalResources.instance.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_300);
			if (constElement2 != null)
			{
				sendPossibleMaxCount += int.Parse(constElement2.value[0]);
			}
		}
		if (MyPageCourseInfo.IsCourseType_Normal500_(courseType))
		{
			ConstElement constElement3 = GlobalResources.instance.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_500);
			if (constElement3 != null)
			{
				sendPossibleMaxCount += int.Parse(constElement3.value[0]);
			}
		}
		if (MyPageCourseInfo.IsCourseType_Normal700_(courseType))
		{
			ConstElement constElement4 = GlobalResources.instance.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_700);
			if (constElement4 != null)
			{
				sendPossibleMaxCount += int.Parse(constElement4.value[0]);
			}
		}
		if (MyPageCourseInfo.IsCouseType_All_(courseType))
		{
			ConstElement constElement5 = GlobalResources.instance.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_ALL);
			if (constElement5 != null)
			{
				sendPossibleMaxCount += int.Parse(constElement5.value[0]);
			}
		}
		// Refills the remaining count to the full max; InfoUpdate later subtracts what has already
		// been sent today.
		sendPossibleCount = sendPossibleMaxCount;
	}

	public IEnumerator InfoUpdate()
	{
		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_SEND);
		// The connect dialog stays up across all the server calls below and is removed at the end
		// of the method.
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.TradeGetDailyUpCountStart(delegate(int send_cnt, int req_cnt)
		{
			// Clamped at zero: with a max of 8 and 10 already sent, 8 - 10 = -2, which becomes 0.
			sendPossibleCount = sendPossibleMaxCount - send_cnt;
			if (sendPossibleCount < 0)
			{
				sendPossibleCount = 0;
			}
		});
		ApplyNumLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_SEND_COUNT), sendPossibleCount);
		TextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_TEXT), sendPossibleMaxCount);
		// Cleared first so a trade from an earlier call does not stay when the server now reports
		// none.
		applyingTradeInfo = null;
		requestTradeInfo = null;
		yield return TradeMenuWindow.GetApplyingTradeInfo(delegate(TradeListResponse.TradeDisplayInfo? info)
		{
			applyingTradeInfo = info;
		});
		if (applyingTradeInfo.HasValue)
		{
			yield return TradeMenuWindow.GetRequestTradeInfo(delegate(TradeListResponse.TradeDisplayInfo? req)
			{
				requestTradeInfo = req;
			}, applyingTradeInfo.Value.display_no);
		}
		// Finished or refused is tested before exchange_display_no, so a refused trade that also
		// has an exchange number is shown as Interruption.
		if (!applyingTradeInfo.HasValue)
		{
			state = SendState.Non;
		}
		else if (applyingTradeInfo.Value.finished || applyingTradeInfo.Value.refused)
		{
			state = SendState.Interruption;
		}
		else if (applyingTradeInfo.Value.exchange_display_no != 0)
		{
			state = SendState.Complete;
		}
		else if (requestTradeInfo.HasValue)
		{
			state = SendState.Step2;
		}
		else
		{
			state = SendState.Step1;
		}
		string sendPlayerName = string.Empty;
		int playerNo = 0;
		if (state != SendState.Non)
		{
			// Loads the profile of the trade's limit_player_no for the name and number shown on
			// the bar.
			yield return CommonApi.GetCharacterProfileStart(delegate(GetCharacterProfileRespons.CharacterProfileInfo prof)
			{
				sendPlayerName = prof.character_name;
				sendPlayerNo = (playerNo = prof.character_no);
			}, applyingTradeInfo.Value.limit_player_no);
		}
		if (state == SendState.Non)
		{
			// With no trade the name label moves to y 0; in every other state it sits at y 10 to
			// leave room for the player number line.
			NameLabel.transform.SetLocalPosY(0f);
			NameLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_SEND_NON);
			PlayerNoLabel.text = string.Empty;
			StateLabel.enabled = false;
		}
		else
		{
			NameLabel.text = sendPlayerName;
			NameLabel.transform.SetLocalPosY(10f);
			// The "#,0" format groups thousands, so 1234567 shows as "1,234,567" after the ID
			// text.
			PlayerNoLabel.text = $"{StringTable.GetStringTable(StringTable.TableData.COMMON_ID)}{playerNo:#,0}";
			switch (state)
			{
			case SendState.Step1:
				// Step1 and Step2 both use ES_TRADE_STATE, with the step number filled into the
				// format.
				StateLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ES_TRADE_STATE), 1);
				if (!StateLabel.enabled)
				{
					StateLabel.enabled = true;
				}
				break;
			case SendState.Step2:
				StateLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ES_TRADE_STATE), 2);
				if (!StateLabel.enabled)
				{
					StateLabel.enabled = true;
				}
				break;
			case SendState.Interruption:
				StateLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_INTERRUPTION);
				if (!StateLabel.enabled)
				{
					StateLabel.enabled = true;
				}
				break;
			case SendState.Complete:
				StateLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_END_EXCHAGE);
				if (!StateLabel.enabled)
				{
					StateLabel.enabled = true;
				}
				break;
			}
		}
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Collects the items of an interrupted trade. It is first called with to_garage false; if one
	/// of the three box-full results comes back, it calls itself once with to_garage true and the
	/// FRIEND_NOT_BOXED message.
	/// </summary>
	private IEnumerator InterruptionExec(TradeListResponse.TradeDisplayInfo info, bool to_garage, string mess_text, string item_text)
	{
		yield return CommonApi.TradeDownloaddStart(delegate(ServerApiResult s_res)
		{
			if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
			{
				parent.SetActive(value: false);
				TradeResultWindow.Create(delegate
				{
					m_tradeContent = false;
					if (!to_garage)
					{
						// Only when items went to the inventory are shortcuts refreshed and each
						// item with item_no above 0 passed to quest progress with its amount.
						CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
						for (int i = 0; i < info.itemS.Length; i++)
						{
							if (info.itemS[i].item_no > 0)
							{
								SceneManager.questProgressManager.SetTargetItemInfo(info.itemS[i].item_no, info.itemS[i].item_amount);
							}
						}
					}
					UnityEngine.Object.Destroy(parent);
				}, StringTable.GetStringTable(StringTable.TableData.FRIEND_RESULT_TITLE_BACK), StringTable.GetStringTable(StringTable.TableData.FRIEND_RESULT_BACK), mess_text, item_text);
			}
			else if (!to_garage && (s_res == ServerApiResult.NotEnoughItemBox || s_res == ServerApiResult.NotEnoughItemBoxWeapon || s_res == ServerApiResult.NotEnoughItemBoxBeatie))
			{
				StartCoroutine(InterruptionExec(info, to_garage: true, StringTable.GetStringTable(StringTable.TableData.FRIEND_NOT_BOXED), item_text));
			}
			else if (to_garage && s_res == ServerApiResult.NotEnoughItemBox)
			{
				// The garage attempt also lacked room, so an error is shown and the panel is
				// destroyed when it is closed.
				parent.SetActive(value: false);
				OkWindowExec.Create(delegate
				{
					m_tradeContent = false;
					UnityEngine.Object.Destroy(parent);
				}, StringTable.GetStringTable(StringTable.TableData.MSG_CMN_TRADE_INTERRUPTION), StringTable.GetStringTable(StringTable.TableData.ERR_CMN_TRADE_NOT_HOUSING));
			}
			else
			{
				parent.SetActive(value: false);
				// Any other result ends the flow and destroys the panel, with the maintenance
				// message for SystemMaintenance and the DB error text otherwise.
				OkWindowExec.Create(delegate
				{
					m_tradeContent = false;
					UnityEngine.Object.Destroy(parent);
				}, StringTable.GetStringTable(StringTable.TableData.MSG_CMN_TRADE_INTERRUPTION), (s_res != ServerApiResult.SystemMaintenance) ? StringTable.GetStringTable(StringTable.TableData.ERR_CMN_TRADE_NOT_DB) : StringTable.GetStringTable(StringTable.TableData.MSG_SYSTEM_MAINTENANCE));
			}
		}, info.display_no, info.exchange_display_no, to_garage);
	}

	/// <summary>
	/// Follows the same inventory-then-garage pattern as InterruptionExec, but reads the trade
	/// numbers from applyingTradeInfo, so that must hold a value when this runs.
	/// </summary>
	private IEnumerator CompleteExec(bool to_garage, string mess_text, string item_text)
	{
		yield return CommonApi.TradeDownloaddStart(delegate(ServerApiResult s_res)
		{
			if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
			{
				parent.SetActive(value: false);
				TradeResultWindow.Create(delegate
				{
					if (!to_garage)
					{
						CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
						CommonUtilBase.StartCoroutine(SceneManager.questProgressManager.UpdateTargetInfo());
					}
					m_tradeContent = false;
					UnityEngine.Object.Destroy(parent);
				}, StringTable.GetStringTable(StringTable.TableData.FRIEND_RESULT_TITLE), StringTable.GetStringTable(StringTable.TableData.FRIEND_RESULT_END), mess_text, item_text);
			}
			else if (!to_garage && (s_res == ServerApiResult.NotEnoughItemBox || s_res == ServerApiResult.NotEnoughItemBoxWeapon || s_res == ServerApiResult.NotEnoughItemBoxBeatie))
			{
				StartCoroutine(CompleteExec(to_garage: true, StringTable.GetStringTable(StringTable.TableData.FRIEND_END_EXCHAGE_MSG), item_text));
			}
			else if (to_garage && s_res == ServerApiResult.NotEnoughItemBox)
			{
				// On the garage attempt only NotEnoughItemBox gets the housing message; other
				// box-full results fall through to the branches below.
				parent.SetActive(value: false);
				OkWindowExec.Create(delegate
				{
					m_tradeContent = false;
					UnityEngine.Object.Destroy(parent);
				}, StringTable.GetStringTable(StringTable.TableData.FRIEND_END_RESULT), StringTable.GetStringTable(StringTable.TableData.ERR_CMN_TRADE_NOT_HOUSING));
			}
			else if (s_res == ServerApiResult.AlreadyTradeFinished)
			{
				// Unlike the other failures this keeps the panel: closing the window shows it
				// again and refreshes from the server.
				parent.SetActive(value: false);
				OkWindowExec.Create(delegate
				{
					m_tradeContent = false;
					parent.SetActive(value: true);
					StartCoroutine(InfoUpdate());
				}, StringTable.GetStringTable(StringTable.TableData.FRIEND_END_RESULT), StringTable.GetStringTable(StringTable.TableData.ERR_CMN_TRADE_ALREADY_FINISHED));
			}
			else
			{
				parent.SetActive(value: false);
				OkWindowExec.Create(delegate
				{
					m_tradeContent = false;
					UnityEngine.Object.Destroy(parent);
				}, StringTable.GetStringTable(StringTable.TableData.FRIEND_END_RESULT), (s_res != ServerApiResult.SystemMaintenance) ? StringTable.GetStringTable(StringTable.TableData.ERR_CMN_TRADE_ALREADY_FINISHED) : StringTable.GetStringTable(StringTable.TableData.MSG_SYSTEM_MAINTENANCE));
			}
		}, applyingTradeInfo.Value.display_no, applyingTradeInfo.Value.exchange_display_no, to_garage);
	}

	private IEnumerator StateBarSelectExec()
	{
		// Every branch hides the parent before opening its window; the Non, Step1 and Step2
		// callbacks show it again and run InfoUpdate, except the limit-reached case in Non, which
		// shows it without a refresh.
		switch (state)
		{
		case SendState.Non:
			parent.SetActive(value: false);
			// When no sends are left today, an OK window reports the limit instead of opening the
			// content selection.
			if (sendPossibleCount <= 0)
			{
				OkWindowExec.Create(delegate
				{
					parent.SetActive(value: true);
					m_tradeContent = false;
				}, StringTable.GetStringTable(StringTable.TableData.FRIEND_TRANSACTION), StringTable.GetStringTable(StringTable.TableData.ERR_CMN_TRADE_MAXED_GENERIC));
			}
			else
			{
				TradeContentSelectWindow.Create(delegate
				{
					parent.SetActive(value: true);
					m_tradeContent = false;
					StartCoroutine(InfoUpdate());
				});
			}
			break;
		case SendState.Step1:
			parent.SetActive(value: false);
			TradeApplyingCheckWindow.Create(delegate(GameConstants.WindowResult res)
			{
				m_tradeContent = false;
				if (res == GameConstants.WindowResult.Mid)
				{
					parent.SetActive(value: true);
					StartCoroutine(InfoUpdate());
				}
				else
				{
					parent.SetActive(value: true);
					StartCoroutine(InfoUpdate());
				}
			}, applyingTradeInfo.Value, StringTable.GetStringTable(StringTable.TableData.MSG_CMN_TRADE_REQUEST), StringTable.GetStringTable(StringTable.TableData.FRIEND_SEND_NANE), NameLabel.text, sendPlayerNo);
			break;
		case SendState.Step2:
			parent.SetActive(value: false);
			// The Step2 window gets both the offered trade and the request against it, so
			// requestTradeInfo must hold a value here, which InfoUpdate ensures for Step2.
			TradeEstablishedWindow.Create(delegate(GameConstants.WindowResult res)
			{
				m_tradeContent = false;
				if (res == GameConstants.WindowResult.Mid)
				{
					parent.SetActive(value: true);
					StartCoroutine(InfoUpdate());
				}
				else
				{
					state = SendState.Interruption;
					parent.SetActive(value: true);
					StartCoroutine(InfoUpdate());
				}
			}, applyingTradeInfo.Value, requestTradeInfo.Value, NameLabel.text, sendPlayerNo);
			break;
		case SendState.Interruption:
		{
			// Builds the list of returned items, one "name type x amount" line each; items missing
			// from item data are skipped and not counted toward premium tickets.
			string itemText = string.Empty;
			int premiumCount = 0;
			for (int i = 0; i < applyingTradeInfo.Value.itemS.Length; i++)
			{
				ItemElement itemElement = GlobalResources.instance.itemData.find(applyingTradeInfo.Value.itemS[i].item_no);
				if (itemElement != null)
				{
					string type = string.Empty;
					yield return CommonUtil.GetWeaponType(delegate(string arg)
					{
						type = arg;
					}, applyingTradeInfo.Value.itemS[i].item_uid, itemElement.isWeapon);
					itemText = itemText + itemElement.jpName + type + " x " + applyingTradeInfo.Value.itemS[i].item_amount + "\n";
					// A premium flag counts only when the flag array reaches this index, so a
					// shorter flag array means no ticket for the later items.
					if (applyingTradeInfo.Value.used_premium_flgS.Length > i && applyingTradeInfo.Value.used_premium_flgS[i])
					{
						premiumCount++;
					}
				}
			}
			// Used premium tickets are listed as a single line, for example two flagged items give
			// "ticket name x 2".
			if (premiumCount > 0 && StreetStallManager.inst.PremiumTicketItemNo.HasValue)
			{
				ItemElement ticketElement = GlobalResources.instance.itemData.find(StreetStallManager.inst.PremiumTicketItemNo.Value);
				if (ticketElement != null)
				{
					itemText = itemText + ticketElement.jpName + " x " + premiumCount + "\n";
				}
			}
			if (applyingTradeInfo.Value.money > 0)
			{
				// Money goes last with a "G" suffix and no trailing newline.
				itemText = itemText + CommonUtil.GetTextOfMoneyAmount(applyingTradeInfo.Value.money) + "G";
			}
			yield return InterruptionExec(applyingTradeInfo.Value, to_garage: false, string.Empty, itemText);
			break;
		}
		case SendState.Complete:
		{
			// When InfoUpdate found no request, the trade named by exchange_display_no is fetched
			// by ID, and the first result found is used.
			if (!requestTradeInfo.HasValue)
			{
				long[] ids = new long[1]
				{
					applyingTradeInfo.Value.exchange_display_no
				};
				yield return CommonApi.TradeListStart(delegate(TradeListResponse.TradeDisplayInfo[] infos, bool e)
				{
					if (infos.Length > 0)
					{
						requestTradeInfo = infos[0];
					}
				}, TradeListRequest.ListType.ID, ids);
			}
			string itemText = string.Empty;
			if (requestTradeInfo.HasValue)
			{
				// Lists what the partner's trade held, which is what this player receives.
				foreach (MinimumItemInfo info in requestTradeInfo.Value.itemS)
				{
					ItemElement itemElement = GlobalResources.instance.itemData.find(info.item_no);
					if (itemElement != null)
					{
						string type = string.Empty;
						yield return CommonUtil.GetWeaponType(delegate(string arg)
						{
							type = arg;
						}, info.item_uid, itemElement.isWeapon);
						itemText = itemText + itemElement.jpName + type + " x " + info.item_amount + "\n";
					}
				}
				if (requestTradeInfo.Value.money > 0)
				{
					// The amount shown is net of commission: money 1000 with commission 100
					// displays as 900.
					itemText = itemText + CommonUtil.GetTextOfMoneyAmount(requestTradeInfo.Value.money - requestTradeInfo.Value.commission_amount) + "G";
				}
			}
			yield return CompleteExec(to_garage: false, string.Empty, itemText);
			break;
		}
		}
	}

	public override void OnChildClick(GameObject component)
	{
		// Clicks are ignored while the parent TradeMenuWindow reports IsPushButton.
		if (!parent.GetComponent<TradeMenuWindow>().IsPushButton)
		{
			StartCoroutine(OnClickTask(component));
		}
	}

	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		// Set before the name is checked, so a click on any child marks the bar as updating.
		m_isTradeBarUpdating = true;
		switch (component.name)
		{
		case "TradeStateBar":
			// The flow starts only when TradeMenu's isClose and isAcShop are both false.
			if (!TradeMenu.isClose && !TradeMenu.isAcShop)
			{
				m_tradeContent = true;
				yield return StateBarSelectExec();
			}
			break;
		}
	}

	/// <summary>
	/// Returns the name label's parent as the panel's only focusable object.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		return new List<GameObject>
		{
			NameLabel.transform.parent.gameObject
		};
	}
}
