/*
 * Shows the death dialog: on creation it picks a layout from the current field and any active
 * event controllers, then counts down to an automatic return. The countdown is stored in
 * m_AutoReturnStartTime as an absolute Time.time deadline. Update turns it into whole seconds for
 * the label, and SetDialogVisible rebuilds it from m_RemainTime when the dialog is shown again.
 * Outcomes reach the caller through the action callback as a NetManager.ReturnType, and then the
 * dialog destroys itself.
 */
using System;
using UnityEngine;
using Random = System.Random;
using UnityEngine.SceneManagement;

public class ReturnHomePointDialog : UGUI.UIPanel
{
    // 1列目Label
    [SerializeField]
    protected UnityEngine.UI.Text m_MessageRemainTimeLabel;
    // アイテム購入
    [SerializeField]
    protected UnityEngine.UI.Text m_ItemBuyButtonLabel;
    // 帰還ボタン　（拠点・フィールド復帰）
    [SerializeField]
    protected UnityEngine.UI.Text m_ReturnButtonLabel;

    // 説明文 (帰還)
    [SerializeField]
    protected UnityEngine.UI.Text m_Message1Label;

    [SerializeField]
    private UnityEngine.UI.Button m_ReturnButton;
    [SerializeField]
    private UnityEngine.UI.Button m_ItemBuyButton;
    [SerializeField]
    private GameObject m_ButtonsRoot;
    // 説明文（復帰しないフィールドにいる場合）
    [SerializeField]
    protected UnityEngine.UI.Text m_Message2Label;

    /// <summary>
    /// Holds the absolute Time.time at which the countdown ends, not a start time.
    /// </summary>
    protected float m_AutoReturnStartTime;
    protected FieldElement m_FieldEle;
    /// <summary>
    /// Whole seconds left, refreshed by Update and clamped at 0. It is kept while the dialog is
    /// hidden so SetDialogVisible(true) can resume from it.
    /// </summary>
    protected int m_RemainTime;
    /// <summary>
    /// True in both the PvP and the Pv layouts; then the buttons act at once instead of opening a
    /// confirmation or purchase window.
    /// </summary>
    private bool m_IsPvMode;
    protected bool m_IsCountStop;
    protected Action<NetManager.ReturnType> action;

    /// <summary>
    /// Fallback seconds for event, season and other Pv cases, and for PvM or PvP fields without
    /// revival, when the constant table has no entry.
    /// </summary>
    private readonly float AUTO_PV_WAIT_TIME = 10f;
    /// <summary>
    /// Fallback seconds for a revivable PvM or PvP field with no DEATH_WAIT_SECOND entry.
    /// </summary>
    protected readonly float AUTO_RETURN_WAIT_TIME = 180f;

