/*
 * Drives the defense top menu. Init creates the window and shows stamina and a room list. Each
 * exit choice destroys the window and then reports once through the Init callback. Rooms, whether
 * passed in or fetched from the server, are kept only if their mission is in the defense data and
 * the given NPC offers that mission's shop. isExecuting blocks those exits while a refresh or the
 * help content is open.
 */
using System;
using System.Collections;
using UnityEngine;

public class DefenseTopControl : MonoBehaviour
{
	public enum ResultType
	{
		None,
		CreateRoom,
		JoinRoom,
		Ranking,
		Stamina,
		Cancel
	}

	protected virtual DefenseTopWindow window { get; set; }

	private Action<ResultType, PvpRoomInfo?> resultAction { get; set; }

	private NPCElement npcElement { get; set; }

	private bool isExecuting { get; set; }

	private PvpRoomInfo[] allRoomList { get; set; }

	private HelpBookElement helpBookElement { get; set; }

	private void Awake()
	{
		// Help data is resolved in Awake, before Init runs, so Init can show or hide the help
		// button.
		SetHelpBookElement();
	}

	private void OnDestroy()
	{
		// Tearing down this component also removes its window. DestroyWindow does nothing if a
		// menu choice already destroyed it.
		DestroyWindow();
	}

	public void Init(Action<ResultType, PvpRoomInfo?> resultAction, NPCElement npcElement, DefenseStatusGetResponse defenseStatus, PvpRoomInfo[] roomList = null)
	{
		this.npcElement = npcElement;
		this.resultAction = resultAction;
		CreateWindow();
		window.SetHelpButtonActive(helpBookElement != null);
		window.SetStamina(defenseStatus.stamina);
		// A null roomList stays null here, which triggers a server fetch instead of showing an
		// empty list.
		allRoomList = FilterRoomInfos(roomList);
		if (allRoomList == null)
		{
			StartCoroutine(UpdateRoomInfo());
		}
		else
		{
			window.SetRoomInfos(allRoomList);
		}
	}

	protected virtual void CreateWindow()
	{
		GameObject val = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "ui/Defense/DefenseTopWindow");
		window = val.GetComponent<DefenseTopWindow>();
		window.onClickCreate.AddListener(OnClickCreateRoomButton);
		window.onClickRoom.AddListener(OnClickJoinRoomBar);
		window.onClickUpdate.AddListener(OnClickUpdateButton);
		window.onClickTicket.AddListener(OnClickStaminaButton);
		window.onClickHelpbook.AddListener(OnClickHelpButton);
		window.onClickClose.AddListener(OnClickCloseButton);
		window.onClickRanking.AddListener(OnClickRankingButton);
	}

	protected virtual void DestroyWindow()
	{
		if ((bool)window)
		{
			window.onClickCreate.RemoveListener(OnClickCreateRoomButton);
			window.onClickRoom.RemoveListener(OnClickJoinRoomBar);
			window.onClickUpdate.RemoveListener(OnClickUpdateButton);
			window.onClickTicket.RemoveListener(OnClickStaminaButton);
			window.onClickHelpbook.RemoveListener(OnClickHelpButton);
			window.onClickClose.RemoveListener(OnClickCloseButton);
			window.onClickRanking.RemoveListener(OnClickRankingButton);
			UnityEngine.Object.Destroy(window.gameObject);
		}
	}

	private void OnClickCreateRoomButton()
	{
		if (!isExecuting)
		{
			DestroyWindow();
			this.resultAction(ResultType.CreateRoom, null);
		}
	}

	private void OnClickCloseButton()
	{
		if (!isExecuting)
		{
			DestroyWindow();
			this.resultAction(ResultType.Cancel, null);
		}
	}

	private void OnClickUpdateButton()
	{
		// Not guarded here, because UpdateRoomInfo itself returns at once while another refresh is
		// running.
		StartCoroutine(UpdateRoomInfo());
	}

	private void OnClickStaminaButton()
	{
		if (!isExecuting)
		{
			DestroyWindow();
			this.resultAction(ResultType.Stamina, null);
		}
	}

	private void OnClickRankingButton()
	{
		if (!isExecuting)
		{
			DestroyWindow();
			this.resultAction(ResultType.Ranking, null);
		}
	}

	private void OnClickHelpButton()
	{
		// With no help entry, the click is ignored.
		if (!isExecuting && !(helpBookElement == null))
		{
			isExecuting = true;
			window.gameObject.SetActive(false);
			HelpContentExec.Create(delegate
			{
				// Restores the window only if this control still exists when the help closes.
				if ((bool)this)
				{
					isExecuting = false;
					window.gameObject.SetActive(true);
				}
			}, helpBookElement);
		}
	}

	private void OnClickJoinRoomBar(PvpRoomInfo info)
	{
		if (!isExecuting)
		{
			DestroyWindow();
			this.resultAction(ResultType.JoinRoom, info);
		}
	}

	private IEnumerator UpdateRoomInfo()
	{
		if (isExecuting)
		{
			yield break;
		}
		isExecuting = true;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.DefenseListRoomStart(delegate(long reserveRoomNo, PvpRoomInfo[] roomList)
		{
			// Replaced only inside the callback. If the callback does not run, the previous list
			// is shown again.
			allRoomList = FilterRoomInfos(roomList);
		}, 0);
		window.SetRoomInfos(allRoomList);
		CommonUtilBase.DeleteConnectDialog();
		isExecuting = false;
	}

	private PvpRoomInfo[] FilterRoomInfos(PvpRoomInfo[] roomInfos)
	{
		if (roomInfos == null)
		{
			return null;
		}
		return Array.FindAll(roomInfos, delegate(PvpRoomInfo info)
		{
			DefenseElement defenseElement = GlobalResources.instance.defenseData.find(info.mission_no);
			// For example, a room whose mission has shop 5 is kept only if the NPC's
			// ContainShopNo(5) returns true. Missions missing from the defense data are dropped.
			return defenseElement != null && npcElement.ContainShopNo(defenseElement.shop_no);
		});
	}

	public void SetHelpBookElement()
	{
		ContentInviteElement? contentInviteElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.DefenseRoomSelectMenu);
		// Looked up only when invite data exists and is enabled. Otherwise helpBookElement stays
		// null and Init hides the help button.
		if (contentInviteElement.HasValue && contentInviteElement.Value.isEnable)
		{
			helpBookElement = GlobalResources.instance.helpBookData.find(contentInviteElement.Value.help_book_id);
		}
	}
}
