/*
 * Top party panel: Start opens the member menu as a separate UI, Close destroys both, and Config
 * opens the settings window.
 */
using UnityEngine;

public class PartyMenuControl : UiPanelControl
{
    public GameObject targetPc;

    private GameObject memberMenu;

    void Start()
    {
        memberMenu = CommonApiBase.CreateUi("ui/Party/PartyMemberMenu");
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "Close":
                GameObject.DestroyImmediate(this.gameObject, true);
                // Removes the member menu created in Start together with this panel.
                GameObject.DestroyImmediate(memberMenu, true);
                break;
            case "Config":
                CommonApiBase.CreateUi("ui/Party/PartySettingWindow");
                break;
            case "Request":
                break;
        }
    }
}
