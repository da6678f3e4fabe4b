/*
 * Chooses a sprite for the current language from an inspector-filled table and assigns it to the
 * sibling Image at Awake. If the language has no entry, the English entry is used; if neither
 * exists, the Image is left alone.
 */
using System;
using UnityEngine;

namespace UGUI
{
    /// <summary>
    /// ローカライズ対応Sprite
    /// </summary>
    [RequireComponent(typeof(UnityEngine.UI.Image))]
    public class LocalizeSprite : MonoBehaviour
    {        
        [SerializeField]
        private LocaleSprite[] _localeSprites;

        private LocaleSprite[] localeSprites
        {
            get { return this._localeSprites; }
        }

        [Serializable]
        public struct LocaleSprite
        {
            public LanguageType language;
            public Sprite sprite;
        }

        // 有効になった時点でスプライトを設定する
        private void Awake()
        {
            this.Set();
        }

        /// <summary>
        /// 適切なスプライトを得た際にそれをセットする
        /// </summary>
        public void Set()
        {
            // Array.Find returns default(LocaleSprite) when nothing matches, and its sprite is
            // null, which is why the fallback tests target.sprite. When a language has duplicate
            // entries, the first one wins.
            var target = Array.Find(this.localeSprites, pk => pk.language == StringTable.languageType);
            if (!target.sprite)
            {
                target = Array.Find(this.localeSprites, pk => pk.language == LanguageType.English);
            }

            // Public, so it can be called again after the language changes to reapply the choice.
            if (target.sprite)
            {
                // スプライト変更
                GetComponent<UnityEngine.UI.Image>().sprite = target.sprite;
            }
        }
    }
}
