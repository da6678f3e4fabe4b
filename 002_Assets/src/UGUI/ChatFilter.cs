/*
 * Turns the chat filter buttons' clicks into visibility changes and keeps each button's visible
 * flag in sync with filter state pushed in from outside. Awake subscribes OnClickFilter to every
 * button. A click only asks GameSystem.inst.chatDatas to switch that chat type. The buttons' flags
 * change only when OnFilterChanged or OnFliterSetted is called on this component.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UGUI
{
    /// <summary>
    /// チャットフィルターコンポーネント
    /// チャットの表示非表示を切り替えます
    /// </summary>
    public class ChatFilter : MonoBehaviour
    {
        #region Variable
        #region SerializeField Variable
        /// <summary>チャットボタンを格納しておく</summary>
        [SerializeField] ChatFilterButton[] _chatButtons;
        #endregion // SerializeField Variable

        #endregion

        #region MonoBehaviour
        private void Awake()
        {
            for (int i = 0; i < chatButtons.Length; i++)
            {
                // Each button passes itself to the listener, so one handler serves all buttons and
                // reads the chat type from the sender.
                chatButtons[i].onClick.AddListener(OnClickFilter);
            }
        }
        #endregion

        #region Public


        /// <summary>
        /// フィルターの中身がクリックされた
        /// </summary>
        private void OnClickFilter(ChatFilterButton cell)
        {
            // The button's visible flag is not touched here; it is updated only when a change
            // notice comes back through OnFilterChanged.
            GameSystem.inst.chatDatas.DispChange(cell.type, !cell.visible);
        }

        /// <summary>
        /// フィルター変更通知
        /// </summary>
        public void OnFilterChanged(ChatType type, bool visible)
        {
            for (int i = 0; i < chatButtons.Length; i++)
            {
                if (type == chatButtons[i].type)
                {
                    chatButtons[i].visible = visible;
                }
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>

        public void OnFliterSetted(int displayBitMask)
        {
            for (int i =0;i<chatButtons.Length;i++)
            {
                // Bit test per button, e.g. displayBitMask 0b0101 and maslBit 0b0100 give 0b0100,
                // which is above zero, so the button shows as visible.
                chatButtons[i].visible = (displayBitMask & chatButtons[i].info.maslBit) > 0;
            }
        }
        #endregion

        #region Properties
        private ChatFilterButton[] chatButtons
        {
            get { return _chatButtons; }
        }
        #endregion
    }

}
