/*
 * Party-invite version of the prompt that also lists the inviting party's members and shows their
 * count against the party maximum. Create runs the inherited Setup, then starts a coroutine that
 * loads the members by party number, fills the bar list, writes the count, and rebuilds focus so
 * the member bars can be reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PartyPromptWithMemberWindow : FriendPromptExec
{
    [SerializeField]
    private UILabel m_right_title_label;
    [SerializeField]
    private BarListManager m_member_list;

    /// <summary>
    /// Fallback maximum. Awake replaces it with the first value of the PartyMaxMember constant when
    /// that exists; a value that fails to parse leaves 0, because int.TryParse writes 0 on failure.
    /// </summary>
    private int m_max_member_count = 6;

    public static PartyPromptWithMemberWindow Create(System.Action<GameConstants.WindowResult> res, int in_plNo, string in_name, string in_message, ApplyCheckExec.BarKind in_kind, long party_no)
    {
        PartyPromptWithMemberWindow result = CommonApiBase.CreateUi("UI Root (2D)", "ui/FriendWindow/PartyPromptWithMemberWindow").GetComponent<PartyPromptWithMemberWindow>();
        result.Setup(res, in_plNo, in_name, in_message, in_kind);
        result.SetMemberStart(party_no);
        
        return result;
    }

    protected override void Awake()
    {
        base.Awake();

        // Routes clicks on the three answer buttons to this panel.
        yes_button.AddComponent<UiComponentControl>().panelControll = this;
        no_button.AddComponent<UiComponentControl>().panelControll = this;
        reserve_button.AddComponent<UiComponentControl>().panelControll = this;

        this.m_member_list.bar_command = new PartyJoinCheckMemberBar.FriendProfileDisplayCommand(this);

        this.m_right_title_label.text = string.Empty;

        var max_mem = GlobalResources.instance.constData.Find("PartyMaxMember");
        if(max_mem != null)
        {
            int.TryParse(max_mem.value[0], out m_max_member_count);
        }
    }

    public void SetMemberStart(long party_no)
    {
        StartCoroutine(SetMemberTask(party_no));
    }

    /// <summary>
    /// If the member callback never runs, member_count stays 0 and the list is empty. The title
    /// shows member count and maximum; for example, 4 members with the default maximum give 4 and
    /// 6.
    /// </summary>
    public IEnumerator SetMemberTask(long party_no)
    {
        PartyInfoFromPartyNoResponse.MemberInfo[] member_infos = null;
        int member_count = 0;

        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.GetPartyMemberInfoFromPartyNo
            (   (result, member_list) =>
                {
                    member_infos    = member_list.ToArray();
                    member_count    = member_list.Count;
                },
                party_no
            );
        CommonUtilBase.DeleteConnectDialog();

        PartyJoinCheckMemberBar.BarMetaData[] meta_datas = new PartyJoinCheckMemberBar.BarMetaData[member_count];
        for(int idx = 0; idx < member_count; ++idx)
        {
            meta_datas[idx] = new PartyJoinCheckMemberBar.BarMetaData(member_infos[idx].GetPartyMemberInfo());
        }

        m_member_list.meta_datas = meta_datas;
        m_right_title_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.F_PARTY_MEMBER_RIGHT_TITLE_NAIOYOU), meta_datas.Length, m_max_member_count);

        SetFocus();
    }

    /// <summary>
    /// Member bars come after Yes, No and Reserve, and the profile button is left out.
    /// </summary>
    public override List<GameObject> GetFocusObjList()
    {
        var objs = new List<GameObject>(new GameObject[] { yes_button, no_button, reserve_button });
        objs.AddRange(this.m_member_list.GetFocusObjects());
        return objs;
    }

}
