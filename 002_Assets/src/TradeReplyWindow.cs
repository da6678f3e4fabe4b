using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 届いたトレードの内容を見て、応じるかどうかを選ぶウィンドウ
/// 応じる:OK、戻る:CANCEL
/// </summary>
public class TradeReplyWindow : UiPanelControl
{
    [SerializeField]
    private UILabel TitleLabel;
    [SerializeField]
    private UILabel TextLabel;
    [SerializeField]
    private UILabel ReplyButtonLabel;
    [SerializeField]
    private UILabel BackButtonLabel;

    private TradePartnerContentWindow partnerContent;
    private Action<GameConstants.WindowResult> result;

    public static TradeReplyWindow Create(Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo info, string name, int playerNo)
    {
        var ui = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/TradeWindow/TradeReplyWindow").GetComponent<TradeReplyWindow>();

        ui.Init(res, info, name, playerNo);

        return ui;
    }

    private void Init(Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo info, string name, int playerNo)
    {
        result = res;

        partnerContent = TradePartnerContentWindow.Create(info, StringTable.GetStringTable(StringTable.TableData.TRADE_RECEIVE_CONTENT_MES_NOITEM), name, playerNo, this.gameObject);

        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_TRADE_RECEIVE);
        TextLabel.text = StringTable.GetStringTable(StringTable.TableData.STREET_STALL_OFFERS_TO_TRADE);
        ReplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TRADE_YES);
        BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TRADE_APPLY_BUTTON_BACK);

        SetFocus();
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "ReplyButton":
                Close(GameConstants.WindowResult.OK);
                break;
            case "BackButton":
                Close(GameConstants.WindowResult.CANCEL);
                break;
        }
    }

    public override void OnBackKey()
    {
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }
        Close(GameConstants.WindowResult.CANCEL);
    }

    private void Close(GameConstants.WindowResult res)
    {
        result(res);

        Destroy(partnerContent.gameObject);
        Destroy(this.gameObject);
    }

    private void SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> newList = new List<GameObject>();

        newList.Add(ReplyButtonLabel.transform.parent.gameObject);
        newList.Add(BackButtonLabel.transform.parent.gameObject);

        newList.AddRange(partnerContent.GetFocusObjList());

        return newList;
    }
}
