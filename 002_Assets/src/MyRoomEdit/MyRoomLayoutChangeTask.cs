/*
 * Announces a layout change with a fixed string table message in yellow. After three seconds it
 * moves to the room of the owner recorded in MyRoomEditManager.
 */
using System.Collections;
using UnityEngine;

namespace MyRoomEdit
{
    public class MyRoomLayoutChangeTask
    {
        public MyRoomLayoutChangeTask()
        {

        }

        public Coroutine Execute()
        {
            return CommonUtilBase.StartCoroutine(ExecuteTask());
        }
        public IEnumerator ExecuteTask()
        {
			UGUI.InformTextWindow.ShowText(StringTable.GetStringTable((StringTable.TableData)5251), true, Color.yellow);

			yield return new WaitForSeconds(kWaitTime);
            // The owner is read after the wait, so a Clear during those three seconds yields 0
            // here.
            int character_no = MyRoomEditManager.GetInstance().owner;
            CommonApi.MapChangeCharactorRoom(character_no);
        }

        const float kWaitTime = 3.0f;
    }
}
