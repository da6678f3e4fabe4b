/*
 * A modal window for choosing how many of one item to deposit into or withdraw from a guild
 * storage, sending that request to the server and showing the result. SetInfo fills the labels and
 * mode and then sizes the detail-text scroll bar through CalcScroll. NumberChange and CountCheck
 * keep itemNum between 1 and the item's held count while showing or hiding the up and down
 * buttons. OkExec hides the window and runs DepositTask or DrawerTask, and both finish by calling
 * GuildGarageManager's BarParentInit and GarageWindowMove. Every frame, Update calls CalcThumbPos
 * to keep the slider and the detail label's position in step.
 */
using UnityEngine;
using System.Collections;

public class GuildGarageInputExec : MonoBehaviour {
    /// <summary>
    /// Selects both the title and button texts in SetInfo and which server call OkExec runs.
    /// </summary>
    public enum GarageKind {
        Deposit,
        Drawer
    };

    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private UILabel OkButtonLabel;
    [SerializeField]
    private UILabel itemDetailLabel;
    [SerializeField]
    private InputCheck itemNumInput;
    [SerializeField]
    private UILabel itemNameLabel;
    [SerializeField]
    private UILabel itemEffectLabel;
    [SerializeField]
    private GameObject upButton;
    [SerializeField]
    private GameObject downButton;
    [SerializeField]
    private UISprite itemImage;
    [SerializeField]
    private UISlider m_slider;
    [SerializeField]
    private GameObject m_thumb;
    [SerializeField]
    private UISlicedSprite m_sliderBack;
    [SerializeField]
    private GameObject m_barWindow;

    /// <summary>
    /// Height of the bar background divided by the detail text's height; 1 or more means the text
    /// fits and no scrolling is needed.
    /// </summary>
    private float m_sliderRate;
    private bool thumbPress;
    /// <summary>
    /// Local Y of the detail label when scrolled to the top; scroll offsets are measured from this
    /// value.
    /// </summary>
    private float m_startLabelPosY = 102f;
    /// <summary>
    /// Chosen quantity, kept within 1 to m_itemInfo.m_itemNum by NumberChange and CountCheck.
    /// </summary>
    private int itemNum = 1;
    private ItemInfo m_itemInfo;
    private GarageKind m_garageKind;

    private void Awake() {
        // The whole hierarchy starts inactive, so the window stays hidden until something
        // activates it.
        gameObject.AddComponent<GuildGarageInputWindow>();
        CommonUtilBase.SetActiveRecursively(gameObject, false);
    }

    private void Update() {
        // Runs each frame so that dragging the thumb or the text keeps the other in step.
        CalcThumbPos();
    }

    public void SetInfo(GarageKind in_kind, ItemInfo in_itemInfo, string in_detailText, string in_itemEffect) {
        m_garageKind = in_kind;
        m_itemInfo = in_itemInfo;
        // The quantity starts at the full held count, which is why the up button is hidden just
        // below.
        itemNum = m_itemInfo.m_itemNum;
        itemNumInput.text = itemNum.ToString();
        itemDetailLabel.text = in_detailText;
        itemNameLabel.text = m_itemInfo.m_itemName;
        itemEffectLabel.text = in_itemEffect;
        itemImage.spriteName = m_itemInfo.m_itemTexture;
        CommonUtilBase.SetActiveRecursively( upButton, false );
        if ( m_garageKind == GarageKind.Deposit ) {
            titleLabel.text = "預け入れ";
            OkButtonLabel.text = "預ける";
        } else {
            titleLabel.text = "引き出し";
            OkButtonLabel.text = "引き出す";
        }
        // Must run after the detail text is set, because CalcScroll reads the label's
        // relativeSize.
        CalcScroll();
        // The collider is off when the text fits within the window height minus a 10-unit margin,
        // e.g. text 80 and window 100 gives 80 <= 90, so it is disabled.
        if (itemDetailLabel.relativeSize.y * itemDetailLabel.transform.localScale.y <= m_barWindow.transform.localScale.y - 10) {
            m_barWindow.GetComponent<Collider>().enabled = false;
        } else {
            m_barWindow.GetComponent<Collider>().enabled = true;
        }
        GuildGarageManager.m_inst.m_equipElementData = null;
    }

