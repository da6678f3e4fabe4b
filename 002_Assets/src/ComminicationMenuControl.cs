/*
 * Panel for talking to another player. It shows the target's name in its Title and reacts to child
 * button clicks by object name: close, reject a party request, or party.
 */
using UnityEngine;

public class ComminicationMenuControl : UiPanelControl
{
	
	public string targetPcName;		//話しかける相手の名前
	public SeatNo targetPcSeatId;	//話しかける相手の席番号
	public int targetPcPlayerNo;	//手話しかける相手のプレイヤー番号

	// Use this for initialization
	void Start()
	{
		// Start reads targetPcName, so it must be assigned before the first frame.
		transform.Find("Title").gameObject.GetComponentInChildren<UILabel>().text = targetPcName;
	}
	
	public override void OnChildClick(GameObject component)
	{	
		switch (component.name)
		{
			case "Close":
				GameObject.DestroyImmediate(this.gameObject,true);
				break;
			case "Reject":
				CommonUtilBase.StartCoroutine(CommonApi.PartyRejectTask(targetPcPlayerNo, targetPcName));
				break;
			case "Party":
				// The party menu opens only when the target is the local main player. For anyone
				// else, the panel destroys itself instead.
				if (targetPcPlayerNo == CommonUtilBase.FindUnityComponent<NetManager>().mainPlayer.playerNo)
					CommonApiBase.CreateUi("ui/Party/PartyMenu");
				else
					GameObject.DestroyImmediate(this.gameObject, true);
				break;
		}
	}
}