    // Dialog生成
    static public ReturnHomePointDialog CreateDialog(Action<NetManager.ReturnType> in_action)
    {
        // Init runs before the panel's first Update, which depends on m_FieldEle and the deadline
        // set there.
        ReturnHomePointDialog rhpd = UGUI.UIUtil.CreatePanelUI<ReturnHomePointDialog>("UGUI/ReturnHomePointDialog/ReturnHomePointDialog", UGUI.CanvasManager.Layer.Dialog);
        rhpd.Init(in_action);
        return rhpd;
    }
    private void Init(Action<NetManager.ReturnType> in_action)
    {
        action = in_action;

        // Default labels; CreatePvpMode below overwrites the first two for PvP fields.
        m_ItemBuyButtonLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.Revivalinfo_RevivalItemGet));
        m_ReturnButtonLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.Revivalinfo_FieldReturn));
        m_Message1Label.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.Revivalinfo_InfoText1));

        // The field record for the current channel drives the layout, the wait time and the
        // messages.
        m_FieldEle = GlobalResources.instance.fieldData.find(NetManager.inst.channelFieldNo);
        var playerEventStaff = NetManager.inst.mainPlayer.FieldPlayerCtrl.EventstaffType;
        // Order matters: an active defense, tower attack, tech battle, season field, battle
        // royale, guild battle or event menu wins over the field's rule, so these lose their
        // buttons even on PvP fields. A PvM field with revival matches no branch and keeps the
        // default two-button layout with m_IsPvMode false.
        if (DefenseController.instance || TowerAttackController.m_inst || TechBattleRoomController.instance
            || m_FieldEle.field_type == FieldType.SeasonField
            || GameSystem.inst.battleRoyaleEventController ||
            GameSystem.inst.asfGuildBattleEventController || NicoEventMenuManager.m_instance != null)
        {
            // PvModeでCreate
            CreatePvMode();

        }
        else if (m_FieldEle.field_rule == FieldVsRule.PvP &&
                 m_FieldEle.field_type != FieldType.LimitTime)
        {
            // PVPModeでCreate
            CreatePvpMode();
        }
        else if (m_FieldEle.field_rule != FieldVsRule.PvM)
        {
            // PvModeでCreate
            CreatePvMode();
        }
        else if (!m_FieldEle.is_revive)
        {
            // 復帰しないフィールドにいる場合
            UnReviveMode();
        }

        // Example: a revivable PvM field whose constant is missing gets 180, so the deadline is
        // Time.time + 180.
        m_AutoReturnStartTime = Time.time + GetAutoReturnTime();

        // 説明文
        string message;
        // Apart from the event override below, party dungeons and raids use InfoText6, and other
        // fields use InfoText2 only for PvM, PvP or arena.
        if (m_FieldEle.field_type != FieldType.PartyDungeon && m_FieldEle.field_type != FieldType.Raid &&
            m_FieldEle.field_type != FieldType.RaidGuild)
        {
            if (m_FieldEle.field_rule == FieldVsRule.PvM ||
                m_FieldEle.field_rule == FieldVsRule.PvP ||
                m_FieldEle.field_type == FieldType.Arena)
            {
                message = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.Revivalinfo_InfoText2));
            }
            else
            {
                message = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.Revivalinfo_InfoText6));
            }
        }
        else
        {
            message = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.Revivalinfo_InfoText6));
        }

        // While the event menu exists, staff get InfoText6 and everyone else gets InfoText2,
        // whatever the field.
        if (NicoEventMenuManager.m_instance != null)
        {
            if (playerEventStaff > 0)
            {
                message = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.Revivalinfo_InfoText6));
            }
            else
            {
                message = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.Revivalinfo_InfoText2));
            }
        }

        // The seconds left go in as format argument 0 inside a red color tag; for example, 180
        // becomes " <color=#ff4444>180 </color>".
        m_MessageRemainTimeLabel.text = string.Format(message, " <color=#ff4444>" + (int)(m_AutoReturnStartTime - Time.time) + " </color>");
    }

    protected virtual void Awake()
    {
        // Listeners are added once per instance.
        m_ItemBuyButton.onClick.AddListener(OnClickItemBuyButton);
        m_ReturnButton.onClick.AddListener(OnClickReturnButton);
    }

    protected virtual void Update()
    {

        // If the player is alive again while the dialog is up, the caller is told ReviveItem and
        // the dialog closes. Destroy is deferred to the end of the frame, so the rest of Update
        // still runs this once.
        if (gameObject.activeSelf && !PlayerController.inst.IsDead)
        {
            if (action != null)
            {
                action(NetManager.ReturnType.ReviveItem);
            }

            Exit();
        }
        // While stopped, the label and deadline checks are skipped and m_RemainTime keeps its last
        // value.
        if (m_IsCountStop) { return; }
        // Truncated to whole seconds: 12.7 s left shows 12, and past the deadline the value stays
        // at 0.
        m_RemainTime = (int)(m_AutoReturnStartTime - Time.time);
        if (m_RemainTime < 0) m_RemainTime = 0;

        var playerEventStaff = NetManager.inst.mainPlayer.FieldPlayerCtrl.EventstaffType;
        var isEventStaff = NicoEventMenuManager.m_instance != null && playerEventStaff > 0;

        // Event staff see InfoText6 and the dialog closes on expiry without any callback.
        if (isEventStaff)
        {
            var message1 = string.Format(UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.Revivalinfo_InfoText6)), " <color=#ff4444>" + m_RemainTime + " </color>");
            m_MessageRemainTimeLabel.text = message1;
            if (m_AutoReturnStartTime < Time.time)
            {
                Exit();
            }
        }
        else if (m_FieldEle.field_type != FieldType.PartyDungeon && m_FieldEle.field_type != FieldType.Raid &&
            m_FieldEle.field_type != FieldType.RaidGuild &&
            (m_FieldEle.field_rule == FieldVsRule.PvM ||
            m_FieldEle.field_rule == FieldVsRule.PvP ||
            m_FieldEle.field_type == FieldType.Arena))
        {
            // Unlike Init, non-staff players under the event menu fall through to these field
            // checks here instead of always getting InfoText2.
            var message = string.Format(UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.Revivalinfo_InfoText2)), " <color=#ff4444>" + m_RemainTime + " </color>");
            m_MessageRemainTimeLabel.text = message;
            // On expiry, Return is reported only for a player who is still dead; the dialog closes
            // either way.
            if (m_AutoReturnStartTime < Time.time)
            {
                if (PlayerController.inst.IsDead)
                {
                    action(NetManager.ReturnType.Return);
                }

                Exit();
            }
        }
        else
        {
            // All other fields count down with InfoText6 and close on expiry without any callback.
            var message1 = string.Format(UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.Revivalinfo_InfoText6)), " <color=#ff4444>" + m_RemainTime + " </color>");
            m_MessageRemainTimeLabel.text = message1;
            if (m_AutoReturnStartTime < Time.time)
            {
                Exit();
            }
        }
    }

    //　Cancelボタンを無効化（閉じるときはダイアログ内で設定しているもの参照）
    public override bool OnBackKey()
    {
        // m_ButtonsRoot is destroyed in the Pv and no-revival layouts, where it tests false and
        // the back key does nothing. Otherwise back acts as the return button.
        if (m_ButtonsRoot)
        {
            OnClickReturnButton();
        }
        return true;
    }

    protected void Exit()
    {
        // Every outcome path ends here, so any callback must be sent before this call.
        Destroy(this.gameObject);
    }

    // PVPModeの生成
    private void CreatePvpMode()
    {
        m_IsPvMode = true;
        // PvP keeps both buttons but relabels them, and m_IsPvMode makes them act without a
        // confirmation or purchase window.
        m_ItemBuyButtonLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.Revivalinfo_RevivalItemGet_Pvp));
        m_ReturnButtonLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.Revivalinfo_BaseIn));
    }

    // Pvmodeの生成
    private void CreatePvMode()
    {
        m_IsPvMode = true;
        // Without buttons the dialog only counts down to its deadline.
        Destroy(m_ButtonsRoot);
    }

    // Dialog表示切り替え
    public void SetDialogVisible(bool visible)
    {
        if (visible)
        {
            gameObject.SetActive(true);
            m_IsCountStop = false;
            // Resumes from the saved seconds, so time spent hidden is not counted: hidden with 42
            // s left and shown 30 s later, the deadline becomes now + 42.
            m_AutoReturnStartTime = Time.time + m_RemainTime;
        }
        else
        {
            m_IsCountStop = false;
            // Deactivating the object stops Update, so m_RemainTime is frozen until the dialog is
            // shown again.
            gameObject.SetActive(false);
        }
    }

    // 帰還ボタン押下 (拠点 or フィールド復帰）
    protected virtual void OnClickReturnButton()
    {
        // Pressing while alive does nothing; Update handles revival.
        if (PlayerController.inst.IsDead)
        {
            SetDialogVisible(false);
            UIManager.MainUIVisible = false;

            // 説明文変更
            if (!m_IsPvMode)
            {
                // In the default PvM layout the return needs confirmation, and the body text
                // depends on whether the field has a death penalty. Choosing No restores the main
                // UI and this dialog, which resumes its countdown.
                var yesNoDialog = YesNoExec.Create(
                    (result) =>
                    {
                        if (result)
                        {
                            //ボタン押したよ報告
                            action(NetManager.ReturnType.Return);
                            Exit();
                        }
                        else
                        {
                            SetDialogVisible(true);
                            UIManager.MainUIVisible = true;
                        }
                    },
                    StringTable.GetStringTable(StringTable.TableData.Revivalinfo_Kakuninwindow_Title),
                    StringTable.GetStringTable(m_FieldEle.is_death_Penalty ? StringTable.TableData.Revivalinfo_Kakuninwindow_InfoText1 : StringTable.TableData.Revivalinfo_Kakuninwindow_InfoText2)
                    );

                // ReturnHomePointDialogを削除したら、消えるようにする
                CommonApiBase.AddDeleteUIObject(yesNoDialog.gameObject);
            }
            else
            {

                //ボタン押したよ報告
                action(NetManager.ReturnType.Return);
                Exit();
            }
        }
    }

    /// <summary>
    /// 復活アイテム購入窓生成
    /// </summary>
    protected virtual void OnClickItemBuyButton()
    {

        // The default layout opens the revival item window while the player is dead. Pv layouts
        // report Revive directly and close even if the player is alive.
        if (!m_IsPvMode)
        {
            if (PlayerController.inst.IsDead)
            {
                UIManager.MainUIVisible = false;
                SetDialogVisible(false);
                RevivalItemBuyDialog.Create((res) =>
                {
                    // One reports ReviveItem and Two reports Retry. Any other result re-shows this
                    // dialog with its countdown resumed, and the main UI comes back in all three
                    // cases.
                    if (res == GameConstants.WindowResult.One) //復活した
                    {
                        if (action != null)
                        {
                            action(NetManager.ReturnType.ReviveItem);
                        }

                        Exit();
                    }
                    else if (res == GameConstants.WindowResult.Two) //リトライした
                    {
                        if (action != null)
                        {
                            action(NetManager.ReturnType.Retry);
                        }

                        Exit();
                    }
                    else
                    {
                        SetDialogVisible(true);
                    }
                    UIManager.MainUIVisible = true;
                });
            }
        }
        else
        {
            if (PlayerController.inst.IsDead)
            {
                //ボタン押したよ報告
                action(NetManager.ReturnType.Revive);
            }

            Exit();
        }
    }

    // 復帰しないフィールドにいる場合
    private void UnReviveMode()
    {
        // Without revival the buttons are removed and the countdown label moves down to y = -193,
        // below the two-line text: InfoText5 with a death penalty, InfoText4 without.
        Destroy(m_ButtonsRoot);
        //　Label表示位置を下げる
        UGUI.UIExtension.SetAnchoredPosY(m_MessageRemainTimeLabel.rectTransform, -193f);
        //　説明文が２行分になている
        m_Message2Label.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(m_FieldEle.is_death_Penalty ? StringTable.TableData.Revivalinfo_InfoText5 : StringTable.TableData.Revivalinfo_InfoText4));
        m_Message2Label.gameObject.SetActive(true);
    }

    // 戻るまでの時間取得
    private float GetAutoReturnTime()
    {
        // These event checks come first and override any field rule. Example: a season field waits
        // PV_DEATH_WAIT_SECOND, or 10 s if that constant is absent.
        if (m_FieldEle.field_type == FieldType.SeasonField
            || GameSystem.inst.battleRoyaleEventController ||
            GameSystem.inst.asfGuildBattleEventController || NicoEventMenuManager.m_instance != null)
        {
            var seconds = GlobalResources.instance.constData.GetIntValueTry(GameConstants.PV_DEATH_WAIT_SECOND);
            return (seconds.HasValue) ? seconds.Value : AUTO_PV_WAIT_TIME;
        }
        else if (m_FieldEle.field_rule == FieldVsRule.PvM ||
            (m_FieldEle.field_rule == FieldVsRule.PvP &&
             m_FieldEle.field_type != FieldType.LimitTime))
        {
            // Defense, tower attack and tech battle fall through to the PV wait below, even on PvM
            // fields.
            if (!DefenseController.instance && !TowerAttackController.m_inst && !TechBattleRoomController.instance)
            {
                string KEY = (m_FieldEle.is_revive) ? GameConstants.DEATH_WAIT_SECOND : GameConstants.NOT_REVIVE_DEATH_WAIT_SECOND;
                var seconds = GlobalResources.instance.constData.GetIntValueTry(KEY);
                // Without a constant, revivable fields fall back to 180 s and fields without
                // revival to 10 s.
                return (seconds.HasValue) ? seconds.Value : (m_FieldEle.is_revive) ? AUTO_RETURN_WAIT_TIME : AUTO_PV_WAIT_TIME;
            }
        }
        // All remaining cases, including non-PvM rules and LimitTime PvP, use the PV wait.
        var pvSceSeconds = GlobalResources.instance.constData.GetIntValueTry(GameConstants.PV_DEATH_WAIT_SECOND);
        return (pvSceSeconds.HasValue) ? pvSceSeconds.Value : AUTO_PV_WAIT_TIME;
    }
}
