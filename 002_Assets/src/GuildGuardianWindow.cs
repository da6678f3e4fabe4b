/*
 * Main guild guardian screen. It shows the first employed guardian either as a 3D preview or as
 * stat text, and opens the employ, cage and facility sub-windows. Start reloads the data, then
 * attaches UiComponentControl to each button so clicks reach OnChildClick, and input stays locked
 * until that is done. NextWindowExec runs each sub-window: it hides this window and drops the
 * model, waits for the sub-window's destruction, then reloads. The static GetGuardianStatusString
 * builds stat text from master data, points and facility buffs, and GuildGuardianRaiseWindow also
 * calls it. Delete reports false to the caller before it destroys the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//ギルドガーディアン情報ウィンドウ
public class GuildGuardianWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_LeftTitleLabel = null;		//Label情報(ラベル)
	[SerializeField]
	private UILabel m_RightTitleLabel = null;		//Label情報(ガーディアン名)
	[SerializeField]
	private UILabel m_EmployButtonLabel = null;         //Label雇用ボタン
	[SerializeField]
	private UILabel m_CageButtonLabel = null;			//Label檻ボタン
	[SerializeField]
	private UILabel m_FacilitiesButtonLabel = null;		//Label施設ボタン
	[SerializeField]
	private UILabel m_CloseButtonLabel = null;			//Labelとじる
	[SerializeField]
	private UILabel m_PreviewButtonLabel = null;        //Labelプレビューボタン
	[SerializeField]
	private UILabel m_StatusButtonLabel = null;			//Labelステータスボタン
	[SerializeField]
	private MonsterViewer m_PetViewer = null;			//MonsterViewerぺット
	[SerializeField]
	private ItemDescPanel m_StateDescPanel = null;		//ItemDescPanelステータステキスト
	[SerializeField]
	private UISprite m_PreviewButtonBack = null;		//プレビューボタン背景
	[SerializeField]
	private UISprite m_StatusButtonBack = null;			//ステータスボタン背景

	/// <summary>
	/// Current display mode. SetWindowMode returns early when asked for this same mode, so
	/// NextWindowExec resets it to Non to make the mode reapply after a reload.
	/// </summary>
	private PetManageWindow.WindowMode m_SelectMode;

	/// <summary>
	/// While true, OnBackKey and OnChildClick ignore input; it is set in Awake and during click
	/// tasks, and cleared at the end of Start and of each task.
	/// </summary>
	private bool m_IsClickDisable = false;				//クリック多重排他用

	private System.Action<bool> m_Result;				//結果通知コールバック
	/// <summary>
	/// Length of the whole guardian array from the last reload, not only the entries with nonzero
	/// taking_state; it is shown in parentheses on the cage button.
	/// </summary>
	private int m_GuardianNum = 0;						//ペットの数(雇用済み)

	private UIFocusableComponent m_Focus;

	/// <summary>
	/// A selected tab uses the white frame tinted BUTTONSELECT_COLOR, a translucent green; an
	/// unselected tab uses the black frame with white.
	/// </summary>
	private readonly string NON_SELECT_SPRITE = "windowFrameBlack";
	private readonly string SELECT_SPRITE = "windowFrameWhite";
	private readonly Color32 BUTTONSELECT_COLOR = new Color32(84 , 255 , 0 , 80 ); 

	public static GuildGuardianWindow Create( System.Action<bool> result )
	{
		GuildGuardianWindow inst = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianWindow" ).GetComponent<GuildGuardianWindow>();
		inst.m_Result = result;
		return inst;
	}

	protected override void Awake()
	{
		base.Awake();

		//文字列設定
		m_LeftTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.GUILD_31 );
		m_EmployButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.GUILD_32 );
		m_CageButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.GUILD_33 );
		m_FacilitiesButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.GUILD_34 );
		m_CloseButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.COMMON_0 );
		m_PreviewButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.GUILD_35 );
		m_StatusButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.GUILD_36 );
		m_IsClickDisable = true;

		SetFocus();
    }

    private void Delete()
	{
		// Close and the back key both end here, so the callback always receives false.
		m_Result.Invoke( false );
		// The model is torn down before the GameObject that holds the viewer is destroyed.
		m_PetViewer.DestroyModel();
		GameObject.Destroy( gameObject );
    }

	private IEnumerator Start()
	{
		//ギルドガーディアン情報をリロード
		yield return ReloadGuardianInfo();

		//子要素に自分自身を指すコントローラを追加していく
		m_EmployButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_CageButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_FacilitiesButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_PreviewButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_StatusButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		m_IsClickDisable = false;
	}

	//戻るキーが押された時
	public override void OnBackKey()
	{
		if( m_IsClickDisable ){
			return;
		}

		Delete();
	}

	//ボタンクリック通知
	public override void OnChildClick( GameObject component )
	{
		if( m_IsClickDisable ){
			return;
		}
		CommonUtil.StartCoroutine( OnClickTask( component ) );
	}

	//ボタンクリック
	private IEnumerator OnClickTask( GameObject component )
	{
		m_IsClickDisable = true;

		switch( component.name )
		{
		// Close leaves without clearing the lock because the window is being destroyed.
		case "CloseButton":
			Delete();
			yield break;
		case "EmployButton":
			// The sub-window is created first, and its GameObject is what NextWindowExec polls
			// until it is gone.
			yield return CommonUtil.StartCoroutine( NextWindowExec( GuildGuardianEmployWindow.Create().gameObject ) );
			break;
		case "CageButton":
			yield return CommonUtil.StartCoroutine( NextWindowExec( GuildGuardianCageWindow.Create().gameObject ) );
			break;
		case "FacilitiesButton":
			yield return CommonUtil.StartCoroutine( NextWindowExec( GuildGuardianFacilitiesWindow.Create().gameObject ) );
			break;
		case "PreviewButton":
			// Preview and Status only switch the mode; they do not reload.
			SetWindowMode( PetManageWindow.WindowMode.Preview );
			break;
		case "StatusButton":
			SetWindowMode( PetManageWindow.WindowMode.Status );
			break;
		}

		m_IsClickDisable = false;
	}

	private IEnumerator ReloadGuardianInfo()
	{
		// The connecting dialog stays up through both requests and the model load, and is removed
		// at the end whether or not a guardian was found.
		CommonUtil.CreateConnectDialog();

		m_RightTitleLabel.text = string.Empty;
		m_StateDescPanel.DescText = string.Empty;

		// Stays null when data is null or no entry has nonzero taking_state; the name and status
		// then stay cleared and no model is loaded.
		GuardianData? guardianData = null;
		yield return CommonApi.GuildGuardianGetInfo(
		(GuardianData[] data)=>
		{
			//先頭の雇用されているガーディアンの情報を取得
			if( data != null ){
				for( int i = 0; i < data.Length; i++ ){
					if( data[i].taking_state != 0 ){
						//雇用中
						guardianData = data[i];
						break;
					}
				}
				m_GuardianNum = data.Length;
			}
		});

		//檻のデフォルト個数取得
		int cageNum = GetCageDefaultNum();

		//施設の情報取得
		FacilityData[] facilityDatas = null;
		yield return CommonApi.GuildGuardianGetFacilityInfo( ( FacilityData[] datas ) =>
		{
			// Kept so the status text below can add facility buffs.
			facilityDatas = datas;
			//施設によるバフ情報を反映
			foreach( FacilityData facilityData in datas ){
				GuildGuardianFacilityElement ele = GlobalResources.instance.guildGuardianFacilityData.find( facilityData.facility_no );
				if( ele == null ) continue;
				if( ele.type == 6 ){
					cageNum += ele.value;
					break;
				}
			}
		} );

		//雇用中数表示
		m_CageButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.GUILD_33 ) + "(" + m_GuardianNum + ")";

		if( guardianData != null ){
			//ぺットの設定
			Monster mobEle = GlobalResources.instance.monsterData.find( guardianData.Value.mob_no );
			if( mobEle != null ){
				//ペットの調整値
				GuildGuardianInfoListElement guardianMobInfo = GlobalResources.instance.guildGuardianInfoListData.find( guardianData.Value.mob_no );
				// Scale and Y correction are applied only when a per-monster info entry exists.
				if( guardianMobInfo != null ){
					m_PetViewer.SetScale( guardianMobInfo.scale );
					m_PetViewer.SetYCorrection( guardianMobInfo.y_correction );
				}

				//ペット名
				m_RightTitleLabel.text = mobEle.monster_jname;

				//プレビュー
				string path = GameConstants.RESOURCE_PATH_MOB + mobEle.msh_name + GameConstants.RESOURCE_PATH_SLASH + mobEle.msh_name;
				// The model finishes loading before the status text is set and preview mode is
				// shown.
				yield return m_PetViewer.InitTask( path );

				//ステータス説明
				m_StateDescPanel.DescText = GetGuardianStatusString( guardianData.Value.status_text, guardianData.Value.mob_no, guardianData.Value.exp,
					guardianData.Value.mhp, guardianData.Value.atk, guardianData.Value.matk, guardianData.Value.def, guardianData.Value.mdef, guardianData.Value.cri, facilityDatas );

                // Preview mode is forced after each reload; because NextWindowExec left the mode
                // at Non, the early return in SetWindowMode does not skip this call.
                SetWindowMode(PetManageWindow.WindowMode.Preview);
            }
		}
		CommonUtil.DeleteConnectDialog();
	}
	private void SetWindowMode( PetManageWindow.WindowMode mode )
	{
		if( m_SelectMode == mode ) return;
		m_SelectMode = mode;

		// Any mode other than Preview takes the status branch, which hides the model and shows the
		// text panel.
		if( m_SelectMode == PetManageWindow.WindowMode.Preview ){
			//プレビュー表示
			m_StateDescPanel.gameObject.SetActive( false );
			m_PetViewer.gameObject.SetActive( true );
			m_PetViewer.EnableModel = true;

			//ボタンのスプライトをアクティブ化
			m_PreviewButtonBack.color = BUTTONSELECT_COLOR;
			m_PreviewButtonBack.spriteName = SELECT_SPRITE;
			m_StatusButtonBack.color = Color.white;
			m_StatusButtonBack.spriteName = NON_SELECT_SPRITE;
		}else{
			//ステータス表示
			m_StateDescPanel.gameObject.SetActive( true );
			m_PetViewer.gameObject.SetActive( false );
			m_PetViewer.EnableModel = false;

			//ボタンのスプライトをアクティブ化
			m_PreviewButtonBack.color = Color.white;
			m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
			m_StatusButtonBack.color = BUTTONSELECT_COLOR;
			m_StatusButtonBack.spriteName = SELECT_SPRITE;
		}
	}

	//ギルドガーディアンステータス説明文
	public static string GetGuardianStatusString( string proxy_text, int mobNo, int exp, int hpPoint, int atkPoint, int matkPoint, int defPoint, int mdefPoint, int criPoint, FacilityData[] datas, int hpPointPrev, int atkPointPrev, int matkPointPrev, int defPointPrev, int mdefPointPrev, int criPointPrev )
	{
		//代理文字列が存在すれば、それを優先する
		if( !string.IsNullOrEmpty( proxy_text ) ){
			// A non-empty proxy text replaces the whole computed text.
			return proxy_text;
		}
		string ret = string.Empty;
        
		Monster mob = GlobalResources.instance.monsterData.find( mobNo );
		// A missing monster, guardian info or level entry gives an empty string, so the panel
		// shows nothing.
		if( mob == null ) return string.Empty;
		GuildGuardianInfoListElement guardianInfo = GlobalResources.instance.guildGuardianInfoListData.find( mobNo );
		if( guardianInfo == null ) return string.Empty;
		GuardianLevelsElement level = GlobalResources.instance.guardianLevelsData.find( exp );
		if( level == null ) return string.Empty;

		//施設によるバフ情報
		FacilityBuffStatus facilityBuffStatus = GetFacilityBuffStatus( datas );

		//Lv
		ret += "Lv " + level.level + "\n";
		//Next
		GuardianLevelsElement nextGuardianLevel = GlobalResources.instance.guardianLevelsData.findFromLevel( level.level + 1 );
		// Shown only below max level: the exp still needed is the next level's exp minus the
		// current exp. Example: next exp 1500 and exp 1200 show 300.
		if( nextGuardianLevel != null ){
			int nextExp = nextGuardianLevel.exp - exp;
			ret += " " + "(" + StringTable.GetStringTable( StringTable.TableData.GUILD_69 ) +CommonUtil.GetTextOfMoneyAmount( nextExp, false ) + ")";
		}
		ret += "\n";

		//ステータスポイントの計算
		int hp = 0;
		int atk_min = 0;
		int atk_max = 0;
		int matk_min = 0;
		int matk_max = 0;
		int def = 0;
		int mdef = 0;
		int cri = 0;

		//ペットステータス = 
		//	ペットレベル*0.xxx のステータス*雇用ステータスポイント+施設によるバフ(datasが無ければ加算されない)
		hp = mob.status_mhp + (int)(hpPoint * guardianInfo.hp) + facilityBuffStatus.hp;
		// The same point and buff bonus is added to both the min and the max attack.
		atk_min = mob.weapon_min_atk + (int)(atkPoint * guardianInfo.atk) + facilityBuffStatus.atk;
		atk_max = mob.weapon_max_atk + (int)(atkPoint * guardianInfo.atk) + facilityBuffStatus.atk;
		matk_min = mob.weapon_min_magatk + (int)(matkPoint * guardianInfo.matk) + facilityBuffStatus.matk;
		matk_max = mob.weapon_max_magatk + (int)(matkPoint * guardianInfo.matk) + facilityBuffStatus.matk;
		def = mob.protector_phydef + (int)(defPoint * guardianInfo.def) + facilityBuffStatus.def;
		mdef = mob.protector_magdef + (int)(mdefPoint * guardianInfo.mdef) + facilityBuffStatus.mdef;
		// Crit starts from the monster's status_dex.
		cri = mob.status_dex + (int)(criPoint * guardianInfo.cri) + facilityBuffStatus.cri;

		//ポイント差分の色設定
		string diffStr = "[4CCCFF]";
		string endStr = "[FFFFFF]";

		//付与中ステータス
		ret += StringTable.GetStringTable( StringTable.TableData.STATUS_1320 ) + "   : " + ( hpPoint != hpPointPrev ? diffStr : string.Empty ) + hp + endStr + "\n";
		ret += StringTable.GetStringTable( StringTable.TableData.STATUS_1326 ) + "  : " + ( atkPoint != atkPointPrev ? diffStr : string.Empty ) + atk_min + "～" + atk_max + endStr + "\n";
		ret += StringTable.GetStringTable( StringTable.TableData.STATUS_1327 ) + " : " + ( matkPoint != matkPointPrev ? diffStr : string.Empty ) + matk_min + "～" + matk_max + endStr + "\n";
		ret += StringTable.GetStringTable( StringTable.TableData.STATUS_1328 ) + "  : " + ( defPoint != defPointPrev ? diffStr : string.Empty ) + def + endStr + "\n";
		ret += StringTable.GetStringTable( StringTable.TableData.STATUS_1329 ) + " : " + ( mdefPoint != mdefPointPrev ? diffStr : string.Empty ) + mdef + endStr + "\n";
		ret += StringTable.GetStringTable( StringTable.TableData.STATUS_1304 ) + "  : " + ( criPoint != criPointPrev ? diffStr : string.Empty ) + cri + endStr + "\n";

		return ret;
	}
	/// <summary>
	/// Passes the current points as the Prev values, so no line is highlighted.
	/// </summary>
	public static string GetGuardianStatusString( string proxy_text, int mobNo, int exp, int hpPoint, int atkPoint, int matkPoint, int defPoint, int mdefPoint, int criPoint, FacilityData[] datas )
	{
		string ret = string.Empty;
		// 同値
		ret = GetGuardianStatusString( proxy_text, mobNo, exp, hpPoint, atkPoint, matkPoint, defPoint, mdefPoint, criPoint, datas, hpPoint, atkPoint, matkPoint, defPoint, mdefPoint, criPoint );
		return ret;
	}

	//施設バフステータス
	public class FacilityBuffStatus
	{
		public int hp;
		public int atk;
		public int matk;
		public int def;
		public int mdef;
		public int cri;
		public int cage;
		public int revival_gp;
		public FacilityBuffStatus(){
			// Every buff starts at zero, so facility types that are absent add nothing.
			hp = 0;
			atk = 0;
			matk = 0;
			def = 0;
			mdef = 0;
			cri = 0;
			cage = 0;
			revival_gp = 0;
		}
	};

	//施設によるバフ情報取得
	public static FacilityBuffStatus GetFacilityBuffStatus( FacilityData[] datas )
	{
		FacilityBuffStatus ret = new FacilityBuffStatus();

		if( datas != null ){
			// Types 0 to 7 choose the field. The value is assigned, not added, so a later facility
			// of the same type replaces an earlier one. Unknown types and facility numbers with no
			// master entry are skipped.
			foreach( FacilityData data in datas ){
				GuildGuardianFacilityElement ele = GlobalResources.instance.guildGuardianFacilityData.find( data.facility_no );
				if( ele == null ) continue;
				if( ele.type == 0 ){
					ret.hp = ele.value;
				}else if( ele.type == 1 ){
					ret.atk = ele.value;
				}else if( ele.type == 2 ){
					ret.matk = ele.value;
				}else if( ele.type == 3 ){
					ret.def = ele.value;
				}else if( ele.type == 4 ){
					ret.mdef = ele.value;
				}else if( ele.type == 5 ){
					ret.cri = ele.value;
				}else if( ele.type == 6 ){
					ret.cage = ele.value;
				}else if( ele.type == 7 ){
					ret.revival_gp = ele.value;
				}
			}
		}

		return ret;
	}

	//檻のデフォルト個数
	public static int GetCageDefaultNum()
	{
		int ret = 0;
		ConstElement data = GlobalResources.instance.constData.Find( GameConstants.GUILD_GUARDIAN_CAGE_COUNT );
		if( data != null ){
			// Parses the first string of the const entry; with no entry the default count is 0.
			ret = int.Parse( data.value[0] );
		}
		return ret;
	}

	//各ウィンドウ周りの処理
	private IEnumerator NextWindowExec( GameObject nextWnd )
	{
		// The model is dropped while hidden and reloaded by ReloadGuardianInfo, and the mode is
		// reset to Non so preview is applied again.
		gameObject.SetActive( false );
		m_PetViewer.DestroyModel();
		m_SelectMode = PetManageWindow.WindowMode.Non;

		// A destroyed Unity object compares equal to null, which ends the wait.
		while( nextWnd != null ){
			yield return null;
		}

		gameObject.SetActive( true );
		yield return CommonUtil.StartCoroutine( ReloadGuardianInfo() );
	}

	private void SetFocus()
	{
		m_Focus = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject );
		// The cancel key moves the cursor onto the Close button instead of acting.
		m_Focus.onCancelKeyAction = () =>
		{
			m_Focus.SelectObject( m_CloseButtonLabel.transform.parent.gameObject, false );
		};
	}

	private List<GameObject> GetFocusObjList()
	{
		var ret = new List<GameObject>();
		// Cursor order: employ, cage, facilities, close, preview, status.
		ret.Add( m_EmployButtonLabel.transform.parent.gameObject );
		ret.Add( m_CageButtonLabel.transform.parent.gameObject );
		ret.Add( m_FacilitiesButtonLabel.transform.parent.gameObject );
		ret.Add( m_CloseButtonLabel.transform.parent.gameObject );
		ret.Add( m_PreviewButtonLabel.transform.parent.gameObject );
		ret.Add( m_StatusButtonLabel.transform.parent.gameObject );
		return ret;
	}
}
