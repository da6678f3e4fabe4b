/*
 * Shows a confirmation window for boosting one selected skill by spending job experience through a
 * server request. Create instantiates the window prefab under the 2D UI root, and Init fills its
 * labels, including an effect duration derived from the skill's boost buff. Pressing Boost checks
 * the cost against the locally known job experience and sends the request only when the player can
 * afford it. When the request succeeds and the client buff data is found, the local job experience
 * is updated. The window then hides and opens an OK window, whose closing reports OK to the caller
 * and destroys this one. Cancel and the back key report CANCEL and destroy it at once.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class SkillBoostWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_BoostButtonLabel;
    [SerializeField]
    private UILabel m_CancelButtonLabel;
    [SerializeField]
    private UILabel m_DescLabel;
    [SerializeField]
    private UILabel m_MessageLabel;

    private SkillItemElement m_SelectSkill;

    private Action<GameConstants.WindowResult> m_Result;

    //スキルブースト窓を生成し、初期化を行う
    public static SkillBoostWindow Create(Action<GameConstants.WindowResult> result, SkillItemElement selectEle)
    {
        SkillBoostWindow obj = CommonApi.CreateUi("UI Root (2D)", "ui/SkillWindow/SkillBoostWindow").GetComponent<SkillBoostWindow>();
        obj.Init(result, selectEle);
        return obj;
    }

    protected override void Awake()
    {
        base.Awake();
        // The focus targets are the parents of the two button labels, so they do not depend on
        // Init.
        SetFocus();
    }

    //初期化処理
    void Init(Action<GameConstants.WindowResult> result, SkillItemElement selectEle)
    {
        m_Result = result;
        m_SelectSkill = selectEle;

        //ブーストの継続時間
        BuffExElementList buffList = GlobalResources.instance.buffExData.find(selectEle.skillboost_buff_id);
        // Defaults to 5 when the buff list is missing or empty. Otherwise the first buff's
        // effect_time is divided by 60 in integer arithmetic, so 300 gives 5 and any value below
        // 60 gives 0.
        int effectTime = 5;
        if (buffList != null
            && buffList.list.Count > 0)
        {
            effectTime = buffList.list[0].effect_time / 60;
        }

        //言語設定
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_WND_TITLE);
        m_BoostButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_WND_BOOST_BTN);
        m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_COMMON_CANCEL_NO);
        m_DescLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_WND_DESC), effectTime);
        m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_WND_MSG);
    }

    //スキルブーストの処理
    IEnumerator BoostTask()
    {
        // Affordability is judged from the client's jobExperience, so a short balance shows the
        // not-enough message without any request being sent.
        string msg = string.Empty;

        //感応で足りるか
        bool isJexpOK = m_SelectSkill.skillboost_cost_jexp <= PlayerController.inst.playerStatus.jobExperience;

        //足りていた場合
        if (isJexpOK)
        {
            SkillBoostUseResponsePacket res_packet = null;
            yield return NetManager.inst.ExchangePacket<SkillBoostUseResponsePacket>((obj) => { res_packet = obj; }, new SkillBoostUseRequestPacket(m_SelectSkill.skill_item_no));

            // A name that already contains "Lv" is quoted as is; otherwise the level is appended,
            // so a name X at level 3 becomes 「X Lv3」.
            if (m_SelectSkill.japanese_name.Contains("Lv"))
            {
                msg = "「" + m_SelectSkill.japanese_name + "」";
            }
            else
            {
                msg = "「" + m_SelectSkill.japanese_name + " Lv" + m_SelectSkill.skill_level + "」";
            }

            if (res_packet.Result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                // クライアント側でブーストをかける
                if (ClientBoostTask())
                {
                    // クライアントでブーストが可能なら、威力的な消費処理をしてしまう。通信はするがエラーになることはないため、参照を確保しておく
                    PlayerController.inst.playerStatus.jobExperience = res_packet.JobExp;
                }

                // The quoted name is inserted into either the success or the failure format
                // string.
                msg = string.Format(StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_WND_BOOST_SUK_MSG), msg);
            }
            else
            {
                msg = string.Format(StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_WND_BOOST_FAL_MSG), msg);
            }
        }
        //足りてなかった場合
        else
        {
            msg = StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_BURST_NOT_ENOUGH_JOBEXP);
        }

        // The window is hidden rather than destroyed so that the OK window's callback can still
        // report and destroy it. The caller receives OK whether the boost succeeded, failed or was
        // unaffordable.
        gameObject.SetActive(false);

        OkWindowExec.Create((obj) =>
        {
            m_Result(GameConstants.WindowResult.OK);
            Destroy(gameObject);
        }, StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_WND_TITLE), msg);
    }

    //クライアント側でスキルブースト情報を作る処理
    bool ClientBoostTask()
    {
        //バフのデータファイルが取ってこれなかった場合処理を中止する
        BuffExElementList buffDatas = GlobalResources.instance.buffExData.find(m_SelectSkill.skillboost_buff_id);
        // Returning false here also skips the jobExperience update in BoostTask.
        if (buffDatas == null)
        {
            return false;
        }

        //time用のキャッシュ
        int nTime = 0;
        //バフを一つずつ回し、最も長い効果時間を取ってくる
        foreach (BuffExElement data in buffDatas.list)
        {
            // Takes the longest effect_time among the boost's buffs, while Init displays only the
            // first buff's duration.
            nTime = Math.Max(data.effect_time, nTime);
        }

        SkillBoostInfo boost = new SkillBoostInfo();
        boost.skill_item_no = m_SelectSkill.skill_item_no;
        boost.is_cooldown = false;
        boost.time = nTime;

        return true;
    }

    public override void OnChildClick(GameObject component)
    {
        // Clicks run as a coroutine so that the boost flow can wait on its network exchange.
        StartCoroutine(OnClickTask(component));
    }

    //クリック時処理
    public IEnumerator OnClickTask(GameObject component)
    {
        // Children are matched by GameObject name, and any other name does nothing.
        switch (component.name)
        {
            case "CancelButton":
                {
                    m_Result(GameConstants.WindowResult.CANCEL);
                    Destroy(gameObject);
                    yield break;
                }
            case "BoostButton":
                {
                    yield return BoostTask();
                    yield break;
                }
        }
        yield break;
    }

    public override void OnBackKey()
    {
        // The back key is ignored while an overlay panel exists.
        if (OverlayUiPanelControl.isExist == true)
        {
            return;
        }

        m_Result(GameConstants.WindowResult.CANCEL);
        Destroy(gameObject);
    }

    //フォーカスを当てる処理
    void SetFocus()
    {
        GameObject[] focusObjects = new GameObject[]
        {
            m_BoostButtonLabel.transform.parent.gameObject,
               m_CancelButtonLabel.transform.parent.gameObject,
        };

        UIFocusableComponent.CreateAndSetFocus(focusObjects, UIFocusableComponent.OperationMode.Cursor, gameObject);
    }
}
