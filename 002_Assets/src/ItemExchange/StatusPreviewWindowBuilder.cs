/*
 * Builds a status preview window for one item number with the OK and close labels given to the
 * constructor. Each of the two button commands reports the user's choice to the stored callback,
 * true for OK and false for close, and then deletes the window. CreateWindow must be called before
 * the other steps.
 */
using UnityEngine;

namespace ItemExchange {
    public class StatusPreviewWindowBuilder : IStatusPreviewWindowBuilder {
        private StatusPreviewWindow m_window;
        private System.Action<bool> m_command;
        private int m_item_no;
        private string m_ok_button_text;
        private string m_close_button_text;

        public StatusPreviewWindowBuilder(System.Action<bool> command, int item_no, string ok_button_text, string close_button_text) {
            m_command = command;
            m_item_no = item_no;
            m_ok_button_text = ok_button_text;
            m_close_button_text = close_button_text;
        }

        public void CreateWindow() {
            m_window = StatusPreviewWindow.Create();
        }

        public void SetOKButtonText() {
            m_window.SetOKButtonText(m_ok_button_text);
        }

        public void SetCloseButtonText() {
            m_window.SetCloseButtonText(m_close_button_text);
        }

        public void SetItem() {
            m_window.Initialize(m_item_no);
        }

        public void SetOKButtonCommand() {
            m_window.SetOKButtonCommand(() => {
                // The callback runs before the null check and Delete, so it fires whether or not
                // the window still exists.
                m_command(true);
                if (m_window != null) m_window.Delete();
            });
        }

        public void SetCloseButtonCommand() {
            m_window.SetCloseButtonCommand(() => {
                // Reports false so the caller can tell closing apart from confirming, then removes
                // the window the same way OK does.
                m_command(false);
                if (m_window != null) m_window.Delete();
            });
        }

        public StatusPreviewWindow GetWindow() {
            return m_window;
        }
    }
}
