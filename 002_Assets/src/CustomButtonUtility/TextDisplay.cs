/*
 * Passes text and color straight through to one UILabel, so reads return whatever the label
 * currently holds, including changes made on the label directly.
 */
using UnityEngine;

namespace CustomButtonUtility
{
    /// <summary>
    /// ボタンの上に文字を置くコンポーネント
    /// </summary>
    public class TextDisplay : ITextDisplayComponent
    {
        [SerializeField]
        UILabel m_label;

        public override string label_text
        {
            get
            {
                return m_label.text;
            }
            set
            {
                m_label.text = value;
            }
        }

        public override Color label_color
        {
            get
            {
                return m_label.color;
            }
            set
            {
                m_label.color = value;
            }
        }
    }
}
