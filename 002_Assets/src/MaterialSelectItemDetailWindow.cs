/*
 * Shows the details of a weapon or armor item offered as a material and reports the player's
 * choice through a callback. A Create overload instantiates the prefab under the 2D UI root,
 * stores the callback and calls SetInfo. SetInfo records the item's unique number and fills labels
 * and sprites once an ItemDescription coroutine hands back the description, with a connect dialog
 * shown while it runs. Select reports Forward with that number, while the Back button and the back
 * key report Back with 0, and each of these destroys the window.
 */
using System.Collections;
using UnityEngine;

public class MaterialSelectItemDetailWindow : UiPanelControl
{
    /// <summary>
    /// Weapon variant; GetComponent expects the instantiated prefab to carry this component.
    /// </summary>
    public static MaterialSelectItemDetailWindow Create(System.Action<GameConstants.WindowResult, long> res, CreateMaterialSelectWindow.WeaponItemInfo info)
    {
        var materialSelectItemDetailWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/CreateWindow/MaterialSelectItemDetailWindow").GetComponent<MaterialSelectItemDetailWindow>();
        materialSelectItemDetailWindow.result = res;
        materialSelectItemDetailWindow.SetInfo(info);
        return materialSelectItemDetailWindow;
    }

    /// <summary>
    /// Armor variant, with the same steps as the weapon one; the two SetInfo overloads differ only
    /// in the info type.
    /// </summary>
    public static MaterialSelectItemDetailWindow Create(System.Action<GameConstants.WindowResult, long> res, CreateMaterialSelectWindow.ArmorItemInfo info)
    {
        var materialSelectItemDetailWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/CreateWindow/MaterialSelectItemDetailWindow").GetComponent<MaterialSelectItemDetailWindow>();
        materialSelectItemDetailWindow.result = res;
        materialSelectItemDetailWindow.SetInfo(info);
        return materialSelectItemDetailWindow;
    }

