/*
 * Static helpers shared across the game, kept on a MonoBehaviour base so they can host coroutines
 * and use Unity object searches. A lazily created instance that survives scene loads runs the
 * coroutines, and the delayed connecting-dialog request depends on it. A request counter links
 * that delayed show to DeleteConnectDialog: each delete bumps the counter, so any wait that
 * started earlier sees a changed value and does not show the dialog. The other groups work on
 * their own: hierarchy toggles, ground raycasts and shape hit tests, string cleanup and number
 * parsing, locale and time conversion, and XML load and save under persistentDataPath.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

///------------------------------------------------------
///	共通処理の基底（CommonApiBase / CommonUtil / CommonApi の基底）
///------------------------------------------------------
public class CommonUtilBase : MonoBehaviour
{
	/// アセットバンドルのキャッシュ保存先 (persistentDataPath からの相対)
	public const string ASSET_SAVE_PATH = "/AssetBundles/";

	/// ファイル名作成用の文字表（5bit → 1文字）
	protected static readonly char[] alphatable = "abcdefghijklmnopqrstuvwxyz234567".ToCharArray();

	/// <summary>
	/// 武器ユニーク情報（名前・パラメータ表示用）
	/// </summary>
	public struct WeaponUniqueInfos
	{
		/// <summary>
		/// Being a struct, an instance is copied on assignment or when passed by value, so edits to
		/// a copy's fields do not reach the original.
		/// </summary>
		public string name;
		public string nameWithType;
		public string orgName;
		public string param;
		public long uid;
		public ItemInfoWeaponResponsePacket wepPacket;
		public string unlimitLvCharaName;
		public ElementType elementType;
		public string ElementIconPath;
		public InventoryListResponsePacket.Bag BagItem;
	}

	/// <summary>
	/// 防具ユニーク情報（名前・パラメータ表示用）
	/// </summary>
	public struct ClothUniqueInfos
	{
		/// <summary>
		/// Same shape as WeaponUniqueInfos but holds a clothing packet; it is also a struct, so it
		/// is copied on assignment.
		/// </summary>
		public string name;
		public string nameWithType;
		public string orgName;
		public string param;
		public long uid;
		public ItemInfoClothingResponsePacket clothPacket;
		public string unlimitLvCharaName;
		public ElementType elementType;
		public string ElementIconPath;
		public InventoryListResponsePacket.Bag BagItem;
	}

	/// <summary>
	/// Single host for StartCoroutine below. It is null until first use. Unity's overloaded null
	/// check also reports it as null once its GameObject is destroyed, and the next call then
	/// builds a new host.
	/// </summary>
	private static CommonUtilBase coroutineRunner;

	/// <summary>
	/// Bumped by each DeleteConnectDialog call. The delayed CreateConnectDialog stores the value
	/// before waiting and shows the dialog only if the value is unchanged afterwards. Wrapping on
	/// overflow does no harm because only equality is tested.
	/// </summary>
	private static int connectDialogRequestNo;

	///------------------------------------------------------
	///	コルーチン
	///------------------------------------------------------

	/// <summary>
	/// シーンをまたいで残る共通オブジェクトでコルーチンを実行する
	/// </summary>
	public static new Coroutine StartCoroutine(IEnumerator routine)
	{
		if (coroutineRunner == null)
		{
			var go = new GameObject("CommonUtilBase");
			// DontDestroyOnLoad keeps the host alive across scene loads, so a scene change does
			// not stop coroutines started here.
			DontDestroyOnLoad(go);
			coroutineRunner = go.AddComponent<CommonUtilBase>();
		}
		// The cast selects Unity's inherited instance StartCoroutine, which this static method
		// hides with new. Calling the bare name here would resolve to this method again.
		return ((MonoBehaviour)coroutineRunner).StartCoroutine(routine);
	}

	///------------------------------------------------------
	///	通信中ダイアログ
	///------------------------------------------------------

	public static void CreateConnectDialog()
	{
		CreateConnectDialog(true);
	}

	/// <summary>
	/// 通信中ダイアログを表示する（既に表示中ならそのまま）
	/// </summary>
	/// <param name="isModal">背面のタッチを抑制するか</param>
	public static void CreateConnectDialog(bool isModal)
	{
		ConnectingDialogBase dialog = ConnectingDialogBase.Create();
		// With isModal false, SetModal is simply not called; nothing here turns modality off.
		if (isModal)
		{
			dialog.SetModal();
		}
	}

	/// <summary>
	/// 指定秒数後に通信中ダイアログを表示する（それまでに DeleteConnectDialog されたら表示しない）
	/// </summary>
	public static IEnumerator CreateConnectDialog(float delaySecond)
	{
		// Snapshot taken before the wait. For example, if the counter is 5 here and
		// DeleteConnectDialog runs during the wait, it becomes 6, the check below fails and
		// nothing is shown.
		int requestNo = connectDialogRequestNo;
		yield return new WaitForSeconds(delaySecond);
		if (requestNo == connectDialogRequestNo)
		{
			// Goes through the parameterless overload, so a dialog shown after the delay is always
			// modal.
			CreateConnectDialog();
		}
	}

	public static void DeleteConnectDialog()
	{
		// The counter is bumped even when no dialog exists, so this call also cancels delayed
		// shows that have not appeared yet.
		connectDialogRequestNo++;
		if (ConnectingDialogBase.Inst != null)
		{
			ConnectingDialogBase.Inst.Destroy();
		}
	}

	///------------------------------------------------------
	///	オブジェクト操作
	///------------------------------------------------------

	public static T FindUnityComponent<T>() where T : Component
	{
		return FindObjectOfType<T>();
	}

	public static GameObject FindUnityGameObject<T>() where T : Component
	{
		// Unity's FindObjectOfType searches only active objects, so an inactive component yields
		// null here.
		T component = FindObjectOfType<T>();
		return (component != null) ? component.gameObject : null;
	}

	/// <summary>
	/// 自身と子孫すべての表示を切り替える
	/// </summary>
	public static void SetActiveRecursively(GameObject obj, bool active)
	{
		if (obj == null)
		{
			return;
		}
		// Children are switched before the object itself. The mutual recursion with
		// SetChildActiveRecursively walks the whole subtree depth first.
		SetChildActiveRecursively(obj, active);
		obj.SetActive(active);
	}

	/// <summary>
	/// 子孫すべての表示を切り替える（自身は除く）
	/// </summary>
	public static void SetChildActiveRecursively(GameObject obj, bool active)
	{
		if (obj == null)
		{
			return;
		}
		// Enumerating a Transform yields only its direct children; deeper levels are reached
		// through the recursive call.
		foreach (Transform child in obj.transform)
		{
			SetActiveRecursively(child.gameObject, active);
		}
	}

	/// <summary>
	/// 子孫を含むレンダラーの描画を切り替える
	/// </summary>
	public static void RenderChange(GameObject obj, bool visible)
	{
		// Passing true includes renderers on inactive descendants, so parts that are currently
		// hidden also get the new state.
		foreach (Renderer renderer in obj.GetComponentsInChildren<Renderer>(true))
		{
			renderer.enabled = visible;
		}
	}

	/// <summary>
	/// 子孫を含むコライダーの当たり判定を切り替える
	/// </summary>
	public static void ColliderChange(GameObject obj, bool enable)
	{
		foreach (Collider collider in obj.GetComponentsInChildren<Collider>(true))
		{
			collider.enabled = enable;
		}
	}

	/// <summary>
	/// プレハブ内のアニメーションを有効/無効にする
	/// </summary>
	public static void SetAnimationActive(UnityEngine.Object prefab, bool active)
	{
		// A non-GameObject asset, such as a clip or material, makes the cast yield null, and the
		// call then does nothing.
		GameObject obj = prefab as GameObject;
		if (obj == null)
		{
			return;
		}
		foreach (Animation animation in obj.GetComponentsInChildren<Animation>(true))
		{
			animation.enabled = active;
		}
	}

	/// <summary>
	/// 子孫に指定レイヤーのオブジェクトがあるか
	/// </summary>
	public static bool HasLayer(GameObject obj, int layer)
	{
		if (obj == null)
		{
			return false;
		}
		// Checks the object itself first, then recurses depth first and stops at the first match.
		if (obj.layer == layer)
		{
			return true;
		}
		foreach (Transform child in obj.transform)
		{
			if (HasLayer(child.gameObject, layer))
			{
				return true;
			}
		}
		return false;
	}

	///------------------------------------------------------
	///	地面・距離・当たり判定
	///------------------------------------------------------

	private static int GroundLayerMask
	{
		// Bit mask with the two layer bits set; for example, layers 8 and 9 would give 0x300. The
		// shift binds tighter than |, so no extra parentheses are needed.
		get { return 1 << AvabelLayerMask.inst.GROUND | 1 << AvabelLayerMask.inst.MOVE_FLOOR; }
	}

	/// <summary>
	/// 指定位置の真下(height 上から)の地面の高さ。地面が無ければ null
	/// </summary>
	public static float? GetGroundHeight(Vector3 position, float height)
	{
		RaycastHit hit;
		// The ray starts height above the point and is cast 2*height down, so ground within height
		// above or below is found. For example, height 0.3 at y=5 scans from 5.3 down to 4.7.
		Ray ray = new Ray(position + Vector3.up * height, Vector3.down);
		if (Physics.Raycast(ray, out hit, height * 2f, GroundLayerMask))
		{
			return hit.point.y;
		}
		return null;
	}

	/// <summary>
	/// 位置を地面の高さに合わせる。地面が無ければ false
	/// </summary>
	public static bool AdjustHeight(ref Vector3 position, float height)
	{
		float? ground = GetGroundHeight(position, height);
		if (!ground.HasValue)
		{
			return false;
		}
		position.y = ground.Value;
		return true;
	}

	/// <summary>
	/// 近くのナビメッシュ上の位置に合わせる。見つからなければ false
	/// </summary>
	public static bool GetNearGroundPosition(ref Vector3 position)
	{
		UnityEngine.AI.NavMeshHit hit;
		// SamplePosition looks for the closest NavMesh point within a 10-unit radius on any area.
		// On failure, position is left unchanged.
		if (UnityEngine.AI.NavMesh.SamplePosition(position, out hit, 10f, UnityEngine.AI.NavMesh.AllAreas))
		{
			position = hit.position;
			return true;
		}
		return false;
	}

	/// <summary>
	/// 足元から threshold 以内に地面があるか
	/// </summary>
	public static bool IsGrounded(Vector3 position, float threshold)
	{
		float? ground = GetGroundHeight(position, threshold);
		// Ground counts only when its height is within threshold above or below position.y.
		return ground.HasValue && Mathf.Abs(position.y - ground.Value) <= threshold;
	}

	/// <summary>
	/// 足場があるか（足元のすぐ下に地面があるか）
	/// </summary>
	public static bool testFooting(Vector3 position)
	{
		// Footing means ground within 0.3 units above or below the position.
		return IsGrounded(position, 0.3f);
	}

	/// <summary>
	/// スティック入力をカメラ基準の移動方向(XZ平面)にする
	/// </summary>
	public static Vector3 GetInputDirection(float inputH, float inputV)
	{
		// Without a main camera, world forward is used, so input maps straight onto the world X
		// and Z axes.
		Vector3 forward = Vector3.forward;
		Camera camera = Camera.main;
		if (camera != null)
		{
			forward = camera.transform.forward;
			forward.y = 0f;
			// A camera looking straight down or up has almost no horizontal forward. Its up vector
			// then gives the screen-up direction on the ground plane.
			if (forward.sqrMagnitude < 0.0001f)
			{
				forward = camera.transform.up;
				forward.y = 0f;
			}
			forward.Normalize();
		}
		// (z, 0, -x) is forward turned 90° clockwise seen from above; for example, forward (0,0,1)
		// gives right (1,0,0). The result is not normalized, so a diagonal input of (1,1) has a
		// length of about 1.41.
		Vector3 right = new Vector3(forward.z, 0f, -forward.x);
		return right * inputH + forward * inputV;
	}

	/// <summary>
	/// 2点の距離が dist 以内か
	/// </summary>
	public static bool IsInDistance(float dist, Vector3 a, Vector3 b)
	{
		// Comparing squared lengths avoids a square root.
		return (a - b).sqrMagnitude <= dist * dist;
	}

	/// <summary>
	/// XZ平面上の2点の距離が len 以内か
	/// </summary>
	public static bool IsDistanceInRangeXZ(Vector3 a, Vector3 b, float len)
	{
		float x = a.x - b.x;
		float z = a.z - b.z;
		return x * x + z * z <= len * len;
	}

	/// <summary>
	/// オイラー角の向き(前方向)
	/// </summary>
	public static Vector3 EulerAnglesToDirection(Vector3 angles)
	{
		return Quaternion.Euler(angles) * Vector3.forward;
	}

	/// <summary>
	/// 球と球。dist に中心間の距離を返す
	/// </summary>
	public static bool HitTestSphereSphere(ref Vector3 center1, ref float radius1, ref Vector3 center2, ref float radius2, ref float dist)
	{
		dist = Vector3.Distance(center1, center2);
		// Spheres that just touch count as a hit because the test uses <=.
		return dist <= radius1 + radius2;
	}

	/// <summary>
	/// 球とカプセル(線分 start-end、半径 capRadius)
	/// </summary>
	public static bool HitTestCapsuleSphere(ref Vector3 center, ref float radius, ref Vector3 start, ref Vector3 end, ref float capRadius)
	{
		// The sphere hits the capsule when its centre lies within the sum of both radii of the
		// nearest point on the capsule's axis segment.
		Vector3 closest = ClosestPointOnSegment(center, start, end);
		float r = radius + capRadius;
		return (center - closest).sqrMagnitude <= r * r;
	}

	/// <summary>
	/// 球と円錐(頂点 pos、軸 dir、中心軸からの半角 angle[rad]、長さ length)。hitPos に円錐内の最近点を返す
	/// </summary>
	public static bool HitTestConeSphere(ref Vector3 center, ref float radius, ref Vector3 pos, ref Vector3 dir, ref float angle, ref float length, ref Vector3 hitPos)
	{
		Vector3 toCenter = center - pos;
		float distance = toCenter.magnitude;
		// A sphere that contains the apex is a hit at the apex whatever the direction.
		if (distance <= radius)
		{
			hitPos = pos;
			return true;
		}
		// along is the signed projection onto dir, which needs dir to be unit length. Spheres
		// lying wholly behind the apex or beyond the far end are rejected.
		float along = Vector3.Dot(toCenter, dir);
		if (along < -radius || along > length + radius)
		{
			return false;
		}
		// 軸からの角度が半角＋球の見かけの角度以内
		float centerAngle = Mathf.Acos(Mathf.Clamp(along / distance, -1f, 1f));
		// sphereAngle is the half-angle the sphere covers as seen from the apex; for example,
		// radius 1 at distance 2 gives Asin(0.5), about 0.52 rad.
		float sphereAngle = Mathf.Asin(Mathf.Clamp(radius / distance, 0f, 1f));
		if (centerAngle > angle + sphereAngle)
		{
			return false;
		}
		// hitPos lies on the cone axis at the sphere centre's projection, clamped to 0..length; it
		// is not a point on the sphere.
		hitPos = pos + dir * Mathf.Clamp(along, 0f, length);
		return true;
	}

	private static Vector3 ClosestPointOnSegment(Vector3 point, Vector3 start, Vector3 end)
	{
		Vector3 segment = end - start;
		float sqrLength = segment.sqrMagnitude;
		// A zero-length segment collapses to a point, and returning start also avoids dividing by
		// zero.
		if (sqrLength <= 0f)
		{
			return start;
		}
		// t is the projection parameter clamped to the segment. For example, start (0,0,0), end
		// (10,0,0) and point (15,3,0) give t=1.5, clamped to 1, so end is returned.
		float t = Mathf.Clamp01(Vector3.Dot(point - start, segment) / sqrLength);
		return start + segment * t;
	}

	///------------------------------------------------------
	///	文字列
	///------------------------------------------------------

	/// <summary>
	/// 入力できない文字(制御文字・改行)を取り除く
	/// </summary>
	public static string ReplaceInvalidChars(string text)
	{
		return RemoveControlChars(text, false);
	}

	/// <summary>
	/// 入力できない文字(改行以外の制御文字)を取り除く
	/// </summary>
	public static string ReplaceInvalidChars_ExcNewLine(string text)
	{
		return RemoveControlChars(text, true);
	}

	private static string RemoveControlChars(string text, bool keepNewLine)
	{
		// Null and empty input come back unchanged, so callers can still receive null.
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		var sb = new StringBuilder(text.Length);
		foreach (char c in text)
		{
			// char.IsControl also matches '\r' and tab, so in the newline-keeping mode a CRLF pair
			// becomes a lone LF.
			if (char.IsControl(c) && !(keepNewLine && c == '\n'))
			{
				continue;
			}
			sb.Append(c);
		}
		return sb.ToString();
	}

	/// <summary>
	/// 英数字以外を取り除く
	/// </summary>
	public static string RemoveExceptAlphanumericChar(string text)
	{
		// Only ASCII letters and digits pass, so full-width digits and other scripts are dropped.
		// text must not be null, because enumerating it would throw.
		var sb = new StringBuilder();
		foreach (char c in text)
		{
			if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
			{
				sb.Append(c);
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// キャラクター名の前後の空白(全角含む)を取り除く
	/// </summary>
	public static string CheckPlayerName(string name)
	{
		// string.Trim removes Unicode whitespace, including the full-width space U+3000. Null
		// becomes an empty string rather than null.
		return (name == null) ? string.Empty : name.Trim();
	}

	/// <summary>
	/// ページ番号等の入力を min～max に収める。数値でなければ min
	/// </summary>
	public static int StringToInt(int min, int max, string text)
	{
		int value;
		// TryParse fails on null, empty, non-digit and out-of-int-range text, and all of these
		// give min. For example, min 1, max 10 and "25" give 10.
		if (!int.TryParse(text, out value))
		{
			return min;
		}
		return Mathf.Clamp(value, min, max);
	}

	/// <summary>
	/// 数値入力を min～max に収めて result に返す。数値でなければ false
	/// </summary>
	public static bool PageInputSubmit(string text, int min, int max, ref string result)
	{
		int value;
		if (!int.TryParse(text, out value))
		{
			return false;
		}
		// On failure, result is left untouched. For example, "0" with min 1 becomes "1".
		result = Mathf.Clamp(value, min, max).ToString();
		return true;
	}

	/// <summary>
	/// バージョン文字列(1.2.3形式)が required 以上か
	/// </summary>
	public static bool IsUpperVersion(string version, string required)
	{
		// Compares part by part as integers, padding the shorter version with zeros. So "1.10"
		// beats "1.9", "1.2" equals "1.2.0", and equal versions return true. int.Parse throws on a
		// non-numeric part.
		string[] v = version.Split('.');
		string[] r = required.Split('.');
		for (int i = 0; i < Math.Max(v.Length, r.Length); i++)
		{
			int a = (i < v.Length) ? int.Parse(v[i]) : 0;
			int b = (i < r.Length) ? int.Parse(r[i]) : 0;
			if (a != b)
			{
				return a > b;
			}
		}
		return true;
	}

	/// <summary>
	/// JSON配列の各要素から指定フィールドを取り出す [要素, フィールド]。配列でなければ null
	/// </summary>
	public static JSONObject[,] GetJSONObjects(JSONObject json, string[] fieldNames)
	{
		if (json == null || json.list == null)
		{
			return null;
		}
		// Rows follow the array order and columns follow the order of fieldNames.
		var ret = new JSONObject[json.list.Count, fieldNames.Length];
		for (int i = 0; i < json.list.Count; i++)
		{
			for (int j = 0; j < fieldNames.Length; j++)
			{
				ret[i, j] = json.list[i].GetField(fieldNames[j]);
			}
		}
		return ret;
	}

	///------------------------------------------------------
	///	通信エラー
	///------------------------------------------------------

	public static bool HasTimeoutError(string wwwError)
	{
		if (string.IsNullOrEmpty(wwwError))
		{
			return false;
		}
		// Lowercasing first lets "Timeout", "TIMED OUT" and similar spellings match.
		string error = wwwError.ToLowerInvariant();
		return error.Contains("timeout") || error.Contains("timed out");
	}

	public static bool WwwHasHttpError404(string wwwError)
	{
		// This is a plain substring test, so a message with 404 anywhere in it counts.
		return !string.IsNullOrEmpty(wwwError) && wwwError.Contains("404");
	}

	/// <summary>
	/// ブラウザでURLを開く
	/// </summary>
	public static void SpawnBrowser(string url)
	{
		Application.OpenURL(url);
	}

	/// <summary>
	/// ブラウザでURLを開く（呼び出し側は常に false: 外部ブラウザ）
	/// </summary>
	public static void SpawnBrowser(string url, bool inAppBrowser)
	{
		Application.OpenURL(url);
	}

	///------------------------------------------------------
	///	端末・言語・時刻
	///------------------------------------------------------

	/// <summary>
	/// 公開版のプレイヤーか（エディタ以外）
	/// </summary>
	public static bool IsPubPlayer
	{
		// True on any built player, desktop builds included.
		get { return !Application.isEditor; }
	}

	public static bool IsTouchDevice
	{
		// Only Android and iOS players count; the editor is excluded even when a phone build
		// target is selected.
		get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
	}

	/// <summary>
	/// 端末の言語
	/// </summary>
	public static LanguageType GetTerminalLocale()
	{
		// Any language without a case here falls back to English.
		switch (Application.systemLanguage)
		{
		case SystemLanguage.Japanese: return LanguageType.Japanese;
		case SystemLanguage.Korean: return LanguageType.Korean;
		case SystemLanguage.Chinese:
		// Generic Chinese is treated the same as Simplified Chinese.
		case SystemLanguage.ChineseSimplified: return LanguageType.Chinese;
		case SystemLanguage.ChineseTraditional: return LanguageType.Taiwanese;
		case SystemLanguage.Thai: return LanguageType.Thai;
		case SystemLanguage.French: return LanguageType.French;
		case SystemLanguage.German: return LanguageType.German;
		case SystemLanguage.Portuguese: return LanguageType.Portuguese;
		case SystemLanguage.Russian: return LanguageType.Russian;
		case SystemLanguage.Spanish: return LanguageType.Spanish;
		default: return LanguageType.English;
		}
	}

	/// <summary>
	/// 言語コード（認証サーバーと同じ小文字のコード）
	/// </summary>
	public static string GetLocaleCode(LanguageType type)
	{
		switch (type)
		{
		case LanguageType.Japanese: return "jp";
		case LanguageType.Korean: return "ko";
		case LanguageType.Chinese: return "zh-cn";
		case LanguageType.Taiwanese: return "tw";
		case LanguageType.Thai: return "th";
		case LanguageType.French: return "fr";
		case LanguageType.German: return "de";
		case LanguageType.Portuguese: return "pt";
		case LanguageType.Russian: return "ru";
		case LanguageType.Spanish: return "es";
		default: return "en";
		}
	}

	/// <summary>
	/// 許可言語(カンマ区切り)に現在の言語が含まれるか。空なら全言語許可
	/// </summary>
	public static bool CheckPermitLocale(string permitLangCSV)
	{
		if (string.IsNullOrEmpty(permitLangCSV))
		{
			return true;
		}
		// Uses the language currently selected in StringTable, not the device language.
		string localeCode = GetLocaleCode(StringTable.languageType);
		// Entries are lowercased and trimmed, so "JP, Ko" allows both jp and ko. For example,
		// Korean with "jp,ko" returns true.
		foreach (string lang in permitLangCSV.ToLower().Split(','))
		{
			if (lang.Trim() == localeCode)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Epoch is marked UTC so that ToLocalTime below converts from UTC.
	/// </summary>
	private static readonly DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// UNIX時刻(秒)を端末の時刻にする
	/// </summary>
	public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
	{
		// For example, 0 gives the epoch itself, shifted by the device's UTC offset.
		return unixEpoch.AddSeconds(unixTimeStamp).ToLocalTime();
	}

	/// <summary>
	/// UNIX時刻(ミリ秒)を端末の時刻にする
	/// </summary>
	public static DateTime UnixTimeStampToDateTime_msec(long unixTimeStampMsec)
	{
		return unixEpoch.AddMilliseconds(unixTimeStampMsec).ToLocalTime();
	}

	/// <summary>
	/// 時刻を日本時間にする（サーバーの時刻は日本時間で扱う）
	/// </summary>
	public static DateTime GetTimeOnLocale(DateTime time)
	{
		// ToUniversalTime treats a Local or Unspecified input as device local time. Adding 9 hours
		// then gives UTC+9 wall time, so 12:00 UTC becomes 21:00. The Unspecified kind keeps later
		// conversions from shifting it again.
		return DateTime.SpecifyKind(time.ToUniversalTime().AddHours(9), DateTimeKind.Unspecified);
	}

	///------------------------------------------------------
	///	アセットのパス
	///------------------------------------------------------

	/// <summary>
	/// モーションのアセットパスから、まとめて入っているアセットバンドルのパス(フォルダ)を返す
	/// </summary>
	public static string GetMotionAssetBundlePath(string assetPath)
	{
		// Takes everything before the last '/', so "a/b/run.anim" gives "a/b". A path without '/'
		// is returned whole.
		int index = assetPath.LastIndexOf('/');
		return (index < 0) ? assetPath : assetPath.Substring(0, index);
	}

	/// <summary>
	/// モーションのアセットパスからアニメーションクリップ名を返す
	/// </summary>
	public static string GetAnimationClipNameByAssetPath(string assetPath)
	{
		// For example, "a/b/run.anim" gives "run".
		return Path.GetFileNameWithoutExtension(assetPath);
	}

	/// <summary>
	/// 暗号化されたアセットバンドルの復号。暗号の方式はこのソースに無いため扱えない
	/// </summary>
	public static byte[] DecryptAssetBundle(byte[] data)
	{
		throw new NotSupportedException("the asset bundle cipher is not part of this source");
	}

	///------------------------------------------------------
	///	ファイル
	///------------------------------------------------------

	/// <summary>
	/// Resources のバイナリデータ(TextAsset)をマスターデータとして開く
	/// </summary>
	public static FileDataInputStream OpenFileDataInputStream(string path)
	{
		// path is relative to a Resources folder and has no extension, as Resources.Load requires.
		// A missing resource, or one that is not a TextAsset, throws FileNotFoundException.
		TextAsset asset = Resources.Load(path) as TextAsset;
		if (asset == null)
		{
			throw new FileNotFoundException("Resources/" + path);
		}
		byte[] bytes = asset.bytes;
		return new FileDataInputStream(new ByteArrayInputStream(bytes, bytes.Length));
	}

	/// <summary>
	/// XMLのバイト列を読み込む（失敗時は例外）
	/// </summary>
	public static T LoadFromXmlBinThrowsException<T>(byte[] bytes)
	{
		// The stream is disposed once deserialization finishes. Malformed XML or a type mismatch
		// throws to the caller.
		using (var stream = new MemoryStream(bytes))
		{
			return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
		}
	}

	private static string DataPath(string path)
	{
		// Path.Combine returns path unchanged when it is rooted, which is what allows absolute
		// paths.
		return Path.Combine(Application.persistentDataPath, path);
	}

	/// <summary>
	/// XMLファイルを読み込む（persistentDataPath からの相対か絶対パス）。無いか読めなければ null
	/// </summary>
	public static T LoadFromXml<T>(string path) where T : class
	{
		try
		{
			// Any failure, whether a missing file or bad XML, is reported as null.
			return LoadFromXmlBinThrowsException<T>(File.ReadAllBytes(DataPath(path)));
		}
		catch (Exception)
		{
			return null;
		}
	}

	/// <summary>
	/// XMLファイルに保存する（persistentDataPath からの相対か絶対パス）
	/// </summary>
	public static void SaveToXml(string path, object data)
	{
		string fullPath = DataPath(path);
		// Missing parent folders are created first; File.Create then overwrites any existing file.
		Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
		using (var stream = File.Create(fullPath))
		{
			// Serializes by the runtime type, so data must be non-null and serializable by
			// XmlSerializer.
			new XmlSerializer(data.GetType()).Serialize(stream, data);
		}
	}

	/// <summary>
	/// データをファイルに保存する
	/// </summary>
	public static void Seialize(string path, object data)
	{
		SaveToXml(path, data);
	}

	/// <summary>
	/// Seialize で保存したデータを読み込む
	/// </summary>
	public static T Deserialize<T>(string path)
	{
		// Unlike LoadFromXml, read and parse errors propagate to the caller.
		return LoadFromXmlBinThrowsException<T>(File.ReadAllBytes(DataPath(path)));
	}
}
