/*
 * A yes/no dialog panel that looks up its child widgets by name in Awake. Start then fills in the
 * title and message, resizes the message area to messageBgHeight, and switches to a scrollable
 * message panel when the text does not fit. It can also collapse to a single button, center itself
 * and turn modal. Callers set the public fields after instantiation and before Start runs. A
 * button click, or an enabled back key, stores the answer in lastResult, calls action, and
 * immediately destroys the dialog's GameObject.
 */
using System;
 
using UnityEngine;

 
 
 

public class YesNoDialogControl : OverlayUiPanelControl
{
  [HideInInspector]
  public bool? lastResult;
  /// <summary>
  /// Receives true for Yes, and false for No or the back key.
  /// </summary>
  public Action<bool> action;
  public string message;
  public string title;
  public bool isModal;
  public bool isCenteringOnStart;
  public UIWidget.Pivot? msgPivot;
  /// <summary>
  /// Awake overwrites this with the prefab's message background height, so a caller's value must be
  /// assigned after Awake; a value below 0.01 makes Start destroy the message background.
  /// </summary>
  public float messageBgHeight;
  /// <summary>
  /// Gap between the Yes background's right edge and the No button, measured in Awake: for example
  /// Yes at x 0, No at x 200 and a background width of 150 give 50.
  /// </summary>
  private float buttonMargin;
  public string okButtonTextOnStart;
  private GameObject bg;
  private GameObject yesButton;
  private GameObject noButton;
  private UILabel yesButtonLabel;
  private UILabel noButtonLabel;
  private GameObject yesButtonBg;
  private GameObject noButtonBg;
  private UILabel titleLabel;
  private UILabel msgLabel;
  private GameObject messageBg;
  private ItemDescPanel scrollMsgPanel;
  private GameObject scrollBgObj;
  private UIPanel scrollPanel;
  private BoxCollider scrollDragCollider;
  private UIScrollBar scrollBar;
  [HideInInspector]
  public int buttonCount = 2;
  private bool backKeyEnable = true;
  private bool backKeyAction = true;
  /// <summary>
  /// World z for a modal dialog, multiplied by the panel's lossy z scale in SetModal.
  /// </summary>
  public static float modalPosZ = -600f;

  public bool BackKeyEnable
  {
    set
    {
      this.backKeyEnable = value;
    }
  }

  public bool BackKeyAction
  {
    set
    {
      this.backKeyAction = value;
    }
  }

  protected override void Awake()
  {
    base.Awake();
    this.bg = this.gameObject.transform.Find("Bg").gameObject;
    this.yesButton = this.gameObject.transform.Find("Yes").gameObject;
    this.noButton = this.gameObject.transform.Find("No").gameObject;
    this.yesButtonLabel = this.yesButton.transform.Find("Label").gameObject.GetComponent<UILabel>();
    this.noButtonLabel = this.noButton.transform.Find("Label").gameObject.GetComponent<UILabel>();
    this.yesButtonBg = this.yesButton.transform.Find("Background").gameObject;
    this.noButtonBg = this.noButton.transform.Find("Background").gameObject;
    GameObject messageObj = this.gameObject.transform.Find("Message").gameObject;
    this.msgLabel = messageObj.GetComponentInChildren<UILabel>();
    this.messageBg = this.gameObject.transform.Find("MessageBg").gameObject;
    GameObject scrollDescObj = this.gameObject.transform.Find("ScrollDescPanel").gameObject;
    this.scrollMsgPanel = scrollDescObj.GetComponentInChildren<ItemDescPanel>();
    GameObject titleObj = this.gameObject.transform.Find("Title").gameObject;
    this.titleLabel = titleObj.GetComponentInChildren<UILabel>();
    this.scrollBgObj = scrollDescObj.transform.Find("DescFrame").gameObject;
    GameObject descPanelObj = scrollDescObj.transform.Find("DescPanel").gameObject;
    this.scrollPanel = descPanelObj.GetComponentInChildren<UIPanel>();
    GameObject dragColObj = scrollDescObj.transform.Find("DragCol").gameObject;
    this.scrollDragCollider = dragColObj.GetComponentInChildren<BoxCollider>();
    GameObject scrollBarObj = scrollDescObj.transform.Find("Scroll Bar").gameObject;
    this.scrollBar = scrollBarObj.GetComponentInChildren<UIScrollBar>();
    this.buttonMargin = this.noButton.transform.localPosition.x - this.yesButton.transform.localPosition.x - this.yesButtonBg.transform.localScale.x;
    this.messageBgHeight = this.messageBg.transform.localScale.y;
    this.gameObject.transform.position = Vector3.zero;
  }

