/*
 * Holds a description Text with its scrollbar, so that setting new text or a new Text component
 * also moves the scrollbar back to its start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class ItemDescPanel : MonoBehaviour
    {
        static readonly string TAG_PATH = "UGUI/Common/ItemDescPanelTag";

        [SerializeField]
        Text descText;

        [SerializeField]
        Scrollbar scrollBar;
        [SerializeField]
        ScrollRect scrollView;

        public Text Desc
        {
            get
            {
                return this.descText;
            }
            set
            {
                this.descText = value;
                this.ScrollReset();
            }
        }

        public string DescText
        {
            get
            {
                return this.descText.text;
            }
            set
            {
                this.descText.text = value;
                this.ScrollReset();
            }
        }

        /// <summary>
        /// Unlike the DescText setter, this leaves the scrollbar where it is.
        /// </summary>
        public void SetTextNonScroll(string text)
        {
            this.descText.text = text;
        }

        public void ScrollReset()
        {
            // The scrollbar is optional, so this reset does nothing when none is assigned.
            if (this.scrollBar != null)
            {
                // For a bottom-to-top scrollbar, 1 is the top.
                this.scrollBar.value = 1f;
            }
        }
    }

}
