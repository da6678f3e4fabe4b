/*
 * Runs the emotion menu window. Create instantiates it and stores the close callback. Awake builds
 * a fixed pool of emotion bars, wires the page and click callbacks, hides the help button when
 * there is no help entry, and sets up gamepad focus links. The Start coroutine waits on a static
 * flag that EmotionReleaseCheckTask sets, then collects cleared quest ids, filters the emotion
 * data into m_EmotionEleArray and shows page 1. Clicks, directional focus and DetailUpdate all
 * share the selected bar and element, which the shortcut buttons then use. The close button and
 * the back key both restore the main UI, invoke the callback and destroy the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// エモーションメニュー
public class EmotionMenuExec : UiPanelControl
{
    // エモーション選択バー表示最大数
    private readonly int MAX_BAR_COUNT = 10;

    // StringTable
    [SerializeField]
    private UILabel m_LeftTitleLabel;
    [SerializeField]
    private UILabel m_RightTitleLabel;
    [SerializeField]
    private UILabel m_CloseButtonLabel;
    [SerializeField]
    private UILabel m_ShortcutButtonLabel;
    [SerializeField]
    private UILabel m_EmoShortCutButtonLabel;

    // 基礎UI
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField]
    private BarPageControl m_BarPageCtrl;

    // 詳細UI
    [SerializeField]
    private UILabel m_EmotionNameLabel;
    [SerializeField]
    private UISprite m_EmotionTexture;
    [SerializeField]
    private ItemDescPanel m_DescPanel;

    /// <summary>
    /// Deactivated in Awake when no help book entry is found for this window.
    /// </summary>
    [SerializeField]
    private GameObject m_helpBookButton;

    // エモーションリスト
    private EmotionElement[] m_EmotionEleArray;
    // エモーションバーリスト
    private List<EmotionBar> m_BarList;
    // エモーションバーのプレハブ
    private GameObject m_BarPrefab;

    // 選択エモーションバー
    private EmotionBar m_SelectBar;
    // 選択エモーション
    private EmotionElement m_SelectElement;

    // クエストセリフの解放リスト
    private HashSet<int> m_QuestClearNoList;

    // UIフォーカス.
    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Invoked with WindowResult.Close just before the window destroys itself, from either the
    /// close button or the back key.
    /// </summary>
    private Action<GameConstants.WindowResult> m_Result;

    // ヘルプ.
    private HelpBookElement helpBookElement;
    // フォーカス用、ページコントロール要素
    private List<GameObject> bar_pagectrl_list;

    //===============================
    public static EmotionMenuExec Create(Action<GameConstants.WindowResult> result)
    {
        EmotionMenuExec component = CommonApi.CreateUi("UI Root (2D)", "ui/EmotionWindow/EmotionMenuWindow").GetComponent<EmotionMenuExec>();
        // Stored after the UI is created; the callback is read only when the window closes.
        component.m_Result = result;
        return component;
    }

    //========================================
    protected override void LateUpdate()
    {
        base.LateUpdate();

        // m_FocusCom stays null until SetFocus runs at the end of Awake.
        if (m_FocusCom != null)
        {
            // While CurAxis is true, the selection follows the focused object. The bar whose
            // GameObject holds focus becomes the selected bar and fills the detail pane. Focus on
            // a non-bar object leaves the selection as it was.
            if (m_FocusCom.CurAxis == true)
            {
                foreach (var bar in m_BarList)
                {
                    if (m_FocusCom.selectedObject == bar.gameObject)
                    {
                        if (m_SelectBar != null)
                        {
                            m_SelectBar.ChangeColor(false);
                        }
                        bar.ChangeColor(true);
                        m_SelectBar = bar;
                        // Unlike ClickBar, focus is not moved to the shortcut button here, so it
                        // stays on the bar.
                        DetailUpdate(bar.Element);
                        break;
                    }
                }
            }
        }
    }

    protected override void Awake()
    {
        // The main UI stays hidden while this menu is open; only the close paths set it back to
        // true.
        UIManager.MainUIVisible = false;

        base.Awake();

        m_BarList = new List<EmotionBar>();
        // The prefab must be loaded before CreateBar, which instantiates it MAX_BAR_COUNT times.
        m_BarPrefab = (GameObject)Resources.Load("ui/EmotionWindow/EmotionBar");
        m_QuestClearNoList = new HashSet<int>();

        // 文字列取得
        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Emotionmenu_title_left);
        m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Emotionmenu_title_right);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Emotionmenu_btn_close);
        m_ShortcutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Emotionmenu_btn_shortcut);
        m_EmoShortCutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Emotionmenu_btn_emotionshortcut);

        // The bar pool must exist before SetFocus, because the focus list and links index
        // m_BarList[0] and its last entry.
        CreateBar();

        // The page argument is unused: UpdateBar reads m_BarPageCtrl.NowPage itself, refilling the
        // same pooled bars and resetting the scroll.
        m_BarPageCtrl.UpdateFunc = (page) =>
        {
            UpdateBar(true);
        };

        m_ScrollBarPanel.BarClickFunc = (bar) =>
        {
            // Passing true moves focus to the shortcut button after a click.
            ClickBar(bar, true);
        };

        // ヘルプ.
        {
            // A help entry is looked up only if an invite entry exists for this window and is
            // enabled; otherwise helpBookElement stays null.
            var info = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.EmotionMenuExec);
            if (info.HasValue == true)
            {
                if (info.Value.isEnable == true)
                {
                    helpBookElement = GlobalResources.instance.helpBookData.find(info.Value.help_book_id);
                }
            }
            if (helpBookElement == null)
            {
                m_helpBookButton.SetActive(false);
            }
        }


        // SetFocus also fills bar_pagectrl_list; until then UpdateBar skips relinking the page
        // controls.
        SetFocus();
    }

    //===============================
    static bool isCheckdEmotionRelease { get; set; }

    //===============================
    IEnumerator Start()
    {
        // The connect dialog covers all loading in Start and is removed at its end.
        CommonUtil.CreateConnectDialog();

        // 通信完了待ち.
        if (!isCheckdEmotionRelease)
        {
            // The static flag is shared by all instances. It is false only while
            // EmotionReleaseCheckTask has its request pending, so the list is not built until
            // release states are updated.
            yield return new WaitUntil(()=> isCheckdEmotionRelease);
        }

        // エモーションのクエストセリフ表示が発生したか取得する
        yield return CommonApi.QuestClearListStart((arg1) =>
        {
            // On any non-OK result the set stays empty, so every emotion gated by a non-zero
            // clear_quest is hidden unless debug mode or the avatar exception applies.
            if (arg1.result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                foreach (var info in arg1.infoS)
                {
                    m_QuestClearNoList.Add(info.quest_id);
                }
            }
        });

        // 表示エモーションリスト作成
        EmotionElement[] temp = GlobalResources.instance.emotionData.elements;
        List<EmotionElement> list = new List<EmotionElement>();

        // アバター変更
        var avatar = GlobalResources.instance.constData.Find("AvatarSetIconNumber");
        // Reads the first value of the constant as an int, which throws if it is not numeric; -1
        // is used when the constant is absent.
        var avatarChangeEmoNo = avatar != null ? int.Parse(avatar.value[0]) : -1;

        foreach (EmotionElement ele in temp)
        {
            // デバッグ.
            bool is_debug = GlobalResources.instance.emotionData.IsDebugEmotionMode;

            // 表示フィルタ
            if (is_debug || avatarChangeEmoNo == ele.emotion_no ||
                ele.release && (ele.clear_quest == 0 || m_QuestClearNoList.Contains(ele.clear_quest)))
            {
                // && binds tighter than ||, so an emotion is shown in debug mode, when it is the
                // avatar-change emotion, or when it is released and its quest is 0 or cleared. For
                // example, release true with clear_quest 5 shows only if 5 came back from the
                // quest list.
                list.Add(ele);
            }
        }
        // The filtered array keeps the order of emotionData.elements, and bars show it in that
        // order.
        m_EmotionEleArray = list.ToArray();

        // ページ数設定
        m_BarPageCtrl.CalcMaxPage(m_EmotionEleArray.Length, MAX_BAR_COUNT);
        // The page must be set after CalcMaxPage and before UpdateBar, which derives the start
        // index from NowPage.
        m_BarPageCtrl.NowPage = 1;
        UpdateBar(true);

        // 最初のバーを選択して詳細更新
        if (m_BarList.Count > 0)
        {
            // Passing false keeps focus on the first bar instead of moving it to the shortcut
            // button. With no emotions nothing is selected and the detail pane stays unfilled.
            ClickBar(m_BarList[0].gameObject, false);
            this.m_FocusCom.SelectObject(m_BarList[0].gameObject, false);
        }

        CommonUtil.DeleteConnectDialog();
    }

    //========================================
    public static IEnumerator EmotionReleaseCheckTask()
    {
        var constEle = GlobalResources.instance.constData.Find("IsUsedAccountEmotionList");
        // When the constant is missing or its first value is not 1, no request is made and the
        // flag is set at once, so Start does not wait.
        if (constEle == null || int.Parse(constEle.value[0]) != 1)
        {
            isCheckdEmotionRelease = true;
            yield break;
        }

        // Cleared before the request so any Start waiting on the flag blocks until the response
        // has been handled.
        isCheckdEmotionRelease = false;

        yield return CommonApi.AccountEmotionListRequestPacket((emotionId) =>
        {
            // Called once for each emotion id returned for the account, updating release state in
            // the shared emotion data.
            GlobalResources.instance.emotionData.IsReleaseCheck(emotionId);
        });

        isCheckdEmotionRelease = true;
    }

    //========================================
    //バー生成
    private void CreateBar()
    {
        // The pool is created once and reused for every page; UpdateBar only reassigns elements
        // and toggles visibility.
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            EmotionBar emotionBar = CommonApi.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<EmotionBar>();

            // ドラッグによるスクロール
            UIDragPanelContents dragPanelContents = emotionBar.gameObject.GetComponent<UIDragPanelContents>();
            // Lets a drag that starts on a bar scroll the shared scroll panel.
            dragPanelContents.draggablePanel = m_ScrollBarPanel.draggablePanel;


            m_ScrollBarPanel.AddBar(emotionBar.gameObject);
            // Bars start hidden; UpdateBar activates only those that have an element on the
            // current page.
            emotionBar.gameObject.SetActive(false);
            m_BarList.Add(emotionBar);
        }
        // Lays out the newly added bars under the bar root.
        m_ScrollBarPanel.BarRoot.Reposition();
    }

    //バー更新
    private void UpdateBar(bool isScrollReset)
    {
        // The character's shortcut set is used to mark each shown emotion as registered or not.
        Shortcut shortcut = ShortCutManager.m_inst.myCharaShortcut;

        // For page 2 the start index is (2-1)*10 = 10, so bars 0–9 show elements 10–19. With 14
        // elements, bars 0–3 show elements 10–13 and bars 4–9 are hidden.
        int barStartIndex = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
        //フォーカス用
        int current_bar_index = -1;
        for (int index = 0; index < MAX_BAR_COUNT; index++)
        {
            int eleIndex = barStartIndex + index;
            if (eleIndex < m_EmotionEleArray.Length)
            {
                // 要素が存在する場合はバーを表示
                m_BarList[index].gameObject.SetActive(true);
                m_BarList[index].Element = m_EmotionEleArray[eleIndex];
                m_BarList[index].IsShortcutRegist = shortcut.IsShortCut(m_EmotionEleArray[eleIndex]);

                // 表示時にカラー設定を行う
                if (m_SelectElement != null && m_SelectElement.emotion_no == m_EmotionEleArray[eleIndex].emotion_no)
                {
                    m_BarList[index].ChangeColor(true);
                }
                else
                {
                    m_BarList[index].ChangeColor(false);
                }
                //フォーカス用
                current_bar_index = index;
            }
            else
            {
                // 要素が存在しない場合はバーを非表示にする
                m_BarList[index].gameObject.SetActive(false);
            }
        }

        // バーの増減後に、スクロール位置を再設定する
        if (isScrollReset)
        {
            // Callers pass false after shortcut registration so the list keeps its scroll
            // position.
            m_ScrollBarPanel.ScrollReset();
        }

        //フォーカス用、バーの左から、リンク先を再設定
        if ((null != m_FocusCom) && (0 <= current_bar_index) && (null != this.bar_pagectrl_list))
        {
            // With 14 elements on page 2 this is bar 3, so pressing Left on any of the three page
            // controls lands on the last visible bar, not a hidden one.
            var _temp_obj = m_BarList[current_bar_index].gameObject;
            this.m_FocusCom.UpdateItemLinkElem(bar_pagectrl_list[0].gameObject, UIFocusableComponent.PadInputDir.Left, _temp_obj);
            this.m_FocusCom.UpdateItemLinkElem(bar_pagectrl_list[1].gameObject, UIFocusableComponent.PadInputDir.Left, _temp_obj);
            this.m_FocusCom.UpdateItemLinkElem(bar_pagectrl_list[2].gameObject, UIFocusableComponent.PadInputDir.Left, _temp_obj);
        }
    }

    //詳細を変更するために、バーをクリック
    private void ClickBar(GameObject obj, bool isButtonFocus)
    {
        // The clicked object must carry an EmotionBar component.
        EmotionBar clickBar = obj.GetComponent<EmotionBar>();

        // 選択色切り替え
        if (m_SelectBar != null)
        {
            m_SelectBar.ChangeColor(false);
        }
        // The previous bar is cleared first so that only one bar is highlighted.
        clickBar.ChangeColor(true);
        m_SelectBar = clickBar;

        DetailUpdate(clickBar.Element);

        // ボタンにフォーカス
        if (isButtonFocus)
        {
            if (this.m_FocusCom != null)
            {
                // The button GameObject is the label's parent, the same object registered in the
                // focus list.
                this.m_FocusCom.SelectObject(m_ShortcutButtonLabel.transform.parent.gameObject, false);
            }
        }
    }

    //詳細更新
    public void DetailUpdate(EmotionElement ele)
    {
        // m_SelectElement is what the shortcut buttons register and what UpdateBar matches to
        // highlight.
        m_SelectElement = ele;
        m_EmotionNameLabel.text = ele.emotion_name;
        // Every icon is taken from emotion_atlas1, with iconPath as the sprite name.
        m_EmotionTexture.atlas = AtlasResources.inst.emotion_atlas1;
        m_EmotionTexture.spriteName = ele.iconPath;
        m_DescPanel.DescText = ele.emotion_Description;
    }

    //========================================
    //子オブジェクトがクリックされた時に呼ばれる
    public override void OnChildClick(GameObject component)
    {
        // Dispatch is by GameObject name, so these strings must match the child object names in
        // the prefab.
        switch (component.name)
        {
            case "ShortcutButton":
                {
                    // Opens shortcut registration for the selected emotion in Normal mode. This
                    // window is hidden meanwhile; the callback ignores res, reactivates it and
                    // refreshes the registration marks without resetting the scroll.
                    ShortCutRegistExec.Create(
                        ((bool res) => 
                        {
                            this.gameObject.SetActive(true);
                            UpdateBar(false);
                        }),
                        this.m_SelectElement,
                        ShortcutKind.Emotion,
                        ShortcutMode.Normal
                    );
                    this.gameObject.SetActive(false);
                }
                break;
            case "EmoShortCutButton":
                {
                    // Same flow as the shortcut button but with ShortcutMode.Emotion.
                    ShortCutRegistExec.Create(
                        ((bool res) => 
                        {
                            this.gameObject.SetActive(true);
                            UpdateBar(false);
                        }),
                        this.m_SelectElement,
                        ShortcutKind.Emotion,
                        ShortcutMode.Emotion
                    );
                    this.gameObject.SetActive(false);
                }
                break;
            case "CloseButton":
                // The main UI is restored and the caller notified before the window is destroyed.
                UIManager.MainUIVisible = true;
                m_Result.Invoke(GameConstants.WindowResult.Close);
                Destroy(this.gameObject);
                break;

            case "HelpBookButton":
                OnClickHelpBook();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// ヘルプ設定ボタンを押下.
    /// </summary>
    private void OnClickHelpBook()
    {
        // The button is already hidden when no help entry exists; this guard covers any other
        // call.
        if (helpBookElement == null)
        {
            return;
        }
        //ウィンドウを非表示
        gameObject.SetActive(false);
        // The menu is hidden while the help content is shown and reactivated from the help
        // window's callback.
        HelpContentExec.Create((res) =>
        {
            //前画面へ
            gameObject.SetActive(true);
        }, helpBookElement);
    }

    //========================================
    //バックキー
    public override void OnBackKey()
    {
        // The back key is ignored while an overlay panel exists, so it closes the overlay rather
        // than this menu.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }

        // Same close order as the close button.
        UIManager.MainUIVisible = true;
        m_Result.Invoke(GameConstants.WindowResult.Close);

        Destroy(this.gameObject);
    }

    /// <summary>
    /// フォーカスオブジェクトのセットアップ
    /// </summary>
    private void SetFocus()
    {
        // The list starts with the bars, which the ignore condition below relies on.
        List<GameObject> _focusList = this.GetFocusObjList();

        this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(_focusList.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);

        // Default left/right movement is disabled; horizontal moves come from the explicit links
        // below.
        this.m_FocusCom.disableDefaultLRMove = true;

        // The cancel input is mapped to the close button.
        this.m_FocusCom.SetCancelButtonChange(m_CloseButtonLabel.transform.parent.gameObject);

        // バー以外はデフォルト移動を無視
        m_FocusCom.defaultMoveIgnoreCond = (_selobj) =>
        {
            // Objects at index m_BarList.Count or higher (page controls, detail panel and buttons)
            // skip default movement. IndexOf returns -1 for an object not in the list, which
            // counts as a bar.
            return ((_focusList.IndexOf(_selobj) >= m_BarList.Count));
        };

        // 閉じるボタン
        this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_CloseButtonLabel.transform.parent.gameObject,
                                                                    bar_pagectrl_list[0].gameObject,
                                                                    this.m_BarList[0].gameObject,
                                                                    this.m_ShortcutButtonLabel.transform.parent.gameObject,
                                                                    this.m_EmoShortCutButtonLabel.transform.parent.gameObject));
        // ショートカットに登録　ボタン
        this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_ShortcutButtonLabel.transform.parent.gameObject,
                                                                    null,
                                                                    null,
                                                                    this.m_EmoShortCutButtonLabel.transform.parent.gameObject,
                                                                    this.m_CloseButtonLabel.transform.parent.gameObject));
        // エモーションに登録　ボタン
        this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_EmoShortCutButtonLabel.transform.parent.gameObject,
                                                                    null,
                                                                    null,
                                                                    this.m_CloseButtonLabel.transform.parent.gameObject,
                                                                    this.m_ShortcutButtonLabel.transform.parent.gameObject));
        // バー0    
        this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_BarList[0].gameObject,
                                                                    this.m_CloseButtonLabel.transform.parent.gameObject,
                                                                    null,
                                                                    null,
                                                                    null));
    
        // 最後のバー
        GameObject bar10 = this.m_BarList[this.m_BarList.Count - 1].gameObject;
        // The last pooled bar is linked regardless of how many bars the current page shows.
        this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(bar10,
                                                                    null,
                                                                    bar_pagectrl_list[0].gameObject,
                                                                    null,
                                                                    null));
        // << ボタン
        this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(bar_pagectrl_list[0].gameObject,
                                                                    bar10,
                                                                    this.m_CloseButtonLabel.transform.parent.gameObject,
                                                                    bar_pagectrl_list[1].gameObject,
                                                                    null));
        // <   ボタン
        this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(bar_pagectrl_list[1].gameObject,
                                                                    bar10,
                                                                    this.m_CloseButtonLabel.transform.parent.gameObject,
                                                                    bar_pagectrl_list[2].gameObject,
                                                                    bar_pagectrl_list[0].gameObject));
        // >    ボタン
        this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(bar_pagectrl_list[2].gameObject,
                                                                    bar10,
                                                                    this.m_CloseButtonLabel.transform.parent.gameObject,
                                                                    this.m_ShortcutButtonLabel.transform.parent.gameObject,
                                                                    bar_pagectrl_list[1].gameObject));
    }

    //フォーカス用、対象オブジェクトのリストを返す
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> _list = new List<GameObject>();

        //BarList.
        foreach (var _button in this.m_BarList)
        {
            _list.Add(_button.gameObject);
        }
        //ページ送り.
        this.bar_pagectrl_list = this.m_BarPageCtrl.GetFocusObjList();
        // Kept in a field so SetFocus and UpdateBar can reference the first three page-control
        // objects when linking.
        _list.AddRange(this.bar_pagectrl_list);

        // 詳細パネル
        _list.AddRange(this.m_DescPanel.GetFocusObjList());

        // その他
        _list.Add(this.m_CloseButtonLabel.transform.parent.gameObject);
        _list.Add(this.m_ShortcutButtonLabel.transform.parent.gameObject);
        // Buttons are registered through their label's parent, matching the objects used in the
        // focus links and ClickBar.
        _list.Add(this.m_EmoShortCutButtonLabel.transform.parent.gameObject);

        return _list;
    }
}
