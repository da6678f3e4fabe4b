/*
 * Configures one chat filter toggle from its serialized chat type. On Awake it fills the label
 * with the localized channel name, then tints the label, image, check mark and background with
 * that channel's color from ChatTypeInfo.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// チャットフィルターボタンのイベント処理
/// </summary>
public class ChatFilterCheckButton : MonoBehaviour
{
    [SerializeField]
    ChatType _type;
    [SerializeField]
    UILabel _label;
    [SerializeField]
    Image _image;
    [SerializeField]
    UISprite _check;
    [SerializeField]
    UISprite _back;

    /// <summary>
    /// Cached table entry, filled on the first read of info.
    /// </summary>
    ChatTypeInfo _info;

    public ChatType type { get { return _type; } }
    UILabel label { get { return _label; } }
    Image image { get { return _image; } }
    UISprite check { get { return _check; } }
    UISprite back { get { return _back; } }

    /// <summary>
    /// The lookup runs once and is then cached, but while it yields null, every access repeats it.
    /// Awake reads info.color, so _type must be a type present in the ChatTypeInfo table.
    /// </summary>
    public ChatTypeInfo info { get { return _info = _info ?? ChatTypeInfo.GetChatTypeInfo(type); } }

    void Awake()
    {
        label.text = GetText(type);
        label.color = info.color;
        image.color = info.color;
        check.color = info.color;
        back.color = info.color;
    }

    /// <summary>
    /// Only the eight filterable channels have a label. Any other type, for example GAME_MASTER or
    /// ANNOUNCE, yields an empty string.
    /// </summary>
    public static string GetText(ChatType type)
    {
        switch (type)
        {
            case ChatType.SHOUT:
                return StringTable.GetStringTable(StringTable.TableData.CHAT_FILTER_SHOUT);
            case ChatType.GUILD:
                return StringTable.GetStringTable(StringTable.TableData.CHAT_FILTER_GUILD);
            case ChatType.WHIS:
                return StringTable.GetStringTable(StringTable.TableData.CHAT_FILTER_WHIS);
            case ChatType.PARTY:
                return StringTable.GetStringTable(StringTable.TableData.CHAT_FILTER_PARTY);
            case ChatType.ALLIANCE:
                return StringTable.GetStringTable(StringTable.TableData.CHAT_FILTER_ALLIANCE);
            case ChatType.SAY:
                return StringTable.GetStringTable(StringTable.TableData.CHAT_FILTER_SAY);
            case ChatType.WORLD:
                return StringTable.GetStringTable(StringTable.TableData.CHAT_FILTER_WORLD);
            case ChatType.SYSTEM:
                return StringTable.GetStringTable(StringTable.TableData.CHAT_FILTER_SYSTEM);
        }

        return string.Empty;
    }
}
