// for Unity3d
#if UNITY_ANDROID
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// プロトタイプ用AndroidBillingクラス
/// </summary>
public static class AndroidBillingUtilProttype
{
	public static List<GPProductInfo> gpProductInfos;
    /// <summary>
    /// ListからProductInfo情報を取得する
    /// </summary>
    public static GPProductInfo GetProductInfoByList(string productId)
    {
		if(gpProductInfos == null)
		{
			gpProductInfos = new List<GPProductInfo>();
		}
		GPProductInfo product_info = null;
		foreach(GPProductInfo info in gpProductInfos)
		{
			if(info.productId == productId)
			{
				product_info = info;
				break;
			}
		}
		return product_info;
    }

	/// <summary>
	/// Setup
	/// </summary>
	public static IEnumerator startSetup(Action<int> dst,string base64PublicKey)
	{
        NativeStringMessageReciever reciever = NativeStringMessageReciever.Create();
		AndroidJavaClass class_java = new AndroidJavaClass("com.garnorex.avabel.util.IabHelperForUnity");
        class_java.CallStatic ("startSetup",new object[]{reciever.name,base64PublicKey});

        while (!reciever.recieved)
            yield return(null);
        int result = int.Parse(reciever.message);

        dst(result);
    }


	/// <summary>
	/// Inventoryから商品情報リストを取得
	/// </summary>
	public static IEnumerator getProductInfo(String[] productIDs)
	{
        NativeStringMessageReciever reciever_info = NativeStringMessageReciever.Create();
		AndroidJavaClass class_java = new AndroidJavaClass("com.garnorex.avabel.util.IabHelperForUnity");
		class_java.CallStatic ("queryInventorySkuAsync",new object[]{productIDs,reciever_info.name});
		
		while (!reciever_info.recieved)
			yield return(null);
		int separat_index = reciever_info.message.IndexOf(';');
        int result_info = int.Parse(separat_index>=0?reciever_info.message.Substring(0,separat_index):reciever_info.message);
		if(result_info==0)
        {
			string message_info = reciever_info.message.Substring(separat_index+1);
            JSONObject jsonData = new JSONObject(message_info);
            if(message_info != "[]")
            {
                for(int inventory_index=0; inventory_index<jsonData.list.Count; inventory_index++)
                {
                    JSONObject data = jsonData[inventory_index];
                    string productId = data.GetField("productId").str;
                    if(GetProductInfoByList(productId) == null)
                    {
                        string title = data.GetField("title").str;
                        string price_currency_code = data.GetField("price_currency_code").str;
                        double price_amount_micros = data.GetField("price_amount_micros").n / 1000000d;
                        GPProductInfo productInfo = new GPProductInfo(productId, title, price_currency_code, price_amount_micros);
                        gpProductInfos.Add(productInfo);
                    }
                }
            }
		}
	}

	/// <summary>
	/// Googleplayから以前購入して消費されていないItemの情報を取得する
	/// </summary>
	public static IEnumerator queryInventoryAsync(Action<int,PurchaseObject[]> dst)
	{
        NativeStringMessageReciever reciever_info = NativeStringMessageReciever.Create();
		AndroidJavaClass class_java = new AndroidJavaClass("com.garnorex.avabel.util.IabHelperForUnity");
		class_java.CallStatic ("getQueryInventoryAsync",new object[]{reciever_info.name});

        while (!reciever_info.recieved)
            yield return(null);
        int separat_index = reciever_info.message.IndexOf(';');
        int result_info = int.Parse(separat_index>=0?reciever_info.message.Substring(0,separat_index):reciever_info.message);
        int size = int.Parse(separat_index>=0?reciever_info.message.Substring(separat_index+1):reciever_info.message);

        NativeStringMessageReciever[] recievers = new NativeStringMessageReciever[size];
        string reciever_names = string.Empty;
        for(int i=0; i<size; i++)
        {
            recievers[i] = NativeStringMessageReciever.Create();
            reciever_names += recievers[i].name+";";
        }

		class_java.CallStatic ("queryInventoryAsync",new object[]{reciever_names});
		
        for(int i=0; i<size; i++)
        {
            while (!recievers[i].recieved)
                yield return(null);
        }

		PurchaseObject[] purchaseObjects = new PurchaseObject[0];
		if(result_info==0)
		{
			purchaseObjects = new PurchaseObject[size];
	        for(int i=0; i<size; i++)
	        {
                string[] messages = recievers[i].message.Split(new char[]{'@'});
                purchaseObjects [i] =new PurchaseObject (messages [0], messages [1], messages [2]);
	        }
		}

		dst(result_info,purchaseObjects);
	}
	
