using UnityEngine;

namespace auth {
	/// <summary>
	/// 認証アカウントのローカルセーブ(引継ぎパスコードとToken)
	/// </summary>
	public class AuthAccountData
	{
		// 保存キー
		private const string KEY_AUTH_KEY	= "GarnorexPasscode";
		private const string KEY_AUTH_TOKEN	= "GarnorexToken";

		/// <param name="_useKeyChain">IOSのキーチェーンを使うかどうか(キーチェーンが無い環境ではPlayerPrefsに保存する)</param>
		public AuthAccountData(bool _useKeyChain)
		{
		}

		/// <summary>
		/// 引継ぎパスコード
		/// </summary>
		public string AuthKey {
			get { return PlayerPrefs.GetString(KEY_AUTH_KEY, string.Empty); }
		}

		/// <summary>
		/// 認証Token
		/// </summary>
		public string AuthToken {
			get { return PlayerPrefs.GetString(KEY_AUTH_TOKEN, string.Empty); }
		}

		public void SaveAuthKey(string _authKey)
		{
			PlayerPrefs.SetString(KEY_AUTH_KEY, _authKey ?? string.Empty);
			PlayerPrefs.Save();
		}

		public void SaveAuthToken(string _authToken)
		{
			PlayerPrefs.SetString(KEY_AUTH_TOKEN, _authToken ?? string.Empty);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// ローカルセーブデータをクリーンにする
		/// </summary>
		public void CleanLocalAccountData()
		{
			PlayerPrefs.DeleteKey(KEY_AUTH_KEY);
			PlayerPrefs.DeleteKey(KEY_AUTH_TOKEN);
			PlayerPrefs.Save();
		}
	}
}
