/*
 * Keeps a party status panel that persists across scene loads, is pinned to the screen's top-left
 * corner, and is redrawn every frame from PartyManager's member list. Up to four child slots show
 * each member's name and HP/MP bars, and unused slots are hidden. Clicking Close destroys the
 * panel; clicking Bg opens the party menu.
 */
using UnityEngine;

public class PartyInfoControl : UiPanelControl
{
    public GameObject targetPc;
    private PartyManager partyMane;

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(this.gameObject);
    }

    // Use this for initialization
    void Start()
    {
        var uiroot = GameObject.Find("GameSystem/UI Root (2D)").GetComponent<UIRoot>();
        Vector3 pos = this.gameObject.transform.position;
        // Converts half the screen size into UI units. For example, a 1280x720 screen with
        // manualHeight 720 gives x = -640/360 ≈ -1.78 and y = 360/360 = 1.
        pos.x = -UnityEngine.Camera.main.pixelWidth/2f/(uiroot.manualHeight/2f);
        pos.y = UnityEngine.Camera.main.pixelHeight/2f/(uiroot.manualHeight/2f);
        this.gameObject.transform.position = pos;

        partyMane = PartyManager.inst;
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "Close":
                GameObject.DestroyImmediate(this.gameObject, true);
                break;
            case "Bg":
                CommonApiBase.CreateUi("ui/Party/PartyMenu");
                break;
        }
    }

    void Update()
    {
        float widht = 160;
        int cnt = 0;
        foreach (PartyMemberInfo info in partyMane.memberInfoS)
        {
            GameObject member = this.gameObject.transform.Find("Member" + cnt).gameObject;
            CommonUtilBase.SetActiveRecursively(member, true);

            // Left-aligns the name and pads it to 14 characters. Longer names are not cut.
            member.GetComponentInChildren<UILabel>().text = string.Format("{0,-14}", info.name);

            GameObject hpRate = member.transform.Find("HpRate").gameObject;
            Vector3 scale = hpRate.transform.localScale;
            // A full bar is 160 wide, so an hpRate of 0.5 gives a scale of 80.
            scale.x = widht * info.hpRate;
            hpRate.transform.localScale = scale;

            GameObject mpRate = member.transform.Find("MpRate").gameObject;
            scale = mpRate.transform.localScale;
            scale.x = widht * info.mpRate;
            mpRate.transform.localScale = scale;

            ++cnt;
        }
        // Slots Member0 to Member3 must exist. The slots after the last member are switched off,
        // so a party of two hides Member2 and Member3.
        for (; cnt < 4; ++cnt)
        {
            GameObject member = this.gameObject.transform.Find("Member" + cnt).gameObject;
            CommonUtilBase.SetActiveRecursively(member, false);
        }
    }
}
