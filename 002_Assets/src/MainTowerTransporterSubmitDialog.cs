/*
 * Yes/No confirmation for one transport destination. Create instantiates the prefab under the UI
 * root; its Awake fills the fixed captions and builds cursor focus over the Yes and No buttons.
 * Init then stores the callback and fills the message with the destination name, its price and the
 * player's money. Yes, No or the back key call the callback, passing true only for Yes, and then
 * destroy the dialog.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MainTowerTransporterSubmitDialog : UiPanelControl {

	[SerializeField]private UILabel	m_TitleLabel;
	[SerializeField]private UILabel	m_YesButtonLabel;
	[SerializeField]private UILabel	m_NoButtonLabel;
	
	[SerializeField]private UILabel m_PriceTextLabel;
	[SerializeField]private UILabel m_haveMoneyTextLabel;
	
	[SerializeField]private UISprite m_PriceBackGround;
	
	/// <summary>
	/// Set by Init, which Create always calls; both the button path and the back key invoke it.
	/// </summary>
	private Action<bool>	action;
	
	[SerializeField]private BoxCollider	bgCollider;
	
	[SerializeField]private UILabel messageLabel;

	[SerializeField]private UILabel priceLabel;
	[SerializeField]private UILabel m_haveMoneyLabel;

	private UIFocusableComponent m_FocusCom;

	public static MainTowerTransporterSubmitDialog Create( Action<bool> action , MainTowerTransportElement selLevelInfo , bool isPriceLabelEnable )
	{
		GameObject obj 	= (GameObject)Resources.Load( "ui/MainTowerTransporter/MainTowerTransporterSubmitDialog" );
		GameObject UIRoot = GameObject.Find(GameConstants.UI_ROOT_PATH );
		GameObject template = NGUITools.AddChild( UIRoot , obj );
		MainTowerTransporterSubmitDialog submitDialog = template.GetComponent<MainTowerTransporterSubmitDialog>();
		submitDialog.Init( action , selLevelInfo , isPriceLabelEnable );
		return submitDialog;
	}

	private void Init( Action<bool> in_action , MainTowerTransportElement selLevelInfo , bool isPriceLabelEnable )
	{
		action = in_action;
		messageLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TOWN_TRANSPORTER_SUBMIT_MESSAGE ) , selLevelInfo.name );
		// Price and balance get a G suffix. The balance is whatever playerStatus holds, and the
		// level window refreshes it before listing destinations.
		priceLabel.text = selLevelInfo.price + "G";
		m_haveMoneyLabel.text = PlayerController.inst.playerStatus.money + "G";
		SetPriceLabelEnable( isPriceLabelEnable );
	}

	protected override void Awake()
	{
		base.Awake();
		
		m_TitleLabel.text	= StringTable.GetStringTable( StringTable.TableData.TOWN_TRANSPORTER_SUBMIT_TITLE );
		m_YesButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.TOWN_TRANSPORTER_YES );
		m_NoButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.TOWN_TRANSPORTER_NO );
		
		m_PriceTextLabel.text = StringTable.GetStringTable( StringTable.TableData.TOWN_TRANSPORTER_PRICE );
		m_haveMoneyTextLabel.text = StringTable.GetStringTable( StringTable.TableData.TOWN_TRANSPORTER_HAVE_MONEY );
		
		// フォーカス初期化
		SetFocus();
	}
	
	void Start()
	{
		// バックキーが有効でいろいろな処理を考えていたが
		// ことを荒立てても仕方がないので適当に切り抜けて逃げることにした
		bgCollider.size = new Vector3(Screen.width , Screen.height , 1.0f );
		
		//反対側に配置されていたら、Zを-50near。
		Vector3 pos = gameObject.transform.position;
		// World z becomes -50 times the lossy z scale, which moves the dialog forward in depth.
		pos.z = -50.0f * gameObject.transform.lossyScale.z;
		gameObject.transform.position = pos;

	}

	public override void OnChildClick(  GameObject go_sensor )
	{
		switch (go_sensor.name) {
			case "Yes":
			case "No":
				// Hiding before the callback keeps this dialog off screen while the callback opens
				// the connect dialog or shows the window again.
				Hide();
				action(go_sensor.name =="Yes");
				Close();
				break;
		}
	}

	public override void OnBackKey()	//バックキー押されたら
	{
		// The back key counts as No.
		action(false);
		Close();
		return;
	}

	public void Hide()
	{
		CommonUtilBase.SetActiveRecursively(gameObject , false );
	}

	public void Close()
	{
		Destroy(gameObject);
	}

	public void SetPriceLabelEnable( bool isEnable )
	{
		// Only the price, its caption and its background are hidden; the balance label stays
		// visible.
		priceLabel.enabled = isEnable;
		m_PriceTextLabel.enabled = isEnable;
		m_PriceBackGround.enabled = isEnable;
	}

	// フォーカスのセット
	private void SetFocus()
	{
		// オブジェクトリストをここで渡して登録してもらう
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray() , UIFocusableComponent.OperationMode.Cursor , gameObject );
	}

	// フォーカスをもつコンポーネントのリストを返す
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		// Focus targets are the buttons, which are the parents of the labels. Awake builds this
		// list before Init runs.
		list.Add( m_YesButtonLabel.transform.parent.gameObject );
		list.Add( m_NoButtonLabel.transform.parent.gameObject );
		return list;
	}
}
