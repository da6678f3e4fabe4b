/*
 * Shows the character's stats in a panel, either as the server reports them or as a simulated
 * preview of the point allocation held in m_diffStatus. Init sets the mode, GetStatusInfo fetches
 * packets and stores a baseline in the manager's m_StatusPacket, and SetStatusText fills the
 * labels, comparing each value with that baseline. Child clicks arrive by GameObject name through
 * OnChildClick and either switch windows on the manager, send the allocation to the server, or
 * open the pet status and feeding windows. SetManager must run before Start, because SetText, Init
 * and every handler read m_Mane. The manager's tutorialState is moved forward here, and a guide
 * finger is placed on the button that matches the current state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StatusMainWindow : UiPanelControl
{
	/// <summary>
	/// Result of ClickPetFeedButtonResult. ClickFeedButton picks the food menu for OK and a message
	/// for each of the other two values.
	/// </summary>
	private enum PetFeedState
	{
		OK,
		MaxLv,
		NoFeedItem
	}

	/// <summary>
	/// One short per base stat. It is used both for the current values (m_Status) and for the
	/// pending per-stat deltas (m_diffStatus).
	/// </summary>
	public struct StatusValue
	{
		public short STR;
		public short INT;
		public short VIT;
		public short MEN;
		public short DEX;
	}

	private StatusWindowManager m_Mane;

	private float updateTime;

	/// <summary>
	/// Free stat points. Outside simulate mode SetStatusText overwrites this with the server value,
	/// and SetStatusPt also sets it.
	/// </summary>
	public short m_StatusPt;

	/// <summary>
	/// Base stats copied from the last non-simulated packet, so a preview never overwrites them.
	/// </summary>
	public StatusValue m_Status;

	/// <summary>
	/// Per-stat increases to preview or apply. Both GetStatusInfo (simulate mode) and ApplyStatus
	/// send these in the order DEX, STR, INT, MEN, VIT.
	/// </summary>
	public StatusValue m_diffStatus;

	public short m_diffStatusPt;

	[SerializeField]
	private UILabel m_HPLabel;

	[SerializeField]
	private UILabel m_SPLabel;

	[SerializeField]
	private UILabel m_ATKLabel;

	[SerializeField]
	private UILabel m_DEFLabel;

	[SerializeField]
	private UILabel m_MATKLabel;

	[SerializeField]
	private UILabel m_MDEFLabel;

	[SerializeField]
	private UILabel m_HITLabel;

	[SerializeField]
	private UILabel m_STRLabel;

	[SerializeField]
	private UILabel m_INTLabel;

	[SerializeField]
	private UILabel m_VITLabel;

	[SerializeField]
	private UILabel m_MENLabel;

	[SerializeField]
	private UILabel m_DEXLabel;

	[SerializeField]
	private UILabel m_HeaderATKLabel;

	[SerializeField]
	private UILabel m_HeaderDEFLabel;

	[SerializeField]
	private UILabel m_HeaderMATKLabel;

	[SerializeField]
	private UILabel m_HeaderMDEFLabel;

	[SerializeField]
	private UILabel m_HeaderHITLabel;

	[SerializeField]
	private UILabel m_HeaderSTRLabel;

	[SerializeField]
	private UILabel m_HeaderINTLabel;

	[SerializeField]
	private UILabel m_HeaderVITLabel;

	[SerializeField]
	private UILabel m_HeaderMENLabel;

	[SerializeField]
	private UILabel m_HeaderDEXLabel;

	[SerializeField]
	private UILabel m_revisionSTRLabel;

	[SerializeField]
	private UILabel m_revisionINTLabel;

	[SerializeField]
	private UILabel m_revisionVITLabel;

	[SerializeField]
	private UILabel m_revisionMENLabel;

	[SerializeField]
	private UILabel m_revisionDEXLabel;

	[SerializeField]
	private UILabel m_operatorSTRLabel;

	[SerializeField]
	private UILabel m_operatorINTLabel;

	[SerializeField]
	private UILabel m_operatorVITLabel;

	[SerializeField]
	private UILabel m_operatorMENLabel;

	[SerializeField]
	private UILabel m_operatorDEXLabel;

	[SerializeField]
	private GameObject m_StatUpLabel;

	[SerializeField]
	private GameObject m_StatusUpButton;

	[SerializeField]
	private UILabel m_InspectionLabel;

	[SerializeField]
	private UILabel m_InspectionInputLabel;

	[SerializeField]
	private UILabel m_InspectionRankLabel;

	[SerializeField]
	private GameObject m_BaseLvLabel;

	[SerializeField]
	private GameObject m_BaseLvExpLabel;

	[SerializeField]
	private GameObject m_JobLvExpLabel;

	[SerializeField]
	private UILabel m_JobLabel;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_StatusPtLabel;

	[SerializeField]
	private UILabel m_StatusUpButtonLabel;

	[SerializeField]
	private GameObject m_helpBookButton;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_PetButtonLabel;

	[SerializeField]
	private UILabel m_JobNameLabel;

	/// <summary>
	/// True while the panel previews an allocation. Set only by Init, and it changes the labels,
	/// buttons, closing and tutorial behaviour.
	/// </summary>
	private bool m_isSimulate;

	private int dpMax;

	private HelpBookElement helpBookElement;

	private GameObject guideFingerObj;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// NGUI colour markup placed in front of a number. whiteFont follows every coloured number so
	/// the text after it goes back to white.
	/// </summary>
	private readonly string blueFont = "[4CCCFF]";

	private readonly string whiteFont = "[FFFFFF]";

	private readonly string yellowFont = "[F0FF00]";

	/// <summary>
	/// Wires the status-up button so its clicks reach this panel, hides the help-book button unless
	/// an enabled invite entry resolves to a help book, and starts with status-up disabled until
	/// Init finds free points.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		base.transform.Find("StatusPoint/StatusUpButton").gameObject.AddComponent<UiComponentControl>().panelControll = this;
		ContentInviteElement? contentInviteElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.StatusMainWindow);
		if (contentInviteElement.HasValue && contentInviteElement.GetValueOrDefault().isEnable)
		{
			helpBookElement = GlobalResources.instance.helpBookData.find(contentInviteElement.GetValueOrDefault().help_book_id);
		}
		if (helpBookElement == null)
		{
			m_helpBookButton.SetActive(value: false);
		}
		StatusUpButtonOff();
		SetFocus();
	}

	/// <summary>
	/// Runs after Awake, so m_Mane must already be set by SetManager for SetText to work. dpMax
	/// stays 0 when the DP_MAX constant is missing or its first value is not an integer.
	/// </summary>
	private IEnumerator Start()
	{
		SetText();
		ConstElement constElement = GlobalResources.instance.constData.Find(GameConstants.DP_MAX);
		if (constElement != null)
		{
			int result = 0;
			if (int.TryParse(constElement.value[0], out result))
			{
				dpMax = result;
			}
		}
		IsPetButton();
		StartCoroutine(Init(_isSimulate: false));
		yield break;
	}

	/// <summary>
	/// Fixed captions only. Values that depend on the mode are set later in Init.
	/// </summary>
	private void SetText()
	{
		m_TitleLabel.text = PlayerController.inst.fieldPlayer.playerName;
		m_StatusPtLabel.text = m_Mane.m_TextDict[0];
		m_StatusUpButtonLabel.text = m_Mane.m_TextDict[1];
		m_InspectionLabel.text = m_Mane.m_TextDict[3];
		m_JobNameLabel.text = StringTable.GetStringTable((StringTable.TableData)1347);
		m_HeaderATKLabel.text = StringTable.GetStringTable((StringTable.TableData)1310);
		m_HeaderDEFLabel.text = StringTable.GetStringTable((StringTable.TableData)1312);
		m_HeaderMATKLabel.text = StringTable.GetStringTable((StringTable.TableData)1311);
		m_HeaderMDEFLabel.text = StringTable.GetStringTable((StringTable.TableData)1313);
		m_HeaderHITLabel.text = StringTable.GetStringTable((StringTable.TableData)1314);
		m_HeaderSTRLabel.text = StringTable.GetStringTable((StringTable.TableData)1305);
		m_HeaderINTLabel.text = StringTable.GetStringTable((StringTable.TableData)1306);
		m_HeaderVITLabel.text = StringTable.GetStringTable((StringTable.TableData)1307);
		m_HeaderMENLabel.text = StringTable.GetStringTable((StringTable.TableData)1308);
		m_HeaderDEXLabel.text = StringTable.GetStringTable((StringTable.TableData)1309);
	}

	/// <summary>
	/// Sets up the panel for one mode, fetches stats while the connect dialog is shown, and then
	/// refreshes labels, buttons, tutorial and focus. In simulate mode the pet-label button is
	/// forced on, and the status-up button is hidden.
	/// </summary>
	public IEnumerator Init(bool _isSimulate)
	{
		m_isSimulate = _isSimulate;
		if (!m_isSimulate)
		{
			m_CloseButtonLabel.text = m_Mane.m_TextDict[2];
			m_PetButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4071);
			IsPetButton();
		}
		else
		{
			m_CloseButtonLabel.text = m_Mane.m_TextDict[5];
			m_PetButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1343);
			m_PetButtonLabel.color = Color.white;
			m_PetButtonLabel.transform.parent.Find("Background").GetComponent<UISprite>().color = Color.white;
			m_PetButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
		}
		CommonUtilBase.CreateConnectDialog();
		ChrStatResponsePacket resPacket = null;
		// The callback stores the packet before the yield returns, so resPacket is filled by the
		// time SetStatusText reads it.
		yield return GetStatusInfo(delegate(ChrStatResponsePacket _res)
		{
			resPacket = _res;
		});
		CommonUtilBase.DeleteConnectDialog();
		SetStatusText(resPacket);
		// Outside simulate mode the button is shown. It is disabled in WvW and enabled when points
		// are above 0. With zero points it keeps its previous state, which Awake set to off.
		if (m_isSimulate)
		{
			m_StatusUpButton.SetActive(value: false);
		}
		else
		{
			m_StatusUpButton.SetActive(value: true);
			if (StatusWindowManager.Inst != null && StatusWindowManager.Inst.IsWvW)
			{
				StatusUpButtonOff();
			}
			else if (m_StatusPt > 0)
			{
				StatusUpButtonOn();
			}
		}
		// If the tutorial asks for a status-up but there are no points to spend, that tutorial
		// step is skipped by marking it DONE.
		if (m_Mane.tutorialState == StatusWindowManager.TUTORIAL_STATE.STATUS_UP && m_StatusPt <= 0)
		{
			m_Mane.tutorialState = StatusWindowManager.TUTORIAL_STATE.DONE;
		}
		else
		{
			TutorialGuideFingerSetting(m_Mane.tutorialState, m_isSimulate);
		}
		// The focus list is refreshed after the buttons have been shown, hidden or enabled above.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	/// <summary>
	/// Outside simulate mode, the fetched packet is both the baseline in m_StatusPacket and the
	/// value returned. In simulate mode, a first call with zero deltas stores the baseline, and a
	/// second call with m_diffStatus gives the preview. This order lets SetStatusText compare the
	/// preview against the current stats.
	/// </summary>
	private IEnumerator GetStatusInfo(Action<ChrStatResponsePacket> res)
	{
		if (!m_isSimulate)
		{
			if (StatusWindowManager.Inst != null && StatusWindowManager.Inst.IsWvW)
			{
				// In WvW the stats come from the change-calculation call with all-zero deltas and
				// wvw_mode set, not from a plain stat request.
				yield return CommonApi.CalcChangeStatusStart(delegate(StatusApplyResponsepPacket.Result arg1, ChrStatResponsePacket arg2)
				{
					m_Mane.m_StatusPacket = arg2;
					res(arg2);
				}, 0, 0, 0, 0, 0, wvw_mode: true);
			}
			else
			{
				yield return NetManager.inst.ExchangePacket(delegate(ChrStatResponsePacket obj)
				{
					m_Mane.m_StatusPacket = obj;
					res(obj);
				}, new ChrStatRequestPacket());
			}
		}
		else
		{
			yield return CommonApi.CalcChangeStatusStart(delegate(StatusApplyResponsepPacket.Result arg1, ChrStatResponsePacket arg2)
			{
				m_Mane.m_StatusPacket = arg2;
			}, 0, 0, 0, 0, 0, wvw_mode: false);
			yield return CommonApi.CalcChangeStatusStart(delegate(StatusApplyResponsepPacket.Result arg1, ChrStatResponsePacket arg2)
			{
				res(arg2);
			}, m_diffStatus.DEX, m_diffStatus.STR, m_diffStatus.INT, m_diffStatus.MEN, m_diffStatus.VIT, wvw_mode: false);
		}
	}

	/// <summary>
	/// Picks between two manager texts for the inspection label suffix, based on the packet's
	/// InspectionDisplay flag.
	/// </summary>
	private string GetInspDispText(bool isDisplay)
	{
		if (isDisplay)
		{
			return m_Mane.m_TextDict[15];
		}
		return m_Mane.m_TextDict[16];
	}

	/// <summary>
	/// In simulate mode, a value above the baseline is wrapped in blue markup. For example, baseSta
	/// 120 and origSta 100 give blueFont + "120" + whiteFont. Otherwise the value is shown plain.
	/// </summary>
	private string ColorJudge(int baseSta, int origSta)
	{
		if (m_isSimulate && baseSta > origSta)
		{
			return string.Format("{0}{1}{2}", blueFont, baseSta, whiteFont);
		}
		return baseSta.ToString();
	}

	private string ColorJudge(short baseSta, short origSta)
	{
		if (m_isSimulate && baseSta > origSta)
		{
			return string.Format("{0}{1}{2}", blueFont, baseSta, whiteFont);
		}
		return baseSta.ToString();
	}

	/// <summary>
	/// Simulate mode only colours increases, and ignores isCorrection. In normal mode baseSta never
	/// exceeds origSta, because both come from the same packet, so a set isCorrection flag makes
	/// the value yellow.
	/// </summary>
	private string ColorJudge(short baseSta, short origSta, bool isCorrection)
	{
		if (m_isSimulate)
		{
			if (baseSta > origSta)
			{
				return string.Format("{0}{1}{2}", blueFont, baseSta, whiteFont);
			}
		}
		else if (isCorrection)
		{
			return string.Format("{0}{1}{2}", yellowFont, baseSta, whiteFont);
		}
		return baseSta.ToString();
	}

	private string ColorJudge(int baseSta, int origSta, bool isCorrection)
	{
		if (m_isSimulate)
		{
			if (baseSta > origSta)
			{
				return string.Format("{0}{1}{2}", blueFont, baseSta, whiteFont);
			}
		}
		else if (isCorrection)
		{
			return string.Format("{0}{1}{2}", yellowFont, baseSta, whiteFont);
		}
		return baseSta.ToString();
	}

	/// <summary>
	/// Writes the sign into operLabel and returns the size of the value. For example, -5 sets "-"
	/// and returns "5". The product is an int, so -32768 becomes 32768 without overflow.
	/// </summary>
	private string ReturnRevisionStatus(short param, UILabel operLabel)
	{
		if (param >= 0)
		{
			operLabel.text = "+";
			return param.ToString();
		}
		operLabel.text = "-";
		return (param * -1).ToString();
	}

	/// <summary>
	/// Fills every stat label from the packet, coloured against the manager's baseline packet. It
	/// only updates m_StatusPt and m_Status outside simulate mode, so a preview never becomes the
	/// real allocation.
	/// </summary>
	private void SetStatusText(ChrStatResponsePacket _resPacket)
	{
		m_BaseLvLabel.GetComponent<UILabel>().text = _resPacket.inBaseLv.ToString();
		// Shows the experience still needed. For example, a need of 500 and a current value of 320
		// show 180.
		m_BaseLvExpLabel.GetComponent<UILabel>().text = (_resPacket.inNeedExp - _resPacket.inNowExp).ToString();
		m_JobLabel.text = GlobalResources.instance.featuresData.GetFullName(_resPacket.inJobNo);
		m_JobLvExpLabel.GetComponent<UILabel>().text = _resPacket.inJobNowExp.ToString();
		ChrStatResponsePacket statusPacket = m_Mane.m_StatusPacket;
		if (!m_isSimulate)
		{
			m_InspectionInputLabel.text = $"{CommonUtil.GetTextOfMoneyAmount(_resPacket.Inspection, color_on: false)}{GetInspDispText(_resPacket.InspectionDisplay)}";
			// Ranks 1 to 100 are shown as a rank through text 17. Any other rank falls back to the
			// rank rate through text 18.
			if (_resPacket.InspectionRank >= 1 && _resPacket.InspectionRank <= 100)
			{
				m_InspectionRankLabel.text = string.Format(m_Mane.m_TextDict[17], _resPacket.InspectionRank);
			}
			else
			{
				m_InspectionRankLabel.text = string.Format(m_Mane.m_TextDict[18], _resPacket.InspectionRankRate);
			}
		}
		m_HPLabel.text = $"{_resPacket.inHP}/{ColorJudge(_resPacket.inMaxHP, statusPacket.inMaxHP, _resPacket.field_change_max_hp)}";
		m_SPLabel.text = $"{_resPacket.inSP}/{ColorJudge(_resPacket.inMaxSP, statusPacket.inMaxSP, _resPacket.field_change_max_sp)}";
		m_ATKLabel.text = $"{ColorJudge(_resPacket.inMinATK, statusPacket.inMinATK, _resPacket.field_change_min_physics_atk || _resPacket.IsLevelSyncAtk)}~{ColorJudge(_resPacket.inMaxATK, statusPacket.inMaxATK, _resPacket.field_change_max_physics_atk || _resPacket.IsLevelSyncAtk)}";
		m_MATKLabel.text = $"{ColorJudge(_resPacket.inMinMATK, statusPacket.inMinMATK, _resPacket.field_change_min_magic_atk || _resPacket.IsLevelSyncMatk)}~{ColorJudge(_resPacket.inMaxMATK, statusPacket.inMaxMATK, _resPacket.field_change_max_magic_atk || _resPacket.IsLevelSyncMatk)}";
		// DEF and MDEF are shown as the additive value followed by the multiplier in parentheses.
		// Level-sync and field-change flags make a value count as corrected.
		m_DEFLabel.text = $"{ColorJudge(_resPacket.inAddPhysicDEF, statusPacket.inAddPhysicDEF, _resPacket.field_change_add_physics_def || _resPacket.IsLevelSyncDef)}({ColorJudge(_resPacket.inMultiplePhysicDEF, statusPacket.inMultiplePhysicDEF, _resPacket.field_change_mul_physics_def || _resPacket.IsLevelSyncDef)})";
		m_MDEFLabel.text = $"{ColorJudge(_resPacket.inAddMagicDEF, statusPacket.inAddMagicDEF, _resPacket.field_change_add_magic_def || _resPacket.IsLevelSyncMdef)}({ColorJudge(_resPacket.inMultipleMagicDEF, statusPacket.inMultipleMagicDEF, _resPacket.field_change_mul_magic_def || _resPacket.IsLevelSyncMdef)})";
		m_HITLabel.text = ColorJudge(_resPacket.inHIT, statusPacket.inHIT, _resPacket.IsLevelSyncHit);
		m_STRLabel.text = ColorJudge(_resPacket.inBaseSTR, statusPacket.inBaseSTR);
		m_VITLabel.text = ColorJudge(_resPacket.inBaseVIT, statusPacket.inBaseVIT);
		m_INTLabel.text = ColorJudge(_resPacket.inBaseINT, statusPacket.inBaseINT);
		m_MENLabel.text = ColorJudge(_resPacket.inBaseMEN, statusPacket.inBaseMEN);
		m_DEXLabel.text = ColorJudge(_resPacket.inBaseDEX, statusPacket.inBaseDEX);
		m_revisionSTRLabel.text = ReturnRevisionStatus(_resPacket.inRevisionSTR, m_operatorSTRLabel);
		m_revisionVITLabel.text = ReturnRevisionStatus(_resPacket.inRevisionVIT, m_operatorVITLabel);
		m_revisionINTLabel.text = ReturnRevisionStatus(_resPacket.inRevisionINT, m_operatorINTLabel);
		m_revisionMENLabel.text = ReturnRevisionStatus(_resPacket.inRevisionMEN, m_operatorMENLabel);
		m_revisionDEXLabel.text = ReturnRevisionStatus(_resPacket.inRevisionDEX, m_operatorDEXLabel);
		m_StatUpLabel.GetComponent<UILabel>().text = _resPacket.inStatPt.ToString();
		if (!m_isSimulate)
		{
			m_StatusPt = _resPacket.inStatPt;
			m_Status.STR = _resPacket.inBaseSTR;
			m_Status.INT = _resPacket.inBaseINT;
			m_Status.VIT = _resPacket.inBaseVIT;
			m_Status.MEN = _resPacket.inBaseMEN;
			m_Status.DEX = _resPacket.inBaseDEX;
		}
	}

	/// <summary>
	/// Sends the pending m_diffStatus allocation, then returns to the main view through ChangeMain
	/// whatever the result. In the REFLECTION tutorial step, a failure sends the tutorial back to
	/// STATUS_UP and a success moves it on to CLOSE.
	/// </summary>
	private IEnumerator ApplyStatus()
	{
		StatusApplyResponsepPacket respacket = null;
		CommonUtilBase.CreateConnectDialog();
		yield return NetManager.inst.ExchangePacket(delegate(StatusApplyResponsepPacket obj)
		{
			respacket = obj;
		}, new StatusApplyRequestPacket(m_diffStatus.DEX, m_diffStatus.STR, m_diffStatus.INT, m_diffStatus.MEN, m_diffStatus.VIT));
		CommonUtilBase.DeleteConnectDialog();
		// The guide finger is removed before the result is checked, so it never stays over the
		// apply button.
		if (m_Mane.tutorialState == StatusWindowManager.TUTORIAL_STATE.REFLECTION && (bool)guideFingerObj)
		{
			UnityEngine.Object.Destroy(guideFingerObj);
		}
		if (respacket.inResult == (byte)StatusApplyResponsepPacket.Result.FAILED)
		{
			if (m_Mane.tutorialState == StatusWindowManager.TUTORIAL_STATE.REFLECTION)
			{
				m_Mane.tutorialState = StatusWindowManager.TUTORIAL_STATE.STATUS_UP;
			}
		}
		else
		{
			UISoundManager.PlaySound(UISoundManager.SoundType.SatusUp);
			if (m_Mane.tutorialState == StatusWindowManager.TUTORIAL_STATE.REFLECTION)
			{
				m_Mane.tutorialState = StatusWindowManager.TUTORIAL_STATE.CLOSE;
			}
		}
		m_Mane.ChangeMain();
	}

	public void SetManager(StatusWindowManager in_WindowMane)
	{
		m_Mane = in_WindowMane;
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(ClickTask(component));
	}

	/// <summary>
	/// Sends a click to a handler by the child's GameObject name, so these strings must match the
	/// object names in the hierarchy. Any other name is ignored.
	/// </summary>
	private IEnumerator ClickTask(GameObject component)
	{
		string name = component.name;
		switch (name)
		{
		case "StatusButton":
			yield return ClickStatusButton();
			break;
		case "CloseButton":
			ClickClose();
			break;
		case "StatusUpButton":
			ClickStatusUpButton();
			break;
		case "HelpBookButton":
			OnClickHelpBook();
			break;
		}
	}

	public override void OnBackKey()
	{
		ClickClose();
	}

	/// <summary>
	/// The same button applies the preview in simulate mode and opens the pet window otherwise.
	/// Only the apply path returns a coroutine for ClickTask to wait on.
	/// </summary>
	private Coroutine ClickStatusButton()
	{
		if (m_isSimulate)
		{
			return StartCoroutine(ApplyStatus());
		}
		ClickPetButton();
		return null;
	}

	/// <summary>
	/// Hides this panel while the help content is open. The close callback makes it visible again.
	/// </summary>
	private void OnClickHelpBook()
	{
		if (helpBookElement != null)
		{
			base.gameObject.SetActive(value: false);
			HelpContentExec helpContentExec = HelpContentExec.Create(delegate
			{
				base.gameObject.SetActive(value: true);
			}, helpBookElement);
		}
	}

	/// <summary>
	/// Normal mode closes the whole status UI. Simulate mode goes back to the status-up screen with
	/// isBack set.
	/// </summary>
	private void ClickClose()
	{
		if (!m_isSimulate)
		{
			m_Mane.CloseAll();
		}
		else
		{
			m_Mane.ChangeStatusUp(isBack: true);
		}
	}

	/// <summary>
	/// Moves the tutorial from STATUS_UP to CONFIRMATION before switching screens, so the next
	/// screen sees the new step.
	/// </summary>
	private void ClickStatusUpButton()
	{
		if (m_Mane.tutorialState == StatusWindowManager.TUTORIAL_STATE.STATUS_UP)
		{
			m_Mane.tutorialState = StatusWindowManager.TUTORIAL_STATE.CONFIRMATION;
		}
		m_Mane.ChangeStatusUp(isBack: false);
	}

	/// <summary>
	/// Disables the collider so clicks are blocked, and greys the background and label to show it.
	/// StatusUpButtonOn undoes all three.
	/// </summary>
	private void StatusUpButtonOff()
	{
		m_StatusUpButton.GetComponent<BoxCollider>().enabled = false;
		GameObject gameObject = m_StatusUpButton.transform.Find("Background").gameObject;
		gameObject.GetComponent<UISlicedSprite>().color = Color.gray;
		if (m_StatusUpButtonLabel != null)
		{
			m_StatusUpButtonLabel.color = Color.gray;
		}
	}

	private void StatusUpButtonOn()
	{
		m_StatusUpButton.GetComponent<BoxCollider>().enabled = true;
		GameObject gameObject = m_StatusUpButton.transform.Find("Background").gameObject;
		gameObject.GetComponent<UISlicedSprite>().color = Color.white;
		if (m_StatusUpButtonLabel != null)
		{
			m_StatusUpButtonLabel.color = Color.white;
		}
	}

	/// <summary>
	/// Any value other than zero, negative ones included, enables the button.
	/// </summary>
	public void SetStatusPt(short in_Pt)
	{
		m_StatusPt = in_Pt;
		m_StatUpLabel.GetComponent<UILabel>().text = m_StatusPt.ToString();
		if (m_StatusPt == 0)
		{
			StatusUpButtonOff();
		}
		else
		{
			StatusUpButtonOn();
		}
	}

	/// <summary>
	/// Without a manager instance, the pet button keeps whatever state it has. Otherwise it is
	/// usable only when a pet is taken and the mode is not WvW.
	/// </summary>
	private void IsPetButton()
	{
		if (!(StatusWindowManager.Inst != null))
		{
			return;
		}
		if (StatusWindowManager.Inst.IsTakePet && !StatusWindowManager.Inst.IsWvW)
		{
			m_PetButtonLabel.color = Color.white;
			m_PetButtonLabel.transform.parent.Find("Background").GetComponent<UISprite>().color = Color.white;
			m_PetButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
		}
		else
		{
			m_PetButtonLabel.color = Color.gray;
			m_PetButtonLabel.transform.parent.Find("Background").GetComponent<UISprite>().color = Color.gray;
			m_PetButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
		}
	}

	/// <summary>
	/// Does nothing when no pet is taken. Otherwise it hides this panel and shows the pet window,
	/// routing its buttons to the handlers below.
	/// </summary>
	private void ClickPetButton()
	{
		PetStatusWindow petStMenu = null;
		if (StatusWindowManager.Inst.TakingPetData.HasValue)
		{
			base.gameObject.SetActive(value: false);
			petStMenu = PetStatusWindow.Create(delegate(string buttonName)
			{
				switch (buttonName)
				{
				case "OkButton":
					PetStClickOK(petStMenu);
					break;
				case "CancelButton":
					PetStClickCancel(petStMenu);
					break;
				case "ToFeedButton":
					// The feed coroutine runs on the manager because this panel is inactive now,
					// and Unity cannot start coroutines on an inactive GameObject.
					StatusWindowManager.Inst.StartCoroutine(ClickFeedButton(petStMenu));
					break;
				}
			}, StatusWindowManager.Inst.TakingPetData.Value);
			petStMenu.ToFeedButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4072);
			petStMenu.OkButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4073);
			petStMenu.CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)0);
		}
	}

	/// <summary>
	/// Brings this panel back and runs Init again, so the stats reflect any changes made in the pet
	/// window.
	/// </summary>
	private void PetStClickOK(PetStatusWindow petStMenu)
	{
		base.gameObject.SetActive(value: true);
		UnityEngine.Object.Destroy(petStMenu.gameObject);
		StartCoroutine(Init(_isSimulate: false));
	}

	/// <summary>
	/// Closes everything. This panel is left inactive because the whole UI is being closed.
	/// </summary>
	private void PetStClickCancel(PetStatusWindow petStMenu)
	{
		petStMenu.gameObject.SetActive(value: true);
		UnityEngine.Object.Destroy(petStMenu.gameObject);
		m_Mane.CloseAll();
	}

	/// <summary>
	/// Refreshes the bag first so the food check and the menu use the current inventory. On OK, the
	/// pet window is re-initialised to show the fed pet.
	/// </summary>
	private IEnumerator ClickFeedButton(PetStatusWindow petStMenu)
	{
		yield return StatusWindowManager.Inst.BagUpdateTask();
		PetFeedState state = ClickPetFeedButtonResult();
		if (state == PetFeedState.OK)
		{
			petStMenu.gameObject.SetActive(value: false);
			PetFoodChooseMenu menu = null;
			List<InventoryListResponsePacket.Bag> items = CreatePetFoodItemList(StatusWindowManager.Inst.TakingPetData.Value);
			menu = PetFoodChooseMenu.Create(delegate(GameConstants.WindowResult res)
			{
				UnityEngine.Object.Destroy(menu.gameObject);
				petStMenu.gameObject.SetActive(value: true);
				if (res == GameConstants.WindowResult.OK)
				{
					petStMenu.Init(StatusWindowManager.Inst.TakingPetData.Value);
				}
			}, items, StatusWindowManager.Inst.TakingPetData.Value);
		}
		else
		{
			// The pet model is hidden while the message is open, and shown again afterwards only
			// when the pet window is in Preview mode.
			petStMenu.ModelEnable = false;
			string text = StringTable.GetStringTable((StringTable.TableData)4072);
			string text2 = string.Empty;
			switch (state)
			{
			case PetFeedState.MaxLv:
				text2 = StringTable.GetStringTable((StringTable.TableData)4084);
				break;
			case PetFeedState.NoFeedItem:
				text2 = StringTable.GetStringTable((StringTable.TableData)4085);
				break;
			}
			OkWindowExec.Create(delegate
			{
				if (petStMenu.WindowMode == PetManageWindow.WindowMode.Preview)
				{
					petStMenu.ModelEnable = true;
				}
			}, text, text2);
		}
	}

	/// <summary>
	/// The level cap is checked before food. For example, max_lv 30 and st_lv 30 give MaxLv. A pet
	/// missing from petsData keeps max_lv 0, so it always counts as max level.
	/// </summary>
	private PetFeedState ClickPetFeedButtonResult()
	{
		PetFeedState result = PetFeedState.OK;
		int max_lv = 0;
		PetsElement petsElement = GlobalResources.instance.petsData.find(StatusWindowManager.Inst.TakingPetData.Value.pet_no);
		if (petsElement != null)
		{
			max_lv = petsElement.max_lv;
		}
		short st_lv = (short)StatusWindowManager.Inst.TakingPetData.Value.st_lv;
		if (max_lv <= st_lv)
		{
			return PetFeedState.MaxLv;
		}
		List<InventoryListResponsePacket.Bag> list = CreatePetFoodItemList(StatusWindowManager.Inst.TakingPetData.Value);
		if (list.Count == 0)
		{
			return PetFeedState.NoFeedItem;
		}
		return result;
	}

	/// <summary>
	/// Keeps the manager's bag entries whose item number is in the pet's usable-food list, in bag
	/// order. An empty result means NoFeedItem.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> CreatePetFoodItemList(PetData pet)
	{
		List<InventoryListResponsePacket.Bag> itemList = StatusWindowManager.Inst.ItemList;
		List<InventoryListResponsePacket.Bag> list = new List<InventoryListResponsePacket.Bag>();
		List<int> useFoodList = GlobalResources.instance.petFoodItemData.GetUseFoodList(pet.pet_no);
		foreach (InventoryListResponsePacket.Bag item in itemList)
		{
			if (useFoodList.Contains(item.itemNo))
			{
				list.Add(item);
			}
		}
		return list;
	}

	/// <summary>
	/// Registers the three buttons and turns off default movement, so navigation follows only the
	/// explicit links. Status-up leads to close, and close and pet each lead to status-up and to
	/// each other.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Default, base.gameObject);
		m_FocusCom.disableDefaultMove = true;
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_StatusUpButton, m_CloseButtonLabel.transform.parent.gameObject, m_CloseButtonLabel.transform.parent.gameObject, null, null));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_CloseButtonLabel.transform.parent.gameObject, m_StatusUpButton, m_StatusUpButton, m_PetButtonLabel.transform.parent.gameObject, m_PetButtonLabel.transform.parent.gameObject));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_PetButtonLabel.transform.parent.gameObject, m_StatusUpButton, m_StatusUpButton, m_CloseButtonLabel.transform.parent.gameObject, m_CloseButtonLabel.transform.parent.gameObject));
	}

	/// <summary>
	/// Returns a new list on each call, in the order status-up, pet, close. The pet and close
	/// entries are the parent objects of their labels.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		return new List<GameObject>
		{
			m_StatusUpButton,
			m_PetButtonLabel.transform.parent.gameObject,
			m_CloseButtonLabel.transform.parent.gameObject
		};
	}

	/// <summary>
	/// Each tutorial state points at one button, and only in the matching mode. STATUS_UP and CLOSE
	/// apply outside simulate mode, and REFLECTION applies in it. Other states return and leave the
	/// finger as it is.
	/// </summary>
	private void TutorialGuideFingerSetting(StatusWindowManager.TUTORIAL_STATE state, bool isSimulate)
	{
		GameObject parent = null;
		switch (state)
		{
		case StatusWindowManager.TUTORIAL_STATE.STATUS_UP:
			if (!isSimulate)
			{
				parent = m_StatusUpButton;
			}
			break;
		case StatusWindowManager.TUTORIAL_STATE.REFLECTION:
			if (isSimulate)
			{
				parent = m_PetButtonLabel.transform.parent.gameObject;
			}
			break;
		case StatusWindowManager.TUTORIAL_STATE.CLOSE:
			if (!isSimulate)
			{
				parent = m_CloseButtonLabel.transform.parent.gameObject;
			}
			break;
		default:
			return;
		}
		if ((bool)parent)
		{
			// An existing finger is moved under the target, placed at the offset, then moved back
			// under this panel while keeping its world position. This puts it beside the button
			// while this panel stays its owner.
			if ((bool)guideFingerObj)
			{
				guideFingerObj.transform.SetParent(parent.transform, worldPositionStays: true);
				guideFingerObj.transform.localPosition = new Vector3(120f, -48f, -100f);
				guideFingerObj.transform.SetParent(base.transform, worldPositionStays: true);
				guideFingerObj.SetActive(value: true);
			}
			else
			{
				guideFingerObj = TutorialGuideCreate.CreateTapGuide(new Vector3(120f, -48f, -100f), 1f, 0.8f, 0f, null, parent);
				guideFingerObj.transform.SetParent(base.transform, worldPositionStays: true);
			}
		}
		else if ((bool)guideFingerObj)
		{
			guideFingerObj.SetActive(value: false);
		}
	}
}
