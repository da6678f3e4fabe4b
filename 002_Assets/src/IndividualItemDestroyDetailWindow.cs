/*
 * Shows the details of one bag entry picked for destruction and lets the player choose how many to
 * discard. Create instantiates the prefab and links it to the owning bag window. Awake fills the
 * fixed labels and builds the confirmation text from the configured revival item's weight. SetInfo
 * loads the item's description asynchronously under a connecting dialog and resets the panel and
 * counter. The destroy button opens a yes/no dialog, and only a yes hands the bag and current
 * count to the bag window's DestroySelect, while GetFocusObjList supplies the controls in focus
 * order.
 */
using System.Collections.Generic;
using UnityEngine;

public class IndividualItemDestroyDetailWindow : UiPanelControl
{
    /*-----------------------------------------------*/
    // インスペクター
    /*-----------------------------------------------*/

    /// <summary>タイトルラベル</summary>
    [SerializeField]
    private UILabel m_TitleLabel;

    /// <summary>破棄ボタンラベル</summary>
    [SerializeField]
    private UILabel m_DestroyButtonLabel;

    /// <summary>数量ラベル</summary>
    [SerializeField]
    private UILabel m_CountTextLabel;

    /// <summary>説明文ラベル</summary>
    [SerializeField]
    private UILabel m_MassegeTextLabel;

    /// <summary>アイテム名ラベル</summary>
    [SerializeField]
    private UILabel m_ItemNameLabel;

    /// <summary>アイテムテクスチャ</summary>
    [SerializeField]
    private UISprite m_ItemTexture;

    /// <summary>枠テクスチャ</summary>
    [SerializeField]
    private UISprite m_FrameTexture;

    /// <summary>アイテム説明ラベル</summary>
    [SerializeField]
    private UILabel m_ItemDetailLabel;

    /// <summary>アイテム効果ラベル</summary>
    [SerializeField]
    private UILabel m_ItemEffectLabel;

    /// <summary>属性アイコン</summary>
    [SerializeField]
    private UISprite m_ElementIcon;

    /// <summary>レアグリッド</summary>
    [SerializeField]
    private UIGrid m_RankRoot;
    
    /// <summary>レア区切り線</summary>
    [SerializeField]
    private UILabel m_SlashLabel;

    /// <summary>カウンタ入力コンポーネント</summary>
    [SerializeField]
    private CountInput m_CountInput;

    /// <summary>透過表示用のパネル</summary>
    [SerializeField]
    private UIPanel m_ParentPanel;
    
