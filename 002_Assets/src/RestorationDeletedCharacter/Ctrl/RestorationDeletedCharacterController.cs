using UnityEngine;
using System.Collections;

namespace RestorationDeletedCharacter.Ctrl
{
    /// <summary>
    /// 削除キャラ復活アイテムの使用
    /// (削除されたキャラを順に確認し、選ばれたキャラを復活させる)
    /// </summary>
    public class RestorationDeletedCharacterController : MonoBehaviour
    {
        System.Action<bool> onClose;

        long selectItemUID;

        public static RestorationDeletedCharacterController Create(System.Action<bool> onClose, long itemUID)
        {
            var go = new GameObject("RestorationDeletedCharacterController");
            RestorationDeletedCharacterController controller = go.AddComponent<RestorationDeletedCharacterController>();
            controller.onClose = onClose;
            controller.selectItemUID = itemUID;

            return controller;
        }

        IEnumerator Start()
        {
            CommonApi.CreateConnectDialog();

            DeleteChrListResponse listPacket = null;
            yield return NetManager.inst.ExchangePacket<DeleteChrListResponse>(
                (dst) =>
                {
                    listPacket = dst;
                }
                , new DeleteChrListRequest());

            CommonApi.DeleteConnectDialog();

            if (listPacket == null || listPacket.characterNum <= 0)
            {
                yield return ShowResult(StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseItem_NG_Message_0));
                Close(false);
                yield break;
            }

            // 削除されたキャラを順に確認する
            for (int i = 0; i < listPacket.characterInfo.Length; i++)
            {
                DeleteChrListResponse.DeleteCharacterInfo info = listPacket.characterInfo[i];

                bool? doRestore = null;
                var yesNo = YesNoWindow.Create(
                    (result) =>
                    {
                        doRestore = result;
                    });
                yesNo.SetText(StringTable.GetStringTable(StringTable.TableData.ST313_ItemMessage_Title), info.name + " Lv" + info.level);
                yesNo.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COMMON_11), StringTable.GetStringTable(StringTable.TableData.COMMON_2));
                yield return new WaitWhile(() =>
                {
                    return doRestore == null && yesNo != null && yesNo.gameObject.activeSelf;
                });
                if (yesNo != null)
                {
                    Destroy(yesNo.gameObject);
                }

                if (doRestore == true)
                {
                    yield return StartRestoration(info);
                    yield break;
                }
            }

            Close(false);
        }

        IEnumerator StartRestoration(DeleteChrListResponse.DeleteCharacterInfo info)
        {
            CommonApi.CreateConnectDialog();

            DeleteChrResurrectionResponse resultPacket = null;
            yield return NetManager.inst.ExchangePacket<DeleteChrResurrectionResponse>(
                (dst) =>
                {
                    resultPacket = dst;
                }
                , new DeleteChrResurrectionRequest(info.number, selectItemUID));

            CommonApi.DeleteConnectDialog();

            bool isSuccess = resultPacket != null && resultPacket.Result == ServerApiResult.GAMEAPIRESULT_OK;
            if (isSuccess)
            {
                yield return ShowResult(string.Format(StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseItem_OK_Message), info.name));
            }
            else
            {
                yield return ShowResult(StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseItem_NG_Message_0));
            }

            Close(isSuccess);
        }

        IEnumerator ShowResult(string message)
        {
            var okw = OkWindowExec.Create(
                (bool result) =>
                {
                }
                , StringTable.GetStringTable(StringTable.TableData.ST313_ItemMessage_Title), message);

            yield return new WaitWhile(() =>
            {
                return okw;
            });
        }

        void Close(bool isUsed)
        {
            onClose(isUsed);
            Destroy(gameObject);
        }
    }
}
