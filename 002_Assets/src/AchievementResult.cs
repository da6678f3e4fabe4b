/*
 * Shows the player's achievements for one category, ten per page, with a button that cycles the
 * filter between all, uncleared and cleared. Create calls Init after Awake has built the bar pool,
 * page hook, bar click hook and focus. Init loads the merged list from AchievementManager and
 * shows it sorted. Each filter change or refresh passes a subset of m_AchievementInfoList to the
 * list-taking InfoUpdate, which sorts it into m_SelectList and shows page 1 through UpdateBar,
 * which also rebuilds cursor links. Clicking a bar hides this panel and opens AchievementCategory;
 * an Update result from that window re-fetches through the coroutine InfoUpdate.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;
using System.Collections.Generic;

public class AchievementResult : UiPanelControl
{
    [SerializeField] UILabel m_TitleLabel;

    [SerializeField] UILabel m_CategoryButtonLabel;
    [SerializeField] UILabel m_BackButtonLabel;

    [SerializeField] ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField] BarPageControl m_BarPageCtrl;

    // 実績リストバー
    List<AchievementBar> m_BarList;
    GameObject m_BarPrefab;

    // 実績情報
    List<AchievementManager.AchievementInfo> m_AchievementInfoList;

    // 現在選択している一覧
    List<AchievementManager.AchievementInfo> m_SelectList;

    /// <summary>
    /// Bar currently highlighted. ClickBar and UpdateBar both un-colour it before colouring
    /// another, keeping one highlight at a time.
    /// </summary>
    AchievementBar m_SelectBar;

    const int MAX_BAR_COUNT = 10;

    // バーページ調整用のアクティブバー数最大値のキャッシュ
    // -1:情報なし 0以上:キャッシュ情報あり
    private int m_ActiveMax = -1;

    /// <summary>
    /// Filter button labels indexed by m_CategoryIndex: 0 all, 1 uncleared, 2 cleared. CategorySort
    /// uses the same indices.
    /// </summary>
    string[] m_CategoryNames = {
        StringTable.GetStringTable(StringTable.TableData.ALL_ACHIEVEMENT),
        StringTable.GetStringTable(StringTable.TableData.UNSOLVED_ACHIEVEMENT),
        StringTable.GetStringTable(StringTable.TableData.SOLVED_ACHIEVEMENT)
    };

    #region
    string m_CategoryName;
    /// <summary>
    /// Filter index, starting at all; CategoryChange cycles it 0, 1, 2, 0.
    /// </summary>
    int m_CategoryIndex = 0;
    /// <summary>
    /// Achievement number of the last opened bar, kept so UpdateBar can re-highlight it after a
    /// refresh or a page change.
    /// </summary>
    int m_SelectAchieveNo = 0;
    UIFocusableComponent m_FocusCom = null;
    private Action<GameConstants.WindowResult> m_Result;
    #endregion

    static public AchievementResult Create(Action<GameConstants.WindowResult> res, string in_category_name)
    {
        GameObject obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/Achievement/AchievementResult");
        AchievementResult ret = obj.GetComponent<AchievementResult>();
        ret.Init(res, in_category_name);

        return ret;
    }

    private void Init(Action<GameConstants.WindowResult> res, string in_category_name)
    {
        m_Result = res;
        m_CategoryName = in_category_name;

        m_TitleLabel.text = m_CategoryName;

        // server情報と、実績マスターデータをマージしたリストを取得　
        m_AchievementInfoList = AchievementManager.m_inst.GetAchievementInfoList(m_CategoryName);

        // Shows the full list, sorted, while the filter index is still 0.
        InfoUpdate(m_AchievementInfoList);
    }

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
        // Empty list until Init replaces it with the manager's list for the category.
        m_AchievementInfoList = new List<AchievementManager.AchievementInfo>();
        m_BarPrefab = (GameObject)Resources.Load("ui/Achievement/AchievementBar");

        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GO_TO_BACK);

        // 初期状態は全実績なので
        m_CategoryButtonLabel.text = m_CategoryNames[0];

        // バー生成
        CreateBar();

        // ページ切り替えでバーを更新するよう定義
        m_BarPageCtrl.UpdateFunc = (int page) =>
        {
            UpdateBar(page);
        };

        // 横バータップした場合の処理を定義
        m_ScrollBarPanel.BarClickFunc = (GameObject bar) =>
        {
            ClickBar(bar);
        };

        SetFocus();

        // メインUIを非表示にする
        UIManager.MainUIVisible = false;
    }

    /// <summary>
    /// 情報の更新
    /// </summary>
    private IEnumerator InfoUpdate()
    {
        // 必要データ取得
        CommonUtilBase.CreateConnectDialog();
        // Refreshes the manager's data before re-reading this category, so changes made in the
        // child window appear.
        yield return AchievementManager.m_inst.ListUpdate();

        // 表示中の実績情報の最大値でページ更新
        m_AchievementInfoList = AchievementManager.m_inst.GetAchievementInfoList(m_CategoryName);
        // A category the manager returns null for is treated as empty, giving a page with no
        // visible bars.
        if (m_AchievementInfoList == null)
        {
            m_AchievementInfoList = new List<AchievementManager.AchievementInfo>();
        }

        m_SelectList = m_AchievementInfoList;

        // ページ数の計算
        m_BarPageCtrl.CalcMaxPage(m_AchievementInfoList.Count, MAX_BAR_COUNT);
        // This first page is unfiltered; CategorySort then redraws it with the current filter
        // index, so the filter chosen before the refresh is kept.
        m_BarPageCtrl.NowPage = 1;

        // バー更新
        UpdateBar(m_BarPageCtrl.NowPage);

        // バーをカテゴリに合わせるように更新
        CategorySort();

        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// 実績一覧の並び替え
    ///   1. 解除実績
    ///   2. 未解除実績
    ///   3. 受け取り済みの実績を最後へ
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    private List<AchievementManager.AchievementInfo> AchieveListSort(List<AchievementManager.AchievementInfo> list)
    {
        // Three buckets keep the input order within each: cleared but not yet gained first, then
        // uncleared, then gained. Example: [gained A, uncleared B, cleared C] returns [C, B, A].
        List<AchievementManager.AchievementInfo> clearList = new List<AchievementManager.AchievementInfo>();
        List<AchievementManager.AchievementInfo> notYetList = new List<AchievementManager.AchievementInfo>();
        List<AchievementManager.AchievementInfo> afterGetList = new List<AchievementManager.AchievementInfo>();

        for (int i = 0; i < list.Count; i++)
        {
            // 未解除の時
            if (list[i].isClear == false)
            {
                // 未解除実績へ
                notYetList.Add(list[i]);
            }
            else
            {
                // A cleared entry with no clear info is left out of the result, so the output can
                // be shorter than the input.
                if (list[i].clearInfo == null)
                {
                    // おそらく起こり得ない
                    continue;
                }
                // 解除済み
                if (list[i].clearInfo.Value.gained == true)
                {
                    // 報酬受け取り済み
                    afterGetList.Add(list[i]);
                }
                else
                {
                    // 未報酬解除実績
                    clearList.Add(list[i]);
                }
            }
        }
        // 各リストを並び替え完了
        clearList.AddRange(notYetList);
        clearList.AddRange(afterGetList);
        return clearList;
    }

    /// <summary>
    /// 表示情報の更新
    /// </summary>
    private void InfoUpdate(List<AchievementManager.AchievementInfo> list)
    {
        CommonUtilBase.CreateConnectDialog();

        m_SelectList = list;
        // m_SelectList is what UpdateBar pages through, so it must hold the sorted list before
        // UpdateBar runs.
        m_SelectList = AchieveListSort(m_SelectList);  //リスト並び替え

        // 表示中の実績情報の最大値でページ更新
        m_BarPageCtrl.CalcMaxPage(list.Count, MAX_BAR_COUNT);
        // Paging restarts at page 1 whenever a list is shown, including on every filter change.
        m_BarPageCtrl.NowPage = 1;

        UpdateBar(m_BarPageCtrl.NowPage);
        m_CategoryButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;

        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// バーを生成する
    /// </summary>
    void CreateBar()
    {
        // Bars are created once and reused for every page and filter. They start hidden until
        // UpdateBar fills them.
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

        // Example: on page 2 of 13 entries, fromNo is 10, bars 0 to 2 show entries 10 to 12, bars
        // 3 to 9 hide, and m_ActiveMax ends at 2; it stays -1 when the page is empty.
        m_ActiveMax = -1;

        for (int i = 0; i < MAX_BAR_COUNT; ++i)
        {
            if (fromNo + i < m_SelectList.Count)
            {
                m_BarList[i].gameObject.SetActive(true);
                m_BarList[i].AchiveInfo = m_SelectList[fromNo + i];

                m_BarList[i].AchiveName = m_BarList[i].AchiveInfo.element.name;
                m_BarList[i].ClearFlag = m_BarList[i].AchiveInfo.isClear;

                // Every shown bar is first reset to unhighlighted. Only the one whose number
                // matches m_SelectAchieveNo is coloured again and becomes m_SelectBar.
                m_BarList[i].ChangeColor(false);

                if (m_SelectAchieveNo == m_BarList[i].AchiveInfo.element.achive_no)
                {
                    if (m_SelectBar != null) m_SelectBar.ChangeColor(false);
                    m_BarList[i].ChangeColor(true);
                    m_SelectBar = m_BarList[i];
                }

                m_ActiveMax = i;
            }
            else
            {
                m_BarList[i].gameObject.SetActive(false);
            }
        }

        m_ScrollBarPanel.ScrollReset();
        UpdateLinks();
    }

    /// <summary>
    /// 選択したバーの色を有効
    /// それ以外の色を無効にする
    /// </summary>
    private void ClickBar(GameObject obj)
    {
        AchievementBar bar = obj.GetComponent<AchievementBar>();

        // The previous highlight is cleared before the clicked bar is coloured.
        if (m_SelectBar != null) m_SelectBar.ChangeColor(false);

        bar.ChangeColor(true);
        m_SelectBar = bar;

        SelectExec(bar.AchiveInfo);
    }

    /// <summary>
    /// バーを選択したときの処理
    /// </summary>
    public AchievementCategory SelectExec(AchievementManager.AchievementInfo info)
    {
        // Storing the number lets UpdateBar restore the highlight when this panel is shown again.
        m_SelectAchieveNo = info.element.achive_no;
        this.gameObject.SetActive(false);
        return AchievementCategory.Create((GameConstants.WindowResult res) =>
        {
            // Back closes this panel and forwards Back to its own caller. Update re-shows it and
            // re-fetches, and WINDOW_BACK only re-shows it. Any other result leaves it hidden.
            if (res == GameConstants.WindowResult.Back)
            {
                Close(GameConstants.WindowResult.Back);
            }
            else if (res == GameConstants.WindowResult.Update)
            {
                this.gameObject.SetActive(true);
                // カテゴリ内情報の再取得
                StartCoroutine(InfoUpdate());
            }
            else if (res == GameConstants.WindowResult.WINDOW_BACK)
            {
                this.gameObject.SetActive(true);
            }
        }, info);
    }

    /// <summary>
    /// カテゴリの絞込処理
    /// </summary>
    private void CategoryChange()
    {
        // カテゴリー変更
        m_CategoryIndex++;
        //　表示するカテゴリが0-2しか存在しないのでインデックスを0に戻す
        if (m_CategoryIndex >= m_CategoryNames.Length)
        {
            m_CategoryIndex = 0;
        }
        // 実際に表示されているテキストの変更
        m_CategoryButtonLabel.text = m_CategoryNames[m_CategoryIndex];

        // カテゴリを見て実際にソートする
        CategorySort();
    }

    /// <summary>
    /// カテゴリを見て本当に実績のソートをする
    /// </summary>
    private void CategorySort()
    {
        // カテゴリ「ALL」
        if (m_CategoryIndex == 0)
        {
            // Every filter starts from the full m_AchievementInfoList, never from the subset
            // currently shown.
            InfoUpdate(m_AchievementInfoList);
        }
        // カテゴリ「未解除」
        else if (m_CategoryIndex == 1)
        {
            List<AchievementManager.AchievementInfo> notYetList = m_AchievementInfoList.FindAll((AchievementManager.AchievementInfo info) => { return info.isClear == false; });
            InfoUpdate(notYetList);
        }
        else
        {
            // Index 2, and any index above it, selects cleared entries.
            List<AchievementManager.AchievementInfo> IsClearList = m_AchievementInfoList.FindAll((AchievementManager.AchievementInfo info) => { return info.isClear == true; });
            InfoUpdate(IsClearList);
        }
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
            case "CategoryButton":
                CategoryChange();
                break;
            case "BackButton":
                // ペット画面に戻る
                Close(GameConstants.WindowResult.BACK_NOT_EFF);
                break;
            default:
                break;
        }
    }

    public override void OnBackKey()
    {
        // While an overlay panel exists, the back key does nothing here.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }

        // ペット画面に戻る
        Close(GameConstants.WindowResult.BACK_NOT_EFF);
    }

    private void Close(GameConstants.WindowResult windowResult)
    {
        // The callback runs first, then the panel is destroyed at once. Both the back button and a
        // Back result from the child window come through here.
        m_Result.Invoke(windowResult);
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
        m_FocusCom.SetParts(GetFocusObjList(), false);

        // リンク情報の再定義
        m_FocusCom.ResetItemLinkElem();
        var pageFocusObjList = m_BarPageCtrl.GetFocusObjList();
        GameObject pageUp = pageFocusObjList[0];
        GameObject pageDown = pageFocusObjList[1];
        GameObject pageBar = pageFocusObjList[2];

        GameObject selectBackButton = m_BackButtonLabel.transform.parent.gameObject;
        GameObject selectCategoryButton = m_CategoryButtonLabel.transform.parent.gameObject;
        GameObject selectFirstBar = m_BarList[0].gameObject;
        GameObject selectLastActiveBar = (m_ActiveMax != -1) ? m_BarList[m_ActiveMax].gameObject : null;

        // With no visible bar, moving up from the page controls lands on the category button.
        GameObject selectLastActiveBarOrFocusTarget = (selectLastActiveBar != null) ? selectLastActiveBar : selectCategoryButton;

        // Back goes down to the category button, which goes down to the first bar; the page
        // controls go down to back, and back goes up to page-up, so the cursor cycles vertically.
        List<UIFocusableItemLinkElem> itemLinks = new List<UIFocusableItemLinkElem>()
        {
            // 戻るボタンリンク定義
            new UIFocusableItemLinkElem(selectBackButton,              // カーソル位置アイテム
                                        pageUp,                        // 上
                                        selectCategoryButton,                // 下
                                        null,
                                        null),   

            //　カテゴリボタンリンク定義
            new UIFocusableItemLinkElem(selectCategoryButton,          // カーソル位置アイテム
                                        selectBackButton,                   // 上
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

        // Category button first, then bars, page controls and the back button.
        objList.Add(m_CategoryButtonLabel.transform.parent.gameObject);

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
