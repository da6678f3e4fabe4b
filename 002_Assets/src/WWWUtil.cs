/*
 * Network helpers written as Unity coroutines that report results through callbacks, so callers
 * run them with StartCoroutine. The LoadWWW overloads turn a WWW download into bytes, text or a
 * texture and share one retry loop. LoadWWWInterruption saves a download to a file behind a
 * cancellable dialog. HttpRequestTask sends a UnityWebRequest with a stall timeout and retries.
 * WebAPIRequestTask wraps HttpRequestTask with parameter checks, a token refresh on a first 401
 * and caller-chosen retry rules.
 */
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Collections;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class WWWUtil {

	public static string[] GetHostPathByFullPath(string url)
	{
		if( string.IsNullOrEmpty( url ) )
			return null;

		int start = url.IndexOf( "://" );
		if( 0 <= start )
		{
			start += "://".Length;
			url = url.Substring( start, url.Length - start );
		}

		string[] hostPath = new string[ 2 ];

		int uriStart = url.IndexOf( "/" );
		if( 0 <= uriStart )
		{
			hostPath [ 0 ] = url.Substring( 0, uriStart );
			hostPath [ 1 ] = url.Substring( uriStart, url.Length - uriStart );
		}
		else
		{
			hostPath[ 0 ] = url;
			hostPath[ 1 ] = string.Empty;
		}

		return hostPath;
	}

	/// <summary>
	/// Adapts the shared loop. dst gets null bytes when every attempt failed, because the loop then
	/// ends with no WWW object.
	/// </summary>
	public static IEnumerator LoadWWW(System.Action<string, byte[]> dst, string url, byte[] postData, Dictionary<string, string> headers, float timeOut = 30 , int tryCount = 6 )
    {
		return LoadWWW(
				( error, www ) =>
				{
					byte[] bytes = ( www != null ) ? www.bytes : null;
					dst(error, bytes);
				}, url, postData, headers, timeOut, tryCount
				);
    }

	public static IEnumerator LoadWWW(System.Action<string, string> dst, string url, byte[] postData, Dictionary<string, string> headers, float timeOut = 30, int tryCount = 6)
	{
		return LoadWWW(
				( error, www ) =>
				{
					string text = ( www != null ) ? www.text : null;
					dst(error, text);
				}, url, postData, headers, timeOut, tryCount
			);
	}

	public static IEnumerator LoadWWW(System.Action<string, Texture2D> dst, string url, byte[] postData, Dictionary<string, string> headers, float timeOut = 30, int tryCount = 6)
	{
		return LoadWWW(
				( error, www ) =>
				{
					Texture2D texture = ( www != null ) ? www.texture : null;
					dst(error, texture);
				}, url, postData, headers, timeOut, tryCount
			);
	}

	static IEnumerator LoadWWW(System.Action<string, WWW> dst, string url, byte[] postData, Dictionary<string, string> headers, float timeOut, int tryCount)
	{
		string error_text = null;

		int retryWaitSec = 3;
		int retryCnt = 0;

		WWW www = null;

		do
		{
			error_text = null;

			System.Random r = new System.Random(DateTime.Now.Millisecond);
			string reqUrl = url + (url.Contains("?") ? "&" : "?") + "time=" + r.Next(11111, 99999);

			if (postData != null || headers != null)
			{
				www = new WWW(reqUrl, postData, headers);
			}
			else
			{
				www = new WWW(reqUrl);
			}
			
			bool isTimeout = false;

			// The stall timeout only applies when AssetBundleManager exists to host the coroutine.
			// Otherwise the loop waits for the WWW with no timeout.
			if (AssetBundleManager.inst != null)
			{
				yield return AssetBundleManager.inst.StartCoroutine(IsDoneOrTimeoutWWW(www, timeOut, (dstIsTimeout) => { isTimeout = dstIsTimeout; }, true));
			}
			else
			{
				yield return www;
			}


			error_text = www.error;

			bool isFailed = isTimeout || !string.IsNullOrEmpty(error_text);
			if (!isFailed)
			{
				break;
			}
			// A timed-out WWW usually has no error text, so the fallback gives "TimeoutWWW".
			error_text = error_text ?? (isTimeout ? "TimeoutWWW" : "WWWError");
			error_text = error_text.Trim();

			retryCnt++;

			// Each failed WWW is disposed before the wait, so after the final failure dst receives
			// null.
			www.Dispose();
			www = null;

			yield return new WaitForSeconds(retryWaitSec);

		} while (retryCnt < tryCount);

		// The WWW is disposed right after dst returns, so callbacks must copy the data out
		// synchronously.
		dst(error_text, www);

		if (www != null)
			www.Dispose();
		www = null;
	}

	/// <summary>
	/// Up to 6 attempts with a 3-second wait after each failure, and the dialog button cancels. dst
	/// is always called with false, whether the file was saved, failed or was cancelled, and only
	/// after any result dialog has closed.
	/// </summary>
	public static IEnumerator LoadWWWInterruption( System.Action<bool> dst, string url, string fileName, bool progress , int kindStore = 0)
	{
		bool interruption = false;
		OkWindowExec window = OkWindowExec.Create
		(
			( bool okRes ) =>
			{
				interruption = true;
			}, "InterruptionWindow", StringTable.GetStringTable( StringTable.TableData.NetWork_2_Title ), StringTable.GetStringTable( StringTable.TableData.NetWork_2_Help )
		);
		window.SetButtonLabelText( "中断" );

		UGUI.LoadingWindow loadingBar = null;
		if( progress )
		{
			loadingBar = UGUI.LoadingWindow.Create();
			loadingBar.LogoNoDisplay();
			loadingBar.SetMainProgress( 0 );
			loadingBar.SetMainProgressPos( window.transform.position );
		}

		byte[] postData = null;
        Dictionary<string, string> headers = new Dictionary<string, string> {
			{ "Cache-Control","no-cache"}
        };

		string error_text = null;

		bool needRetry = false;
		int retryWaitSec = 3;
		int retryMax = 6;

		int retryCnt = 0;
		do
		{
			needRetry = false;
			error_text = null;

			WWW www = null;
			if( postData != null || headers != null )
			{
				www = new WWW( url, postData, headers );
			}
			else
			{
				www = new WWW( url );
			}

			float preProg = 0;
			DateTime preProgTime = DateTime.Now;

			float timeout = 30;
			bool isTimeout = false;

			// The stall clock restarts whenever progress rises, and 30 seconds with no increase
			// ends the wait. Cancellation is checked once per frame.
			while( !www.isDone && !interruption )
			{
				if( progress )
				{
					loadingBar.SetMainProgress( www.progress );
				}
				// 一定時間進捗が進まない場合はタイムアウト
				if( preProg < www.progress )
				{
					preProg = www.progress;
					preProgTime = DateTime.Now;
					yield return null;
				}
				else
				{
					TimeSpan span = DateTime.Now - preProgTime;
					if( timeout < span.TotalSeconds )
					{
						isTimeout = true;
						break;
					}
					else
						yield return null;
				}
			}

			// Cancelling leaves at once, without a retry or error text.
			if( interruption )
			{
				www.Dispose();
				www = null;
				break;
			}
			
			if( !isTimeout )
			{
				if( www.error == null )
				{
					// Success needs no error and some content. If all three are null, the attempt
					// counts as a failure and is retried.
					if( www.bytes != null || www.text != null || www.texture != null )
					{
						// FileMode.Create overwrites any existing file. Bytes are written only
						// when kindStore is 0, so any other value leaves an empty file.
						using( FileStream fs = new FileStream( fileName, FileMode.Create ) )
						{
							if( kindStore == 0 )
							{
								fs.Write( www.bytes, 0, www.bytes.Length );
							}
							fs.Close();
						}
						if( progress )
						{
							loadingBar.SetMainProgress( 1 );
						}
					}
					else
					{
						error_text = www.error ?? ( isTimeout ? "TimeoutWWW" : "WWWError" );
						error_text = error_text.Trim();

						needRetry = true;

						retryCnt++;
					}
				}
				else
				{
					error_text = www.error ?? ( isTimeout ? "TimeoutWWW" : "WWWError" );
					error_text = error_text.Trim();

					needRetry = true;

					retryCnt++;
				}
			}
			else
			{
				error_text = www.error ?? ( isTimeout ? "TimeoutWWW" : "WWWError" );
				error_text = error_text.Trim();

				needRetry = true;

				retryCnt++;
			}

			www.Dispose();
			www = null;

			if( !interruption && needRetry )
				yield return new WaitForSeconds( retryWaitSec );

		} while( needRetry && !interruption && retryCnt < retryMax );

		// The progress UI is removed before any result dialog appears.
		if( window != null )
		{
			GameObject.Destroy( window.gameObject );
			window = null;
		}
		if( loadingBar != null )
		{
			GameObject.Destroy( loadingBar.gameObject );
			loadingBar = null;
		}

		OkWindowExec wnd = null;
		if (interruption)
		{
			wnd = OkWindowExec.Create
			(
				( bool okRes ) =>
				{
				}, 
				"CancelWindow",
				StringTable.GetStringTable(StringTable.TableData.NetWork_3_Title),
				StringTable.GetStringTable(StringTable.TableData.NetWork_3_Help)
			);
		}
		else if( error_text != null )
		{
			wnd = OkWindowExec.Create
			(
				( bool okRes ) =>
				{
				},
				"ErrorWindow",
				StringTable.GetStringTable( StringTable.TableData.NetWork_1_Title ),
				StringTable.GetStringTable( StringTable.TableData.NetWork_1_Help )
			);
		}
		// With no dialog, wnd is null and Unity's bool test ends this wait at once. Otherwise it
		// waits until the dialog object is destroyed.
		yield return new WaitWhile( () => wnd );

		dst( false );
	}

    public static Coroutine SendWWWErrorLogStart(string url, string error_text)
    {
		// Joins "WWWError", the url and the error text with commas and returns the coroutine
		// started by CommonApi.
		return CommonApi.SendClientLogBetaStart("WWWError," + url + "," + error_text);
    }

    /// <summary>
    /// Waits until www is done or makes no progress for timeout seconds, and reports which through
    /// dstIsTimeout if that callback is not null. Progress starts at 0 and must rise above it to
    /// reset the clock. Example: with timeout 30, progress stuck at 0.4 for 31 seconds gives true.
    /// </summary>
    public static IEnumerator IsDoneOrTimeoutWWW(WWW www, float timeout, System.Action<bool> dstIsTimeout, bool progress = true )
    {
        float preProg = 0;
        DateTime preProgTime = DateTime.Now;

        bool isTimeout = false;

        while (!www.isDone)
        {
			if (progress && GameLogoScene.Instance != null)
			{
				GameLogoScene.Instance.LoadingWindow.SetSubProgress(www.progress);
			}

			// 一定時間進捗が進まない場合はタイムアウト

			if (preProg < www.progress)
			{
                preProg = www.progress;
				preProgTime = DateTime.Now;

				yield return null;
			}
            else
            {
				TimeSpan span = DateTime.Now - preProgTime;
				if (timeout < span.TotalSeconds)
				{
                    isTimeout = true;
					break;
				}
                else
				    yield return null;
			}
		}

        if (dstIsTimeout != null)
            dstIsTimeout(isTimeout);
    }

    public static IEnumerator HttpRequestWithRetryTask(System.Action<string, string, string> dst, string url, System.Collections.Hashtable headers)
    {
		bool useHttps = url.StartsWith("https://");

		string[] hostPath = GetHostPathByFullPath(url);
		// Sends a GET (null post parameter) with up to 2 retries and a 15-second stall timeout.
		return HttpRequestTask(dst, useHttps, hostPath[0], hostPath[1], null, headers, 2, 15 );
    }

    /// <summary>
    /// Makes up to retryCountMax + 1 attempts, waits 1 second before each retry, and stops at the
    /// first non-null response text. Example: retryCountMax 2 allows three sends. Only exceptions,
    /// network errors and timeouts retry, so an HTTP error status with a body counts as the result
    /// and callers must check statusCode.
    /// </summary>
    public static IEnumerator HttpRequestTask(System.Action<string, string, string> dst, bool useHttps, string host, string uri, string postParam, System.Collections.Hashtable headers, int retryCountMax, float timeoutTime)
    {
		// リクエストURL（ユーザ認証やアソビモ認証をするときはURLが指定されているためhostは指定不要）
		string reqUri = (useHttps ? "https" : "http") + "://" + host + uri;

		string resParam = null;

		string statusCode = null;
		string errorStr = null;

		bool isTimeout = false;

		UnityWebRequest req = null;

		for (int retryCount = 0; retryCount <= retryCountMax; retryCount++)
		{
			if (retryCount > 0)
			{
				yield return new WaitForSeconds(1);
			}

			resParam = null;

			statusCode = null;
			errorStr = null;

			isTimeout = false;

			try
			{
				// リクエスト作成
				req = new UnityWebRequest(reqUri);

				// POST or GET
				if (postParam != null)
				{
					// POSTリクエスト
					byte[] data = System.Text.Encoding.ASCII.GetBytes(postParam);

					req.method = UnityWebRequest.kHttpVerbPOST;
					req.SetRequestHeader("Content-type", "application/x-www-form-urlencoded");
					req.uploadHandler = new UploadHandlerRaw(data);
				}
				else
				{
					// GETリクエスト
					req.method = UnityWebRequest.kHttpVerbGET;
				}

				// headers未指定のときは引数渡しの生成済み
				if (headers != null)
				{
					// headersがnullのときは、ユーザ認証やアソビモ認証のURLが指定されているためコールバック周りで使用するヘッダーは設定されていることを想定
					foreach (DictionaryEntry header in headers)
					{
						req.SetRequestHeader(header.Key.ToString(), header.Value.ToString());
					}
				}

				// レスポンスのバッファを作成
				req.downloadHandler = new DownloadHandlerBuffer();

			}
			catch (Exception e)
			{
				// continue still passes through the 1-second wait at the top of the next attempt.
				errorStr = "Error: " + reqUri + ": " + e;
				if (req != null)
				{
					req.Dispose();
				}
				continue;
			}

			AsyncOperation resAr = null;
			try
			{
				// リクエストを送信
				resAr = req.Send();
			}
			catch (Exception e)
			{
				errorStr = "Error: " + reqUri + ": " + e;

				if (req != null)
				{
					req.Dispose();
				}

				continue;
			}

			// 規定時間で終了しない場合を考慮
			float preProg = 0;
			DateTime preProgTime = DateTime.Now;

			// Same stall rule as IsDoneOrTimeoutWWW, using timeoutTime seconds without a rise in
			// progress.
			while (!resAr.isDone)
			{
				if (preProg < resAr.progress)
				{
					preProg = resAr.progress;
					preProgTime = DateTime.Now;
				}
				else
				{
					TimeSpan span = DateTime.Now - preProgTime;
					if (timeoutTime < span.TotalSeconds)
					{
						isTimeout = true;
						break;
					}
				}

				yield return null;
			}

			if (isTimeout)
			{
				errorStr = "Timeout: " + reqUri;
				if (req != null)
				{
					req.Dispose();
				}

				// When the platform setting is on, a timeout ends every remaining attempt. On a
				// timeout, statusCode stays null.
				if (AvabelSetting.Instance.GetDataOnPlatform() != null &&
					AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout)
				{
					break;
				}
			}
			else
			{
				try
				{
					// Unity 5 系では非HTTPレスポンスは成功扱いになるため IsHttpError() は使わない
					statusCode = req.responseCode.ToString();
					if (!req.isNetworkError)
					{
						// Any non-null body ends the retry loop below, whatever the status code.
						resParam = req.downloadHandler.text;
					}
					else
					{
						errorStr = "Error: " + reqUri + ": " + req.error;
						continue;
					}
				}
				catch (Exception e)
				{
					errorStr = "Error: " + reqUri + ": " + e;
					continue;
				}
				finally
				{
					// A continue inside the try still runs this finally, so req is disposed before
					// the next attempt.
					if (req != null)
					{
						req.Dispose();
					}
				}
			}

			if (resParam != null)
			{
				break;
			}
		}

		dst(resParam, errorStr, statusCode);
    }

	public static string GetWebAPIRequestParamBase()
	{
		// Values are joined as they are, with no URL encoding.
		string param = "garnorex_id="			+ AccountInfo.default_garnorex_id +
						"&garnorex_token="		+ AccountInfo.default_garnorex_token +
						"&platform_code="		+ GameConstants.WebAPIPlatformCode +
						"&distribution_code="	+ GameConstants.WebAPIDistributionCode;
		return param;
	}

    public static IEnumerator WebAPIRequestTask(System.Action<string, string, string> dst, string host, string uri, string postParam, MonoBehaviour parent )
    {
		// Defaults to no extra passes, a 15-second timeout and no retry-on-error, with https
		// unless the platform setting turns it off.
		return WebAPIRequestTask( dst, host, uri, postParam, parent, 0, 15, false, false);
    }

	public static IEnumerator WebAPIRequestTask(System.Action<string, string, string> dst, string host, string uri, string postParam, MonoBehaviour parent, int retryCnt, float timeoutTime)
	{
		return WebAPIRequestTask(dst, host, uri, postParam, parent, retryCnt, timeoutTime, false, false);
	}

	/// <summary>
	/// Checks the parameters and then loops over single HttpRequestTask sends, waiting 1 second
	/// between passes. Which branch below decides whether to repeat depends on a first 401, on
	/// retryOnError with no status, or on the retryCnt limit.
	/// </summary>
	public static IEnumerator WebAPIRequestTask(System.Action<string, string, string> dst, string host, string uri, string postParam, MonoBehaviour parent, int retryCnt, float timeoutTime , bool retryOnError , bool forceHttp = false)
	{
		bool useHttps = ( !forceHttp ) && !AvabelSetting.Instance.GetDataOnPlatform().NotUseHttpsOnWebviewLogin;

		string wwwText = null;
		string wwwError = null;
		string wwwStatus = null;

		// なりすましチェック用
		bool validGarnorexId = true;
		bool validGarnorexToken = true;
		if (postParam != null && !String.IsNullOrEmpty(postParam))
		{
			string GARNOREX_ID = "garnorex_id=";

			// The id runs from after "garnorex_id=" to the next & or the end, and must be 10 or 11
			// characters. Example: "garnorex_id=1234567890&x=1" gives 10 and passes, while a
			// 9-character id fails.
			int pos_garnorex_id = postParam.IndexOf(GARNOREX_ID);
			if( 0 <= pos_garnorex_id )
			{
				int part_start_pos = pos_garnorex_id + GARNOREX_ID.Length;
				int part_end_pos = postParam.IndexOf("&", part_start_pos);

				int part_len = 0;
				if(0<=part_end_pos)
				{
					part_len = part_end_pos - part_start_pos;
				}
				else
				{
					part_len = postParam.Length - part_start_pos;
				}

				if(part_len<10 || 11<part_len)
				{
					validGarnorexId = false;
				}
			}

			string GARNOREX_TOKEN = "garnorex_token=";

			// The token only has to be non-empty, so "garnorex_token=&x=1" gives length 0 and
			// fails. A parameter that is absent passes both checks.
			int pos_garnorex_token = postParam.IndexOf(GARNOREX_TOKEN);
			if(0<=pos_garnorex_token)
			{
				int part_start_pos = pos_garnorex_token + GARNOREX_TOKEN.Length;
				int part_end_pos = postParam.IndexOf("&", part_start_pos);

				int part_len = 0;
				if(0<=part_end_pos)
				{
					part_len = part_end_pos - part_start_pos;
				}
				else
				{
					part_len = postParam.Length - part_start_pos;
				}

				if(part_len<=0)
				{
					validGarnorexToken = false;
				}
			}
		}

		if (!validGarnorexId || !validGarnorexToken)
		{
			// No request is sent, and dst gets only this error with null text and status.
			wwwError = "Invalid GarnorexID or Token.";
		}
		else
		{
			DateTime beginTime = DateTime.Now;
			bool checked401Error = false;
			int retryCount = 0;
			while (true)
			{
				if (retryCount > 0)
				{
					yield return new WaitForSeconds(1);
				}

				// Passes null headers and 0 retries, so each pass is one send with the stall
				// timeout.
				yield return parent.StartCoroutine(HttpRequestTask(
					(text, error, status) =>
					{
						wwwText = text;
						wwwError = error;
						wwwStatus = status;
					},
					useHttps, host, uri, postParam, null, 0, timeoutTime));

				// Only the first 401 is handled here. A later 401 falls to the retryCnt branch,
				// where a body with no error ends the loop.
				if (!checked401Error && !string.IsNullOrEmpty(wwwStatus) && wwwStatus == "401")
				{
					//「指定されたトークンまたは鍵が不正です」で401を返される.
					//トークン期限切れの可能性があるため引数を書換えてリトライ.

					checked401Error = true;

					if (Application.isEditor)
					{
						// In the editor a message box is shown and the loop ends without a
						// refresh, returning the 401 result.
						var root = GameObject.Find("UI Root (2D)");
						var msg = "アソビモ認証またはユーザ認証に失敗しました\n" +
								  "トークンの有効期限切れか、\n" +
								  "ユーザとキャラクタIDが紐付かないか、\n" +
								  "いずれかのIDが誤っている可能性があります\n" +
								  wwwError;

						yield return parent.StartCoroutine( CommonApiBase.MessageBoxTask( null, "ｴﾃﾞｨﾀ専用のｴﾗｰ処理", msg , true, root ) );
						break;
					}
					else
					{
						// If the refresh fails or returns the same token, the loop ends with the
						// 401 result. Otherwise every occurrence of the old token in postParam is
						// replaced and the request is sent again on the next pass.
						var preGarnorexToken = AccountInfo.default_garnorex_token;

						//リフレッシュ.

						// アソビモ認証APIで認証、認証失敗時の旧トークンを返却する
						yield return Avabel.Context.AsbAuthService.RefreshToken(delegate (bool res)
						{
							if (res)
							{
								AccountInfo.SetGarnorexToken(Avabel.Context.AsbAuthService.garnorexToken);
							}
						});

						var newGarnorexToken = AccountInfo.default_garnorex_token;

						if (preGarnorexToken == newGarnorexToken)
						{
							break;
						}
						else
						{
							//引数を書換え.

							if (!String.IsNullOrEmpty(postParam))
							{
								if (postParam.IndexOf(preGarnorexToken) >= 0)
								{
									postParam = postParam.Replace(preGarnorexToken, AccountInfo.default_garnorex_token);
								}
							}
						}
					}
				}
				else if (retryOnError 
					&& String.IsNullOrEmpty(wwwStatus) 
					&& !CommonUtilBase.HasTimeoutError(wwwError))
				{
					//エラーである場合は、トータルのタイムアウト時間を超えるまで再試行.
					//だめでもretryCntはつかない.

					if ((DateTime.Now - beginTime).TotalSeconds > timeoutTime)
					{
						// Reached with retryOnError set, no status and an error that
						// CommonUtilBase.HasTimeoutError does not flag. Such passes do not count
						// against retryCnt and repeat until timeoutTime seconds have passed since
						// the first send; then the message is prefixed and the loop ends.
						var msg = "Timeout: " + host + uri + " : ";
						if (String.IsNullOrEmpty(wwwError))
						{
							wwwError = msg;
						}
						else
						{
							wwwError = msg + wwwError;
						}
						break;
					}
				}
				else
				{
					//エラーだが再試行.
					
					if (retryCount >= retryCnt)
					{
						// retryCnt counts extra passes: with 0 the first result is returned, and
						// with 2 up to three sends are made. Before that limit, a pass with text
						// and no error also ends the loop.
						break;
					}

					if (wwwText != null && wwwError == null)
					{
						break;
					}
				}

				retryCount++;
			}
		}

		// Reports the values from the last pass, or only the validation error.
		dst(wwwText, wwwError, wwwStatus);
    }

}
