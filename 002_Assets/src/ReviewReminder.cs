/*
 * Decides whether a store-review prompt may be offered on a given field and, if the player agrees,
 * claims the review reward from the server and opens the store page. The outer public coroutines
 * switch on Application.platform and forward iPhone and Android to the nested class, while every
 * other platform gets false or does nothing. CheckReviewTask only reports through its callback,
 * and ShowReviewPage runs the prompt without re-checking. The two are linked only by the shared
 * isReceivedReward flag, which a successful or already-gained reward claim sets so that later
 * checks answer false.
 */
using System.Collections;
using UnityEngine;

public static class ReviewReminder
{
    /// <summary>
    /// Readable only inside this class because the getter is private, but writable from anywhere.
    /// It starts false, and nothing shown persists it, so it holds only for the running session.
    /// </summary>
    public static bool isReceivedReward
    {
        private get;
        set;
    }

    /// <summary>
    /// Yielding the private coroutine means the callback has already been invoked by the time this
    /// coroutine finishes.
    /// </summary>
    public static IEnumerator CheckReviewTask(System.Action<bool> canShow, int fieldNo)
    {
        yield return CanShowReviewPage(canShow, fieldNo);
    }

    private static IEnumerator CanShowReviewPage(System.Action<bool> result, int fieldNo)
    {
        // Android is routed to the same nested checker as iPhone, so both platforms share one set
        // of display conditions.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                yield return ReviewReminderForiOS.CanShowReviewPage(result, fieldNo);
                break;
            default:
                // Editor and desktop players get an immediate false, so the prompt never appears
                // outside the two mobile platforms.
                result(false);
                break;
        }
        yield break;
    }

    /// <summary>
    /// Unlike the check, this picks a platform-specific routine, because each platform claims the
    /// reward with its own request type and opens a different store address.
    /// </summary>
    public static IEnumerator ShowReviewPage()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                yield return ReviewReminderForiOS.ShowReviewPageIOS();
                break;
            case RuntimePlatform.Android:
                yield return ReviewReminderForiOS.ShowReviewPageAndroid();
                break;
            default:
                // Any other platform finishes at once, without a dialog.
                break;
        }
        yield break;
    }

    /// <summary>
    /// iOS用のレビュー機能
    /// </summary>
    private static class ReviewReminderForiOS
    {
        /// <summary>
        /// Key looked up in the constant data table. Its integer value is the single field number
        /// on which the prompt may appear.
        /// </summary>
        private const string SHOW_REVIEW_FIELD_NO = "ShowReviewFieldNoForiOS";

        /// <summary>
        /// レビュー表示判定
        /// </summary>
        public static IEnumerator CanShowReviewPage(System.Action<bool> result, int fieldNo)
        {
            // 特典をすでに受け取っている
            if (isReceivedReward)
            {
                // Each guard calls result exactly once before leaving, so the callback always
                // receives one answer, and the first failing condition decides it.
                result(false);
                yield break;
            }

            // アプリレビューを表示しない
            if (GameSystemBase.isUnderReview)
            {
                result(false);
                yield break;
            }

            // アベールの審査中 or 審査期間外
            if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreStoreReview)
            {
                result(false);
                yield break;
            }

            // const_dataに指定されたフィールド番号 = 出現条件
            var showReviewFieldNo = GlobalResources.instance.constData.GetIntValueTry(SHOW_REVIEW_FIELD_NO);
            // A missing entry disables the prompt on all fields.
            if (!showReviewFieldNo.HasValue)
            {
                result(false);
                yield break;
            }
            else if (showReviewFieldNo.Value != fieldNo)
            {
                // Example: with the constant set to 12, a call with fieldNo 12 reaches true below,
                // and any other field number gets false.
                result(false);
                yield break;
            }

            // Reached only when no reward has been recorded, no review-suppressing flag is set and
            // the field matches.
            result(true);
        }

        /// <summary>
        /// iOS用のレビューの表示
        /// </summary>
        public static IEnumerator ShowReviewPageIOS()
        {
            // Captured by the dialog callback, and stays false unless the dialog reports yes.
            var isShow = false;
            yield return CommonUtilBase.StartCoroutine(CommonApiBase.YesNoDialogTask(res =>
            {
                isShow = res;
            }, StringTable.GetStringTable(StringTable.TableData.REVIEW_TITLE)
            , StringTable.GetStringTable(StringTable.TableData.REVIEW_MESSAGE)
            , StringTable.GetStringTable(StringTable.TableData.REVIEW_YES)
            , StringTable.GetStringTable(StringTable.TableData.REVIEW_NO)));

            // Declining ends the routine before any network or store action.
            if (!isShow)
            {
                yield break;
            }

            // The connecting dialog covers the optional login, the reward request and the logout.
            // It is removed before the store page opens.
            CommonUtilBase.CreateConnectDialog();

            // ・ログインしていなかったらログインする
            // ・特典取得後にアプリレビューを行った場合、SC側で報酬が受け取れないようにフラグを立てるためにログインが必要
            var logined = NetManager.inst.isLogin;
            // Remembered so that the routine logs out afterwards only when it did the login
            // itself, leaving an existing session untouched.
            if (logined == false)
            {
                yield return NetManager.inst.StartAuth();
            }

            // 特典の取得
            yield return NetManager.inst.ExchangePacket<IosReviewGainResponse>(obj =>
            {
                // An already-gained response counts as received too, so a player who claimed
                // before stops seeing the prompt. Any other result leaves the flag unchanged, so
                // the prompt may show again.
                if (obj.result == ServerApiResult.GAMEAPIRESULT_OK || obj.result == ServerApiResult.ALREADY_GAIN_REVIEW_REWARD)
                {
                    isReceivedReward = true;
                }
            }, new IosReviewGainRequest(), 3);

            // ログインしていなかったら最初にログインをしたのでログアウトする
            if (logined == false)
            {
                NetManager.inst.EndAuth();
            }

            CommonUtilBase.DeleteConnectDialog();

            string review_url = string.Empty;
            // The store address format depends on the OS version the plugin reports: 7.0 or higher
            // takes the first form, and anything lower takes the second.
            if (PluginUtil.GetIOSSystemVersion() >= 7.0f)
            {
                // ios7以降
                review_url = string.Format("itms-apps://itunes.apple.com/app/id{0}", GameConstants.iPhoneAppID);
            }
            else
            {
                // ios6以前
                review_url = string.Format(@"itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id={0}&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software", GameConstants.iPhoneAppID);
            }

            // The store opens whatever the reward request returned; only the flag depends on the
            // response.
            Application.OpenURL(review_url);
        }

        /// <summary>
        /// Android用のレビューの表示
        /// </summary>
        public static IEnumerator ShowReviewPageAndroid()
        {
            // Same flow as the iPhone routine. It differs only in the request and response types
            // and in where the store address comes from.
            var isShow = false;
            yield return CommonUtilBase.StartCoroutine(CommonApiBase.YesNoDialogTask(res =>
            {
                isShow = res;
            }, StringTable.GetStringTable(StringTable.TableData.REVIEW_TITLE)
            , StringTable.GetStringTable(StringTable.TableData.REVIEW_MESSAGE)
            , StringTable.GetStringTable(StringTable.TableData.REVIEW_YES)
            , StringTable.GetStringTable(StringTable.TableData.REVIEW_NO)));

            if (!isShow)
            {
                yield break;
            }

            CommonUtilBase.CreateConnectDialog();

            // ・ログインしていなかったらログインする
            // ・特典取得後に特定行動を行った場合、SC側で報酬が受け取れないようにフラグを立てるためにログインが必要
            var logined = NetManager.inst.isLogin;
            if (logined == false)
            {
                yield return NetManager.inst.StartAuth();
            }

            // 特典の取得
            yield return NetManager.inst.ExchangePacket<GoogleReviewGainResponse>(obj =>
            {
                // Same acceptance rule as on iPhone: success or already gained both mark the
                // reward as received.
                if (obj.result == ServerApiResult.GAMEAPIRESULT_OK || obj.result == ServerApiResult.ALREADY_GAIN_REVIEW_REWARD)
                {
                    isReceivedReward = true;
                }
            }, new GoogleReviewGainRequest(), 3);

            // ログインしていなかったら最初にログインをしたのでログアウトする
            if (logined == false)
            {
                // Logs out only if this routine logged in.
                NetManager.inst.EndAuth();
            }

            CommonUtilBase.DeleteConnectDialog();

            string review_url = string.Empty;
            // The address comes from the platform setting's update URL rather than a fixed format,
            // so the empty initial value is overwritten at once.
            review_url = AvabelSetting.Instance.GetDataOnPlatform().VersionupUrl;
            Application.OpenURL(review_url);
        }
    }
}