  private void Start()
  {
    this.lastResult = new bool?();
    this.msgLabel.text = this.message;
    this.titleLabel.text = this.title;
    if (this.msgPivot.HasValue)
    {
      this.msgLabel.pivot = this.msgPivot.Value;
    }
    // Captured before resizing so that heightDiff measures how much the message area changed.
    float oldBgHeight = this.messageBg.transform.localScale.y;
    if (this.messageBgHeight >= 0.01)
    {
      Vector3 scale;
      scale = this.messageBg.transform.localScale;
      scale.y = this.messageBgHeight;
      this.messageBg.transform.localScale = scale;
    }
    else
      UnityEngine.Object.Destroy(this.messageBg);
    // For example, an old height of 200 and a new one of 150 give 50: the background shrinks by 50
    // and both buttons move up by 50 to follow it.
    float heightDiff = oldBgHeight - this.messageBgHeight;
    if (heightDiff != 0f)
    {
      Vector3 localScale = this.bg.transform.localScale;
      localScale.y -= heightDiff;
      this.bg.transform.localScale = localScale;
      GameObject[] gameObjectArray = new GameObject[2]
      {
        this.yesButton,
        this.noButton
      };
      foreach (GameObject gameObject in gameObjectArray)
      {
        Vector3 localPosition = gameObject.transform.localPosition;
        localPosition.y += heightDiff;
        gameObject.transform.localPosition = localPosition;
      }
    }
    // Rendered label height is its scale times relativeSize; if it exceeds the message area minus
    // 20 of padding, the plain label is replaced by the scroll panel.
    float labelHeight = this.msgLabel.transform.localScale.y * this.msgLabel.relativeSize.y;
    float messageAreaHeight = this.messageBg.transform.localScale.y;
    float padding = 20f;
    if (messageAreaHeight - padding < labelHeight)
    {
      UnityEngine.Object.Destroy(this.msgLabel.gameObject);
      UnityEngine.Object.Destroy(this.messageBg);
      Transform transform = this.scrollBgObj.transform;
      transform.localScale = new Vector3(transform.localScale.x, this.messageBgHeight, transform.localScale.z);
      // The clip height becomes the new message height, and its center moves by half the height
      // change, matching the drag collider below.
      this.scrollPanel.clipRange = new Vector4(this.scrollPanel.clipRange.x, this.scrollPanel.clipRange.y + heightDiff / 2f, this.scrollPanel.clipRange.z, this.messageBgHeight);
      this.scrollDragCollider.size = new Vector3(this.scrollDragCollider.size.x, this.messageBgHeight, this.scrollDragCollider.size.z);
      this.scrollDragCollider.center = new Vector3(this.scrollDragCollider.center.x, this.scrollDragCollider.center.y + heightDiff / 2f, this.scrollDragCollider.center.z);
      Transform barBg = this.scrollBar.background.transform;
      barBg.localScale = new Vector3(barBg.localScale.x, this.messageBgHeight, barBg.localScale.z);
      this.scrollMsgPanel.Desc.text = this.message;
    }
    else
      UnityEngine.Object.Destroy(this.scrollMsgPanel.gameObject);
    // With fewer than two buttons, No is hidden, Yes shows the OK text, and the remaining button
    // is re-laid out.
    if (this.buttonCount < 2)
    {
      CommonUtilBase.SetActiveRecursively(this.noButton, false);
      if (this.okButtonTextOnStart == null)
        this.okButtonTextOnStart = "OK";
      this.SetButtonText(this.okButtonTextOnStart, null);
      this.UpdateButtonPosition();
    }
    if (this.isCenteringOnStart)
      this.Centering();
    if (this.isModal)
      this.SetModal();
    // Cursor focus spans both buttons, including a No button that was just deactivated.
    UIFocusableComponent.CreateAndSetFocus(new GameObject[2]
    {
      this.yesButton,
      this.noButton
    }, UIFocusableComponent.OperationMode.Cursor, this.gameObject);
  }

  public override void OnChildClick(GameObject component)
  {
    // Buttons are matched by name only, so any other child sharing either name is also treated as
    // an answer.
    if (!(component.name == this.yesButton.name) && !(component.name == this.noButton.name))
      return;
    this.lastResult = new bool?(component.name == this.yesButton.name);
    if (this.action != null)
      this.action(this.lastResult.Value);
    // Destroyed after the callback, so action and lastResult are handled before the panel
    // disappears.
    UnityEngine.Object.DestroyImmediate(this.gameObject, true);
  }

  public override void OnBackKey()
  {
    if (this.backKeyEnable)
    {
      // The back key counts as No; with backKeyAction off, the dialog closes without calling
      // action.
      this.lastResult = new bool?(false);
      if (this.backKeyAction && this.action != null)
        this.action(this.lastResult.Value);
      UnityEngine.Object.DestroyImmediate(this.gameObject, true);
    }
  }

  public void SetButtonText(string yesText, string noText)
  {
    this.yesButtonLabel.text = yesText;
    this.noButtonLabel.text = noText;
  }

  public void Centering()
  {
    // Shifts the panel left by half the background width and up by half its height, keeping z: a
    // 400x300 background gives (-200, 150).
    float x = -this.bg.transform.localScale.x / 2f;
    float num = this.bg.transform.localScale.y / 2f;
    this.gameObject.transform.localPosition = new Vector3(x, num, this.gameObject.transform.localPosition.z);
  }