	/// <summary>
	/// Googleplayで購入したItemを消費する
	/// </summary>
	public static IEnumerator consumeAsync(Action<int> dst,PurchaseObject purchase)
	{
        NativeStringMessageReciever reciever = NativeStringMessageReciever.Create();
		AndroidJavaClass class_java = new AndroidJavaClass("com.garnorex.avabel.util.IabHelperForUnity");
		class_java.CallStatic ("consumeAsync",new object[]{reciever.name,purchase.itemType,purchase.signature,purchase.jsonPurchaseInfo});

        while (!reciever.recieved)
            yield return(null);
        int result = int.Parse(reciever.message);

		dst(result);
	}

	/// <summary>
	/// Googleplayで商品購入を行う
	/// </summary>
	public static IEnumerator launchPurchaseFlow(Action<int,PurchaseObject> dst,String sku, String itemType, Int32 requestCode, String developerPayload)
	{
        NativeStringMessageReciever reciever = NativeStringMessageReciever.Create();
        AndroidJavaClass class_java = new AndroidJavaClass("com.garnorex.avabel.util.IabHelperForUnity");
        class_java.CallStatic ("launchPurchaseFlow",new object[]{reciever.name,sku,itemType,requestCode,developerPayload});

        while (!reciever.recieved)
            yield return(null);
		PurchaseObject purchase_object = null;
		int separat_index = reciever.message.IndexOf(';');
        int result = int.Parse(separat_index>=0?reciever.message.Substring(0,separat_index):reciever.message);

        if(result==0)
        {
			string[] messages = reciever.message.Substring(separat_index+1).Split(new char[]{'@'});
			purchase_object =new PurchaseObject (messages [0], messages [1], messages [2]);
		}
		dst(result,purchase_object);
	}

	/// <summary>
	/// IABHelper有効化
	/// </summary>
	public static bool enable()
	{
        AndroidJavaClass class_java = new AndroidJavaClass("com.garnorex.avabel.util.IabHelperForUnity");
        return class_java.CallStatic<bool>("enable");
	}

	/// <summary>
	/// IABHelper無効化
	/// </summary>
	public static void dispose()
	{
        AndroidJavaClass class_java = new AndroidJavaClass("com.garnorex.avabel.util.IabHelperForUnity");
        class_java.CallStatic("dispose");
	}

	/// <summary>
	/// IabHelperのログ出力フラグ設定
	/// </summary>
	public static void enableDebugLogging(bool enable)
	{
        AndroidJavaClass class_java = new AndroidJavaClass("com.garnorex.avabel.util.IabHelperForUnity");
        class_java.CallStatic("enableDebugLogging",enable);
	}

