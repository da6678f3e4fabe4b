/*
 * Runs a countdown to the start of a PvP room and survives scene loads. Init supplies the seconds
 * left and the room id. Update counts down each frame, shows the first message once 30 seconds or
 * fewer remain, and every ADJUST_TIME seconds replaces the remaining time with the server's value.
 * After the countdown ends, Update starts one check that shows the second message if the room is
 * no longer listed, and then destroys the object. Init must run before the first Update, or the
 * end check starts at once with room id 0.
 */
using System.Collections;
using System.Collections.Generic;
using UGUI;
using UnityEngine;

public class PvStartTimer : MonoBehaviour
{
    private const float ADJUST_TIME = 10;

    private float m_Time;
    public static PvStartTimer inst;
    private bool m_isInit = false;
    private bool m_isMsg = false;

    private long m_RoomID = 0;
    public enum TEXT_KEY
    {
        MSG_1,
        MSG_2
    }

    private float m_GetTimeCnt = 0;

	bool isEndTask;

    private CompactDictionary<int, string> m_TextDict;

    private void LoadText()
    {
        m_TextDict = new CompactDictionary<int, string>();

        // Adds one placeholder entry for each TEXT_KEY value, keyed by its ordinal, before the
        // real strings are assigned below.
        for (int i = 0; i < System.Enum.GetNames(typeof(TEXT_KEY)).Length; ++i)
        {
            string temp_string = "aa";
            m_TextDict.Add(i, temp_string);
        }

        m_TextDict[(int)TEXT_KEY.MSG_1] = StringTable.GetStringTable(StringTable.TableData.PVP_START_TIMER_MSG_1);
        m_TextDict[(int)TEXT_KEY.MSG_2] = StringTable.GetStringTable(StringTable.TableData.PVP_START_TIMER_MSG_2);
    }

    public void Init(int time, long id)
    {
        m_Time = time;
        m_RoomID = id;
        m_isInit = true;
    }

    private void Awake()
    {
        m_isInit = false;
        inst = this;

        m_RoomID = 0;

        DontDestroyOnLoad(this.transform.gameObject);

		isEndTask = false;
    }

    private void Start()
    {
        LoadText();
    }

    void Update()
    {
        // m_Time usually ends slightly below zero: 0.01 minus a 0.02 frame gives -0.01, which
        // reaches the else branch, and isEndTask lets it run only once.
        if (m_isInit && 0 <= m_Time)
        {
            m_Time -= Time.deltaTime;
            m_GetTimeCnt += Time.deltaTime;

            if (!m_isMsg && m_Time <= 30)
            {
                InformTextWindow.ShowText(m_TextDict[(int)TEXT_KEY.MSG_1], true);
                m_isMsg = true;
            }

            // After 10 seconds of frames, GetTime resyncs m_Time and the counter restarts from
            // zero.
            if (ADJUST_TIME <= m_GetTimeCnt)
            {
                StartCoroutine(GetTime());
                m_GetTimeCnt = 0;
            }
        }
		else if(!isEndTask)
		{
            isEndTask = true;
			StartCoroutine(CheckRoomInfo());
		}
    }

    public void Destroy()
    {
        GameObject.Destroy(this.gameObject);
    }

    public bool isStart()
    {
        if (m_Time <= 0)
        {
            return true;
        }
        return false;
    }

    IEnumerator GetTime()
    {
        int time = -1;

        yield return CommonApi.PvpGetRoomDetailStart(
            (obj) =>
            {
                if (obj != null)
                {
                    time = obj.Value.waitTime_sec;
                }
            },
            m_RoomID
            );

        // time stays -1 when the callback receives null, so the timer removes itself.
        if (time == -1)
        {
            GameObject.Destroy(this.gameObject);
        }
        else
        {
            m_Time = time;
        }

        yield break;
    }

    IEnumerator CheckRoomInfo()
    {
        int time = 0;

        yield return CommonApi.PvpGetRoomDetailStart(
            (obj) =>
            {
                if (obj != null)
                {
                    time = obj.Value.waitTime_sec;
                }
            },
            m_RoomID
            );
        // Waits the server's remaining wait plus 5 seconds; time stays 0 if no detail came back.
        yield return new WaitForSeconds(5 + time);//ー状態が更新されるまで余裕を持たせる

        var isExist = false;


        yield return
        CommonApi.PvpListRoomStart(
        res =>
        {
            // The room counts as existing if any listed room_uid matches m_RoomID.
            foreach (var info in res.infoS)
            {
                if (info.room_uid == m_RoomID)
                {
                    isExist = true;
                }
            }
        }
        );

        if (!isExist)
        {
            InformTextWindow.ShowText(m_TextDict[(int)TEXT_KEY.MSG_2], true);
        }

        // Runs whether the room exists or not.
        Destroy();
    }


}
