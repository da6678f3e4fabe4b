/*
 * Shows the result of a recycle point conversion or trade in a modal panel. Create builds the
 * panel from a prefab, then fills in the new point total and a message from the caller. Awake
 * fills in the fixed captions and puts focus on the single button. The OK button and the back key
 * both destroy the panel, and that is how waiting coroutines know it has closed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RecyclePoint
{
    /// <summary>
    /// Recyclepoint交換結果メニュー.
    /// </summary>
	public  class RecyclePointConvertResultMenu : UiPanelControl
    {
        /// <summary>
        /// These references are assigned in the prefab and are used without null checks by Create,
        /// SetText and SetFocus.
        /// </summary>
        [SerializeField]
        private UILabel titleTextLabel;
        [SerializeField]
        private UILabel convertTextLabel;

        [SerializeField]
        private UILabel possessionPointTextLabel;
        [SerializeField]
        private UILabel possessionPointNumLabel;
        [SerializeField]
        private UILabel possessionPointUnitTextLabel;

        [SerializeField]
        private UILabel okButtonLabel;
        [SerializeField]
        private GameObject okButton;

        /// <summary>
        /// Set by SetFocus and kept for the panel's lifetime; nothing else in this class reads it.
        /// </summary>
        private UIFocusableComponent focus = null; // フォーカス状態管理用.

        /// <summary>
        /// RecyclePointConvertResultMenu生成処理.
        /// </summary>
        /// <param name="possessionPoint">所持ポイント</param>
        /// <param name="message">テキスト</param>
        /// <returns>生成したオブジェクト</returns>
        public static GameObject Create(int possessionPoint, string message)
        {
            // Instantiates the prefab under the UI root; the result must carry this component,
            // because the GetComponent result is used without a check.
            GameObject obj = CommonApiBase.CreateUi(
                                GameConstants.UI_ROOT_PATH,
                                "ui/RecyclePoint/RecyclePointConvertResultMenu"
                                );
            RecyclePointConvertResultMenu ctrl_obj = obj.GetComponent<RecyclePointConvertResultMenu>();
            ctrl_obj.SetPossessionPoint(possessionPoint);
            // The message goes into the label unchanged, so callers pass text that is already
            // formatted.
            ctrl_obj.convertTextLabel.text = message;

            return obj;
        }

        /// <summary>
        /// UI初期化処理.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Only the fixed captions are set here; Create writes the point total and message that
            // change per call.
            SetText();
            SetFocus();
        }

        /// <summary>
        /// テキスト設定処理..
        /// </summary>
        private void SetText()
        {
            titleTextLabel.text = StringTable.GetStringTable(StringTable.TableData.recyclePointConvertResultString1);
            possessionPointTextLabel.text = StringTable.GetStringTable(StringTable.TableData.recyclePointConvertResultString3);
            possessionPointUnitTextLabel.text = StringTable.GetStringTable(StringTable.TableData.recyclePointConvertResultString4);
            okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.commonButtonOK);
        }

        /// <summary>
        /// 交換後のポイント表示処理.
        /// </summary>
        /// <param name="possessionPoint">交換後の総RecyclePoint</param>
        private void SetPossessionPoint(int possessionPoint)
        {
            // Formats with digit grouping and no decimals, e.g. 1234567 becomes "1,234,567" under
            // a culture that groups with commas.
            possessionPointNumLabel.text = string.Format("{0:#,0}", possessionPoint);
        }

        /// <summary>
        /// 子要素のクリック時のイベント処理.
        /// </summary>
        /// <param name="component">Component.</param>
        public override void OnChildClick(GameObject component)
        {
            // Clicks are matched by object name, so the button object in the prefab must stay
            // named "OKButton".
            if (component.name == "OKButton")
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// 端末のバックキーを押下した時に直接呼ばれるメソッド.
        /// </summary>
        public override void OnBackKey()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// フォーカス設定処理 OK押下可.
        /// </summary>
        private void SetFocus()
        {
            // Cursor mode lets keys move the focus, and the list of focus targets holds only the
            // OK button.
            this.focus = UIFocusableComponent.CreateAndSetFocus(
                    GetFocusObjList().ToArray(), // フォーカスを当てる対象のオブジェクト.
                    UIFocusableComponent.OperationMode.Cursor, // キーで制御出来るようにしてあげます.
                    this.gameObject
                    );
        }

        /// <summary>
        /// フォーカスをあてるオブジェクトの一覧を取得.
        /// </summary>
        /// <returns>The object list.</returns>
        private List<GameObject> GetFocusObjList()
        {
            return new List<GameObject>()
            {
                this.okButton
            };
        }
    }
}
