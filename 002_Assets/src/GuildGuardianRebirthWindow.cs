/*
 * Yes/no confirmation panel whose texts are all given by the caller and whose answer goes back
 * through an Action<bool>. Create sets up the instance, and yesDisable greys out the Yes button
 * and turns off its collider. Awake stretches a collider to twice the UI root size and pulls the
 * panel forward in Z. The callback gets true for YesButton and false for NoButton or the back key,
 * and the panel then destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//ギルドガーディアン再生成ウィンドウ

public class GuildGuardianRebirthWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel = null;		//LabelタイトルUIT
	[SerializeField]
	private UILabel m_Msg1Label = null;         //Label文言
	[SerializeField]
	private UILabel m_Msg2Label = null;			//Label文言
    [SerializeField]
    private UILabel m_FrameLabel = null;        //Label囲障課文言
	[SerializeField]
	private UILabel m_YesButtonLabel = null;        //LabelOKボタン
	[SerializeField]
	private UILabel m_NoButtonLabel = null;         //Labelキャンセルボタン
    [SerializeField]
    private BoxCollider m_Col = null;           //当たり判定

	[SerializeField]
	private UISprite m_YesButtonSprite = null;			//OKボタンスプライト
	[SerializeField]
	private BoxCollider m_YesButtonCol = null;			//OKボタンコライダー

    private bool m_IsClickDisable = false;              //クリック許可
	/// <summary>
	/// Create and Awake both apply the grey look when this is true, so the look holds whichever of
	/// them runs after it is set.
	/// </summary>
	private bool m_YesDisable = false;					//OKボタン非許可

    /// <summary>
    /// Called once per answer, from OnBackKey or from a Yes/No click; the click path sets
    /// m_IsClickDisable first, so a later back key cannot call it again.
    /// </summary>
    private Action<bool> m_Result; 

    public static GuildGuardianRebirthWindow Create(Action<bool> result, string title, string msg1, string msg2, string frameMsg, string yes, string no, bool yesDisable = false)
	{
		GuildGuardianRebirthWindow inst = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianRebirthWindow" ).GetComponent<GuildGuardianRebirthWindow>();
        inst.m_Result = result;
		inst.m_YesDisable = yesDisable;
		if( yesDisable ){
			inst.m_YesButtonCol.enabled = false;
			inst.m_YesButtonSprite.color = new Color32(121, 121, 121, 255 );
			inst.m_YesButtonLabel.color = new Color32(121, 121, 121, 255 );
		}
		inst.m_TitleLabel.text = title;
        inst.m_Msg1Label.text = msg1;
        inst.m_Msg2Label.text = msg2;
        inst.m_FrameLabel.text = frameMsg;
        inst.m_YesButtonLabel.text = yes;
        inst.m_NoButtonLabel.text = no;
        return inst;
    }

    protected override void Awake()
	{
		base.Awake();

		if( m_YesDisable ){
			m_YesButtonCol.enabled = false;
			m_YesButtonSprite.color = new Color32(121, 121, 121, 255 );
			m_YesButtonLabel.color = new Color32(121, 121, 121, 255 );
		}

        // Twice the UI root width and height, with depth 1.
        m_Col.size = new Vector3(GameSystem.UIRootWidth * 2, GameSystem.UIRootHeight * 2, 1);
        //表示領域を十分に覆えるように、Zをずらす
        Vector3 pos = base.gameObject.transform.position;
        // Scaled by lossyScale.z so the offset is -600 in the panel's own units. Example: with
        // lossyScale.z 0.0025 the world z becomes -1.5.
        pos.z = -600.0f * (base.gameObject.transform.lossyScale.z);
        base.gameObject.transform.position = pos;
    }

    private void Delete()
	{
		GameObject.Destroy( gameObject );
    }

	private IEnumerator Start()
	{
		var list = new List<GameObject>();
		list.Add(m_YesButtonLabel.transform.parent.gameObject);
		list.Add(m_NoButtonLabel.transform.parent.gameObject);
		// Both buttons go into the cursor list, Yes first, even when Yes is disabled.
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		yield break;
	}

	//戻るキーが押された時
	public override void OnBackKey()
	{
		if(m_IsClickDisable){
			return;
		}

        m_Result.Invoke(false);
        Delete();            
	}

	//ボタンクリック通知
	public override void OnChildClick( GameObject component )
	{
		if( m_IsClickDisable ){
			return;
		}

		StartCoroutine( OnClickTask( component ) );
	}

	//ボタンクリック
	private IEnumerator OnClickTask( GameObject component )
	{
		// Locked before the callback runs, so a second click or back key cannot report another
		// answer.
		m_IsClickDisable = true;
		//クリックした子のボタンごとに挙動を分ける
		switch( component.name ){
		case "NoButton":
			{
                m_Result.Invoke(false);
				Delete();
				break;
			}
		case "YesButton":
			{
                m_Result.Invoke(true);
				Delete();
				break;
			}
		// Any other child name releases the lock again, leaving the dialog usable.
		default:
			m_IsClickDisable = false;
			break;
		}
		yield break;
	}

}
