/*
 * Decides whether to offer the pickup event list in the current field and, if so, shows it. Create
 * makes one named GameObject holding this component. Its Start reads the player level, filters the
 * shared event list by locale, display period, level range and linked gacha, and sorts it by
 * descending event number. When any events remain, a lobby outside room edit gets a sale-grid icon
 * that opens the list window on click. The window also opens by itself once per display day, whose
 * boundary is 4 o'clock server time and whose last showing is stored in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UGUI;
using UnityEngine;
using UnityEngine.UI;

public class PickupEventListExec : MonoBehaviour
{
	private static readonly string OBJECT_NAME = "PickupEventListExec";
	private static readonly string PERMIT_CONST_NAME = "NotDispLobbyFieldNo";
	private static readonly string PICKUP_DISPLAY_DATE_KEY = "PickupDisplayDate";

	/// <summary>
	/// The single live instance; OnDestroy clears it so a later Create builds a new one.
	/// </summary>
	private static PickupEventListExec instance;

	private PickupEventListIcon eventIcon;
	private short playerLv;

	public static PickupEventListExec Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// Returns false on a WvW world; otherwise true only when a player controller exists and its
	/// field player has the tutorial-clear achievement.
	/// </summary>
	public static bool IsCreateField()
	{
		if (ServerInfo.currentServerInfo != null
			&& GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
		{
			return false;
		}
		if (PlayerController.inst && TutorialClearAchieve.IsTutorialClearAchieve(PlayerController.inst.fieldPlayer.playerNo))
		{
			return true;
		}
		return false;
	}

	public static PickupEventListExec Create()
	{
		// Unity's overloaded bool test treats a destroyed instance as missing, so a new GameObject
		// is made in that case too.
		if (!instance)
		{
			instance = new GameObject().AddComponent<PickupEventListExec>();
			instance.gameObject.name = OBJECT_NAME;
		}
		return instance;
	}

	private void Start()
	{
		// The level is stored before filtering because IsDispLevel compares against playerLv.
		playerLv = PlayerController.inst.playerStatus.level;

		List<PickupEventElement> eventList = GetDispEvent();
		// With nothing to show, the object removes itself, and OnDestroy then clears the instance.
		if (eventList == null || eventList.Count <= 0)
		{
			Destroy(gameObject);
			return;
		}

		if (IsCreateIcon())
		{
			eventIcon = PickupEventListIcon.Create();
			// The lambda holds the filtered list, so every click opens a fresh window with the
			// same events.
			eventIcon.OnCllickFunc.AddListener(() =>
			{
				PickupEventListWindow eventWindow = PickupEventListWindow.Create();
				eventWindow.SetEventInfo(eventList);
			});
			UIManager.inst.mainUI.RegistEventIcon(EventIconGridType.Sale, eventIcon.gameObject);
		}

		if (IsElapsedDisplayableTime())
		{
			PickupEventListWindow eventWindow = PickupEventListWindow.Create();
			eventWindow.SetEventInfo(eventList);

			SaveDisplayDateTime();
		}
	}

	private bool IsCreateIcon()
	{
		FieldElement fieldE = SceneManager.currentField;

		if (fieldE.field_type != FieldType.Lobby || SceneManager.inst.isRoomEdit)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Returns true when no date is stored, when at least 24 hours have passed, or when the 4
	/// o'clock boundary was crossed. Example: shown at 23:00 and now 05:00 next day, the dates
	/// differ, so true. Now 03:00 next day, the hour is below 4, so false. Shown at 03:00 and now
	/// 05:00 the same day, the last hour is below 4, so true. A server time not after the stored
	/// one gives false.
	/// </summary>
	public static bool IsElapsedDisplayableTime()
	{
		string dateTimeString = PlayerPrefs.GetString(PICKUP_DISPLAY_DATE_KEY, null);
		if (string.IsNullOrEmpty(dateTimeString))
		{
			return true;
		}

		// Reads back the Int64 text that SaveDisplayDateTime wrote, through DateTime.FromBinary.
		DateTime lastDisplayDate = DateTime.FromBinary(Convert.ToInt64(dateTimeString));
		DateTime today = SceneManager.serverTimeManager.SeverTime;

		if (today > lastDisplayDate)
		{
			if ((today - lastDisplayDate).Days >= 1)
			{
				return true;
			}
			if (today.Hour >= 4)
			{
				if ((today.Date - lastDisplayDate.Date).Days >= 1)
				{
					return true;
				}
				if (lastDisplayDate.Hour < 4)
				{
					return true;
				}
			}
		}

		return false;
	}

	private void SaveDisplayDateTime()
	{
		DateTime today = SceneManager.serverTimeManager.SeverTime;
		PlayerPrefs.SetString(PICKUP_DISPLAY_DATE_KEY, today.ToBinary().ToString());
	}

	/// <summary>
	/// Returns null when the loaded list is null or empty; Start treats that like an empty result.
	/// </summary>
	private List<PickupEventElement> GetDispEvent()
	{
		List<PickupEventElement> eventList = GlobalResources.instance.pickupEventData.eventLists;
		if (eventList == null || eventList.Count <= 0)
		{
			return null;
		}

		return AdjustEventList(eventList);
	}

	private List<PickupEventElement> AdjustEventList(List<PickupEventElement> eventList)
	{
		List<PickupEventElement> adjustEventList = new List<PickupEventElement>();

		// 言語設定・ログインユーザーのレベル・開催期間をもとに表示可否を決定する.
		string languageCode = CommonUtilBase.GetLocaleCode(StringTable.languageType);
		for (int i = 0; i < eventList.Count; ++i)
		{
			// isDisp turns true at the first failed check, and later checks are skipped once it is
			// true. Only elements left at false are kept.
			bool isDisp = false;

			// ※※※※※順番は変えないこと！※※※※※
			// 言語設定が「日本語」の場合「日」以外は非表示、「日本語」以外では「日以外」は非表示.
			if (eventList[i].locale != languageCode)
			{
				isDisp = true;
			}

			// 開催期間が表示期間中ではない場合.
			if (!isDisp && !IsEventTerm(eventList[i]))
			{
				isDisp = true;
			}

			// ログインユーザーのレベルが表示可能レベル範囲外の場合.
			if (!isDisp && !IsDispLevel(eventList[i]))
			{
				isDisp = true;
			}

			// 紐付くガチャの終了が不正（詳細情報が存在しない）な場合.
			if (!isDisp && !IsDispGacha(eventList[i]))
			{
				isDisp = true;
			}

			// 表示可能なデータのみを追加.
			if (!isDisp)
			{
				adjustEventList.Add(eventList[i]);
			}
		}

		// イベント番号を大きい順に並びなおす.
		adjustEventList.Sort((PickupEventElement a, PickupEventElement b) => { return b.eventNo - a.eventNo; });

		return adjustEventList;
	}

	/// <summary>
	/// An empty display start or end falls back to startDate or endDate, and the fallback is
	/// written into the element itself, so the shared element keeps it. A bound still empty is
	/// open; an unparsable bound fails. Both bounds are inclusive against server time.
	/// </summary>
	private bool IsEventTerm(PickupEventElement eventItem)
	{
		DateTime today = SceneManager.serverTimeManager.SeverTime;
		bool isStart = false;

		// 必須項目を取得.
		if (string.IsNullOrEmpty(eventItem.dispStartDate))
		{
			eventItem.dispStartDate = eventItem.startDate;
		}
		if (string.IsNullOrEmpty(eventItem.dispEndDate))
		{
			eventItem.dispEndDate = eventItem.endDate;
		}
		if (string.IsNullOrEmpty(eventItem.dispStartDate))
		{
			isStart = true;
		}
		else
		{
			DateTime startDate;
			if (DateTime.TryParse(eventItem.dispStartDate, out startDate))
			{
				isStart = (startDate <= today);
			}
			else
			{
				isStart = false;
			}
		}

		bool isEnd = false;
		if (string.IsNullOrEmpty(eventItem.dispEndDate))
		{
			isEnd = true;
		}
		else
		{
			DateTime endDate;
			if (DateTime.TryParse(eventItem.dispEndDate, out endDate))
			{
				isEnd = (endDate >= today);
			}
			else
			{
				isEnd = false;
			}
		}

		return (isStart && isEnd);
	}

	/// <summary>
	/// A bound of 0 means no limit, and a negative bound never passes. Example: min 10, max 0 and
	/// player 15 gives true; min 20 gives false.
	/// </summary>
	private bool IsDispLevel(PickupEventElement eventItem)
	{
		bool isMin = false;
		bool isMax = false;

		if (eventItem.dispMinLv.Equals(0))
		{
			isMin = true;
		}
		else if (0 < eventItem.dispMinLv && eventItem.dispMinLv <= playerLv)
		{
			isMin = true;
		}

		if (eventItem.dispMaxLv.Equals(0))
		{
			isMax = true;
		}
		else if (0 < eventItem.dispMaxLv && playerLv <= eventItem.dispMaxLv)
		{
			isMax = true;
		}

		return (isMin && isMax);
	}

	private bool IsDispGacha(PickupEventElement eventItem)
	{
		// Events without a linked gacha pass. A missing gacha info list makes linked events fail.
		if (eventItem.gachaId <= 0)
		{
			return true;
		}

		if (SceneManager.noticeSaleExec.manager.allGachaInfoList == null)
		{
			return false;
		}

		return SceneManager.noticeSaleExec.manager.allGachaInfoList.Exists((PaidShop.GachaDetailInfo gacha) => { return gacha.gacha_id == eventItem.gachaId; });
	}

	public bool IsCraetedIcon()
	{
		// Uses Unity's bool conversion, so a destroyed icon counts as not created.
		return eventIcon;
	}

	public void SetIconVisible(bool isVisible)
	{
		if (eventIcon)
		{
			eventIcon.gameObject.SetActive(isVisible);
		}
	}

	private void OnDestroy()
	{
		// Also removes the icon that was registered in the main UI.
		instance = null;
		if (eventIcon)
		{
			Destroy(eventIcon.gameObject);
		}
	}
}
