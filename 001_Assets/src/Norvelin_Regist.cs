/*
 * Registration form that collects phone, code and password and reports them through events. The
 * code button raises onVerification on every click. The register button raises onRegistAccount
 * only when the phone parses as a long, code and password are non-empty, and the agree toggle is
 * on. Awake and Show clear the fields and switch agreement back on.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;

public class Norvelin_Regist : MonoBehaviour {
    [SerializeField]
    Button verification;
    [SerializeField]
    Button regist;
    [SerializeField]
    Toggle agree;
    [SerializeField]
    InputField mobilePhone;
    [SerializeField]
    InputField code;
    [SerializeField]
    InputField passwd;
    /// <summary>
    /// 注册
    /// </summary>
    public event System.Action<long, string, string> onRegistAccount = (long mobilePhone, string passwd, string code) =>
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
        agree.isOn = true;
        verification.onClick.AddListener (OnGetVerification);
        regist.onClick.AddListener (OnRegistAccount);
    }

    void OnGetVerification () {
        long dMobile = 0;
        // Both branches raise the event. When parsing fails, dMobile keeps its initial 0, so
        // subscribers receive 0.
        if (long.TryParse (mobilePhone.text, out dMobile)) {
            onVerification (dMobile);
        } else {
            onVerification (dMobile);
        }
    }

    void OnRegistAccount () {
        long dMobile = 0;
        if (!long.TryParse (mobilePhone.text, out dMobile)) {
            return;
        }
        if (string.IsNullOrEmpty (code.text)) {
            return;
        }
        if (string.IsNullOrEmpty (passwd.text)) {
            return;
        }
        // Agreement is checked last, so with it off the form does nothing even when every field is
        // valid.
        if (!agree.isOn) {
            return;
        }
        onRegistAccount (dMobile, passwd.text, code.text);
    }
    public void Show () {
        gameObject.SetActive (true);
        mobilePhone.text = string.Empty;
        code.text = string.Empty;
        passwd.text = string.Empty;
        agree.isOn = true;
    }
    public void Hide () {
        gameObject.SetActive (false);
    }
}
