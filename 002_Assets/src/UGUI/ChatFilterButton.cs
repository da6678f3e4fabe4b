/*
 * A chat filter button bound to one ChatType set in the inspector. On Awake it shows that type's
 * localized name from StringTable and tints its image with the type's ChatTypeInfo color. The
 * visible flag switches between two looks: a white target graphic with full-alpha label and image,
 * or a gray target graphic with label and image at half alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    /// <summary>
    /// Chatフィルターのボタン
    /// </summary>
    public class ChatFilterButton : ButtonControlBase<ChatFilterButton>
    {

        /// <summary>
        /// 種類
        /// </summary>
        [SerializeField]
        ChatType _type;

        /// <summary>
        /// ラベル
        /// </summary>
        [SerializeField]
        Text _label;

        /// <summary>
        /// イメージ
        /// </summary>
        [SerializeField]
        Image _image;

        /// <summary>
        /// Filled lazily by the info property.
        /// </summary>
        ChatTypeInfo _info;

        /// <summary>
        /// 使用状態
        /// </summary>
        bool _visible = true;

        public ChatType type { get { return _type; } }
        Text label { get { return _label; } }
        Image image { get { return _image; } }

        public bool visible
        {
            get { return _visible; }
            set
            {
                // Returns early on an unchanged value. Because _visible starts true, assigning
                // true before any change does not touch colors.
                if (_visible == value) return;

                _visible = value;
                Color color = _visible ? Color.white : Color.gray;
                button.targetGraphic.color = color;
                UIExtension.SetAlpha(label, value ? 1f : 0.5f);
                UIExtension.SetAlpha(image, value ? 1f : 0.5f);
            }
        }

        /// <summary>
        /// Looked up from type once and cached. With ??, a null lookup result is retried on the
        /// next access.
        /// </summary>
        public ChatTypeInfo info { get { return _info ?? (_info = ChatTypeInfo.GetChatTypeInfo(type)); } }

        protected override void Awake()
        {
            base.Awake();
            // The label and color are set only here, from the serialized type.
            label.text = GetText(type);
            image.color = info.color;
        }

        /// <summary>
        /// チャットの種類に対応する表示名を取得する
        /// </summary>
        /// <param name="type">チャットの種類</param>
        public static string GetText(ChatType type)
        {
            // Each listed type maps to one StringTable entry. Any other value returns an empty
            // string, which leaves the label blank.
            switch (type)
            {
                case ChatType.SHOUT:
                    return StringTable.GetStringTable(StringTable.TableData.ChatTypeShout);
                case ChatType.GUILD:
                    return StringTable.GetStringTable(StringTable.TableData.ChatTypeGuild);
                case ChatType.WHIS:
                    return StringTable.GetStringTable(StringTable.TableData.ChatTypeWhisper);
                case ChatType.PARTY:
                    return StringTable.GetStringTable(StringTable.TableData.ChatTypeParty);
                case ChatType.ALLIANCE:
                    return StringTable.GetStringTable(StringTable.TableData.ChatTypeAlliance);
                case ChatType.SAY:
                    return StringTable.GetStringTable(StringTable.TableData.ChatTypeSay);
                case ChatType.SYSTEM:
                    return StringTable.GetStringTable(StringTable.TableData.ChatTypeSystem);
                case ChatType.LINE:
                    return StringTable.GetStringTable(StringTable.TableData.ChatTypeLine);
                case ChatType.TWITTER:
                    return StringTable.GetStringTable(StringTable.TableData.ChatTypeTwitter);
                default:
                    return string.Empty;
            }
        }
    }
}
