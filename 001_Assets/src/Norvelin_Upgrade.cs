/*
 * Shows a download panel for an APK at a given URL, polling the request every 0.1 seconds to
 * update the slider and percentage text. A finished download without error goes to NorvelinSDK to
 * be saved and installed. The close button only raises onUpgradeCancel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;
using Newtonsoft.Json;

public class Norvelin_Upgrade : MonoBehaviour {
    [SerializeField]
    Button close;
    [SerializeField]
    Slider progress;
    [SerializeField]
    Text percent;
    [SerializeField]
    Text tips;

    /// <summary>
    /// 取消下载
    /// </summary>
    public event System.Action onUpgradeCancel = () =>
    {
    };

    void Awake()
    {
        close.onClick.AddListener(OnUpgradeCancel);
        progress.value = 0;
        percent.text = "0%";
    }

    void OnUpgradeCancel()
    {
        onUpgradeCancel();
    }

    public void Show(string url)
    {
        gameObject.SetActive(true);
        StartCoroutine(DownloadFile(url));
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    IEnumerator DownloadFile(string url)
    {
        WWW www = new WWW(url);
        yield return new WaitForFixedUpdate();
        StartCoroutine(ShowProgress(www));
    }

    IEnumerator ShowProgress(WWW www)
    {
        yield return new WaitForSeconds(0.1f);
        // Progress is scaled to 0-100: a progress of 0.456 sets the value to 45.6 and the text to
        // 45%.
        progress.value = www.progress * 100;
        percent.text = string.Format("{0}%", Math.Floor(www.progress * 100));
        // Errors are checked before completion, so a failed request never reaches the save step.
        if (!string.IsNullOrEmpty(www.error))
        {
            tips.text = "文件下载遇到问题了";
        }
        else if (www.progress >= 1)
        {
            string apkPath = NorvelinSDK.getInstance().SaveApkFile(www);
            if (!string.IsNullOrEmpty(apkPath))
            {
                NorvelinSDK.getInstance().InstallAPK(apkPath);
            }
            else
            {
                //Android文件保存失败
                tips.text = "文件下载遇到问题了";
            }
        }
        else
        {
            // Each poll starts a new coroutine, which repeats until an error appears or progress
            // reaches 1.
            StartCoroutine(ShowProgress(www));
        }
    }
}
