/*
 * Starts a user raid: it asks the server for the player's raid id, confirms with a yes/no dialog,
 * creates a room, looks up its room id and enters it. Every step runs in one coroutine launched
 * from Start, with a connection dialog around each server call. Failures and a "no" answer show an
 * error where needed and end in WindowClose. WindowClose clears invalidGamePlay, shows the main UI
 * again and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UserRaidTransfer : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(InitInfo());
    }

    private IEnumerator InitInfo()
    {
        CommonUtilBase.CreateConnectDialog();

        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
        int raid_uid = 0;

        yield return CommonApi.UserRaidGetStartUID(
            (in_result) =>
            {
                result = in_result.result;
                raid_uid = in_result.raid_uid;
            });

        CommonUtilBase.DeleteConnectDialog();

        // RAID_UID_NONE means no raid is available and gets its own message. Other failures use
        // the generic text.
        if (result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            /* 該当なしだったら */
            string caption = StringTable.GetStringTable(StringTable.TableData.Raid_UI_002);
            string message = string.Empty;

            if (result == ServerApiResult.RAID_UID_NONE)
            {
                message = StringTable.GetStringTable(StringTable.TableData.Raid_UI_003);
            }
            else
            {
                message = StringTable.SystemUI1;
            }
            OkWindowExec.Create((bool _ret) =>
            {
                WindowClose();
            },
                caption, message);
            yield break;
        }

        /* 挑戦アイコンがタップされていたら */
        bool yes = false;
        YesNoExec ynw = YesNoExec.Create((bool _res) =>
        {
            yes = _res;
        }, StringTable.GetStringTable(StringTable.TableData.Raid_UI_002),
           StringTable.GetStringTable(StringTable.TableData.Raid_UI_004)
        );
        ynw.SetHelpBookElement(UiWindowNameEnum.UserRaidTransfer);
        // The callback sets yes, and the loop waits until the dialog object is destroyed before
        // reading it.
        while (ynw)
        {
            yield return null;
        }

        if (yes == true)
        {
            /* 新規ルーム作成 */
            CommonUtilBase.CreateConnectDialog();

            MapApiResult result_as_mapapi = MapApiResult.PACKET_RES_NG;
            // Writes the room creation result back into result, reusing the variable from the raid
            // id request.
            yield return CommonApi.UserRaidMakeRoomStart(
                (arg1, res2) =>
                {
                    result = arg1;
                    result_as_mapapi = res2;
                },
            0,
            200, 86400, 30, string.Empty, string.Empty, FieldVsRule.WORLD_BOSS, 1, raid_uid,1, 
            999
            );

            CommonUtilBase.DeleteConnectDialog();

            /* 成功したら同一ロジックを使って突入する */
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                CommonUtilBase.CreateConnectDialog();
                long room_uid = 0;

                // Returns the room id to enter. 0 means none was found and leads to an error
                // dialog.
                yield return CommonApi.UserRaidListRoomStart(
                    (arg1, res2) =>
                    {
                        room_uid = arg1;
                    }, 0);

                CommonUtilBase.DeleteConnectDialog();
                if (room_uid != 0)
                {
                    CommonApi.PvpEnterMap(room_uid);
                }
                else
                {
                    OkWindowExec.Create((bool _ret) =>
                    {
                        WindowClose();
                    },
                        StringTable.GetStringTable(StringTable.TableData.Raid_UI_002),
                        StringTable.SystemUI1);
                }
            }
            else
            {
                /* 失敗したらエラー表示し、閉じる */
                OkWindowExec ok = OkWindowExec.Create(
                (bool res) =>
                {
                },
                    StringTable.GetStringTable(StringTable.TableData.Raid_UI_002),
                    StringTable.SystemUI1
                );
                // Waits for the error dialog to close before closing this object. The other error
                // paths close from inside the dialog callback instead.
                while (ok)
                {
                    yield return null;
                }
                WindowClose();
            }
        }
        else
        {
            /* 「いいえ」が押された */
            WindowClose();
            yield break;
        }
    }
    /// <summary>
    /// Restores normal play and the main UI before destroying the transfer object.
    /// </summary>
    void WindowClose()
    {
        SceneManager.invalidGamePlay = false;
        UIManager.MainUIVisible = true;
        Destroy(this.gameObject);
    }
}
