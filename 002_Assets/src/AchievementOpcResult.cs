/*
 * Lists one category's achievements, passed in by the caller, ten per page, with page controls and
 * a back button. Awake builds a fixed pool of ten bars, hooks page changes to UpdateBar and sets
 * up cursor focus. Create then calls Init, which stores the callback, title and element array and
 * shows page 1. Each UpdateBar call fills the pool from the array, hides unused bars and rebuilds
 * the cursor links so they point at the last visible bar. Leaving by button or back key reports
 * WINDOW_BACK and destroys the panel.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

public class AchievementOpcResult : UiPanelControl
{
    [SerializeField] UILabel m_TitleLabel;
    [SerializeField] UILabel m_BackButtonLabel;

    [SerializeField] ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField] BarPageControl m_BarPageCtrl;

    // 実績リストバー
    List<AchievementBar> m_BarList;
    GameObject m_BarPrefab;

    /// <summary>
    /// Size of the bar pool and of one page; both the page count and UpdateBar use it.
    /// </summary>
    const int MAX_BAR_COUNT = 10;

    // バーページ調整用のアクティブバー数最大値のキャッシュ
    // -1:情報なし 0以上:キャッシュ情報あり
    private int m_ActiveMax = -1;

    #region
    UIFocusableComponent m_FocusCom = null;
    AchievementElement[] m_AchieveArray;
    int[] m_ClearAchives = null;
    string m_CategoryName;
    private Action<GameConstants.WindowResult> m_Result;
    #endregion

    static public AchievementOpcResult Create(Action<GameConstants.WindowResult> res, string in_category_name, AchievementElement[] in_achieveArray)
    {
        GameObject obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/Achievement/AchievementOpcResult");
        AchievementOpcResult ret = obj.GetComponent<AchievementOpcResult>();
        ret.Init(res, in_category_name, in_achieveArray);

        return ret;
    }

    /// <summary>
    /// Relies on Awake having already built the bar pool and focus component, because InfoUpdate
    /// shows a page immediately.
    /// </summary>
    private void Init(Action<GameConstants.WindowResult> res, string in_category_name, AchievementElement[] in_achieveArray)
    {
        m_Result = res;
        m_CategoryName = in_category_name;

        m_TitleLabel.text = m_CategoryName;
        m_AchieveArray = in_achieveArray;

        InfoUpdate();
    }

    /// <summary>
    /// Only relabels the title; the listed elements stay as given to Init.
    /// </summary>
    public void SetCategoryName(string in_name)
    {
        m_CategoryName = in_name;
        m_TitleLabel.text = in_name;
    }

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();

        m_BarList = new List<AchievementBar>();
        m_BarPrefab = (GameObject)Resources.Load("ui/Achievement/AchievementBar");

        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GO_TO_BACK);

        // バー生成
        CreateBar();

        // ページ切り替えでバーを更新するよう定義
        m_BarPageCtrl.UpdateFunc = (int page) =>
        {
            UpdateBar(page);
        };

        SetFocus();
    }


    /// <summary>
    /// 表示情報の更新
    /// </summary>
    private void InfoUpdate()
    {
        // 表示中の実績情報の最大値でページ更新
        m_BarPageCtrl.CalcMaxPage(m_AchieveArray.Length, MAX_BAR_COUNT);
        // The list always restarts at page 1 once the page count is recalculated.
        m_BarPageCtrl.NowPage = 1;

        UpdateBar(m_BarPageCtrl.NowPage);
    }

    /// <summary>
    /// バーを生成する
    /// </summary>
    void CreateBar()
    {
        // Bars are created once and reused for every page. They start hidden until UpdateBar fills
        // them.
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            AchievementBar barNumController = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<AchievementBar>();
            m_ScrollBarPanel.AddBar(barNumController.gameObject);
            barNumController.gameObject.SetActive(false);
            m_BarList.Add(barNumController);
        }

        m_ScrollBarPanel.BarRoot.Reposition();
    }

    /// <summary>
    /// バーのパラメーター更新
    /// </summary>
    /// <param name="nowPage"></param>
    private void UpdateBar(int nowPage)
    {
        // 現在開始インデックスの計算
        int fromNo = (nowPage - 1) * MAX_BAR_COUNT;

        // Reset so that a page with no elements leaves -1, which UpdateLinks treats as no visible
        // bar. Example: on page 2 of 13 elements, fromNo is 10, bars 0 to 2 show, and m_ActiveMax
        // ends at 2.
        m_ActiveMax = -1;

        for (int i = 0; i < MAX_BAR_COUNT; ++i)
        {
            if (fromNo + i < m_AchieveArray.Length)
            {
                m_BarList[i].gameObject.SetActive(true);
                m_BarList[i].SetInfo(m_AchieveArray[fromNo + i]);
                m_ActiveMax = i;
            }
            else
            {
                m_BarList[i].gameObject.SetActive(false);
            }
        }

        // Scroll position and cursor links are refreshed after every page change, since the set of
        // visible bars can differ.
        m_ScrollBarPanel.ScrollReset();
        UpdateLinks();
    }

    /// <summary>
    /// 各コンポーネントの処理定義
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        string name = component.name;
        switch (name)
        {
            case "BackButton":
                // The callback is invoked before the panel is destroyed.
                m_Result.Invoke(GameConstants.WindowResult.WINDOW_BACK);
                DestroyImmediate(this.gameObject);
                break;
            default:
                break;
        }
    }

    public override void OnBackKey()
    {
        m_Result.Invoke(GameConstants.WindowResult.WINDOW_BACK);
        DestroyImmediate(this.gameObject);
    }

    #region UIFocus関連
    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
                                                            UIFocusableComponent.OperationMode.Cursor,
                                                            this.gameObject);

        // Lrのデフォルトの移動を無効化(アイテムLinkElemで定義し直すため)
        m_FocusCom.disableDefaultLRMove = true;

        // cancelならば全体オブジェクトをセット
        m_FocusCom.SetCancelButtonChange(m_BackButtonLabel.transform.parent.gameObject);
    }

    private void UpdateLinks()
    {
        // Hands the focus component the full object list, including bars that are currently
        // hidden.
        m_FocusCom.SetParts(GetFocusObjList(), false);

        // リンク情報の再定義
        m_FocusCom.ResetItemLinkElem();
        var pageFocusObjList = m_BarPageCtrl.GetFocusObjList();
        // Assumes the page control returns at least three objects, in the order up, down, bar.
        GameObject pageUp = pageFocusObjList[0];
        GameObject pageDown = pageFocusObjList[1];
        GameObject pageBar = pageFocusObjList[2];

        GameObject selectBackButton = m_BackButtonLabel.transform.parent.gameObject;
        GameObject selectFirstBar = m_BarList[0].gameObject;
        GameObject selectLastActiveBar = (m_ActiveMax != -1) ? m_BarList[m_ActiveMax].gameObject : null;

        // When the page has no visible bar, moving up from any page control lands on the back
        // button instead.
        GameObject selectLastActiveBarOrFocusTarget = (selectLastActiveBar != null) ? selectLastActiveBar : selectBackButton;

        // Back goes up to page-up and down to the first bar. The three page controls chain left
        // and right, each going up to the last visible bar and down to back.
        List<UIFocusableItemLinkElem> itemLinks = new List<UIFocusableItemLinkElem>()
        {
            // 戻るボタンリンク定義
            new UIFocusableItemLinkElem(selectBackButton,              // カーソル位置アイテム
                                        pageUp,                        // 上
                                        selectFirstBar,                // 下
                                        null,
                                        null),   

            // ページボタン：上リンク定義
            new UIFocusableItemLinkElem(pageUp,                        // カーソル位置アイテム
                                        selectLastActiveBarOrFocusTarget, // 上
                                        selectBackButton,              // 下
                                        pageDown,                      // 右
                                        null),                         // 左

            // ページボタン：下リンク定義
            new UIFocusableItemLinkElem(pageDown,                      // カーソル位置アイテム
                                        selectLastActiveBarOrFocusTarget, // 上
                                        selectBackButton,              // 下
                                        pageBar,                       // 右
                                        pageUp),                       // 左

            // ページバー：リンク定義
            new UIFocusableItemLinkElem(pageBar,                       // カーソル位置アイテム
                                        selectLastActiveBarOrFocusTarget, // 上
                                        selectBackButton,              // 下
                                        null,                          // 右
                                        pageDown)                      // 左
        };

        for (int i = 0; i < itemLinks.Count; i++)
        {
            m_FocusCom.AddItemLinkElem(itemLinks[i]);
        }
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        foreach (var Bar in m_BarList)
        {
            objList.Add(Bar.gameObject);
        }

        objList.AddRange(m_BarPageCtrl.GetFocusObjList());

        objList.Add(m_BackButtonLabel.transform.parent.gameObject);


        return objList;
    }

    #endregion
}
