/*
 * Drives the stat-allocation panel: five `StatusUpBar` rows (STR, INT, VIT, MEN, DEX) spend a pool
 * of status points, and OK or Cancel hands the result back to `StatusWindowManager`. `SetMane`,
 * `SetStatusPt` and `SetStatus` must be called before `Start`, because `Start` reads the manager's
 * text table and `Update` compares the remaining points with the original pool. `Update` shows the
 * OK button only while some points are spent, and it drives the tutorial's tap guide. Clicks
 * arrive through `OnChildClick` by object name, and cursor navigation is wired once in `Awake`.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatusUpWindow : StatusUpWindowBase
{
	[SerializeField]
	private StatusUpBar m_STRBar;

	[SerializeField]
	private StatusUpBar m_VITBar;

	[SerializeField]
	private StatusUpBar m_INTBar;

	[SerializeField]
	private StatusUpBar m_MENBar;

	[SerializeField]
	private StatusUpBar m_DEXBar;

	[SerializeField]
	private GameObject m_OKButton;

	[SerializeField]
	private GameObject m_descObj;

	/// <summary>
	/// Manager set by `SetMane`; it supplies UI text, tutorial state, and the
	/// `ChangeSimulate`/`ChangeMain` screen switches.
	/// </summary>
	private StatusWindowManager m_Mane;

	private GameObject m_StatusPtObj;

	/// <summary>
	/// Point pool at open, kept so `Update` and `ClickCancel` can compare with or restore
	/// `currentStatusPt`.
	/// </summary>
	private short m_OriginStatusPt;

	/// <summary>
	/// Base stats shown in the bars, passed unchanged to `ChangeSimulate` together with the
	/// allocations.
	/// </summary>
	private StatusMainWindow.StatusValue m_Status;

	private GameObject guideFingerObj;

	private UIFocusableComponent m_FocusCom;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_MsgLabel;

	[SerializeField]
	private UILabel m_OKLabel;

	[SerializeField]
	private UILabel m_CancelLabel;

	[SerializeField]
	private UILabel m_StatusPtLabel;

	[SerializeField]
	private UILabel m_STRLabel;

	[SerializeField]
	private UILabel m_VITLabel;

	[SerializeField]
	private UILabel m_INTLabel;

	[SerializeField]
	private UILabel m_MENLabel;

	[SerializeField]
	private UILabel m_DEXLabel;

	[SerializeField]
	private UILabel m_descSTRLabel;

	[SerializeField]
	private UILabel m_descVITLabel;

	[SerializeField]
	private UILabel m_descINTLabel;

	[SerializeField]
	private UILabel m_descMENLabel;

	[SerializeField]
	private UILabel m_descDEXLabel;

	/// <summary>
	/// Each bar gets a back-reference to this window before any input, and `m_BarList` is built in
	/// STR, INT, VIT, MEN, DEX order, matching the focus list order.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		this.m_StatusPtObj = base.transform.Find("StatusPt/StatusValueInputLabel").gameObject;
		this.m_STRBar.StUpWindow = this;
		this.m_INTBar.StUpWindow = this;
		this.m_VITBar.StUpWindow = this;
		this.m_MENBar.StUpWindow = this;
		this.m_DEXBar.StUpWindow = this;
		this.m_BarList = new List<StatusUpBar>();
		this.m_BarList.Add(this.m_STRBar);
		this.m_BarList.Add(this.m_INTBar);
		this.m_BarList.Add(this.m_VITBar);
		this.m_BarList.Add(this.m_MENBar);
		this.m_BarList.Add(this.m_DEXBar);
		this.SetFocus();
	}

	/// <summary>
	/// The manager's text entries come from `m_TextDict`, so `m_Mane` must already be set; a
	/// missing key throws here.
	/// </summary>
	private void SetLabelText()
	{
		this.m_TitleLabel.text = this.m_Mane.m_TextDict[1];
		this.m_MsgLabel.text = this.m_Mane.m_TextDict[8];
		this.m_OKLabel.text = this.m_Mane.m_TextDict[9];
		this.m_CancelLabel.text = this.m_Mane.m_TextDict[5];
		this.m_StatusPtLabel.text = this.m_Mane.m_TextDict[0];
		this.m_STRLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_STATUS_000);
		this.m_INTLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_STATUS_001);
		this.m_VITLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_STATUS_002);
		this.m_MENLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_STATUS_003);
		this.m_DEXLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_STATUS_004);
		// NGUI colour tag prefixed to every description line so they all render in the same
		// colour.
		string str = "[FFA500]";
		this.m_descSTRLabel.text = str + StringTable.GetStringTable(StringTable.TableData.UI_STATUS_030);
		this.m_descINTLabel.text = str + StringTable.GetStringTable(StringTable.TableData.UI_STATUS_031);
		this.m_descVITLabel.text = str + StringTable.GetStringTable(StringTable.TableData.UI_STATUS_032);
		this.m_descMENLabel.text = str + StringTable.GetStringTable(StringTable.TableData.UI_STATUS_033);
		this.m_descDEXLabel.text = str + StringTable.GetStringTable(StringTable.TableData.UI_STATUS_034);
	}

	private void Start()
	{
		this.SetLabelText();
		// The cap resolves in priority order. It starts at 150, a numeric constant entry replaces
		// it, and a reincarnation bonus row for the player's reincarnation count replaces both. A
		// non-numeric constant makes `int.Parse` throw.
		int a = 150;
		ConstElement constElement = GlobalResources.instance.constData.Find(GameConstants.STATUS_PARAM_CAP);
		if (constElement != null)
		{
			a = int.Parse(constElement.value[0]);
		}
		ReincarnationBonusElement reincarnationBonusElement = GlobalResources.instance.reincarnationBonusData.find(PlayerController.inst.playerStatus.reincarnationCount);
		if (reincarnationBonusElement != null)
		{
			a = reincarnationBonusElement.status_add_point_max;
		}
		this.STATUS_CAP = a;
	}

	/// <summary>
	/// Polled every frame, so the OK button follows any point change. For example, with a pool of
	/// 5, spending 2 leaves 3 &lt; 5 and shows OK, and returning both points hides it again.
	/// </summary>
	private void Update()
	{
		if (!this.m_OKButton.activeSelf && this.currentStatusPt < this.m_OriginStatusPt)
		{
			CommonUtilBase.SetActiveRecursively(this.m_OKButton, true);
		}
		else if (this.m_OKButton.activeSelf && this.currentStatusPt == this.m_OriginStatusPt)
		{
			CommonUtilBase.SetActiveRecursively(this.m_OKButton, false);
		}
		// Runs every frame in the confirmation step once all points are spent;
		// `CreateTutorialGuideFinger` guards against creating duplicates.
		if (this.m_Mane.tutorialState == StatusWindowManager.TUTORIAL_STATE.CONFIRMATION && this.currentStatusPt <= 0)
		{
			this.CreateTutorialGuideFinger();
		}
	}

	/// <summary>
	/// Only one guide exists at a time. It is built against the OK button, then re-parented to the
	/// window, and `ClickOK` or `ClickCancel` destroys it.
	/// </summary>
	private void CreateTutorialGuideFinger()
	{
		if (!this.guideFingerObj)
		{
			StatusUpWindow statusUpWindow = this;
			Vector3 center = new Vector3(120f, -48f, -100f);
			float alpha0 = 1f;
			float alpha = 0.8f;
			GameObject parent = this.m_OKButton;
			statusUpWindow.guideFingerObj = TutorialGuideCreate.CreateTapGuide(center, alpha0, alpha, 0f, null, parent);
			this.guideFingerObj.transform.parent = base.transform;
		}
	}

	/// <summary>
	/// Dispatches on the clicked object's name; any name other than the four handled here is
	/// ignored.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		if (name != null)
		{
			if (!(name == "OKButton"))
			{
				if (!(name == "CancelButton"))
				{
					if (!(name == "DescIcon"))
					{
						if (name == "DescObj")
						{
							this.ClickDescObj();
						}
					}
					else
					{
						this.ClickDescIcon();
					}
				}
				else
				{
					this.ClickCancel();
				}
			}
			else
			{
				this.ClickOK();
			}
		}
	}

	/// <summary>
	/// Back first closes an open description panel, and only otherwise behaves like Cancel.
	/// </summary>
	public override void OnBackKey()
	{
		if (this.m_descObj.activeSelf)
		{
			this.ClickDescObj();
		}
		else
		{
			this.ClickCancel();
		}
	}

	/// <summary>
	/// Reads each bar's allocated points, leaving base values out.
	/// </summary>
	private void ClickOK()
	{
		StatusMainWindow.StatusValue downStatus;
		downStatus.STR = this.m_STRBar.m_statusPtValue;
		downStatus.VIT = this.m_VITBar.m_statusPtValue;
		downStatus.INT = this.m_INTBar.m_statusPtValue;
		downStatus.MEN = this.m_MENBar.m_statusPtValue;
		downStatus.DEX = this.m_DEXBar.m_statusPtValue;
		// The level-up marker is stored per player number; it and its menu icon are cleared
		// whether the player confirms or cancels.
		string text = "ShowLevelUpIcon_" + NetManager.inst.mainPlayer.playerNo;
		if (PlayerPrefs.HasKey(text))
		{
			PlayerPrefs.DeleteKey(text);
			MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.LevelUp);
		}
		// The tutorial moves forward to the reflection step only from the confirmation step.
		if (this.m_Mane.tutorialState == StatusWindowManager.TUTORIAL_STATE.CONFIRMATION)
		{
			this.m_Mane.tutorialState = StatusWindowManager.TUTORIAL_STATE.REFLECTION;
			if (this.guideFingerObj)
			{
				UnityEngine.Object.Destroy(this.guideFingerObj);
			}
		}
		// The manager receives base stats, allocations and the points still unspent.
		this.m_Mane.ChangeSimulate(this.m_Status, downStatus, this.currentStatusPt);
	}

	/// <summary>
	/// Restores the point pool to its opening value; the bars' own values are not reset here.
	/// </summary>
	private void ClickCancel()
	{
		string text = "ShowLevelUpIcon_" + NetManager.inst.mainPlayer.playerNo;
		if (PlayerPrefs.HasKey(text))
		{
			PlayerPrefs.DeleteKey(text);
			MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.LevelUp);
		}
		this.currentStatusPt = this.m_OriginStatusPt;
		// In the tutorial, cancelling from confirmation steps back to the allocation step.
		if (this.m_Mane.tutorialState == StatusWindowManager.TUTORIAL_STATE.CONFIRMATION)
		{
			this.m_Mane.tutorialState = StatusWindowManager.TUTORIAL_STATE.STATUS_UP;
			if (this.guideFingerObj)
			{
				UnityEngine.Object.Destroy(this.guideFingerObj);
			}
		}
		this.m_Mane.ChangeMain();
	}

	/// <summary>
	/// The description panel takes the place of the status-point display, and every bar's text is
	/// switched off while it is shown.
	/// </summary>
	private void ClickDescIcon()
	{
		this.m_StatusPtObj.transform.parent.gameObject.SetActive(false);
		this.m_descObj.SetActive(true);
		for (int i = 0; i < this.m_BarList.Count; i++)
		{
			this.m_BarList[i].FontOff();
		}
	}

	/// <summary>
	/// Reverses `ClickDescIcon`: the point display returns, the panel hides, and bar text comes
	/// back.
	/// </summary>
	private void ClickDescObj()
	{
		this.m_StatusPtObj.transform.parent.gameObject.SetActive(true);
		this.m_descObj.SetActive(false);
		for (int i = 0; i < this.m_BarList.Count; i++)
		{
			this.m_BarList[i].FontOn();
		}
	}

	public void SetStatusPt(short in_StPt)
	{
		// Both values take the same number, so right after this call `Update` sees nothing spent
		// and keeps OK hidden.
		this.currentStatusPt = (this.m_OriginStatusPt = in_StPt);
		this.m_StatusPtObj.GetComponent<UILabel>().text = this.currentStatusPt.ToString();
	}

	public void SetMane(StatusWindowManager in_Mane)
	{
		this.m_Mane = in_Mane;
	}

	/// <summary>
	/// Each bar starts with its base value and zero points added.
	/// </summary>
	public void SetStatus(StatusMainWindow.StatusValue in_Status)
	{
		this.m_Status = in_Status;
		this.m_STRBar.SetValue(this.m_Status.STR, 0);
		this.m_VITBar.SetValue(this.m_Status.VIT, 0);
		this.m_INTBar.SetValue(this.m_Status.INT, 0);
		this.m_MENBar.SetValue(this.m_Status.MEN, 0);
		this.m_DEXBar.SetValue(this.m_Status.DEX, 0);
	}

	/// <summary>
	/// At zero remaining points every plus button is disabled; any other value re-enables all of
	/// them.
	/// </summary>
	public override void UpdateStatusPt()
	{
		this.m_StatusPtObj.GetComponent<UILabel>().text = this.currentStatusPt.ToString();
		if (this.currentStatusPt == 0)
		{
			this.AllOffPlusButton();
		}
		else
		{
			this.AllOnPlusButton();
		}
	}

	/// <summary>
	/// Each time the window is shown, it reopens with OK hidden and the description closed,
	/// whatever state it was left in.
	/// </summary>
	private void OnEnable()
	{
		CommonUtilBase.SetActiveRecursively(this.m_OKButton, false);
		this.m_descObj.SetActive(false);
	}

	/// <summary>
	/// Builds cursor navigation for pad or key input. The Cancel button is the parent of
	/// `m_CancelLabel`, and default movement is turned off, so only the links added below apply.
	/// </summary>
	private void SetFocus()
	{
		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		this.m_FocusCom.disableDefaultMove = true;
		this.m_FocusCom.enableDisabledColMove = true;
		this.m_FocusCom.SetCancelButtonChange(this.m_CancelLabel.transform.parent.gameObject);
		GameObject plusButtonObj = this.m_STRBar.PlusButtonObj;
		GameObject minusButtonObj = this.m_STRBar.MinusButtonObj;
		GameObject plusButtonObj2 = this.m_INTBar.PlusButtonObj;
		GameObject minusButtonObj2 = this.m_INTBar.MinusButtonObj;
		GameObject plusButtonObj3 = this.m_VITBar.PlusButtonObj;
		GameObject minusButtonObj3 = this.m_VITBar.MinusButtonObj;
		GameObject plusButtonObj4 = this.m_MENBar.PlusButtonObj;
		GameObject minusButtonObj4 = this.m_MENBar.MinusButtonObj;
		GameObject plusButtonObj5 = this.m_DEXBar.PlusButtonObj;
		GameObject minusButtonObj5 = this.m_DEXBar.MinusButtonObj;
		GameObject gameObject = this.m_CancelLabel.transform.parent.gameObject;
		// The links form two vertical loops. The plus column runs STR to DEX, then Cancel, and
		// wraps back to STR. The minus column runs STR to DEX, then OK, and wraps back. The last
		// two targets of each row point to its partner in the same row, and OK and Cancel point to
		// each other.
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(plusButtonObj, gameObject, plusButtonObj2, minusButtonObj, minusButtonObj));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(minusButtonObj, this.m_OKButton, minusButtonObj2, plusButtonObj, plusButtonObj));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(plusButtonObj2, plusButtonObj, plusButtonObj3, minusButtonObj2, minusButtonObj2));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(minusButtonObj2, minusButtonObj, minusButtonObj3, plusButtonObj2, plusButtonObj2));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(plusButtonObj3, plusButtonObj2, plusButtonObj4, minusButtonObj3, minusButtonObj3));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(minusButtonObj3, minusButtonObj2, minusButtonObj4, plusButtonObj3, plusButtonObj3));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(plusButtonObj4, plusButtonObj3, plusButtonObj5, minusButtonObj4, minusButtonObj4));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(minusButtonObj4, minusButtonObj3, minusButtonObj5, plusButtonObj4, plusButtonObj4));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(plusButtonObj5, plusButtonObj4, gameObject, minusButtonObj5, minusButtonObj5));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(minusButtonObj5, minusButtonObj4, this.m_OKButton, plusButtonObj5, plusButtonObj5));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_OKButton, minusButtonObj5, minusButtonObj, gameObject, gameObject));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(gameObject, plusButtonObj5, plusButtonObj, this.m_OKButton, this.m_OKButton));
	}

	/// <summary>
	/// This order must match the link graph in `SetFocus`; the last entry is the Cancel button
	/// object, not its label.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		return new List<GameObject>
		{
			this.m_STRBar.PlusButtonObj,
			this.m_STRBar.MinusButtonObj,
			this.m_INTBar.PlusButtonObj,
			this.m_INTBar.MinusButtonObj,
			this.m_VITBar.PlusButtonObj,
			this.m_VITBar.MinusButtonObj,
			this.m_MENBar.PlusButtonObj,
			this.m_MENBar.MinusButtonObj,
			this.m_DEXBar.PlusButtonObj,
			this.m_DEXBar.MinusButtonObj,
			this.m_OKButton,
			this.m_CancelLabel.transform.parent.gameObject
		};
	}
}
