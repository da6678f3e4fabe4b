/*
 * Shows the guild's guardian monsters as a scrollable list of bars, with the selected one shown
 * either as a 3D model or as status text. It also offers raise, appoint and discharge actions,
 * which are enabled only for the guild leader or a sub-leader. Start checks the player's guild
 * role, then ReloadInfo fetches the guardian and facility data from the server, rebuilds the bars
 * and selects the first one. Clicks are routed through OnClickTask, which blocks further input
 * until the action's coroutine finishes. Each action hides the window, waits for a confirmation
 * dialog or sub-window, then reloads the list and resets focus.
 */
using System.Collections.Generic;
using UnityEngine;

// ギルドガーディアン飼育Window
public class GuildGuardianCageWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_LeftTitleLabel;	//! 画面左上のタイトルラベル
	[SerializeField]
	private UILabel m_RightTitleLabel;	//! 画面右上のタイトルラベル
	[SerializeField]
	private UILabel m_CloseButtonLabel;	//! 閉じるボタンのラベル
	[SerializeField]
	private UILabel m_RaiseButtonLabel;	//! 育てるボタンのラベル
	[SerializeField]
	private UILabel m_AppointButtonLabel;	//! 派遣ボタンのラベル
	[SerializeField]
	private UILabel m_DischargeButtonLabel;	//! 解雇ボタンのラベル
	[SerializeField]
	private UILabel m_PreviewButtonLabel;	//! 表示タブのラベル
	[SerializeField]
	private UILabel m_StatusButtonLabel;	//! 状態タブのラベル
	[SerializeField]
	private MonsterViewer m_PetViewer;	//! モデルビューワ
	[SerializeField]
	private ItemDescPanel m_StateDescPanel;	//! 説明文章の表示場所
	[SerializeField]
	private ScrollBarPanel m_BarScrollPanel;	//! リストパネル
	[SerializeField]
	private UISprite m_RaiseButtonSprite;	//! 育てるボタンのスプライト
	[SerializeField]
	private BoxCollider m_RaiseButtonCol;	//! 育てるボタンのBoxCollider
	[SerializeField]
	private UISprite m_AppointButtonSprite;	//! 派遣ボタンのスプライト
	[SerializeField]
	private BoxCollider m_AppointButtonCol;	//! 派遣ボタンのBoxCollider
	[SerializeField]
	private UISprite m_DischargeButtonSprite;	//! 解雇ボタンのスプライト
	[SerializeField]
	private BoxCollider m_DischargeButtonCol;	//! 解雇ボタンのBoxCollider
	[SerializeField]
	private UISprite m_PreviewButtonBack;	//! プレビュータブの背景スプライト
	[SerializeField]
	private UISprite m_StatusButtonBack;	//! ステータスタブの背景スプライト

	//モードに合わせて見た目を変更
	readonly string NON_SELECT_SPRITE = "windowFrameBlack";
	readonly string SELECT_SPRITE = "windowFrameWhite";
	/// <summary>
	/// Tint applied to the selected tab's background, while the other tab is reset to white.
	/// </summary>
	readonly Color32 BUTTONSELECT_COLOR = new Color32(84, 255, 0, 80);

	/// <summary>
	/// Starts as Non, so the first successful selection in SelectBar_Set switches the window into
	/// Preview mode.
	/// </summary>
	private PetManageWindow.WindowMode m_SelectMode = PetManageWindow.WindowMode.Non;			//! 現在のモード

	/// <summary>
	/// Gate checked by OnBackKey and OnChildClick. It stays true from Awake until Start finishes
	/// loading, and again while each OnClickTask runs, so clicks cannot overlap.
	/// </summary>
	private bool m_IsClickDisable;	//! ボタンを押せない状態か
	/// <summary>
	/// Set in Start before ReloadInfo runs, because ReloadInfo reads it to decide whether the three
	/// action buttons are enabled or greyed out.
	/// </summary>
	private bool m_MenuUseFlag = false;	//!メニューが操作できるか（ギルマスOR副リーダー）

	/// <summary>
	/// Replaced by the list that CreateAndSetBar hands back. Bar i shows m_GuardianData[i], and the
	/// bars also head the focus list built by GetFocusObjList.
	/// </summary>
	private List<GuildGuardianMobBar> m_BarList; //! 一覧

	/// <summary>
	/// Server response from GuildGuardianGetInfo; its length sets both the bar count and the count
	/// in the title.
	/// </summary>
	private GuardianData[] m_GuardianData;
	/// <summary>
	/// After ReloadInfo recreates the bars, this can still refer to an old bar, which is why
	/// ReloadInfo passes force=true when it reselects.
	/// </summary>
	private GuildGuardianMobBar m_SelectBar;	//! 現在選択中のバー	
	/// <summary>
	/// Facility list from the last reload, passed to the status-text builder and scanned once for
	/// the cage count.
	/// </summary>
	private FacilityData[] m_FacilityDatas;	//! ギルドの施設情報
	/// <summary>
	/// Monster table entry for the selected guardian. LoadModel skips building a model while it is
	/// null.
	/// </summary>
	private Monster m_mob;	//! 表示しているモブ

	private UIFocusableComponent m_FocusCom;				//! Windowが開いたときに最初にフォーカスされるオブジェクト

	public static GuildGuardianCageWindow Create()
	{
		// Instantiates the window prefab under the UI root and returns its component.
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianCageWindow").GetComponent<GuildGuardianCageWindow>();
	}

	protected override void Awake()
	{
		// Sets every static label text and keeps the action buttons unclickable until Start has
		// checked the player's role and loaded data.
		base.Awake ();

		m_BarList = new List<GuildGuardianMobBar> ();

		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GuardianRaise);
		m_RightTitleLabel.text = string.Empty;
		m_CloseButtonLabel.text =  StringTable.GetStringTable(StringTable.TableData.Close);
		m_RaiseButtonLabel.text =  StringTable.GetStringTable(StringTable.TableData.GuardianMenuRaise);
		m_AppointButtonLabel.text =  StringTable.GetStringTable(StringTable.TableData.GuardianMenuSend);
		m_DischargeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuardianMenuDel);
		m_PreviewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuardianCageGroup);
		m_StatusButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuardianCageStatus);

		m_RaiseButtonCol.enabled = false;
		m_AppointButtonCol.enabled = false;
		m_DischargeButtonCol.enabled = false;

		m_IsClickDisable = true;
	}

	private void Delete()
	{
		// Tears down the model and the bars before destroying the window object itself.
		m_PetViewer.DestroyModel();

		m_BarScrollPanel.AllBarDestroy ();
		m_BarList = null;

		Destroy (gameObject);
	}


	private System.Collections.IEnumerator Start()
	{
		//ギルド情報を取得して右側のメニュー操作が可能かを判定
		CommonUtilBase.CreateConnectDialog ();
		// The role check counts as leader when leader_no equals the player's number; otherwise the
		// player's member entry must have sub_leader_flg == 1.
		m_MenuUseFlag = false;
		yield return CommonApi.GetGuildInfoStart((guildinfo, member) =>
			{
				int player_no = PlayerController.inst.fieldPlayer.playerNo;
				//ギルドマスターで可
				if(guildinfo.leader_no == player_no)
				{
					m_MenuUseFlag = true;
				}
				else
				{
					//自分が副リーダーで有効
					if( System.Array.Find(member, info => player_no == info.charactor_no ).sub_leader_flg == 1 )
					{
						m_MenuUseFlag = true;
					}
				}
			}, 0, true);
		// Guild info has to arrive before ReloadInfo, since ReloadInfo uses m_MenuUseFlag to set
		// the button state.
		CommonUtilBase.DeleteConnectDialog ();
		
			//モンスター情報を取得
		yield return CommonUtilBase.StartCoroutine(ReloadInfo());
		
		//コンポーネント設置
		m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		// Each button gets a UiComponentControl pointing at this panel, so its clicks arrive at
		// OnChildClick with the button's GameObject. This happens only after loading, so no click
		// can come in before the data exists.
		m_RaiseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_AppointButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_DischargeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_PreviewButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_StatusButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		
		// Input is opened only now, after role, data and handlers are all in place.
		m_IsClickDisable = false;
		
		//フォーカスを設定
		SetFocus();
	}
	
	public override void OnBackKey()
	{
		// The back key is ignored while loading or while an action is running.
		if(!m_IsClickDisable)
		{
			Delete();
		}
	}
	
	
	public override void OnChildClick(GameObject component)
	{
		// OnClickTask runs as a coroutine, so actions that wait on dialogs or server calls hold
		// the click gate until they finish.
		if(!m_IsClickDisable)
		{
			CommonUtilBase.StartCoroutine(OnClickTask(component));
		}
	}
	
	private System.Collections.IEnumerator OnClickTask(GameObject component)
	{
		
		// Dispatch goes by GameObject name. Bars match "Bar" because ReloadInfo renames every bar
		// to that name.
		m_IsClickDisable = true;
		
		switch (component.name)
		{
			//閉じるボタン
		case "CloseButton":
			Delete();
			// The window is destroyed here, so the method returns without clearing the click gate.
			yield break;

			//育てるボタン
		case "RaiseButton":
			yield return CommonUtilBase.StartCoroutine(ClickRaiseButton());
			break;
		
			//派遣ボタン
		case "AppointButton":
			yield return CommonUtilBase.StartCoroutine(ClickAppointButton());
			break;
		
			//解雇ボタン
		case "DischargeButton":
			yield return CommonUtilBase.StartCoroutine(ClickDischargeButton());
			break;
		
			//バ―が押された
		case "Bar":
			GuildGuardianMobBar selectBar = component.GetComponent< GuildGuardianMobBar >();
			if( selectBar != null )
			{
				// force=false, so clicking the bar that is already selected does nothing.
				yield return SelectBar_Set( selectBar , false );
			}
			break;
		
			//プレビューボタンが押された
		case "PreviewButton":
			SetWindowMode (PetManageWindow.WindowMode.Preview);
			break;
		
			//ステータスボタンが押された
		case "StatusButton":
			SetWindowMode (PetManageWindow.WindowMode.Status);
			break;
		}
		
		//クリック可を返す
		m_IsClickDisable = false;
	}

	//モブリストの再読込
	private System.Collections.IEnumerator ReloadInfo()
	{
		// The connecting dialog stays up across both server calls and is removed once the title
		// count is built.
		CommonUtilBase.CreateConnectDialog ();
		// モブ情報取得
		yield return CommonApi.GuildGuardianGetInfo( (data) =>
		                                             {
			m_GuardianData = data;
		});
		

		//ケージ数情報取得
		int cageNum = GuildGuardianWindow.GetCageDefaultNum();
		// The cage total starts from the default count and adds the value of the first facility
		// whose table entry has type 6. Facilities missing from the table are skipped. For
		// example, a default of 3 plus a matching facility with value 2 and four guardians gives a
		// title ending in "(4/5)".
		yield return CommonApi.GuildGuardianGetFacilityInfo((datas) =>
		                                                    {
			m_FacilityDatas = datas;
			//設備リストから探す
			foreach( FacilityData d in datas)
			{
				GuildGuardianFacilityElement element = GlobalResources.instance.guildGuardianFacilityData.find( d.facility_no);
				if( element == null )
					continue;

				if ( element.type == 6 )
				{
					cageNum += element.value;
					break;
				}
			}
		});
		// m_GuardianData must already be set by the GuildGuardianGetInfo callback, which was
		// awaited above.
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GuardianRaise)  + "(" + m_GuardianData.Length.ToString() + "/" + cageNum.ToString() + ")";
		CommonUtilBase.DeleteConnectDialog ();

		//必要なデータを渡してバーを作成
		m_BarScrollPanel.AllBarDestroy ();
		if( m_BarList != null )
		{
			m_BarList.Clear ();
		}
		// Old bars are destroyed and the list cleared before new bars are built. Bar idx is filled
		// from m_GuardianData[idx], and m_BarList is swapped to the list passed to the second
		// callback.
		m_BarScrollPanel.CreateAndSetBar< GuildGuardianMobBar >( (bar , idx ) =>
		                                                        {
			bar.gameObject.name = "Bar";
			bar.SetParameter (m_GuardianData [idx]);
		} ,
		                                                        (list) =>
		                                                        {
			m_BarList = list;
		} , m_GuardianData.Length , GuildGuardianMobBar.ResPath , this );

		//最初のデータを選択して詳細を表示する
		if (m_BarList.Count > 0)
		{
			// The action buttons become clickable only when at least one guardian exists and the
			// player is leader or sub-leader. In every other case they are greyed with RGB 121 and
			// their colliders are off.
			if( m_MenuUseFlag )
			{
				m_RaiseButtonCol.enabled = true;
				m_RaiseButtonLabel.color = Color.white;
				m_RaiseButtonSprite.color = Color.white;
				m_AppointButtonCol.enabled = true;
				m_AppointButtonLabel.color = Color.white;
				m_AppointButtonSprite.color = Color.white;
				m_DischargeButtonCol.enabled = true;
				m_DischargeButtonLabel.color = Color.white;
				m_DischargeButtonSprite.color = Color.white;
			}
			else
			{
				m_RaiseButtonCol.enabled = false;
				m_RaiseButtonLabel.color = new Color32( 121 , 121 , 121 , 255 );
				m_RaiseButtonSprite.color = new Color32( 121 , 121 , 121 , 255 );
				m_AppointButtonCol.enabled = false;
				m_AppointButtonLabel.color = new Color32( 121 , 121 , 121 , 255 );
				m_AppointButtonSprite.color = new Color32( 121 , 121 , 121 , 255 );
				m_DischargeButtonCol.enabled = false;
				m_DischargeButtonLabel.color = new Color32( 121 , 121 , 121 , 255 );
				m_DischargeButtonSprite.color = new Color32( 121 , 121 , 121 , 255 );
			}
			// force=true redraws the first bar even if m_SelectBar already refers to the same
			// object, so details always match the freshly loaded data.
			yield return CommonUtilBase.StartCoroutine( SelectBar_Set( m_BarList[0] , true ) );
		}
		else
		{
			m_RaiseButtonCol.enabled = false;
			m_RaiseButtonLabel.color = new Color32( 121 , 121 , 121 , 255 );
			m_RaiseButtonSprite.color = new Color32( 121 , 121 , 121 , 255 );
			m_AppointButtonCol.enabled = false;
			m_AppointButtonLabel.color = new Color32( 121 , 121 , 121 , 255 );
			m_AppointButtonSprite.color = new Color32( 121 , 121 , 121 , 255 );
			m_DischargeButtonCol.enabled = false;
			m_DischargeButtonLabel.color = new Color32( 121 , 121 , 121 , 255 );
			m_DischargeButtonSprite.color = new Color32( 121 , 121 , 121 , 255 );
			// With no guardians, the title, model and description are cleared because there is
			// nothing to select.
			m_RightTitleLabel.text = string.Empty;

			m_PetViewer.DestroyModel();
			m_StateDescPanel.DescText = string.Empty;
		}
	}

	//引数のバーが選択されたように見た目などを変化（呼び出し元でbarがnullならセットではなく選択解除を行う）
	//forceはすでにselectなbarを再表示したい場合にtrue
	private System.Collections.IEnumerator SelectBar_Set( GuildGuardianMobBar bar , bool force)
	{
		//同じbarだったらなにもしない
		if( ( force == false ) && ( m_SelectBar == bar ) )
		{
			// Re-selecting the current bar is skipped unless force is set.
			yield break;
		}

		//以前選択していたモノがあれば非選択色へ
		if( m_SelectBar != null )
		{
			// The previous bar goes back to normal color. The title and description are cleared
			// before the lookup, so nothing stale remains if the mob is not found.
			m_SelectBar.ChangeNormalColor();
		}
		m_SelectBar = bar;
		m_StateDescPanel.DescText = string.Empty;
		m_RightTitleLabel.text = string.Empty;

		//選択されたモノがあれば選択色に
		if( m_SelectBar != null )
		{
			m_SelectBar.ChangeSelectColor();

			//表示モデルの表示を隠し、選択されたモブの情報を表示する
			m_PetViewer.DestroyModel();

			//選択されたモブの情報を取得してステータス情報を表示する
			m_mob = GlobalResources.instance.monsterData.find( m_SelectBar.GuardianData.Value.mob_no);
			if( m_mob != null )
			{

				m_RightTitleLabel.text = m_mob.monster_jname;
				m_StateDescPanel.DescText = GuildGuardianWindow.GetGuardianStatusString( m_SelectBar.GuardianData.Value.status_text , m_SelectBar.GuardianData.Value.mob_no , m_SelectBar.GuardianData.Value.exp , m_SelectBar.GuardianData.Value.mhp , m_SelectBar.GuardianData.Value.atk , m_SelectBar.GuardianData.Value.matk , m_SelectBar.GuardianData.Value.def , m_SelectBar.GuardianData.Value.mdef , m_SelectBar.GuardianData.Value.cri , m_FacilityDatas);
				// In Non mode, switching to Preview loads the model through SetWindowMode. In
				// Preview mode the model is reloaded directly. In Status mode no model is loaded
				// until the player switches to the preview tab.
				switch(m_SelectMode)
				{
				case PetManageWindow.WindowMode.Non:
					SetWindowMode( PetManageWindow.WindowMode.Preview );
					break;
				case PetManageWindow.WindowMode.Preview:
					LoadModel();
					break;
				}
			}		}
	}

	//モデルのロード開始
	private void LoadModel()
	{
		// Scale and Y offset come from the guardian info table when an entry exists; otherwise the
		// viewer keeps its current values.
		if( m_SelectBar != null )
		{
			//モデル情報から表示モデルの拡大倍率などを取得
			GuildGuardianInfoListElement element = GlobalResources.instance.guildGuardianInfoListData.find( m_SelectBar.GuardianData.Value.mob_no ) ;
			if( element != null )
			{
				m_PetViewer.SetScale(element.scale);
				m_PetViewer.SetYCorrection(element.y_correction);
			}
			//m_mob情報を取得していないモブは表示しない
			if( m_mob != null )
			{
				// The path repeats msh_name as both folder and file; for msh_name "X" it is
				// RESOURCE_PATH_MOB + "X" + RESOURCE_PATH_SLASH + "X".
				string path = GameConstants.RESOURCE_PATH_MOB + m_mob.msh_name + GameConstants.RESOURCE_PATH_SLASH + m_mob.msh_name;
				m_PetViewer.InitModelNoWait(path);
			}
		}
	}

	//ウィンドウの表示モードを切り替え
	private void SetWindowMode( PetManageWindow.WindowMode mode )
	{
		//モード変わってなかったら抜ける
		if( m_SelectMode == mode )
		{
			// Setting the current mode again changes nothing, so repeated tab clicks are cheap.
			return;
		}
		m_SelectMode = mode;
		// Only Preview takes the model layout; any other mode, including Non, gets the status text
		// layout.
		if( m_SelectMode == PetManageWindow.WindowMode.Preview )
		{
			//説明パネル隠す
			m_StateDescPanel.gameObject.SetActive( false );

			//モデルで表示する
			m_PetViewer.gameObject.SetActive( true );
			m_PetViewer.EnableModel = true;

			//タブの見た目変更
			m_PreviewButtonBack.color = BUTTONSELECT_COLOR;
			m_PreviewButtonBack.spriteName = SELECT_SPRITE;
			m_StatusButtonBack.color = Color.white;
			m_StatusButtonBack.spriteName = NON_SELECT_SPRITE;

			//まだモデルを持っていなければ作る
			if (m_PetViewer.Model == null)
			{
				// A model is built only when the viewer has none, so switching tabs back and forth
				// does not reload it.
				LoadModel();
			}
		}
		else //本来なら Status
		{
			//説明文を表示
			m_StateDescPanel.gameObject.SetActive( true );

			//モデルは消しておく
			m_PetViewer.gameObject.SetActive( false );
			m_PetViewer.EnableModel = false;

			//文章で表示する
			m_PreviewButtonBack.color = Color.white;
			m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
			m_StatusButtonBack.color = BUTTONSELECT_COLOR;
			m_StatusButtonBack.spriteName = SELECT_SPRITE;
		}
	}

	//解雇ボタンが押されたときの動作
	private System.Collections.IEnumerator ClickDischargeButton()
	{
		// The window is hidden and model rendering is turned off during the dialog. The previous
		// EnableModel value is restored at the very end, on both the yes and no paths.
		gameObject.SetActive (false);
		bool isPetModel = m_PetViewer.EnableModel;
		m_PetViewer.EnableModel = false;

		//解雇を行うか確認
		bool isYes = false;
		YesNoExec yesno = YesNoExec.Create( (res) =>{isYes = res;} , StringTable.GetStringTable( StringTable.TableData.GuardianMenuDel ) , string.Format( StringTable.GetStringTable( StringTable.TableData.GuardianMenuDelMsg ) , m_SelectBar.NameLabel.text ));
		yesno.SetButtonText( StringTable.GetStringTable(StringTable.TableData.YES) , StringTable.GetStringTable(StringTable.TableData.NO) );
		
		//入力を待つ
		while( yesno != null )
		{
			// Waits until the dialog object is gone; isYes is whatever its callback last set.
			yield return null;
		}
		
		//入力があったとき
		if( isYes )
		{
			// Starts as a timeout, so if the callback never sets a result, the generic failure
			// message is shown. Every result except OK uses that message.
			ServerApiResult result = ServerApiResult.GAMEAPIRESULT_TIMEOUT;
			yield return CommonApi.GuildGuardianRelease( ( res ) => {result = res;} , m_SelectBar.GuardianData.Value.uid );
			
			string resultMsg = string.Empty;
			switch( result )
			{
			case ServerApiResult.GAMEAPIRESULT_OK:
				resultMsg = string.Format( StringTable.GetStringTable(StringTable.TableData.GuardianMenuDelMsgOk) , m_SelectBar.NameLabel.text );
				break;
			default:
				resultMsg = StringTable.SystemUI1;
				break;
			}
			
			// メッセージを表示
			yield return CommonApiBase.MessageBoxStart( ()=>{},
			                                           StringTable.GetStringTable( StringTable.TableData.GuardianMenuDel ) , resultMsg , true );
			// The window is shown again before ReloadInfo, so the rebuilt list and focus apply to
			// the visible window.
			gameObject.SetActive( true );

			//モブの情報を再読み込み
			yield return CommonUtilBase.StartCoroutine( ReloadInfo() );		

			//フォーカスを再設定
			SetFocus();
		}
		//キャンセルの場合ウィンドウ表示に戻す
		else
		{
			gameObject.SetActive (true);
		}

		m_PetViewer.EnableModel = isPetModel;
	}

	//派遣ボタンが押されたときの動作
	private System.Collections.IEnumerator ClickAppointButton()
	{
		// Same flow as discharge, but it calls GuildGuardianChange with the selected guardian's
		// uid and uses the send strings.
		gameObject.SetActive (false);
		bool isPetModel = m_PetViewer.EnableModel;
		m_PetViewer.EnableModel = false;

		//派遣を行うか確認
		bool isYes = false;
		YesNoExec yesno = YesNoExec.Create( (res) =>{isYes = res;} , StringTable.GetStringTable( StringTable.TableData.GuardianMenuSend ) , string.Format( StringTable.GetStringTable( StringTable.TableData.GuardianMenuSendMsg ) , m_SelectBar.NameLabel.text ));
		yesno.SetButtonText( StringTable.GetStringTable(StringTable.TableData.YES) , StringTable.GetStringTable(StringTable.TableData.NO) );
		
		//入力を待つ
		while( yesno != null )
		{
			yield return null;
		}
		
		//入力があったとき
		if( isYes )
		{
			ServerApiResult result = ServerApiResult.GAMEAPIRESULT_TIMEOUT;
			// Each non-OK result shows the generic StringTable.SystemUI1 message.
			yield return CommonApi.GuildGuardianChange( ( res ) => {result = res;} , m_SelectBar.GuardianData.Value.uid );
			
			string resultMsg = string.Empty;
			switch( result )
			{
			case ServerApiResult.GAMEAPIRESULT_OK:
				resultMsg = string.Format( StringTable.GetStringTable(StringTable.TableData.GuardianMenuSendMsgOk) , m_SelectBar.NameLabel.text );
				break;
			default:
				resultMsg = StringTable.SystemUI1;
				break;
			}
			
			// メッセージを表示
			yield return CommonApiBase.MessageBoxStart( ()=>{},
			                                           StringTable.GetStringTable( StringTable.TableData.GuardianMenuSend ) , resultMsg , true );
			// Reload and focus reset happen only on confirmation. On cancel the window is simply
			// shown again.
			gameObject.SetActive( true );
			
			//モブの情報を再読み込み
			yield return CommonUtilBase.StartCoroutine( ReloadInfo() );		

			//フォーカスを再設定
			SetFocus();
		}
		//キャンセルの場合ウィンドウ表示に戻す
		else
		{
			gameObject.SetActive (true);
		}

		m_PetViewer.EnableModel = isPetModel;

	}

	//育てるボタンが押されたときの動作
	private System.Collections.IEnumerator ClickRaiseButton()
	{
		// The raise window receives the selected guardian's uid; this window stays hidden until
		// that one is destroyed.
		gameObject.SetActive( false );
		bool isPetModel = m_PetViewer.EnableModel;
		m_PetViewer.EnableModel = false;

		//ウィンドウ生成して終了まで待つ
		GuildGuardianRaiseWindow raiseWindow = GuildGuardianRaiseWindow.Create( m_SelectBar.GuardianData.Value.uid );
		while( raiseWindow != null )
		{
			yield return null;
		}

		//モブ情報を再読み込み
		gameObject.SetActive( true );
		// Unlike discharge and appoint, this path always reloads, since the raise window's outcome
		// is not passed back here.
		yield return CommonUtilBase.StartCoroutine( ReloadInfo() );

		//フォーカスを再設定
		SetFocus();

		m_PetViewer.EnableModel = isPetModel;
	}
	

	// タッチスクロールパネル同様の戻るボタン処理を行うためにフォーカスを適切に設定する
	private void SetFocus()
	{

		// The focus component is created once and later only given a new parts list, because
		// ReloadInfo recreates the bar objects.
		if( m_FocusCom == null )
		{
			m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		}
		else
		{
			m_FocusCom.SetParts(this.GetFocusObjList(), true);
		}
		
		// Cancel moves focus onto the close button instead of closing, so a second confirm on it
		// closes the window through the normal click path.
		m_FocusCom.onCancelKeyAction = () => {
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject ,false); 
		};

	}

	/// <summary>
	/// Bars come first, followed by close, the two tabs and the three action buttons. Each button
	/// entry is its label's parent, which is the object that received UiComponentControl in Start.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();

		//バー
		for( int i = 0 ; i < m_BarList.Count ; ++i )
		{
			objList.Add( m_BarList[ i ].gameObject);
		}

		//閉じるボタン
		objList.Add(m_CloseButtonLabel.transform.parent.gameObject);

		//表示タブ
		objList.Add(m_PreviewButtonLabel.transform.parent.gameObject);

		//状態タブ
		objList.Add(m_StatusButtonLabel.transform.parent.gameObject);
	
		//育てるボタン
		objList.Add(m_RaiseButtonLabel.transform.parent.gameObject);
	
		//派遣ボタン
		objList.Add(m_AppointButtonLabel.transform.parent.gameObject);
	
		//解雇ボタン
		objList.Add(m_DischargeButtonLabel.transform.parent.gameObject);
		
		return objList;
	}
}
