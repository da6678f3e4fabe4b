/*
 * Counts open connections on one lazily created shared instance. The first PlusCount creates the
 * connecting dialog, and it is deleted once the count drops back to zero.
 */
using UnityEngine;

/// <summary>
/// 通信中ダイアログの表示管理クラス
/// </summary>
public class ConnectCounter
{
    /// <summary>
    /// インスタンス
    /// </summary>
    private static ConnectCounter instance;

    private int m_count;

    /// <summary>
    /// シングルトンにするためコンストラクタはprivate
    /// </summary>
    private ConnectCounter()
    {

    }

    public static ConnectCounter GetInstance()
    {
        if (instance == null)
        {
            instance = new ConnectCounter();
        }

        return instance;
    }

    public void PlusCount()
    {
        if(++m_count == 1)
        {
            CommonUtilBase.CreateConnectDialog();
        }
    }

    public void MinusCount()
    {
        // Two PlusCount calls and one MinusCount leave 1 with the dialog shown; a second
        // MinusCount reaches 0 and deletes it. A surplus call clamps -1 to 0 and deletes again.
        if(--m_count <= 0)
        {
            m_count = 0;
            CommonUtilBase.DeleteConnectDialog();
        }
    }

    public void ResetCount()
    {
        m_count = 0;
        CommonUtilBase.DeleteConnectDialog();
    }
}
