/*
 * Caches in PlayerPrefs, per player, whether a configured achievement number is in the server's
 * cleared list. IsTutorialClearAchieve only reads that cache. CheckTutorialClearAchieve queries
 * the server unless the cache already says cleared.
 */
using UnityEngine;
using System.Collections;

public class TutorialClearAchieve {

	private static readonly string KEY_BASE = "TutorialClearAchieve_{0}";
	private static readonly string CONST_NAME = "TutorialClearAchieveNo";

	private static int? _achieveNo = null;
	private static int achieveNo {
		get {
			// Resolved on first use from constant data; a missing or non-integer constant falls
			// back to the built-in number, which is then cached as well.
			if (!_achieveNo.HasValue) {
				ConstElement c = GlobalResources.instance.constData.Find(CONST_NAME);
				if (c != null) {
					int n = 0;
					if (int.TryParse(c.value[0], out n)) {
						_achieveNo = n;
					}
				}
				if (!_achieveNo.HasValue) {
					_achieveNo = 1015;
				}
			}
			return _achieveNo.Value;
		}
	}

	/// <summary>
	/// チュートリアルクリア判定
	/// </summary>
	public static IEnumerator CheckTutorialClearAchieve(int playerNo) {
		if (IsTutorialClearAchieve(playerNo)) {
			yield break;
		}
		yield return CommonApi.AchieveGetClearListStart((int[] res ) => {
			bool t = false;
			int ano = achieveNo;
			for (int i=0; i<res.Length; i++) {
				if (res[i] == ano) {
					t = true;
					break;
				}
			}
			// Storing 0 keeps later checks querying the server; for example, player 5 uses the key
			// "TutorialClearAchieve_5".
			PlayerPrefs.SetInt(GetKey(playerNo), t ? 1 : 0);
		});
		yield break;
	}

	/// <summary>
	/// チュートリアルクリア判定
	/// </summary>
	public static bool IsTutorialClearAchieve(int playerNo) {
		return PlayerPrefs.GetInt(GetKey(playerNo), 0) == 1 ? true : false;
	}

	private static string GetKey(int playerNo) {
		return string.Format(KEY_BASE, playerNo);
	}
}
