/*
 * Trims the name field whenever it is submitted or OnInputChanged runs, cutting it back to
 * maxChars when its EastAsianWidth byte width is over that limit.
 */
using UnityEngine;

public class NameInput : MonoBehaviour {
    [SerializeField]
    private UIInput m_nameInput;

    void Awake()
    {
        m_nameInput.onSubmit = (m) =>
        {
            CheckTextLegth();
        };
    }

    void OnInputChanged()
    {
        CheckTextLegth();
    }

    void CheckTextLegth()
    {
        if (EastAsianWidth.GetStringByte(m_nameInput.text) > m_nameInput.maxChars)
        {
            // If the character count alone is too long, a plain cut is enough; otherwise
            // EastAsianWidth.Substring cuts by width.
            if (m_nameInput.text.Length > m_nameInput.maxChars)
            {
                m_nameInput.text = m_nameInput.text.Substring(0, m_nameInput.maxChars);
            }
            else
            {
                m_nameInput.text = EastAsianWidth.Substring(0, m_nameInput.maxChars, m_nameInput.text);
            }
        }
    }
}
