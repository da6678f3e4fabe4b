/*
 * A text-entry popup whose Speech button passes the input field's text to the inputText callback
 * and whose Back button passes an empty string; either button then destroys the panel. The
 * callback may be left null. The focus cursor cycles through the field and the two buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InputMessageExec : UiPanelControl
{
    [SerializeField]
    private UIInput m_Input;
    public Action<string> inputText;

    protected override void Awake()
    {
        base.Awake();
        UILabel m_InputButtonLabel = transform.Find("SpeechButton/Label").GetComponent<UILabel>();
        UILabel m_BackButtonLabel = transform.Find("BackButton/Label").GetComponent<UILabel>();
        m_InputButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TERMINOLOGY_NORMAL_64);
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TERMINOLOGY_NORMAL_35);

        // フォーカス設定.
        SetFocus();
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "BackButton":
                if (inputText != null)
                    inputText(string.Empty);
                DestroyImmediate(gameObject, true);
                break;
            case "SpeechButton":
                // The callback runs before DestroyImmediate, while the input field still exists.
                if (inputText != null)
                    inputText(m_Input.text);
                DestroyImmediate(gameObject, true);
                break;
        }
    }

    // フォーカス設定.
    private void SetFocus()
    {
        List<GameObject> focusList = new List<GameObject>();

		focusList.Add(m_Input.gameObject);
		focusList.Add(transform.Find("SpeechButton/Label").transform.parent.gameObject);
        focusList.Add(transform.Find("BackButton/Label").transform.parent.gameObject);

        // Focus order is the input field, then Speech, then Back.
        UIFocusableComponent.CreateAndSetFocus(focusList.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
	}
}
