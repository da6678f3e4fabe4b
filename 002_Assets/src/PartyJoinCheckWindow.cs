/*
 * Confirms a party posting in one of two modes: Join shows another party's recruitment details and
 * requests to join it, while Recruit shows the player's own settings before publishing them. Each
 * Create overload instantiates the window and calls the matching SetInfo, which sets the mode,
 * copies the values into fields and labels, and ends with SetLabel for the mode's texts. Pressing
 * the join button runs OnClickTask. In Join mode it checks level, inspection, feature and password
 * locally before ApplyExec; in Recruit mode it runs AcceptExec. Both end with an OK dialog that
 * reports true and destroys the window, while the back button and back key report false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PartyJoinCheckWindow : UiPanelControl
{
	[SerializeField] private UILabel TitleLabel;
	[SerializeField] private UILabel JoinButtonLabel;
	[SerializeField] private UILabel BackButtonLabel;
	[SerializeField] private UILabel CommentTextLabel;
	[SerializeField] private UILabel CountTextLabel;
	[SerializeField] private UILabel LimitTextLabel;
	[SerializeField] private UILabel LimitInspectionTextLabel;
	[SerializeField] private UILabel PasswordTextLabel;

    [SerializeField] private UILabel CommentLabel;
    [SerializeField] private UILabel CountLabel;
    [SerializeField] private UILabel LimitMinLabel;
    [SerializeField] private UILabel LimitInspectionMinLabel;

    [SerializeField] private InputCheck m_PasswordInput;

    [SerializeField] private GameObject JoinButtonObj;
    [SerializeField] private UISprite KeySprite;

    [SerializeField] private UISlicedSprite JoinButtonBack;
    [SerializeField] private UISlicedSprite PasswordInputBack;

    [SerializeField] private FeatureCheckBoxManager m_featureManager;

    private string comment = string.Empty;
    private int amountNum;
    /// <summary>
    /// Defaults of 1 to 100 before SetInfo runs; both SetInfo overloads overwrite them.
    /// </summary>
    private int limitLevelMin = 1;
    private int limitLevelMax = 100;

    /// <summary>
    /// Set in Awake to 1 and 999999 and overwritten by either SetInfo; the player passes
    /// IsLimitInspectionCheck when inside both bounds.
    /// </summary>
    private int minInspection;
    private int maxInspection;

    /// <summary>
    /// Empty means the posting has no password; in Join mode that hides the input and skips the
    /// password check.
    /// </summary>
    private string password = string.Empty;

    private int featureFilterNum;
    private int[] featureNo;

    /// <summary>
    /// Assigned only by the Join-mode SetInfo; ApplyExec reads the seat, leader number and leader
    /// name from it, and OnClickTask calls ApplyExec only in Join mode.
    /// </summary>
    private PartyAcceptInfo acceptInfo;

    private Action<bool> result;

	/// <summary>
	/// Set when a join or back press starts being handled and cleared only when a Join check fails,
	/// so after a send or a back press further taps are ignored.
	/// </summary>
	private bool m_IsButtonTap;

    private readonly string NON_SELECT_SPRITE = "windowFrame";

    protected GameObject join_button
    {
        get
        {
            return JoinButtonLabel.transform.parent.gameObject;
        }
    }

    protected GameObject back_button
    {
        get
        {
            return BackButtonLabel.transform.parent.gameObject;
        }
    }

    protected GameObject password_input_button
    {
        get
        {
            return m_PasswordInput.gameObject;
        }
    }

    /// <summary>
    /// Grey tint for the join label, its background and the key icon while joining waits for a
    /// password to be typed.
    /// </summary>
    readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

    UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Chosen by which SetInfo overload ran; it selects the texts in SetLabel and what the join
    /// button does in OnClickTask.
    /// </summary>
    private enum Mode
    {
        Join,
        Recruit,
    }
    Mode m_Mode;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

        minInspection = 1;
        maxInspection = 999999;
        featureFilterNum = 0;

        // Runs before SetInfo; the focus list holds only the join and back buttons from
        // GetFocusObjects, so the password input cannot get cursor focus.
        SetFocus();
	}

    public static PartyJoinCheckWindow Create(Action<bool> res, PartyAcceptInfo info)
    {
        PartyJoinCheckWindow mainInstance = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/PartyJoinCheckWindow").GetComponent<PartyJoinCheckWindow>();
        // Join-mode entry: every displayed value comes from the given PartyAcceptInfo.
        mainInstance.SetInfo(res, info);

        return mainInstance;
	}

    public static PartyJoinCheckWindow Create(Action<bool> res, string in_comment, int in_amount, int in_minLimit, int in_maxLimit, int in_minInspection, int in_maxInspection, string in_password, int in_featureFilterNum, int[] in_featureNo)
    {
        
        PartyJoinCheckWindow mainInstance = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/PartyJoinCheckWindow").GetComponent<PartyJoinCheckWindow>();
        // Recruit-mode entry: the player's own settings are passed in one by one.
        mainInstance.SetInfo(res, in_comment, in_amount, in_minLimit, in_maxLimit, in_minInspection, in_maxInspection, in_password, in_featureFilterNum, in_featureNo);

        return mainInstance;

    }

	void SetLabel()
	{
		// Join mode also empties the password input and sets its placeholder, so text typed
		// earlier is cleared.
		if (m_Mode == Mode.Join)
		{
			TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_TITLE);
            JoinButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PO_JOIN);
            BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_BACK);
            PasswordTextLabel.text = password == string.Empty ? StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_PASSWORD) : StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_PASSWORD_REQ);

			m_PasswordInput.defaultText = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_PASSWORD_PLACEHOLDER);
            m_PasswordInput.defaultFontSize = new Vector3(12f, 14f, 1);
            m_PasswordInput.text = string.Empty;
		}
		else
		{
			TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_RECRUIT_TITLE);
			JoinButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_RECRUIT);
            BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_JOIN_BACK);
            PasswordTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_PASSWORD);
		}

        CommentTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_COMMENT);
        CountTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_COUNT);
        LimitTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_LIMITED);
        LimitInspectionTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_INSPECTION);
        PasswordTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_PASSWORD);

        m_PasswordInput.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_PASSWORD_PLACEHOLDER);
	}

    protected virtual void SetInfo(Action<bool> res, PartyAcceptInfo info)
    {
        result = res;
        m_Mode = Mode.Join;

		acceptInfo = info;

        comment = acceptInfo.comment;
        amountNum = acceptInfo.amount;
        limitLevelMin = acceptInfo.minLv;
        limitLevelMax = acceptInfo.maxLv;
        minInspection = acceptInfo.minInspection;
        maxInspection = acceptInfo.maxInspection;
        featureFilterNum = acceptInfo.featureFilterNum;

        // The feature numbers are copied into this window's own array before being shown on the
        // checkboxes that IsFeatureCheck later reads.
        featureNo = new int[acceptInfo.featureNo.Length];
        acceptInfo.featureNo.CopyTo(featureNo, 0);
        m_featureManager.SetSelectState(featureNo);
		m_featureManager.ChangeAllInputEnable(false);

        password = acceptInfo.password;

        CommentLabel.text = comment;
        CountLabel.text = amountNum.ToString();
        LimitMinLabel.text = limitLevelMin.ToString();
        // Only the lower limits get labels; the upper limits are kept just for the checks in
        // OnClickTask.
        LimitInspectionMinLabel.text =minInspection.ToString();

        m_PasswordInput.text = string.Empty;

        // With no password the input, its background and the key icon are hidden and the join
        // label is centred on the button; with one, the join button loses its collider and is
        // greyed until OnChildSubmit sees non-empty input.
        if (password == string.Empty)
        {
            PasswordTextLabel.enabled = false;
            m_PasswordInput.enabled = false;
            PasswordInputBack.enabled = false;
            KeySprite.enabled = false;
            CommonUtilBase.SetActiveRecursively(m_PasswordInput.gameObject, false);

            JoinButtonLabel.pivot = UIWidget.Pivot.Center;
            JoinButtonLabel.lineWidth = 200;
            JoinButtonLabel.transform.localPosition = new Vector3(0, 0, -1);
        }
        else
        {
            PasswordTextLabel.enabled = true;
            PasswordTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_PASSWORD_REQ);
            m_PasswordInput.enabled = true;
            PasswordInputBack.enabled = true;
            KeySprite.enabled = true;

            CommonUtilBase.SetActiveRecursively(m_PasswordInput.gameObject, true);

            JoinButtonObj.GetComponent<Collider>().enabled = false;
            JoinButtonLabel.color = OFF_BUTTON_COLOR;
            JoinButtonBack.color = OFF_BUTTON_COLOR;
            KeySprite.color = OFF_BUTTON_COLOR;
        }
        SetLabel();
    }

    void SetInfo(Action<bool> res, string in_comment, int in_amount, int in_minLimit, int in_maxLimit, int in_minInspection, int in_maxInspection, string in_password, int in_featureFilterNum, int[] in_featureNo)
    {
        result = res;
        m_Mode = Mode.Recruit;

        comment = in_comment;
        amountNum = in_amount;
        limitLevelMin = in_minLimit;
        limitLevelMax = in_maxLimit;
        minInspection = in_minInspection;
        maxInspection = in_maxInspection;
        featureFilterNum = in_featureFilterNum;

        featureFilterNum = in_featureFilterNum;
        featureNo = new int[in_featureNo.Length];
        in_featureNo.CopyTo(featureNo, 0);
        m_featureManager.SetSelectState(featureNo);
		m_featureManager.ChangeAllInputEnable(false);

        password = in_password;

        CommentLabel.text = comment;
        CountLabel.text = amountNum.ToString();
        LimitMinLabel.text = limitLevelMin.ToString();
        LimitInspectionMinLabel.text = minInspection.ToString();

        // In Recruit mode the chosen password is displayed in the input, whose collider is
        // disabled so it cannot be tapped to edit.
        PasswordTextLabel.enabled = true;
        PasswordTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_PASSWORD_INPUTED);
        KeySprite.enabled = false;
        CommonUtilBase.SetActiveRecursively(m_PasswordInput.gameObject, true);
        m_PasswordInput.gameObject.GetComponent<Collider>().enabled = false;
        m_PasswordInput.label.text = password;
        m_PasswordInput.text = password;

        // The join button works at once here, since nothing has to be typed before publishing.
        JoinButtonObj.GetComponent<Collider>().enabled = true;
        JoinButtonLabel.color = Color.white;
        JoinButtonBack.color = Color.white;
        PasswordInputBack.spriteName = NON_SELECT_SPRITE;

        JoinButtonLabel.pivot = UIWidget.Pivot.Center;
        JoinButtonLabel.lineWidth = 200;
        JoinButtonLabel.transform.localPosition = new Vector3(0, 0, -1);
        SetLabel();
    }

    IEnumerator ApplyExec()
    {
        CommonUtilBase.CreateConnectDialog();
		// Starts nonzero, so if the response callback never sets it the outcome is handled as an
		// error.
		int err_code = 255;
        // Sends the seat number, the stored posting password (already matched against the typed
        // text in OnClickTask) and the leader number, then waits for the response.
        yield return NetManager.inst.ExchangePacket(
            (PartyTakeupAllChannelResponse obj) =>
        {
			err_code = obj.result;
        },
        new PartyTakeupAllChannelRequest(acceptInfo.seatNo, password, acceptInfo.leader_no), 7);

        string title = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_TITLE);
		string message = string.Format(StringTable.GetStringTable(StringTable.TableData.PO_PARTY_JOIN_WHETHOR), acceptInfo.leader_name);

		// Any nonzero result switches to the error title; codes other than 290, or 290 with no
		// leaderInfo, fall back to the generic join error message.
		if (err_code != 0)
        {
			title = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_TITLE_ERROR);

			// 募集に失敗した原因が参加リーダーが自身のパーティーに参加していることによる
			// 参加拒否ならパーティー名にて本文を上書きする
			if (err_code == 290
			   && PartyManager.inst.leaderInfo != null)
			{
				message = string.Format(
							StringTable.GetStringTable(StringTable.TableData.PO_PARTY_JOIN_FAILD_BY_ON_PARTY),
							PartyManager.inst.leaderInfo.Value.name);
			}
			else
			{
				message = StringTable.GetStringTable(StringTable.TableData.PO_PARTY_JOIN_ERROR);
			}
        }
        else
        {
            // Only on success is the party info requested again.
            PartyManager.inst.GetPartyInfoExec();
        }

        CommonUtilBase.DeleteConnectDialog();
        CommonUtilBase.SetActiveRecursively(gameObject, false);
        // The dialog's callback reports true whether the join succeeded or failed, then destroys
        // the window.
        OkWindowExec.Create((bool res) =>
        {
            result(true);
            Destroy(gameObject);

        }, title, message);
    }

    IEnumerator AcceptExec()
    {
        CommonUtilBase.CreateConnectDialog();
        // The comment passes through wordNGChatData.changeString and then ReplaceInvalidChars
        // before it is sent.
        string sendComment = CommonUtilBase.ReplaceInvalidChars(GlobalResources.instance.wordNGChatData.changeString(comment));
        // Sent with SendPacket without waiting for a reply; the single frame yielded next is the
        // only delay before the member list is fetched.
        NetManager.inst.SendPacket(new PartyChangeAcceptAllChannelRequest(true, amountNum, limitLevelMin, limitLevelMax, sendComment, password, minInspection, maxInspection, featureFilterNum, featureNo), true);

        yield return null;

		//パーティーメンバーリストの取得
		yield return CommonApi.GetPartyMemberListStart((PartyMemberInfo[] infos, PartyMemberInfo leader, bool isArea) =>
		{
			PartyManager.inst.SetPartyInfo(infos, leader, isArea);
		}, false);

		// Set after the new member list has been stored and before the accept list is fetched.
		PartyManager.inst.recruitFlag = true;

        // Stores the fetched postings, and a party button is added when myPartyAcceptInfo is
        // non-null afterwards.
        yield return PartyManager.GetPartyAccept((PartyAcceptInfo[] infos) =>
        {
            PartyManager.inst.SetAcceptInfo(infos);

            if (PartyManager.inst.myPartyAcceptInfo != null)
            {
                PartyManager.inst.AddPartyButton((PartyAcceptInfo)PartyManager.inst.myPartyAcceptInfo);
            }
        });
        CommonUtilBase.DeleteConnectDialog();
        CommonUtilBase.SetActiveRecursively(gameObject, false);
        OkWindowExec.Create((bool res) =>
        {
            result(true);
            Destroy(gameObject);

        }, StringTable.GetStringTable(StringTable.TableData.PO_PARTY_RECRUIT_TITLE)
        , StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_RECRUIT_ANSWER));
    }

    /// <summary>
    /// Both bounds are inclusive: with limits 10 to 20, levels 10 and 20 pass and 9 fails.
    /// </summary>
    bool IsLimitLevelCheck()
    {
        int lv = PlayerController.inst.playerStatus.level;
        if (limitLevelMin <= lv && lv <= limitLevelMax)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Inclusive like the level check; with the Awake defaults of 1 and 999999, any value from 1
    /// through 999999 passes.
    /// </summary>
    bool IsLimitInspectionCheck()
    {
        int inspection = PlayerController.inst.playerStatus.Inspection;
        if (minInspection <= inspection && inspection <= maxInspection)
        {
            return true;
        }

        return false;
    }

    bool IsFeatureCheck()
    {
        // Maps the player's featureNo to its base job entry; the check passes when that entry's id
        // is selected on the checkboxes loaded from the posting.
        FeaturesElement elem = GlobalResources.instance.featuresData.GetBaseJob(PlayerController.inst.playerStatus.featureNo);
        return m_featureManager.IsSelectedCheck(elem.id);
    }

    bool IsPasswordCheck()
    {
        // Exact ordinal string comparison; OnClickTask calls it only when the posting has a
        // password.
        return password == m_PasswordInput.text;
    }

	/// <summary>
	/// 子コンポーネントがクリックされた時のコールバック
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		// Runs as a coroutine so the join and recruit steps can wait for network replies.
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// ボタンが連打されていたら弾く
		if (m_IsButtonTap)
		{
			yield break;
		}

		// Only JoinButton and BackButton are handled; other children are ignored.
		switch (component.name)
		{
		case "JoinButton":
			m_IsButtonTap = true;

			// Join-mode checks run in the order level, inspection, feature, password; the first
			// failure hides the window behind an error dialog that shows it again and clears
			// m_IsButtonTap so the player can retry.
			if (m_Mode == Mode.Join)
			{
                if (!IsLimitLevelCheck())
                {
					CommonUtilBase.SetActiveRecursively(this.gameObject, false);
					OkWindowExec.Create(
						(bool res) => { CommonUtilBase.SetActiveRecursively(this.gameObject, true); },
						StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_ERROR),
						StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_LIMITED_ERROR));
                    m_IsButtonTap = false;
                    yield break;
                }

                if (!IsLimitInspectionCheck())
                {
					CommonUtilBase.SetActiveRecursively(this.gameObject, false);
					OkWindowExec.Create(
						(bool res) => { CommonUtilBase.SetActiveRecursively(this.gameObject, true); },
						StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_ERROR),
						StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_INSPECTION_ERROR));
                    m_IsButtonTap = false;
                    yield break;
                }

                if(!IsFeatureCheck())
                {
					CommonUtilBase.SetActiveRecursively(this.gameObject, false);
					OkWindowExec.Create(
						(bool res) => { CommonUtilBase.SetActiveRecursively(this.gameObject, true); },
						StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_ERROR),
						StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_FILTER_ERROR));
                    m_IsButtonTap = false;
                    yield break;
                }

                // With an empty posting password this check is skipped entirely.
                if(password != string.Empty && !IsPasswordCheck())
                {
					CommonUtilBase.SetActiveRecursively(this.gameObject, false);
					OkWindowExec.Create(
						(bool res) => { CommonUtilBase.SetActiveRecursively(this.gameObject, true); },
						StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_NG_TITLE),
						StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INPUT_NG_COMMENT));
                    m_IsButtonTap = false;
                    yield break;
                }

                // Waiting on ApplyExec keeps m_IsButtonTap set for the whole request.
                yield return ApplyExec();
			}
			else
			{
                yield return AcceptExec();
			}
			break;

		case "BackButton":
			m_IsButtonTap = true;
			result(false);
			Destroy(gameObject);
			break;
		}
	}

    public override void OnChildSubmit(GameObject component)
    {
        // Enables and whitens the join button when the submitted password text is non-empty and
        // greys it again when empty; whether the text matches is checked only when join is
        // pressed.
        switch (component.name)
        {
        case "PasswordInput":
            if (m_PasswordInput.text != string.Empty)
            {
                JoinButtonObj.GetComponent<Collider>().enabled = true;
                JoinButtonLabel.color = Color.white;
                JoinButtonBack.color = Color.white;
                KeySprite.color = Color.white;
            }
            else
            {
                JoinButtonObj.GetComponent<Collider>().enabled = false;
                JoinButtonLabel.color = OFF_BUTTON_COLOR;
                JoinButtonBack.color = OFF_BUTTON_COLOR;
                KeySprite.color = OFF_BUTTON_COLOR;
            }
            break;
        }
    }

    public override void OnBackKey()
    {
        result(false);
        Destroy(gameObject);
    }

    /// <summary>
    /// Virtual, so a derived window can change which objects take cursor focus.
    /// </summary>
    protected virtual GameObject[] GetFocusObjects()
    {
        return new GameObject[]
        {
            JoinButtonLabel.transform.parent.gameObject,
            BackButtonLabel.transform.parent.gameObject
        };
    }

    protected void SetFocus()
    {
        // Destroys any earlier focus component so that calling SetFocus again does not leave two
        // active.
        if (m_FocusCom != null)
        {
            Destroy(m_FocusCom.gameObject);
        }

        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjects(),
            UIFocusableComponent.OperationMode.Cursor, gameObject);

        // Cancel moves the cursor to the back button rather than closing the window.
        m_FocusCom.onCancelKeyAction = () =>
        {
            m_FocusCom.SelectObject(BackButtonLabel.transform.parent.gameObject, false);
        };
    }
}
