/*
 * Replaces an Image's sprite at Awake with the same-named sprite from a language-specific
 * SpriteAtlas, and leaves Japanese untouched. The atlas is loaded once for the language active at
 * first access and is shared by every instance through a static cache. The original sprite stays
 * whenever the component, sprite, name, atlas or matching atlas entry is absent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

namespace UGUI
{
    /// <summary>
    /// ローカライズ対応 Atlas Sprite
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class LocalizeAtlasSprite : MonoBehaviour
    {
        /// <summary>
        /// ロケール読み込み済みアトラス
        /// </summary>
        static private SpriteAtlas _l10nAtlas;
        /// <summary>
        /// ロケール読み込み済みアトラス
        /// </summary>
        static private SpriteAtlas l10nAtlas
        {
            // Lazy load. When the load yields null, the ?? retries it on the next access instead
            // of caching the miss.
            get { return _l10nAtlas ?? (_l10nAtlas = LoadL10nAtlas(StringTable.languageType)); }
        }
        /// <summary>
        /// 使用しているアトラスを切り替える
        /// </summary>
        static private SpriteAtlas LoadL10nAtlas(LanguageType type)
        {
            SpriteAtlas atlas = null;
            switch (type)
            {
                // Japanese has no atlas, and Awake returns before asking for it, so the Image
                // keeps its own sprite.
                case LanguageType.Japanese:
                    break;

                case LanguageType.Taiwanese:
                    atlas = Resources.Load<SpriteAtlas>("UGUI/SpriteAtlas/L10nAtlasTW");
                    break;

                case LanguageType.Chinese:
                    // Chinese shares the Taiwanese atlas.
                    atlas = Resources.Load<SpriteAtlas>("UGUI/SpriteAtlas/L10nAtlasTW");
                    break;
                // 言語ごとにアトラスを分ける場合はここに追加
                default:
                    // Every other language falls back to the English atlas.
                    atlas = Resources.Load<SpriteAtlas>("UGUI/SpriteAtlas/L10nAtlasEN");
                    break;
            }
            return atlas;
        }

        // キャッシュ
        Image _image;
        protected virtual Image image
        {
            // Caches the GetComponent lookup; RequireComponent makes an Image present on the same
            // object.
            get { return (_image = _image ?? GetComponent<Image>()); }
        }

        // 有効になった時点でスプライトを設定する
        protected virtual void Awake()
        {
            // Returning here, before l10nAtlas is touched, means no atlas load is ever triggered
            // for Japanese.
            if (StringTable.languageType == LanguageType.Japanese) { return; }

            // 1 用意したスプライトとコンポーネントを持っている事
            if (!image || !image.sprite || string.IsNullOrEmpty(image.sprite.name) || !l10nAtlas) { return; }

            // 2 読み込んだ言語用アトラスの中に用意したスプライトが存在する事
            var localeSprite = l10nAtlas.GetSprite(image.sprite.name);
            // A sprite name that is not in the atlas leaves the original sprite in place.
            if (!localeSprite) { return; }

            // 3 アトラスの中にあるものを上書き代入する
            image.sprite = localeSprite;
        }
    }
}
