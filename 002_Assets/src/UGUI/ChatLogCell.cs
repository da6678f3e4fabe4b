/*
 * One clickable chat log row showing the sender name, a colon, the message and an optional stamp.
 * SetData colors the three texts with the chat type color and cancels any stamp sprite request
 * left from earlier data. If the element's stamp id resolves to a stamp, it shows the stamp area
 * and requests the sprite, which OnLoadStamp applies. Font size and name width are set separately
 * by the owning log.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UGUI
{
    public class ChatLogCell : ButtonControlBase<ChatLogCell>
    {
        /// <summary>
        /// ユーザー名のテキスト
        /// </summary>
        [SerializeField]
        Text _nameText;

        /// <summary>
        /// メッセージのテキスト
        /// </summary>
        [SerializeField]
        Text _messText;

        /// <summary>
        /// コロンテキスト
        /// </summary>
        [SerializeField]
        Text _colonText;

        /// <summary>
        /// スタンプの画像
        /// </summary>
        [SerializeField]
        Image _stampImage;

        /// <summary>
        /// ログ全体のルート。クリック事でログウィンドウを閉じるときに、開いていた時の高さを参照するため、サイズ変動に左右されない大きさが必要になる。
        /// </summary>
        [SerializeField]
        RectTransform _contentRoot;

        Text nameText { get { return _nameText; } }
        Text messText { get { return _messText; } }
        Text colonText { get { return _colonText; } }
        Image stampImage { get { return _stampImage; } }
        Transform stampRoot { get { return _stampImage.transform.parent; } }
        RectTransform contentRoot { get { return _contentRoot; } }


        /// <summary>
        /// ログデータ
        /// </summary>
        public ChatElement data { get; private set; }

        /// <summary>
        /// 文字サイズ
        /// </summary>
        public int charSize { get { return nameText.fontSize; } }

        /// <summary>
        /// スタンプロードキー
        /// </summary>
        string _loadingSpriteName;

        /// <summary>
        /// ログのデータをセットする
        /// </summary>
        /// <param name="data"></param>
        public void SetData(ChatElement data)
        {
            this.data = data;


            // テキスト類のセットアップ
            nameText.text = data.name;
            messText.text = data.message;
            nameText.color = data.chat_type.color;
            colonText.color = data.chat_type.color;
            messText.color = data.chat_type.color;

            // A pooled cell can be reused while its previous stamp is still loading. Cancelling
            // with the saved name keeps the old sprite from landing on the new row.
            if (!string.IsNullOrEmpty(_loadingSpriteName))
            {
                SpriteAtlasManager.instance.CancelRequestSprite(OnLoadStamp, SpriteAtlasManager.AtlasType.Stamp, _loadingSpriteName);
                _loadingSpriteName = string.Empty;
            }

            // スタンプの設置
            StampElement stampData = data.stamp_id > 0 ? GlobalResources.instance.stampData.Find(data.stamp_id) : null;
            bool stampEnable = stampData != null;

            stampRoot.gameObject.SetActive(stampEnable);
            // Without a stamp, the stamp area stays hidden and no request is made.
            if (stampEnable == false) return;

            // The name is recorded before the request so that a later SetData can cancel it.
            _loadingSpriteName = stampData.imageName;
            SpriteAtlasManager.instance.RequestSprite(OnLoadStamp, SpriteAtlasManager.AtlasType.Stamp, stampData.imageName);
        }

        public void OnLoadStamp(Sprite sprite)
        {
            // An empty key marks that no request is pending.
            _loadingSpriteName = string.Empty;
            stampImage.sprite = sprite;
        }


        /// <summary>
        /// 文字サイズを変更する
        /// </summary>
        /// <param name="charSize">文字のサイズ</param>
        public void SetSize(int charSize)
        {
            nameText.fontSize = charSize;
            colonText.fontSize = charSize;
            messText.fontSize = charSize;
        }

        /// <summary>
        /// テキスト幅を変更する
        /// </summary>
        /// <param name="width">変更するテキストの幅</param>
        public void SetNameWidth(float width)
        {
            // The content root changes by the opposite of the name's change. For example, a root
            // of 600 and a name of 100 set to 140 gives a root of 560 and a name of 140.
            float x = contentRoot.sizeDelta.x;
            x += nameText.rectTransform.sizeDelta.x - width;

            contentRoot.sizeDelta = new Vector2(x, contentRoot.sizeDelta.y);
            nameText.rectTransform.sizeDelta = new Vector2(width, nameText.rectTransform.sizeDelta.y);
        }

        /// <summary>
        ///　このセルを生成したとき、指定した文字数の時のネームテキストの幅を取得する
        /// </summary>
        /// <param name="length">文字数</param>
        public float GetPreferredNameWidth(int length)
        {
            // スペースで指定された文字数分の文字を作り、それ用のスペースを計算して、戻り値にする
            string str = new string(' ', length);
            // Zero extents are passed, so nothing is clipped. The preferred width of the spaces is
            // divided by pixelsPerUnit to give the text's local units.
            TextGenerationSettings settings = nameText.GetGenerationSettings(Vector2.zero);
            return nameText.cachedTextGeneratorForLayout.GetPreferredWidth(str, settings) / nameText.pixelsPerUnit;
        }
    }
}
