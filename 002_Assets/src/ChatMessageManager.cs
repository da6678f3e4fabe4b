//----------------------------------------------------------
// チャットデータクラス
// Chat info class
//
// 1.チャットログを記録する
// 2.表示するログの管理を行う
// 3.チャットログをコールバックで返す　
// 
// 1.Record the chat log
// 2.Manage the logs to be displayed.
// 3.Return a chat log in a callback.
//----------------------------------------------------------
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// チャットデータクラス
/// チャットウィンドウで使用するチャットログ情報の保持
/// </summary>
public class ChatDatas
{
    /// <summary>フィルター時の表示ビット</summary>
    public const int AllDispMask = 0xFFFF;
    /// <summary>通常チャットの保存数</summary>
    public const int ChatLogMax = 100;
    /// <summary>システムチャットの保存数</summary>
    public const int SystemLogMax = 50;

    #region EventClasses
    /// <summary>発言チャットタイプ変更</summary>
    public class RemarkTypeChangeEvent : UnityEvent<ChatType> { }
    /// <summary>フィルタリング表示変更</summary>
    public class DispTypeChangeEvent : UnityEvent<ChatType, bool> { }
    /// <summary>
    /// Carries the whole new display bitmask after SetDispMask replaces it, for example 0x0008 when
    /// only PARTY is shown.
    /// </summary>
    public class DispTypeSetEvent : UnityEvent<int> { }
    /// <summary>ログ追加</summary>
    public class ChatAddEvent : UnityEvent<ChatElement> { }
    /// <summary>表示リストがリフレッシュされた</summary>
    public class DispLogChangeEvent : UnityEvent<ChatElement[]> { }
    #endregion

    #region Preppertys
    /// <summary>
    /// Each event object is created once per ChatDatas and exposed only through a getter. Listeners
    /// therefore subscribe to these fixed instances.
    /// </summary>
    RemarkTypeChangeEvent _onChatRemarkTypeChanged = new RemarkTypeChangeEvent();
    DispTypeChangeEvent _onChatDispTypeChanged = new DispTypeChangeEvent();
    DispTypeSetEvent _onChatDispTypeSet = new DispTypeSetEvent();
    ChatAddEvent _onLogAdded = new ChatAddEvent();
    /// <summary>
    /// AddLog fires this with the element it evicts when a per-kind cap is exceeded.
    /// </summary>
    ChatAddEvent _onLogRemoved = new ChatAddEvent();
    DispLogChangeEvent _onDispLogChanged = new DispLogChangeEvent();

    public RemarkTypeChangeEvent onChatRemarkTypeChanged { get { return _onChatRemarkTypeChanged; } }
    public DispTypeChangeEvent onChatDispTypeChanged { get { return _onChatDispTypeChanged; } }
    public DispTypeSetEvent onChatDispTypeSet { get { return _onChatDispTypeSet; } }
    public ChatAddEvent onLogAdded { get { return _onLogAdded; } }
    public ChatAddEvent onLogRemoved { get { return _onLogRemoved; } }
    public DispLogChangeEvent onDispLogChanged { get { return _onDispLogChanged; } }
    #endregion

    #region Private Field
    /// <summary>全てのログを保存</summary>
    private List<ChatElement> allLogList;
    /// <summary>通常チャットのログ</summary>
    private List<ChatElement> chatLogList;
    /// <summary>システムチャットのログ</summary>
    private List<ChatElement> systemLogList;

    /// <summary>
    /// Backing field for remarkType. Change it through the property so that onChatRemarkTypeChanged
    /// fires.
    /// </summary>
    private ChatType _remarkType;
    #endregion

    #region Public Field
    /// <summary> フィルタリング表示しているか </summary>
    public int displayBitMask { get; private set; }
    /// <summary> 最後に発言したウィスパー先のキャラ番号 </summary>
    public int lastSentWhisperCharaNo { set; get; }
    /// <summary> 発言チャットタイプの無効チェッカー </summary>
    public RemarkTypeDisableChecker remarkTypeDisableChecker { get; private set; }
    #endregion

