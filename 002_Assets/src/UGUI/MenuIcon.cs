/*
 * A menu button that shows an atlas sprite, a converted label and a notification mark for one icon
 * kind. SetData records the kind and a creation id. It shows the mark only for the normal inform
 * mark type, then loads the label and sprite. GetIconName maps kinds to string table entries;
 * several kinds share one entry, and kinds it does not list give an empty string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class MenuIcon : ButtonControlBase<MenuIcon>
    {
        [SerializeField]
        private AtlasImage _image;
        private AtlasImage image
        {
            get { return _image; }
        }

        [SerializeField]
        private Text _label;
        private Text label
        {
            get { return _label; }
        }

        [SerializeField]
        private Image _notify;
        private Image notify
        {
            get { return _notify; }
        }

        /// <summary>
        /// Set only through SetData.
        /// </summary>
        public MenuIconDatas.IconKind type { get; private set; }
        /// <summary>
        /// Stored exactly as passed to SetData; this class never reads it.
        /// </summary>
        public int createId { get; private set; }
        // アイコンの情報を設定する.
        public void SetData(MenuIconDatas.IconKind kind, MenuIconPanel.IconSetting setting, int createId)
        {
            this.type = kind;
            // Any other inform mark type hides the mark; notifyMarkEnable can change it later.
            notifyMarkEnable = setting.informMarkType == MenuIconPanel.InformMarkType.Normal;
            // The string table text goes through UIUtil.GetModifiedMessage before display; for a
            // kind with no mapping, the input is an empty string.
            label.text = UIUtil.GetModifiedMessage(GetIconName(kind));
            SetImage(setting);
            this.createId = createId;
        }

        public void SetImage(MenuIconPanel.IconSetting setting)
        {
            // Only the sprite is refreshed here, so this can be called on its own to change the
            // image without touching the label or mark.
            AtlasResources.inst.SetMainSpriteAtlas(image, setting.textureName);
        }
        /// <summary>
        /// Reads and writes the notify image's enabled flag directly, so the value always matches
        /// what is drawn.
        /// </summary>
        public bool notifyMarkEnable
        {
            get { return notify.enabled; }
            set { notify.enabled = value; }
        }

        public static string GetIconName(MenuIconDatas.IconKind iconKind)
        {
            switch (iconKind)
            {
                case MenuIconDatas.IconKind.Mail:
                    return StringTable.GetStringTable(StringTable.TableData.MenuIconMail);
                case MenuIconDatas.IconKind.Apply:
                    return StringTable.GetStringTable(StringTable.TableData.MenuIconApply);
                case MenuIconDatas.IconKind.Achieve:
                    return StringTable.GetStringTable(StringTable.TableData.MenuIconAchieve);
                case MenuIconDatas.IconKind.FreeGacha:
                    return StringTable.GetStringTable(StringTable.TableData.MenuIconFreeGacha);
                case MenuIconDatas.IconKind.Sale:
                    return StringTable.GetStringTable(StringTable.TableData.MenuIconSale);
                case MenuIconDatas.IconKind.WvWReturn:
                    return StringTable.GetStringTable(StringTable.TableData.MenuIconWvWReturn);
                case MenuIconDatas.IconKind.WvWCircumstances:
                    return StringTable.GetStringTable(StringTable.TableData.MenuIconWvWCircumstances);
                case MenuIconDatas.IconKind.WvWFixedChat:
                    return StringTable.GetStringTable(StringTable.TableData.MenuIconWvWFixedChat);
                case MenuIconDatas.IconKind.LevelUp:
                    return StringTable.GetStringTable(StringTable.TableData.MenuIconLevelUp);
                case MenuIconDatas.IconKind.Quest:
                    return StringTable.GetStringTable(StringTable.TableData.MenuIconQuest);
                // Guild and my-room editing share one label, just as the on and off emotion
                // shortcut kinds do, and quest accept and report do.
                case MenuIconDatas.IconKind.GuildRoomEdit:
                case MenuIconDatas.IconKind.MyRoomEdit:
                    return StringTable.GetStringTable(StringTable.TableData.MenuIconRoomEdit);
                case MenuIconDatas.IconKind.EmotionShortCutOn:
                case MenuIconDatas.IconKind.EmotionShortCutOff:
                    return StringTable.GetStringTable(StringTable.TableData.MenuIconEmotionShortCut);
                case MenuIconDatas.IconKind.HomeReturn:
                    return StringTable.GetStringTable(StringTable.TableData.MenuIconHomeReturn);
                case MenuIconDatas.IconKind.QuestAccept:
                case MenuIconDatas.IconKind.QuestReport:
                    return StringTable.GetStringTable(StringTable.TableData.MenuIconQuestAccept);
                case MenuIconDatas.IconKind.LoginBonus:
                    return StringTable.GetStringTable(StringTable.TableData.MenuIconLoginBonus);
                // A kind not listed above gives an empty label instead of an error.
                default:
                    return string.Empty;
            }
        }
    }
}
