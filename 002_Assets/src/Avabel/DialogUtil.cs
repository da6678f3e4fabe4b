/*
 * Shows a single-button dialog before the app closes. Pressing the button quits the application.
 */
using System.Collections;
using UnityEngine;

namespace Avabel
{
    public static class DialogUtil
    {
        // アプリ終了ダイアログ表示
        public static IEnumerator ApplicationCloseDialog()
        {
            var okw = OkWindowExec.Create(
                (result) =>
                {
                    Application.Quit();
                },
                StringTable.GetStringTable(StringTable.TableData.SYSTEM_TITLE), 
                StringTable.GetStringTable(StringTable.TableData.SYSTEM_APP_CLOSE_TEXT));
            okw.SetButtonLabelText(StringTable.GetStringTable(StringTable.TableData.SYSTEM_APP_CLOSE_BUTTON));

            // A Unity object compares false once it is destroyed, so this coroutine keeps waiting
            // until the dialog window is gone.
            yield return new WaitWhile(() => okw);
        }
    }
}
