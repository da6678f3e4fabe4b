/*
 * Loads event definitions once, at construction, into a table keyed by event type and then target
 * id, and runs at most one event at a time. An NPC tap looks up the matching definition and
 * ignores it if its skip achievement is already cleared. Otherwise it blocks gameplay, hides the
 * main UI and records the element as the active event. When the element has a message, a paged
 * message window is created with the guide focus step as its callback; otherwise guide focus runs
 * at once. Guide focus either ends the event immediately or leaves a menu focus whose callback
 * ends it, and MainUIVisibleFunc keeps the guided menu open while an event is active.
 */
using System;
using System.Collections.Generic;

public class EventDefinesManager
{
    /// <summary>
    /// Stays false when no definition data exists, so every lookup returns null and every event
    /// request returns false.
    /// </summary>
    private bool isInit = false;

    /// <summary>
    /// The outer key is the EventType value cast to int, and the inner key is the element's
    /// targetId.
    /// </summary>
    Dictionary<int, Dictionary<int, EventDefinesElement>> eventDic;
    /// <summary>
    /// The running event. While it is non-null, new events are refused until a guide callback or
    /// Reset clears it.
    /// </summary>
    EventDefinesElement inEventElement;

    public EventDefinesManager()
    {
        Init();
    }

    /// <summary>
    /// イベント中かどうか。
    /// </summary>
    public bool isDuringEvent
    {
        get
        {
            return inEventElement != null;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Init()
    {
        eventDic = new Dictionary<int, Dictionary<int, EventDefinesElement>>();
        EventDefinesData data = GlobalResources.instance.eventDefinesData;
        if (data == null)
        {
            return;
        }
        // Builds one inner dictionary per enum name, so each type index from 0 to count-1 has an
        // entry even when it has no definitions. Type values outside that range get no entry.
        int typeCount = Enum.GetNames(typeof(EventDefinesElement.EventType)).Length;

        for (int i = 0; i < typeCount; i++)
        {
            Dictionary<int, EventDefinesElement> dic = new Dictionary<int, EventDefinesElement>();

            List<EventDefinesElement> sortList = data.FindAll(item => (int)item.eventType == i);
            for (int j = 0; j < sortList.Count; j++)
            {
                // Dictionary.Add throws if two definitions of the same type share a targetId.
                dic.Add(sortList[j].targetId, sortList[j]);
            }

            eventDic.Add(i, dic);
        }
        isInit = true;
    }

    /// <summary>
    /// リセット
    /// </summary>
    public void Reset()
    {
        // Only clears the active event; invalidGamePlay and MainUIVisible are left as they are.
        inEventElement = null;
    }

    /// <summary>
    /// 対象のイベント設定を取得する。
    /// </summary>
    /// <param name="eventType">イベント種別</param>
    /// <param name="targetId">対象ID</param>
    EventDefinesElement GetTargetElement(EventDefinesElement.EventType eventType, int targetId)
    {
        if (!isInit) { return null; }
        if (eventDic[(int)eventType].ContainsKey(targetId))
        {
            return eventDic[(int)eventType][targetId];
        }
        return null;
    }


    /// <summary>
    /// NPC話しかけた時。
    /// </summary>
    public bool NpcTapEvent(int npcNo)
    {
        return EventTask(EventDefinesElement.EventType.NPC, npcNo);
    }


    /// <summary>
    /// イベントタスク
    /// </summary>
    /// <param name="type">タスクの種類</param>
    /// <param name="targetId">対象のID</param>
    /// <returns>イベント処理をしたかどうか</returns>
    bool EventTask(EventDefinesElement.EventType type, int targetId)
    {
        if (!isInit) { return false; }
        // Refuses a new event while another one is still active.
        if (inEventElement != null) { return false; }

        EventDefinesElement element = GetTargetElement(type, targetId);
        if (element == null) { return false; }

        // Zero means there is no skip condition; otherwise the event is ignored once that
        // achievement is cleared.
        if (element.skipAchievementId != 0)
        {
            if (GameSystem.inst.questManager.ContainsClearedAchievement(element.skipAchievementId) == true)
            {
                return false;
            }
        }

        // Play is locked and inEventElement is set before the guide step runs, because
        // GuideFocusTask may clear both again immediately.
        SceneManager.invalidGamePlay = true;
        UIManager.MainUIVisible = false;
        inEventElement = element;

        if (!string.IsNullOrEmpty(element.displayMessage))
        {
            UGUI.PagedMessageWindow ui = UGUI.PagedMessageWindow.Create(() =>
            {
                GuideFocusTask(element);
            });
            ui.SetMessageInfo(element.displayMessage);
        }
        else
        {
            GuideFocusTask(element);
        }

        // True means the event was started, even if the guide step ended it at once.
        return true;
    }

    /// <summary>
    /// ガイドタスク
    /// </summary>
    /// <param name="element">イベントデータ</param>
    void GuideFocusTask(EventDefinesElement element)
    {
        switch (element.designatedIconType)
        {
            case EventDefinesElement.DesignatedIconType.SHORTCUT:
                // The shortcut callback releases the event and the gameplay lock, but it does not
                // set MainUIVisible back.
                UIManager.mainMenuActive = true;
                UIManager.inst.mainUI.SetShortcutMenuGuideFocus(element.designatedId, () =>
                {
                    UIManager.inst.mainUI.DestroyGuideFocus();
                    inEventElement = null;
                    SceneManager.invalidGamePlay = false;
                });
                break;
            case EventDefinesElement.DesignatedIconType.MAIN_MENU_FROM_ID:
            case EventDefinesElement.DesignatedIconType.MAIN_MENU_FROM_LIST:
                UIManager.menuActive = true;
                // FROM_ID multiplies the id by ten, so a designatedId of 3 focuses guide 30;
                // FROM_LIST passes the id unchanged.
                int guidId = element.designatedIconType == EventDefinesElement.DesignatedIconType.MAIN_MENU_FROM_ID ? element.designatedId * 10 : element.designatedId;
                UIManager.inst.mainUI.SetMainMenuGuideFocus(guidId, () =>
                {
                    UIManager.inst.mainUI.DestroyGuideFocus();
                    inEventElement = null;
                    SceneManager.invalidGamePlay = false;
                    // Only FROM_ID restores main UI visibility when its focus finishes.
                    if (element.designatedIconType == EventDefinesElement.DesignatedIconType.MAIN_MENU_FROM_ID)
                    {
                        UIManager.MainUIVisible = true;
                    }
                });
                break;
            case EventDefinesElement.DesignatedIconType.NONE:
            // With no icon to guide to, the event ends here, and play and the main UI are
            // restored.
            default:
                inEventElement = null;
                SceneManager.invalidGamePlay = false;
                UIManager.MainUIVisible = true;
                break;
        }
    }

    /// <summary>
    /// UIが表示されたかどうか
    /// </summary>
    public void MainUIVisibleFunc(bool visible)
    {
        // Acts only when the UI becomes visible during an active event.
        if (visible == false)
        {
            return;
        }
        if (inEventElement == null)
        {
            return;
        }

        // Keeps the main UI hidden and reopens the panel that matches the active guide. NONE
        // changes nothing.
        switch (inEventElement.designatedIconType)
        {
            case EventDefinesElement.DesignatedIconType.SHORTCUT:
                UIManager.MainUIVisible = false;
                UIManager.skillActive = true;
                break;
            case EventDefinesElement.DesignatedIconType.MAIN_MENU_FROM_ID:
            case EventDefinesElement.DesignatedIconType.MAIN_MENU_FROM_LIST:
                UIManager.MainUIVisible = false;
                UIManager.menuActive = true;
                break;
        }
    }
}
