/*
 * Menu with two ranking buttons and a back button for a team tournament. Create instantiates the
 * prefab and stores the callback, the tournament element and the team number on the returned
 * component. Awake sets the captions and the cursor focus. Each ranking button hides this menu and
 * opens a ranking window. That window's callback shows the menu again, whatever result it reports.
 */
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvRankingMenu : UiPanelControl
{
    [SerializeField] private UILabel TitleLabel;
    [SerializeField] private UILabel PreliminaryRankButtonLabel;
    [SerializeField] private UILabel FinalRankButtonLabel;
    [SerializeField] private UILabel BackButtonLabel;

    /// <summary>
    /// Tournament element passed to every ranking window opened from here.
    /// </summary>
    protected OfficialPvElement PvInSessionEle;

    private System.Action<GameConstants.WindowResult> result;
    /// <summary>
    /// Caller's team number, forwarded to the ranking window.
    /// </summary>
    private int myTeamNo;
    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Fields are assigned after CreateUi returns, and they are read only when a button is clicked.
    /// </summary>
    public static OfficialPvRankingMenu Create(System.Action<GameConstants.WindowResult> res, OfficialPvElement ele, int in_myTeamNo)
    {
        OfficialPvRankingMenu window =
            CommonApiBase.CreateUi(
                GameConstants.UI_ROOT_PATH, "ui/OfficialPvWindow/OfficialPvRankingMenu").GetComponent<OfficialPvRankingMenu>();

        window.result = res;
        window.PvInSessionEle = ele;
        window.myTeamNo = in_myTeamNo;

        return window;
    }

    protected override void Awake()
    {
        base.Awake();
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_RANKING_MENU_TITLE);
        PreliminaryRankButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_PRELIMINARY_RANKING);
        FinalRankButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_FINAL_RANKING);
        BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);

        SetFocus();
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "PreliminaryRankButton":
                gameObject.SetActive(false);
                // The two ranking calls differ only in their first bool argument.
                OfficialPvRankingWindow.Create((res) => { gameObject.SetActive(true); }, PvInSessionEle, false, true, myTeamNo);
                break;

            case "FinalRankButton":
                gameObject.SetActive(false);
                OfficialPvRankingWindow.Create((res) => { gameObject.SetActive(true); }, PvInSessionEle, true, true, myTeamNo);
                break;

            // Back is the only path here that calls the caller's callback.
            case "BackButton":
                result(GameConstants.WindowResult.Close);
                Destroy(gameObject);
                break;
        }
    }

    public override void OnBackKey()
    {
        // Does nothing while an overlay panel exists.
        if (OverlayUiPanelControl.isExist) { return; }

        result(GameConstants.WindowResult.Close);
        Destroy(this.gameObject);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    /// <summary>
    /// The order of this list sets the cursor order. The buttons are the parents of their labels.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> retFocusObjList = new List<GameObject>();
        retFocusObjList.Add(PreliminaryRankButtonLabel.transform.parent.gameObject);
        retFocusObjList.Add(FinalRankButtonLabel.transform.parent.gameObject);
        retFocusObjList.Add(BackButtonLabel.transform.parent.gameObject);
        return retFocusObjList;
    }
}
