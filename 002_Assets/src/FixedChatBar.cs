/*
 * One row of the fixed chat list. SetInfo shows the index in the count label and the string in the
 * main label, and keeps the string in FixedString so callers can read it back without going
 * through the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class FixedChatBar : UGUI.ButtonControlBase<FixedChatBar>
{
    [SerializeField]
    private Text m_CountLabel;

    [SerializeField]
    private Text m_Label;

    private string m_FixedString;

    public string CountLabel
    {
        get { return m_CountLabel.text; }
        private set { m_CountLabel.text = value; }
    }

    public string Label
    {
        get { return m_Label.text; }
        private set { m_Label.text = value; }
    }

    public string FixedString
    {
        get { return m_FixedString; }
        private set { m_FixedString = value; }
    }

    public void SetWhiteColor()
    {
        m_Label.color = Color.white;
    }

    public void SetGreyColor()
    {
        m_Label.color = Color.gray;
    }

    public void SetInfo(int index, string fixedString)
    {
        // The index is shown exactly as passed, with no offset added.
        CountLabel = index.ToString();
        Label = fixedString;
        FixedString = fixedString;
    }
}
