/*
 * Shows the player's friends as a paged, sortable list built from ten reused bars, and reports the
 * chosen friend through a callback. Create instantiates the prefab, whose Awake builds the bars
 * and wires the page and click handlers. SetInfo then runs a coroutine that fetches the friend
 * list behind a connect dialog, builds the sort index and draws page 1. Sorting never reorders
 * m_FriendInfoArray; it rewrites m_SortIndex, which UpdateBar reads to map each visible slot to a
 * friend. Picking a bar passes (true, friend) to the callback and destroys the window, while close
 * and back pass (false, null).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MailAddressSelectWindow : UiPanelControl
{
    // UI
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_CloseButtonLabel;
    [SerializeField]
    private UILabel m_SortTextLabel;
    [SerializeField]
    private PullDownListButton m_PullDownButton;
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField]
    private BarPageControl m_BarPageCtrl;

    // フレンド情報配列
    private FriendInfo[] m_FriendInfoArray;
    // ソート用インデックス配列
    private int[] m_SortIndex;
    // Bar
    private List<FriendAddressBar> m_BarList;
    // Barのプレハブ
    private GameObject m_BarPrefab;
    // 選択のBar
    private FriendAddressBar m_SelectBar;

    // ソートのカテゴリー
    private enum Category
    {
        Entry = 0, //招待日
        LastLogin, //最終LOGIN日付
        Name, //名前
        Descend, //LV降順
        Ascend, //LV昇順
        Job, //ジョブ
    }

    private Category m_SelectCategory;

    private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
    private readonly Color32 NON_SELECT_COLOR = new Color32(121, 121, 121, 255);

    // 1ページに表示するBarの数
    private readonly int MAX_BAR_COUNT = 10;

    //選択アドレス
    private int m_NowSelectNo;
    /// <summary>
    /// When true, UpdateBar greys out friends below level 10 and flags their bars IsNotSelect; only
    /// the three-argument Create sets it.
    /// </summary>
    private bool m_IsLimit;

    /// <summary>
    /// setInfo assigns this before its first yield, so it is already set when Create returns.
    /// ClickBar, OnChildClick and OnBackKey call it just before destroying the window.
    /// </summary>
    private Action<bool, FriendInfo?> m_Result;

    public static MailAddressSelectWindow Create(Action<bool, FriendInfo?> res, int now_select_no)
    {
        var window_obj = CommonApi.CreateUi("UI Root (2D)", "ui/MailWindow/MailAddressSelectWindow");
        var window = window_obj.GetComponent<MailAddressSelectWindow>();
        window.SetInfo(res, now_select_no);
        return window;
    }

    //レベル制限付生成
    public static MailAddressSelectWindow Create(Action<bool, FriendInfo?> res, int now_select_no, bool limit)
    {
        var window_obj = CommonApi.CreateUi("UI Root (2D)", "ui/MailWindow/MailAddressSelectWindow");
        var window = window_obj.GetComponent<MailAddressSelectWindow>();
        // The flag is set before SetInfo so it is in place before any bar is drawn.
        window.m_IsLimit = limit;
        window.SetInfo(res, now_select_no);
        return window;
    }

    protected override void Awake()
    {
        base.Awake();

        m_BarList = new List<FriendAddressBar>();
        // The prefab is loaded once here, and CreateBar instantiates it MAX_BAR_COUNT times.
        m_BarPrefab = Resources.Load("ui/MailWindow/FriendAddressBar") as GameObject;

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.FriendList);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CancelButton);
        m_SortTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SortLabel);

        // The pull-down callback in Start searches this map by value to turn a chosen label back
        // into a category, so these texts must match the ones passed to m_PullDownButton.Init.
        m_CatNameDic = new CompactDictionary<Category, string>
        {
            { Category.Entry, StringTable.GetStringTable(StringTable.TableData.InviteDate) },
            { Category.LastLogin, StringTable.GetStringTable(StringTable.TableData.LastLogin) },
            { Category.Name, StringTable.GetStringTable(StringTable.TableData.CharacterName) },
            { Category.Ascend, StringTable.GetStringTable(StringTable.TableData.LevelAscending) },
            { Category.Descend, StringTable.GetStringTable(StringTable.TableData.LevelDescending) },
            { Category.Job, StringTable.GetStringTable(StringTable.TableData.JobNumber) },
        };

        // This needs m_BarPrefab and m_BarList, so it must stay after both are set.
        CreateBar();

        m_BarPageCtrl.UpdateFunc = (page) => { UpdateBar(page); };

        m_ScrollBarPanel.BarClickFunc = (bar) => { ClickBar(bar); };
    }

    private void Start()
    {
        List<string> names = new List<string>();

        names.Add(StringTable.GetStringTable(StringTable.TableData.InviteDate));
        names.Add(StringTable.GetStringTable(StringTable.TableData.LastLogin));
        names.Add(StringTable.GetStringTable(StringTable.TableData.CharacterName));
        names.Add(StringTable.GetStringTable(StringTable.TableData.LevelAscending));
        names.Add(StringTable.GetStringTable(StringTable.TableData.LevelDescending));
        names.Add(StringTable.GetStringTable(StringTable.TableData.JobNumber));

        // The labels here are in a different order from the enum (ascending before descending),
        // which is harmless because the choice is resolved by text. An unmatched label falls back
        // to Category.Name, and if two categories shared a text the last match found would win.
        m_PullDownButton.Init(names, (name) =>
        {
            Category category = Category.Name;
            foreach (var item in m_CatNameDic.GetEnumerable())
            {
                if (item.Value == name)
                {
                    category = item.Key;
                }
            }
            SortExec(category);
        });

        // Focus is set up in Start because GetFocusObjList includes the bars that Awake created.
        SetFocus();
    }

    private Coroutine SetInfo(Action<bool, FriendInfo?> res, int now_select_no)
    {
        return base.StartCoroutine(setInfo(res, now_select_no));
    }

    private IEnumerator setInfo(System.Action<bool, FriendInfo?> res, int now_select_no)
    {
        m_Result = res;
        m_NowSelectNo = now_select_no;

        CommonApi.CreateConnectDialog();
        // The rest of the coroutine runs after this yield completes and reads the array that the
        // callback stores.
        yield return CommonApi.ListingFriend((infos) =>
        {
            m_FriendInfoArray = infos;

        }, true);

        // ソート用indexを準備
        m_SortIndex = new int[m_FriendInfoArray.Length];
        // This is the identity index, so slot i shows friend i in received order until a sort
        // rewrites it.
        for (int i = 0; i < m_FriendInfoArray.Length; i++)
        {
            m_SortIndex[i] = i;
        }

        // 最大ページの計算
        m_BarPageCtrl.CalcMaxPage(m_FriendInfoArray.Length, MAX_BAR_COUNT);

        // 一度ソートを実行
        m_BarPageCtrl.NowPage = 1;
        // Entry leaves the list as received, so this keeps the identity order. SortExec also
        // resets to page 1 and redraws.
        SortExec(Category.Entry);

        // Barの更新
        UpdateBar(m_BarPageCtrl.NowPage);

        CommonApi.DeleteConnectDialog();
    }

    private void CreateBar()
    {
        // These bars form a fixed pool that is reused for every page; each stays hidden until
        // UpdateBar fills it.
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            // Barを作成
            FriendAddressBar bar = CommonApi.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<FriendAddressBar>();
            m_ScrollBarPanel.AddBar(bar.gameObject);
            bar.gameObject.SetActive(false);

            m_BarList.Add(bar);
        }
        m_ScrollBarPanel.BarRoot.Reposition();
    }

    private void UpdateBar(int nowPage)
    {
        // For example, page 3 starts at index 20 and covers sorted positions 20 to 29. With 23
        // friends, only the first three bars show and the other seven are hidden.
        int start_index = (nowPage - 1) * MAX_BAR_COUNT;

        for (int barIndex = 0; barIndex < MAX_BAR_COUNT; barIndex++)
        {
            // Bar表示
            if (start_index + barIndex < m_FriendInfoArray.Length)
            {
                m_BarList[barIndex].gameObject.SetActive(true);
                m_BarList[barIndex]._FriendInfo = m_FriendInfoArray[m_SortIndex[start_index + barIndex]];

                //既に選択している場合は選択中表示
                if (m_FriendInfoArray[m_SortIndex[start_index + barIndex]].inCharaNo == m_NowSelectNo)
                {
                    if (m_SelectBar != null) m_SelectBar.ChangeColor(false);
                    m_BarList[barIndex].ChangeColor(true);
                }
                //レベル制限がついており、相手のレベルが10未満の場合は表示をグレーに
                else if (m_IsLimit && m_FriendInfoArray[m_SortIndex[start_index + barIndex]].inLevel < 10)
                {
                    // Below-level friends get a grey label and are marked not selectable.
                    m_BarList[barIndex].SetLabelColor(NON_SELECT_COLOR);
                    m_BarList[barIndex].IsNotSelect = true;
                }
                else
                {
                    m_BarList[barIndex].ChangeColor(false);
                }
            }
            else
            {
                m_BarList[barIndex].gameObject.SetActive(false);
            }
        }

        // The scroll returns to the top after each redraw.
        m_ScrollBarPanel.ScrollReset();
    }

    private void ClickBar(GameObject obj)
    {
        var com = obj.GetComponent<FriendAddressBar>();
        var info = com._FriendInfo;

        // The caller receives the friend stored on the clicked bar.
        m_Result(true, info);
        Destroy(gameObject);
    }

    private void SortExec(Category cat)
    {
        m_SelectCategory = cat;

        // Only this copy is sorted, so m_FriendInfoArray keeps the received order that m_SortIndex
        // refers to.
        List<FriendInfo> infoList = new List<FriendInfo>(m_FriendInfoArray);

        // ソート実行
        switch (m_SelectCategory)
        {
            // 入手順
            case Category.Entry:
                break;

            // 最終ログイン降順
            case Category.LastLogin:
                // Friends are sorted by the logged-in flag, descending, and ties fall back to
                // login date, newest first.
                infoList.Sort((a, b) =>
                {
                    var ret = b.inLogined.CompareTo(a.inLogined);

                    if (ret == 0)
                    {
                        ret = b.login_date.CompareTo(a.login_date);
                    }
                    return ret;
                });
                break;

            // 名前順
            case Category.Name:
                infoList.Sort((a, b) =>
                {
                    // Ordinal comparison orders names by character code, not by culture rules.
                    return string.CompareOrdinal(a.inCharaName, b.inCharaName);
                });
                break;

            // レベル降順
            case Category.Descend:
                // List.Sort is not stable, so friends with equal levels may not keep their
                // received order.
                infoList.Sort((a, b) =>
                {
                    return (b.inLevel - a.inLevel);
                });
                break;

            // レベル昇順
            case Category.Ascend:
                infoList.Sort((a, b) =>
                {
                    return (a.inLevel - b.inLevel);
                });
                break;

            // ジョブ
            case Category.Job:
                infoList.Sort((a, b) =>
                {
                    return (a.inJobNo - b.inJobNo);
                });
                break;
        }

        // ソート結果をindexに反映
        for (int i = 0; i < m_FriendInfoArray.Length; i++)
        {
            // Each friend's original index is stored at its sorted position. For example, received
            // [A lv5, B lv20, C lv10] sorted by Descend gives [B, C, A], so m_SortIndex becomes
            // [1, 2, 0] and UpdateBar shows B, C, A.
            m_SortIndex[infoList.IndexOf(m_FriendInfoArray[i])] = i;
        }

        // 再描画
        m_BarPageCtrl.NowPage = 1;
        // Any new sort jumps back to page 1.
        UpdateBar(m_BarPageCtrl.NowPage);
    }

    //ボタンイベント
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            // The match is by GameObject name, so renaming the close button in the prefab would
            // break this case.
            case "CloseButton":
                m_Result(false, null);
                Destroy(gameObject);
                break;
        }
    }

    public override void OnBackKey()
    {
        m_Result(false, null);
        Destroy(gameObject);
    }

    private CompactDictionary<Category, string> m_CatNameDic;

    private UIFocusableComponent m_FocusCom;

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);

        // Cancel moves the cursor onto the close button instead of closing; the window closes
        // through that button or OnBackKey.
        m_FocusCom.onCancelKeyAction = () =>
        {
            m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false); ;
        };
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        objList.AddRange(m_PullDownButton.GetFocusObjList());

        // All ten bars are added, including hidden ones.
        foreach (var bar in m_BarList)
        {
            objList.Add(bar.gameObject);
        }

        objList.AddRange(m_BarPageCtrl.GetFocusObjList());

        // The close button is the parent of its label.
        objList.Add(m_CloseButtonLabel.transform.parent.gameObject);

        return objList;
    }
}
