/*
 * Shows a guild's recruitment details in a window and lets the player apply to that guild or
 * cancel a pending application. Create instantiates the window prefab and starts setInfo, which
 * loads the guild and its leader's profile from the server, fills the labels, and decides whether
 * the shared button applies or cancels. Clicks arrive through OnChildClick and OnClickTask;
 * ApplyTask either checks the level range and asks for confirmation before ApplyExec sends the
 * application, or sends a cancel at once. Each path that closes the window reports to the stored
 * result callback first, and setInfo assigns that callback before its first yield.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildDetailExec : UiPanelControl
{
    [SerializeField]
    UILabel GuildNameLabel              = null;
    [SerializeField]
    UILabel GuildMasterTextLabel        = null;
    [SerializeField]
    UILabel GuildMasterLabel            = null;
    [SerializeField]
    UILabel GuildRankTextLabel          = null;
    [SerializeField]
    UILabel GuildRankLabel              = null;
    
    [SerializeField]
    UILabel MemberNumTextLabel          = null;
    [SerializeField]
    UILabel MemberNumLabel              = null;
    [SerializeField]
    UILabel LimitLvTextLabel            = null;
    [SerializeField]
    UILabel LimitLvMinLabel             = null;
    [SerializeField]
    UILabel LimitLvMaxLabel             = null;
    [SerializeField]
    UILabel GuildInspectionTextLabel         = null;
    [SerializeField]
    UILabel GuildInspectionLabel             = null;
    [SerializeField]
    UILabel GuildPolicyTextLabel        = null;
    [SerializeField]
    UILabel GuildPolicyLabel            = null;
    [SerializeField]
    UILabel CommentTextLabel            = null;
    [SerializeField]
    UILabel CommentLabel                = null;

    [SerializeField]
    UILabel ApplyButtonLabel            = null;
    [SerializeField]
    UILabel CloseButtonLabel            = null;
    [SerializeField]
    GameObject ApplyButtonObj           = null;
    [SerializeField]
    UISlicedSprite ApplyButtonBack      = null;

    /// <summary>
    /// Which action the shared button performs; setInfo chooses it and ApplyTask branches on it.
    /// </summary>
    enum Kind
    {
        Apply,
        Cancel,
    }
    GuildRecruitListRespons.GuildRecruitInfo recruitInfo;
    /// <summary>
    /// The player's existing application: enable means one is pending, and guildNo names the guild
    /// it was sent to.
    /// </summary>
    GuildListExec.ApplyInfo applyInfo;
    /// <summary>
    /// Called with Close after a server action finishes and with Back when the window is dismissed,
    /// just before the window destroys itself.
    /// </summary>
    Action<GuildManager.Result> result;
    /// <summary>
    /// Filled by the GetGuildInfoStart callback; setInfo replaces its name when the guild is
    /// disabled.
    /// </summary>
    GuildInfo m_guildInfo;
    Kind applyKind;
    /// <summary>
    /// Grey tint used to show that the apply button cannot be pressed.
    /// </summary>
    readonly Color32 OFF_BUTTON_COLOR = new Color32(141, 141, 141, 255);
    /// <summary>
    /// Indexed by recruitInfo.policy to show the policy text.
    /// </summary>
    string[] guildPolicyList;

    /// <summary>
    /// StartCoroutine runs setInfo only up to its first yield, so this returns while the guild data
    /// is still loading.
    /// </summary>
    public static GuildDetailExec Create(Action<GuildManager.Result> res, GuildRecruitListRespons.GuildRecruitInfo info, GuildListExec.ApplyInfo apply)
    {
        GameObject obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildWindow/GuildDetailWindow");
        GuildDetailExec a = obj.GetComponent<GuildDetailExec>();
        a.SetInfo(res, info, apply);
        return a;
    }

    /// <summary>
    /// Awake runs while Create instantiates the prefab, so guildPolicyList is loaded before setInfo
    /// indexes it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        SetTexts();
        guildPolicyList = GuildUtil.GetGuildPolicyList();
        SetFocus();
    }

    private void SetTexts()
    {
        GuildMasterTextLabel.text   = StringTable.GetStringTable(StringTable.TableData.GuildDetail_MasterText);
        GuildRankTextLabel.text     = StringTable.GetStringTable(StringTable.TableData.GuildDetail_RankText);
        MemberNumTextLabel.text     = StringTable.GetStringTable(StringTable.TableData.GuildDetail_MemberNumText);
        LimitLvTextLabel.text       = StringTable.GetStringTable(StringTable.TableData.GuildDetail_LimitLvText);
        GuildInspectionTextLabel.text    = StringTable.GetStringTable(StringTable.TableData.GuildDetail_InspectionText);
        GuildPolicyTextLabel.text   = StringTable.GetStringTable(StringTable.TableData.GuildDetail_PolicyText);
        CommentTextLabel.text       = StringTable.GetStringTable(StringTable.TableData.GuildDetail_CommentText);
        ApplyButtonLabel.text       = StringTable.GetStringTable(StringTable.TableData.GuildDetail_ApplyButton);
        CloseButtonLabel.text       = StringTable.GetStringTable(StringTable.TableData.GuildDetail_CloseButton);
    }

    Coroutine SetInfo(Action<GuildManager.Result> res, GuildRecruitListRespons.GuildRecruitInfo info, GuildListExec.ApplyInfo apply)
    {
        return StartCoroutine(setInfo(res, info, apply));
    }

    /// <summary>
    /// The connect dialog covers the whole load and is removed only after every label and the
    /// button state are set.
    /// </summary>
    IEnumerator setInfo(Action<GuildManager.Result> res, GuildRecruitListRespons.GuildRecruitInfo info, GuildListExec.ApplyInfo apply)
    {
        CommonUtilBase.CreateConnectDialog();
        result = res;
        recruitInfo = info;
        applyInfo = apply;
        // min ends up holding the guild's current member count and max its capacity, shown as
        // "min/max".
        int min = 1;
        int max = 10;
        
        // Waits until the guild info and member list arrive; the callback stores the guild and
        // takes the member count from the list length.
        yield return CommonApi.GetGuildInfoStart(
                (in_info, memberInfo) =>
                {
                    m_guildInfo = in_info;
                    min = memberInfo.Length;
                },
                recruitInfo.guild_no,
                true,
                false,
                true);

        // Looks up the capacity-expansion skill at the guild's extend_member_lv; with no entry the
        // capacity stays at DefaultMemberMax. For example, 7 members and an effect_value of 5
        // display "7/" followed by DefaultMemberMax + 5.
        GuildSkillElement ele = GlobalResources.instance.guildSkillData.find((short)GuildSkillElement.SkillKind.CAPACITY_EXPANSION, (byte)m_guildInfo.extend_member_lv);
        max = (ele != null) ? (GuildManager.DefaultMemberMax + ele.effect_value) : GuildManager.DefaultMemberMax;

        // A disabled guild is shown as disbanded: no profile request is made, the name comes from
        // the string table and the master field stays blank.
        if (m_guildInfo.enable)
        {
            yield return CommonApi.GetCharacterProfileStart((prof) => {
                GuildMasterLabel.text = prof.character_name;
            }, m_guildInfo.leader_no);
        }
        else
        {
            m_guildInfo.name = StringTable.GetStringTable(StringTable.TableData.GuildDetail_DisbandedGuildName);
            GuildMasterLabel.text = String.Empty;
        }

        GuildNameLabel.text = m_guildInfo.name;
        MemberNumLabel.text = string.Format("{0}/{1}", min, max);
        GuildRankLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GuildDetail_RankFormat), m_guildInfo.lv);
        LimitLvMinLabel.text = recruitInfo.min_lv.ToString();
        LimitLvMaxLabel.text = recruitInfo.max_lv.ToString();
        GuildInspectionLabel.text = CommonUtil.GetTextOfMoneyAmount(m_guildInfo.guild_inspection);
        // policy is used directly as an index, so it must lie within the list returned by
        // GetGuildPolicyList.
        GuildPolicyLabel.text = guildPolicyList[recruitInfo.policy];
        // With no message the comment label keeps whatever text the prefab already holds.
        if(recruitInfo.message != null)
        {
            CommentLabel.text = CommonUtilBase.ReplaceInvalidChars_ExcNewLine(recruitInfo.message);
        }
        
        // The button offers Cancel only when the pending application is for this very guild.
        if (applyInfo.enable && (m_guildInfo.guild_no == applyInfo.guildNo))
        {
            ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildDetail_CancelButton);
            applyKind = Kind.Cancel;
        }
        else
        {
            // An application pending elsewhere, or a non-empty guild name for the player, greys
            // the button and turns off its collider so it cannot be clicked.
            if (applyInfo.enable || PlayerController.inst.guildName != string.Empty)
            {
                ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildDetail_ApplyButton);
                ApplyButtonLabel.color = OFF_BUTTON_COLOR;
                ApplyButtonBack.color = OFF_BUTTON_COLOR;
                ApplyButtonObj.GetComponent<Collider>().enabled = false;
                applyKind = Kind.Apply;
            }
            else
            {
                ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildDetail_ApplyButton);
                applyKind = Kind.Apply;
            }
        }
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// Apply first checks the level range and asks for confirmation; Cancel sends the request
    /// immediately and then closes the window.
    /// </summary>
    IEnumerator ApplyTask()
    {
        if (applyKind == Kind.Apply)
        {
            // A level outside the range shows a notice and sends nothing; the OK callback brings
            // the window back.
            if (LimitLevelCheck())
            {
                // The window hides while each modal is open, and every modal callback reactivates
                // it.
                CommonUtilBase.SetActiveRecursively(gameObject, false);
                OkWindowExec.Create((res) =>
                {
                    CommonUtilBase.SetActiveRecursively(gameObject, true);
                }, StringTable.GetStringTable(StringTable.TableData.GuildDetail_LevelLimitTitle), StringTable.GetStringTable(StringTable.TableData.GuildDetail_LevelLimitText));
                yield break;
            }

            CommonUtilBase.SetActiveRecursively(gameObject, false);
            YesNoExec.Create((res) => {
                if (res)
                {
                    CommonUtilBase.SetActiveRecursively(gameObject, true);
                    // The root must be active again, because Unity cannot start a coroutine on an
                    // inactive object, while its children stay hidden until ApplyExec shows the
                    // result.
                    CommonUtilBase.SetChildActiveRecursively(gameObject, false);
                    StartCoroutine(ApplyExec());
                }
                else
                {
                    CommonUtilBase.SetActiveRecursively(gameObject, true);
                }
            }, StringTable.GetStringTable(StringTable.TableData.GuildDetail_ApplyConfirmTitle), (string.Format(StringTable.GetStringTable(StringTable.TableData.GuildDetail_ApplyConfirmText), "「" + GuildNameLabel.text + "」") + "\n" + StringTable.GetStringTable(StringTable.TableData.GuildDetail_ApplyConfirmNote)));
        }
        else
        {
            // Starts as ServerError, so the cancel counts as failed unless the callback reports
            // GAMEAPIRESULT_OK.
            ServerApiResult s_result = ServerApiResult.ServerError;
            CommonUtilBase.CreateConnectDialog();
            yield return CommonApi.CancelGuildApplicationStart((ServerApiResult obj) => { s_result = obj; });
            CommonUtilBase.DeleteConnectDialog();

            string title = string.Empty;
            string text = string.Empty;

            if (s_result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                title = StringTable.GetStringTable(StringTable.TableData.GuildDetail_CancelSuccessTitle);
                text = StringTable.GetStringTable(StringTable.TableData.GuildDetail_CancelSuccessText);
            }
            else
            {
                title = StringTable.GetStringTable(StringTable.TableData.GuildDetail_CancelFailedTitle);
                text = StringTable.GetStringTable(StringTable.TableData.GuildDetail_CancelFailedText);
            }

            // Success or failure, closing the message reports Close and destroys this window.
            OkWindowExec.Create((res) =>
            {
                result(GuildManager.Result.Close);
                GameObject.DestroyImmediate(gameObject);
            }, title, text);
        }
    }

    /// <summary>
    /// Sends the application for the guild on display, then shows the outcome; closing that message
    /// reports Close and destroys the window whatever the outcome.
    /// </summary>
    IEnumerator ApplyExec()
    {
        CommonUtilBase.CreateConnectDialog();
        ServerApiResult s_result = ServerApiResult.ServerError;
        yield return CommonApi.SetGuildApplicationStart((ServerApiResult obj) => { s_result = obj; },
                                                            m_guildInfo.guild_no);
        CommonUtilBase.DeleteConnectDialog();

        string title = string.Empty;
        string text = string.Empty;

        if (s_result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            title = StringTable.GetStringTable(StringTable.TableData.GuildDetail_ApplySuccessTitle);
            text = StringTable.GetStringTable(StringTable.TableData.GuildDetail_ApplySuccessText) + "\n" + StringTable.GetStringTable(StringTable.TableData.GuildDetail_ApplySuccessNote);
        }
        else
        {
            title = StringTable.GetStringTable(StringTable.TableData.GuildDetail_ApplyFailedTitle);
            text = StringTable.GetStringTable(StringTable.TableData.GuildDetail_ApplyFailedText);
        }
        
        CommonUtilBase.SetActiveRecursively(gameObject, false);
        OkWindowExec.Create((res) => {
            result(GuildManager.Result.Close);
            GameObject.DestroyImmediate(gameObject);
        }, title, text);
    }

    /// <summary>
    /// レベル制限に引っかかっているかを判定します。
    /// </summary>
    bool LimitLevelCheck()
    {
        // Returns true when the player is blocked. Both bounds are inclusive: with min_lv 10 and
        // max_lv 20, levels 10 and 20 pass and 25 is blocked.
        int myLevel = PlayerController.inst.playerStatus.level;

        if (myLevel < recruitInfo.min_lv || myLevel > recruitInfo.max_lv)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    //==========================================================================================
    #region	:Work action

    public override void OnChildClick(GameObject component)
    {
        // Receives the clicked child and dispatches on its GameObject name, so the prefab's button
        // names must match the cases below.
        StartCoroutine(OnClickTask(component));
    }

    IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "CloseButton":
                // Closing without acting reports Back rather than Close.
                result(GuildManager.Result.Back);
                GameObject.DestroyImmediate(gameObject);
                yield break;

            case "ApplyButton":
                // 申請処理
                yield return ApplyTask();
                yield break;
            // Clicks on any other child are ignored.
            default:
                break;
        }
    }

    #endregion

    //==========================================================================================
    #region	:BACK KEY

    /// システムのバックキー検知時の処理
    public override void OnBackKey()
    {
        // The back key behaves exactly like the close button.
        result(GuildManager.Result.Back);
        GameObject.DestroyImmediate(gameObject);
    }

    #endregion
    //==========================================================================================

    private void SetFocus()
    {
        // The focus order is the apply button, then the close button, which is the parent of its
        // label.
        List<GameObject> focusObjList = new List<GameObject>();
        focusObjList.Add(ApplyButtonObj);
        focusObjList.Add(CloseButtonLabel.transform.parent.gameObject);

        UIFocusableComponent.CreateAndSetFocus(focusObjList.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }
    
}
