/*
 * Shows avatar item sets as rows and renders the selected set on an avatar preview, with cycling
 * between several preview characters. Create builds the panel and stores a callback, and SetInfo
 * fills the preview pack and the rows, then selects the first row. Picking a row or switching
 * character runs AvatarSetChange, which waits for any running load, drops out if the selection
 * moved on, and loads the outfit. A long press opens a lineup window for that set, and closing
 * hands the preview pack back through the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UGUI;

using PaidShop;

namespace ShopPreview
{
    public class ShopPreviewWindow : UGUI.UIPanel
    {
        /// <summary>
        /// Prefab path passed to UIUtil.CreatePanelUI in Create.
        /// </summary>
        private static readonly string WINDOW_PATH = "UGUI/ShopPreviewWindow/ShopPreviewWindow";

        [SerializeField]
        private GameObject uiBaseObj = default;

        [SerializeField]
        private Text titleText = default;

        [SerializeField]
        private Text playerNameText = default;

        [SerializeField]
        private Scrollbar itemScrollBar = default;

        [SerializeField]
        private GameObject itemBarParent = default;

        [SerializeField]
        private ShopPreviewItemBar protoItemBar = default;

        [SerializeField]
        private Button closeButton = default;

        [SerializeField]
        private Button shutDownButton = default;

        [SerializeField]
        private Button charaChangeButton = default;

        [SerializeField]
        private UGUI.Preview.AvatarViewer preview = default;

        [SerializeField]
        private RawImage previewImage = default;

        /// <summary>
        /// Invoked by CloseTask with the current preview pack once the hide step has signalled
        /// completion.
        /// </summary>
        private Action<AvatarPreviewPack> callBack = default;
        /// <summary>
        /// Created on the first long press and reused after that; OnDestroy destroys it along with
        /// this window.
        /// </summary>
        private ShopLineup.ShopLineupWindow lineupWindow = default;
        /// <summary>
        /// Made on the first OpenTask and recaptured on later opens.
        /// </summary>
        private BlurView blur = default;

        /// <summary>
        /// A row's AvatarSetNumber is an index into this list.
        /// </summary>
        private List<ItemAvatarSetsElement> avatarItemSetList = default;
        /// <summary>
        /// Set only by the gacha overload of SetInfo; while it is null a long press does nothing.
        /// </summary>
        private GachaDetailInfo gachaDetailInfo = default;
        private List<ShopPreviewItemBar> itemBarList = default;
        private ShopPreviewItemBar selectItemBar = default;
        private AvatarPreviewPack avatarPreviewPack = default;
        /// <summary>
        /// True while AvatarSetChangeTask is loading a model, so a later AvatarSetChange waits
        /// instead of starting a second load on top of it.
        /// </summary>
        private bool isAvatarChange = false;

        /// <summary>
        /// True while the lineup window is open, and cleared by its close callback; a load that
        /// finishes meanwhile keeps the preview hidden.
        /// </summary>
        private bool isLineup = false;
        /// <summary>
        /// Blocks a second CloseTask from running, and stops a load that finishes during closing
        /// from showing the preview again.
        /// </summary>
        private bool isCloseTask = false;

        /// <summary>
        /// Run by the shut-down button; if it is left unset the button does nothing.
        /// </summary>
        public UnityEngine.Events.UnityAction ShutDownButtonFunc { private get; set; }

        /// <summary>
        /// When panel creation fails the result is returned as is, without storing res or running
        /// setup. Callers follow a successful Create with SetInfo.
        /// </summary>
        public static ShopPreviewWindow Create(Action<AvatarPreviewPack> res)
        {
            var canvasManager = CanvasManager.instance;

            var result = UGUI.UIUtil.CreatePanelUI<ShopPreviewWindow>(WINDOW_PATH, CanvasManager.Layer.SceneUI);
            if (result)
            {
                result.callBack = res;
                result.GeneratedProcess();
            }

            return result;
        }

        /// <summary>
        /// One-time setup: empty lists, title text, hides the prototype row that CreateItemBar
        /// clones, and hooks up the three buttons.
        /// </summary>
        void GeneratedProcess()
        {
            this.itemBarList = new List<ShopPreviewItemBar>();
            this.avatarItemSetList = new List<ItemAvatarSetsElement>();
            this.titleText.text = StringTable.GetStringTable(StringTable.TableData.LABEL_300039);
            this.protoItemBar.gameObject.SetActive(false);
            this.closeButton.onClick.AddListener(OnCloseButton);
            this.shutDownButton.onClick.AddListener(OnShutDownButton);
            this.charaChangeButton.onClick.AddListener(OnModelChangeButton);
        }

        /// <summary>
        /// Keeps the gacha info so a long press can build a per-set lineup, then derives the set
        /// list from the gacha's prizes.
        /// </summary>
        public void SetInfo(GachaDetailInfo info, AvatarPreviewPack previewPack)
        {
            this.gachaDetailInfo = info;
            this.SetInfo(this.UpdateAvatarSetInfo(info), previewPack);
        }

        /// <summary>
        /// The preview pack must be in place before UpdateBar, because selecting the first row
        /// reads lastPreviewIndex to start the model load.
        /// </summary>
        public void SetInfo(List<ItemAvatarSetsElement> list, AvatarPreviewPack previewPack)
        {
            this.PreviewSetting(previewPack);
            this.avatarItemSetList = list;
            this.UpdateBar();
        }

        private void PreviewSetting(AvatarPreviewPack previewPack)
        {
            this.avatarPreviewPack = previewPack;
            this.isAvatarChange = false;

            // The character switch button is shown only when there are at least two characters to
            // cycle through.
            this.charaChangeButton.gameObject.SetActive((this.avatarPreviewPack.playerInfo.Length > 1));

            // lastPreviewIndex must be a valid index into playerInfo.
            var info = this.avatarPreviewPack.playerInfo[this.avatarPreviewPack.lastPreviewIndex];
            this.preview.BaseAvatar = info.avatar;
            this.playerNameText.text = info.name;
        }

        /// <summary>
        /// Collects each prize item number once, skipping zero ids, unknown items and items without
        /// isPrev, and gathers every set containing such an item. It then drops any set that needs
        /// an item outside those numbers, so only sets fully covered by this gacha remain. For
        /// example, prizes 10 and 20 keep a set {10, 20, 0} but drop {10, 30}. The result is
        /// ordered by ascending index.
        /// </summary>
        private List<ItemAvatarSetsElement> UpdateAvatarSetInfo(GachaDetailInfo gachaInfo)
        {
            List<int> itemNoList = new List<int>();
            List<ItemAvatarSetsElement> result = new List<ItemAvatarSetsElement>();
            foreach (var gachaPrize in gachaInfo.gacha_prize)
            {
                if (gachaPrize.game_id == 0)
                {
                    continue;
                }

                ItemElement item = GlobalResources.instance.itemData.find(gachaPrize.game_id);
                if ((item == null) || !item.isPrev)
                {
                    continue;
                }

                if (itemNoList.Contains(gachaPrize.game_id))
                {
                    continue;
                }
                itemNoList.Add(gachaPrize.game_id);

                GlobalResources.instance.itemAvatarSetsData.FindAllFromItemNo(result, gachaPrize.game_id, true);
            }

            // Zero entries in a set's itemNo are empty slots and do not count against the set.
            result.RemoveAll((set) =>
            {
                foreach (int itemNo in set.itemNo)
                {
                    if (itemNo == 0)
                    {
                        continue;
                    }

                    if (!itemNoList.Contains(itemNo))
                    {
                        return true;
                    }
                }

                return false;
            });

            result.Sort((item1, item2) =>
            {
                return item1.index - item2.index;
            });

            return result;
        }

        /// <summary>
        /// Clearing the selection first matters: OnBarClick ignores a row whose set number equals
        /// the selected one, so without it row 0 might not load after a refresh.
        /// </summary>
        private void UpdateBar()
        {
            this.selectItemBar = null;
            this.itemScrollBar.value = 1;

            this.CreateItemBar(this.avatarItemSetList);
            // When the new list is empty, row 0 can still exist but has already been deactivated
            // by SleepItemBar, so nothing gets selected.
            if ((this.itemBarList.Count > 0) && this.itemBarList[0].gameObject.activeSelf)
            {
                this.OnBarClick(this.itemBarList[0]);
            }
        }

        /// <summary>
        /// Reuses row objects: it clones the prototype only for the shortfall, deactivates any
        /// surplus, then activates and fills one row per set. For example, 5 rows and 3 sets leave
        /// rows 3 and 4 inactive, while 3 rows and 5 sets add 2 clones.
        /// </summary>
        private void CreateItemBar(List<ItemAvatarSetsElement> setList)
        {
            int curCnt = this.itemBarList.Count;
            int newCnt = setList.Count;
            var proto = this.protoItemBar;
            var parent = this.itemBarParent.transform;

            if (curCnt < newCnt)
            {
                for (int i = 0; i < (newCnt - curCnt); ++i)
                {
                    var item = UnityEngine.Object.Instantiate(proto);
                    item.transform.SetParent(parent, false);
                    this.itemBarList.Add(item);
                }
            }
            else if (curCnt > newCnt)
            {
                // SleepItemBar has no yield before its loop, so the surplus rows are deactivated
                // during this call.
                StartCoroutine(this.SleepItemBar(newCnt));
            }

            for (int i = 0; i < setList.Count; ++i)
            {
                this.itemBarList[i].gameObject.SetActive(true);
                this.SetItemBarContents(i, this.itemBarList[i], setList[i]);
            }
        }

        private IEnumerator SleepItemBar(int generateCnt)
        {
            for (int i = (this.itemBarList.Count - 1); i >= generateCnt; --i)
            {
                this.itemBarList[i].gameObject.SetActive(false);
            }

            yield break;
        }

        /// <summary>
        /// A row's set number is its position in the list, which later indexes avatarItemSetList;
        /// every row starts unselected.
        /// </summary>
        private void SetItemBarContents(int setNo, ShopPreviewItemBar bar, ItemAvatarSetsElement avatarItemSet)
        {
            bar.AvatarSetNumber = setNo;
            bar.ItemNameText.text = avatarItemSet.setName;
            bar.clickFunc = this.OnBarClick;
            bar.longPressFunc = this.OnBarLongPress;
            bar.ChangeColor(false);
        }

        /// <summary>
        /// Runs model loads one at a time. Each frame it checks IsLastestModelInfo and quits if the
        /// row or character changed, and it keeps waiting while another load runs. It then loads
        /// with isAvatarChange held true. With fast clicks on A, B and C, A loads, B quits once C
        /// is selected, and C loads after A.
        /// </summary>
        private IEnumerator AvatarSetChange(int setNo, int playerIndex)
        {
            while (true)
            {
                if (!this.IsLastestModelInfo(setNo, playerIndex))
                {
                    yield break;
                }

                if (!this.isAvatarChange)
                {
                    break;
                }

                yield return null;
            }

            this.isAvatarChange = true;
            yield return this.AvatarSetChangeTask(setNo, playerIndex);
            this.isAvatarChange = false;
        }

        /// <summary>
        /// Out-of-range set numbers load nothing. Weapons fill the right hand, then the left. Head,
        /// top and bottom take the last matching item. Armor accessories fill up to four slots in
        /// order and any extras are ignored. A shield takes the left hand and composite armor takes
        /// the top. Zero or unknown item numbers are skipped.
        /// </summary>
        private IEnumerator AvatarSetChangeTask(int setNo, int playerIndex)
        {
            if ((setNo < 0) || (this.avatarItemSetList.Count <= setNo))
            {
                yield break;
            }

            var itemSet = this.avatarItemSetList[setNo];
            int handR = 0;
            int handL = 0;
            int head = 0;
            int tops = 0;
            int bottoms = 0;
            int acce1 = 0;
            int acce2 = 0;
            int acce3 = 0;
            int acce4 = 0;

            for (int i = 0; i < itemSet.itemNo.Length; ++i)
            {
                int itemNo = itemSet.itemNo[i];
                if (itemNo == 0)
                {
                    continue;
                }

                var item = GlobalResources.instance.itemData.find(itemNo);
                if (item == null)
                {
                    continue;
                }

                if ((item.itemKind == (int)ItemElementBase.NewItemKind.WEAPON) || (item.itemKind == (int)ItemElementBase.NewItemKind.AVATAR_WEAPON))
                {
                    if (handR == 0)
                    {
                        handR = itemNo;
                    }
                    else
                    {
                        handL = itemNo;
                    }
                }
                else if (item.itemsubKind == (int)ItemElementBase.NewItemSubKind.HEAD)
                {
                    head = itemNo;
                }
                else if (item.itemsubKind == (int)ItemElementBase.NewItemSubKind.TOP_BODY)
                {
                    tops = itemNo;
                }
                else if (item.itemsubKind == (int)ItemElementBase.NewItemSubKind.UNDER_BODY)
                {
                    bottoms = itemNo;
                }
                else if ((item.itemKind == (int)ItemElementBase.NewItemKind.AVATAR_ARMOR) && (item.itemsubKind == (int)ItemElementBase.NewItemSubKind.ACCESSORY))
                {
                    if (acce1 == 0)
                    {
                        acce1 = itemNo;
                    }
                    else if (acce2 == 0)
                    {
                        acce2 = itemNo;
                    }
                    else if (acce3 == 0)
                    {
                        acce3 = itemNo;
                    }
                    else if (acce4 == 0)
                    {
                        acce4 = itemNo;
                    }
                }
                else if (item.itemsubKind == (int)ItemElementBase.NewItemSubKind.SHIELD)
                {
                    handL = itemNo;
                }
                else if (item.isCompositeArmor)
                {
                    tops = itemNo;
                }
            }

            // The preview stays hidden behind a connect dialog while the model loads.
            CommonUtilBase.CreateConnectDialog();
            this.previewImage.enabled = false;
            this.preview.enablePreview = false;
            this.preview.PreviewStart(handR, handL, head, tops, bottoms, acce1, acce2, acce3, acce4);
            yield return new WaitUntil(() => this.preview.ModelLoadEnd);
            // If the selection changed during the load, the dialog and the hidden preview are left
            // in place for the load of the newer selection.
            if (this.IsLastestModelInfo(setNo, playerIndex))
            {
                CommonUtilBase.DeleteConnectDialog();
                // Stays hidden while the lineup window is open or the window is closing.
                if (!this.isLineup && !this.isCloseTask)
                {
                    this.preview.enablePreview = true;
                    this.previewImage.enabled = true;
                }
            }
        }

        /// <summary>
        /// Needs selectItemBar to be set. Returns true only when both the selected row's set number
        /// and the current character index still match the ones the load started with.
        /// </summary>
        private bool IsLastestModelInfo(int setNo, int playerIndex)
        {
            if ((this.selectItemBar.AvatarSetNumber != setNo) || (this.avatarPreviewPack.lastPreviewIndex != playerIndex))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starts closing and reports the back key as handled.
        /// </summary>
        public override bool OnBackKey()
        {
            CommonUtilBase.StartCoroutine(this.CloseTask());
            return true;
        }

        public override void SelectFirstObject()
        {
            this.closeButton.Select();
        }

        public override void SelectCancelObject()
        {
            this.closeButton.Select();
        }

        public void OnCloseButton()
        {
            CommonUtilBase.StartCoroutine(this.CloseTask());
        }

        private void OnShutDownButton()
        {
            if (this.ShutDownButtonFunc != null)
            {
                this.ShutDownButtonFunc();
            }
        }

        /// <summary>
        /// Ignores out-of-range rows and clicks on the set that is already selected. Otherwise it
        /// moves the highlight and queues a model load for the current character.
        /// </summary>
        private void OnBarClick(ShopPreviewItemBar bar)
        {
            if ((this.avatarItemSetList.Count <= 0) || (bar.AvatarSetNumber < 0) || (this.avatarItemSetList.Count <= bar.AvatarSetNumber))
            {
                return;
            }

            if (this.selectItemBar)
            {
                if (bar.AvatarSetNumber == this.selectItemBar.AvatarSetNumber)
                {
                    return;
                }
                this.selectItemBar.ChangeColor(false);
            }

            this.selectItemBar = bar;
            this.selectItemBar.ChangeColor(true);
            StartCoroutine(this.AvatarSetChange(this.selectItemBar.AvatarSetNumber, this.avatarPreviewPack.lastPreviewIndex));
        }

        /// <summary>
        /// Works only when the content came from a gacha, and only one lineup can be open at a
        /// time; the lineup window's close callback clears isLineup.
        /// </summary>
        private void OnBarLongPress(ShopPreviewItemBar bar)
        {
            if (this.isLineup || (this.gachaDetailInfo == null))
            {
                return;
            }

            this.isLineup = true;

            if (!this.lineupWindow)
            {
                this.lineupWindow = ShopLineup.ShopLineupWindow.Create(() =>
                {
                    this.isLineup = false;
                });
            }

            this.lineupWindow.SetAvatarPreviewPack(this.avatarPreviewPack);
            this.lineupWindow.SetGachaInfo(this.GetPackageGachaDetailInfo(bar.AvatarSetNumber));
            StartCoroutine(this.lineupWindow.OpenTask());
        }

        /// <summary>
        /// Builds a new GachaDetailInfo from the stored gacha's fields. It then replaces the prizes
        /// with those whose item is in the given set, in prize order, and sets the count to match.
        /// </summary>
        private GachaDetailInfo GetPackageGachaDetailInfo(int setNum)
        {
            var info = new GachaDetailInfo();

            info.gacha_id = this.gachaDetailInfo.gacha_id;
            info.name = this.gachaDetailInfo.name;
            info.category = this.gachaDetailInfo.category;
            info.sub_category = this.gachaDetailInfo.sub_category;
            info.sub_category_img_url = this.gachaDetailInfo.sub_category_img_url;
            info.sub_category_explain = this.gachaDetailInfo.sub_category_explain;
            info.sub_category_view_num = this.gachaDetailInfo.sub_category_view_num;
            info.pickup_flg = this.gachaDetailInfo.pickup_flg;
            info.explain1 = this.gachaDetailInfo.explain1;
            info.free_remaining = this.gachaDetailInfo.free_remaining;
            info.gacha_set = this.gachaDetailInfo.gacha_set;
            info.gacha_prize = this.gachaDetailInfo.gacha_prize;
            info.gacha_prize_count = this.gachaDetailInfo.gacha_prize_count;
            info.purchase_end_date = this.gachaDetailInfo.purchase_end_date;
            info.sale_limit_date = this.gachaDetailInfo.sale_limit_date;
            info.box_flg = this.gachaDetailInfo.box_flg;
            info.probability_url = this.gachaDetailInfo.probability_url;
            info.ribbon_img_url = this.gachaDetailInfo.ribbon_img_url;
            info.icon_img_url = this.gachaDetailInfo.icon_img_url;
            info.banner_img_url = this.gachaDetailInfo.banner_img_url;

            var itemNoArray = this.avatarItemSetList[setNum].itemNo;
            List<GachaPrize> gachaPrizeList = new List<GachaPrize>();
            for (int i = 0; i < info.gacha_prize.Length; ++i)
            {
                var item = GlobalResources.instance.itemData.find(info.gacha_prize[i].game_id);
                if (item == null)
                {
                    continue;
                }

                for (int j = 0; j < itemNoArray.Length; ++j)
                {
                    if (itemNoArray[j] == item.itemNo)
                    {
                        gachaPrizeList.Add(info.gacha_prize[i]);
                    }
                }
            }

            info.gacha_prize = gachaPrizeList.ToArray();
            info.gacha_prize_count = gachaPrizeList.Count;

            return info;
        }

        private void OnModelChangeButton()
        {
            StartCoroutine(this.ModelChange());
        }

        private IEnumerator ModelChange()
        {
            if (this.avatarPreviewPack.playerInfo.Length > 1)
            {
                // Advances cyclically; with 3 characters, index 2 becomes 3 % 3 = 0.
                this.avatarPreviewPack.lastPreviewIndex = ++this.avatarPreviewPack.lastPreviewIndex % this.avatarPreviewPack.playerInfo.Length;
                yield return this.CharacterChangeTask(this.avatarPreviewPack.lastPreviewIndex);
            }
        }

        /// <summary>
        /// Does nothing without a selected row. Otherwise it swaps the base avatar and name, then
        /// reloads the selected set for the new character.
        /// </summary>
        private IEnumerator CharacterChangeTask(int selectNo)
        {
            if (!this.selectItemBar)
            {
                yield break;
            }

            if ((selectNo < 0) || (this.avatarPreviewPack.playerInfo.Length <= selectNo))
            {
                yield break;
            }

            var info = this.avatarPreviewPack.playerInfo[this.avatarPreviewPack.lastPreviewIndex];
            this.preview.BaseAvatar = info.avatar;
            this.playerNameText.text = info.name;

            yield return this.AvatarSetChange(this.selectItemBar.AvatarSetNumber, selectNo);
        }

        /// <summary>
        /// Creates the blur once and makes it the first child so it sits behind the window's
        /// contents; later opens refresh its capture. It then waits for UIUtil.Wakeup on this
        /// object.
        /// </summary>
        public IEnumerator OpenTask()
        {
            if (!this.blur)
            {
                this.blur = BlurView.Create(this.transform);
                this.blur.transform.SetSiblingIndex(0);
            }
            else
            {
                this.blur.Capture();
            }
            yield return CommonUtilBase.StartCoroutine(UGUI.UIUtil.Wakeup(this.gameObject, 0.25f));
        }

        /// <summary>
        /// Ignores a second call while closing. It removes any connect dialog left by a load, waits
        /// until UIUtil.Sleep signals completion, then returns the preview pack, including the last
        /// chosen character index, through the callback.
        /// </summary>
        public IEnumerator CloseTask()
        {
            if (this.isCloseTask)
            {
                yield break;
            }
            this.isCloseTask = true;
            CommonUtilBase.DeleteConnectDialog();

            bool isSleep = false;
            StartCoroutine(UGUI.UIUtil.Sleep(() => isSleep = true, this.gameObject, 0.25f));
            yield return new WaitUntil(() => isSleep);

            this.callBack(this.avatarPreviewPack);
            this.isCloseTask = false;
        }

        /// <summary>
        /// The lineup window is a separate panel from Create, so it is destroyed here along with
        /// this one.
        /// </summary>
        void OnDestroy()
        {
            if (this.lineupWindow)
            {
                UnityEngine.Object.Destroy(this.lineupWindow.gameObject);
            }
        }

        /// <summary>
        /// A null array gives one entry from the current field player with a cloned avatar. An
        /// empty array gives two default characters for sex numbers 0 and 1. Otherwise there is one
        /// entry per given PlayerInfo.
        /// </summary>
        public static AvatarPreviewPack CreateAvatarPreviewPack(PlayerInfo[] playerInfos)
        {
            AvatarPreviewPack result = new AvatarPreviewPack();
            if (playerInfos == null)
            {
                result.playerInfo = new AvatarPreviewPack.PlayerInfo[1];
                result.playerInfo[0] = new AvatarPreviewPack.PlayerInfo(PlayerController.inst.fieldPlayer.playerName, (AvatarDisplay)PlayerController.inst.GetAvatar.Clone());
            }
            else if (playerInfos.Length <= 0)
            {
                result.playerInfo = new AvatarPreviewPack.PlayerInfo[2];
                result.playerInfo[0] = new AvatarPreviewPack.PlayerInfo(GetDefaultCharaName(0), AvatarUtil.CreateDefaultAvatar(0));
                result.playerInfo[1] = new AvatarPreviewPack.PlayerInfo(GetDefaultCharaName(1), AvatarUtil.CreateDefaultAvatar(1));
            }
            else
            {
                result.playerInfo = new AvatarPreviewPack.PlayerInfo[playerInfos.Length];
                for (int i = 0; i < result.playerInfo.Length; ++i)
                {
                    result.playerInfo[i] = new AvatarPreviewPack.PlayerInfo(playerInfos[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the default name for sex number 0 or 1; any other value gives an empty string.
        /// </summary>
        private static string GetDefaultCharaName(int sexNo)
        {
            if (sexNo == 0)
            {
                return StringTable.GetStringTable(StringTable.TableData.XlsxTable_2658);
            }
            else if (sexNo == 1)
            {
                return StringTable.GetStringTable(StringTable.TableData.XlsxTable_2659);
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
