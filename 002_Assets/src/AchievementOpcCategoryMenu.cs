/*
 * Shows another character's cleared achievements grouped by category and lets the player open one
 * category's list. Create instantiates the panel, and Init stores the result callback and
 * character number. Start then runs as a coroutine: InfoUpdate fetches both the player's own clear
 * list and that character's list, then filters and groups the character's entries into
 * m_AchievementClearList. CreateBar builds one bar per category and sets cursor focus. Clicking a
 * bar hides this panel and opens AchievementOpcResult with that category's elements, re-showing
 * this panel when the child reports back. Closing invokes the callback with true and destroys the
 * panel.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class AchievementOpcCategoryMenu : UiPanelControl
{
    [SerializeField] UILabel m_TitleLabel;
    [SerializeField] UILabel m_CloseButtonLabel;

    [SerializeField] ScrollBarPanel_lambda m_ScrollBarPanel;
    // カテゴリ名とカテゴリ下の実績リストの辞書
    CompactDictionary<string, List<AchievementElement>> m_AchievementClearList = null;
    List<AchievementCategoryBar> m_BarList;
    GameObject m_BarPrefab;

    // 選択したカテゴリの名前
    string m_SelectCategoryName = string.Empty;

    /// <summary>
    /// Character whose clears are listed. Init sets it before Start runs, and it is passed only to
    /// the second fetch in InfoUpdate.
    /// </summary>
    int m_Character_no=0;

    private Action<bool> m_Result;

    /// <summary>
    /// Builds the panel under the 2D UI root and hands it the callback and character; the callback
    /// receives true whether the panel closes by button or by back key.
    /// </summary>
    static public AchievementOpcCategoryMenu Create(Action<bool> res,int in_characterNo)
    {
        GameObject obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/Achievement/AchievementOpcCategoryMenu");
        AchievementOpcCategoryMenu ret = obj.GetComponent<AchievementOpcCategoryMenu>();
        ret.Init(res, in_characterNo);

        return ret;
    }

    private void Init(Action<bool> res,int in_characterNo)
    {
        m_Result = res;
        m_Character_no = in_characterNo;
    }


    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();

        //メインibのいえメニューへ以降おボタンの無効化
        UIManager.MainUIVisible = false;

        m_BarList = new List<AchievementCategoryBar>();
        m_BarPrefab = (GameObject)Resources.Load("ui/Achievement/AchievementCategoryBar");

        m_AchievementClearList = new CompactDictionary<string, List<AchievementElement>>();

        //ページ上部の文言設定
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.READ_ACHIEVEMENT_TITLE);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.READ_ACHIEVEMENT_CLOSE);

        // Clicks reach ClickBar through the scroll panel, so every bar that CreateBar adds later
        // is covered by this one hook.
        m_ScrollBarPanel.BarClickFunc = (GameObject bar) =>
            {
                ClickBar(bar);
            };
    }

    IEnumerator Start()
    {
        // 必要データ取得
        yield return InfoUpdate();
        CreateBar();
    }

    private IEnumerator InfoUpdate()
    {
        CommonUtilBase.CreateConnectDialog();

        AchieveClearInfo[] myCharaClearedAchieveList = null;
        // The first call passes no character number, and its result serves as the player's own
        // clears for the AFTER_OPEN check; the second call passes m_Character_no.
        yield return CommonApi.AchieveGetClearInfoListStart((AchieveClearInfo[] dst) =>
        {
            myCharaClearedAchieveList = dst;
        });

        AchieveClearInfo[] friendClearedAchieveList = null;
        yield return CommonApi.AchieveGetClearInfoListStart((AchieveClearInfo[] dst) =>
        {
            friendClearedAchieveList = dst;
        }, m_Character_no);

        DateTime serverTime = SceneManager.serverTimeManager.SeverTime;

        foreach (AchieveClearInfo clearedInfo in friendClearedAchieveList) {

            AchievementElement element = GlobalResources.instance.achievementData.find(clearedInfo.achive_no);
            if(element == null) continue;

            // Inside the switch, continue skips to the next cleared entry while break only leaves
            // the switch; hide types other than these two go straight on to the period check.
            switch (element.hide) {
            case AchievementManager.HideType.AFTER_OPEN:
                // 自分がクリアしていない実績は飛ばす
                int index = Array.FindIndex(myCharaClearedAchieveList, (AchieveClearInfo achieveInfo) =>
                {
                    return achieveInfo.achive_no == clearedInfo.achive_no;
                });
                if(index < 0) continue;
                break;
            case AchievementManager.HideType.COMPLETE_HIDE:
                // 非表示なので飛ばす
                continue;
            }

            // 期間外の実績も飛ばす
            if(!element.isDuringPeriod(serverTime)) continue;

            // A category key is created on first use, so each key holds at least one element; a
            // character with no shown clears yields an empty dictionary and no bars.
            if(!m_AchievementClearList.ContainsKey(element.categoryName)) {
                m_AchievementClearList.Add(element.categoryName, new List<AchievementElement>());
            }
            m_AchievementClearList[element.categoryName].Add(element);
        }

        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// バーを生成する
    /// </summary>
    void CreateBar()
    {
        foreach (var categoryName in m_AchievementClearList.Keys) {

            AchievementCategoryBar categoryBar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<AchievementCategoryBar>();
            categoryBar.CategoryName = categoryName;
            categoryBar.NewFlag = false;
            categoryBar.RewardFlag = false;

            m_ScrollBarPanel.AddBar(categoryBar.gameObject);
            m_BarList.Add(categoryBar);

            // 選択履歴が存在するなら色を付ける処理を通る
            if (this.name == m_SelectCategoryName) {
                categoryBar.BackColorCheck(this.name);
            }
        }
        m_ScrollBarPanel.ScrollReset();
        SetFocus();
    }


    /// <summary>
    /// カテゴリバーを選択したときの処理
    /// </summary>
    private void ClickBar(GameObject obj)
    {
        AchievementCategoryBar categoryBar = obj.GetComponent<AchievementCategoryBar>();
        // 目が滑らないようバー選択時にカテゴリ名を保存しておき
        // 戻ってきた時に情報更新することで
        // 何を選んで来たかが分かるようにする

        m_SelectCategoryName = categoryBar.CategoryName;
        // Every bar re-checks its background against the chosen name, so the last picked category
        // stays marked after returning.
        foreach (var categoryBar_ in m_BarList) {
            categoryBar_.BackColorCheck(m_SelectCategoryName);
        }

        this.gameObject.SetActive(false);
        // The lookup cannot miss because bars are built only from the dictionary's keys; the child
        // receives that category's elements as an array, and this panel is re-shown whatever
        // result the child returns.
        AchievementOpcResult.Create((GameConstants.WindowResult res) =>
        {
            this.gameObject.SetActive(true);
        }, m_SelectCategoryName, m_AchievementClearList[m_SelectCategoryName].ToArray());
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
            case "CloseButton":
                // The callback runs before the panel is destroyed, as it also does in OnBackKey.
                m_Result.Invoke(true);
                DestroyImmediate(this.gameObject);
                break;
        }
    }

    public override void OnBackKey()
    {
        m_Result.Invoke(true);
        DestroyImmediate(this.gameObject);
    }
    #region UIFocus関連
    UIFocusableComponent m_FocusCom = null;
    private void SetFocus()
    {
        // Focus covers every category bar and then the close button, in the order GetFocusObjList
        // builds.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
                                                            UIFocusableComponent.OperationMode.Cursor,
                                                            this.gameObject);

        // Lrのデフォルトの移動を無効化
        m_FocusCom.disableDefaultLRMove = true;

        // cancelならば全体オブジェクトをセット
        m_FocusCom.SetCancelButtonChange(m_CloseButtonLabel.transform.parent.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        foreach (var Bar in m_BarList)
        {
            objList.Add(Bar.gameObject);
        }

        objList.Add(m_CloseButtonLabel.transform.parent.gameObject);

        return objList;
    }
    #endregion
}
