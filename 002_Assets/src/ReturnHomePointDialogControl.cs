/*
 * Shows a countdown dialog while the player is dead and offers a return to the home point. In PvP
 * fields other than convoy it also offers a revive button. Init runs from Awake: it finds the
 * child objects, sets their texts and reshapes the layout by field rule. Start sets the deadline.
 * FixedUpdate refreshes the remaining seconds, and once the deadline passes it calls action with
 * Return if the player is still dead, then destroys the dialog. Update closes the dialog as soon
 * as the player is alive. Pausing through IsCountStop or SetDialogVisible resets the deadline from
 * the stored seconds, so the countdown resumes where it stopped.
 */
using UnityEngine;

public class ReturnHomePointDialogControl : UiPanelControl
{
    [HideInInspector]
    public bool isModal = false;

    const string returnButtonName = "ReturnButton";
    const string msgRemainTimeLabelName = "MessageRemainTime";

    GameObject bg;
    GameObject returnButton;
    UILabel msgRemainTimeLabel;

    public System.Action<NetManager.ReturnType> action;
    protected const float autoReturnWaitTime = 180.0f;
    protected float autoReturnStartTime;
    const float autoPvWaitTime = 10.0f;
    FieldElement fieldEle;

    const string reviveButtonName = "ReviveButton";

    public bool IsCountStop
    {
        get { return isCountStop; }
        set
        {
            isCountStop = value;
            // Sets the deadline from the frozen remainTime in either direction. For example, 42
            // seconds left at fixedTime 100 gives a deadline of 142.
            autoReturnStartTime = Time.fixedTime + remainTime;
        }
    }

    protected int remainTime;
    protected bool isCountStop;

