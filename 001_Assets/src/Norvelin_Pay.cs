/*
 * Payment panel that requests an order for a product, shows its name and price, then hands the
 * order response to the SDK's pay calls. StartPay opens the panel, clears the display and stored
 * response, and asks the SDK for an order. The callback deserializes the reply into respData and
 * sets bGetOrder. The pay buttons do nothing until that flag is set. Failures appear as pay
 * messages and, when a handler is attached, go to onAndroidPayResult as a JSON error string.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class Norvelin_Pay : MonoBehaviour {
    [SerializeField]
    Button close;
    [SerializeField]
    Text productName;
    [SerializeField]
    Text cost;
    [SerializeField]
    Button aliPay;
    [SerializeField]
    Button wxPay;
    string orderId = string.Empty;
    string productDescription = string.Empty;
    /// <summary>
    /// Gate for both pay buttons: StartPay clears it and the order callback sets it.
    /// </summary>
    bool bGetOrder;
    /// <summary>
    /// Order reply passed unchanged to the SDK pay calls. It is null until a reply arrives.
    /// </summary>
    Dictionary<string, string> respData;
    /// <summary>
    /// 支付宝支付
    /// </summary>
    public event System.Action<string, string, string, string> onAliPay = (string sOrderId, string sProductName, string sProductDescription, string sPrice) => { };
    /// <summary>
    /// 微信支付
    /// </summary>
    public event System.Action<string, string, string, string> onWxPay = (string sOrderId, string sProductName, string sProductDescription, string sPrice) => { };
    /// <summary>
    /// 取消支付
    /// </summary>
    public event System.Action onPayCancel = () => { };

    void Awake () {
        productName.text = string.Empty;
        cost.text = string.Empty;
        aliPay.onClick.AddListener (AliPay);
        wxPay.gameObject.SetActive (NorvelinSDK.getInstance().WxSupport);
        wxPay.onClick.AddListener (WxPay);
        close.onClick.AddListener (PayCancel);
    }
    public void Hide () {
        gameObject.SetActive (false);
    }
    void AliPay () {
        if (!bGetOrder) {
            return;
        }
        NorvelinSDK.getInstance ().AliPay (respData);
    }

    void WxPay () {
        if (!bGetOrder) {
            return;
        }
        if (NorvelinSDK.getInstance ().WxSupport) {
            NorvelinSDK.getInstance ().WxPay (respData);
        } else {}
    }
    void PayCancel () {
        onPayCancel ();
    }
    internal void StartPay (string productId, string productType, string developmentPayload) {
        gameObject.SetActive (true);
        // Clearing first leaves the name blank and the cost at "0" while the order request is
        // pending.
        ShowOrderInfo (string.Empty, string.Empty);

        // Resetting here means clicks made before the new reply are ignored and never use an
        // earlier order.
        bGetOrder = false;
        respData = null;
        NorvelinSDK.getInstance ().GetNorvelinOrder (productId, (resp) => {
            bool dataValid = true;
            // A reply that is not a flat JSON object of strings throws here. The error path shows
            // the raw reply and returns before bGetOrder is set, leaving the buttons locked.
            try {
                respData = JsonConvert.DeserializeObject<Dictionary<string, string>> (resp);
            } catch (System.Exception) {
                dataValid = false;
                NorvelinSDK.getInstance ().uiNorvelinAccount.ShowPayMsg ("获取晨星订单失败" + resp);
                if (NorvelinSDK.getInstance().onAndroidPayResult != null)
                {
                    NorvelinSDK.getInstance().onAndroidPayResult("{\"result\":\"error\",\"msg\":\"获取晨星订单反序列化失败\"}");
                }
            }
            if (!dataValid)
            {
                return;
            }
            // Each missing key falls back to an empty string, so a reply without "result" takes
            // the failure branch below.
            string result = respData.ContainsKey ("result") ? respData["result"] : string.Empty;
            string orderId = respData.ContainsKey ("order_id") ? respData["order_id"] : string.Empty;
            string paymentType = respData.ContainsKey ("onetime_payment_type_code") ? respData["onetime_payment_type_code"] : string.Empty;
            string productName = respData.ContainsKey ("onetime_payment_name_display") ? respData["onetime_payment_name_display"] : string.Empty;
            string cost = respData.ContainsKey ("price_total") ? respData["price_total"] : string.Empty;
            if (result == "true") {
                ShowOrderInfo (paymentType, cost);
            }
            else
            {
                NorvelinSDK.getInstance().uiNorvelinAccount.ShowPayMsg("获取晨星订单失败");
                if (NorvelinSDK.getInstance().onAndroidPayResult != null)
                {
                    NorvelinSDK.getInstance().onAndroidPayResult("{\"result\":\"error\",\"msg\":\"获取晨星订单失败\"}");
                }
            }
            // Reached for every reply that deserialized, including one whose result was not
            // "true".
            bGetOrder = true;
        });
    }
    public void ShowOrderInfo(string productName, string price)
    {
        this.productName.text = productName;
        float fPrice = 0;
        // TryParse leaves fPrice at 0 on failure. "12.50" shows as "12.5", while an empty or
        // non-numeric price shows "0".
        float.TryParse(price, out fPrice);
        cost.text = fPrice.ToString();
    }
}
