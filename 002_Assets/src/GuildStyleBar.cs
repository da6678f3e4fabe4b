/*
 * Drives one row of a guild style list. It shows a style's name, a marker that the style is in
 * use, and a selected or unselected frame. A caller feeds it data through InfoUpdate, which stores
 * the event target, event name, element and optional enable and status info. SelectExec changes
 * only the background look, and a click sends the bar itself to the stored target by SendMessage.
 * While the stored enable info reports zero or fewer days left, Update re-applies that stored data
 * every frame, so the in-use marker stays hidden.
 */
using UnityEngine;

/// <summary>
/// ギルドスタイル一覧画面バー.
/// </summary>
public class GuildStyleBar : MonoBehaviour {

    /// <summary>
    /// ギルドスタイル情報.
    /// </summary>
    public GuildStyleElement StyleElement {
        get {
            return m_element;
        }
    }

    /// <summary>
    /// 有効な装飾情報.
    /// </summary>
    public GuildStyleEnableInfo? StyleEnableInfo {
        get {
            return m_enableInfo;
        }
    }

    /// <summary>
    /// ステータス情報.
    /// </summary>
    public GuildStyleStatusInfo? StyleStatusInfo {
        get {
            return m_statusInfo;
        }
    }

    /// <summary>
    /// Buttonを押したときに通知されるイベント名.
    /// </summary>
    private string m_eventName = string.Empty;

    /// <summary>
    /// 装飾スタイル名ラベル.
    /// </summary>
    [SerializeField]
    private UILabel m_styleNameLabel;

    /// <summary>
    /// 選択時の背景.
    /// </summary>
    [SerializeField]
    private UISlicedSprite m_backSprite;

    /// <summary>
    /// 使用中スプライト.
    /// </summary>
    [SerializeField]
    private UISprite m_usingSprite;

    /// <summary>
    /// 非選択時スプライト名.
    /// </summary>
    private const string NON_SELECT_SPRITE = "windowFrameBlack";

    /// <summary>
    /// 非選択時カラー.
    /// </summary>
    private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);

    /// <summary>
    /// 選択時スプライト名.
    /// </summary>
    private const string SELECT_SPRITE = "windowFrameWhite";
    /// <summary>
    /// 選択時カラー.
    /// </summary>
    private readonly Color32 SELECT_COLOR = new Color32(84,255,0,80);
    /// <summary>
    /// イベント送信先オブジェクト.
    /// </summary>
    private GameObject m_eventObj = null;
    /// <summary>
    /// ギルドスタイル情報.
    /// </summary>
    private GuildStyleElement m_element = null;
    /// <summary>
    /// 有効な装飾情報.
    /// </summary>
    private GuildStyleEnableInfo? m_enableInfo = null;
    /// <summary>
    /// ステータス情報.
    /// </summary>
    private GuildStyleStatusInfo? m_statusInfo = null;

    private void Update() {
        // The null check must come first, because reading Value on a null nullable throws.
        if(StyleEnableInfo != null) {
            // 有効期限が来たら再表示
            if(StyleEnableInfo.Value.RestDay <= 0) {
                // Passes the bar's own stored fields back in, so only the label and the in-use
                // marker are refreshed; with RestDay at 0 the marker is switched off.
                InfoUpdate(m_eventObj, m_eventName, m_element, m_enableInfo, m_statusInfo);
            }
        }
    }

    /// <summary>
    /// 情報更新.
    /// </summary>
    /// <param name="_eventObj">選択された時に通知される先.</param>
    /// <param name="_eventName">選択された時に通知されるイベント名.</param>
    /// <param name="_element">_element.</param>
    /// <param name="_enableInfo">有効な装飾情報.</param>
    /// <param name="_statusInfo">ステータス情報.</param>
    public void InfoUpdate(GameObject _eventObj, string _eventName, GuildStyleElement _element, GuildStyleEnableInfo? _enableInfo, GuildStyleStatusInfo? _statusInfo) {
        m_eventObj = _eventObj;
        m_eventName = _eventName;
        m_element = _element;
        m_enableInfo = _enableInfo;
        m_statusInfo = _statusInfo;

        // A null element leaves the label with whatever text it had before.
        if(m_element != null) {
            m_styleNameLabel.text = m_element.style_name;
        }

        // The marker shows only when enable info exists and RestDay is above 0; for example, 3
        // shows it, while 0, a negative value or null hides it.
        CommonUtilBase.SetActiveRecursively(m_usingSprite.gameObject, m_enableInfo != null && m_enableInfo.Value.RestDay > 0);
    }

    /// <summary>
    /// 選択時の表示処理.
    /// </summary>
    /// <param name="_select">true:選択.</param>
    public void SelectExec(bool _select) {
        // No selection state is kept here, so the bar's look changes only when this method is
        // called.
        if(_select) {
            m_backSprite.spriteName = SELECT_SPRITE;
            m_backSprite.color = SELECT_COLOR;
        }
        else {
            m_backSprite.spriteName = NON_SELECT_SPRITE;
            m_backSprite.color = NON_SELECT_COLOR;
        }
    }

    private void OnClick() {
        // Nothing is sent before InfoUpdate sets a target; DontRequireReceiver lets a target
        // without a matching method ignore the message without an error.
        if(m_eventObj != null) {
            m_eventObj.SendMessage(m_eventName, this, SendMessageOptions.DontRequireReceiver);
        }
    }
}
