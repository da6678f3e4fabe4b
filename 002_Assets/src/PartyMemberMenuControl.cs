/*
 * Fills up to four fixed member slots from the party manager's member list and handles clicks on
 * them. Start hides unused slots, labels the rest with member names and records each shown slot
 * with its member in memberInfoMap. OnChildClick then uses that map to find the clicked member.
 * Clicking your own entry opens a self menu with a reject option, while clicking another member
 * opens the communication UI.
 */
using UnityEngine;

public class PartyMemberMenuControl : UiPanelControl
{
    public GameObject targetPc;
    /// <summary>
    /// Keyed by slot GameObject, and only slots shown in Start get an entry, so OnChildClick's
    /// lookup depends on Start having run first.
    /// </summary>
    CompactDictionary<GameObject, PartyMemberInfo> memberInfoMap = new CompactDictionary<GameObject, PartyMemberInfo>();

    void Start()
    {
        this.memberInfoMap.Clear();

        PartyManager manage = CommonUtilBase.FindUnityComponent<PartyManager>();
        for (int i = 0; i < 4; ++i)
        {
            GameObject member = this.gameObject.transform.Find("Member" + i).gameObject;
            // Slots past the member count are hidden. For example, with two members Member0 and
            // Member1 show, while Member2 and Member3 stay inactive.
            bool exists = i < manage.memberInfoS.Length;
            CommonUtilBase.SetActiveRecursively(member, exists);
            if (exists)
            {
                PartyMemberInfo info = manage.memberInfoS[i];
                member.GetComponentInChildren<UILabel>().text = info.name;
                memberInfoMap.Add(member, info);
            }
        }
    }

    public override void OnChildClick(GameObject component)
    {
        string name = component.name;
        switch (name)
        {
            case "Close":
                GameObject.DestroyImmediate(this.gameObject, true);
                break;
            default:
                var info = memberInfoMap[component];

                // Compares against the local main player to tell your own entry from other
                // members.
                if (info.playerNo == CommonUtilBase.FindUnityComponent<NetManager>().mainPlayer.playerNo)
                {
                    CommonApiBase.CreateGeneralUi(
                        (o1, o2) =>
                        {
                            if (o2.name == "Close")
                            {
                                GameObject.DestroyImmediate(o1, true);
                            }
                            else if (o2.name == "Reject")
                            {
                                CommonUtilBase.StartCoroutine(CommonApi.PartyRejectTask(info.playerNo, info.name));
                                GameObject.DestroyImmediate(o1, true);
                            }
                        }
                        , "ui/Party/PartySelfMenu"
                    );
                }
                else
                {
                    CommonApi.PartyComminicationUiStart(info.playerNo, info.name, SeatNo.None);
                }
                break;
        }
    }
}
