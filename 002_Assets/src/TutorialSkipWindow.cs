/*
 * Two-button panel that records whether the player chose to skip or to listen and then hides
 * itself. MsgDisp shows a farewell message, waits for it to close, sends the lobby move command
 * and destroys this window.
 */
using UnityEngine;
using System.Collections;
using UGUI;

public class TutorialSkipWindow : UiPanelControl 
{
    public bool m_isListen;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Clicks on other children are ignored and leave the panel open.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "SkipButton":
                m_isListen = false;
                CommonUtilBase.SetActiveRecursively(this.gameObject, false);
                break;
            case "ListenButton":
                m_isListen = true;
                CommonUtilBase.SetActiveRecursively(this.gameObject, false);
                break;
            default:
                break;
        }
    }

    IEnumerator MsgDisp()
    {
        PagedMessageWindow msg = PagedMessageWindow.Create();
        msg.SetMessageInfo("承知いたしました。\n数々の困難が待ち受けているかも知れません\n貴方様のご無事をお祈り致します。");
        // Places the message 10 units lower in z than this window.
        msg.transform.localPosition = new Vector3(msg.transform.localPosition.x, msg.transform.localPosition.y, gameObject.transform.localPosition.z - 10);

        while (msg) { yield return null; }
        // Runs only after the message window has been destroyed.
        CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/map {0} -4 4 40 0", FieldSpecialInfo.SystemFieldLoby.fieldId));
        Destroy(this.gameObject);
    }
}
