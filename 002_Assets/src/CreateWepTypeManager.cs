/*
 * Runs a weapon-creation flow of three windows (weapon select, type select, confirm), showing one
 * at a time while the caller's window is hidden. Init hides that window and builds all three; the
 * Change methods swap the active one and reinitialize it; the Close coroutine ends the flow,
 * restores the caller, reports to the callback and destroys everything.
 */
using System.Collections;
using UnityEngine;

public class CreateWepTypeManager : MonoBehaviour {
	CreateWepConfirmWindow		m_WepConfirm;
	CreateWepSelectWindow 		m_WepSelect;
	CreateWepTypeSelectWindow	m_WepTypeSelect;
	GameObject					m_PreWindow;
	GameObject					m_NowWindow;
	System.Action<GameConstants.WindowResult> m_Func;

	/// <summary>
	/// Set in Awake and cleared in Close, so it is null once the flow has ended.
	/// </summary>
	public static CreateWepTypeManager	inst;

	void Awake()
	{
		inst			= this;
	}

//--- public function ------------------------------------------------------
	public void Init( GameObject preWindow, System.Action<GameConstants.WindowResult> dst )
	{
		m_Func			= dst;
		m_PreWindow		= preWindow;
		m_PreWindow.SetActive( false );
		CreateWindow();
	}

//--- private function ------------------------------------------------------
	void CreateWindow()
	{
		m_WepSelect			= CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/CreateWindow/CreateWepSelectWindow" ).GetComponent<CreateWepSelectWindow>();
		m_WepSelect.Init();
		m_WepTypeSelect		= CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/CreateWindow/CreateWepTypeSelectWindow" ).GetComponent<CreateWepTypeSelectWindow>();
		m_WepTypeSelect.gameObject.SetActive( false );
		m_WepConfirm		= CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/CreateWindow/CreateWepConfirmWindow" ).GetComponent<CreateWepConfirmWindow>();
		m_WepConfirm.gameObject.SetActive( false );
		// m_NowWindow tracks the shown window so each Change call can hide it first; it starts at
		// the select window, the only one left active.
		m_NowWindow			= m_WepSelect.gameObject;
	}

//--- public function ------------------------------------------------------
	public void ChangeWepSelect()
	{
		m_NowWindow.SetActive( false );
		m_WepSelect.gameObject.SetActive( true );
		// Init runs again on every return to this window, not only when it is created.
		m_WepSelect.Init();
		m_NowWindow			= m_WepSelect.gameObject;
	}

	public void ChangeTypeSelect( InventoryListResponsePacket.Bag item, bool isUpdate )
	{
		m_NowWindow.SetActive( false );
		m_WepTypeSelect.gameObject.SetActive( true );
		m_WepTypeSelect.Init( item, isUpdate );
		m_NowWindow			= m_WepTypeSelect.gameObject;
	}

	public void ChangeConfirm( InventoryListResponsePacket.Bag orgItem, InventoryListResponsePacket.Bag item )
	{
		m_NowWindow.SetActive( false );
		m_WepConfirm.gameObject.SetActive( true );
		m_WepConfirm.Init( orgItem, item );
		m_NowWindow			= m_WepConfirm.gameObject;
	}

	public IEnumerator Close()
	{
		CommonUtilBase.CreateConnectDialog();  //通信中ダイアログ開始

		yield return CreateWindowManager.m_inst.InitExec();

		CommonUtilBase.DeleteConnectDialog();	//通信中ダイアログ終了

		m_PreWindow.SetActive( true );
		// The callback only ever receives YES from this path.
		m_Func( GameConstants.WindowResult.YES );

		// Clearing inst before destroying leaves no static reference to the destroyed manager.
		inst				= null;
		Destroy( m_WepConfirm.gameObject );
		Destroy( m_WepSelect.gameObject );
		Destroy( m_WepTypeSelect.gameObject );
		Destroy( gameObject );
	}
}
