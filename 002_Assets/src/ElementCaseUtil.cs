/// <summary>
/// Static helpers for the element case. Two methods read configurable numbers from constData and
/// fall back to built-in defaults, one decides whether the feature is unlocked for the player, and
/// ChangeElementBar rewrites an item bar to show its fixed element and the crystal icon.
/// </summary>
public sealed class ElementCaseUtil
{
    public static int GetElementCaseReleaseLv() {
        var constData = GlobalResources.instance.constData.Find(GameConstants.ELEMENTCASE_RELEASE_LV);
        // A missing constant gives level 20; a value that is present but not an integer makes
        // int.Parse throw.
        return constData != null ? int.Parse(constData.value[0]) : 20;
    }
    public static int GetElementCaseLimitExtend() {
        var constData = GlobalResources.instance.constData.Find(GameConstants.ELEMENTCASE_LIMIT_EXTEND_MAX);
        // A missing constant gives a limit of 50; the select menu compares the case capacity
        // against this limit to decide whether to offer expansion.
        return constData != null ? int.Parse(constData.value[0]) : 50;
    }
    public static bool ElementCaseEnableCheck() {
        // The feature unlocks at the release level or after any reincarnation. At the default
        // level of 20, level 15 with reincarnationCount 1 passes, while level 15 with 0 fails.
        return PlayerController.inst.playerStatus.level >= ElementCaseUtil.GetElementCaseReleaseLv() || PlayerController.inst.playerStatus.reincarnationCount > 0;
    }

    /// <summary>
    /// 属性アイテムの振り分けが行われた場合のバーに属性の表記を追加する
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="elementCaseItemInfo"></param>
    public static void ChangeElementBar(ItemBarBase bar, ElementCaseManager.ElementCaseItemInfo elementCaseItemInfo)
    {
        var result = string.Empty;

        var element = GlobalResources.instance.itemData.find(elementCaseItemInfo.Bag.Value.itemNo);
        // Without item data or a fixed element, the default Unattributed1 is the value tested
        // below.
        ElementType elm = ElementType.Unattributed1;

        if (element != null)
        {
            result = element.jpName;
            var fixelm = element.GetElementFixEquipElement();
            if (fixelm != null)
            {
                elm = fixelm.GetElementType();
            }
        }

        //属性名のためのstring
        var elementTypeString = string.Empty;
        // Only the element value mod 10 is compared with the six members ending in 1; when none
        // matches, the suffix stays empty.
        switch ((ElementType)((int)elm % 10))
        {
            case ElementType.Fire1:
                elementTypeString = StringTable.GetStringTable((StringTable.TableData)5527);
                break;
            case ElementType.Water1:
                elementTypeString = StringTable.GetStringTable((StringTable.TableData)5528);
                break;
            case ElementType.Earth1:
                elementTypeString = StringTable.GetStringTable((StringTable.TableData)5529);
                break;
            case ElementType.Wind1:
                elementTypeString = StringTable.GetStringTable((StringTable.TableData)5530);
                break;
            case ElementType.Light1:
                elementTypeString = StringTable.GetStringTable((StringTable.TableData)5531);
                break;
            case ElementType.Dark1:
                elementTypeString = StringTable.GetStringTable((StringTable.TableData)5532);
                break;
        }

        //かぶってるかもしれないので、部分文字列をそのまま置き換え
        if (result != string.Empty)
        {
            var changeResult = result + elementTypeString;
            // The suffix is inserted after every occurrence of the item name in the label: a name
            // of "Sword" in "Sword +3" becomes the name plus the suffix, followed by " +3". An
            // unknown item leaves the text unchanged.
            bar.NameLabel.text = bar.NameLabel.text.Replace(result, changeResult);
        }

        //専用元素であることを示す水晶アイコン
        AtlasResources.inst.SetItemSpriteAtlas(bar.IconSprite, "crysta");
        bar.IconWaku.atlas = bar.IconSprite.atlas;
    }

}