    /// <summary>
    /// True raises the count and false lowers it; either press re-enables the opposite button. E.g.
    /// held 3, itemNum 2, up gives 3 and hides the up button.
    /// </summary>
    public void NumberChange(bool in_UpDownFlag) {
        //  アイテム数増やす
        if (in_UpDownFlag == true) {
            //  アクティブかどうか
            if (downButton.activeInHierarchy == false) {
                CommonUtilBase.SetActiveRecursively(downButton, true);
            }
            //  最大数かどうか
            if (itemNum < m_itemInfo.m_itemNum) {
                itemNum++;
                itemNumInput.text = itemNum.ToString();
                if (itemNum == m_itemInfo.m_itemNum) {
                    CommonUtilBase.SetActiveRecursively(upButton, false);
                }
            } else {
                // Already at the maximum, so the press only hides the up button if it is still
                // showing.
                if (upButton.activeInHierarchy == true) {
                    CommonUtilBase.SetActiveRecursively( upButton, false );
                }
            }
        }
        //  アイテム数減らす
        else {
            //  アクティブかどうか
            if (upButton.activeInHierarchy == false) {
                CommonUtilBase.SetActiveRecursively(upButton, true);
            }
            // The lower bound is 1, so a request for zero items can't be chosen here.
            if (itemNum > 1) {
                itemNum--;
                itemNumInput.text = itemNum.ToString();
                if (itemNum == 1) {
                    CommonUtilBase.SetActiveRecursively( downButton, false );
                }
            } else {
                if (downButton.activeInHierarchy == true) {
                    CommonUtilBase.SetActiveRecursively( downButton, false );
                }
            }
        }
    }

    /// <summary>
    /// Parses typed text and clamps it, e.g. with 5 held, typing 9 gives 5 and hides up, typing 0
    /// or -3 gives 1 and hides down, and non-numeric text gives 1.
    /// </summary>
    public void CountCheck() {
        int wInputNum;
        if ( int.TryParse( itemNumInput.text, out wInputNum ) ) {
            if (wInputNum >= m_itemInfo.m_itemNum) {
                wInputNum = m_itemInfo.m_itemNum;

                if (upButton.activeInHierarchy == true) {
                    CommonUtilBase.SetActiveRecursively( upButton, false );
                }
            } else if (wInputNum <= 1) {
                wInputNum = 1;

                if (downButton.activeInHierarchy == true) {
                    CommonUtilBase.SetActiveRecursively( downButton, false );
                }
            }

            itemNum = wInputNum;
            itemNumInput.text = itemNum.ToString();
        } else {
            itemNum = 1;
            itemNumInput.text = itemNum.ToString();
            if (downButton.activeInHierarchy == true) {
                CommonUtilBase.SetActiveRecursively( downButton, false );
            }
        }
    }

    /// <summary>
    /// Children are hidden before the server call so the window can't be used meanwhile; callers
    /// must run this as a coroutine.
    /// </summary>
    public IEnumerator OkExec() {
        WindowOnOff(false);
        if ( m_garageKind == GarageKind.Deposit ) {
            yield return DepositTask();
        } else {
            yield return DrawerTask();
        }
    }

    private IEnumerator DepositTask() {
        // Starts as a failure and is replaced by the callback's result, so if no result arrives
        // the default branch is taken.
        ServerApiResult retval = ServerApiResult.Fail_Server;
        yield return CommonApi.MoveToGuildGarageStart((p_data) => { retval = p_data; }, m_itemInfo.m_itemUniqueID, itemNum);
        // The result window is created before the switch, and each case only sets its text.
        GameObject panel = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/OkWindow");
        OkWindowExec okWindow = panel.GetComponent<OkWindowExec>();

        switch (retval) {
            case ServerApiResult.GAMEAPIRESULT_OK:
                GuildGarageManager.m_inst.isGarageTouch = true;
                okWindow.SetLabel("預け入れ", m_itemInfo.m_itemName + "×" + itemNum + "\nを倉庫に預けました。");
                // For usable items the shortcut entry is refreshed, since their held count has
                // changed.
                if (m_itemInfo.m_itemKind == (byte)ItemElementBase.NewItemKind.USE) {
                    yield return ShortCutManager.m_inst.ItemShortCutUpdate( m_itemInfo.m_itemNo );
                }
                break;
            case ServerApiResult.Fail_NotServer:
                okWindow.SetLabel("預け入れ", "倉庫預けに失敗しました。");
                break;
            case ServerApiResult.Fail_FREE_ITEM_MAX:
                okWindow.SetLabel("預け入れ", "倉庫がいっぱいで預けることができません。");
                break;
            default:
                okWindow.SetLabel("預け入れ", "倉庫預けに失敗しました。");
                break;
        }
        // Waits until the result window is destroyed, i.e. closed, before refreshing the garage
        // list.
        while (panel != null) {
            yield return null;
        }
        GuildGarageManager.m_inst.BarParentInit();
        GuildGarageManager.m_inst.GarageWindowMove();
    }

