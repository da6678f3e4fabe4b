/*
 * Button for choosing the chat remark type. It holds a ChatType and an image name that the panel
 * reads. buttonSelected shows or hides the selection image, and buttonEnable grays the target
 * graphic when false. Each time the button is enabled, a check function, if one is set, decides
 * whether its type can be used.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    /// <summary>
    /// チャット発言タイプ切り替えボタン
    /// </summary>
    public class ChatRemarkTypeButton : ButtonControlBase<ChatRemarkTypeButton>, ILoadImage
    {
        /// <summary>
        /// チャットの種類
        /// </summary>
        [SerializeField]
        ChatType _type;

        /// <summary>
        /// 選択中であることを表示する画像
        /// </summary>
        [SerializeField]
        Image _selectImage;

        // チャットタイプによって変化する画像のファイル名
        [SerializeField]
        string _texName;
        [SerializeField]
        AtlasImage _atlasImage;


        /// <summary>
        /// ボタンが選択中ならtrue
        /// </summary>
        bool _buttonSelected;

        /// <summary>
        /// チャットタイプの情報
        /// </summary>
        ChatTypeInfo _info;

        /// <summary>
        /// ボタンが選択できるならtrue
        /// </summary>
        bool _buttonEnable = true;


        public ChatType type { get { return _type; } }
        Image selectImage { get { return _selectImage; } }
        public string imageName { get { return _texName; } }
        public AtlasImage atlasImage { get { return _atlasImage; } }

        public bool buttonEnable
        {
            get { return _buttonEnable; }
            set
            {
                _buttonEnable = value;
                button.targetGraphic.color = value ? Color.white : Color.gray;
            }
        }

        public bool buttonSelected
        {
            get { return _buttonSelected; }
            set
            {
                _buttonSelected = value;
                // The selection image is optional. Unity's bool check skips it when it is
                // unassigned.
                if (selectImage) selectImage.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// Cached after the first lookup. A null result is retried on the next access.
        /// </summary>
        public ChatTypeInfo info { get { return _info ?? (_info = ChatTypeInfo.GetChatTypeInfo(type)); } }

        /// <summary>
        /// ボタンが発言可能か確認する処理
        /// </summary>
        public System.Func<ChatType, bool> remarkEnableCheckFunc { get; set; }

        void OnEnable()
        {
            // With no function set, the enable state stays as last assigned, which starts as true.
            if (remarkEnableCheckFunc != null)
                buttonEnable = remarkEnableCheckFunc(type);
        }
    }
}
