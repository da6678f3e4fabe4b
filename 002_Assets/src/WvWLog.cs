/*
 * Keeps a list of log strings in a singleton that is created on first use and survives scene
 * loads. Delete destroys it and OnDestroy clears the static reference, so the next access starts
 * with an empty log.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// WvWログ
/// </summary>
public class WvWLog : MonoBehaviour
{
    // Singleton
    private static WvWLog m_Instance;

    // ログ
    private List<string> m_Log = new List<string>();

    // accessor
    public static WvWLog Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject gameObject = new GameObject("WvWLog");
                m_Instance = gameObject.AddComponent<WvWLog>();
                // Calling DontDestroyOnLoad on the component keeps its GameObject alive across
                // scene loads.
                DontDestroyOnLoad(m_Instance);
            }
            return m_Instance;
        }
    }

    public List<string> Log
    {
        // Returns the live list, so changes made by callers go into the stored log.
        get { return m_Log; }
    }

    // クラス削除
    public static void Delete()
    {
        // Delete and Clear never create the instance; only Instance and AddMessage do.
        if (m_Instance == null)
            return;

        Destroy(m_Instance.gameObject);
    }

    // ログ削除
    public static void Clear()
    {
        if (m_Instance == null)
            return;

        m_Instance.m_Log.Clear();
    }

    // メッセージ追加
    public static void AddMessage(string message)
    {
        Instance.m_Log.Add(message);
    }

    private void OnDestroy()
    {
        m_Instance = null;
    }
}