    protected virtual void Init()
    {
        gameObject.transform.position = Vector3.zero;
        bg = gameObject.transform.Find("Bg").gameObject;
        returnButton = gameObject.transform.Find(returnButtonName).gameObject;
        msgRemainTimeLabel = gameObject.transform.Find(msgRemainTimeLabelName).GetComponent<UILabel>();

        transform.Find("Message1").GetComponent<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.ReturnHomePoint_Message);
        returnButton.transform.Find("Label").GetComponent<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.ReturnHomePoint_ReturnButton);

        fieldEle = GlobalResources.instance.fieldData.find(NetManager.inst.channelFieldNo);
        // PvP fields other than convoy get the two-button layout. PvP convoy fields and any rule
        // other than PvP or PvM lose the return button and get a smaller background. PvM keeps the
        // single return button.
        if (fieldEle.field_rule == FieldVsRule.PvP && fieldEle.field_type != FieldType.CONVOY)
        {
            CreatePvpMode();
        }
        else if (fieldEle.field_rule != FieldVsRule.PvM)
        {
            CreatePvMode();
        }
    }

    protected override void Awake()
    {
        Init();
        base.Awake();
    }

    protected virtual void Start()
    {
        // PvM and PvP fields other than convoy wait 180 seconds; other fields wait 10.
        autoReturnStartTime = (fieldEle.field_rule == FieldVsRule.PvM || 
           (fieldEle.field_rule == FieldVsRule.PvP && fieldEle.field_type != FieldType.CONVOY))
            ? Time.time + autoReturnWaitTime
            : Time.time + autoPvWaitTime;

        Centering();
        if (isModal) SetModal();
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case returnButtonName:
                // action runs only while the player is dead, but the dialog closes in either case.
                if (PlayerController.inst.IsDead) action(NetManager.ReturnType.Return);
                Exit();
                break;
            case reviveButtonName:
                if (PlayerController.inst.IsDead) action(NetManager.ReturnType.Revive);
                Exit();
                break;
        }
    }

    protected virtual void Update()
    {
            if (!PlayerController.inst.IsDead) Exit();
    }

    protected virtual void FixedUpdate()
    {
        if (isCountStop) return;
        // The cast truncates, so a deadline of 142 at fixedTime 100.7 shows 41. Negative values
        // are clamped to 0.
        remainTime = (int)(autoReturnStartTime - Time.fixedTime);

        if (remainTime < 0) remainTime = 0;

        // This branch covers PvM, any PvP field, or the ELIMINATION type. The other branch uses
        // its own message and closes without calling action.
        if (fieldEle.field_rule == FieldVsRule.PvM || 
           (fieldEle.field_rule == FieldVsRule.PvP || fieldEle.field_type == FieldType.ELIMINATION))
        {
            // The number is wrapped in colour codes, red for the count and white after it.
            var msg = string.Format(StringTable.GetStringTable(StringTable.TableData.ReturnHomePoint_RemainTime), " [ff4444]" + remainTime + " [ffffff]");
            msgRemainTimeLabel.text = msg;
            // The check uses the raw deadline, so the label can show 0 for up to a second before
            // the dialog exits.
            if (autoReturnStartTime < Time.fixedTime)
            {
                if (PlayerController.inst.IsDead) action(NetManager.ReturnType.Return);
                Exit();
            }
        }
        else
        {
            var msg = string.Format(StringTable.GetStringTable(StringTable.TableData.ReturnHomePoint_PvRemainTime), " [ff4444]" + remainTime + " [ffffff]");
            msgRemainTimeLabel.text = msg;
            if (autoReturnStartTime < Time.fixedTime) Exit();
        }
    }

    private void Exit()
    {
        GameObject.DestroyImmediate(this.gameObject, true);
    }

    private void Centering()
    {
        // Offsets the panel by half of Bg's scale; for a 640x170 Bg this gives (-320, 85).
        var x = -(bg.transform.localScale.x) / 2.0f;
        var y = (bg.transform.localScale.y) / 2.0f;
        this.gameObject.transform.localPosition = new Vector3(x, y, this.gameObject.transform.localPosition.z);
    }

    private void SetModal()
    {
        // Sizes the collider to 1.5 times the UI root, measured in Bg's local units. For example,
        // a root width of 1280 over a Bg scale of 640 gives 3. Clicks outside the visible panel
        // then land on Bg.
        bg.GetComponentInChildren<BoxCollider>().size = new Vector3(GameSystemBase.UIRootWidth / bg.transform.localScale.x * 1.5f, GameSystemBase.UIRootHeight / bg.transform.localScale.y * 1.5f, 1f);
        Vector3 pos = gameObject.transform.position;
        // Moves the dialog forward in z, scaled by its world scale.
        pos.z = -600f * gameObject.transform.lossyScale.z;
        gameObject.transform.position = pos;
    }

    private void CreatePvpMode()
    {
        // Clones the return button to make the revive button. The revive button sits at x 160 and
        // the return button at x 480.
        var returnButton01 = NGUITools.AddChild(this.gameObject, returnButton);
        returnButton01.name = reviveButtonName;

        var label1 = returnButton01.transform.Find("Label").GetComponent<UILabel>();
        label1.text = StringTable.GetStringTable(StringTable.TableData.ReturnHomePoint_ReviveButton);
        label1.transform.localScale = new Vector3(20, 32, 1);

        var label2 = returnButton.transform.Find("Label").GetComponent<UILabel>();
        label2.text = StringTable.GetStringTable(StringTable.TableData.ReturnHomePoint_PvpReturnButton);
        label2.transform.localScale = new Vector3(20, 32, 1);

        Vector3 localPos = returnButton.transform.localPosition;
        returnButton.transform.localPosition = new Vector3(480, localPos.y, localPos.z);
        returnButton01.transform.localPosition = new Vector3(160, localPos.y, localPos.z);
    }

    private void CreatePvMode()
    {
        GameObject.DestroyImmediate(returnButton);
        bg.transform.localScale = new Vector3(640, 170, 1);
    }

    public void SetDialogVisible(bool visible)
    {
        if (visible)
        {
            this.gameObject.SetActive(true);
            isCountStop = false;
            // Restarts the countdown from the seconds that were left when it paused.
            autoReturnStartTime = Time.fixedTime + remainTime;
        }
        else
        {
            isCountStop = false;
            this.gameObject.SetActive(false);
        }
    }
}
