/*
 * Shows a modal yes/no dialog about moving to PvP and waits until it is closed. On yes, it asks
 * for a map change to the PvP reception field's entrance; in every case it then destroys itself.
 */
using System.Collections;
using UGUI;
using UnityEngine;

public class PvTransferManager : MonoBehaviour
{
    IEnumerator Start()
    {
        GameObject YNWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
        YesNoWindow ynw = YNWindow.AddComponent<YesNoWindow>();
        // The not-international message is used only when world selection is active on a
        // non-international server; every other case uses the standard message.
        if (ChannelSelectWindow.isWorldSelect)
        {
            if (!ChannelSelectWindow.IsInternationalServer())
            {
                ynw.SetText(StringTable.GetStringTable(StringTable.TableData.PVP_TRANSFER_TITLE), StringTable.GetStringTable(StringTable.TableData.PVP_TRANSFER_MSG_NOT_INTERNATIONAL));
            }
            else
            {
                ynw.SetText(StringTable.GetStringTable(StringTable.TableData.PVP_TRANSFER_TITLE), StringTable.GetStringTable(StringTable.TableData.PVP_TRANSFER_MSG));
            }
        }
        else
        {
            ynw.SetText(StringTable.GetStringTable(StringTable.TableData.PVP_TRANSFER_TITLE), StringTable.GetStringTable(StringTable.TableData.PVP_TRANSFER_MSG));
        }
        ynw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.PVP_TRANSFER_DIALOG_YES), StringTable.GetStringTable(StringTable.TableData.PVP_TRANSFER_DIALOG_NO));
        ynw.SetModal();
        ynw.SetHelpBookElement(UiWindowNameEnum.PvTransferManager);

        // Checks once per frame; m_result is read only after the dialog has deactivated itself.
        while(YNWindow.activeSelf)
        {
            yield return null;
        }

        bool isYesNo = ynw.m_result;

        DestroyImmediate(YNWindow);

        if(isYesNo)
        {
            var info = GlobalResources.instance.fieldEntranceData.find(FieldSpecialInfo.SystemFieldPvpReception.fieldId, 0);
            GameCommandApi.RequestCommand("mapchange", info.field_no, info.position_x, info.position_y, info.position_z, info.angle);
        }

        Destroy(this.gameObject);

        yield break;
    }
}
