/*
 * Lets the player pick one fixed team-battle chat phrase and send it either as an area message or
 * as a world message. Awake hides the main UI and loads two phrase dictionaries from numbered
 * string-table entries, and Start shows a one-time notice, builds ten bars and fills them through
 * Update_Bar. Clicks go through OnChildClick, which starts OnClickTask only while no other click
 * task is running, so m_IsClickDisable lets only one of paging, kind switching, bar picking or
 * sending run at a time. Update_Bar is the one place that maps the current kind and page onto the
 * bars and picks the default selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// チーム戦定型文の選択ウィンドウクラス
/// </summary>
public class WvWFixedChatSelectWindow : UiPanelControl
{
    /// <summary>
    /// 選択する内容の種別
    /// </summary>
    public enum SELECT_KIND
    {
        MAP,    // エリア発言
        WORLD,  // ワールド発言
    };

    [SerializeField]
    private UILabel m_TitleLabel;       // タイトルラベル
    [SerializeField]
    private UILabel m_OKButtonLabel;    // OKボタンラベル
    [SerializeField]
    private UILabel m_CloseButtonLabel; // 閉じるボタンラベル
    [SerializeField]
    private UILabel m_SelectButtonLabel; // 種別切り替えボタンラベル
    [SerializeField]
    private ScrollBarPanel m_BarScrollPanel;    // スクロールパネル
    [SerializeField]
    private BarPageControl m_BarPageCtrl;       // ページコントロール

    private List<WvWFixedChatSelectBar> m_BarList;              // バー一覧の配列
    private WvWFixedChatSelectBar m_SelectBar;                  // 現在選択中のバー
    /// <summary>
    /// Starts as MAP, the enum's first value, because nothing assigns it before Awake; only the
    /// SelectButton click changes it.
    /// </summary>
    private SELECT_KIND m_SelectKind;                           // 選択中の種別
    /// <summary>
    /// Keys are the numeric suffixes of the string-table entries that GetWordDictionary found.
    /// </summary>
    private CompactDictionary<int, string> m_WordDicWorld;              // ワールド発言用の文字列辞書
    private CompactDictionary<int, string> m_WordDicMap;                // エリア発言用の文字列辞書
    /// <summary>
    /// Stays true for the whole run of OnClickTask, including the wait on the confirm window;
    /// OnChildClick and OnBackKey both ignore input while it is set.
    /// </summary>
    private bool m_IsClickDisable;              // クリック禁止
    /// <summary>
    /// 生成
    /// </summary>
    /// <returns>メニューウィンドウ</returns>
    public static WvWFixedChatSelectWindow Create()
    {
        WvWFixedChatSelectWindow ui = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/WvW/WvWFixedChatSelectWindow").GetComponent<WvWFixedChatSelectWindow>();

        return ui;
    }
    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();

        // Hidden here and shown again only in Delete, so every way of closing the window has to go
        // through Delete.
        UIManager.MainUIVisible = false;

        // Pages are 1-based; Update_Bar turns page 1 into start index 0.
        m_BarPageCtrl.NowPage = 1;
        m_BarList = new List<WvWFixedChatSelectBar>();

        // Any page change from the page control refills the bars for the new page.
        m_BarPageCtrl.UpdateFunc = (page) =>
        {
            Update_Bar();
        };

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.WvWFIXED_SELECT_WINDOW_TITLE);
        m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WvWFIXED_SELECT_WINDOW_OKBUTTON);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CB_ID_CLOSE);
        // Reads m_SelectKind, which is still MAP here.
        m_SelectButtonLabel.text = GetStringSelectKind();

        // Both dictionaries are built once and reused for every page change and kind switch.
        m_WordDicWorld = GetWordDictionary("WvWFixedChat"); // ワールド発言用辞書取得
        m_WordDicMap = GetWordDictionary("WvWAreaFixedChat"); // エリア発言用辞書取得
    }//	protected override void Awake()

    /// <summary>
    /// 削除
    /// </summary>
    private void Delete()
    {
        // Undoes the hiding done in Awake and clears the scene flag before the bars and the window
        // object are destroyed.
        UIManager.MainUIVisible = true;
        SceneManager.invalidGamePlay = false;
        m_BarScrollPanel.AllBarDestroy();
        m_BarList = null;

        Destroy(gameObject);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private IEnumerator Start()
    {
        // The window is moved 5000 units along x while the first-run notice and the bar setup run,
        // and is put back to pos at the end of Start.
        Vector3 pos = gameObject.transform.localPosition;
        Vector3 tmp_pos = pos;
        tmp_pos.x = tmp_pos.x + 5000.0f;
        gameObject.transform.localPosition = tmp_pos;

        // 初回メッセージ確認
        string msgFlagKey = "WvWFixedChatSelectFirstMsg";
        // PlayerPrefs.GetInt returns 0 for a missing key, so the notice shows until the flag 1 has
        // been stored once.
        int msgFlag = PlayerPrefs.GetInt(msgFlagKey);

        if (msgFlag == 0)
        {
            yield return CommonApiBase.MessageBoxStart(() => { }, StringTable.GetStringTable(StringTable.TableData.WvWFIXED_SELECT_WINDOW_TITLE), StringTable.GetStringTable(StringTable.TableData.WvWFIXED_SELECT_WINDOW_FIRST_MESSAGE), true);
            msgFlag = 1; // 初回メッセージ表示済み
            PlayerPrefs.SetInt(msgFlagKey, msgFlag);
        }

        // バー一覧作成
        if (m_BarList.Count == 0)
        {
            // Asks the scroll panel for 10 bars; the second callback hands back the created list,
            // which replaces the empty list from Awake, and its size becomes the page size in
            // Update_Bar.
            m_BarScrollPanel.CreateAndSetBar<WvWFixedChatSelectBar>((bar, idx) =>
            {
                // Named "Bar" so that OnClickTask recognises clicks on it.
                bar.gameObject.name = "Bar";
            },
            (bar_list) =>
            {
                m_BarList = bar_list;
            },
            10, WvWFixedChatSelectBar.ResPath, this);
        }

        // バー情報更新
        Update_Bar();

        gameObject.transform.localPosition = pos;

        yield break;
    }

    /// <summary>
    /// ボタンを押したときの処理
    /// </summary>
    /// <param name="component">GameObject of Event trigger.</param>
    public override void OnChildClick(GameObject component)
    {
        if (m_IsClickDisable == false)
        {
            StartCoroutine(OnClickTask(component));
        }
    }

    /// <summary>
    /// ボタンを押したときの実処理
    /// </summary>
    /// <param name="component">GameObject of Event trigger.</param>
    private IEnumerator OnClickTask(GameObject component)
    {
        m_IsClickDisable = true; // クリック禁止処理開始

        // Dispatches on the clicked object's name; any other name is ignored but still takes and
        // releases the click lock.
        switch (component.name)
        {
            case "CloseButton" : // 「閉じる」ボタン
                // Delete destroys the window, so the lock is left set and never reset here.
                Delete();
                yield break;
            case "OKButton" : // 「選択」ボタン
                // Does nothing when no bar is selected, which happens when the current page has no
                // phrases.
                if (m_SelectBar != null)
                {
                    Vector3 pos = gameObject.transform.localPosition;
                    Vector3 tmp_pos = pos;
                    tmp_pos.x = tmp_pos.x + 5000.0f;
                    gameObject.transform.localPosition = tmp_pos;

                    bool isYes = false;
                    // The confirm text uses the world wording by default and the area wording for
                    // MAP, and a shared closing line is added after it.
                    string msg = StringTable.GetStringTable(StringTable.TableData.WvWFIXED_CONFIRM_WINDOW_ALL);

                    if (m_SelectKind == SELECT_KIND.MAP)
                    {
                        msg = StringTable.GetStringTable(StringTable.TableData.WvWFIXED_CONFIRM_WINDOW_MAP);
                    }

                    msg = msg + "\n" + StringTable.GetStringTable(StringTable.TableData.WvWFIXED_CONFIRM_WINDOW_LAST_MESSAGE);

                    // The callback records the yes/no answer; the loop below polls every frame
                    // until wnd compares equal to null, and after that isYes holds the choice.
                    var wnd = WvWFixedChatConfirmWindow.Create((res) =>
                    {
                        isYes = res;
                    },
                    StringTable.GetStringTable(StringTable.TableData.WvWFIXED_CONFIRM_WINDOW_TITLE),
                    m_SelectBar.NameLabel.text,
                    msg,
                    StringTable.GetStringTable(StringTable.TableData.WvWFIXED_SELECT_WINDOW_OKBUTTON),
                    StringTable.GetStringTable(StringTable.TableData.CB_ID_CANCEL)
                    );

                    while (wnd != null) yield return null;

                    if (isYes == true)
                    {
                        if (m_SelectKind == SELECT_KIND.WORLD)
                        {
                            // Sends the selected bar's WordIndex, the phrase key from the matching
                            // dictionary, with the chat type that matches the kind.
                            CommonApi.ChatSay(ChatType.WVWFIXED, m_SelectBar.WordIndex, 0);
                        }
                        else if (m_SelectKind == SELECT_KIND.MAP)
                        {
                            CommonApi.ChatSay(ChatType.WVWFIXED_AREA, m_SelectBar.WordIndex, 0);
                        }
                    }

                    gameObject.transform.localPosition = pos;
                }

                break;
            case "SelectButton": // 「種別切替」ボタン
                if (m_SelectKind == SELECT_KIND.MAP)
                {
                    m_SelectKind = SELECT_KIND.WORLD;
                }
                else
                {
                    m_SelectKind = SELECT_KIND.MAP;
                }

                m_SelectButtonLabel.text = GetStringSelectKind();
                // The page goes back to 1 because the other dictionary may have fewer pages.
                m_BarPageCtrl.NowPage = 1;

                Update_Bar();

                break;
            case "Bar": // バー
                // Only an object that carries the bar component becomes selected, and it stays
                // selected until the next Update_Bar.
                WvWFixedChatSelectBar bar = component.GetComponent<WvWFixedChatSelectBar>();

                if (bar != null)
                {
                    SelectBar_Set(bar);
                }
                break;

            default:
                break;
        }

        m_IsClickDisable = false; // クリック禁止処理終了
    }

    /// <summary>
    /// バックキー押下処理
    /// </summary>
    public override void OnBackKey()
    {
        // The back key is ignored while a click task, including an open confirm window, is
        // running.
        if (m_IsClickDisable == true)
        {
            return;
        }

        Delete();
    }

    /// <summary>
    /// バーに文字列を設定する
    /// </summary>
    private void Update_Bar()
    {
        // The page size equals the bar count: with 10 bars, page 2 gives start_idx 10, so entries
        // 11 to 20 are shown.
        int start_idx = (m_BarPageCtrl.NowPage - 1) * m_BarList.Count;
        CompactDictionary<int, string> word = m_WordDicWorld;

        if (m_SelectKind == WvWFixedChatSelectWindow.SELECT_KIND.MAP)
        {
            word = m_WordDicMap;
        }

        // All bars are hidden first and only those that get an entry are shown again, so a short
        // last page leaves the rest hidden.
        for (int i = 0; i < m_BarList.Count; i++)
        {
            m_BarList[i].gameObject.SetActive(false);
        }

        // Clearing the selection restores the old bar's colour and leaves nothing selected if the
        // page turns out empty.
        SelectBar_Set(null);

        // 対象範囲を表示
        bool isEnableSelect = false;
        int wordCount = 0;
        int view_cnt = 0;

        // Counts entries in enumeration order, skips the first start_idx and stops once every bar
        // is filled.
        foreach (KeyValuePair<int, string> kvp in word.GetEnumerable())
        {
            wordCount++;
            if (wordCount <= start_idx) continue;
            if (view_cnt >= m_BarList.Count) break;

            if (isEnableSelect == false)
            {
                // The first entry shown becomes the default selection.
                SelectBar_Set(m_BarList[view_cnt]);
                isEnableSelect = true;
            }

            m_BarList[view_cnt].gameObject.SetActive(true);
            // The first argument is the running display number across pages (11 for the first bar
            // of page 2); the second is the dictionary key, later sent as the phrase number.
            m_BarList[view_cnt].SetParameter(start_idx + view_cnt + 1, kvp.Key, kvp.Value);
            view_cnt++;
        }

        // ページ数更新
        m_BarPageCtrl.CalcMaxPage(word.Count, m_BarList.Count);
        m_BarScrollPanel.ScrollReset(false);
    }

    /// <summary>
    /// 辞書を取得する
    /// </summary>
    /// <param name="name">取得する辞書名</param>
    /// <returns>文字列辞書</returns>
    private CompactDictionary<int, string> GetWordDictionary(string name)
    {
        CompactDictionary<int, string> word_dic = new CompactDictionary<int, string>();
        int index = 1;

        while (true)
        {
            // Tries name1, name2 and so on against the enum and stops at the first suffix that is
            // not a defined member, so the numbering must have no holes.
            string tableDataStr = name + index;
            if (System.Enum.IsDefined(typeof(StringTable.TableData), tableDataStr) == false)
            {
                break;
            }

            StringTable.TableData tableData = (StringTable.TableData)System.Enum.Parse(typeof(StringTable.TableData), tableDataStr);
            string word_desc = StringTable.GetStringTable(tableData);

            // Empty texts are skipped while index still advances, so keys can have gaps: an empty
            // third entry gives keys 1, 2 and 4.
            if (word_desc != string.Empty)
            {
                word_dic.Add(index, word_desc);
            }

            index++;
        }

        return word_dic;
    }

    /// <summary>
    /// 選択中の表示種別の文字列取得
    /// </summary>
    /// <returns>選択中の表示種別の文字列</returns>
    private string GetStringSelectKind()
    {
        // Each kind takes its button text from a different entry: MAP shows the SELECT_BUTTON text
        // and WORLD shows the MAP_BUTTON text.
        switch (m_SelectKind)
        {
            case SELECT_KIND.MAP:
                return StringTable.GetStringTable(StringTable.TableData.WvWFIXED_SELECT_WINDOW_SELECT_BUTTON);
            case SELECT_KIND.WORLD:
                return StringTable.GetStringTable(StringTable.TableData.WvWFIXED_SELECT_WINDOW_MAP_BUTTON);
        }

        // Reached only for a value outside the two kinds.
        return string.Empty;
    }

    /// <summary>
    /// 選択中バーの設定
    /// </summary>
    /// <param name="bar">選択バー</param>
    private void SelectBar_Set(WvWFixedChatSelectBar bar)
    {
        // 現在選択中の色を解除
        if (m_SelectBar != null)
        {
            // Passing null only clears the highlight; passing the bar that is already selected
            // resets it to normal and then highlights it again.
            m_SelectBar.ChangeNormalColor();
        }

        // 引数を現在選択肢に設定
        m_SelectBar = bar;

        // 選択肢の表示色変更
        if (m_SelectBar != null)
        {
            m_SelectBar.ChangeSelectColor();
        }
    }
}
