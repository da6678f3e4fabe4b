/*
 * Replays the control tutorial. TutorialManager instantiates it for CONTROL_RE_TUTORIAL. The
 * player picks topics in a selection window until choosing NEXT. The flow then grants potions
 * through the server and registers them as shortcuts. Next it asks whether to start the battle
 * tutorial and, on yes, asks the server to spawn the tutorial monster. Finally the object destroys
 * itself, which ends TutorialManager's wait on it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialReControlManager : MonoBehaviour
{
    /// <summary>
    /// StartTask relies on this fixed index order: 0 to 2 are the control topics, 3 is the
    /// pre-battle text, 4 is the yes reply and 5 is the no reply.
    /// </summary>
    List<string> m_TextList;
    readonly int POTION_NO = 1010001;
    readonly int POTION_NUM = 5;

    void Awake()
    {
        m_TextList = new List<string>();
    }

    // Use this for initialization
    void Start()
    {
        // Awake has already created the list, so filling it here is safe to order.
        GetTextList();
        StartCoroutine(StartTask());
    }

    // Update is called once per frame
    void Update()
    {

    }

    void GetTextList()
    {
        m_TextList.Add(GlobalResources.instance.tutorialTextData.find("移動方法").text);
        m_TextList.Add(GlobalResources.instance.tutorialTextData.find("攻撃、回避").text);
        m_TextList.Add(GlobalResources.instance.tutorialTextData.find("ショートカット").text);

        m_TextList.Add(GlobalResources.instance.tutorialTextData.find("戦闘前").text);
        m_TextList.Add(GlobalResources.instance.tutorialTextData.find("戦闘はい").text);
        m_TextList.Add(GlobalResources.instance.tutorialTextData.find("戦闘いいえ").text);
    }

    IEnumerator StartTask()
    {
        bool isLoop = true;

        while (isLoop)
        {
            TutorialSelectWindow.ButtonKind kind;

            GameObject selWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/Tutorial/TutorialSelectWindow");

            // The selection window deactivates itself in OnChildClick, so this waits for a button
            // press.
            while (selWindow.activeSelf) { yield return null; }
            kind = selWindow.GetComponent<TutorialSelectWindow>().m_ButtoKind;
            Destroy(selWindow);

            TutorialPagedMessageWindow page = null;
            // Any unmatched kind leaves page null. The wait below is then skipped and the
            // selection window reopens.
            switch (kind)
            {
                case TutorialSelectWindow.ButtonKind.MOVE:
                    page = TutorialPagedMessageWindow.Create();
                    page.SetMessage(m_TextList[0]);
                    break;
                case TutorialSelectWindow.ButtonKind.ATTACK:
                    page = TutorialPagedMessageWindow.Create();
                    page.SetMessage(m_TextList[1]);
                    break;
                case TutorialSelectWindow.ButtonKind.SHORTCUT:
                    page = TutorialPagedMessageWindow.Create();
                    page.SetMessage(m_TextList[2]);
                    break;
                case TutorialSelectWindow.ButtonKind.NEXT:
                    isLoop = false;
                    page = TutorialPagedMessageWindow.Create();
                    page.SetMessage(m_TextList[3]);
                    // Progress is saved as BATTLE_TUTORIAL before the potions and the yes/no
                    // question. If the flow is interrupted after this point, the next session goes
                    // straight to the battle tutorial.
                    TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.BATTLE_TUTORIAL;
                    TutorialManager.inst.SaveProgress();
                    break;
                default:
                    break;
            }
            while (page) { yield return null; }
        }

        ServerApiResult api_result = ServerApiResult.NONE;
        while (api_result == ServerApiResult.NONE)
        {
            // The grant request is repeated until the callback reports a result other than NONE.
            yield return CommonApi.CallTutorialSpecialGetItemStart((obj) => { api_result = obj; }, POTION_NO, POTION_NUM);
        }
        // Every bag entry whose item number matches the potion goes through the same three
        // shortcut calls, with 0 as the third argument of ShortcutSave.
        yield return CommonApi.GetInventoryItemListStart((obj) => 
            {
                for (int i = 0; i < obj.inBag.Length; i++)
                {
                    if(obj.inBag[i].itemNo == POTION_NO)
                    {
                        ItemShortcutData shortcut = new ItemShortcutData(obj.inBag[i].itemUniqueNo);
                        ShortCutManager.m_inst.ItemInfoCreate(obj, obj.inBag[i].itemUniqueNo, ref shortcut);
                        ShortCutManager.m_inst.ShortcutSave<ItemShortcutData>(shortcut, ShortcutKind.Item, 0, obj.inBag[i].itemUniqueNo.ToString());
                        ShortCutManager.m_inst.ShortCutButtonUpdate();
                    }
                }
            });        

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
            msg.SetMessage(m_TextList[4]);
            // The reset is required because api_result still holds the grant call's non-NONE
            // result. Without it the spawn loop would never run.
            api_result = ServerApiResult.NONE;
            while(api_result == ServerApiResult.NONE)
            {
                yield return CommonApi.CallTutorialSpecialPopMobStart((obj)=> { api_result = obj; }, TutorialManager.inst.TUTORIAL_NORMAL_MONSTER, TutorialManager.inst.TUTORIAL_MONSTER_LEVEL, new Vector3(0, 0,TutorialManager.inst.TUTORIAL_MONSTER_DISTANCE));
            }
            // Only the in-memory value changes. The saved value stays BATTLE_TUTORIAL.
            TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.BATTLE;
        }
        else
        {
            msg.SetMessage(m_TextList[5]);
        }

        while (msg) { yield return null; }

        // When this object is the window TutorialManager.CreateWindow instantiated, destroying it
        // ends that coroutine's wait.
        Destroy(this.gameObject);
        yield break;
    }
    

}
