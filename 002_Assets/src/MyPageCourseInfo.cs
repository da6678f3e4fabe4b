/*
 * Fetches the user's paid course subscriptions from the server, keeps them as a bit flag plus
 * per-course expiry times, and derives bonuses from that flag. Request is a coroutine run through
 * a MonoBehaviour. It resets the instance, fetches the JSON list, parses it through
 * GetUserCourseData, and ORs in one bit for each recognised subscription type. UpdateCourseInfo
 * wraps Request, copies the flag into AccountInfo and mirrors the expiry times into PlayerPrefs
 * under the three key constants. GetEnableCourseType_1Day later reads those keys back against
 * server time and adds any course that is still valid by date. The static flag tests serve both
 * the instance properties and callers that hold only an int.
 */
using UnityEngine;
using Network;

/// <summary>
/// マイページ　コース情報
/// </summary>
class MyPageCourseInfo
{
	/// <summary>
	/// 契約コース
	/// </summary>
	public enum COURSE_TYPE {
		/// <summary>
		/// Each value is a separate bit so several courses fit in one int, e.g. 300 plus 500 gives
		/// 0x01 | 0x04 = 5.
		/// </summary>
		NORMAL_300 = 0x01,
		NORMAL_350 = 0x02,
		NORMAL_500 = 0x04,
		NORMAL_700 = 0x08,
	}
	/// <summary>
	/// Written by UpdateCourseInfo and read by GetEnableCourseType_1Day; there is no 350 key
	/// because Request stores the 350 course's expiry in the 300 slot.
	/// </summary>
	public static readonly string course300TimeKey = "LimitTimeCourse300";  //!< 有効期限(300)のキー名
	public static readonly string course500TimeKey = "LimitTimeCourse500";  //!< 有効期限(500)のキー名
	public static readonly string course700TimeKey = "LimitTimeCourse700";  //!< 有効期限(700)のキー名