	/// <summary>
	/// Google決済情報をサーバーに報告して消費可能かどうかの結果を得る
	/// </summary>
	public static IEnumerator purchase_register_googleplay_in_app_billingTask(Action<String> dst,PurchaseObject android_purchase,MonoBehaviour parentObject)
	{
        string signature = android_purchase.signature;
        string receiptJSON = android_purchase.jsonPurchaseInfo;
        signature = signature.Trim(new Char[]{'"'});
        string webApiHost = GameConstants.WebAPIHttpHost;
		string webApiReqPath = "/purchase_register/googleplay_in_app_billing/";
        string webApiReqParam_esc = WWWUtil.GetWebAPIRequestParamBase()+string.Format("&signature={0}&receipt_data={1}",WWW.EscapeURL(signature),WWW.EscapeURL(receiptJSON));
        string webApiReqParam = webApiReqParam_esc;
        
        return WWWUtil.WebAPIRequestTask(delegate(string text, string error, string status)
        {
			string str = text;
			string err = error;
			String result_code = null;
			if(str != null && err==null)
			{
				JSONObject jsonData = new JSONObject(str);
				JSONObject receipt_result_code = jsonData.GetField("receipt_result_code");
				result_code = receipt_result_code.str;
				JSONObject receipt_results = jsonData.GetField("receipt_result");
				if(receipt_results!=null && receipt_results.list.Count > 0){
	        		string[] fieldList = new string[] { "developer_payload", "result_code" };
					JSONObject[,] jsonDatas = CommonUtilBase.GetJSONObjects(receipt_results,fieldList);
		            if(jsonDatas!=null){
		            	int rows = jsonDatas.GetLength(0);
		                string[,] resultlist = new string[rows, fieldList.Length];

		                for(int rowsIndex=0; rowsIndex<rows; rowsIndex++){
		                    resultlist [rowsIndex,0] = jsonDatas [rowsIndex,0].str;
		                    resultlist [rowsIndex,1] = jsonDatas [rowsIndex,1].str;
							result_code = resultlist [rowsIndex,1];
						}//for
					}
				}
			}
			dst(result_code);
		},webApiHost, webApiReqPath, webApiReqParam,parentObject);
	}
	/// <summary>
	/// NorvelinでGoogle決済情報をサーバーに報告して消費可能かどうかの結果を得る
	/// </summary>
	public static IEnumerator PurchaseRegisterNorvelin(Action<String> dst, PurchaseObject android_purchase, MonoBehaviour parentObject)
	{
        string signature = android_purchase.signature;
        string receiptJSON = android_purchase.jsonPurchaseInfo;
        signature = signature.Trim(new Char[]{'"'});
        string webApiHost = GameConstants.WebAPIHttpHost;
		string webApiReqPath = "/purchase_register/googleplay_in_app_billing/";
        string webApiReqParam_esc = WWWUtil.GetWebAPIRequestParamBase()+string.Format("&signature={0}&receipt_data={1}",WWW.EscapeURL(signature),WWW.EscapeURL(receiptJSON));
        string webApiReqParam = webApiReqParam_esc;
        
        return WWWUtil.WebAPIRequestTask(delegate(string text, string error, string status)
        {
			string str = text;
			string err = error;
			String result_code = null;
			if(str != null && err==null)
			{
				JSONObject jsonData = new JSONObject(str);
				JSONObject receipt_result_code = jsonData.GetField("receipt_result_code");
				result_code = receipt_result_code.str;
				JSONObject receipt_results = jsonData.GetField("receipt_result");
				if(receipt_results!=null && receipt_results.list.Count > 0){
	        		string[] fieldList = new string[] { "developer_payload", "result_code" };
					JSONObject[,] jsonDatas = CommonUtilBase.GetJSONObjects(receipt_results,fieldList);
		            if(jsonDatas!=null){
		            	int rows = jsonDatas.GetLength(0);
		                string[,] resultlist = new string[rows, fieldList.Length];

		                for(int rowsIndex=0; rowsIndex<rows; rowsIndex++){
		                    resultlist [rowsIndex,0] = jsonDatas [rowsIndex,0].str;
		                    resultlist [rowsIndex,1] = jsonDatas [rowsIndex,1].str;
							result_code = resultlist [rowsIndex,1];
						}//for
					}
				}
			}
			dst(result_code);
		},webApiHost, webApiReqPath, webApiReqParam,parentObject);
	}    

	public class PaymentCodeGooglePlay{
		public static String SUCCESS = "00000";
		public static String WEB_SYSTEM_ERROR = "10001";
		public static String NON_MEMBER_ERROR = "10002";
		public static String UNKNOWN_RECEIPT = "20001";
		public static String RECIPT_REGISTING_ERROR = "20002";
		public static String SUBSCRIPT_REGISTING_ERROR = "20003";
		public static String COIN_REGISTING_ERROR = "20004";
		public static String INVALID_GARNOREX_ID = "30001";
		public static String NON_MEMBER_GARNOREX_ID = "30002";
		public static String NOT_EXIST_RECEIPT_IN_DB = "30003";
		public static String RECIPT_DISPOSAL_ERROR = "40001";
		public static String ALREADY_REGISTED_ERROR = "40002";
		public static String ALREADY_CANCELED_ERROR = "40003";

		private static String[] needRetryCodes =  new string[] {
					RECIPT_REGISTING_ERROR,
					SUBSCRIPT_REGISTING_ERROR,
					COIN_REGISTING_ERROR
					};

		private static String[] permitConsumeCodes =  new string[] {
					SUCCESS,
					UNKNOWN_RECEIPT,
					INVALID_GARNOREX_ID,
					NON_MEMBER_GARNOREX_ID,
					NOT_EXIST_RECEIPT_IN_DB,
					RECIPT_DISPOSAL_ERROR,
					ALREADY_REGISTED_ERROR,
					ALREADY_CANCELED_ERROR
					};
		public PaymentCodeGooglePlay() {
		}

		public static bool IsNeedRetryCode(string code){
			if(code==null || code==""){
				return false;
			}
			return (Array.IndexOf(needRetryCodes, code) >= 0);
		}

		public static bool IsPermitConsumeCode(string code){
			if(code==null || code==""){
				return false;
			}
			return (Array.IndexOf(permitConsumeCodes, code) >= 0);
		}
	}
}
#endif
