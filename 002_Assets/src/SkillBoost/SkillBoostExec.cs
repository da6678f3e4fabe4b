/*
 * Runs the client side of turning a skill boost on and off as Unity coroutines that alternate
 * server packet exchanges with modal windows. The use flow reads the player's current job
 * experience, resolves the boost table entry, shows a confirmation menu, sends the boost request
 * and, on success, shows a result window and then refreshes the player's boost info from the
 * server. The cancel flow asks a yes/no question, sends the cancel request and then does the same
 * refresh. Each flow reports true to its callback only after the whole sequence succeeds. It
 * reports false on decline, a missing table entry or a non-OK result, and an error dialog is shown
 * first for the last two.
 */
using System;
using System.Collections;

namespace SkillBoost
{
    /// <summary>
    /// A stateless holder of static coroutines; the IEnumerator methods must be run as coroutines,
    /// since every step waits on a network exchange or a window.
    /// </summary>
    public class SkillBoostExec
    {
        //スキルブーストを使用する
        public static IEnumerator UseSkillBoostExec(Action<bool> dst,int? skillBoostTableIdx,bool isShortCut = false)
        {
            // A null callback is replaced by a no-op so that the dst calls on every exit path
            // below need no null check.
            if (dst == null)
            {
                dst = (res) => { };
            }
            //ショートカットの場合
            if (isShortCut)
            {
                // For a shortcut call, stickActive is raised before the confirmation menu opens
                // and is set back to false further down once the player confirms.
                UIManager.stickActive = true;
            }
            //威光を先にとっておく（このタイミングで所持威光を持ってくればスキルブーストのタイミングで取りなおさなくてすむ）
            int possessionJexp = 0;
            CommonUtilBase.CreateConnectDialog();
            // Yielding the returned coroutine suspends this flow until the response has arrived
            // and the callback has stored inJobNowExp.
            yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((res) =>
            {
                possessionJexp = res.inJobNowExp;
            }, new ChrStatRequestPacket());
            CommonUtilBase.DeleteConnectDialog();

            //スキルブーストの番号を取ってくる
            if (skillBoostTableIdx == null)
            {
                //スキルブースト設定ファイルから読み込み
                skillBoostTableIdx = CommonApi.LoadSkillBoostSetting();
            }
            // Without an explicit index the saved setting is used; if FindIdx returns null,
            // UseErrorDialogExec shows its generic message, because the table-id code has no case
            // of its own there.
            var skillBoostElement = GlobalResources.instance.skillBoostTableData.FindIdx(skillBoostTableIdx.Value);
            if (skillBoostElement == null)
            {
                //スキルブーストテーブルが存在しなかった場合エラー
                yield return CommonUtilBase.StartCoroutine(UseErrorDialogExec(ServerApiResult.SKILLBOOST_TABLEID_MISTAKE));
                dst(false);
                yield break;
            }

            // The menu compares needJobExp with the possession read above (for example 500 needed
            // against 320 held) and shows the entry's effect and cool times.
            SkillBoostConfirmUseMenu menu = SkillBoostConfirmUseMenu.Create();
            menu.SetJexp(skillBoostElement.needJobExp, possessionJexp);
            menu.SetSkillBoostEffectTime(skillBoostElement.effectTime, skillBoostElement.coolTime);
            bool isUse = false;
            // isUse starts false, so a menu that closes without calling dstResult counts as
            // declined.
            menu.dstResult = (res) => { isUse = res; };
            // Suspends until the menu object is gone; the player's choice must already be in isUse
            // by then.
            yield return CommonUtilBase.StartCoroutine(new UnityEngine.WaitWhile(() => { return menu != null; }));
            //スキルブーストを行わなかった場合
            if (!isUse)
            {
                dst(false);
                yield break;
            }
            //ショートカットの場合
            if (isShortCut)
            {
                UIManager.stickActive = false;
            }
            //スキルブーストを有効化する
            CommonUtilBase.CreateConnectDialog();
            BoostAllSkillResponsePacket response = null;
            // The table index is cast to byte for the request, and C#'s default unchecked cast
            // keeps only the low byte, so an index of 256 would be sent as 0.
            yield return CommonUtilBase.StartCoroutine(TransferUseSkillBoost((res) =>
            {
                response = res;
            }, (byte)skillBoostTableIdx.Value));
            CommonUtilBase.DeleteConnectDialog();
            // Any result other than GAMEAPIRESULT_OK is shown by UseErrorDialogExec and ends the
            // flow with false, without refreshing boost info.
            if (response.Result != ServerApiResult.GAMEAPIRESULT_OK)
            {
                //エラーダイアログ表示
                yield return CommonUtilBase.StartCoroutine(UseErrorDialogExec(response.Result));
                dst(false);
                yield break;
            }
            //成功ダイアログ表示
            var okWnd = OkWindowExec.Create((res) => { },
                StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_WND_TITLE),
                StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_USE_SUC_MSG));
            // The info refresh waits until the success window has been dismissed.
            yield return CommonUtilBase.StartCoroutine(new UnityEngine.WaitWhile(() => { return okWnd != null; }));
            //スキルブースト情報を更新させる
            yield return TransfergetSkillBoostInfoList((res) =>
              {
                  PlayerController.inst.SetSkillBoostInfo(res);
                  if(PlayerController.inst.isSkillBoost)
                  {
                      ShortCutManager.m_inst.InformSkillBoost(true);
                  }
              });
            // Reached only after the success window and the refresh exchange have finished, so the
            // caller sees true after the player state has been updated.
            dst(true);
        }

        //スキルブーストを有効化する処理を行わせる
        static IEnumerator TransferUseSkillBoost(Action<BoostAllSkillResponsePacket> dst,byte skillBoostID)
        {
            // Wraps the boost request so it can run through CommonUtilBase.StartCoroutine; the
            // response is forwarded to dst unchanged.
            yield return NetManager.inst.ExchangePacket<BoostAllSkillResponsePacket>((res) => { dst(res); }, new BoostAllSkillRequestPacket(skillBoostID));
        }

        //スキルブースト使用後のエラーダイアログ表示
        static IEnumerator UseErrorDialogExec(ServerApiResult result)
        {
            string title = string.Empty;
            string msg = string.Empty;
            title = StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_ERR_TITLE);
            // Two results get specific texts: not enough job experience, and the boost still
            // cooling down. Every other code falls to the generic ERR_006 text.
            switch (result)
            {
                case ServerApiResult.NOT_ENOUGH_JOBEXP:
                {
                    msg = StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_USE_ERR_004);
                    break;               
                }
                case ServerApiResult.SKILLBOOST_IS_COOLTIME_NOW:
                {
                    msg = StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_USE_ERR_005);
                    break;
                }
                default:
                {
                    msg = StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_USE_ERR_006);
                    break;
                }
            }
            // The window's result callback is empty; completion is detected by waiting for the
            // window object to go away.
            var okWnd = OkWindowExec.Create((res) => { }, title, msg);
            yield return CommonUtilBase.StartCoroutine(new UnityEngine.WaitWhile(()=> { return okWnd != null; }));
        }

        //スキルブースト情報を取得させる
        public static UnityEngine.Coroutine TransfergetSkillBoostInfoList(Action<SkillBoostInfoResponsePacket> dst)
        {
            // Returns the started Coroutine so callers can yield it directly; both flows use it to
            // resync client boost state after success.
            return NetManager.inst.ExchangePacket<SkillBoostInfoResponsePacket>((res) => { dst(res); }, new SkillBoostInfoRequestPacket());
        }

        //スキルブースト停止
        public static IEnumerator CancelSkillBoostExec(Action<bool> dst)
        {
            //停止ダイアログ
            bool isYes = false;
            // isYes is set only by the window callback, so closing without an answer counts as No.
            var wnd = YesNoExec.Create((isOK) => { isYes = isOK; },
                StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_CANCEL_TITLE),
                StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_CANCEL_MSG));
            // The default captions are replaced with the common cancel yes/no texts.
            wnd.SetButtonText(StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_COMMON_CANCEL_YES),
                StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_COMMON_CANCEL_NO));
            yield return CommonUtilBase.StartCoroutine(new UnityEngine.WaitWhile(() => { return wnd != null; }));
            if (!isYes)
            {
                dst(false);
                yield break;
            }

            //スキルブースト解除を行わせる
            CommonUtilBase.CreateConnectDialog();
            CancelSkillBoostResponsePacket response = null;
            // The callback stores the response, and the result check below reads it once this
            // yield resumes.
            yield return TransferCancelSkillBoost((res) => { response = res; });
            CommonUtilBase.DeleteConnectDialog();

            // Non-OK results go to CancelErrorDialogExec and end with false; boost info is not
            // refreshed on that path.
            if (response.Result != ServerApiResult.GAMEAPIRESULT_OK)
            {
                //エラーダイアログ表示
                yield return CommonUtilBase.StartCoroutine(CancelErrorDialogExec(response.Result));
                dst(false);
                yield break;
            }
            //停止ダイアログ終了
            //成功ダイアログ表示
            var okWnd = OkWindowExec.Create((res) => { },
                StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_CANCEL_TITLE),
                StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_CANCEL_SUC_MSG));
            yield return CommonUtilBase.StartCoroutine(new UnityEngine.WaitWhile(() => { return okWnd != null; }));

            //スキルブースト情報を取得させる
            CommonUtilBase.CreateConnectDialog();
            yield return TransfergetSkillBoostInfoList((res) =>
            {
                PlayerController.inst.SetSkillBoostInfo(res);
                if (PlayerController.inst.isSkillBoost)
                {
                    ShortCutManager.m_inst.InformSkillBoost(true);
                }
            });
            CommonUtilBase.DeleteConnectDialog();
            dst(true);
        }

        //スキルブースト解除を行わせる
        static UnityEngine.Coroutine TransferCancelSkillBoost(Action<CancelSkillBoostResponsePacket> dst)
        {
            // Passes dst straight to ExchangePacket, so the caller's callback receives the
            // response directly.
            return NetManager.inst.ExchangePacket<CancelSkillBoostResponsePacket>(dst, new CancelSkillBoostRequestPacket());
        }

        //スキルブーストキャンセル後のエラーダイアログ表示
        static IEnumerator CancelErrorDialogExec(ServerApiResult result)
        {
            string msg = string.Empty;
            // Only SKILLBOOST_IS_NOT_CHANGE_NOW has its own text; every other code reuses the
            // generic use-error message ERR_006.
            switch (result)
            {
                case ServerApiResult.SKILLBOOST_IS_NOT_CHANGE_NOW:
                {
                    msg = StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_CNACEL_ERR_001);
                    break;
                }
                default:
                {
                    msg = StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_USE_ERR_006);
                    break;
                }
            }
            // The title is the cancel window title, not the generic error title that
            // UseErrorDialogExec uses.
            var okWnd = OkWindowExec.Create((res) => { }, StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_CANCEL_TITLE), msg);
            yield return CommonUtilBase.StartCoroutine(new UnityEngine.WaitWhile(() => { return okWnd != null; }));
        }
    }
}
