/*
 * Controls a defense ranking screen made of a top window that lists modes with their rankings and
 * a detail window for one mode. Init creates both windows, picks the modes to show for the current
 * category and week, and fills the first page. Each page is filled by a coroutine that requests
 * one ranking per mode in turn. Clicking a mode opens the detail window, which then requests the
 * members of a chosen team. The isExecuting flag is shared by every handler and coroutine, so only
 * one request or popup runs at a time, and most clicks are ignored while it is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DefenseRankingControl : MonoBehaviour
{
    /// <summary>
    /// Reported through resultAction; this code only ever sends Close.
    /// </summary>
    public enum ResultType
    {
        None,
        Close
    }

    protected virtual DefenseRankingTopWindow window
    {
        get;
        set;
    }

    protected virtual DefenseRankingDetailWindow detailWindow
    {
        get;
        set;
    }

    private Action<ResultType> resultAction
    {
        get;
        set;
    }

    /// <summary>
    /// Set while a ranking request, the help popup or the reward window is active, and checked by
    /// the handlers and coroutines before they start.
    /// </summary>
    private bool isExecuting
    {
        get;
        set;
    }

    private DefenseElement.Category currentCategory
    {
        get;
        set;
    }

    private DefenseAcceptanceMode.Week currentWeek
    {
        get;
        set;
    }

    private DefenseElement[] dispElements
    {
        get;
        set;
    }

    private DefenseElement detailElement
    {
        get;
        set;
    }
    
    private NPCElement npcElement
    {
        get;
        set;
    }

    /// <summary>
    /// Must be called once after Awake, because Awake sets the starting category and week that the
    /// first search uses.
    /// </summary>
    public void Init(Action<ResultType> resultAction, NPCElement npcElement)
    {
        this.resultAction = resultAction;
        this.npcElement = npcElement;

        CreateWindow();

        window.gameObject.SetActive(true);
        dispElements = DefenseAcceptanceMode.FindDispDefenseData(currentCategory, currentWeek, npcElement);

        window.currentPage = 1;
        window.CalcMaxPage(dispElements == null ? 0 : dispElements.Length, window.MaxBarCount);
        window.SetCategory(currentCategory);
        window.SetWeek(currentWeek);

        // If the starting category has no modes, UpdateCategory moves on to the next category that
        // has some.
        if(dispElements.Length > 0)
        {
            StartCoroutine(UpdateKindBars(window.currentPage));
        }
        else
        {
            UpdateCategory(currentCategory);
        }
    }

    /// <summary>
    /// Starts on the SCALE_SMALL category and the current week.
    /// </summary>
    private void Awake()
    {
        currentCategory = DefenseElement.Category.SCALE_SMALL;
        currentWeek = DefenseAcceptanceMode.Week.This;
    }

    private void OnDestroy()
    {
        DestroyWindow();
    }

    /// <summary>
    /// Creates both windows hidden under the UI root and subscribes this controller to their
    /// events; Init then shows the top window.
    /// </summary>
    protected virtual void CreateWindow()
    {
        GameObject temp;

        temp = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "ui/Defense/DefenseRankingTopWindow", true);
        window = temp.GetComponent<DefenseRankingTopWindow>();
        temp.SetActive(false);

        temp = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "ui/Defense/DefenseRankingDetailWindow", true);
        detailWindow = temp.GetComponent<DefenseRankingDetailWindow>();
        temp.SetActive(false);

        window.onClickClose.AddListener(OnClickCloseButton);
        window.onClickScale.AddListener(OnClickCategoryButton);
        window.onClickWeek.AddListener(OnClickWeekButton);
        window.onClickDetail.AddListener(OnClickDetailButton);
        window.onUpdatePage.AddListener(UpdateKindPage);
        window.onClickBar.AddListener(OnClickKindBar);

        detailWindow.onClickClose.AddListener(OnClickBackButton);
        detailWindow.onClickReward.AddListener(OnClickRewardButton);
        detailWindow.onClickTeamBar.AddListener(OnClickTeamBar);
        detailWindow.onClickMemberBar.AddListener(OnClickMemberBar);
    }

    /// <summary>
    /// Unsubscribes and destroys each window that still exists, so it can run both from the close
    /// button and again from OnDestroy.
    /// </summary>
    protected virtual void DestroyWindow()
    {
        if(window)
        {
            window.onClickClose.RemoveListener(OnClickCloseButton);
            window.onClickScale.RemoveListener(OnClickCategoryButton);
            window.onClickWeek.RemoveListener(OnClickWeekButton);
            window.onClickDetail.RemoveListener(OnClickDetailButton);
            window.onUpdatePage.RemoveListener(UpdateKindPage);
            window.onClickBar.RemoveListener(OnClickKindBar);
            Destroy(window.gameObject);
        }

        if(detailWindow)
        {
            detailWindow.onClickClose.RemoveListener(OnClickBackButton);
            detailWindow.onClickReward.RemoveListener(OnClickRewardButton);
            Destroy(detailWindow.gameObject);
        }
    }

    private void OnClickCloseButton()
    {
        if(isExecuting)
        {
            return;
        }

        DestroyWindow();
        // The windows are destroyed before the caller is told the screen closed.
        resultAction.Invoke(ResultType.Close);
    }

    /// <summary>
    /// Passes the mode and its ranking to the detail window, loads the members of the first ranked
    /// team if there is one, and swaps to the detail window.
    /// </summary>
    private void OnClickKindBar(DefenseElement element, DefenseRankingResponsePacket packet)
    {
        if(isExecuting || element == null || packet == null)
        {
            return;
        }

        detailWindow.SetElement(element, packet);
        // Stored so the later detail and reward requests know which mode they belong to.
        detailElement = element;

        if(packet.dataS.Length > 0)
        {
            StartCoroutine(GetMemberInfo(packet.dataS[0]));
        }

        window.gameObject.SetActive(false);
        detailWindow.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each click advances to the next category that has modes to show.
    /// </summary>
    private void OnClickCategoryButton()
    {
        if(isExecuting)
        {
            return;
        }

        UpdateCategory(currentCategory);
    }

    /// <summary>
    /// Toggles between this week and last week, then searches again and reloads from page 1.
    /// </summary>
    private void OnClickWeekButton()
    {
        if(isExecuting)
        {
            return;
        }

        if(currentWeek == DefenseAcceptanceMode.Week.This)
        {
            currentWeek = DefenseAcceptanceMode.Week.Last;
        }
        else
        {
            currentWeek = DefenseAcceptanceMode.Week.This;
        }
        window.SetWeek(currentWeek);
        dispElements = DefenseAcceptanceMode.FindDispDefenseData(currentCategory, currentWeek, npcElement);
        window.currentPage = 1;
        window.CalcMaxPage(dispElements.Length, window.MaxBarCount);
        StartCoroutine(UpdateKindBars(window.currentPage));
    }

    /// <summary>
    /// Hides both windows while the help popup is open; when it closes, only the top window comes
    /// back.
    /// </summary>
    private void OnClickDetailButton()
    {
        if(isExecuting)
        {
            return;
        }
        isExecuting = true;

        window.gameObject.SetActive(false);
        detailWindow.gameObject.SetActive(false);

        OkWindowExec.CreateLabelScrollMenu((bool res) =>
        {
            isExecuting = false;
            window.gameObject.SetActive(true);
            detailWindow.gameObject.SetActive(false);
        }, StringTable.GetStringTable(StringTable.TableData.Defense_RankingWindow_DetailButtonLabel), StringTable.GetStringTable(StringTable.TableData.Defense_RankingWindow_DetailDescription));
    }

    private void UpdateKindPage(int page)
    {
        StartCoroutine(UpdateKindBars(page));
    }

    private void OnClickBackButton()
    {
        if(isExecuting)
        {
            return;
        }

        window.gameObject.SetActive(true);
        detailWindow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the reward window for the mode in the detail view, and on close returns to the detail
    /// window.
    /// </summary>
    private void OnClickRewardButton()
    {
        if(isExecuting || detailElement == null)
        {
            return;
        }

        isExecuting = true;

        window.gameObject.SetActive(false);
        detailWindow.gameObject.SetActive(false);

        var rewardArray = GlobalResources.instance.defenseRankingRewardData.findArray(detailElement.id);

        GameObject temp = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "ui/Defense/DefenseRankingRewardWindow", true);
        var component = temp.GetComponent<DefenseRankingRewardWindow>();
        component.Init(() =>
        {
            isExecuting = false;
            window.gameObject.SetActive(false);
            detailWindow.gameObject.SetActive(true);
        }, rewardArray);
    }

    /// <summary>
    /// Not guarded here; GetMemberInfo itself returns at once while a request is running.
    /// </summary>
    private void OnClickTeamBar(DefenseRanking defenseRanking)
    {
        StartCoroutine(GetMemberInfo(defenseRanking));
    }

    private void OnClickMemberBar(DefenseRanking.CharaInfo charaInfo)
    {
        if(isExecuting)
        {
            return;
        }
    }

    /// <summary>
    /// Advances the category by one and wraps after SCALE_LARGE back to SCALE_SMALL. If the new
    /// category has no modes, it calls itself again until one has modes or the category is back to
    /// startCategory, which ends the search. With startCategory equal to the current category, each
    /// category is tried once and the search ends on the start category even if it is empty.
    /// </summary>
    private void UpdateCategory(DefenseElement.Category startCategory)
    {
        currentCategory += 1;
        if (currentCategory > DefenseElement.Category.SCALE_LARGE)
        {
            currentCategory = DefenseElement.Category.SCALE_SMALL;
        }

        dispElements = DefenseAcceptanceMode.FindDispDefenseData(currentCategory, currentWeek, npcElement);

        // A null search result leaves the category advanced but keeps the window as it is.
        if(dispElements == null)
        {
            return;
        }

        if(dispElements.Length == 0 && startCategory != currentCategory)
        {
            UpdateCategory(startCategory);
            return;
        }

        window.currentPage = 1;
        window.CalcMaxPage(dispElements.Length, window.MaxBarCount);
        window.SetCategory(currentCategory);
        StartCoroutine(UpdateKindBars(window.currentPage));
    }

    /// <summary>
    /// Fills one page of mode bars, with one ranking request per mode waited on in turn; it does
    /// nothing while another request is running.
    /// </summary>
    private IEnumerator UpdateKindBars(int page)
    {
        if(isExecuting || dispElements == null)
        {
            yield break;
        }
        isExecuting = true;
        CommonUtilBase.CreateConnectDialog();

        window.DisableBars();
        // With MaxBarCount 5 and 12 modes, page 3 starts at index 10 with length 2, and page 4
        // gives length -3, clamped to 0.
        var startIndex = (page - 1) * window.MaxBarCount;
        var length = dispElements.Length - startIndex;
        length = Mathf.Clamp(length, 0, window.MaxBarCount);

        var onePageDataList = new List<KeyValuePair<DefenseElement, DefenseRankingResponsePacket>>(length);
        for (int i = 0; i < length; i++)
        {
            DefenseElement element = dispElements[startIndex + i];

            DefenseRankingResponsePacket packet = null;

            // The week chosen when the page started decides whether this week's or last week's
            // ranking is requested.
            if(currentWeek == DefenseAcceptanceMode.Week.This)
            {
                yield return CommonApi.DefenseRankingGetStart((DefenseRankingResponsePacket inPacket) =>
                {
                    packet = inPacket;
                }, element.id);
            }
            else
            {
                yield return CommonApi.DefenseLastWeekRankingGetStart((DefenseRankingResponsePacket inPacket) =>
                {
                    packet = inPacket;
                }, element.id);
            }
            
            // The pair is added even if the callback never set a packet, so the page keeps one
            // entry per mode.
            onePageDataList.Add(new KeyValuePair<DefenseElement, DefenseRankingResponsePacket>(element, packet));
        }

        window.SetElements(onePageDataList.ToArray());
        CommonUtilBase.DeleteConnectDialog();
        isExecuting = false;
    }

    /// <summary>
    /// Loads the members of one ranked team for the mode in the detail view; a dataNo of 0 is
    /// treated as no team and nothing is requested.
    /// </summary>
    private IEnumerator GetMemberInfo(DefenseRanking ranking)
    {
        if(isExecuting || detailElement == null || ranking.dataNo == 0)
        {
            yield break;
        }

        isExecuting = true;
        CommonUtilBase.CreateConnectDialog();

        detailWindow.SetSelectTeamBar(ranking);
        DefenseRankingDetailResponsePacket detailPacket = null;

        if (currentWeek == DefenseAcceptanceMode.Week.This)
        {
            yield return CommonApi.DefenseRankingDetailGetStart((DefenseRankingDetailResponsePacket inPacket) =>
            {
                detailPacket = inPacket;
            }, detailElement.id, ranking.dataNo);
        }
        else
        {
            yield return CommonApi.DefenseLastWeekRankingDetailGetStart((DefenseRankingDetailResponsePacket inPacket) =>
            {
                detailPacket = inPacket;
            }, detailElement.id, ranking.dataNo);
        }
        

        detailWindow.SetMemberInfos(detailPacket.dataS);
        CommonUtilBase.DeleteConnectDialog();
        isExecuting = false;
    }
}
