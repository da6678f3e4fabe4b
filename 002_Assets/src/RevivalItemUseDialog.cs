/*
 * Runs the death dialog that offers a revival item. It picks which owned item to suggest, counts
 * down to an automatic return, and on request uses the selected item on the server and revives the
 * player. Init fixes the suggested item, decides whether the field counts as PvP, which changes
 * how Return behaves, and sets the countdown deadline. Update watches for the player coming back
 * to life by other means and for the deadline. Outcomes go through the inherited action callback
 * as a NetManager.ReturnType. useState keeps flows from overlapping: Non accepts taps, Tap marks a
 * started flow, and Use stops Update during the use request.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UGUI;

/// <summary>
/// 蘇生アイテム選択ダイアログ
/// </summary>
public class RevivalItemUseDialog : ReturnHomePointDialog
{
    [SerializeField]
    Text m_SelectItemNameLabel;

    [SerializeField]
    AtlasImage m_SelectItemTexture;

    [SerializeField]
    Image m_SelectKeyTexture;

    [SerializeField]
    Button m_SelectItemButton;

    enum UseState
    {
        Non,
        Tap,
        Use
    }
    
    UseState useState = UseState.Non;

    /// <summary>
    /// When true, Return skips the confirmation; it is set only in Init.
    /// </summary>
    bool m_IsPvP;

    InventoryListResponsePacket.Bag[] m_RevivalItems;

    /// <summary>
    /// A copy of the chosen bag struct. Init may swap it for the priority item, and the picker
    /// window may replace it.
    /// </summary>
    InventoryListResponsePacket.Bag m_SelectItem;

    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="res">返り値</param>
    /// <returns>生成元</returns>
    public static RevivalItemUseDialog Create(System.Action<NetManager.ReturnType> in_action, InventoryListResponsePacket.Bag[] in_revivalItems, InventoryListResponsePacket.Bag in_defaultSelectBag)
    {
        // The panel is created on the dialog canvas layer and initialised immediately.
        var component = UGUI.UIUtil.CreatePanelUI<RevivalItemUseDialog>("UGUI/ReturnHomePointDialog/RevivalItemUseDialog", CanvasManager.Layer.Dialog);

        component.Init(in_action, in_revivalItems, in_defaultSelectBag);

        return component;
    }

    private void Init(System.Action<NetManager.ReturnType> in_action, InventoryListResponsePacket.Bag[] in_revivalItems, InventoryListResponsePacket.Bag in_defaultSelectBag)
    {
        action = in_action;

        m_RevivalItems = in_revivalItems;

        m_SelectItem = in_defaultSelectBag;

        // The priority item number comes from constant data and stays 0 when the entry is missing.
        ConstElement element = GlobalResources.instance.constData.Find(GameConstants.PRIO_REVIVAL_ITEM_NO);
        int specificRevivalItemNo = 0;
        if (element != null)
        {
            // Only the first value is parsed, and int.Parse throws if it is not an integer.
            specificRevivalItemNo = int.Parse(element.value[0]);
        }
        // With more than one item and a default that is not the priority item, the last stack with
        // the priority number replaces the default. For example, with items numbered 5 and 9, a
        // constant of 9 and a default of 5, the stack numbered 9 is selected. A single item, or no
        // match, keeps the default.
        if (m_RevivalItems.Length != 1)
        {
            if (m_SelectItem.itemNo != specificRevivalItemNo)
            {
                for (int i = 0; i < m_RevivalItems.Length; i++)
                {
                    if (m_RevivalItems[i].itemNo == specificRevivalItemNo)
                    {
                        m_SelectItem = m_RevivalItems[i];
                    }
                }
            }
        }

        // The field entry is kept for the return confirmation, which picks its message by the
        // field's death penalty.
        m_FieldEle = GlobalResources.instance.fieldData.find(NetManager.inst.channelFieldNo);
        // Tower attack, tech battle room, coliseum, battle royale and guild battle all count as
        // PvP, whatever the field rule.
        if ((TowerAttackController.m_inst != null) ||
            (TechBattleRoomController.instance != null) ||
            (m_FieldEle.field_type == FieldType.ColiseumField) ||
            (GameSystem.inst.battleRoyaleEventController) ||
            (GameSystem.inst.asfGuildBattleEventController))
        {
            m_IsPvP = true;
        }
        else if ((m_FieldEle.field_rule == FieldVsRule.RuleA && m_FieldEle.field_type != FieldType.EventField)
             || m_FieldEle.field_rule != FieldVsRule.PvM)
        {
            // Otherwise, RuleA outside an event field or any rule other than PvM also counts as
            // PvP. A PvM field stays non-PvP.
            m_IsPvP = true;
        }

        m_ItemBuyButtonLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.REVIVAL_ITEM_USE));
        m_ReturnButtonLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.RETURN));
        m_Message1Label.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.RETURN_MESSAGE1));
        m_Message2Label.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.REVIVAL_ITEM));

        ItemBarUpdate();


        int? autoReturnTime = GlobalResources.instance.constData.GetIntValueTry(GameConstants.DEATH_WAIT_SECOND);
        // The deadline is in game time: now plus the configured death wait in seconds, or the
        // inherited default when the constant is absent.
        m_AutoReturnStartTime = Time.time + (autoReturnTime.HasValue ? autoReturnTime.Value : AUTO_RETURN_WAIT_TIME);
    }

    protected override void Awake()
    {
        base.Awake();
        m_SelectItemButton.onClick.AddListener(OnClickSelectItem);
    }

    protected override void Update()
    {
        // While the use request runs, Update neither checks the alive state nor counts down, so
        // the server response alone decides the outcome.
        if (useState == UseState.Use)
        {
            return;
        }


        // If the player is alive while the dialog object is active, revived by some other path,
        // ReviveItem is reported and the dialog closes.
        if (gameObject.activeSelf && !PlayerController.inst.IsDead)
        {
            if (action != null)
            {
                action(NetManager.ReturnType.ReviveItem);
            }
            Exit();
        }


        // The stop flag skips only the display and the deadline check; the deadline itself does
        // not move, so it can fire on the first frame after the flag clears.
        if (m_IsCountStop == true)
        {
            return;
        }

        // Truncated to whole seconds and clamped at 0. For example, a deadline of 100.0 at time
        // 95.4 shows 4.
        m_RemainTime = (int)(m_AutoReturnStartTime - Time.time);
        if (m_RemainTime < 0)
        {
            m_RemainTime = 0;
        }
        string text = string.Format(UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.REMAIN_TIME)), "<color=#ff4444>" + m_RemainTime + "</color>");
        m_MessageRemainTimeLabel.text = text;
        // On expiry, a still-dead player is sent home with Return; the dialog is destroyed either
        // way.
        if (m_AutoReturnStartTime < Time.time)
        {
            if (PlayerController.inst.IsDead)
            {
                action(NetManager.ReturnType.Return);
            }
            Destroy(this.gameObject);
        }
    }

    private void ItemBarUpdate()
    {
        var itemElement = GlobalResources.instance.itemData.find(m_SelectItem.itemNo);
        m_SelectItemNameLabel.text = itemElement.jpName;
        AtlasResources.inst.SetItemSpriteAtlas(m_SelectItemTexture, itemElement.iconPath);
        // The key icon shows whether the selected stack is locked.
        m_SelectKeyTexture.enabled = m_SelectItem.locked;
    }

    /// <summary>
    /// アイテムの使用タスク
    /// </summary>
    /// <returns>コルーチン</returns>
    IEnumerator RevivalItemUse()
    {
        // Set before the request, so Update and both buttons ignore input until the dialog closes.
        useState = UseState.Use;

        CommonUtilBase.CreateConnectDialog();

        // アイテムを使用して蘇生
        InventoryUseResponsePacket.Result Result = InventoryUseResponsePacket.Result.OK;
        yield return NetManager.inst.ExchangePacket<InventoryUseResponsePacket>((InventoryUseResponsePacket obj) =>
        {
            Result = obj.inResult;
        }, new InventoryUseRequestPacket(m_SelectItem.itemUniqueNo, true));

        CommonUtilBase.DeleteConnectDialog();

        // ReviveItem is reported before the local revive and Exit.
        if (Result == InventoryUseResponsePacket.Result.OK)
        {
            if (action != null)
            {
                action(NetManager.ReturnType.ReviveItem);
            }

            // 成功
            PlayerController.inst.Revival(true);
            Exit();
        }
        else
        {
            var title = StringTable.GetStringTable(StringTable.TableData.REVIVAL_ITEM_BUY_NOT_FOUND_TITLE);
            var message = StringTable.GetStringTable(StringTable.TableData.REVIVAL_ITEM_BUY_NOT_FOUND_MESSAGE);

            // Any non-OK result reports Retry once the player acknowledges, and then the dialog
            // closes.
            OkWindowExec.Create((bool res) =>
            {
                action(NetManager.ReturnType.Retry);
                Exit();
            }, title, message);
        }
    }

    protected virtual void OnClickSelectItem()
    {
        // The dialog and main UI stay hidden while the picker is open and are restored from its
        // callback.
        SetDialogVisible(false);
        UIManager.MainUIVisible = false;

        // Passed in Revival mode, this dialog's destruction, e.g. by the countdown, makes the
        // picker close itself. A null result keeps the current item.
        RevivalItemSelectBagWindow.Create((selectRes) =>
        {
            if (selectRes.HasValue)
            {
                m_SelectItem = selectRes.Value;
                ItemBarUpdate();
            }

            SetDialogVisible(true);
            UIManager.MainUIVisible = true;
        }, m_RevivalItems, m_SelectItem, this, RevivalItemSelectBagWindow.Mode.Revival);
    }

    protected override void OnClickItemBuyButton()
    {
        // Ignores taps once any flow has started.
        if (useState != UseState.Non)
        {
            return;
        }

        useState = UseState.Tap;

        // アイテムを使用する
        if (m_SelectItem.locked)
        {
            // A locked stack needs confirmation. Declining shows the dialog again and reopens
            // input.
            SetDialogVisible(false);
            YesNoExec yesno = YesNoExec.Create((bool res) =>
            {
                if (res)
                {
                    // Started through CommonUtilBase rather than through this component.
                    CommonUtilBase.StartCoroutine(RevivalItemUse());
                }
                else
                {
                    SetDialogVisible(true);
                    useState = UseState.Non;
                }
            }, StringTable.GetStringTable(StringTable.TableData.ITEMBAG_CONFIRM_USE_LOCK_ITEM_TITLE), StringTable.GetStringTable(StringTable.TableData.ITEMBAG_CONFIRM_USE_LOCK_ITEM));
        }
        else
        {
            // An unlocked stack is used straight away.
            StartCoroutine(RevivalItemUse());
        }
    }

    protected override void OnClickReturnButton()
    {
        if (useState != UseState.Non)
        {
            return;
        }

        // Blocks both buttons until the confirmation is answered or the dialog closes.
        useState = UseState.Tap;

        SetDialogVisible(false);

        // PvP　でなければ撤退メニューを開く
        if (!m_IsPvP)
        {
            // Non-PvP: a dead player must confirm, with a different message when the field has a
            // death penalty. A living player just closes the dialog.
            if (PlayerController.inst.IsDead)
            {
                YesNoExec yesno = YesNoExec.Create((bool result) =>
                {
                    if (result)
                    {
                        action(NetManager.ReturnType.Return);
                        Exit();
                    }
                    else
                    {
                        SetDialogVisible(true);
                        useState = UseState.Non;
                    }
                }, StringTable.GetStringTable(StringTable.TableData.RETURN_CONFIRM_TITLE), StringTable.GetStringTable(m_FieldEle.is_death_Penalty ? StringTable.TableData.RETURN_CONFIRM_MESSAGE_DP : StringTable.TableData.RETURN_CONFIRM_MESSAGE));

                CommonApiBase.AddDeleteUIObject(yesno.gameObject);
            }
            else
            {
                Exit();
            }
        }
        else
        {
            // PvP: there is no confirmation. A dead player is returned at once, and the dialog
            // closes either way.
            if (PlayerController.inst.IsDead)
            {
                // 街へ戻る
                action(NetManager.ReturnType.Return);
            }
            Exit();
        }
    }
}
