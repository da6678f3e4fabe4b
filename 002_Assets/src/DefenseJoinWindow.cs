/*
 * Fills a join-room window for a defense mode from a room setting and a member list. SetRoomInfo
 * writes the room's rules into labels and marks inspection values the player falls short of. It
 * also shows or hides the required-item panel and resets the left side to its first page.
 * SetRoomMember reuses a pool of member bars that only grows, hiding bars with no member. Button
 * clicks and member-bar clicks are re-raised as public UnityEvents, and the switch button also
 * cycles the left-side pages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DefenseJoinWindow : UiPanelControl
{
    /// <summary>
    /// Parameterless event raised for the join, close and switch buttons.
    /// </summary>
    public class ClickEvent : UnityEvent { }
    /// <summary>
    /// Event carrying the player info of the member bar that was clicked.
    /// </summary>
    public class MemberBarClickEvent : UnityEvent<PvpRoomPalyerInfo> { }

    /// <summary>
    /// Each serialized field is assigned in the Unity inspector and read only through a private
    /// getter of the same name without the underscore.
    /// </summary>
    [SerializeField]
    private UILabel _leftTitleLabel;
    private UILabel leftTitleLabel { get { return _leftTitleLabel; } }

    [SerializeField]
    private UILabel _rightTitleLabel;
    private UILabel rightTitleLabel { get { return _rightTitleLabel; } }

    [SerializeField]
    private UILabel _closeButtonLabel;
    private UILabel closeButtonLabel { get { return _closeButtonLabel; } }

    [SerializeField]
    private UILabel _joinButtonLabel;
    private UILabel joinButtonLabel { get { return _joinButtonLabel; } }

    [SerializeField]
    private UILabel _switchButtonLabel;
    private UILabel switchButtonLabel { get { return _switchButtonLabel; } }

    [SerializeField]
    private UILabel _descriptionLabel;
    private UILabel descriptionLabel { get { return _descriptionLabel; } }

    [SerializeField]
    private UILabel _memberLabel;
    private UILabel memberLabel { get { return _memberLabel; } }

    [SerializeField]
    private UILabel _memberValueLabel;
    private UILabel memberValueLabel { get { return _memberValueLabel; } }

    [SerializeField]
    private UILabel _playTimeLabel;
    private UILabel playTimeLabel { get { return _playTimeLabel; } }

    [SerializeField]
    private UILabel _playTimeValueLabel;
    private UILabel playTimeValueLabel { get { return _playTimeValueLabel; } }

    [SerializeField]
    private UILabel _levelLabel;
    private UILabel levelLabel { get { return _levelLabel; } }

    [SerializeField]
    private UILabel _levelValueLabel;
    private UILabel levelValueLabel { get { return _levelValueLabel; } }

    [SerializeField]
    private UILabel _needItemLabel;
    private UILabel needItemLabel { get { return _needItemLabel; } }

    [SerializeField]
    private UILabel _needItemValueLabel;
    private UILabel needItemValueLabel { get { return _needItemValueLabel; } }
    
    [SerializeField]
    private UILabel _supInspectionLabel;
    private UILabel supInspectionLabel { get { return _supInspectionLabel; } }

    [SerializeField]
    private UILabel _supInspectionValueLabel;
    private UILabel supInspectionValueLabel { get { return _supInspectionValueLabel; } }

    [SerializeField]
    private UILabel _limitInspectionLabel;
    private UILabel limitInspectionLabel { get { return _limitInspectionLabel; } }

    [SerializeField]
    private UILabel _limitInspectionValueLabel;
    private UILabel limitInspectionValueLabel { get { return _limitInspectionValueLabel; } }

    [SerializeField]
    private UILabel _missionTitleLabel;
    private UILabel missionTitleLabel { get { return _missionTitleLabel; } }

    [SerializeField]
    private UILabel _missionDescLabel;
    private UILabel missionDescLabel { get { return _missionDescLabel; } }

    [SerializeField]
    private UILabel _subMissionTitleLabel;
    private UILabel subMissionTitleLabel { get { return _subMissionTitleLabel; } }

    [SerializeField]
    private UILabel _subMissionDescLabel;
    private UILabel subMissionDescLabel { get { return _subMissionDescLabel; } }

    [SerializeField]
    private UILabel _limitMemberLabel;
    private UILabel limitMemberLabel { get { return _limitMemberLabel; } }

    [SerializeField]
    private UILabel _limitMemberValueLabel;
    private UILabel limitMemberValueLabel { get { return _limitMemberValueLabel; } }

    [SerializeField]
    private UILabel _limitLevelLabel;
    private UILabel limitLevelLabel { get { return _limitLevelLabel; } }

    [SerializeField]
    private UILabel _limitLevelValueLabel;
    private UILabel limitLevelValueLabel { get { return _limitLevelValueLabel; } }

    [SerializeField]
    private GameObject _joinButton;
    private GameObject joinButton { get { return _joinButton; } }

    [SerializeField]
    private GameObject _closeButton;
    private GameObject closeButton { get { return _closeButton; } }

    [SerializeField]
    private GameObject _switchButton;
    private GameObject switchButton { get { return _switchButton; } }
    
    [SerializeField]
    private GameObject _passwordIconGameObj;
    private GameObject passwordIconGameObj { get { return _passwordIconGameObj; } }

    [SerializeField]
    private UIGrid _memberInfoRoot;
    private UIGrid memberInfoRoot { get { return _memberInfoRoot; } }

    [SerializeField]
    private UIDraggablePanel _memberDragPanel;
    private UIDraggablePanel memberDragPanel { get { return _memberDragPanel; } }

    [SerializeField]
    private UIDraggablePanel _subMissionDragPanel;
    private UIDraggablePanel subMissionDragPanel { get { return _subMissionDragPanel; } }

    /// <summary>
    /// Pages shown one at a time on the left side; the switch button cycles through them in array
    /// order.
    /// </summary>
    [SerializeField]
    private GameObject[] _leftPages;
    private GameObject[] leftPages { get { return _leftPages; } }

    /// <summary>
    /// Index into leftPages of the page currently shown; only DispPageSwitch and DispPageChange
    /// write it.
    /// </summary>
    private int currentPageIndex
    {
        get;
        set;
    }

    /// <summary>
    /// Pool of member bars created by SetRoomMember; bars are never removed, only hidden when there
    /// are fewer members.
    /// </summary>
    private List<DefenseJoinMemberBar> memberBarList
    {
        get;
        set;
    }

    /// <summary>
    /// Each public event below is created with its field, so listeners can be added before Awake
    /// runs.
    /// </summary>
    private ClickEvent _onClickJoin = new ClickEvent();
    public ClickEvent onClickJoin
    {
        get { return _onClickJoin; }
    }

    private ClickEvent _onClickDisp = new ClickEvent();
    /// <summary>
    /// Raised by the switch button; Awake also subscribes DispPageSwitch, so outside listeners run
    /// alongside the page change.
    /// </summary>
    public ClickEvent onClickDisp
    {
        get { return _onClickDisp; }
    }

    private ClickEvent _onClickClose = new ClickEvent();
    public ClickEvent onClickClose
    {
        get { return _onClickClose; }
    }

    private MemberBarClickEvent _onClickMemberBar = new MemberBarClickEvent();
    public MemberBarClickEvent onClickMemberBar
    {
        get { return _onClickMemberBar; }
    }
    
    [SerializeField]
    private GameObject _needItemPanelRoot;
    private GameObject needItemPanelRoot { get { return _needItemPanelRoot; } }

    /// <summary>
    /// Creates the bar pool before base.Awake, sets the fixed label texts from the string table,
    /// and routes the button clicks into the public events.
    /// </summary>
    protected override void Awake()
    {
        memberBarList = new List<DefenseJoinMemberBar>();
        base.Awake();

        rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Defense_Window_RightTitle);
        switchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Defense_Window_SwitchButton_TextLabel);
        memberLabel.text = StringTable.GetStringTable(StringTable.TableData.Defense_Window_MemberLabel);
        playTimeLabel.text = StringTable.GetStringTable(StringTable.TableData.Defense_Window_PlayTimeTable);
        levelLabel.text = StringTable.GetStringTable(StringTable.TableData.Defense_Window_LevelLabel);
        needItemLabel.text = StringTable.GetStringTable(StringTable.TableData.Defense_Window_NeedItemLabel);
        
        missionTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Defense_Window_MissionTitleLabel);
        subMissionTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Defense_Window_SubMissionTitleLabel);

        // The level-limit caption reuses the text just loaded for the level caption rather than a
        // separate table entry.
        limitLevelLabel.text = levelLabel.text;
        limitMemberLabel.text = StringTable.GetStringTable(StringTable.TableData.Defense_Window_LimitMemberLabel);

        closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CommonCloseButton);
        joinButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Defense_Window_JoinButton);

        supInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.Defense_Window_SupInspectionLabel);
        limitInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.Defense_Window_LimitInspectionLabel);

        // UiDelegateComponent is added at runtime, so each button raises its event through Invoke
        // with no listener set in the inspector.
        joinButton.AddComponent<UiDelegateComponent>().OnClickEvent += onClickJoin.Invoke;
        closeButton.AddComponent<UiDelegateComponent>().OnClickEvent += onClickClose.Invoke;
        switchButton.AddComponent<UiDelegateComponent>().OnClickEvent += onClickDisp.Invoke;

        onClickDisp.AddListener(DispPageSwitch);

        // Runs last, after the buttons are wired, so cursor focus covers all three buttons.
        SetFocus();
    }

    /// <summary>
    /// The back key acts the same as the close button by raising onClickClose.
    /// </summary>
    public override void OnBackKey()
    {
        onClickClose.Invoke();
    }

    /// <summary>
    /// Writes one room's settings into the labels; element holds the mode's fixed data, and the
    /// remaining setting fields hold the room's own recruit count, level range and password flag.
    /// </summary>
    public void SetRoomInfo(DefenseAcceptanceMode.RoomSetting setting)
    {
        leftTitleLabel.text = setting.element.name;
        // The member value is formatted as 1 against join_num, using the same format string as the
        // level ranges below.
        memberValueLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.DefenseRoomInfoValue), 1, setting.element.join_num);
        // Seconds become whole minutes by integer division, so 150 seconds shows as 2.
        playTimeValueLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.Defense_Window_PlayTimeValueLabel), setting.element.limit_time_sec / 60);
        levelValueLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.DefenseRoomInfoValue), setting.element.LimitLevelMin, setting.element.LimitLevelMax);

        // A requirement of 0 or less shows the Inspection_None text instead of a number.
        supInspectionValueLabel.text = setting.element.supInspection > 0 ? setting.element.supInspection.ToString() : StringTable.GetStringTable(StringTable.TableData.Inspection_None);
        // The player's Inspection is compared with the requirement; if it is lower the value turns
        // yellow, otherwise white, so a requirement of 0 stays white whenever Inspection is 0 or
        // more.
        supInspectionValueLabel.color = PlayerController.inst.playerStatus.Inspection >= setting.element.supInspection ? Color.white : Color.yellow;

        limitInspectionValueLabel.text = setting.element.limitInspection > 0 ? setting.element.limitInspection.ToString() : StringTable.GetStringTable(StringTable.TableData.Inspection_None);
        // Same check for the limit value, but a shortfall turns it red instead of yellow.
        limitInspectionValueLabel.color = PlayerController.inst.playerStatus.Inspection >= setting.element.limitInspection ? Color.white : Color.red;

        // The required-item panel is hidden when there is no key item (id 0) or when the mode
        // costs nothing, even if a key item is set.
        if(setting.element.key_item == 0
            || setting.element.consume_type == DefenseElement.ConsumeType.Free)
        {
            needItemPanelRoot.SetActive(false);
        }
        else
        {
            // The key item's id is looked up in the global item data, and its jpName is shown.
            var item = GlobalResources.instance.itemData.find(setting.element.key_item);
            needItemValueLabel.text = item.jpName;
            needItemPanelRoot.SetActive(true);
        }
        


        descriptionLabel.text = setting.element.description;
        // The mission texts arrive through a callback, and the sub-mission scroll panel is reset
        // after its text changes so it starts at the top.
        DefenseAcceptanceMode.CreateMissionString((main, sub) =>
        {
            missionDescLabel.text = main;
            subMissionDescLabel.text = sub;
            subMissionDragPanel.ResetPosition();
        }, setting.element.id);

        limitMemberValueLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.DefenseLimitOfNumberValue), setting.recruitMemberNum);
        limitLevelValueLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.DefenseRoomInfoValue), setting.levelMin, setting.levelMax);
        passwordIconGameObj.SetActive(setting.hasPassword);

        // Each new room setting returns the left side to its first page.
        DispPageChange(0);
    }

    /// <summary>
    /// Grows the bar pool to the member count, then fills one bar per member in order and hides the
    /// rest.
    /// </summary>
    public void SetRoomMember(PvpRoomPalyerInfo[] members)
    {
        // Number of bars still needed; for example, 3 pooled bars and 5 members give 2, and 5 bars
        // with 2 members give -3, so none are created.
        int roomMemberCount = members.Length - memberBarList.Count;

        if (roomMemberCount > 0)
        {
            // The prefab is loaded only when at least one bar has to be created.
            var prefab = (GameObject)Resources.Load("ui/Defense/DefenseJoinMemberBar");

            for (int i = 0; i < roomMemberCount; ++i)
            {
                var memberBarGameObj = Instantiate(prefab);
                memberBarGameObj.transform.SetParent(memberInfoRoot.transform, false);
                var component = memberBarGameObj.GetComponent<DefenseJoinMemberBar>();
                // Each new bar forwards its click to onClickMemberBar, so subscribers see clicks
                // from every bar.
                component.onClick.AddListener(onClickMemberBar.Invoke);
                memberBarList.Add(component);
            }
        }

        // Continuing the example, with 5 bars and 2 members, bars 0 and 1 get members[0] and
        // members[1] and bars 2 to 4 are hidden.
        for (int i = 0; i < memberBarList.Count; ++i)
        {
            if (members.Length > i)
            {
                memberBarList[i].element = members[i];
                memberBarList[i].gameObject.SetActive(true);
            }
            else
            {
                memberBarList[i].gameObject.SetActive(false);
            }
        }

        // The grid is asked to lay out its children again because bars may have been added or
        // shown or hidden, and the scroll panel is reset to the start.
        memberInfoRoot.repositionNow = true;
        memberDragPanel.SetDragAmount(0f, 0f, false);
    }

    /// <summary>
    /// Moves to the next left page and wraps to the first; with 3 pages the index goes 0, 1, 2, 0.
    /// </summary>
    private void DispPageSwitch()
    {
        ++currentPageIndex;

        if (currentPageIndex >= leftPages.Length)
        {
            currentPageIndex = 0;
        }

        DispPageChange(currentPageIndex);
    }

    /// <summary>
    /// Shows only the page at pageIndex and hides every other page; an index not below
    /// leftPages.Length is ignored and the current page stays.
    /// </summary>
    private void DispPageChange(int pageIndex)
    {
        if (pageIndex < leftPages.Length)
        {
            currentPageIndex = pageIndex;

            for (int i = 0; i < leftPages.Length; i++)
            {
                leftPages[i].SetActive(pageIndex == i);
            }
        }
    }

    /// <summary>
    /// Cursor focus is set on this window's buttons in the order returned by GetFocusObjList.
    /// </summary>
    private void SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    /// <summary>
    /// Focus order is switch, close, then join.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        var param = new List<GameObject>();
        param.Add(switchButton);
        param.Add(closeButton);
        param.Add(joinButton);

        return param;
    }
}
