/*
 * Shows whether party recruiting is on by drawing the button image at full opacity while
 * PartyManager.inst.recruitFlag is true, and at half opacity otherwise. Update polls the flag
 * every frame once the manager exists, and redraws only when the flag differs from the cached
 * acceptFlg.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartyEasyAcceptButton : MonoBehaviour
{
    [SerializeField]
    private Button button;

    [SerializeField]
	private Image buttonImage;

	private bool acceptFlg;
	private bool isInit;

	// Use this for initialization
	private void Awake ()
	{
		this.acceptFlg = false;
		this.isInit = false;

		// Half opacity is shown until the manager's flag can be read.
		this.buttonImage.color = new Color (
			this.buttonImage.color.r, 
			this.buttonImage.color.g, 
			this.buttonImage.color.b, 
			0.5f
		);
	}
	
	// Update is called once per frame
	private void Update ()
	{
	    if (PartyManager.inst==null)
	    {
            return;
	    }
        // The first frame with a manager present forces a sync, because OnEnable may have run
        // before the manager existed.
        if (isInit==false)
        {
            ChangeState();
            isInit = true;
        }
        if (this.acceptFlg != PartyManager.inst.recruitFlag)    
        {
            ChangeState();
        }

	}
    private void OnEnable()
    {
        ChangeState();
    }
    void ChangeState()
	{
        // Without a manager, the cached flag is kept and its current state is redrawn.
        if (PartyManager.inst!=null)
        {
		    this.acceptFlg = PartyManager.inst.recruitFlag;
        }

		if(this.acceptFlg) {
			this.buttonImage.color = new Color (
				this.buttonImage.color.r, 
				this.buttonImage.color.g, 
				this.buttonImage.color.b, 
				1f
			);
		} else {
			this.buttonImage.color = new Color (
				this.buttonImage.color.r, 
				this.buttonImage.color.g, 
				this.buttonImage.color.b, 
				0.5f
			);
		}
	}

}
