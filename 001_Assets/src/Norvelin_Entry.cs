/*
 * Login-method picker whose buttons each raise one parameterless event, leaving the actual login
 * to subscribers. Awake wires the buttons and decides what is visible. The Wx button follows the
 * SDK's WxSupport flag, the random-account button appears only in the Windows editor, and the
 * cooperating-account button starts hidden. Show reopens the panel and enables or disables guest
 * login on each call.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;
public class Norvelin_Entry : MonoBehaviour
{
    [SerializeField]
    Button norvelinEntry;
    [SerializeField]
    Button wechatEntry;
    [SerializeField]
    Button guestEntry;
    [SerializeField]
    Button randomEntry;
    [SerializeField]
    Button garnorexEntry;
    [SerializeField]
    Button close;

    public event System.Action onNorveLinEntry = () =>
    {
    };

    /// <summary>
    /// 微信登录
    /// </summary>
    public event System.Action onWechatEntry = () =>
    {
    };
    /// <summary>
    /// 游客登录
    /// </summary>
    public event System.Action onGuestEntry = () =>
    {
    };
    /// <summary>
    /// 取消
    /// </summary>
    public event System.Action onLoginCancel = ()=>
    {
    };
    /// <summary>
    /// 随机账号
    /// </summary>
    public event System.Action onRandomEntry = () =>
    {
    };

    /// <summary>
    /// 合作账号登录
    /// </summary>
    public event System.Action onGarnorexEntry = () =>
    {
    };

    private void Awake()
    {
        norvelinEntry.onClick.AddListener(NorveLinEntry);
        wechatEntry.gameObject.SetActive(NorvelinSDK.getInstance().WxSupport);
        wechatEntry.onClick.AddListener(WechatEntry);
        guestEntry.onClick.AddListener(GuestEntry);
        close.onClick.AddListener(OnLoginCancel);
        //仅测试环境显示
        if (randomEntry != null)
        {
            // Only the Windows editor shows this button, so player builds on any platform hide it.
            randomEntry.gameObject.SetActive(Application.platform == RuntimePlatform.WindowsEditor);
            randomEntry.onClick.AddListener(OnRandomClick);
        }
        // Both optional buttons are null-checked, so a scene may leave either unassigned without
        // Awake throwing.
        if (garnorexEntry != null)
        {
            garnorexEntry.gameObject.SetActive(false);
            garnorexEntry.onClick.AddListener(OnGarnorexClick);
        }
        // On iPhone both optional buttons are switched off explicitly, which agrees with the
        // settings above because iPhone is never the Windows editor.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (randomEntry != null)
            {
                randomEntry.gameObject.SetActive(false);
            }
            if (garnorexEntry != null)
            {
                garnorexEntry.gameObject.SetActive(false);
            }
        }
        
    }

    void OnRandomClick()
    {
        onRandomEntry();
    }

    void OnGarnorexClick()
    {
        onGarnorexEntry();
    }

    void OnLoginCancel()
    {
        onLoginCancel();
    }

    void NorveLinEntry()
    {
        onNorveLinEntry();
    }

    void WechatEntry()
    {
        // WxSupport is read again at click time, so a click while it is false raises nothing.
        if (NorvelinSDK.getInstance().WxSupport)
        {
            onWechatEntry();
        }
        else
        {
            //未安装微信
        }
    }
    void GuestEntry()
    {
        onGuestEntry();
    }

    /// <summary>
    /// 显示入口界面
    /// </summary>
    /// <param name="useGuest">是否可用游客登录</param>
    public void Show(bool useGuest)
    {
        // A non-interactable guest button stays visible but cannot be clicked. It is set before
        // activation so the panel never shows the previous call's state.
        guestEntry.interactable = useGuest;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
