/*
 * Password-change form that reads a phone number, verification code and new password from its
 * input fields and reports them through events instead of acting itself. The code button raises
 * onVerification once the phone text parses as a long. The submit button raises onChangePassword
 * only when all three fields pass their checks. Show and Hide toggle the panel, and Show clears
 * the fields on every opening.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;

public class Norvelin_ChangePwd : MonoBehaviour {
    [SerializeField]
    Button verification;
    [SerializeField]
    Button changePwd;
    [SerializeField]
    InputField mobilePhone;
    [SerializeField]
    InputField code;
    [SerializeField]
    InputField passwd;
    /// <summary>
    /// 修改密码
    /// </summary>
    public event System.Action<long, string, string> onChangePassword = (long mobilePhone, string passwd, string code) =>
    {
    };
    /// <summary>
    /// 获取验证码
    /// </summary>
    public event System.Action<long> onVerification = (long mobilePhone) =>
    {
    };

    void Awake () {
        mobilePhone.text = string.Empty;
        code.text = string.Empty;
        passwd.text = string.Empty;
        verification.onClick.AddListener (OnGetVerification);
        changePwd.onClick.AddListener (OnChangePassword);
    }

    void OnGetVerification () {
        long dMobile = 0;
        if (long.TryParse (mobilePhone.text, out dMobile)) {
            onVerification (dMobile);
        }
    }

    void OnChangePassword () {
        long dMobile = 0;
        // Non-digit text, empty text or a number beyond the long range fails here, so nothing is
        // raised.
        if (!long.TryParse (mobilePhone.text, out dMobile)) {
            return;
        }
        if (string.IsNullOrEmpty (code.text)) {
            return;
        }
        if (string.IsNullOrEmpty (passwd.text)) {
            return;
        }
        onChangePassword (dMobile, passwd.text, code.text);
    }

    public void Show () {
        gameObject.SetActive (true);
        mobilePhone.text = string.Empty;
        code.text = string.Empty;
        passwd.text = string.Empty;
    }
    public void Hide () {
        gameObject.SetActive (false);
    }
}