	/// <summary>
	/// Rebuilt by Request from the server list; zero means no course.
	/// </summary>
	private int m_CourseTypeBitFlag = 0;
	private bool m_IsRequestError = false;
	private string m_RequestStatusCode = string.Empty;
	/// <summary>
	/// Stays null until Request meets a matching entry with a non-empty limit_dt; Request does not
	/// clear these, so a reused instance keeps values from an earlier call.
	/// </summary>
	private System.Nullable<System.DateTime> m_TimeLimitNormal300 = null;
	private System.Nullable<System.DateTime> m_TimeLimitNormal500 = null;
	private System.Nullable<System.DateTime> m_TimeLimitNormal700 = null;
	#region Public Properties
	/// <summary>契約コースビットフラグ。COURSE_TYPE参照</summary>
	public int CourseTypes
	{
		get { return m_CourseTypeBitFlag; }
	}
	/// <summary>
	/// いずれかの契約コースで１ヶ月間契約しているか？
	/// </summary>
	public bool IsCourseType {
		get { return IsCourseType_(m_CourseTypeBitFlag); }
	}
	/// <summary>300コース契約か？</summary>
	public bool IsCourseType_Normal300 {
		get { return IsCourseType_Normal300_(m_CourseTypeBitFlag); }
	}
	/// <summary>350コース契約か？</summary>
	public bool IsCourseType_Normal350 {
		get { return IsCourseType_Normal350_(m_CourseTypeBitFlag); }
	}
	/// <summary>500コース契約か？</summary>
	public bool IsCourseType_Normal500
	{
		get { return IsCourseType_Normal500_(m_CourseTypeBitFlag); }
	}
	/// <summary>700コース契約か？</summary>
	public bool IsCourseType_Normal700
	{
		get { return IsCourseType_Normal700_(m_CourseTypeBitFlag); }
	}
	/// <summary>全部のコース契約か？</summary>
	public bool IsCouseType_All {
		get { return IsCouseType_All_(m_CourseTypeBitFlag); }
	}
	/// <summary>
	/// いずれかの契約コースで１ヶ月間契約しているか？
	/// </summary>
	public static bool IsCourseType_(int typeBitFlag)
	{
		// Any set bit counts, including bits outside COURSE_TYPE.
		return (typeBitFlag != 0);
	}
	/// <summary>300コース契約か？</summary>
	public static bool IsCourseType_Normal300_(int typeBitFlag)
	{
		return ((typeBitFlag & (int)COURSE_TYPE.NORMAL_300) != 0);
	}
	/// <summary>350コース契約か？</summary>
	public static bool IsCourseType_Normal350_(int typeBitFlag)
	{
		return ((typeBitFlag & (int)COURSE_TYPE.NORMAL_350) != 0);
	}
	/// <summary>500コース契約か？</summary>
	public static bool IsCourseType_Normal500_(int typeBitFlag)
	{
		return ((typeBitFlag & (int)COURSE_TYPE.NORMAL_500) != 0);
	}
	/// <summary>700コース契約か？</summary>
	public static bool IsCourseType_Normal700_(int typeBitFlag)
	{
		return ((typeBitFlag & (int)COURSE_TYPE.NORMAL_700) != 0);
	}
	/// <summary>全部のコース契約か？</summary>
	public static bool IsCouseType_All_(int typeBitFlag)
	{
		// 300 and 350 are interchangeable here: 0x0E (350, 500, 700) gives true, while 0x07 gives
		// false because the 700 bit is missing.
		return (IsCourseType_Normal300_(typeBitFlag) || IsCourseType_Normal350_(typeBitFlag)) && IsCourseType_Normal500_(typeBitFlag) && IsCourseType_Normal700_(typeBitFlag);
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
	/// <summary>契約しているコースを場返します。</summary>
	/// <returns>リストを配列にして返す。無しの場合は要素０の配列が返る。</returns>
	public string[] CourseTypeCodeList
	{
		// Builds a new array on every read, in 300, 350, 500, 700 order, mapping bits back to the
		// same product ids that Request matches against.
		get 
		{
			System.Collections.Generic.List<string> infoList = new System.Collections.Generic.List<string>();

			if(IsCourseType_Normal300){
				infoList.Add(GameConstants.productIdKey_normal300);
			}
			if(IsCourseType_Normal350){
				infoList.Add(GameConstants.productIdKey_normal350);
			}
			if(IsCourseType_Normal500){
				infoList.Add(GameConstants.productIdKey_normal500);
			}
			if(IsCourseType_Normal700){
				infoList.Add(GameConstants.productIdKey_normal700);
			}
			
			return infoList.ToArray();
		}
	}
	/// <summary>有効期限(300コース)</summary>
	/// <returns>値が設定されていない場合は、nullが返る。</returns>
	public System.Nullable<System.DateTime> TimeLimit_Normal300
	{
		get {  return m_TimeLimitNormal300;  }
	}
	/// <summary> 有効期限(500コース)</summary>
	/// <returns>値が設定されていない場合は、nullが返る。</returns>
	public System.Nullable<System.DateTime> TimeLimit_Normal500 {
		get { return m_TimeLimitNormal500;  }
	}
	/// <summary> 有効期限(700コース)</summary>
	/// <returns>値が設定されていない場合は、nullが返る。</returns>
	public System.Nullable<System.DateTime> TimeLimit_Normal700 {
		get { return m_TimeLimitNormal700;  }
	}
	#endregion

	/// <summary>WEBAPIで課金コースの取得</summary>
	/// <param name="_courseInfo">結果が格納される</param>
	/// <param name="_monoBehaviour">自クラスが呼び出されているMonoBehaviourのインスタンス</param>
	public static System.Collections.IEnumerator  Request(MyPageCourseInfo _courseInfo, MonoBehaviour _monoBehaviour)
	{
		// 初期化
		_courseInfo.m_CourseTypeBitFlag = 0;
		// The flag and error state are reset first so that a failed request reports no course; the
		// expiry fields are not reset here.
		_courseInfo.m_IsRequestError = false;
		_courseInfo.m_RequestStatusCode = string.Empty;

		string _webApiReqParam = WWWUtil.GetWebAPIRequestParamBase();
		string _wwwText = null;
		string _wwwError = null;
		string _wwwStatus = null;

		//通信
		yield return _monoBehaviour.StartCoroutine(WWWUtil.WebAPIRequestTask(
			(string text, string error, string status) =>
			{
				// The callback only stores the results; they are examined after the nested
				// coroutine has finished.
				_wwwText = text;
				_wwwError = error;
				_wwwStatus = status;
			}
			, GameConstants.WebAPIHttpHost
			, "/utility/usercourse_integration/"
			, _webApiReqParam
			, _monoBehaviour
		));
		// The status is kept even on failure, so callers can inspect it alongside IsRequestError.
		if(_wwwStatus != null){
			_courseInfo.m_RequestStatusCode = _wwwStatus;
		}

		// リクエストエラーか？
		bool isFailed = (_wwwText == null || _wwwError != null);
		// A missing body or any error string marks the request as failed.
		if (isFailed)
		{
			_courseInfo.m_IsRequestError = true;
		}

		// パース
		UserCourseData[] _dataArray = null;
		if(!isFailed){
			// A null result from the parser also counts as a failure.
			_dataArray = GetUserCourseData(_wwwText);
			isFailed = (_dataArray == null);
			if(isFailed){
				_courseInfo.m_IsRequestError = true;
			}
		}

		// パースエラー
		if(isFailed){
			yield break;
		}

		// パース成功
		else{
			
			// Unknown subscription types are ignored; if a type appears twice, the bit is simply
			// set again and the later entry's expiry wins.
			foreach(var data in _dataArray){
				System.Nullable<System.DateTime> timeLimitDateTime = null;

				// An empty limit_dt leaves the expiry null, which makes UpdateCourseInfo delete
				// the matching PlayerPrefs key.
				if(! string.IsNullOrEmpty(data.limit_dt.str)){
					string limitDataTime = data.limit_dt.str;
					limitDataTime.Replace("-", "/");
					// DateTime.Parse throws on a string it cannot read, ending the coroutine with
					// an exception.
					timeLimitDateTime = System.DateTime.Parse(limitDataTime);
				}

				string subscriptionType = data.subscription_type.str;
				if(subscriptionType == GameConstants.productIdKey_normal300){
					_courseInfo.m_CourseTypeBitFlag |= (int)COURSE_TYPE.NORMAL_300;
					_courseInfo.m_TimeLimitNormal300 = timeLimitDateTime;
				}
				else if(subscriptionType == GameConstants.productIdKey_normal350){
					_courseInfo.m_CourseTypeBitFlag |= (int)COURSE_TYPE.NORMAL_350;
					// The 350 course writes into the 300 expiry slot, matching the way the 300 and
					// 350 bits are grouped elsewhere in this class.
					_courseInfo.m_TimeLimitNormal300 = timeLimitDateTime;
				}
				else if(subscriptionType == GameConstants.productIdKey_normal500){
					_courseInfo.m_CourseTypeBitFlag |= (int)COURSE_TYPE.NORMAL_500;
					_courseInfo.m_TimeLimitNormal500 = timeLimitDateTime;
				}
				else if(subscriptionType == GameConstants.productIdKey_normal700){
					_courseInfo.m_CourseTypeBitFlag |= (int)COURSE_TYPE.NORMAL_700;
					_courseInfo.m_TimeLimitNormal700 = timeLimitDateTime;
				}
			}
		}

		yield break;
	}


	/// <summary>課金コースデータ</summary>
	class UserCourseData {
		public JSONObject subscription_type;
		public JSONObject is_trial;
		public JSONObject limit_dt;
	}

	/// <summary>
	/// 課金コース情報をパースする
	/// </summary>
	static UserCourseData[] GetUserCourseData(string _wwwText)
	{
		// Each list element is read as an object carrying subscription_type, is_trial and limit_dt
		// fields.
		JSONObject _apiJson = new JSONObject(_wwwText);

		if (_apiJson.list.Count < 0){
			return null;
		}

		UserCourseData[] _dataArray = new UserCourseData[_apiJson.list.Count];
		for (int i = 0;i < _apiJson.list.Count; ++i){
			// GetField results are stored unchanged; nothing in this class reads is_trial.
			JSONObject _result_json = (JSONObject)_apiJson.list[i];

			_dataArray[i] = new UserCourseData();
			_dataArray[i].subscription_type = _result_json.GetField("subscription_type");
			_dataArray[i].is_trial = _result_json.GetField("is_trial");
			_dataArray[i].limit_dt = _result_json.GetField("limit_dt");
		}

		return _dataArray;
	}

	/// <summary>
	/// 課金コースの情報をサーバから取得して、アカウント情報を更新する
	/// </summary>
	public static System.Collections.IEnumerator UpdateCourseInfo(System.Action<bool> dst, MonoBehaviour parent)
	{
		// 課金コース情報に変更が合ったかを示す結果
		bool isCourseChanged = false;

		// A fresh instance per call means no expiry values from earlier requests carry over.
		MyPageCourseInfo _courseInfo = new MyPageCourseInfo();
		yield return parent.StartCoroutine(MyPageCourseInfo.Request(_courseInfo, parent));

		// 課金コース情報の要求に成功した場合
		if (!(_courseInfo.IsRequestError))
		{
			// Only the bit flag is compared; a changed expiry date alone does not count as a
			// change.
			if (AccountInfo.inst.user_course_types != _courseInfo.CourseTypes)
			{
				isCourseChanged = true;
			}

			// アカウント情報の課金コース情報を更新
			AccountInfo.inst.user_course_types = _courseInfo.CourseTypes;
			AccountInfo.inst.is_charged_course = _courseInfo.IsCourseType;

			if (_courseInfo.TimeLimit_Normal300.HasValue){
				// DateTime.ToString and DateTime.TryParse both use the current culture by default,
				// which is how GetEnableCourseType_1Day reads this value back.
				PlayerPrefs.SetString(MyPageCourseInfo.course300TimeKey, _courseInfo.TimeLimit_Normal300.Value.ToString());
			}else{
				PlayerPrefs.DeleteKey(MyPageCourseInfo.course300TimeKey);
			}
			
			if (_courseInfo.TimeLimit_Normal500.HasValue){
				PlayerPrefs.SetString(MyPageCourseInfo.course500TimeKey, _courseInfo.TimeLimit_Normal500.Value.ToString());
			}else{
				PlayerPrefs.DeleteKey(MyPageCourseInfo.course500TimeKey);
			}
				
			if (_courseInfo.TimeLimit_Normal700.HasValue){
				PlayerPrefs.SetString(MyPageCourseInfo.course700TimeKey, _courseInfo.TimeLimit_Normal700.Value.ToString());
			}else{
				PlayerPrefs.DeleteKey(MyPageCourseInfo.course700TimeKey);
			}
		}
		else
		{
			// user_course_types keeps its previous value on failure, while the caller is told that
			// something changed.
			isCourseChanged = true;

			// エラーの場合は、ダイアログ表示テクニック機能が使えるようにしておく
			AccountInfo.inst.is_charged_course = true;
		}

		if(dst != null){
			dst(isCourseChanged);
		}
	}


	
	/// <summary>
	/// 1日コースの有効状態を取得
	/// </summary>
	public static Coroutine GetEnableCourseType_1Day(System.Action<int> course_1day, int courseType){
		// Only a starting value; it is overwritten with the server time before any comparison.
		System.DateTime nowTime = System.DateTime.Now;
		// Returns the coroutine from GetServerTime; the checks and the course_1day callback run
		// only after the server time arrives.
		return CommonApi.GetServerTime(time => {
			nowTime = time;
			bool isCheck = false;
			string timeStr = null;
			System.DateTime timeVal = new System.DateTime();
			// 300コースのチェック
			isCheck = (! IsCourseType_Normal300_(courseType)) && (! IsCourseType_Normal350_(courseType));
			if( isCheck && PlayerPrefs.HasKey(course300TimeKey))
			{
				timeStr = PlayerPrefs.GetString(course300TimeKey);
				if(System.DateTime.TryParse(timeStr, out timeVal))
				{
					// 購入時間の日付の次の日にちまで有効
					if(nowTime < timeVal.Date.AddDays(1)){
						courseType |= (int)COURSE_TYPE.NORMAL_300;
					}
				}
			}
			// 500コースのチェック
			isCheck = (! IsCourseType_Normal500_(courseType));
			if( isCheck && PlayerPrefs.HasKey(course500TimeKey))
			{
				timeStr = PlayerPrefs.GetString(course500TimeKey);
				if(System.DateTime.TryParse(timeStr, out timeVal))
				{
					// 購入時間の日付の次の日にちまで有効
					if(nowTime < timeVal.Date.AddDays(1)){
						courseType |= (int)COURSE_TYPE.NORMAL_500;
					}
				}
			}
			// 700コースのチェック
			isCheck = (! IsCourseType_Normal700_(courseType));
			if( isCheck && PlayerPrefs.HasKey(course700TimeKey))
			{
				timeStr = PlayerPrefs.GetString(course700TimeKey);
				if(System.DateTime.TryParse(timeStr, out timeVal))
				{
					// 購入時間の日付の次の日にちまで有効
					if(nowTime < timeVal.Date.AddDays(1)){
						courseType |= (int)COURSE_TYPE.NORMAL_700;
					}
				}
			}

			if(course_1day != null){
				// Delivers the input flag with date-valid courses ORed in; bits already set are
				// never cleared.
				course_1day(courseType);
			}
		});
	}


    /// <summary>バッグアイテムのスタック数の加算を表す値を、契約課金コースの情報から取得する。</summary>
    /// <param name="courseType">契約課金コースのビットフラグ</param>
    /// <returns>加算を表す値を返す。０だと加算は起きない。</returns>
    public static int GetBagItemStackAddValue(int courseType)
    {
		// Sums one constant-table entry per course bit; a missing entry adds nothing.
		int value = 0;
		// 300の場合
        if (IsCourseType_Normal300_(courseType) || IsCourseType_Normal350_(courseType))
        {
            // 300 and 350 share one entry, so having both bits set still adds it only once.
            ConstElement constData = GlobalResources.instance.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_300);
            if (constData != null)
            {
                // int.Parse throws if the first value is not an integer.
                value += (int.Parse(constData.value[0]));
            }
        }
        // 500の場合
        if (IsCourseType_Normal500_(courseType))
        {
            ConstElement constData = GlobalResources.instance.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_500);
            if (constData != null) {
                value += (int.Parse(constData.value[0]));
            }
        }
        // 700の場合
        if (IsCourseType_Normal700_(courseType))
        {
            ConstElement constData = GlobalResources.instance.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_700);
            if (constData != null) {
                value += (int.Parse(constData.value[0]));
            }
        }
        // ３種類契約の場合（１種類の判定の加算を補正する）
        if (IsCouseType_All_(courseType))
        {
            // Added on top of the single-course sums: 300, 500 and 700 with entries a, b, c and d
            // give a+b+c+d.
            ConstElement constData = GlobalResources.instance.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_ALL);
            if (constData != null) {
                value += (int.Parse(constData.value[0]));
            }
        }

        return value;
    }

}
