/*
 * Drives entry into the pet screens from a coroutine Start on a freshly created GameObject. It
 * checks the server's cleared-achievement list for the first-pet achievement. If that achievement
 * is missing, it shows an intro dialog and then the gift window, waiting for each to be destroyed.
 * It then opens the pet management window, and closing that window destroys this manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PetWindowManager : MonoBehaviour
{
    public static PetWindowManager Create()
    {
        return new GameObject("PetWindowManager").AddComponent<PetWindowManager>();
    }

    IEnumerator Start()
    {
        // Fallback achievement number, used when the constant table has no entry for it.
        int achieve_no = 1012;
        bool isGained = false;

        ConstElement ele = GlobalResources.instance.constData.Find(GameConstants.PET_FIRST_GAIN_ACHIEVE_NO);
        if (ele != null)
        {
            achieve_no = int.Parse(ele.value[0]);
        }

        CommonUtilBase.CreateConnectDialog();
        // The connect dialog stays up during the fetch. isGained flips on the first matching
        // number.
        yield return CommonApi.AchieveGetClearListStart((arg1) =>
        {
            foreach(var i in arg1)
            {
                if(i == achieve_no)
                {
                    isGained = true;
                    break;
                }
            }
        });
        CommonUtilBase.DeleteConnectDialog();

        if(!isGained)
        {
            //最初にペットを手に入れる時に出るダイアログを表示する
            OkWindowExec okw = OkWindowExec.Create((res) => { }, StringTable.GetStringTable((StringTable.TableData)3982), StringTable.GetStringTable((StringTable.TableData)3983));
            // A destroyed Unity object compares as false, so this loop waits until the dialog
            // closes.
            while(okw)
            {
                yield return null;
            }

            //最初のペットを貰いに行くウインドウを表示する
            PetGiftWindow giftWindow = PetGiftWindow.Create((res) =>
            {
                if(res == GameConstants.WindowResult.YES)
                {
                    // Destroying the manager also stops this coroutine, so after YES the
                    // management window below never opens.
                    Destroy(gameObject);
                }
            }, this);
            while(giftWindow)
            {
                yield return null;
            }
        }

        //最初にペットを手に入れて次回起動の場合or残りのウインドウ表示処理
        PetManageWindow.Create((res) =>
        {
            Destroy(gameObject);
        });
    }
}
