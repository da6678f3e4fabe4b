/*
 * Connecting dialog built on Unity UI. Its label text reads and writes a serialized Text
 * component, and Destroy clears the shared Inst reference and removes the object immediately.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI {
    public class ConnectDialog : ConnectingDialogBase {

        [SerializeField]
        private Text _messageText = null;
        private Text messageText { get { return _messageText; } }
                
        protected override string labelText {
            get { return messageText.text; }
            set { messageText.text = value; }
        }

        public override void Destroy() {
            Inst = null;
            DestroyImmediate(gameObject);
        }

        public override void SetModal() {
        }

    }
}
