/*
 * Builds a scrollable list of category bars from a list of AvatarSetPreviewCategoryElement values
 * and reports which one the user picks. SetInfo destroys the bars from the previous call and
 * clones the hidden prefab under the scroll content once per element. When the list is null or
 * empty it makes a single clone with a null element instead. It wires each clone's click to
 * OnClickBar, which raises onSelectCategory with that bar's element. The close button and the back
 * key both raise onClickClose, so listeners on that one event handle either way of closing.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using UGUI;


namespace AvatarSetPreview
{
    /// <summary>
    /// アバターセットプレビューウィンドウ
    /// </summary>
    public class AvatarSetPreviewWindow : UGUI.UIPanel
    {
        /// <summary>カテゴリー選択イベント</summary>
        public class CategorySelectEvent : UnityEvent<AvatarSetPreviewCategoryElement> { }

        //--------------[ Editor Inspector ]--------------

        /// <summary>タイトルラベル</summary>
        [SerializeField] private Text _titleLabel = null;
        /// <summary>閉じるボタン</summary>
        [SerializeField] private Button _closeButton = null;
        /// <summary>ヘルプブックボタン</summary>
        [SerializeField] private Button _helpBookButton = null;
        /// <summary>スクロールリスト</summary>
        [SerializeField] private ScrollRect _scrollRect = null;
        /// <summary>カテゴリーバープレハブ</summary>
        [SerializeField] private AvatarSetPreviewCategoryBar _barPrefab = null;

        //--------------[ Editor Inspector ]--------------

        // カテゴリー選択イベント
        private CategorySelectEvent _onSelectCategory = new CategorySelectEvent();
        // カテゴリーのバーリスト
        private List<AvatarSetPreviewCategoryBar> barList = new List<AvatarSetPreviewCategoryBar>();

        /// <summary>ウィンドウを作って登録する</summary>
        public static AvatarSetPreviewWindow Create()
        {
            // 作ると同時にコンテナに登録する
            return UGUI.UIUtil.CreatePanelUI<AvatarSetPreviewWindow>(
                "UGUI/AvatarSetPreview/AvatarSetPreviewWindow", CanvasManager.Layer.SceneUI);
        }
        /// <summary>初期化</summary>
        private void Awake()
        {
            // Hiding the template keeps it from showing as an extra bar. Instantiate copies this
            // inactive state, which is why SetInfo switches each clone on.
            barPrefab.gameObject.SetActive(false);
            // The title comes from the string table rather than the prefab's label text.
            titleLabel.text = StringTable.GetStringTable(StringTable.TableData.AvatarSetPreviewTitle);
        }
        /// <summary>バックキーを押した</summary>
        public override bool OnBackKey()
        {
            // 閉じる指示をあげる
            onClickClose.Invoke();
            // Returns true after raising the same close event the close button fires.
            return true;
        }

        //--------------[ プロパティ ]--------------

        /// <summary>カテゴリー選択イベント</summary>
        public CategorySelectEvent onSelectCategory { get { return _onSelectCategory; } }
        /// <summary>タイトルラベル</summary>
        private Text titleLabel { get { return _titleLabel; } }
        /// <summary>閉じるボタン</summary>
        private Button closeButton { get { return _closeButton; } }
        /// <summary>閉じるボタンが押下された</summary>
        public UnityEvent onClickClose { get { return closeButton.onClick; } }
        /// <summary>ヘルプブックボタン</summary>
        public Button helpBookButton { get { return _helpBookButton; } }
        /// <summary>ヘルプブックボタンが押下された</summary>
        public UnityEvent onClickhelpbook { get { return helpBookButton.onClick; } }
        /// <summary>スクロールリスト</summary>
        private ScrollRect scrollRect { get { return _scrollRect; } }
        /// <summary>カテゴリーバープレハブ</summary>
        private AvatarSetPreviewCategoryBar barPrefab { get { return _barPrefab; } }

        //--------------[ 設定/取得 ]--------------

        /// <summary>ヘルプブックボタンの表示フラグ</summary>
        public void SetHelpbookActive(bool active)
        {
            // Hides or shows the button's whole GameObject, so a hidden help button cannot be
            // clicked.
            helpBookButton.gameObject.SetActive(active);
        }
        /// <summary>アイテム情報の設定</summary>
        public void SetInfo(List<AvatarSetPreviewCategoryElement> categoryList)
        {
            // Bars from any earlier call are destroyed and forgotten first, so repeated calls
            // replace the list instead of appending to it.
            barList.ForEach((bar) =>
            {
                Destroy(bar.gameObject);
            });
            barList.Clear();

            // A null or empty list still yields exactly one bar, whose element is null, and
            // clicking it passes null to onSelectCategory listeners. For example, an empty list
            // leaves barList with one bar, and three elements leave three bars.
            if (categoryList != null && 0 < categoryList.Count)
            {
                foreach (var element in categoryList)
                {
                    // Clones are parented to the scroll content, so the ScrollRect lays them out
                    // and scrolls them.
                    var bar = GameObject.Instantiate(barPrefab, scrollRect.content);
                    bar.element = element;
                    // One handler serves every bar, because the bar passes itself and its element
                    // is read back from it.
                    bar.onClick.AddListener(OnClickBar);
                    // Clones start inactive because the template was deactivated in Awake.
                    bar.gameObject.SetActive(true);
                    barList.Add(bar);
                }
            }
            else
            {
                var bar = GameObject.Instantiate(barPrefab, scrollRect.content);
                bar.element = null;
                bar.onClick.AddListener(OnClickBar);
                bar.gameObject.SetActive(true);
                barList.Add(bar);
            }
        }

        /// <summary>バーがクリックされた</summary>
        private void OnClickBar(AvatarSetPreviewCategoryBar bar)
        {
            // Forwards the stored element, which is null for the placeholder bar.
            onSelectCategory.Invoke(bar.element);
        }


    }
}
