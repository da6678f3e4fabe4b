/*
 * Wires a button that fires the emotion shortcut icon action and swaps its background sprite to
 * match the shortcut manager's current mode, refreshing on enable and after each click.
 */
using UnityEngine;
using UnityEngine.UI;


namespace UGUI {
    /// <summary>
    /// エモーションコントロールパッドの　EMO切り替えボタン
    /// </summary>
    public class EmoChangeButton : MonoBehaviour {
        [SerializeField]
        private AtlasImage backgroundImage;

        [SerializeField]
        private Button button;

        private void Awake() {
            button.onClick.AddListener(OnClick);
        }

        private void OnClick() {
            // The action runs before Refresh, so the sprite shows the mode that results from the
            // click.
            MenuIconExec.IconClickAction(MenuIconDatas.IconKind.EmotionShortCutOn, true);
            Refresh();
        }

        private void OnEnable() {
            Refresh();
        }

        private void Refresh() {
            // Any mode other than Emotion falls to the second sprite.
            if (ShortCutManager.m_inst.Mode == ShortcutMode.Emotion) {
                AtlasResources.inst.SetMainSpriteAtlas(backgroundImage, "emo_mode");
            } else {
                AtlasResources.inst.SetMainSpriteAtlas(backgroundImage, "emo_mode_2");
            }
        }
    }
}
