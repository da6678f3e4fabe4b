/*
 * Account login form that raises onLogin with the parsed phone number, password and auto-login
 * toggle, and raises onLoginCancel from its close button. Show pre-fills all three fields from the
 * caller and can hide the close button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;

public class Norvelin_Login : MonoBehaviour {
    [SerializeField]
    InputField mobilePhone;
    [SerializeField]
    InputField passwd;
    [SerializeField]
    Toggle autoLogin;
    [SerializeField]
    Button logon;
    [SerializeField]
    Button close;
    /// <summary>
    /// 账号密码登录
    /// </summary>
    public event System.Action<long, string, bool> onLogin = (long mobilePhone, string passwd, bool autoLogin) => { };
    /// <summary>
    /// 微信登录
    /// </summary>
    public event System.Action<string, bool> onWxLogin = (string passwd, bool autoLogin) => { };
    /// <summary>
    /// 取消
    /// </summary>
    public event System.Action onLoginCancel = () => { };

    void Awake () {
        logon.onClick.AddListener (OnLogin);
        close.onClick.AddListener (OnLoginCancel);
    }

    void OnLoginCancel () {
        onLoginCancel ();
    }

    void OnLogin()
    {
        long dMobile = 0;
        // Only the phone is validated, so an empty password is passed through unchanged.
        if (!long.TryParse(mobilePhone.text, out dMobile))
        {
            return;
        }

        onLogin(dMobile, passwd.text, autoLogin.isOn);
    }

    public void Show(bool autoLogin, long mobilePhone, string passwd, bool showClose = true)
    {
        // A long always prints as digits, so passing 0 pre-fills the field with "0".
        this.mobilePhone.text = mobilePhone.ToString();
        this.passwd.text = passwd;
        this.autoLogin.isOn = autoLogin;
        gameObject.SetActive(true);
        close.gameObject.SetActive(showClose);
    }
    public void Hide () {
        gameObject.SetActive (false);
    }
}
