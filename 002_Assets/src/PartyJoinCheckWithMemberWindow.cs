/*
 * Shows a party-join confirmation window that also lists the party's current members. Create
 * instantiates the prefab and calls SetInfo, which starts a coroutine that fetches the members by
 * party number behind a connect dialog. The coroutine fills the bar list, writes a
 * member-count-over-maximum title, then sets focus. Awake runs first, so the bar command and the
 * maximum are ready by then.
 */
using System;
using System.Collections.Generic;

public class PartyJoinCheckWithMemberWindow : PartyJoinCheckWindow
{
	[UnityEngine.SerializeField] private UILabel m_right_title_label;
    [UnityEngine.SerializeField] private BarListManager m_member_list;

    /// <summary>
    /// Defaults to 6 and is replaced in Awake by the "PartyMaxMember" constant when it exists; a
    /// value that fails to parse leaves 0.
    /// </summary>
    int m_max_member_count = 6;

	public static PartyJoinCheckWithMemberWindow Create(Action<bool> res, PartyAcceptInfo info)
	{
        PartyJoinCheckWithMemberWindow mainInstance = CommonApiBase.CreateUi(
            "UI Root (2D)",
            "ui/PartyWindow/PartyJoinCheckWithMemberWindow")
            .GetComponent<PartyJoinCheckWithMemberWindow>();
        mainInstance.SetInfo(res, info);

        return mainInstance;
    }

	protected override void Awake()
	{
		base.Awake();

        join_button.AddComponent<UiComponentControl>().panelControll = this;
        back_button.AddComponent<UiComponentControl>().panelControll = this;
        password_input_button.AddComponent<UiComponentControl>().panelControll = this;

        m_member_list.bar_command = new PartyJoinCheckMemberBar.FriendProfileDisplayCommand(this);
        // The title stays blank until the member fetch finishes.
        m_right_title_label.text = string.Empty;

        ConstElement data = GlobalResources.instance.constData.Find("PartyMaxMember");
        if (data != null)
        {
            int.TryParse(data.value[0], out m_max_member_count);
        }
	}

    protected override void SetInfo(Action<bool> res, PartyAcceptInfo info)
    {
        base.SetInfo(res, info);

        StartCoroutine(SetPartyMemberInfoTask(info.party_no));
    }

    public System.Collections.IEnumerator SetPartyMemberInfoTask(long party_no)
	{
        PartyInfoFromPartyNoResponse.MemberInfo[] member_infos = null;
        int member_count = 0;
        CommonUtilBase.CreateConnectDialog();
        // If the callback never runs, member_count stays 0 and the list receives an empty array.
        yield return CommonApi.GetPartyMemberInfoFromPartyNo((ServerApiResult result, List<PartyInfoFromPartyNoResponse.MemberInfo> member_list) =>
		{
            member_infos = member_list.ToArray();
            member_count = member_list.Count;
		}, party_no);
		CommonUtilBase.DeleteConnectDialog();

        var meta_datas = new PartyJoinCheckMemberBar.BarMetaData[member_count];
        for (int i = 0; i < member_count; i++)
        {
            meta_datas[i] = new PartyJoinCheckMemberBar.BarMetaData(member_infos[i].GetPartyMemberInfo());
        }
        m_member_list.meta_datas = meta_datas;

        // For example, 4 members with a maximum of 6 fills the table string's placeholders with 4
        // and 6.
        m_right_title_label.text = string.Format(
            StringTable.GetStringTable(StringTable.TableData.PO_PARTY_INFO_MEMBER_INFO),
            meta_datas.Length, m_max_member_count);

        // Focus is set only after the bars exist, so GetFocusObjects can include them.
        SetFocus();
    }

    protected override UnityEngine.GameObject[] GetFocusObjects()
    {
        var list = new List<UnityEngine.GameObject>(new UnityEngine.GameObject[]{
            join_button.gameObject,
            back_button.gameObject,
        });
        // The join and back buttons come first, then the member bars.
        list.AddRange(m_member_list.GetFocusObjects());

        return list.ToArray();
    }
}