    //-- public method -----------------------
    public ChatDatas()
    {
        // allLogList holds every stored element in arrival order. systemLogList and chatLogList
        // hold the same elements split by isSystem so each cap can be enforced, and every element
        // sits in allLogList plus exactly one of the other two.
        allLogList = new System.Collections.Generic.List<ChatElement>(ChatLogMax + SystemLogMax);
        systemLogList = new System.Collections.Generic.List<ChatElement>(ChatLogMax);
        chatLogList = new System.Collections.Generic.List<ChatElement>(SystemLogMax);
        // These two calls run before any listener can subscribe, so their events reach nobody.
        // displayBitMask ends at AllDispMask and remarkType ends at SAY.
        RemarkTypeClear();
        DispTypeClear();
        // CheckRemarkType and SetRemarkType depend on this checker.
        remarkTypeDisableChecker = new RemarkTypeDisableChecker();
    }


    /// <summary> 各発言チャットタイプのプロパティ</summary>
    public ChatType remarkType
    {
        get { return _remarkType; }
        set
        {
            // The event fires only on an actual change, so assigning the current type raises
            // nothing.
            if (_remarkType != value)
            {
                _remarkType = value;
                onChatRemarkTypeChanged.Invoke(_remarkType);
            }
        }
    }

    /// <summary> 発言チャットタイプが無効だった場合、Sayにする時使用 </summary>
    public void CheckRemarkType()
    {
        // The current type is validated only while logged in and not mid-login. A rejected type
        // falls back to SAY through the property, which fires onChatRemarkTypeChanged.
        if (NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && !remarkTypeDisableChecker.Check(remarkType))
        {
            remarkType = ChatType.SAY;
            return;
        }
    }

    /// <summary> チャットメッセージログの登録 /// </summary>
    public void AddTextMessage(string in_name, string in_message, ChatType in_chatType, int in_charNo, int in_stampNo = -1, bool in_isGm = false,int in_TargetCharNo = 0)
    {
        // A type missing from the ChatTypeInfo table is dropped without storing anything.
        ChatTypeInfo info = ChatTypeInfo.GetChatTypeInfo(in_chatType);
        if (info != null)
        {
            ChatElement add = new ChatElement(info, in_name, in_message, in_charNo, in_TargetCharNo, in_stampNo);
            AddLog(add);
        }
    }

    /// <summary> チャットメッセージログの登録 /// </summary>
    public void AddLog(ChatElement newMessage)
    {
        // 表示フィルターが施されているかチェックして登録する
        newMessage.isDisp = (displayBitMask & newMessage.chat_type.maslBit) > 0;

        // isDisp is computed from the mask at arrival. With the mask at 0x0008 (PARTY only), a SAY
        // line (bit 0x0002) gets isDisp false but is still stored, so enabling SAY later reveals
        // it.
        ChatElement oldLog = null;
        // System and ordinary lines have separate caps, so ordinary chat cannot push system lines
        // out. When a list reaches 51 system or 101 normal entries, its oldest element is taken
        // out.
        if (newMessage.chat_type.isSystem)
        {
            systemLogList.Add(newMessage);
            if (systemLogList.Count > SystemLogMax)
            {
                oldLog = systemLogList[0];
                systemLogList.RemoveAt(0);
            }
        }
        else
        {
            chatLogList.Add(newMessage);
            if (chatLogList.Count > ChatLogMax)
            {
                oldLog = chatLogList[0];
                chatLogList.RemoveAt(0);
            }
        }
        // onLogAdded fires before the evicted element leaves allLogList, so a listener reading
        // allLogDatas there sees one extra entry. onLogRemoved follows with the evicted element.
        allLogList.Add(newMessage);
        onLogAdded.Invoke(newMessage);
        if (oldLog != null)
        {
            // Remove matches by reference, because ChatElement does not override equality.
            allLogList.Remove(oldLog);
            onLogRemoved.Invoke(oldLog);
        }
    }

    /// <summary>
    /// Toggles one channel's bit. Either path fires onChatDispTypeChanged only when the mask really
    /// changes.
    /// </summary>
    public void DispChange(ChatType type, bool visible)
    {
        if (visible)
        {
            AddDispMask(type);
        }
        else
        {
            RemoveDispMask(type);
        }
    }

    /// <summary> フィルタリング表示変更 </summary>
    public void AddDispMask(ChatType type)
    {
        ChatTypeInfo info = ChatTypeInfo.GetChatTypeInfo(type);
        if (info != null)
        {
            int beforeMask = displayBitMask;
            // Example: a mask of 0x0002 plus PARTY (0x0008) gives 0x000A. Adding any WVW type sets
            // the shared bit 0x0100.
            displayBitMask = displayBitMask | info.maslBit;
            if (beforeMask != displayBitMask)
            {
                UpdatedisplayDataList();
                onChatDispTypeChanged.Invoke(type, true);
            }
        }
    }

