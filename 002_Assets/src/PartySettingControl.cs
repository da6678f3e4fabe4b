/*
 * Settings window for two party options, shown as button labels plus a description. Start copies
 * the visibility flag from PartyManager and refreshes the labels. Each click toggles one flag and
 * calls updateLabelText again. Only the visibility flag is written back to PartyManager; expShare
 * stays in this component.
 */
using UnityEngine;

public class PartySettingControl : UiPanelControl
{
    public bool expShare = false;
    public bool memberVisible = true;

    void Start()
    {
        memberVisible = CommonUtilBase.FindUnityComponent<PartyManager>().memberInfoUiShowable;
        updateLabelText();
    }

    private void updateLabelText()
    {
        // Both labels and the description are rebuilt from the current flags on every call, so it
        // must follow any flag change.
        this.gameObject.transform.Find("Visible").GetComponentInChildren<UILabel>().text = (memberVisible ? "有" : "無");
        this.gameObject.transform.Find("Share").GetComponentInChildren<UILabel>().text = (expShare ? "公平" : "各自");

        string mes;
        if (expShare == true)
        {
            mes = "各自経験値を取得できる。\nパーティ分配されない";
        }
        else
        {
            mes = "取得経験値をパーティで均等に分配します";
        }
        this.gameObject.transform.Find("Description").GetComponentInChildren<UILabel>().text = mes;
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "Close":
                GameObject.DestroyImmediate(this.gameObject, true);
                break;
            case "Visible":
                {
                    memberVisible = !memberVisible;

                    PartyManager pm = CommonUtilBase.FindUnityComponent<PartyManager>();
                    // Written back at once so the manager holds the new value after this window
                    // closes.
                    pm.memberInfoUiShowable = memberVisible;

                    updateLabelText();
                    break;
                }
            case "Share":
                {
                    expShare = !expShare;

                    updateLabelText();
                    break;
                }
        }
    }
}
