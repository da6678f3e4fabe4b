/*
 * Fixes caret placement for a Unity input field. While the field is focused, Update runs
 * AdjustedText and then records the text, the rendered text, the length and the selection anchor.
 * AdjustedText acts only when a selection spans characters and the rendered text differs from the
 * last frame's. In that case it removes the selected span, shifted one character left. It then
 * parks the caret at the cut point.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;


/// <summary>
/// 現状の問題（UnityVersion 5.3.6p4）
/// ・全角を入力して削除してもImageが大きくなる
/// ・全角を入力してエディタを抜けると文字が二重になる
/// ・全角を入力してTouchを変更するとImageが大きくなる
/// </summary>
public class FixedInputField : UnityEngine.UI.InputField
{
    private string saveText;
    private int textLength;
    private int anchorPos;
    private string saveCompText;


    void Update()
    {
        if (!isFocused)
            return;

        AdjustedText();

        saveCompText = textComponent.text;
        saveText = text;
        textLength = text.Length;
        anchorPos = selectionAnchorPosition;
    }

    private void AdjustedText()
    {
        var min = Mathf.Min(selectionAnchorPosition, selectionFocusPosition);
        var max = Mathf.Max(selectionAnchorPosition, selectionFocusPosition);

        if (min <= 0 || max <= 0)
            return;

        // saveCompText holds the previous frame's rendered text, so a change shows it was edited
        // this frame. Example: "abcdef", anchor 2, focus 4 gives tmp "adef". Text is set to "a"
        // and MoveTextEnd puts the caret there, then "adef" is restored.
        if (min != max && saveCompText != textComponent.text)
        {
            var focusSub = max - min;
            var tmp = text.Remove(min - 1, focusSub);
            text = tmp.Substring(0, min - 1);
            MoveTextEnd(false);
            text = tmp;
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        ZenkakuCheck();
        base.OnPointerDown(eventData);
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        ZenkakuCheck();
        base.OnDeselect(eventData);
    }

    private void ZenkakuCheck()
    {
    }
}
