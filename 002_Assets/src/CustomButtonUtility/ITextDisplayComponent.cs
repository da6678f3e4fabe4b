/*
 * Abstract MonoBehaviour base through which CustomButton reads and writes a label's text and color
 * without depending on the label type.
 */
using UnityEngine;

namespace CustomButtonUtility{
    public abstract class ITextDisplayComponent : MonoBehaviour
    {
        /// <summary>
        /// ボタンの上に置くラベルのテキスト
        /// </summary>
        public abstract string label_text
        {
            get;set;
        }

        /// <summary>
        /// ボタンの上に置くラベルの色
        /// </summary>
        public abstract Color label_color
        {
            get;
            set;
        }
    }
}
