using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI {
    /// <summary>
    /// ダイアログなどの後ろに敷く背景。後ろの画面を撮り、ぼかし色を掛けて表示する
    /// </summary>
    public class BlurView : MonoBehaviour {
        private RawImage image;
        private Texture2D captureTexture;

        /// <summary>
        /// 親いっぱいに広がる背景を作って画面を撮る
        /// </summary>
        public static BlurView Create(Transform parent) {
            var obj = new GameObject("BlurView", typeof(RectTransform));
            var rectTrans = obj.GetComponent<RectTransform>();
            rectTrans.SetParent(parent, false);
            rectTrans.anchorMin = Vector2.zero;
            rectTrans.anchorMax = Vector2.one;
            rectTrans.sizeDelta = Vector2.zero;
            var view = obj.AddComponent<BlurView>();
            view.Capture();
            return view;
        }

        private void Awake() {
            image = gameObject.AddComponent<RawImage>();
            image.color = UIUtil.DefaultBlurColor;
        }

        private void OnDestroy() {
            if (captureTexture) {
                Destroy(captureTexture);
            }
        }

        /// <summary>
        /// 今の画面を撮り直す（描画が終わったフレームの最後に撮る）
        /// </summary>
        public void Capture() {
            StartCoroutine(CaptureTask());
        }

        private IEnumerator CaptureTask() {
            yield return new WaitForEndOfFrame();
            var texture = new Texture2D(Screen.width, Screen.height);
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            texture.Apply();
            if (captureTexture) {
                Destroy(captureTexture);
            }
            captureTexture = texture;
            image.texture = texture;
        }
    }
}
