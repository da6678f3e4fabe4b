/*
 * Panel that shows the account about to be used, either a phone number or a pending WeChat login.
 * Both of its buttons raise the same onChangeAccount event, and Hide deactivates the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Norvelin_ChangeAccount : MonoBehaviour {

    [SerializeField]
    private Button back;

    [SerializeField]
    private Button changeAccount;

    [SerializeField]
    private Text account;

    public event Action onChangeAccount = () => { };

    private void Awake()
    {
        changeAccount.onClick.AddListener(OnChangeAccount);
        // The back button does the same thing as changeAccount.
        back.onClick.AddListener(OnChangeAccount);
    }

    private void OnChangeAccount()
    {
        onChangeAccount();
    }

    public void Show(long mobilePhone)
    {
        account.text = $"用户名：{mobilePhone}";
        gameObject.SetActive(true);
    }

    public void ShowWxLogin()
    {
        account.text = $"即将进行微信登陆...";
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
