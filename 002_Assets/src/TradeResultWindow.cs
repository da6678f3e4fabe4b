using System;
using UnityEngine;

/// <summary>
/// トレードの結果（完了・中断）を表示するウィンドウ
/// メッセージの下に、受け取ったアイテムと金額の一覧を並べる
/// </summary>
public static class TradeResultWindow
{
    public static OkWindowExec Create(Action<GameConstants.WindowResult> res, string title, string message, string mess_text, string item_text)
    {
        string text = message;
        if (!string.IsNullOrEmpty(mess_text))
        {
            text += "\n" + mess_text;
        }
        if (!string.IsNullOrEmpty(item_text))
        {
            text += "\n\n" + item_text;
        }

        return OkWindowExec.CreateLabelScrollMenu((bool ok) =>
        {
            res(GameConstants.WindowResult.OK);
        }, title, text);
    }
}
