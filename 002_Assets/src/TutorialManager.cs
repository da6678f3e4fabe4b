/*
 * Singleton that tracks per-player tutorial progress in PlayerPrefs. Awake publishes the instance,
 * and Start loads the player number and the stored progress, so CreateWindow depends on Start
 * having run. CreateWindow shows the window or runs the inline flow for the current step, waits
 * until any instantiated window is gone, then shows the main UI again. Changes to m_Progress stay
 * in memory until SaveProgress writes them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour
{

    public enum TutorialProgress : int
    {
        FIELD_IN = 0,
        CONTROL_TUTORIAL_MOVE = 1,
        CONTROL_TUTORIAL_ATTACK = 2,
        CONTROL_TUTORIAL_SHORTCUT = 3,
        CONTROL_RE_TUTORIAL = 4,
        BATTLE_TUTORIAL = 5,
        BATTLE = 6,
        BATTLE_RETRY = 7,
        TUTORIAL_END  = 8
    }

    /// <summary>
    /// Assigned in Awake. The last instance to wake up replaces any earlier one.
    /// </summary>
    public static TutorialManager inst;
    GameObject m_NowWindow;
    int m_PlayerNo;
    public TutorialProgress m_Progress;
    
    /// <summary>
    /// These values are passed to the server spawn call. The distance becomes the z offset of the
    /// spawn position.
    /// </summary>
    public readonly int TUTORIAL_NORMAL_MONSTER = 1001;
    public readonly int TUTORIAL_EASY_MONSTER = 1002;
    public readonly int TUTORIAL_MONSTER_LEVEL = 1;
    public readonly int TUTORIAL_MONSTER_DISTANCE = -35;


    void Awake()
    {
        inst = this;
        m_NowWindow = null;
    }

    // Use this for initialization
    void Start()
    {
        m_PlayerNo = PlayerController.inst.fieldPlayer.playerNo;
        GetProgress();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void GetProgress()
    {
        // The key is the player number followed by "TutorialProgress", for example
        // "3TutorialProgress" for player 3. A missing key reads as 0, which is FIELD_IN.
        m_Progress = (TutorialProgress)PlayerPrefs.GetInt(m_PlayerNo + "TutorialProgress");
    }

    /// <summary>
    /// For BATTLE_TUTORIAL and TUTORIAL_END the flow runs inline, and BATTLE matches no case. In
    /// those cases m_NowWindow stays null and the wait below ends at once.
    /// </summary>
    public IEnumerator CreateWindow()
    {
        switch (m_Progress)
        {
            case TutorialProgress.FIELD_IN:
                m_NowWindow = (GameObject)Instantiate(Resources.Load("ui/Tutorial/TutorialFirstInMessage"));
                break;
            case TutorialProgress.CONTROL_TUTORIAL_MOVE:
            case TutorialProgress.CONTROL_TUTORIAL_ATTACK:
            case TutorialProgress.CONTROL_TUTORIAL_SHORTCUT:
                m_NowWindow = (GameObject)Instantiate(Resources.Load("ui/Tutorial/TutorialControlManager"));
                break; 
            case TutorialProgress.CONTROL_RE_TUTORIAL:
                m_NowWindow = (GameObject)Instantiate(Resources.Load("ui/Tutorial/TutorialReControlManager"));
                break;
            case TutorialProgress.BATTLE_TUTORIAL:
                yield return BattleTutorial();
                break;
            case TutorialProgress.BATTLE_RETRY:
                m_NowWindow = (GameObject)Instantiate(Resources.Load("ui/Tutorial/TutorialBattleRetryManager"));
                break;
            case TutorialProgress.TUTORIAL_END:
                yield return TutorialEnd();
                break;
        }

        // A destroyed Unity object converts to false, so this waits until the instantiated window
        // destroys itself.
        while(m_NowWindow) { yield return null; }
        m_NowWindow = null;
        UIManager.MainUIVisible = true;
        yield break;        
    }

    public void SaveProgress()
    {
        PlayerPrefs.SetInt(m_PlayerNo + "TutorialProgress",(int)m_Progress);
    }

    /// <summary>
    /// The dialog hides itself when answered. Its result is read before DestroyImmediate removes
    /// it.
    /// </summary>
    IEnumerator BattleTutorial()
    {
        GameObject YNWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/YesNoWindow");
        YesNoWindow ynw = YNWindow.AddComponent<YesNoWindow>();
        ynw.SetText("戦闘チュートリアル", "準備はよろしいですか？");
        while (YNWindow.activeSelf) { yield return null; }
        bool isResult = ynw.m_result;
        DestroyImmediate(YNWindow);

        TutorialPagedMessageWindow msg = null;
        msg = TutorialPagedMessageWindow.Create();

        if (isResult)
        {
            msg.SetMessage(GlobalResources.instance.tutorialTextData.find("戦闘はい").text);
            ServerApiResult api_result = ServerApiResult.NONE;
            // The spawn request is repeated while the callback leaves the result at NONE. Any
            // other result ends the loop.
            while(api_result == ServerApiResult.NONE)
            {
                yield return CommonApi.CallTutorialSpecialPopMobStart((obj) => { api_result = obj; }, TUTORIAL_NORMAL_MONSTER, TUTORIAL_MONSTER_LEVEL, new Vector3(0, 0, TUTORIAL_MONSTER_DISTANCE));
            }
            // This only changes the value in memory. It is persisted only if SaveProgress is
            // called later.
            m_Progress = TutorialProgress.BATTLE;
        }
        else
        {
            msg.SetMessage(GlobalResources.instance.tutorialTextData.find("戦闘いいえ").text);
        }

        while(msg) { yield return null; }
    }

    public IEnumerator StopMonsterPop()
    {
        ServerApiResult api_result = ServerApiResult.NONE;
        // Same retry pattern as the spawn request: it repeats until the removal callback reports
        // something other than NONE.
        while(api_result == ServerApiResult.NONE)
        {
            yield return CommonApi.CallTutorialSpecialRemMobAllStart((obj) => { api_result = obj; });
        }
    }

    IEnumerator TutorialEnd()
    {
        TutorialPagedMessageWindow msg = null;
        msg = TutorialPagedMessageWindow.Create();
        msg.SetMessage(GlobalResources.instance.tutorialTextData.find("チュートリアル終了").text);

        while(msg) { yield return null; }

        // Sends a system chat command that moves the player to the lobby field, using that field's
        // id.
        CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/map {0} -4 4 40 0", FieldSpecialInfo.SystemFieldLoby.fieldId));
    }
}