    /// <summary>スクロールバーウィンドウ本体</summary>
    [SerializeField]
    private GameObject m_BarWindow;
    /*-----------------------------------------------*/
    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, 40f, 0f);
    /// <summary>
    /// SetInfo restores this position and clip area over whatever a caller applied earlier, so each
    /// call starts the panel from the same place.
    /// </summary>
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 430, 280f);

    /// <summary> 選択バッグ情報</summary>
    private InventoryListResponsePacket.Bag m_Bag;

    /// <summary>個別アイテム破棄親子パネル</summary>
    private IndividualItemDestroyBagWindow m_IndividualBagWindow;

    /// <summary>アイテム表示共通コンポーネント</summary>
    protected ItemBarCommonParts CommonParts;

    /// <summary>
    /// パネルの作成
    /// </summary>
    /// <param name="bag">親子パネル</param>
    /// <returns></returns>
    public static IndividualItemDestroyDetailWindow Create(IndividualItemDestroyBagWindow bag)
    {
        var window = CommonApiBase.CreateUi("UI Root (2D)", "ui/ReturnHomePointDialog/IndividualItemDestroyDetailWindow").GetComponent<IndividualItemDestroyDetailWindow>();
        // m_IndividualBagWindow is set only here, and the yes branch of OnClickTask calls
        // DestroySelect on it.
        window.m_IndividualBagWindow = bag;

        return window;
    }

    protected override void Awake()
    {
        base.Awake();

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Common_IndividualItemDestroy);
        m_DestroyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Common_Destroy);
        m_CountTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Common_DestroySuryo);

        // Stays hidden until a loaded description supplies an element icon name in SetInfo.
        m_ElementIcon.enabled = false;

        // コモンパーツのラベルを置き換える
        CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);

        // メッセージ変更
        var constEle = GlobalResources.instance.constData.Find(GameConstants.REVIVAL_ITEM_NO);
        // The confirmation message depends on the revival item's weight: the first value of the
        // REVIVAL_ITEM_NO constant is parsed as an item number and looked up in item data. If the
        // constant entry is missing, the label keeps its prefab text; if the item is missing, the
        // label is cleared.
        if (constEle != null)
        {
            var itemNo = int.Parse(constEle.value[0]);

            var itemEle = GlobalResources.instance.itemData.find(itemNo);
            if (itemEle != null)
            {
                // The item's weight fills the placeholder of the localized confirmation text.
                m_MassegeTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.Common_IndividualItemDestroyKakunintext), itemEle.weight);
            }
            else
            {
                m_MassegeTextLabel.text = string.Empty;
            }
        }
   
    }

    /// <summary>
    /// シーンで入力される値
    /// </summary>
    public void SetInfo(InventoryListResponsePacket.Bag in_Bag)
    {
        // The connecting dialog opened here is closed only at the end of the description callback,
        // so it stays up while the description loads.
        CommonUtilBase.CreateConnectDialog();
        m_Bag = in_Bag;

        // アイテムの説明・アイテム名・効果文の取得
        StartCoroutine(ItemDescription.SetDescription(m_Bag,0, (ItemDescription.ItemDescInfo dec) =>
        {
            // Runs when the description coroutine delivers its result, which may be after the
            // counter and panel reset at the end of SetInfo.
            m_ItemDetailLabel.text = dec.desc;
            m_ItemNameLabel.text = dec.name;
            m_ItemEffectLabel.text = dec.param;

            // テクスチャセット
            AtlasResources.inst.SetItemSpriteAtlas(m_ItemTexture, dec.iconPath);
            // The frame shares the item icon's atlas, so it must be assigned after
            // SetItemSpriteAtlas has set that atlas.
            m_FrameTexture.atlas = m_ItemTexture.atlas;
            m_FrameTexture.spriteName = dec.iconwakuName;

            CommonParts.SetDescription(dec);
            // An empty attribute icon name means no element, so the icon is hidden instead of
            // keeping a previous item's sprite.
            if (dec.attIconName != string.Empty)
            {
                m_ElementIcon.enabled = true;
                m_ElementIcon.spriteName = dec.attIconName;
            }
            else
            {
                m_ElementIcon.enabled = false;
            }

            // 説明表示の上限以下の場合、スクロールをさせない
            if (m_ItemDetailLabel.relativeSize.y * m_ItemDetailLabel.transform.localScale.y <= m_BarWindow.transform.localScale.y - 10)
            {
                // The description's shown height is its relative height times its scale, compared
                // with the bar window height minus 10. For example, 5 times 38 gives 190, which
                // fits a bar of 200 (limit 190), so the collider is turned off and scrolling
                // stops; 191 would turn it on.
                m_BarWindow.GetComponent<Collider>().enabled = false;
            }
            else
            {
                m_BarWindow.GetComponent<Collider>().enabled = true;
            }

            CommonUtilBase.DeleteConnectDialog();
        }));


        // 透過値初期化（外でセットされた透過値をリセット）
        m_ParentPanel.transform.localPosition = DEFAULT_PANEL_POS;
        m_ParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;
        // The count runs from 1 to the stack size and starts at the maximum, so the whole stack is
        // selected by default; a bag of 5 gives 1 to 5, starting at 5.
        m_CountInput.MinCnt = 1;
        m_CountInput.MaxCnt = m_Bag.itemCount;
        m_CountInput.NowCnt = m_Bag.itemCount;
    }

    /// <summary>
    /// ボタンの該当を行う
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        // Clicks are handled in a coroutine, although OnClickTask never waits and ends with yield
        // break.
        StartCoroutine(OnClickTask(component));
    }

    private System.Collections.IEnumerator OnClickTask(GameObject component)
    {
        // Dispatch is by the clicked object's name; only "DestroyButton" does anything.
        switch (component.name)
        {
                // 破棄ボタン
            case "DestroyButton":
                // The item name and count are joined as "name x count", so a name N and count 3
                // give "N x 3", which fills the first text, followed by the second text on a new
                // line.
                var text = string.Format(StringTable.GetStringTable(StringTable.TableData.Common_DestroyKakuninText), (m_ItemNameLabel.text) + " x " + m_CountInput.NowCnt) +
                           "\n" + StringTable.GetStringTable(StringTable.TableData.Common_DestroyKakuninText2);

                var destroyYesNo = YesNoExec.Create(
                    (res) =>
                    {
                        // Only a yes answer reports the destruction, and the count is read when
                        // the answer arrives, not when the dialog opened.
                        if (res == true)
                        {
                            m_IndividualBagWindow.DestroySelect(this.m_Bag, m_CountInput.NowCnt);
                        }
                    },
                    StringTable.GetStringTable(StringTable.TableData.Common_DestroyTitle),
                    text);
                var pos = destroyYesNo.transform.localPosition;
                // Only z is replaced, setting the dialog to -650 on that axis while keeping its x
                // and y.
                destroyYesNo.transform.localPosition = new Vector3(pos.x, pos.y, -650f);

                break;
        }
        yield break;
    }
    /// <summary>
    /// 選択肢追加
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        // The list order is the focus order: info window, up button, input field, down button,
        // then the destroy button, found as the parent of its label.
        var ret = new List<GameObject>();
        ret.Add(transform.Find("Disp/InfoWindow").gameObject);
        ret.Add(m_CountInput.transform.Find("UpButton").gameObject);
        ret.Add(m_CountInput.transform.Find("Input").gameObject);
        ret.Add(m_CountInput.transform.Find("DownButton").gameObject);
        ret.Add(m_DestroyButtonLabel.transform.parent.gameObject);
        return ret;
    }
}
