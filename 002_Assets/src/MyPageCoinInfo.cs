/*
 * Fetches the player's coin and gacha point counts from a web API and keeps them for reading. The
 * static Request coroutine clears the instance, waits for the HTTP request that it starts on the
 * given MonoBehaviour, keeps the status code, and then parses the JSON reply into the fields. Read
 * the properties only after the coroutine has finished, because until then they hold the reset
 * values.
 */
using UnityEngine;
using Network;


/// <summary>マイページ　コイン情報</summary>
class MyPageCoinInfo
{
	private int m_Coin = 0;
	private int m_FreeCoin = 0;
	private bool m_IsRequestError = false;
	private string m_RequestStatusCode = string.Empty;
	private int m_GachaPoint = 0;

	#region Public Properties
	/// <summary>コインの数</summary>
	public int Coin
	{
		get { return m_Coin; } 
	}
	/// <summary>有料コインの数</summary>
	public int PaidCoin
	{
		// Derived from the total minus the free count. For example, coin 120 and free_coin 20 give
		// 100. If free_coin is absent, this equals Coin.
		get { return m_Coin - m_FreeCoin; }
	}
	/// <summary>無料コインの数</summary>
	public int FreeCoin
	{
		get { return m_FreeCoin; }
	}
	/// <summary>リクエストエラーか？</summary>
	public bool IsRequestError
	{
		get { return m_IsRequestError; }
	}
	/// <summary>リクエストステータスコード。</summary>
	public string RequestStatusCode
	{
		get { return m_RequestStatusCode; }
	}
	/// <summary>ガチャポイント数 074</summary>
	public int GachaPoint
	{
		get { return m_GachaPoint; }
	}
	#endregion

	/// <summary>
	/// WEBAPIでコイン枚数を取る
	/// </summary>
	public static System.Collections.IEnumerator  Request(MyPageCoinInfo _coinInfo, MonoBehaviour _monoBehaviour)
	{
		// 初期化
		_coinInfo.m_Coin = 0;
		// Clearing first means that a failed call leaves zeros, not the values from an earlier
		// call.
		_coinInfo.m_FreeCoin = 0;
		_coinInfo.m_IsRequestError = false;
		_coinInfo.m_RequestStatusCode = string.Empty;
		_coinInfo.m_GachaPoint = 0; // 074

		string _webApiReqParam = WWWUtil.GetWebAPIRequestParamBase();
		string _wwwText = null;
		string _wwwError = null;
		string _wwwStatus = null;

		//通信
		yield return _monoBehaviour.StartCoroutine(WWWUtil.WebAPIRequestTask(
			(string text, string error, string status) =>
        {
            // The callback only copies the results into locals, which are checked after the yield
            // resumes.
            _wwwText = text;
            _wwwError = error;
            _wwwStatus = status;
        }
			, GameConstants.WebAPIHttpHost
			, "/utility/getcoin/"
			, _webApiReqParam
			, _monoBehaviour
		));
		if(_wwwStatus != null){
			// The status is stored even when the request fails.
			_coinInfo.m_RequestStatusCode = _wwwStatus;
		}

		// リクエストエラーか？///////////////////////
		bool isFailed = (_wwwText == null || _wwwError != null);
		if (isFailed){
			_coinInfo.m_IsRequestError = true;
		}

		// パース
		JSONObject _coin_json = null;
		JSONObject _paid_coin_json = null;
		JSONObject _free_coin_json = null;
		JSONObject _point_json = null; // ガチャポイント 074
		if(!isFailed){
			JSONObject _apiJson = new JSONObject(_wwwText);
			_coin_json = _apiJson.GetField("coin");
			_paid_coin_json = _apiJson.GetField("paid_coin");
			_free_coin_json = _apiJson.GetField("free_coin");
			_point_json = _apiJson.GetField("gacha_point"); // ガチャポイント 074
			// Only a missing "coin" field counts as an error. The other fields are optional and
			// stay 0 when absent.
			isFailed = (_coin_json == null);
			if(isFailed){
				_coinInfo.m_IsRequestError = true;
			}else{
				if(_coin_json != null){
					// The cast drops any fractional part of the parsed number.
					_coinInfo.m_Coin = (int)_coin_json.n;
				}
				if(_free_coin_json != null){
					_coinInfo.m_FreeCoin = (int)_free_coin_json.n;
				}
				// ガチャポイント 074
				if (_point_json != null)
				{
					_coinInfo.m_GachaPoint = (int)_point_json.n;
				}
			}
		}

		yield break;
	}
}
