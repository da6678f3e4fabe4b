/*
 * Wraps a serialized Image as a background panel, passing its colour and raycast blocking straight
 * through to the Image. Create instantiates the panel prefab on a CanvasManager layer through
 * UIUtil.CreateUI, then applies the colour and blocking flag.
 */
using UnityEngine;
using UnityEngine.UI;


namespace UGUI
{
    public class BackgroundPanel : MonoBehaviour
    {
        [SerializeField]
        private Image _image;

        //-------------------------------------------------------------
        // Properties

        private Image image { get { return _image; } }

        public Color color
        {
            get { return image.color; }
            set { image.color = value; }
        }

        public bool blockRaycast
        {
            // When raycastTarget is true, the image receives pointer events, so UI behind the
            // panel does not get them.
            get { return image.raycastTarget; }
            set { image.raycastTarget = value; }
        }

        //-------------------------------------------------------------
        // Public Methods

        /// <summary>
        /// BackgroundPanelを作成します
        /// </summary>
        /// <param name="layer">プレハブを追加するレイヤー</param>
        /// <param name="color">背景の色</param>
        /// <param name="blockRaycast">背景でレイキャストを受け取るかどうか</param>
        public static BackgroundPanel Create(CanvasManager.Layer layer, Color color, bool blockRaycast = true)
        {
            // The colour and flag are set after creation, so they override whatever the prefab's
            // Image held.
            var panel = UGUI.UIUtil.CreateUI<BackgroundPanel>("UGUI/Common/BackgroundPanel", layer);
            panel.color = color;
            panel.blockRaycast = blockRaycast;
            return panel;
        }
    }
}
