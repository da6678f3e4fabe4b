/*
 * Controls the avatar set preview screen. Create makes a host GameObject, stores the shop number
 * and the close callback, and starts Init. Init finds an optional help book, loads the shop's
 * categories into a new window, and hooks up its close, help and category events. The shared
 * isBusy flag blocks input while Init, help, close or preview opening runs; each click handler
 * returns early while it is set. Closing hides and destroys the window and any preview window,
 * calls the callback and destroys the controller. The preview window is created on the first
 * category click and then reused.
 */
using System.Collections.Generic;

namespace AvatarSetPreview
{

    public class AvatarSetPreviewController : UnityEngine.MonoBehaviour
    {
        public static AvatarSetPreviewController Create(System.Action dest, int shopNo)
        {
            var go = new UnityEngine.GameObject("AvatarSetPreviewController");
            var obj = go.AddComponent<AvatarSetPreviewController>();
            obj.shopNo       = shopNo;
            // A null callback becomes an empty delegate, so CloseTask can call resultAction
            // without a null check.
            obj.resultAction = dest ?? delegate(){};
            obj.StartCoroutine(obj.Init());
            return obj;
        }

        #region privete
        private int   shopNo             { get; set; }    //!< 開いたショップのNo
        private System.Action resultAction { get; set; } //!< コールバック
        private AvatarSetPreviewWindow window { get; set; } //!< 表示ウィンドウ
        private ShopPreview.ShopPreviewWindow previewWindow { get; set; } //!< プレビューウィンドウ
        private PaidShop.AvatarPreviewPack    previewPack   { get; set; } //!< プレビュー情報
        private bool       isBusy        { get; set; }    //!< 各アニメーション中判定
        private HelpBookElement helpBookElement { get; set; } //!< ヘルプファイル

        private ShopPreview.ShopPreviewWindow CreatePreviewWindow()
        {
            var preview = ShopPreview.ShopPreviewWindow.Create((res) => {
                // isBusy is cleared in this callback given at creation; PreviewTask sets isBusy
                // but never clears it itself.
                isBusy = false;
            });
            return preview;
        }

        private System.Collections.IEnumerator Init()
        {
            isBusy = true;

            // ヘルプが使われているか確認
            var contentInvite = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.AvatarSetPreview);
            // The help book is loaded only if an entry exists and is enabled; otherwise
            // helpBookElement stays null and the help button is hidden.
            if(contentInvite != null) {
                if (contentInvite.Value.isEnable == true) {
                    helpBookElement = GlobalResources.instance.helpBookData.find(contentInvite.Value.help_book_id);
                }
            }


            // 情報取得
            var elements = GlobalResources.instance.avatarSetPreviewCategoryData.FindAll(shopNo);
            // A single preview pack is made here and reused for every preview.
            previewPack = ShopPreview.ShopPreviewWindow.CreateAvatarPreviewPack(null);

            window = AvatarSetPreviewWindow.Create();
            window.SetInfo(elements);
            window.SetHelpbookActive(helpBookElement != null);
            window.onClickClose.AddListener(OnClickClose);
            window.onClickhelpbook.AddListener(OnClickHelpbook);
            window.onSelectCategory.AddListener(OnClickCell);
            // isBusy stays true through the 0.25-second display, so clicks during it are ignored.
            yield return UGUI.UIUtil.Display(window.gameObject, 0.25f);

            isBusy = false;
        }

        private void OnClickClose() {
            if(isBusy) return;
            StartCoroutine(CloseTask());
        }

        private void OnClickHelpbook() {
            if(isBusy) return;
            StartCoroutine(HelpbookTask());
        }

        private void OnClickCell(AvatarSetPreviewCategoryElement element) {
            if(isBusy) return;
            if(element == null) return;
            StartCoroutine(PreviewTask(element));
        }

        private System.Collections.IEnumerator CloseTask() {
            isBusy = true;

            // Listeners are removed before hiding, so clicks during the hide cannot start new
            // tasks.
            window.onClickClose.RemoveListener(OnClickClose);
            window.onClickhelpbook.RemoveListener(OnClickHelpbook);
            window.onSelectCategory.RemoveListener(OnClickCell);
            yield return UGUI.UIUtil.Hide(window.gameObject, 0.25f);

			Destroy(window.gameObject);
            // Uses Unity's object truth test, because the preview window may never have been
            // created or may already be destroyed.
            if(previewWindow) {
                Destroy(previewWindow.gameObject);
            }

            // The callback runs after both windows are destroyed and before the controller itself
            // is destroyed.
            resultAction();
	        Destroy(gameObject);
        }

        private System.Collections.IEnumerator HelpbookTask() {
            // Exits before isBusy is set, so a missing help book never leaves input blocked.
            if(helpBookElement == null) yield break;

            isBusy = true;
            var window = HelpContentExec.Create((res) => {}, helpBookElement);
            // The help window reads as false once it is destroyed, so input unblocks only after
            // the help window closes.
            yield return new UnityEngine.WaitWhile(() => { return window; });
            isBusy = false;
        }

        private System.Collections.IEnumerator PreviewTask(AvatarSetPreviewCategoryElement element) {
            isBusy = true;
            if(!previewWindow) {
                previewWindow = CreatePreviewWindow();
            }

            var items = GlobalResources.instance.avatarSetPreviewItemData.FindAll(element.id);
            // Maps each preview item to its avatar set by id; missing sets come back null and are
            // removed next.
            var avatarsets = items.ConvertAll<ItemAvatarSetsElement>((AvatarSetPreviewItemElement item) => {
                return GlobalResources.instance.itemAvatarSetsData.FindFromId(item.avatarSetId);
            });
            avatarsets.RemoveAll((ItemAvatarSetsElement set) => {
                return set == null;
            });
            // Sorts ascending by index: sets with indices 3 and 1 end up in the order 1, 3.
            avatarsets.Sort((ItemAvatarSetsElement item1, ItemAvatarSetsElement item2) => {
                return item1.index - item2.index;
            });

            StartCoroutine(previewWindow.OpenTask());
            // Waits one frame after starting OpenTask before passing the sets and pack to the
            // preview window.
            yield return null;
            previewWindow.SetInfo(avatarsets, previewPack);
        }
        #endregion
    };
}