    protected override void Awake()
    {
        base.Awake();
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Str2307);
        SelectLabel.text = StringTable.GetStringTable(StringTable.TableData.Str2312);
        BackLabel.text = StringTable.GetStringTable(StringTable.TableData.Str2297);
        // Builds the rank icon display into m_RankRoot, together with m_SlashLabel.
        CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
        SetFocus();
    }

    public void SetInfo(CreateMaterialSelectWindow.WeaponItemInfo info)
    {
        // Stored before the description loads, so Select reports this item even while the
        // coroutine is still running.
        selectUniqyeID = info.bag.itemUniqueNo;
        // Removed only by DeleteConnectDialog at the end of the description callback below.
        CommonUtilBase.CreateConnectDialog();
        base.StartCoroutine(ItemDescription.SetDescription(info.bag, 0, delegate (ItemDescription.ItemDescInfo dec)
        {
            ItemDetailLabel.text = dec.desc;
            ItemNameLabel.text = dec.name;
            ItemEffectLabel.text = dec.param;
            AtlasResources.inst.SetItemSpriteAtlas(ItemTexture, dec.iconPath);
            // The frame uses the item sprite's atlas so that the frame sprite name is looked up in
            // that same atlas.
            FrameTexture.atlas = ItemTexture.atlas;
            FrameTexture.spriteName = dec.iconwakuName;
            CommonParts.SetDescription(dec);
            // An empty attribute icon name hides the element icon instead of showing a blank
            // sprite.
            if (dec.attIconName != string.Empty)
            {
                ElementIcon.enabled = true;
                ElementIcon.spriteName = dec.attIconName;
            }
            else
            {
                ElementIcon.enabled = false;
            }
            // The collider is enabled only when the scaled text height exceeds the window height
            // minus 10; e.g. relative height 5 × scale 20 = 100 against window scale 120 gives 100
            // ≤ 110, so it stays disabled.
            if (ItemDetailLabel.relativeSize.y * ItemDetailLabel.transform.localScale.y <= DetailWindow.transform.localScale.y - 10f)
            {
                DetailWindow.GetComponent<Collider>().enabled = false;
            }
            else
            {
                DetailWindow.GetComponent<Collider>().enabled = true;
            }
            CommonUtilBase.DeleteConnectDialog();
        }));
    }

    public void SetInfo(CreateMaterialSelectWindow.ArmorItemInfo info)
    {
        selectUniqyeID = info.bag.itemUniqueNo;
        CommonUtilBase.CreateConnectDialog();
        base.StartCoroutine(ItemDescription.SetDescription(info.bag, 0, delegate (ItemDescription.ItemDescInfo dec)
        {
            ItemDetailLabel.text = dec.desc;
            ItemNameLabel.text = dec.name;
            ItemEffectLabel.text = dec.param;
            AtlasResources.inst.SetItemSpriteAtlas(ItemTexture, dec.iconPath);
            FrameTexture.atlas = ItemTexture.atlas;
            FrameTexture.spriteName = dec.iconwakuName;
            CommonParts.SetDescription(dec);
            if (dec.attIconName != string.Empty)
            {
                ElementIcon.enabled = true;
                ElementIcon.spriteName = dec.attIconName;
            }
            else
            {
                ElementIcon.enabled = false;
            }
            if (ItemDetailLabel.relativeSize.y * ItemDetailLabel.transform.localScale.y <= DetailWindow.transform.localScale.y - 10f)
            {
                DetailWindow.GetComponent<Collider>().enabled = false;
            }
            else
            {
                DetailWindow.GetComponent<Collider>().enabled = true;
            }
            CommonUtilBase.DeleteConnectDialog();
        }));
    }

    public override void OnChildClick(GameObject component)
    {
        // Routes each click through OnClickTask as a coroutine.
        base.StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component)
    {
        // Dispatch uses the clicked GameObject's name, and any other name does nothing.
        switch (component.name)
        {
            case "SelectButton":
                // Forward carries the unique number stored by SetInfo.
                result(GameConstants.WindowResult.Forward, selectUniqyeID);
                Destroy(gameObject);
                break;
            case "BackButton":
                // Back always carries 0 rather than an item number.
                result(GameConstants.WindowResult.Back, 0L);
                Destroy(gameObject);
                break;
        }
        yield break;
    }

    public override void OnBackKey()
    {
        // The back key behaves the same as the Back button.
        result(GameConstants.WindowResult.Back, 0L);
        Destroy(this.gameObject);
    }

    private void SetFocus()
    {
        // Cursor focus order is the detail area, then the Select button and then the Back button;
        // both buttons are reached as the parents of their labels.
        var list = new System.Collections.Generic.List<GameObject>();
        list.Add(DetailWindow);
        list.Add(SelectLabel.transform.parent.gameObject);
        list.Add(BackLabel.transform.parent.gameObject);
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
        // The cancel key moves the cursor to Back instead of closing the window.
        m_FocusCom.onCancelKeyAction = delegate
        {
            m_FocusCom.SelectObject(BackLabel.transform.parent.gameObject, false);
        };
    }

    [SerializeField]
    private UILabel TitleLabel;

    [SerializeField]
    private UILabel SelectLabel;

    [SerializeField]
    private UILabel BackLabel;

    [SerializeField]
    private UILabel ItemNameLabel;

    [SerializeField]
    private UILabel ItemEffectLabel;

    [SerializeField]
    private UISprite ItemTexture;

    [SerializeField]
    private UISprite FrameTexture;

    [SerializeField]
    private UISprite ElementIcon;

    [SerializeField]
    private UIGrid m_RankRoot;

    [SerializeField]
    private UILabel m_SlashLabel;

    [SerializeField]
    private UILabel ItemDetailLabel;

    [SerializeField]
    private GameObject DetailWindow;

    /// <summary>
    /// Set by SetInfo and returned by a Select click.
    /// </summary>
    private long selectUniqyeID;

    protected ItemBarCommonParts CommonParts;

    private System.Action<GameConstants.WindowResult, long> result;

    private UIFocusableComponent m_FocusCom;
}
