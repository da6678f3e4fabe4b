/*
 * Asks the player to confirm a character reset as soon as the panel starts, then runs the whole
 * flow through nested callbacks. On confirmation it shows a connecting dialog and sends the reset
 * request. On success it restores the default shortcuts and refreshes the player avatar in a
 * coroutine before reporting the result; on failure it reports the error code. Every path ends
 * with a button that closes the UI through the same window manager.
 */
using UnityEngine;

public class CharacterResetWindow : UiPanelControl
{
    [SerializeField] private WindowManager m_window_manager;

    private void Start()
    {
        // The question appears once, from Start. The lambda receives true for the OK button and
        // false for cancel, whose labels are the last two arguments.
        m_window_manager.ShowYesNoWindow(gameObject, 
                                         StringTable.GetStringTable(StringTable.TableData.CHR_CRE_QUESTION_RESET_TITLE), 
                                         StringTable.GetStringTable(StringTable.TableData.CHR_CRE_QUESTION_RESET), 
                                         -9f, 
                                         (bool res) =>
        {
            if (res)
            {
                // The connecting dialog stays up through both the request and the avatar update.
                // Each branch below removes it before showing its result window.
                CommonUtilBase.CreateConnectDialog();

                CommonApi.EventCharacterReset((ServerApiResult server_api_result) =>
                { 
                    if(server_api_result == ServerApiResult.ERR_NONE)
                    {
                        //サーバー側でショートカットリセットに失敗する可能性は今のところ無い。
                        if (ShortCutManager.m_inst != null)
                        {
                            // This is skipped when no ShortCutManager instance exists. The button
                            // refresh runs after the defaults are set so the buttons show them.
                            ShortCutManager.m_inst.SetDefaultShortcutData(null);
                            ShortCutManager.m_inst.ShortCutButtonUpdate();
                        }

                        // The coroutine runs on this component, so the success message waits until
                        // the avatar update calls back.
                        StartCoroutine(CommonApi.UpdatePlayerAvater(()=>
                        { 
                            CommonUtilBase.DeleteConnectDialog();
                            m_window_manager.ShowOKWindow( gameObject
                                                         , StringTable.GetStringTable(StringTable.TableData.CHR_CRE_RESET_RESULT_TITLE)
                                                         , StringTable.GetStringTable(StringTable.TableData.CHR_CRE_RESET_RESULT_SUCCESS)
                                                         , -9f
                                                         , ()=> {
                                                             m_window_manager.CloseUI();
                                                         });
                        }));
                    }
                    else
                    { 
                        CommonUtilBase.DeleteConnectDialog();
                        // The error window's body text is the name of the result code.
                        m_window_manager.ShowOKWindow( gameObject
                                                     , StringTable.GetStringTable(StringTable.TableData.CHR_CRE_RESET_RESULT_ERROR)
                                                     , server_api_result.ToString()
                                                     , -9f
                                                     , ()=> {
                                                         m_window_manager.CloseUI();
                                                     });
                    }    
                });
            }
            else
            { 
                m_window_manager.CloseUI();
            } 
            
        }, 
        StringTable.GetStringTable(StringTable.TableData.CHR_CRE_RESET_BUTTON_OK), 
        StringTable.GetStringTable(StringTable.TableData.CHR_CRE_RESET_BUTTON_CANCEL)
        );
    }
}
