/*
 * Fixed-phrase button showing a number, a message and an optional stamp. SetData stores the
 * message and looks up the stamp by id. Assigning stampElement hides the current image, cancels
 * the previous sprite request and starts a new one, and OnImageLoaded shows the sprite when it
 * arrives. buttonEnable grays the background and both texts when false.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    /// <summary>
    /// 定型文発言ボタン
    /// </summary>
    public class FixedChatCell : ButtonControlBase<FixedChatCell>
    {
        /// <summary>
        /// インデックス
        /// </summary>
        [SerializeField]
        Text _indexText;

        /// <summary>
        /// メッセージ
        /// </summary>
        [SerializeField]
        Text _messageText;

        /// <summary>
        /// スタンプイメージ
        /// </summary>
        [SerializeField]
        Image _stampImage;

        StampElement _stampElement;

        Text indexText { get { return _indexText; } }
        Text messageText { get { return _messageText; } }
        Image stampImage { get { return _stampImage; } }


        /// <summary>
        /// 発言するメッセージ
        /// </summary>
        public string message { get; private set; }

        /// <summary>
        /// 発言するスタンプ
        /// </summary>
        public StampElement stampElement
        {
            get { return _stampElement; }
            private set
            {
                // The image is hidden and cleared until the new sprite loads, so an old stamp
                // never shows next to a new message.
                stampImage.gameObject.SetActive(false);
                stampImage.sprite = null;

                // Cancels with the previous element's image name before the field is overwritten.
                if (_stampElement != null)
                    SpriteAtlasManager.instance.CancelRequestSprite(OnImageLoaded, SpriteAtlasManager.AtlasType.Stamp, _stampElement.imageName);
                _stampElement = value;
                if (_stampElement != null)
                    SpriteAtlasManager.instance.RequestSprite(OnImageLoaded, SpriteAtlasManager.AtlasType.Stamp, _stampElement.imageName);
            }
        }

        /// <summary>
        /// ボタンが選択できる状態ならtrue
        /// </summary>
        bool _buttonEnable = true;

        public bool buttonEnable
        {
            get { return _buttonEnable; }
            set
            {
                _buttonEnable = value;
                Color color = value ? Color.white : Color.gray;
                button.targetGraphic.color = color;
                indexText.color = color;
                messageText.color = color;
            }
        }

        /// <summary>
        /// 定型文のデータをセットする
        /// </summary>
        /// <param name="index">表示する番号</param>
        /// <param name="message">メッセージ</param>
        /// <param name="stampId">スタンプID</param>
        public void SetData(int index, string message, int stampId)
        {
            this.message = message;
            indexText.text = index.ToString();
            messageText.text = message;
            // Stamp ids of 0 or below mean no stamp.
            stampElement = stampId > 0 ? GlobalResources.instance.stampData.Find(stampId) : null;
        }

        void OnImageLoaded(Sprite stamp)
        {
            // Unity's bool check on this fails for a destroyed cell, so a load that finishes
            // afterwards does nothing. A missing sprite also leaves the image hidden.
            if (this && stamp)
            {
                stampImage.sprite = stamp;
                stampImage.gameObject.SetActive(true);
            }
        }
    }
}
