/*
 * Opens the chat filter window from a UI button. A click cancels all shortcut buttons, hides the
 * main UI and creates ChatFilterWindow with a callback that shows the main UI again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    /// <summary>
    /// チャットフィルターをUnityUIで開く
    /// </summary>
    public class ChatFilterOptionButton : MonoBehaviour
    {
        [SerializeField]
        Button _button;

        Button button { get { return _button; } }

        public Button.ButtonClickedEvent onClick { get { return button.onClick; } }

        void Awake()
        {
            onClick.AddListener(TransmitOnClick);
        }

        void TransmitOnClick()
        {
            ShortCutManager.m_inst.AllButtonCancel();
            UIManager.MainUIVisible = false;
            ChatFilterWindow.Create(() => { UIManager.MainUIVisible = true; });
        }
    }
}
