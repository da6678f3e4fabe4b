/*
 * Shows a scrollable list of friends who are online and not already in the party, and lets the
 * player send one of them a party invitation with a message. Create instantiates the window and
 * starts the init coroutine. Init fetches the friend list behind a connecting dialog, filters it
 * against the given members, builds one bar per remaining friend and then gives the bars to the
 * focus component. Each bar receives this window's GameObject and the name SelectExec, which opens
 * a message input; confirming it sends the request and reports true through the stored callback.
 * The close button and the back key report false, and each path that reports a result also
 * destroys the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PartyInviteWindow : UiPanelControl
{
    [SerializeField] private UILabel TitleLabel;
    [SerializeField] private UILabel CloseButtonLabel;
	[SerializeField] private UILabel MessageLabel;
	[SerializeField] private UILabel FriendCountLabel;

    [SerializeField] private UIGrid m_Grid;

    [SerializeField] private UIDraggablePanel m_ParentDraggablePanel;

    /// <summary>
    /// Bars built for the current friend list; its count is the number shown in the friend count
    /// label, and its entries come first in the focus order.
    /// </summary>
    private List<GameObject> barList;
    /// <summary>
    /// Loaded once in Awake and instantiated once per listed friend by CreateBar.
    /// </summary>
    private GameObject barPrefab;

    /// <summary>
    /// Caller's callback, stored at the start of init; it gets true after an invite is sent and
    /// false when the window is closed.
    /// </summary>
    Action<bool> result;

    /// <summary>
    /// Handed to every bar together with this window's GameObject; it matches the name of
    /// SelectExec below, so renaming that method means changing this string as well.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = "SelectExec";

	public static PartyInviteWindow Create(Action<bool> res, PartyMemberInfo[] memberInfo)
    {
        // Returns as soon as the coroutine has started, so the caller gets the window before the
        // friend list has arrived and before any bars exist.
        PartyInviteWindow mainInstance = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/PartyInviteWindow").GetComponent<PartyInviteWindow>();
        mainInstance.Init(res, memberInfo);

        return mainInstance;
	}

    /// <summary>
    /// Created in Awake with only the close button, then given the bars through SetParts once init
    /// has built them.
    /// </summary>
    UIFocusableComponent m_FocusCom;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
        // The list has to exist before SetFocus reads it and before CreateBar adds to it; it is
        // still empty here, so the first focus list holds only the close button.
        barList = new List<GameObject>();
        barPrefab = Resources.Load("ui/PartyWindow/PartyInviteBar") as GameObject;

        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INVITE_TITLE);
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
        MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INVITE_MESSAGE);

        SetFocus();
	}

    /// <summary>
    /// 初期化
    /// </summary>
    Coroutine Init(Action<bool> res, PartyMemberInfo[] memberInfo)
	{
        return StartCoroutine(init(res, memberInfo));
	}

    IEnumerator init(Action<bool> res, PartyMemberInfo[] memberInfo)
    {
        result = res;

        // The connecting dialog stays up across the friend request and the bar building, and is
        // removed only near the end of the coroutine.
        CommonUtilBase.CreateConnectDialog();

		// Starts as an empty array so that, if the callback never assigns it, the loop below
		// builds no bars instead of iterating over null.
		FriendInfo[] FriendInfos = new FriendInfo[0];
		yield return CommonApi.ListingFriend((FriendInfo[] infos) =>
		{
			FriendInfos = infos;
		}, true);

		// A friend gets a bar only when online and not already a member; for example, with A
		// online, B offline and C online but matching a member's playerNo, only A is listed.
		foreach (FriendInfo info in FriendInfos)
        {
            if (!info.inLogined)
            {
                continue;
            }

            bool inParty = false;
            foreach (PartyMemberInfo member in memberInfo)
            {
                if (member.playerNo == info.inCharaNo)
                {
                    inParty = true;
                    break;
                }
            }

            if (inParty)
            {
                continue;
            }
            CreateBar(info);
        }

        // Lays out the grid once after all bars are added; the friend count set next counts only
        // these bars, so filtered friends are not included.
        m_Grid.Reposition();

		//フレンド数
		FriendCountLabel.text = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INVITE_FRIEND_COUNT) + ":" + barList.Count + "/" + FriendManager.FRIEND_MEMBER_MAX;

        CommonUtilBase.DeleteConnectDialog();

        // Rebuilds the focus list now that barList is filled, with the bars ahead of the close
        // button.
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    void CreateBar(FriendInfo info)
    {
        // When instantiation returns null the friend is skipped, gets no bar and is not counted.
        GameObject newBar = CommonApiBase.CreatePreUI(barPrefab, m_Grid.transform);
        if (newBar != null)
        {
            // Linking each bar to the parent draggable panel lets a drag that starts on a bar
            // scroll the whole list.
            UIDragPanelContents contents = newBar.AddComponent<UIDragPanelContents>();
            contents.draggablePanel = m_ParentDraggablePanel;

            PartyInviteBar bar = newBar.GetComponent<PartyInviteBar>();
            bar.SetInfo(gameObject, SELECT_METHOD_NAME, info);
            barList.Add(newBar);
        }
    }

    void SelectExec(FriendInfo info)
	{
        // The window is hidden while the message input is open; cancelling the input shows it
        // again without reporting a result, so another friend can be picked.
        CommonUtilBase.SetActiveRecursively(gameObject, false);
        FriendInputExec.Create((bool res, string message) =>
        {
            if (res)
            {
                // Invalid characters in the typed message are replaced before sending, and the
                // window reports true and destroys itself only in the task's completion callback.
                FriendManager.m_inst.PartyApplyTask(info.inCharaNo, info.inCharaName, CommonUtilBase.ReplaceInvalidChars(message), () =>
                {
                    result(true);
                    DestroyImmediate(gameObject);
                });
            }
            else
            {
                CommonUtilBase.SetActiveRecursively(gameObject, true);
            }

        }, StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INVITE_APPLY_TITLE)
        , string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_INVITE_APPLY_FOR), info.inCharaName)
            , StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INVITE_COMMENT) + ":"
            , StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_CONFIRM_30_MHR));
	}

	/// <summary>
	/// 子コンポーネントがクリックされた時のコールバック
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		// Only the child named CloseButton is handled; clicks on other children do nothing here.
		switch (component.name)
		{
		case "CloseButton":
			result(false);
            DestroyImmediate(gameObject);
			break;
		}
	}

	public override void OnBackKey()
	{
		result(false);
		DestroyImmediate(gameObject);
	}

    void SetFocus()
	{
        List<GameObject> objList = GetFocusObjList();
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
            objList.ToArray(),
            UIFocusableComponent.OperationMode.Cursor, gameObject);
	}

    /// <summary>
    /// Focus order is every bar in creation order, then the close button, found as the parent of
    /// its label.
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();
        foreach (GameObject obj in barList)
        {
            objList.Add(obj.gameObject);
        }
        objList.Add(CloseButtonLabel.transform.parent.gameObject);
        return objList;
    }
}