    public void RemoveDispMask(ChatType type)
    {
        ChatTypeInfo info = ChatTypeInfo.GetChatTypeInfo(type);
        if (info != null)
        {
            int beforeMask = displayBitMask;
            // Clearing a bit that is already clear leaves the mask as it was, so no refresh or
            // event follows.
            displayBitMask = displayBitMask & ~info.maslBit;
            if (beforeMask != displayBitMask)
            {
                UpdatedisplayDataList();
                onChatDispTypeChanged.Invoke(type, false);
            }
        }
    }

    public void SetDispMask(ChatType type)
    {
        // -1 marks a type that has no table entry. Every table bit and AllDispMask are
        // non-negative, so the check below skips the assignment for it.
        int settingMask = -1;
        if (type != ChatType.ALL)
        {
            ChatTypeInfo info = ChatTypeInfo.GetChatTypeInfo(type);
            if (info != null)
            {
                settingMask = info.maslBit;
            }
        }
        else
        {
            settingMask = AllDispMask;
        }

        // This replaces the mask outright instead of adding to it. Starting from 0xFFFF,
        // SetDispMask(PARTY) leaves only 0x0008, refreshes isDisp, and reports 8 through
        // onChatDispTypeSet rather than onChatDispTypeChanged.
        if (settingMask >= 0 && displayBitMask != settingMask)
        {
            displayBitMask = settingMask;
            UpdatedisplayDataList();
            onChatDispTypeSet.Invoke(displayBitMask);
        }
    }

    /// <summary> フィルタリング表示チェック</summary>
    public bool TypeEnabled(int category_bit)
    {
        // Takes a raw bit rather than a ChatType, and returns true when any bit overlaps. For
        // example, a mask of 0x000A with bit 0x0008 gives true.
        return (displayBitMask & category_bit) > 0;
    }

    /// <summary>
    /// 表示リストをリフレッシュする
    /// </summary>
    private void UpdatedisplayDataList()
    {
        // Recomputes isDisp on every stored element so that displayDatas and new lines compared
        // later agree with the new mask.
        for (int i = 0; i < allLogList.Count; i++)
        {
            var chatElement = allLogList[i];
            chatElement.isDisp = (displayBitMask & chatElement.chat_type.maslBit) > 0;
        }

        // allLogDatas builds a new array on each call, but the ChatElement objects in it are the
        // stored ones.
        onDispLogChanged.Invoke(System.Array.FindAll(allLogDatas, (log) => { return log.isDisp; }));
    }

    /// <summary> 全てのログデータのコピーの取得 </summary>
    public ChatElement[] allLogDatas
    {
        // ToArray copies the list, so every access allocates.
        get { return allLogList.ToArray(); }
    }

    /// <summary> ユーザー表示用のログデータのコピーの取得 </summary>
    public ChatElement[] displayDatas
    {
        // Filters by the stored isDisp flags, which AddLog and UpdatedisplayDataList keep in step
        // with displayBitMask.
        get
        {
            // ソートする場合はここで行う。
            return allLogList.FindAll((log) => { return log.isDisp; }).ToArray();
        }
    }

    /// <summary> 新たなチャットタイプの設定 ※設定できないタイプの場合は変更しない</summary>
    public void SetRemarkType(ChatType type)
    {
        // A type the checker rejects leaves remarkType unchanged and raises no event.
        if (remarkTypeDisableChecker.Check(type))
        {
            remarkType = type;
        }
    }

    /// <summary> ログ全クリア </summary>
    public void LogClear()
    {
        allLogList.Clear();
        systemLogList.Clear();
        chatLogList.Clear();
        // Listeners receive an empty array. The display mask and remark type are kept, and only
        // the whisper target is reset.
        onDispLogChanged.Invoke(allLogDatas);
        lastSentWhisperCharaNo = 0;
    }

    /// <summary> チャットタイプクリアーフィルター機能は除く</summary>
    public void RemarkTypeClear()
    {
        remarkType = ChatType.SAY;
    }

    /// <summary> フィルター機能クリア </summary>
    public void DispTypeClear()
    {
        // ALL maps to AllDispMask, so this re-enables every channel.
        SetDispMask(ChatType.ALL);
    }
}
