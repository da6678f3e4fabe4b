/*
 * Keeps a strip of menu icons, at most one per icon kind, and reuses hidden icons from a pool
 * instead of destroying them. Callers add or remove kinds through OnAddIcon, OnDeleteIcon,
 * OnDeleteAll or SetIconList, and each change sets a dirty flag. LateUpdate then reorders the
 * children by sort ID and creation order, and resizes the tween targets to fit the icon count. A
 * single panel-level notify mark shows Normal, LoginBonus or nothing. It is raised when an icon
 * with a higher mark type is added, and lowered on deletions and clicks. Awake must run before any
 * add, because it creates both lists and measures the prefab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using uTools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UGUI
{
    public class MenuIconPanel : MonoBehaviour
    {
        /// <summary>
        /// Holds the per-kind image name, the sort rank (lower sorts first) and the notify mark
        /// that adding the icon raises.
        /// </summary>
        public struct IconSetting
        {
            public IconSetting(string name, byte sortID, InformMarkType informMarkType = InformMarkType.None)
            {
                textureName = name;
                this.sortID = sortID;
                this.informMarkType = informMarkType;
            }
            public string textureName { get; private set; }
            public byte sortID { get; private set; }
            public InformMarkType informMarkType { get; private set; }
        }
        /// <summary>
        /// Member order matters: OnAddIcon compares the integer values, so None &lt; Normal &lt;
        /// LoginBonus.
        /// </summary>
        public enum InformMarkType
        {
            None,
            Normal,
            LoginBonus,
        }

        /// <summary>
        /// Every kind passed to OnAddIcon or OnIconImageSwitch, or present in iconList while
        /// sorting, needs an entry here, because it is read by key without a check. Several kinds
        /// share a sort ID, and ties fall back to creation order.
        /// </summary>
        private CompactDictionary<MenuIconDatas.IconKind, IconSetting> iconSettingDict = new CompactDictionary<MenuIconDatas.IconKind, IconSetting>
            {
                { MenuIconDatas.IconKind.Mail, new IconSetting("Mail", 10, InformMarkType.Normal) },
                { MenuIconDatas.IconKind.Apply,new IconSetting("exclamationMark", 10, InformMarkType.Normal)},
                { MenuIconDatas.IconKind.Achieve,new IconSetting("BookIcon", 10, InformMarkType.Normal)},
                { MenuIconDatas.IconKind.FreeGacha,new IconSetting("presentbox", 10, InformMarkType.Normal)},
                { MenuIconDatas.IconKind.Sale,new IconSetting("SaleIcon", 10, InformMarkType.Normal)},
                { MenuIconDatas.IconKind.WvWReturn,new IconSetting("wvw_transfer_menu", 3)},
                { MenuIconDatas.IconKind.WvWCircumstances,new IconSetting("wvw_tactical_menu", 2)},
                { MenuIconDatas.IconKind.WvWFixedChat,new IconSetting("wvw_chat", 4)},
                { MenuIconDatas.IconKind.LevelUp,new IconSetting("lvup", 10, InformMarkType.Normal)},
                { MenuIconDatas.IconKind.Quest,new IconSetting("QueCheck", 10, InformMarkType.Normal)},
                { MenuIconDatas.IconKind.EmotionShortCutOn,new IconSetting("emo_mode", 0, InformMarkType.Normal)},
                { MenuIconDatas.IconKind.EmotionShortCutOff,new IconSetting("emo_mode_2", 0)},
                { MenuIconDatas.IconKind.TutorialVideo,new IconSetting("TutorialMovie", 14)},
                { MenuIconDatas.IconKind.HomeReturn,new IconSetting("TutorialMovie", 14)},
                { MenuIconDatas.IconKind.MyRoomEdit,new IconSetting("windowFrameBlack", 15)},
                { MenuIconDatas.IconKind.Return,new IconSetting("Return", 2)},
                { MenuIconDatas.IconKind.GuildRoomEdit,new IconSetting("QueCheck", 3)},
                { MenuIconDatas.IconKind.LoginBonus,new IconSetting("login_stamp", 20, InformMarkType.LoginBonus)},
                { MenuIconDatas.IconKind.QuestAccept,new IconSetting("QueIcon", 10, InformMarkType.Normal)},
            };

        [SerializeField]
        private IconDrawerControl _iconDrawer;
        public IconDrawerControl iconDrawer
        {
            get { return _iconDrawer; }
        }

        [SerializeField]
        private TweenLayoutElement _tweenLayout;
        private TweenLayoutElement tweenLayout
        {
            get { return _tweenLayout; }
        }

        [SerializeField]
        private uTools.TweenPosition _tweenPos;
        private uTools.TweenPosition tweenPos
        {
            get { return _tweenPos; }
        }

        [SerializeField]
        private MenuIcon _menuIconPrefab;
        private MenuIcon menuIconPrefab
        {
            get { return _menuIconPrefab; }
        }

        [SerializeField]
        private GameObject _normalNotify;
        private GameObject normalNotify
        {
            get { return _normalNotify; }
        }

        [SerializeField]
        private GameObject _loginBonusNotify;
        private GameObject loginBonusNotify
        {
            get { return _loginBonusNotify; }
        }

        [SerializeField]
        private GameObject _listRoot;
        private GameObject listRoot
        {
            get { return _listRoot; }
        }

        /// <summary>
        /// Holds the shown icons, while poolList holds hidden ones for reuse. createId only grows,
        /// so it gives each add a unique tie-break for sorting.
        /// </summary>
        public List<MenuIcon> iconList { get; set; }
        private List<MenuIcon> poolList { get; set; }
        private int createId { get; set; }

        private InformMarkType notifyMarkType
        {
            // Derives the mark from which object is active, checking Normal first, so the setter's
            // state is the only record kept.
            get { return normalNotify.activeSelf ? InformMarkType.Normal : loginBonusNotify.activeSelf ? InformMarkType.LoginBonus : InformMarkType.None; }
            set
            {
                normalNotify.SetActive(value == InformMarkType.Normal);
                loginBonusNotify.SetActive(value == InformMarkType.LoginBonus);
            }
        }

        private bool isDirty { get; set; }
        private float iconWidth { get; set; }
        private HorizontalOrVerticalLayoutGroup layoutGroupCache { get; set; }

        void Awake()
        {
            // 初期化.
            this.iconList = new List<MenuIcon>();
            this.poolList = new List<MenuIcon>();
            // ログインボーナスのアトラス内のスプライトを設定する
            AtlasResources.inst.SetMainSpriteAtlas(loginBonusNotify.GetComponentInChildren<AtlasImage>(true), "login_stamp");
            notifyMarkType = InformMarkType.None;
            // Each icon takes its own width plus the layout spacing. For example, width 80 and
            // spacing 10 give 90, so three icons make 270 in SortIcon.
            iconWidth = menuIconPrefab.RectTransform().sizeDelta.x + listRoot.GetComponent<HorizontalOrVerticalLayoutGroup>().spacing;
            // The cached group sits on this object, while the spacing above comes from listRoot's
            // group.
            layoutGroupCache = GetComponent<HorizontalOrVerticalLayoutGroup>();
        }

        void LateUpdate()
        {
            // Sorting runs at most once per frame, after all of that frame's adds and deletes, and
            // only when something changed.
            SortIcon();
        }

        public void OnAddIcon(MenuIconDatas.IconKind type)
        {
            // Duplicates are ignored, which keeps each kind unique in iconList.
            if (iconList.Exists(icon => icon.type == type)) return;   // 既に存在する場合は処理をしない

            var newIcon = CreateIcon();
            var setting = iconSettingDict[type];
            // The id is pre-incremented, so the first icon gets 1.
            newIcon.SetData(type, setting, ++createId);
            newIcon.gameObject.SetActive(true);
            // リストに追加.
            this.iconList.Add(newIcon);
            // This can only raise the mark. For example, while Normal is shown, adding the
            // LoginBonus kind (2 > 1) switches it to LoginBonus, and adding a kind with None
            // leaves it unchanged.
            if ((int)notifyMarkType < (int)setting.informMarkType)
            {
                notifyMarkType = setting.informMarkType;
            }
            // ダーティフラグを立てる.
            isDirty = true;
        }

        public void OnDeleteIcon(MenuIconDatas.IconKind type)
        {
            MenuIcon target = iconList.Find(icon => icon.type == type);
            if (!target) return;

            target.gameObject.SetActive(false);
            // リストから削除.
            this.iconList.Remove(target);
            // The icon is parked for CreateIcon to reuse rather than destroyed.
            poolList.Add(target);
            if (target.notifyMarkEnable || target.type == MenuIconDatas.IconKind.LoginBonus)
            {
                // Recomputes the mark only when the removed icon could have set it. The result is
                // never LoginBonus: it is Normal if any remaining icon still has its mark enabled,
                // otherwise None.
                notifyMarkType = iconList.TrueForAll(ico => !ico.notifyMarkEnable) ? InformMarkType.None : InformMarkType.Normal;
            }
            isDirty = true;
        }

        public void OnDeleteAll()
        {
            for (int i = 0; i < iconList.Count; i++)
            {
                iconList[i].gameObject.SetActive(false);
            }
            poolList.AddRange(iconList);
            iconList.Clear();
            notifyMarkType = InformMarkType.None;
            isDirty = true;
        }

        private void SortIcon()
        {
            // While the layout group is inactive, the flag stays set, so the sort happens once the
            // group becomes active.
            if (!isDirty || !layoutGroupCache.IsActive()) return;    // 変更がなければ処理をしない

            // ソートアイコン.
            this.iconList.Sort((iconA, iconB) =>
            {
                // Sorts by sort ID first, so WvWCircumstances (2) comes before WvWReturn (3). Mail
                // and Sale (both 10) tie and fall back to createId, so the earlier-added one comes
                // first. The byte values are promoted to int before subtracting, so the result can
                // be negative.
                var sortID = this.iconSettingDict[iconA.type].sortID - this.iconSettingDict[iconB.type].sortID;
                if (sortID == 0)
                {
                    sortID = iconA.createId - iconB.createId;
                }
                return sortID;
            });
            // アイコンのシブリングを設定.
            for (int i = 0; i < iconList.Count; i++)
            {
                // The sibling index is what the layout group uses to order the children.
                iconList[i].transform.SetSiblingIndex(i);
            }

            // The layout tween grows to the total width, and the position tween starts offset by
            // that same width.
            float width = iconWidth * this.iconList.Count;
            tweenLayout.to = width;
            tweenPos.from = new Vector2(-width, 0);
            isDirty = false;
        }

        private MenuIcon CreateIcon()
        {
            MenuIcon instance = null;
            if (poolList.Count > 0)
            {
                // Takes the last pooled icon, so removing it shifts no other elements.
                var index = poolList.Count - 1;
                instance = poolList[index];
                poolList.RemoveAt(index);
            }
            else
            {
                instance = GameObject.Instantiate(menuIconPrefab, menuIconPrefab.transform.parent);
                // The click listener is attached only on first creation. Pooled icons keep theirs,
                // so reuse registers no duplicate.
                instance.onClick.AddListener(OnClickIcon);
            }
            instance.gameObject.SetActive(true);
            return instance;
        }

        private void OnClickIcon(MenuIcon icon)
        {
            // Clicks do nothing while the player is dead, and the mark is left as it was.
            if (PlayerController.inst.IsDead) return;
            MenuIconExec.IconClickAction(icon.type);
            icon.notifyMarkEnable = false;
            // Clicks can clear only a Normal mark. LoginBonus icons are skipped in the check, and
            // a LoginBonus mark stays until OnDeleteIcon or OnDeleteAll.
            if (notifyMarkType == InformMarkType.Normal)
            {
                if (iconList.TrueForAll(ico => !ico.notifyMarkEnable || ico.type == MenuIconDatas.IconKind.LoginBonus))
                {
                    notifyMarkType = InformMarkType.None;
                }
            }
        }

        public void OnIconImageSwitch(MenuIconDatas.IconKind targetIcon, MenuIconDatas.IconKind newImageIcon)
        {
            for (int i = 0; i < iconList.Count; i++)
            {
                if (iconList[i].type == targetIcon)
                {
                    iconList[i].SetImage(iconSettingDict[newImageIcon]);
                    // Stops at the first match, which is the only one, since OnAddIcon rejects
                    // duplicates.
                    break;
                }
            }
        }

        /// <summary>
        /// The parameter hides the field. Each kind goes through OnAddIcon, so kinds already shown
        /// are skipped, and icons not in the list remain.
        /// </summary>
        public void SetIconList(List<MenuIconDatas.IconKind> iconList)
        {
            for (int i = 0; i < iconList.Count; i++)
            {
                OnAddIcon(iconList[i]);
            }
        }
    }
}
