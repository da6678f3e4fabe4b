/*
 * Shows a connecting message through a label and can make itself modal by stretching its collider
 * over the UI root and moving itself in z; Destroy clears the shared base instance before removing
 * the object.
 */
using System;
using UnityEngine;

/// <summary>
/// 接続中ダイアログ
/// </summary>
public class ConnectingDialog : ConnectingDialogBase
{
	private const int DOT_MAX = 4;
	private const float DOT_INTERVAL = 0.7f;
	private const string DOT_CHAR = "・";

	/// <summary> メッセージ表示ラベル </summary>
	[SerializeField]
	private UILabel m_MsgLabel = null;
	
	/// <summary> 当たり判定コライダー </summary>
	[SerializeField]
	private BoxCollider m_Collider = null;
	
	/// <summary> 背景スプライト </summary>
	[SerializeField]
	private UISlicedSprite m_Bg = null;

	private float m_Timer;
	private int m_DotCnt;
	private string m_BaseText;
	
	protected override String labelText{
		set{
			this.m_MsgLabel.text = value;
		}
		get{
			return this.m_MsgLabel.text;
		}
	}
	
	/// <summary>
	/// モーダルを設定にする
	/// </summary>
	public override void SetModal()
	{
		// Root size divided by the background's local scale gives the size in its scaled units,
		// and the 1.5 factor makes the collider larger than the whole UI root.
		m_Collider.size = new Vector3( GameSystemBase.UIRootWidth / m_Bg.transform.localScale.x *1.5f, GameSystemBase.UIRootHeight / m_Bg.transform.localScale.y *1.5f, 1.0f );
		Vector3 pos = this.gameObject.transform.position;
	    // Multiplying by lossyScale.z keeps this depth consistent with the object's world scale.
	    pos.z = -595.0f * this.gameObject.transform.lossyScale.z;
		this.gameObject.transform.position = pos;
	}
	
	/// <summary>インスタンスと自分の存在を削除</summary>
	public override void Destroy()
	{
		// Clearing the shared instance first leaves no reference to a destroyed object.
		ConnectingDialogBase.Inst = null;
		GameObject.DestroyImmediate (this.gameObject);
	}
}