  public void SetModal()
  {
    float rootHeight = GameSystemBase.UIRootHeight;
    float rootWidth = GameSystemBase.UIRootWidth;
    // The collider size is in the background's scaled local space, so screen size is divided by
    // that scale: a root height of 720 and a background height of 300 give 3.6, which covers 1080
    // units, or 1.5 screens.
    float colliderHeight = rootHeight / this.bg.transform.localScale.y * 1.5f;
    float colliderWidth = rootWidth / this.bg.transform.localScale.x * 1.5f;
    this.bg.GetComponentInChildren<BoxCollider>().size = new Vector3(colliderWidth, colliderHeight, 1f);
    Vector3 position = this.gameObject.transform.position;
    position.z = YesNoDialogControl.modalPosZ * this.gameObject.transform.lossyScale.z;
    // The panel only ever moves to a smaller z; if it is already at or below the target, it stays
    // put.
    if (position.z >= this.gameObject.transform.position.z)
      return;
    this.gameObject.transform.position = position;
  }

  public void UpdateButtonPosition()
  {
    GameObject[] buttons;
    GameObject[] buttonBgs;
    UILabel[] labels;
    // Exactly one button uses single-element arrays; any other count uses both buttons.
    if (this.buttonCount == 1)
    {
      buttons = new GameObject[1]
      {
        this.yesButton
      };
      buttonBgs = new GameObject[1]
      {
        this.yesButtonBg
      };
      labels = new UILabel[1]
      {
        this.yesButtonLabel
      };
    }
    else
    {
      buttons = new GameObject[2]
      {
        this.yesButton,
        this.noButton
      };
      buttonBgs = new GameObject[2]
      {
        this.yesButtonBg,
        this.noButtonBg
      };
      labels = new UILabel[2]
      {
        this.yesButtonLabel,
        this.noButtonLabel
      };
    }
    float bgWidth = this.bg.transform.localScale.x;
    float sidePadding = 20f;
    float labelRatio = 0.8f;
    float buttonWidth = buttonBgs[0].transform.localScale.x;
    float maxLabelWidth = 0.0f;
    foreach (UILabel uiLabel in labels)
    {
      float labelWidth = uiLabel.transform.localScale.x * uiLabel.relativeSize.x;
      if (maxLabelWidth < labelWidth)
        maxLabelWidth = labelWidth;
    }
    // Buttons are resized only when the widest label exceeds 80% of the current button background
    // width.
    if (buttonWidth * labelRatio < maxLabelWidth)
    {
      // Widest button that fits: a background of 600, a margin of 50 and two buttons give (600 -
      // 50 - 20) / 2 = 265.
      float maxButtonWidth = (bgWidth - this.buttonMargin * (this.buttonCount - 1) - sidePadding) / this.buttonCount;
      // The label width is capped at 80% of that width: a 250 label against a 212 limit becomes
      // 212, so the background becomes 212 / 0.8 = 265.
      float newLabelWidth = Mathf.Min(maxButtonWidth * labelRatio, maxLabelWidth);
      Vector3 localScale = buttonBgs[0].transform.localScale;
      localScale.x = newLabelWidth / labelRatio;
      for (int index = 0; index < this.buttonCount; ++index)
      {
        buttonBgs[index].transform.localScale = localScale;
        BoxCollider componentInChildren = buttons[index].GetComponentInChildren<BoxCollider>();
        // The collider takes the label width, not the wider background width.
        componentInChildren.size = new Vector3(newLabelWidth, componentInChildren.size.y, componentInChildren.size.z);
      }
      if (maxButtonWidth * labelRatio < maxLabelWidth)
      {
        // Labels too wide even for the widest button are scaled down, for example 212 / 250 =
        // 0.848, and every label gets the first label's resulting scale.
        float labelScale = maxButtonWidth * labelRatio / maxLabelWidth;
        Vector3 labelScaleVec = labels[0].transform.localScale;
        labelScaleVec.x *= labelScale;
        labelScaleVec.y *= labelScale;
        foreach (UILabel uiLabel in labels)
          uiLabel.transform.localScale = labelScaleVec;
      }
    }
    float finalButtonWidth = buttonBgs[0].transform.localScale.x;
    // Centers the row across the background: (600 - 530 - 50) / 2 + 132.5 = 142.5 for the first
    // button, and 142.5 + 315 = 457.5 for the second.
    float startX = (bgWidth - finalButtonWidth * this.buttonCount - this.buttonMargin * (this.buttonCount - 1)) / 2f + finalButtonWidth / 2f;
    for (int index = 0; index < this.buttonCount; ++index)
    {
      Vector3 localPosition = buttons[index].transform.localPosition;
      localPosition.x = startX + (finalButtonWidth + this.buttonMargin) * index;
      buttons[index].transform.localPosition = localPosition;
    }
  }
}