    private IEnumerator DrawerTask() {
        ServerApiResult retval = ServerApiResult.Fail_Server;
        // Unlike deposit, each message comes from a yielded CreateOkWindowTask, so the list
        // refresh waits for that window.
        yield return CommonApi.MoveFromGuildGarageStart((p_data) => { retval = p_data; }, m_itemInfo.m_itemUniqueID , itemNum);

        switch( retval ) {
            case ServerApiResult.Fail_CountOver:
                yield return GuildManager.CreateOkWindowTask("引き出し", "最大スタック数を越えています。");
                break;
            case ServerApiResult.Fail_FREE_ITEM_MAX:
                yield return GuildManager.CreateOkWindowTask("引き出し", "アイテムバッグ枠がいっぱいで\n引き出すことができません。");
                break;
            case ServerApiResult.Fail_WEIGHT_ITEM_MAX:
                yield return GuildManager.CreateOkWindowTask("引き出し", "アイテムバッグの重量がいっぱいで\n引き出すことができません。");
                break;
            case ServerApiResult.Fail_NotServer:
                yield return GuildManager.CreateOkWindowTask("引き出し", "アイテムバッグの引き出しに失敗しました");
                break;

            case ServerApiResult.GAMEAPIRESULT_OK:
                GuildGarageManager.m_inst.isGarageTouch = true;
                yield return GuildManager.CreateOkWindowTask("引き出し", m_itemInfo.m_itemName + "×" + itemNum + "\nを倉庫から引き出しました。");
                if (m_itemInfo.m_itemKind == (byte)ItemElementBase.NewItemKind.USE) {
                    yield return ShortCutManager.m_inst.ItemShortCutUpdate(m_itemInfo.m_itemNo);
                }
                break;
            case ServerApiResult.Fail_Server:
                yield return GuildManager.CreateOkWindowTask("引き出し", "最大スタック数を越えています。");
                break;
            // Other results show no message, but the list is still refreshed.
            default:
                break;
        }
        GuildGarageManager.m_inst.BarParentInit();
        GuildGarageManager.m_inst.GarageWindowMove();
    }

    void WindowOnOff(bool in_switchFlag) {
        // Only direct children are toggled; the root stays active so this MonoBehaviour's running
        // coroutine is not stopped by Unity.
        for (int i = 0; i < transform.childCount; ++i) {
            GameObject obj = transform.GetChild(i).gameObject;
            CommonUtilBase.SetActiveRecursively(obj, in_switchFlag);
        }
    }

    //  スクロールが必要かどうか
    void CalcScroll() {
        //  バーの大きさ
        float sliderHeight = m_sliderBack.transform.localScale.y;
        //  中のテキストに対してバーが何割大きいか
        m_sliderRate = sliderHeight / (itemDetailLabel.transform.localScale.y * itemDetailLabel.relativeSize.y);
        //  スクロールが不必要だったら
        if (1.0f <= m_sliderRate) {
            //  スクロールバー自体の大きさをバーの背景の大きさと同じにする
            m_thumb.transform.localScale = new Vector3(m_thumb.transform.localScale.x, m_sliderBack.transform.localScale.y);
            //  ドラッグ専用バーの高さを0に
            Vector2 fullSize = m_slider.fullSize;
            // fullSize.y stays non-zero because CalcThumbPos divides by it.
            fullSize.y = 1;
            m_slider.fullSize = fullSize;
            //  ラベルは開始座標から
            itemDetailLabel.transform.localPosition = new Vector3(itemDetailLabel.transform.localPosition.x, m_startLabelPosY, itemDetailLabel.transform.localPosition.z);
            //  スクロールバー関係を非表示にする
            CommonUtilBase.SetActiveRecursively(m_slider.gameObject, false);
        } else {
            // E.g. background 200 and text 400 give rate 0.5, a thumb of 100 and a drag range of
            // 100.
            CommonUtilBase.SetActiveRecursively(m_slider.gameObject, true);
            //  サムの大きさをセットする
            m_thumb.transform.localScale = new Vector3(m_thumb.transform.localScale.x, m_sliderBack.transform.localScale.y * m_sliderRate);
            //  ドラッグ専用バーの大きさを決める
            Vector2 fullSize = m_slider.fullSize;
            // The thumb can travel only the background height minus its own height.
            fullSize.y = m_sliderBack.transform.localScale.y - m_thumb.transform.localScale.y;
            m_slider.fullSize = fullSize;
            //  Labelを先頭にセット
            itemDetailLabel.transform.localPosition = new Vector3(itemDetailLabel.transform.localPosition.x, m_startLabelPosY, -1f);
        }
    }

    //  サムの位置計算
    void CalcThumbPos() {
        if (thumbPress == false) {
            // With the thumb not held, the slider follows the label, e.g. label moved from 102 to
            // 152, fullSize.y 100 and rate 0.5 give -(102 - 152) / 100 * 0.5 = 0.25.
            m_slider.sliderValue = -(m_startLabelPosY - itemDetailLabel.transform.localPosition.y) / m_slider.fullSize.y * m_sliderRate;
        } else {
            // With the thumb held, the slider value maps 0 to 1 onto a label offset of 0 to the
            // text height minus the background height, e.g. text 400, background 200 and value
            // 0.25 give 102 + 50 = 152.
            float pos = m_slider.sliderValue *
                ((itemDetailLabel.relativeSize.y * itemDetailLabel.transform.localScale.y) - m_sliderBack.transform.localScale.y) + m_startLabelPosY;
            itemDetailLabel.transform.localPosition = new Vector3(itemDetailLabel.transform.localPosition.x, pos, itemDetailLabel.transform.localPosition.z);
        }
    }
}
