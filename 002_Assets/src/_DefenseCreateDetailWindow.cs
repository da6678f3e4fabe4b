/*
 * Detail form for one Defense element, holding the RoomSetting that the creation flow reads.
 * SetElement builds a new RoomSetting from the element's join count and level limits and resets
 * the inputs. After that, each input callback writes its value back into that setting. The create
 * and close buttons, and the back key, forward to two UnityEvents that the owner subscribes to.
 * The input callbacks dereference roomSetting, so SetElement must run before the user edits
 * anything.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DefenseCreateDetailWindow : UiPanelControl
{
    [SerializeField] UILabel _leftTitleLabel = default;
    [SerializeField] UILabel _rightTitleLabel = default;
    [SerializeField] UILabel _closeButtonLabel = default;
    [SerializeField] UILabel _createButtonLabel = default;
    [SerializeField] UILabel _missionTitleLabel = default;
    [SerializeField] UILabel _missionDescLabel = default;
    [SerializeField] UILabel _subMissionTitleLabel = default;
    [SerializeField] UILabel _subMissionDescLabel = default;
    [SerializeField] UILabel _passwordLabel = default;
    [SerializeField] UILabel _memberLabel = default;
    [SerializeField] GameObject _createButton = default;
    [SerializeField] GameObject _closeButton = default;
    [SerializeField] UICheckbox _passwordCheckBox = default;
    [SerializeField] UIInput _passwordInput = default;
    [SerializeField] LimitLvInput _levelInput = default;
    [SerializeField] UIInput _memberInput = default;

    [SerializeField] UIDraggablePanel _subMissionDragPanel = default;

    private UILabel leftTitleLabel { get { return this._leftTitleLabel; } }
    private UILabel rightTitleLabel { get { return this._rightTitleLabel; } }

    private UILabel closeButtonLabel { get { return this._closeButtonLabel; } }
    private UILabel createButtonLabel { get { return this._createButtonLabel; } }

    private UILabel missionTitleLabel { get { return this._missionTitleLabel; } }
    private UILabel missionDescLabel { get { return this._missionDescLabel; } }
    private UILabel subMissionTitleLabel { get { return this._subMissionTitleLabel; } }
    private UILabel subMissionDescLabel { get { return this._subMissionDescLabel; } }
    private UILabel passwordLabel { get { return this._passwordLabel; } }
    private UILabel memberLabel { get { return this._memberLabel; } }

    private GameObject createButton { get { return this._createButton; } }
    private GameObject closeButton { get { return this._closeButton; } }
    private UICheckbox passwordCheckBox { get { return this._passwordCheckBox; } }
    private UIInput passwordInput { get { return this._passwordInput; } }
    private LimitLvInput levelInput { get { return this._levelInput; } }
    private UIInput memberInput { get { return this._memberInput; } }

    /// <summary>
    /// Exposed get-only, so that owners add or remove listeners without replacing the events.
    /// </summary>
    private ClickEvent _onClickCreate = new ClickEvent();
    private ClickEvent _onClickClose = new ClickEvent();
    public ClickEvent onClickCreate { get { return this._onClickCreate; } }
    public ClickEvent onClickClose { get { return this._onClickClose; } }

    //　各ボタン押下イベント定義クラス.
    public class ClickEvent : UnityEvent { }

    private UIDraggablePanel subMissionDragPanel { get { return this._subMissionDragPanel; } }

    /// <summary>
    /// Null until SetElement runs. Each call replaces it with a new object, so a caller keeping an
    /// old reference will not see later edits.
    /// </summary>
    public DefenseAcceptanceMode.RoomSetting roomSetting { get; private set; } = null;

    protected override void Awake()
    {
        base.Awake();

        this.rightTitleLabel.text = StringTable.GetStringTable(5775);
        this.passwordLabel.text = StringTable.GetStringTable(5736);
        this.memberLabel.text = StringTable.GetStringTable(5731);
        this.missionTitleLabel.text = StringTable.GetStringTable(5734);
        this.subMissionTitleLabel.text = StringTable.GetStringTable(5735);

        this.createButtonLabel.text = StringTable.GetStringTable(5741);
        this.closeButtonLabel.text = StringTable.GetStringTable(1);

        // Components added at runtime turn the raw button clicks into the public events.
        this.createButton.AddComponent<UiDelegateComponent>().OnClickEvent += onClickCreate.Invoke;
        this.closeButton.AddComponent<UiDelegateComponent>().OnClickEvent += onClickClose.Invoke;

        this.memberInput.onSubmit += OnSubmitRecruitNum;
        this.passwordInput.onSubmit += OnSubmitPassword;

        this.passwordCheckBox.onStateChange += OnStateChangeIsPassword;

        this.levelInput.isMyLevelCheck = false;
        // Level edits reach roomSetting through this callback.
        this.levelInput.UpdateFunc = OnLevelInput;

        // Registers cursor-mode focus over the controls in the order GetFocusObjList returns.
        this.SetFocus();
    }

    void Start()
    {
        this.levelInput.LimitLabelText = StringTable.GetStringTable(5730);
    }

    /// <summary>
    /// The back key behaves the same as the close button.
    /// </summary>
    public override void OnBackKey()
    {
        this.onClickClose.Invoke();
    }

    /// <summary>
    /// recruitMemberNum starts at join_num - 1; for example, join_num 4 gives 3. The level range is
    /// set both as the input's limits and as its current values. Reincarnation covers 0 up to the
    /// global maximum, and the password text is cleared. The mission texts arrive through a
    /// callback, which also resets the sub-mission scroll position.
    /// </summary>
    public void SetElement(DefenseElement element)
    {
        roomSetting = new DefenseAcceptanceMode.RoomSetting();


        roomSetting.element = element;

        roomSetting.recruitMemberNum = element.join_num - 1;

        roomSetting.levelMin = element.LimitLevelMin;
        roomSetting.levelMax = element.LimitLevelMax;

        roomSetting.reincarnationMin = 0;
        roomSetting.reincarnationMax = ReincarnationUtilBase.GetReincarnationCountMax();

        this.levelInput.LowLv = this.levelInput.LimitLowLevel = roomSetting.levelMin;
        this.levelInput.HighLv = this.levelInput.LimitHighLevel = roomSetting.levelMax;

        this.memberInput.text = (roomSetting.element.join_num - 1).ToString();
        this.passwordInput.text = string.Empty;

        this.passwordCheckBox.isChecked = roomSetting.hasPassword;

        this.leftTitleLabel.text = element.name;

        DefenseAcceptanceMode.CreateMissionString((main, sub) =>
        {
            this.missionDescLabel.text = main;
            this.subMissionDescLabel.text = sub;
            this.subMissionDragPanel.ResetPosition();

        }, element.id);
    }

    /// <summary>
    /// Accepts 0 to join_num - 1. Empty, non-numeric or out-of-range text falls back to the maximum
    /// rather than the nearest bound; with join_num 4, "2" stays 2 while "7", "-1" and "" all
    /// become 3. The corrected value is written back into the field.
    /// </summary>
    private void OnSubmitRecruitNum(string text)
    {
        var num = 0;

        if (string.IsNullOrEmpty(text) || !int.TryParse(text, out num))
        {
            num = roomSetting.element.join_num - 1;
        }

        if (num > roomSetting.element.join_num - 1 || 0 > num)
        {
            num = roomSetting.element.join_num - 1;
        }

        this.memberInput.text = num.ToString();
        this.roomSetting.recruitMemberNum = num;
    }

    /// <summary>
    /// The password reaches roomSetting only when the field is submitted.
    /// </summary>
    private void OnSubmitPassword(string text)
    {
        this.roomSetting.password = text;
    }

    private void OnStateChangeIsPassword(bool state)
    {
        this.roomSetting.hasPassword = state;
    }

    /// <summary>
    /// Copies both ends of the level range every time the level input changes.
    /// </summary>
    private void OnLevelInput()
    {
        this.roomSetting.levelMin = this.levelInput.LowLv;
        this.roomSetting.levelMax = this.levelInput.HighLv;
    }

    private void SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(
            this.GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor,
            this.gameObject);
    }

    /// <summary>
    /// Order of focus movement: close, password checkbox, password field, the level input's
    /// controls, member count, then create.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        var controlObjects = new List<GameObject>();

        controlObjects.Add(this.closeButton);
        controlObjects.Add(this.passwordCheckBox.gameObject);
        controlObjects.Add(this.passwordInput.gameObject);
        controlObjects.AddRange(this.levelInput.GetFocusObjList());
        controlObjects.Add(this.memberInput.gameObject);
        controlObjects.Add(this.createButton);

        return controlObjects;
    }

}
