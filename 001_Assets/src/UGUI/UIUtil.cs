/*
 * Static helpers for the UGUI layer. One group instantiates prefabs, loaded from Resources or
 * passed in, under CanvasManager layers. Another drives coroutine fades through uTools.TweenAlpha:
 * Wakeup and Sleep wrap Display and Hide, which wrap Fade. A third converts and measures text with
 * the Text component's cached generator. The last keeps a shared counter and a cached flag set so
 * that nested disable and enable calls switch NGUI camera input off and back on only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.UI;

using uTools;

namespace UGUI
{
    public static class UIUtil
    {
        /// <summary>
        /// Matches a bracketed six-hex-digit colour tag; GetModifiedMessage uses it only to decide
        /// whether any colour conversion is needed.
        /// </summary>
        static Regex nguiColorTag = new Regex(@"\[[A-Fa-f0-9]{6}\]");
        static Regex nguiColorSymbol = new Regex(@"\[-\]");

        //Richtextから装飾タグを取り除くときのタグ
        static Regex richTextRegex = new Regex(@"<((/{0,1}(C|c)(O|o)(L|l)(O|o)(R|r)(|=#[A-Fa-f0-9]{6}|=#[A-Fa-f0-9]{8}|=[A-Za-z]+)|/{0,1}(S|s)(I|i)(Z|z)(E|e)(|=[0-9]+)|/{0,1}(B|b))|/{0,1}(I|i))>");


        public const float NGUIConvertScale = 1.35f;

        public static readonly Color DefaultTintColor = new Color(0f, 0f, 0f, 0.6f);
        /// <summary>
        /// Reference canvas size chosen by ScreenResolution's orientation: 1920x1080 in landscape,
        /// the same values swapped in portrait.
        /// </summary>
        public static Vector2 minCanvasSize
        {
            get { return ScreenResolution.isLandscape ? new Vector2(1920, 1080) : new Vector2(1080, 1920); }
        }

        public static readonly Color DefaultSelectColor = new Color(1, 1, 1, 1);
        public static readonly Color DefaultNonSelectColor = new Color(0.8f, 0.8f, 0.8f, 1);
        public static readonly Color DefaultAvailableColor = DefaultSelectColor;
        public static readonly Color DefaultUnavailableColor = new Color(0.5f, 0.5f, 0.5f, 1);
        public static readonly Color DefaultBlurColor = new Color(0.55f, 0.55f, 0.55f, 1);

        public const float DefaultFadeSec = 0.25f;

        #region UI生成関係.

        /// <summary>
        /// With no parent the instance is left at the scene root, because CreateUI skips SetParent
        /// for a null parent.
        /// </summary>
        public static GameObject CreateUI(string path)
        {
            return CreateUI(path, null);
        }

        public static GameObject CreateUI(string path, CanvasManager.Layer layer)
        {
            Transform parent = CanvasManager.instance.GetLayer(layer);
            return CreateUI(path, parent);
        }

        /// <summary>
        /// Resources.Load returns null for an unknown path, and the prefab overload then returns
        /// null instead of instantiating.
        /// </summary>
        public static GameObject CreateUI(string path, Transform parent)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            return CreateUI(prefab, parent);
        }

        public static GameObject CreateUI(GameObject prefab, Transform parent)
        {
            if (!prefab)
            {
                return null;
            }

            GameObject go = UnityEngine.Object.Instantiate(prefab);

            if (parent)
            {
                // Passing false keeps the prefab's local position, rotation and scale under the
                // new parent instead of preserving its world placement.
                go.transform.SetParent(parent, false);
            }

            return go;
        }

        public static T CreateUI<T>(string path, CanvasManager.Layer layer)
            where T : MonoBehaviour
        {
            return CreateUI(path, layer).GetComponent<T>();
        }

        public static T CreateUI<T>(string path, Transform parent)
            where T : MonoBehaviour
        {
            return CreateUI(path, parent).GetComponent<T>();
        }

        public static T CreateUI<T>(GameObject prefab, CanvasManager.Layer layer)
            where T : MonoBehaviour
        {
            Transform parent = CanvasManager.instance.GetLayer(layer);
            return CreateUI(prefab, parent).GetComponent<T>();
        }

        public static T CreatePanelUI<T>(string path, CanvasManager.Layer layer)
            where T : UIPanel
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            return CreatePanelUI<T>(prefab, layer);
        }

        /// <summary>
        /// Unlike CreateUI, this does not parent the instance itself; it hands the panel to
        /// CanvasManager.RegistPanel for the given layer, which leaves it hidden.
        /// </summary>
        public static T CreatePanelUI<T>(GameObject prefab, CanvasManager.Layer layer)
            where T : UIPanel
        {
            if (!prefab)
            {
                return null;
            }

            GameObject go = GameObject.Instantiate(prefab);
            T panel = go.GetComponent<T>();

            // 自動的にレイヤーに登録し、表示状態にはしない.
            CanvasManager.instance.RegistPanel(layer, panel);

            return panel;
        }
        #endregion


        public static IEnumerator Display(GameObject obj, float fadeSec = DefaultFadeSec)
        {
            yield return Display(null, obj, fadeSec);
        }

        public static IEnumerator Display(Action callBack, GameObject obj, float fadeSec = DefaultFadeSec)
        {
            // blocksRaycasts is turned off for the whole fade so the object ignores clicks while
            // it is only partly visible; it is turned back on only after the fade-in finishes.
            var group = obj.CanvasGroup();

            // 表示開始
            group.blocksRaycasts = false;

            // フェードイン
            yield return Fade(true, obj, fadeSec);

            // 表示完了
            group.blocksRaycasts = true;
            // The callback runs only after the fade has finished and raycasts are enabled again.
            if (callBack != null)
            {
                callBack();
            }
        }

        public static IEnumerator Hide(GameObject obj, float fadeSec = DefaultFadeSec)
        {
            yield return Hide(null, obj, fadeSec);
        }

        public static IEnumerator Hide(Action callBack, GameObject obj, float fadeSec = DefaultFadeSec)
        {
            // Raycasts are blocked before the fade-out and Hide never re-enables them, so a hidden
            // object keeps ignoring input until Display runs again.
            var group = obj.CanvasGroup();

            // 非表示開始
            group.blocksRaycasts = false;

            // フェードアウト
            yield return Fade(false, obj, fadeSec);

            // 非表示完了
            if (callBack != null)
            {
                callBack();
            }
        }

        public static IEnumerator Wakeup(GameObject obj, float fadeSec = DefaultFadeSec)
        {
            yield return Wakeup(null, obj, fadeSec);
        }

        public static IEnumerator Wakeup(Action callBack, GameObject obj, float fadeSec = DefaultFadeSec)
        {
            // The object is activated before the fade-in starts, so the alpha tween on it can run.
            obj.SetActive(true);
            yield return Display(callBack, obj, fadeSec);
        }

        public static IEnumerator Sleep(GameObject obj, float fadeSec = DefaultFadeSec)
        {
            yield return Sleep(null, obj, fadeSec);
        }

        public static IEnumerator Sleep(Action callBack, GameObject obj, float fadeSec = DefaultFadeSec)
        {
            yield return Hide(callBack, obj, fadeSec);
            // Deactivation waits until Hide, and so its callback, has completed, so the fade-out
            // is visible before the object disappears.
            obj.SetActive(false);
        }

        public static IEnumerator Fade(bool fadeIn, GameObject obj, float fadeSec)
        {
            // Both directions tween alpha with no delay over fadeSec seconds: fade-in goes from 0
            // to 1 and fade-out from 1 to 0, each starting at its own start value whatever the
            // current alpha is.
            uTools.TweenAlpha tween;
            if (fadeIn)
            {
                // フェードイン.
                tween = uTools.TweenAlpha.Begin(obj, 0.0f, 1.0f, fadeSec, 0.0f);
            }
            else
            {
                // フェードアウト.
                tween = uTools.TweenAlpha.Begin(obj, 1.0f, 0.0f, fadeSec, 0.0f);
            }

            // The coroutine ends once the tween component has been destroyed or has disabled
            // itself.
            yield return new WaitWhile(() => tween && tween.enabled);
        }

        /// <summary>
        /// テキストからリッチテキストの装飾タグを取り除く.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="replaceText"></param>
        /// <returns></returns>
        public static string StripSymbols(string text, string replaceText = "*")
        {
            // The loop repeats the regex replacement until a pass changes nothing. With an empty
            // replaceText, "<<b>b>" becomes "<b>" on the first pass and "" on the second; the
            // default "*" puts one asterisk in place of each matched color, size, b or i tag.
            var previous = string.Empty;
            do
            {
                previous = text;
                text = richTextRegex.Replace(text, replaceText);
            } while (previous != text); // 連続置換対応.

            return text;
        }

        /// <summary>
        /// メッセージを変換する.
        /// </summary>
        /// <param name="origin"></param>
        /// <returns></returns>
        public static string GetModifiedMessage(string origin)
        {

            //==========================
            // 改行コードの挿入.
            //==========================
            string ret = origin.Replace(@"\n", "\n");

            //==========================
            // カラータグの処理.
            //==========================
            if (nguiColorTag.IsMatch(ret))
            {
                // The NGUI closing tag "[-]" is first rewritten to "[FFFFFF]", and then every
                // "[FFFFFF]" becomes "</color>". Any "[FFFFFF]" already in the text is therefore
                // closed the same way.
                var colorEndAfter = "[FFFFFF]";
                var colorEnd = "</color>";

                //カラーエンドタグを生成
                ret = ret.Replace("[-]", colorEndAfter);
                var unshortedTempStr = ret;
                ret = unshortedTempStr.Replace(colorEndAfter, colorEnd);

                // hitCount is how many "[FFFFFF]" sequences were turned into closing tags: the
                // drop in length divided by the 8-character tag length.
                var hitCount = (unshortedTempStr.Length - unshortedTempStr.Replace(colorEndAfter, string.Empty).Length) / colorEndAfter.ToString().Length;  //置換した文字列の数
                // shortageCount is the number of '[' still left, which are the remaining opening
                // colour tags, minus the closings made above. "[FF0000]red" gives 1 - 0 = 1, so
                // one "</color>" is appended; "[FF0000]red[-]" gives 1 - 1 = 0.
                var shortageCount = ret.Length - ret.Replace("[", string.Empty).Length - hitCount;

                if (shortageCount > 0)
                {
                    for (int index = 0; index < shortageCount; index++)
                        ret += colorEnd;
                }

                //カラータグ置換
                ret = ret.Replace(@"[", "<color=#");
                // After this, "[FF0000]red</color>" reads "<color=#FF0000>red</color>". Every '['
                // and ']' left in the text is rewritten, not only those that belong to colour
                // tags.
                ret = ret.Replace(@"]", ">");
            }

            return ret;
        }

        public static string GetTextWithEllipsis(Text text, string value)
        {
            string result = null;

            var generator = text.cachedTextGenerator;

            //Canvasのスケールファクターも加味しているので表示文字数は厳密なもの
            var settings = text.GetGenerationSettings(text.rectTransform.rect.size);

            // The generator is populated with the Text's current rect size and settings, so
            // characterCountVisible is the number of characters of value that fit in that rect.
            generator.PopulateWithErrors(value, settings, text.gameObject);

            int visibleCount = generator.characterCountVisible;

            result = value;
            if (value.Length > visibleCount)
            {
                // Three characters are dropped to make room for the dots. For example, 10 visible
                // characters keep the first 7 and add "...".
                result = value.Substring(0, visibleCount - 3);
                result += "...";
            }

            return result;
        }

        /// <summary>
        /// Splits value into pages that each fit the Text's rect. A colour tag left open at the end
        /// of one page is closed there and reopened at the start of the next page.
        /// </summary>
        public static string[] GetSpritTexts(Text text, string value)
        {
            List<string> result = new List<string>();
            string rest = value;
            string currentColorCode = string.Empty;
            while (true)
            {
                bool isNullOrEmpty = false;
                // Leading newlines are removed so that no page starts with a blank line. Leftover
                // text that is empty or only newlines ends the split.
                while (true)
                {
                    if (!string.IsNullOrEmpty(rest))
                    {
                        if (rest[0] == '\n')
                        {
                            rest = rest.Remove(0, 1);
                            continue;
                        }
                        break;
                    }
                    else
                    {
                        isNullOrEmpty = true;
                        break;
                    }
                }

                if (isNullOrEmpty)
                {
                    break;
                }

                // Measured on rest without the carried colour prefix, so the prefix added below is
                // not counted against the page's capacity.
                int visibleCount = GetTextCountVisible(text, rest);
                if (visibleCount <= 0)
                {
                    // A zero count means not even one character fits, and the split stops here so
                    // it cannot loop forever.
                    break;
                }
                string dividedText = rest.Substring(0, visibleCount);
                if (!string.IsNullOrEmpty(currentColorCode))
                {
                    // 色の指定ありならつける
                    dividedText = dividedText.Insert(0, currentColorCode);
                }

                // 分割文字列に色コードが記載されているかの確認
                string colorCode = string.Empty;
                // Walks through the opening colour tags of the page in order. searchIndex moves to
                // each tag's closing '>' so that the next search starts after it.
                int searchIndex = 0;
                while (true)
                {
                    GetColorSpecifiedCode(
                        (code, index) =>
                        {
                            colorCode = code;
                            searchIndex = index;
                        },
                        dividedText,
                        searchIndex
                    );
                    // No opening tag is left. If a colour was carried over from the previous page,
                    // it is closed here when the page has no "</color>"; otherwise the colour
                    // ended on this page and the carried code is cleared.
                    if (string.IsNullOrEmpty(colorCode))
                    {
                        if (!string.IsNullOrEmpty(currentColorCode))
                        {
                            if (!IsColorEndCode(dividedText, 0))
                            {
                                dividedText += "</color>";
                            }
                            else
                            {
                                currentColorCode = string.Empty;
                            }
                        }
                        break;
                    }
                    else
                    {
                        // An opening tag with no "</color>" after it is left open at the page end.
                        // The tag is remembered for the next page and closed here. When a closing
                        // tag does follow, the loop moves on to the next opening tag.
                        if (!IsColorEndCode(dividedText, searchIndex))
                        {
                            currentColorCode = colorCode;
                            dividedText += "</color>";
                            break;
                        }
                    }
                }

                result.Add(dividedText);

                // rest advances by exactly the measured character count, which does not include
                // the colour prefix added to this page.
                if (rest.Length > visibleCount)
                {
                    rest = rest.Substring(visibleCount, rest.Length - visibleCount);
                    continue;
                }

                break;
            }

            return result.ToArray();
        }

        /// <summary>
        /// Reports through the callback either the whole opening tag text, such as
        /// "&lt;color=#FF0000&gt;", together with the index of its '&gt;', or an empty string with
        /// -1 when no complete tag starts at or after searchIndex.
        /// </summary>
        private static void GetColorSpecifiedCode(Action<string, int> callBack, string value, int searchIndex)
        {
            if (searchIndex < 0 || searchIndex >= value.Length)
            {
                callBack(string.Empty, -1);
                return;
            }

            int search_start = value.IndexOf("<color=", searchIndex);
            if (search_start < 0)
            {
                callBack(string.Empty, -1);
                return;
            }

            int search_end = value.IndexOf(">", search_start);
            if (search_end <= search_start)
            {
                callBack(string.Empty, -1);
                return;
            }

            // The length includes both the '<' at search_start and the '>' at search_end.
            int hitLength = search_end - search_start + 1;
            callBack(value.Substring(search_start, hitLength), search_end);
        }

        /// <summary>
        /// True when "&lt;/color&gt;" occurs anywhere at or after searchIndex. An out-of-range
        /// index counts as not found.
        /// </summary>
        private static bool IsColorEndCode(string value, int searchIndex)
        {
            if (searchIndex < 0 || searchIndex >= value.Length)
            {
                return false;
            }

            int search_start = value.IndexOf("</color>", searchIndex);
            if (search_start < 0)
            {
                return false;
            }

            return true;
        }

        private static int GetTextCountVisible(Text text, string value)
        {
            var generator = text.cachedTextGenerator;

            // Canvas のスケールファクターも加味しているので表示領域で計算する.
            var settings = text.GetGenerationSettings(text.rectTransform.rect.size);

            generator.PopulateWithErrors(value, settings, text.gameObject);

            var ret = generator.characterCountVisible;

            return ret;
        }

        public static void SetTextWithMultiLineBestFit(Text text, string value)
        {
            // Starts from a single fixed size: best fit is off and both the minimum and maximum
            // size equal the current fontSize. The size shrinks only if the text does not fit.
            text.resizeTextForBestFit = false;
            text.resizeTextMaxSize = text.fontSize;
            text.resizeTextMinSize = text.resizeTextMaxSize;

            text.horizontalOverflow = HorizontalWrapMode.Wrap;
            text.verticalOverflow = VerticalWrapMode.Truncate;

            var cachedTextGenerator = text.cachedTextGenerator;

            //テキストの表示Sizeを文字列や各パラメータから決定。
            var settings = text.GetGenerationSettings(text.rectTransform.rect.size);

            // Words wrap horizontally and are cut off vertically, so characterCountVisible drops
            // below value.Length whenever the text overflows the rect.
            cachedTextGenerator.PopulateWithErrors(value, settings, text.gameObject);

            // 表示 Size に収めるために縮小させるなら縮小させる
            while (value.Length > cachedTextGenerator.characterCountVisible && settings.resizeTextMinSize > 0)
            {
                settings.resizeTextForBestFit = true;
                // Each pass enables best fit and lowers the minimum size by 2 until everything is
                // visible or the minimum reaches 0. With fontSize 31 the minimum goes 29, 27, down
                // to 1, and then Max clamps it to 0, which ends the loop.
                settings.resizeTextMinSize = Mathf.Max(settings.resizeTextMinSize - 2, 0);
                cachedTextGenerator.PopulateWithErrors(value, settings, text.gameObject);
            }

            // Only the settings the search found are copied back to the Text. The maximum size
            // stays at the original fontSize.
            text.resizeTextForBestFit = settings.resizeTextForBestFit;
            text.resizeTextMinSize = settings.resizeTextMinSize;

            text.text = value;
        }

        /// <summary>
        /// Text の ContentSizeFitter を設定して、親のサイズにフィットさせる。
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fitVertical"></param>
        /// <param name="fitHorizontal"></param>
        public static void FitTextParentRect(Text text, bool fitVertical, bool fitHorizontal)
        {
            // Nothing is added when the text's preferred size already reaches or exceeds the
            // parent's size on any axis asked for.
            Vector2 local_size = text.transform.parent.RectTransform().Size();
            if ((fitHorizontal && (local_size.x <= text.preferredWidth)) ||
                ((fitVertical) && (local_size.y <= text.preferredHeight)))
            {
                return;
            }

            var content_size_fitter = text.GetOrAddComponent<ContentSizeFitter>();
            content_size_fitter.horizontalFit = fitHorizontal ? ContentSizeFitter.FitMode.PreferredSize : ContentSizeFitter.FitMode.Unconstrained;
            content_size_fitter.verticalFit = fitVertical ? ContentSizeFitter.FitMode.PreferredSize : ContentSizeFitter.FitMode.Unconstrained;
        }

        /// <summary>
        /// テクスチャをリサイズする.
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public static void ResizeTexture(Texture2D texture, int width, int height)
        {
            // 規定サイズのRenderTextureを作成.
            RenderTexture _source = RenderTexture.GetTemporary(width, height, 24);
            // Blit scales the source texture into a temporary render texture of the target size.
            Graphics.Blit(texture, _source);

            RenderTexture _backup = RenderTexture.active;
            // ReadPixels reads from RenderTexture.active, so the temporary target must be active
            // first. The previous active target is restored afterwards.
            RenderTexture.active = _source;

            // テクスチャのリサイズ.
            texture.Resize(width, height);
            // The texture is resized before the read so that the target-sized area fits into it;
            // Apply then uploads the copied pixels.
            texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            texture.Apply();

            RenderTexture.active = _backup;
            RenderTexture.ReleaseTemporary(_source);
        }

        /// <summary>
        /// テクスチャから Sprite を生成する.
        /// </summary>
        /// <param name="texture"></param>
        /// <returns></returns>
        public static Sprite GenerateSprite(Texture2D texture)
        {
            if (texture)
            {
                // 中心点が画像の真ん中.
                Sprite ret = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                texture = null;
                return ret;
            }
            return null;
        }

        #region NGUI Input

        /// <summary>
        /// The per-input flags of the NGUI event handler that are restored when input is enabled
        /// again.
        /// </summary>
        class NGUIInputCache
        {
            public bool useMouse;
            public bool useTouch;
            public bool useKeyboard;
            public bool useController;
            public bool ignoreFocusMode;
        }

        /// <summary>
        /// Shared by every call to the enableNGUIInput setter. It stays null until the setter first
        /// sees a UICamera event handler.
        /// </summary>
        static NGUIInputCache inputCache = null;

        /// <summary>
        /// NGUIの入力を許可するかどうか.
        /// 初回設定時に各入力の使用フラグをキャッシュし、許可時はその状態に戻す.
        /// </summary>
        /// <value></value>
        public static bool enableNGUIInput
        {
            private set
            {
                UICamera eventHandler = UICamera.eventHandler;
                NGUIInputCache cache = inputCache;
                // When no event handler exists yet, a temporary all-true cache is used but not
                // stored, so a later call still reads the real flags once a handler is present.
                if (cache == null)
                {
                    cache = new NGUIInputCache();
                    if (eventHandler)
                    {
                        cache.useMouse = eventHandler.useMouse;
                        cache.useTouch = eventHandler.useTouch;
                        cache.useKeyboard = eventHandler.useKeyboard;
                        cache.useController = eventHandler.useController;
                        inputCache = cache;
                    }
                    else
                    {
                        cache.useMouse = cache.useTouch = cache.useKeyboard = cache.useController = true;
                    }
                    cache.ignoreFocusMode = UIFocusManager.IgnoreFocusMode;
                }

                // Every UICamera in the list gets the same flags: the cached flag when enabling,
                // and off for every input when disabling.
                var list = UICamera.list;
                for (int ii = 0; ii < list.Count; ii++)
                {
                    var camera = list[ii];

                    // 事前にキャッシュしていた状態に戻す
                    camera.useMouse = value && cache.useMouse;
                    camera.useTouch = value && cache.useTouch;
                    camera.useKeyboard = value && cache.useKeyboard;
                    camera.useController = value && cache.useController;
                }
                // Disabling input also clears UIFocusManager focus.
                if (!value)
                {
                    // Input 不許可ならフォーカス解除も行う
                    UIFocusManager.isFocus = false;
                }
            }
            get
            {
                // Reports enabled when the event handler exists and has at least one input type
                // switched on.
                var eventHandler = UICamera.eventHandler;
                return eventHandler && (eventHandler.useTouch || eventHandler.useMouse || eventHandler.useKeyboard || eventHandler.useController);
            }
        }

        /// <summary>
        /// Nesting depth of DisableNGUIInput calls that have not yet been matched by
        /// EnableNGUIInput.
        /// </summary>
        static int inputBlockCount = 0;

        /// <summary>
        /// The counter never goes below zero. Input comes back only when the count reaches zero:
        /// Disable, Disable, Enable leaves it at 1 and input stays off, and one more Enable turns
        /// it on. Extra Enable calls at zero apply enabled again.
        /// </summary>
        public static void EnableNGUIInput()
        {
            if (inputBlockCount > 0)
            {
                inputBlockCount -= 1;
            }

            if (inputBlockCount == 0)
            {
                enableNGUIInput = true;
            }
        }

        public static void DisableNGUIInput()
        {
            // Only the first nested call switches input off; deeper calls just count.
            inputBlockCount += 1;

            if (inputBlockCount == 1)
            {
                enableNGUIInput = false;
            }
        }

        public static void ResetNGUIInput()
        {
            // Drops all outstanding disable calls at once and switches input on, whatever the
            // current count is.
            inputBlockCount = 0;

            enableNGUIInput = true;
        }
        #endregion

    }

}
