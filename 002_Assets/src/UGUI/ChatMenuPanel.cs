/*
 * Chat menu panel that connects its child buttons to outward events. The say button raises
 * onRemark. A remark type button raises onRemarkTypeSelect with its type and, if enabled, closes
 * the current menu category. An enabled fixed-phrase cell raises onFixedRemark with its message
 * and stamp id and closes the category. Incoming calls push state back down: they set the selected
 * type and its image, enable or disable every fixed cell, and fill the cells with edited phrases.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UGUI
{
    /// <summary>
    /// チャットパネル
    /// </summary>
    public class ChatMenuPanel : MonoBehaviour
    {
        [SerializeField]
        MainMenuCategory _categoryMenu;

        [SerializeField]
        MainMenuButton _sayButton;

        [SerializeField]
        FixedChatCell[] _fixedChatCells;

        [SerializeField]
        ChatRemarkTypeButton[] _remarkTypeButtons;

        [SerializeField]
        DrawerControl _fixedChatDrawerControl;

        [SerializeField]
        AtlasImage _remarkTypeImage;

        /// <summary>
        /// Held here and copied to every type button by the setter.
        /// </summary>
        System.Func<ChatType, bool> _remarkEnableCheckFunc;

        /// <summary>
        /// 定型文で発言したときの通知
        /// </summary>
        FixedChatRemarkEvent _onFixedRemark = new FixedChatRemarkEvent();

        /// <summary>
        /// 発言タイプが切り替わったときの通知
        /// </summary>
        RemarkSelectEvent _onRemarkTypeSelect = new RemarkSelectEvent();

        /// <summary>
        /// 発言開始の通知
        /// </summary>
        UnityEvent _onRemark = new UnityEvent();

        MainMenuCategory categoryMenu { get { return _categoryMenu; } }
        MainMenuButton sayButton { get { return _sayButton; } }
        FixedChatCell[] fixedChatCells { get { return _fixedChatCells; } }
        ChatRemarkTypeButton[] remarkTypeButtons { get { return _remarkTypeButtons; } }
        DrawerControl fixedChatDrawerControl { get { return _fixedChatDrawerControl; } }
        AtlasImage remarkTypeImage { get { return _remarkTypeImage; } }

        public FixedChatRemarkEvent onFixedRemark { get { return _onFixedRemark; } }
        public RemarkSelectEvent onRemarkTypeSelect { get { return _onRemarkTypeSelect; } }
        public UnityEvent onRemark { get { return _onRemark; } }

        /// <summary>
        /// 発言タイプが発言可能か確認する処理
        /// </summary>
        public System.Func<ChatType, bool> remarkEnableCheckFunc
        {
            get { return _remarkEnableCheckFunc; }
            set
            {
                // Each type button reads the function in its OnEnable, so a new function takes
                // effect the next time that button is enabled.
                _remarkEnableCheckFunc = value;
                for (int i = 0; i < remarkTypeButtons.Length; i++)
                {
                    remarkTypeButtons[i].remarkEnableCheckFunc = value;
                }
            }
        }

        void Awake()
        {
            sayButton.onClick.AddListener(OnClickSay);
            for (int i = 0; i < remarkTypeButtons.Length; i++)
            {
                remarkTypeButtons[i].onClick.AddListener(OnRemarkTypeSelected);
            }
            for (int i = 0; i < fixedChatCells.Length; i++)
            {
                fixedChatCells[i].onClick.AddListener(OnFixedChatSelected);
            }
        }

        void OnClickSay(MainMenuButton button)
        {
            onRemark.Invoke();
        }

        /// <summary>
        /// 発言タイプが変わったときの処理
        /// </summary>
        public void OnRemarkTypeChanged(ChatType type)
        {
            for (int i = 0; i < remarkTypeButtons.Length; i++)
            {
                ChatRemarkTypeButton remarkTypeButton = remarkTypeButtons[i];
                // Every button whose type matches becomes selected and the rest are deselected.
                // The panel image changes only for a match. If several buttons match, the last
                // one's image stays; if none match, the image is unchanged.
                remarkTypeButton.buttonSelected = remarkTypeButton.type == type;
                if (remarkTypeButton.buttonSelected)
                {
                    AtlasResources.inst.SetRenewalButtonUISpriteAtlas(remarkTypeImage, remarkTypeButton.imageName);
                }
            }
        }

        void OnRemarkTypeSelected(ChatRemarkTypeButton button)
        {
            // The event fires even for a disabled button. Only closing the category depends on
            // buttonEnable.
            onRemarkTypeSelect.Invoke(button.type);
            if (button.buttonEnable)
            {
                categoryMenu.CloseCurrentCategory(false);
            }
        }

        /// <summary>
        /// 定型文の発言可否が変わったときの処理
        /// </summary>
        public void OnFixedRemarkEnableChanged(bool remarkOkay)
        {
            for (int i = 0; i < fixedChatCells.Length; i++)
            {
                FixedChatCell cell = fixedChatCells[i];
                cell.buttonEnable = remarkOkay;
            }
        }

        void OnFixedChatSelected(FixedChatCell cell)
        {
            if (cell.buttonEnable)
            {
                // A cell without a stamp sends 0, which the stampId > 0 checks elsewhere treat as
                // no stamp.
                onFixedRemark.Invoke(cell.message, cell.stampElement != null ? cell.stampElement.id : 0);
                categoryMenu.CloseCurrentCategory(false);
            }
        }

        /// <summary>
        /// 定型文が編集されたときの処理
        /// </summary>
        public void OnFixedChatEdited(FixedMessagePair[] datas)
        {
            // Cells are filled and numbered from 1, one per entry. Cells beyond datas.Length keep
            // their previous contents.
            for (int i = 0; i < datas.Length; i++)
            {
                fixedChatCells[i].SetData(i + 1, datas[i].message, datas[i].stampId);
            }
        }

        public class FixedChatRemarkEvent : UnityEvent<string, int> { }
        public class RemarkSelectEvent : UnityEvent<ChatType> { }
    }
}
