/*
 * Pops up a menu of actions for a player picked from a chat log: profile, friend request, private
 * chat, blacklist, report and close. Create instantiates the prefab with rootObj hidden. Init
 * starts InitTask, which fetches the friend list, disables buttons that do not apply, and only
 * then shows the menu. The profile, friend and chat actions hide rootObj while their sub-window is
 * open and show it again from that window's callback. Closing runs the caller's callback before
 * destroying the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChatLogMenuWindow : UiPanelControl
{
	[SerializeField]
	private GameObject rootObj;

	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel profileLabel;

	[SerializeField]
	private UILabel friendButtonLabel;

	[SerializeField]
	private UILabel chatButtonLabel;

	[SerializeField]
	private UILabel blackListButtonLabel;

	[SerializeField]
	private UILabel reportButtonLabel;

	[SerializeField]
	private UILabel closeButtonLabel;

	private string message;

	private string characterName;

	private int characterNo;

	/// <summary>
	/// Set only when the character is in the fetched friend list; while null, the chat button stays
	/// disabled and the profile opens by character number.
	/// </summary>
	private FriendInfo? friendInfo;

	private GameObject detailChatWindowObj;

	private System.Action callback;

	private static readonly string uiPath = "ui/BlackList/ChatLogMenuWindow";

	public static ChatLogMenuWindow Create()
	{
		GameObject gameObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, uiPath);
		ChatLogMenuWindow component = gameObject.GetComponent<ChatLogMenuWindow>();
		component.rootObj.SetActive(false);
		return component;
	}

	private void Start()
	{
		SetText();
		// Button objects are the labels' parents, the same objects GetFocusObjList and
		// DisableButton work on.
		blackListButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		friendButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		chatButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		reportButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		profileLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
	}

	private void SetText()
	{
		friendButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.lb_friend_apply);
		chatButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.lb_private_chatroom);
		closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SystemClose);
		blackListButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.lb_peripherals_addblack);
		reportButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BlackListReportTitle);
		profileLabel.text = StringTable.GetStringTable(StringTable.TableData.PlayerProfile);
	}

	/// <summary>
	/// Init can be called right after Create; the menu appears only once the friend list request
	/// has finished.
	/// </summary>
	public void Init(System.Action callback, int charNo, string playerName, string msg)
	{
		StartCoroutine(InitTask(callback, charNo, playerName, msg));
	}

	private IEnumerator InitTask(System.Action callback, int charNo, string playerName, string msg)
	{
		this.callback = callback;
		characterNo = charNo;
		message = msg;
		characterName = playerName;
		titleLabel.text = string.Format("\u300c{0}\u300d", characterName);
		// Stores the first friend entry whose inCharaNo matches; the menu stays hidden until this
		// request finishes.
		yield return CommonApi.ListingFriend(delegate(FriendInfo[] info)
		{
			for (int i = 0; i < info.Length; i++)
			{
				if (info[i].inCharaNo == characterNo)
				{
					friendInfo = info[i];
					break;
				}
			}
		}, true);
		if (!friendInfo.HasValue)
		{
			DisableButton(chatButtonLabel);
		}
		// On WvW or sport servers, friend requests and blacklisting are disabled regardless of
		// friend status.
		if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo) || GameConstants.IsSportServer(ServerInfo.currentServerInfo.worldNo))
		{
			DisableButton(friendButtonLabel);
			DisableButton(blackListButtonLabel);
		}
		SetFocus();
		rootObj.SetActive(true);
	}

	/// <summary>
	/// Grays the optional Background sprite and the label, and disables the parent's collider,
	/// which stops clicks on the button.
	/// </summary>
	private void DisableButton(UILabel label)
	{
		Transform transform = label.transform.parent.Find("Background");
		if (transform != null)
		{
			transform.GetComponent<UISlicedSprite>().color = Color.gray;
		}
		label.transform.parent.GetComponent<Collider>().enabled = false;
		label.color = Color.gray;
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "ProfileButton":
			ClickProfileButton();
			break;
		case "FriendButton":
			StartCoroutine(ClickFriendButton());
			break;
		case "ChatButton":
			ClickChatButton();
			break;
		case "BlackListButton":
			StartCoroutine(ClickBlackListButton());
			break;
		case "BlackReportButton":
			StartCoroutine(ClickReportButton());
			break;
		case "CloseButton":
			ClickCloseButton();
			break;
		}
	}

	public override void OnBackKey()
	{
		ClickCloseButton();
	}

	private void ClickProfileButton()
	{
		rootObj.SetActive(false);
		System.Action<FriendManager.Result> callback = delegate
		{
			rootObj.SetActive(true);
		};
		if (friendInfo.HasValue)
		{
			FriendProfileExec.Create(callback, friendInfo.Value);
		}
		else
		{
			FriendProfileExec.Create(callback, characterNo);
		}
	}

	private IEnumerator ClickFriendButton()
	{
		rootObj.SetActive(false);
		// Runs the input dialog on NetManager.inst, so that coroutine belongs to that object
		// rather than this panel. On confirm, the message is cleaned and a friend application
		// sent, with the menu shown again when it completes; on cancel, the menu is shown at once.
		yield return NetManager.inst.StartCoroutine(FriendManager.InputApplyMessage(delegate(bool result, string message)
		{
			if (result)
			{
				string text = CommonUtilBase.ReplaceInvalidChars(message);
				FriendManager.m_inst.FriendApplyTask(characterNo, characterName, text, delegate
				{
					rootObj.SetActive(true);
				});
			}
			else
			{
				rootObj.SetActive(true);
			}
		}, StringTable.GetStringTable(StringTable.TableData.lb_friend_apply), string.Format(StringTable.GetStringTable(StringTable.TableData.WhisperFriendReg01), characterName), StringTable.GetStringTable(StringTable.TableData.WhisperFriendReg02) + ":", StringTable.GetStringTable(StringTable.TableData.WhisperFriendReg03)));
	}

	private void ClickChatButton()
	{
		rootObj.SetActive(false);
		// Sets the whisper type before opening the remark window; its close callback hides the
		// main UI and shows this menu again.
		GameSystem.inst.chatDatas.remarkType = ChatType.WHIS;
		GameSystem.inst.remark_window.StartWindow(delegate
		{
			UIManager.MainUIVisible = false;
			rootObj.SetActive(true);
		}, characterNo);
	}

	private IEnumerator ClickBlackListButton()
	{
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("ui/BlackList/BlackListManager"));
		obj.GetComponent<BlackListManager>().OpenRegist(characterNo, characterName, base.gameObject);
		// A destroyed UnityEngine.Object converts to false, so this waits until the blacklist
		// manager object has been destroyed.
		yield return new WaitWhile(() => obj);
	}

	private IEnumerator ClickReportButton()
	{
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("ui/BlackList/BlackListManager"));
		// Passes the stored chat message and name, along with this panel's object, to the report
		// flow.
		obj.GetComponent<BlackListManager>().OpenReport(characterNo, message, characterName, base.gameObject);
		yield return new WaitWhile(() => obj);
	}

	private void ClickCloseButton()
	{
		// Ignored while rootObj is hidden, which covers the time before InitTask finishes and the
		// time a profile, friend or chat sub-window is open, so the back key cannot destroy the
		// panel underneath them.
		if (rootObj.activeInHierarchy)
		{
			if (callback != null)
			{
				callback();
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		return new List<GameObject>
		{
			profileLabel.transform.parent.gameObject,
			friendButtonLabel.transform.parent.gameObject,
			chatButtonLabel.transform.parent.gameObject,
			blackListButtonLabel.transform.parent.gameObject,
			reportButtonLabel.transform.parent.gameObject,
			closeButtonLabel.transform.parent.gameObject
		};
	}
}
