/*
 * Share panel whose three buttons each raise one parameterless event: share to a friend, share to
 * the timeline, or cancel. Subscribers do the sharing, while Show and Hide only toggle the panel's
 * active state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;

public class Norvelin_Share : MonoBehaviour {
    [SerializeField]
    Button close;
    [SerializeField]
    Button wxShareMsg;
    [SerializeField]
    Button wxShareTimeline;

    /// <summary>
    /// 分享给好友
    /// </summary>
    public event System.Action onWxShareMsg = () =>
    {
    };

    /// <summary>
    /// 分享到朋友圈
    /// </summary>
    public event System.Action onWxShareTimeline = () =>
    {
    };
    /// <summary>
    /// Like the other events, it starts with a no-op handler so OnShareCancel can invoke it without
    /// a null check.
    /// </summary>
    public event System.Action onShareCancel = () =>
    {
    };

    void Awake()
    {
        close.onClick.AddListener(OnShareCancel);
        wxShareMsg.onClick.AddListener(OnWXShareMsg);
        wxShareTimeline.onClick.AddListener(OnWXShareTimeline);
    }

    void OnShareCancel()
    {
        onShareCancel();
    }

    void OnWXShareMsg()
    {
        onWxShareMsg();
    }

    void OnWXShareTimeline()
    {
        onWxShareTimeline();
    }
    public void Show () {
        gameObject.SetActive (true);
    }
    public void Hide () {
        gameObject.SetActive (false);
    }
}
