/*
 * Three guild guardian dialogs: a yes/no confirm box, a level-up dialog and a status point
 * allocation dialog. The level-up and status dialogs each fetch the guardian list from the server
 * and pick the entry whose uid matches the one given to Create. They then read level data from the
 * global tables and enable their action button only when the request can succeed. The status
 * dialog opens the confirm box, waits for it to be destroyed, then sends the allocation. Every
 * dialog sets m_IsClickDisable at the start of a click, so a second tap or back key is ignored
 * while a flow is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Yes/no dialog. Close, back key and OK each call m_Result before destroying the window, so by the
/// time a caller sees the window become null its flag has already been set.
/// </summary>
public class GuildGuardianRaiseConfirmWindow : UiPanelControl
{
	[SerializeField] private UILabel	m_TitleLabel;
	[SerializeField] private UILabel	m_OKButtonLabel;
	[SerializeField] private UILabel	m_CloseButtonLabel;
	[SerializeField] private ItemDescPanel	m_DescPanel;
	private bool		m_IsClickDisable = false;
	/// <summary>
	/// Only Create assigns this, so the window must come from Create before any button is pressed;
	/// otherwise the click invokes a null delegate.
	/// </summary>
	System.Action<bool>	m_Result;
	private UIFocusableComponent m_FocusCom;

	public static GuildGuardianRaiseConfirmWindow Create( System.Action<bool> result, string title, string desc )
	{
		// Awake runs while CreateUi instantiates the prefab, so the button labels and focus are
		// already in place when the title and description are written here.
		GuildGuardianRaiseConfirmWindow window = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianRaiseConfirmWindow" ).GetComponent< GuildGuardianRaiseConfirmWindow >();
		window.m_Result = result;
		window.m_TitleLabel.text = title;
		window.m_DescPanel.DescText = desc;
		return window;
	}
	protected override void Awake()
	{
		base.Awake();

		m_OKButtonLabel.text		= StringTable.GetStringTable( StringTable.TableData.GUILD_GUARDIAN_RAISE_CONFIRM_OK_BUTTON_TEXT );
		m_CloseButtonLabel.text		= StringTable.GetStringTable( StringTable.TableData.COMMON_CLOSE );

		SetFocus();
	}
	private void Delete(){
		Destroy( gameObject );
	}
	//戻るキーが押された時
	public override void OnBackKey()
	{
		// The back key counts as cancel and reports false, the same as the Close button.
		if( m_IsClickDisable ) {
			return;
		}
		m_Result( false );
		Delete();
	}

	//------------------------------------------------------------------------------------
	//	タッチ関連
	//------------------------------------------------------------------------------------
	public override void OnChildClick( GameObject component )
	{
		if( m_IsClickDisable ) {
			return;
		}

		// StartCoroutine runs OnClickTask up to its first yield at once, so the flag is set before
		// this call returns.
		StartCoroutine( OnClickTask( component ) );
	}
	IEnumerator OnClickTask( GameObject	component )
	{
		m_IsClickDisable = true;
		// The names must match the prefab children. Any other child re-enables clicks, so tapping
		// a non-button does not lock the dialog.
		switch( component.name ) {
			case "CloseButton":
				m_Result( false );
				Delete();
				break;
			case "OKButton":
				m_Result( true );
				Delete();
				break;
			default:
				m_IsClickDisable = false;
				break;
		}
		yield break;
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject );
	}
	private List< GameObject > GetFocusObjList()
	{
		List< GameObject > objList = new List< GameObject >();

		// The labels' parents are the button objects, added in focus order OK then Close.
		objList.Add( m_OKButtonLabel.transform.parent.gameObject );
		objList.Add( m_CloseButtonLabel.transform.parent.gameObject );

		return( objList );
	}
}

/// <summary>
/// Level-up dialog. The Yes button stays disabled unless the guild's delivery points cover the
/// experience the guardian still needs for the next level.
/// </summary>
public class GuildGuardianRaiseLvUpWindow : UiPanelControl
{
	[SerializeField] private UILabel	m_TitleLabel;
	[SerializeField] private UILabel	m_Msg1Label;
	[SerializeField] private UILabel	m_Msg2Label;
	[SerializeField] private UILabel	m_FrameLabel;
	[SerializeField] private UILabel	m_YesButtonLabel;
	[SerializeField] private UILabel	m_NoButtonLabel;
	[SerializeField] private BoxCollider	m_Col;
	[SerializeField] private UISprite	m_YesButtonSprite;
	[SerializeField] private BoxCollider	m_YesButtonCol;

	private bool		m_IsClickDisable = false;
	/// <summary>
	/// Comes from the guild info's deliveryPoint and is compared against the experience still
	/// needed.
	/// </summary>
	private long		m_GuildPoint;
	private long		m_UID;
	private GuardianData[]	m_GuardianData;
	private GuardianData?	m_SelectGuardianData;
	private bool		m_LvUpEnable;
	/// <summary>
	/// The level before the request, shown as "old-&gt;new" in the success message.
	/// </summary>
	private int		m_Level;

	public static GuildGuardianRaiseLvUpWindow Create( long uid )
	{
		GuildGuardianRaiseLvUpWindow window = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianRaiseLvUpWindow" ).GetComponent< GuildGuardianRaiseLvUpWindow >();
		window.m_UID = uid;
		return window;
	}
	protected override void Awake()
	{
		base.Awake();
		m_TitleLabel.text	= StringTable.GetStringTable( StringTable.TableData.GUILD_GUARDIAN_RAISE_LV_UP_CONFIRM_TITLE );
		m_Msg1Label.text		= StringTable.GetStringTable( StringTable.TableData.GUILD_GUARDIAN_RAISE_LV_UP_CONFIRM_TEXT_01 );
		m_Msg2Label.text		= StringTable.GetStringTable( StringTable.TableData.GUILD_GUARDIAN_RAISE_LV_UP_CONFIRM_TEXT_02 );
		m_FrameLabel.text		= string.Empty;

		m_YesButtonLabel.text	= StringTable.GetStringTable( StringTable.TableData.GUILD_GUARDIAN_RAISE_LV_UP_CONFIRM_TITLE );
		m_NoButtonLabel.text	= StringTable.GetStringTable( StringTable.TableData.COMMON_CANCEL );

		// Kept off until Start has loaded the data, so Yes cannot be pressed before the check in
		// Start has run.
		m_YesButtonCol.enabled = false;
		// Twice the UI root size in both axes, so the collider covers well beyond the visible root
		// area behind the dialog.
		m_Col.size = new Vector3( GameSystemBase.UIRootWidth * 2.0f, GameSystemBase.UIRootHeight * 2.0f, 1.0f );

		//アプローチ時の移動アニメと被るから
		Vector3 pos = this.gameObject.transform.position;
		// Multiplying by lossyScale.z makes the offset -600 in the dialog's local scale rather
		// than in raw world units.
		pos.z = -600.0f * this.gameObject.transform.lossyScale.z;
		this.gameObject.transform.position = pos;
	}
	private void Delete(){
		Destroy( gameObject );
	}
	/// <summary>
	/// Runs the two requests one after the other behind a single connect dialog, then decides
	/// whether Yes is enabled and sets up cursor focus.
	/// </summary>
	IEnumerator Start()
	{
		//通信
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.GetGuildInfoStart( ( GuildInfo info, GuildMemberInfo[] menbers ) =>
		{
			m_GuildPoint = info.deliveryPoint;
		}, 0, false );

		//通信
		m_SelectGuardianData = null;
		// The search stops at the first uid match. With no match m_SelectGuardianData stays null,
		// m_LvUpEnable stays false and the frame label stays empty.
		yield return CommonApi.GuildGuardianGetInfo( ( GuardianData[] data ) =>
		{
			m_GuardianData = data;
			for( int i = 0; i < m_GuardianData.Length; i++ ) {
				if( m_GuardianData[ i ].uid == m_UID ) {
					m_SelectGuardianData = m_GuardianData[ i ];
					break;
				}
			}
		});
		CommonUtilBase.DeleteConnectDialog();

		m_LvUpEnable = false;
		if( m_SelectGuardianData != null ) {
			// The guardian's current level is looked up from its experience. The cast of the
			// nullable exp is reached only after the null check above.
			GuardianLevelsElement nowLevelEle = GlobalResources.instance.guardianLevelsData.find( ( int )m_SelectGuardianData?.exp );
			if( nowLevelEle != null ) {
				m_Level = nowLevelEle.level;
				// At the top level there is no next element, so the label stays empty and Yes
				// stays disabled.
				GuardianLevelsElement nextLevelEle = GlobalResources.instance.guardianLevelsData.findFromLevel( nowLevelEle.level + 1 );
				if( nextLevelEle != null ) {
					// For example, next level exp 1500 and current exp 1200 give subExp 300. The
					// label reads "Lv<level>", the table text and the formatted 300, and Yes is
					// enabled only if m_GuildPoint is at least 300.
					int subExp = nextLevelEle.exp - ( int )m_SelectGuardianData?.exp;
					m_FrameLabel.text = "Lv" + nowLevelEle.level.ToString() + " " + StringTable.GetStringTable( StringTable.TableData.GUILD_GUARDIAN_RAISE_LV_UP_CONFIRM_EXP_TEXT ) + CommonUtil.GetTextOfMoneyAmount( subExp );
					m_LvUpEnable = ( m_GuildPoint >= subExp );
				}
			}
		}

		if( m_LvUpEnable == false ) {
			m_YesButtonCol.enabled = false;
			// Grey marks the disabled Yes button. The collider is turned off with it so the grey
			// button cannot be tapped.
			m_YesButtonSprite.color = new Color32(121, 121, 121, 255 );
			m_YesButtonLabel.color = new Color32(121, 121, 121, 255 );
		} else {
			m_YesButtonCol.enabled = true;
			m_YesButtonSprite.color = Color.white;
			m_YesButtonLabel.color = Color.white;
		}

		List< GameObject > objList = new List< GameObject >();
		objList.Add( m_YesButtonLabel.transform.parent.gameObject );
		objList.Add( m_NoButtonLabel.transform.parent.gameObject );
		// Focus is created only after the button states are final.
		UIFocusableComponent focusCom = UIFocusableComponent.CreateAndSetFocus( objList.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject );

		yield break;
	}

	//戻るキーが押された時
	public override void OnBackKey()
	{
		if( m_IsClickDisable ) {
			return;
		}

		// Closing here sends nothing and reports no result.
		Delete();
	}

	//------------------------------------------------------------------------------------
	//	タッチ関連
	//------------------------------------------------------------------------------------
	//子供のタッチ反応が取れるのはOnChildClickを定義したときのみ。
	public override void OnChildClick( GameObject component )
	{
		if( m_IsClickDisable ) {
			return;
		}

		// The coroutine is hosted on CommonUtilBase because ClickYesButton deactivates this
		// GameObject, and Unity stops coroutines running on a deactivated object.
		CommonUtilBase.StartCoroutine( OnClickTask( component ) );
	}
	IEnumerator OnClickTask( GameObject	component )
	{
		m_IsClickDisable = true;

		// Both cases end by destroying the window, so the flag is left set. Only an unmatched name
		// reaches the reset below.
		switch( component.name ) {
			case "NoButton":
				Delete();
				yield break;
			case "YesButton":
				yield return CommonUtilBase.StartCoroutine( ClickYesButton() );
				yield break;
		}
		m_IsClickDisable = false;
		yield break;
	}
	IEnumerator ClickYesButton()
	{
		// The dialog is hidden while the request and result message run, and shown again just
		// before it is destroyed.
		gameObject.SetActive( false );

		// Starts as a failure value, so if the callback never assigns a result the error message
		// is shown.
		ServerApiResult result = ServerApiResult.COMMUNICATION_ERROR;
		yield return CommonApi.GuildGuardianLvUp( ( ServerApiResult res ) =>
		{
			result = res;
		}, m_UID );

		if( result == ServerApiResult.GAMEAPIRESULT_OK ) {
			// For example, m_Level 5 gives a title ending in "(5->6)".
			yield return CommonApiBase.MessageBoxStart( () =>{ }, StringTable.GetStringTable( StringTable.TableData.GUILD_GUARDIAN_RAISE_LV_UP_CONFIRM_TITLE ) + "(" + m_Level.ToString() + "->" + ( m_Level + 1 ).ToString() + ")", StringTable.GetStringTable( StringTable.TableData.GUILD_GUARDIAN_RAISE_LV_UP_SUCCEEDED_TEXT ), true );
		} else {
			yield return CommonApiBase.MessageBoxStart( () =>{ }, StringTable.GetStringTable( StringTable.TableData.GUILD_GUARDIAN_RAISE_LV_UP_CONFIRM_TITLE ), StringTable.SystemUI1, true );
		}

		gameObject.SetActive( true );
		Delete();
		yield break;
	}
}

/// <summary>
/// Status allocation dialog. It uses the inherited m_BarList, currentStatusPt and STATUS_CAP. Six
/// bars hold the proposed points for HP, ATK, MATK, DEF, MDEF and CRI, and the remaining-point
/// count is recomputed from them after each change.
/// </summary>
public class GuildGuardianRaiseStatusUpWindow : StatusUpWindowBase
{
	[SerializeField] private UILabel	m_TitleLabel;
	[SerializeField] private UILabel	m_OKButtonLabel;
	[SerializeField] private UILabel	m_CloseButtonLabel;
	[SerializeField] private UILabel	m_StatusPointLabel;
	[SerializeField] private UILabel	m_StatusPointNumLabel;
	[SerializeField] private UILabel	m_HPLabel;
	[SerializeField] private UILabel	m_ATKLabel;
	[SerializeField] private UILabel	m_MATKLabel;
	[SerializeField] private UILabel	m_DEFLabel;
	[SerializeField] private UILabel	m_MDEFLabel;
	[SerializeField] private UILabel	m_CRILabel;
	[SerializeField] private StatusUpBar	m_HpBar;
	[SerializeField] private StatusUpBar	m_AtkBar;
	[SerializeField] private StatusUpBar	m_MatkBar;
	[SerializeField] private StatusUpBar	m_DefBar;
	[SerializeField] private StatusUpBar	m_MdefBar;
	[SerializeField] private StatusUpBar	m_CriBar;
	[SerializeField] private UISprite	m_OKButtonSprite;
	[SerializeField] private BoxCollider	m_OKButtonCol;
	private bool		m_IsClickDisable = false;
	private long		m_UID;
	private GuardianData[]	m_GuardianData;
	private GuardianData?	m_SelectGuardianData;
	/// <summary>
	/// The m_Default* values are the server's allocations at load time. The proposed allocations
	/// live only in the bars' m_NowValue.
	/// </summary>
	private int		m_DefaultHp;
	private int		m_DefaultAtk;
	private int		m_DefaultMatk;
	private int		m_DefaultDef;
	private int		m_DefaultMdef;
	private int		m_DefaultCri;
	private int		m_Level;
	/// <summary>
	/// Unallocated points at load. OK is enabled only after some of these have been spent.
	/// </summary>
	private int		m_DefaultStatusPoint;
	private FacilityData[]	m_FacilityDatas;
	private UIFocusableComponent m_FocusCom;
	private string		m_MobName = string.Empty;

	public static GuildGuardianRaiseStatusUpWindow Create( long uid )
	{
		GuildGuardianRaiseStatusUpWindow window = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianRaiseStatusUpWindow" ).GetComponent< GuildGuardianRaiseStatusUpWindow >();
		window.m_UID = uid;
		return window;
	}
	protected override void Awake()
	{
		base.Awake();

		m_HpBar.StUpWindow = this;
		m_AtkBar.StUpWindow = this;
		m_MatkBar.StUpWindow = this;
		m_DefBar.StUpWindow = this;
		m_MdefBar.StUpWindow = this;
		m_CriBar.StUpWindow = this;

		// The order is HP, ATK, MATK, DEF, MDEF, CRI, the same order as the API arguments below.
		m_BarList = new List< StatusUpBar >();
		m_BarList.Add( m_HpBar );
		m_BarList.Add( m_AtkBar );
		m_BarList.Add( m_MatkBar );
		m_BarList.Add( m_DefBar );
		m_BarList.Add( m_MdefBar );
		m_BarList.Add( m_CriBar );

		m_TitleLabel.text			= StringTable.GetStringTable( StringTable.TableData.GUILD_GUARDIAN_RAISE_ST_UP_TITLE );
		m_OKButtonLabel.text		= StringTable.GetStringTable( StringTable.TableData.GUILD_GUARDIAN_RAISE_ST_UP_OK_BUTTON_TEXT );
		m_CloseButtonLabel.text	= StringTable.GetStringTable( StringTable.TableData.COMMON_CLOSE );

		m_StatusPointLabel.text	= StringTable.GetStringTable( StringTable.TableData.GUILD_GUARDIAN_RAISE_ST_UP_REMAINING );

		m_HPLabel.text	= StringTable.GetStringTable( StringTable.TableData.CHARACTER_STATUS_MAX_HP );
		m_ATKLabel.text	= StringTable.GetStringTable( StringTable.TableData.CHARACTER_STATUS_POWER );
		m_MATKLabel.text	= StringTable.GetStringTable( StringTable.TableData.CHARACTER_STATUS_MAGIC_POWER );
		m_DEFLabel.text	= StringTable.GetStringTable( StringTable.TableData.CHARACTER_STATUS_DEFENCE );
		m_MDEFLabel.text	= StringTable.GetStringTable( StringTable.TableData.CHARACTER_STATUS_MAGIC_DEFENCE );
		m_CRILabel.text	= StringTable.GetStringTable( StringTable.TableData.CHARACTER_STATUS_CRITICAL );

		m_StatusPointNumLabel.text	= string.Empty;

		// STATUS_CAP is the largest status point value in the guardian levels table.
		STATUS_CAP = GlobalResources.instance.guardianLevelsData.getMaxStatusPoint();
	}
	private void Delete(){
		Destroy( gameObject );
	}
	IEnumerator Start()
	{
		// The window is moved 5000 units aside while data loads and restored at the end of Start,
		// so it is not seen half-filled.
		Vector3 pos = gameObject.transform.localPosition;
		Vector3 tmp_pos = pos;
		tmp_pos.x += 5000.0f;
		gameObject.transform.localPosition = tmp_pos;

		//通信
		CommonUtilBase.CreateConnectDialog();
		m_SelectGuardianData = null;
		yield return CommonApi.GuildGuardianGetInfo( ( GuardianData[] data ) =>
		{
			m_GuardianData = data;
			for( int i = 0; i < m_GuardianData.Length; i++ ) {
				if( m_GuardianData[ i ].uid == m_UID ) {
					m_SelectGuardianData = m_GuardianData[ i ];
					break;
				}
			}
		});
		// Facility data is used only to build the confirmation description in ClickOKButton.
		yield return CommonApi.GuildGuardianGetFacilityInfo( ( FacilityData[] datas ) =>
		{
			m_FacilityDatas = datas;
		});
		CommonUtilBase.DeleteConnectDialog();

		if( m_SelectGuardianData != null ) {
			Monster mobEle = GlobalResources.instance.monsterData.find( ( int )m_SelectGuardianData?.mob_no );
			if( mobEle != null ) {
				m_MobName = mobEle.monster_jname;
			}

			// A default element stands in when the table has no entry, so the multipliers below
			// are read from a real object.
			GuildGuardianInfoListElement infoEle = GlobalResources.instance.guildGuardianInfoListData.find( ( int )m_SelectGuardianData?.mob_no );
			if( infoEle == null ) {
				infoEle = new GuildGuardianInfoListElement();
			}

			GuardianLevelsElement levelEle = GlobalResources.instance.guardianLevelsData.find( ( int )m_SelectGuardianData?.exp );
			if( levelEle != null ) {
				m_Level = levelEle.level;
				m_DefaultHp = m_SelectGuardianData?.mhp ?? 0;
				m_DefaultAtk = m_SelectGuardianData?.atk ?? 0;
				m_DefaultMatk = m_SelectGuardianData?.matk ?? 0;
				m_DefaultDef = m_SelectGuardianData?.def ?? 0;
				m_DefaultMdef = m_SelectGuardianData?.mdef ?? 0;
				m_DefaultCri = m_SelectGuardianData?.cri ?? 0;
				// Despite its name, this is the total already allocated. For example, level point
				// 20 with allocations 3+2+0+5+1+1 = 12 leaves amari = 8. A negative result is
				// clamped to 0.
				int remainingPt = ( m_SelectGuardianData?.mhp ?? 0 ) + ( m_SelectGuardianData?.atk ?? 0 ) + ( m_SelectGuardianData?.matk ?? 0 ) + ( m_SelectGuardianData?.def ?? 0 ) + ( m_SelectGuardianData?.mdef ?? 0 ) + ( m_SelectGuardianData?.cri ?? 0 );
				int amari = levelEle.point - remainingPt;
				if( amari < 0 ) {
					amari = 0;
				}
				currentStatusPt = ( short )amari;
				m_DefaultStatusPoint = amari;
			}
			// The second argument is the displayed stat: the base monster value plus allocated
			// points times the per-point rate. For example, mhp 1000 plus 3 points at rate 50
			// gives 1150. If levelEle was null the defaults stay 0 and only the base values show.
			m_HpBar.SetValue(  m_DefaultHp, ( int )( ( mobEle?.status_mhp ?? 0 ) + m_DefaultHp * infoEle.hp ) );
			m_AtkBar.SetValue(  m_DefaultAtk, ( int )( ( mobEle?.weapon_min_atk ?? 0 ) + m_DefaultAtk * infoEle.atk ) );
			m_MatkBar.SetValue( m_DefaultMatk, ( int )( ( mobEle?.weapon_min_magatk ?? 0 ) + m_DefaultMatk * infoEle.matk ) );
			m_DefBar.SetValue( m_DefaultDef, ( int )( ( mobEle?.protector_phydef ?? 0 ) + m_DefaultDef * infoEle.def ) );
			m_MdefBar.SetValue( m_DefaultMdef, ( int )( ( mobEle?.protector_magdef ?? 0 ) + m_DefaultMdef * infoEle.mdef ) );
			m_CriBar.SetValue( m_DefaultCri, ( int )( ( mobEle?.status_dex ?? 0 ) + m_DefaultCri * infoEle.cri ) );

			// Right after loading, the remaining count equals m_DefaultStatusPoint, so OK starts
			// disabled.
			ChangeStatusPoint();
		}

		SetFocus();

		gameObject.transform.localPosition = pos;
	}
	//戻るキーが押された時
	public override void OnBackKey()
	{
		if( m_IsClickDisable ) {
			return;
		}

		// Closes without sending the proposed allocation.
		Delete();
	}

	//------------------------------------------------------------------------------------
	//	タッチ関連
	//------------------------------------------------------------------------------------
	//子供のタッチ反応が取れるのはOnChildClickを定義したときのみ。
	public override void OnChildClick( GameObject component )
	{
		if( m_IsClickDisable ) {
			return;
		}

		// The coroutine is hosted on CommonUtilBase because ClickOKButton deactivates this
		// GameObject.
		CommonUtilBase.StartCoroutine( OnClickTask( component ) );
	}
	IEnumerator OnClickTask( GameObject	component )
	{
		m_IsClickDisable = true;
		// After OK the flag is reset. That matters when the confirm box was cancelled or the
		// preview request failed and the window stays open for more edits.
		switch( component.name ) {
			case "CloseButton":
				Delete();
				yield break;
			case "OKButton":
				yield return CommonUtilBase.StartCoroutine( ClickOKButton() );
				break;
		}
		m_IsClickDisable = false;
		yield break;
	}
	// ストテータスUP本数値データ表示更新。
	public override void UpdateStatusPt()
	{
		// The plus buttons are chosen from currentStatusPt as it stands on entry.
		// ChangeStatusPoint then recomputes the count from the bars and overwrites the label.
		m_StatusPointNumLabel.text = currentStatusPt.ToString();

		if ( currentStatusPt == 0 ) {
			AllOffPlusButton();
		} else {
			AllOnPlusButton();
		}

		ChangeStatusPoint();
	}
	private void ChangeStatusPoint()
	{
		GuardianLevelsElement levelEle = GlobalResources.instance.guardianLevelsData.find( ( int )m_SelectGuardianData?.exp );
		if( levelEle != null ) {
			// Same calculation as in Start, but using the bars' proposed values. For example, 20
			// points with bars summing to 15 leaves 5.
			int remainingPt = m_HpBar.m_NowValue + m_AtkBar.m_NowValue + m_MatkBar.m_NowValue + m_DefBar.m_NowValue + m_MdefBar.m_NowValue + m_CriBar.m_NowValue;
			int amari = levelEle.point - remainingPt;
			if( amari < 0 ) {
				amari = 0;
			}
			currentStatusPt = ( short )amari;
		}
		m_StatusPointNumLabel.text = currentStatusPt.ToString();
		// OK is enabled only if points were free at load and fewer remain now. For example,
		// default 8 and current 5 enables it, while a default of 0 always leaves it disabled.
		if( m_DefaultStatusPoint != 0 && m_DefaultStatusPoint > currentStatusPt ) {
			m_OKButtonCol.enabled = true;
			m_OKButtonLabel.color = Color.white;
			m_OKButtonSprite.color = Color.white;
		} else {
			m_OKButtonCol.enabled = false;
			m_OKButtonLabel.color = new Color32(121, 121, 121, 255 );
			m_OKButtonSprite.color = new Color32(121, 121, 121, 255 );
		}
	}
	IEnumerator ClickOKButton()
	{
		string proxy_status_text = null;
		// Only a guardian with status_text asks the server for preview text using the proposed
		// values. On failure the dialog stays open and nothing is sent. Otherwise
		// proxy_status_text stays null.
		if( string.IsNullOrEmpty( m_SelectGuardianData?.status_text ) == false ) {
				ServerApiResult result = ServerApiResult.COMMUNICATION_ERROR;
				yield return CommonApi.GuildGuardianStUpConfirm( ( ServerApiResult res, string text ) =>
				{
					result = res;
					proxy_status_text = text;
				}, m_UID, m_HpBar.m_NowValue, m_AtkBar.m_NowValue, m_MatkBar.m_NowValue, m_DefBar.m_NowValue, m_MdefBar.m_NowValue, m_CriBar.m_NowValue );
			if( result != ServerApiResult.GAMEAPIRESULT_OK ) {
					yield return CommonApiBase.MessageBoxStart( () =>{ }, StringTable.GetStringTable( StringTable.TableData.GUILD_GUARDIAN_RAISE_ST_UP_TITLE ), StringTable.SystemUI1, true );
					yield break;
				}
			
		}
		// Hidden while the confirm box is up. It is shown again only if the player cancels.
		gameObject.SetActive( false );

		// The description combines the proposed bar values with the values stored on the server,
		// together with the facility data.
		string desc = GuildGuardianWindow.GetGuardianStatusString( proxy_status_text,
																	  m_SelectGuardianData?.mob_no ?? 0,
																	  m_SelectGuardianData?.exp ?? 0,
																	  m_HpBar.m_NowValue,
																	  m_AtkBar.m_NowValue,
																	  m_MatkBar.m_NowValue,
																	  m_DefBar.m_NowValue,
																	  m_MdefBar.m_NowValue,
																	  m_CriBar.m_NowValue,
																	  m_FacilityDatas,
																	  m_SelectGuardianData?.mhp ?? 0,
																	  m_SelectGuardianData?.atk ?? 0,
																	  m_SelectGuardianData?.matk ?? 0,
																	  m_SelectGuardianData?.def ?? 0,
																	  m_SelectGuardianData?.mdef ?? 0,
																	  m_SelectGuardianData?.cri ?? 0 );

		bool isYes = false;
		GuildGuardianRaiseConfirmWindow window = GuildGuardianRaiseConfirmWindow.Create( ( bool res ) =>
		{
			isYes = res;
		}, "Lv" + m_Level.ToString() + " " + m_MobName, desc );
		// A destroyed Unity object compares equal to null, so this loop checks once per frame
		// until the confirm box deletes itself. isYes has already been set by then.
		while( window != null ) {
			yield return null;
		}

		if( isYes ) {
			//■通信通信を開始
			CommonUtilBase.CreateConnectDialog();
			//API処理中、ダイアログを表示する。

			ServerApiResult result = ServerApiResult.COMMUNICATION_ERROR;
			// Commits the same six values that were shown in the confirmation.
			yield return CommonApi.GuildGuardianStUp( ( ServerApiResult res ) =>
			{
				result = res;
			}, m_UID, m_HpBar.m_NowValue, m_AtkBar.m_NowValue, m_MatkBar.m_NowValue, m_DefBar.m_NowValue, m_MdefBar.m_NowValue, m_CriBar.m_NowValue );

			CommonUtilBase.DeleteConnectDialog();

			// The generic system message is the default, so any non-OK result shows it.
			string msg = StringTable.SystemUI1;
			if( result == ServerApiResult.GAMEAPIRESULT_OK ) {
				msg = StringTable.GetStringTable( StringTable.TableData.GUILD_GUARDIAN_RAISE_ST_UP_SOUCEEDED_TEXT );
			}
			yield return CommonApiBase.MessageBoxStart( () =>{ }, StringTable.GetStringTable( StringTable.TableData.GUILD_GUARDIAN_RAISE_ST_UP_TITLE ), msg, true );
			// The window closes after the message whether the request succeeded or failed.
			Delete();
		} else {
			gameObject.SetActive( true );
		}
		yield break;
	}

	private void SetFocus()
	{
		// SetFocusLink builds another focus component and stores it in m_FocusCom, so the
		// component holding the explicit links is the one kept.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject );

		SetFocusLink();

		m_FocusCom.enableDisabledColMove = true;
	}
	private List< GameObject > GetFocusObjList()
	{
		//獲得したフォーカスを順番にセットする。
		List< GameObject > objList = new List< GameObject >();

		// Focus order is plus then minus for each stat in bar order, followed by OK and Close.
		objList.Add( m_HpBar.PlusButtonObj );
		objList.Add( m_HpBar.MinusButtonObj );
		objList.Add( m_AtkBar.PlusButtonObj );
		objList.Add( m_AtkBar.MinusButtonObj );
		objList.Add( m_MatkBar.PlusButtonObj );
		objList.Add( m_MatkBar.MinusButtonObj );
		objList.Add( m_DefBar.PlusButtonObj );
		objList.Add( m_DefBar.MinusButtonObj );
		objList.Add( m_MdefBar.PlusButtonObj );
		objList.Add( m_MdefBar.MinusButtonObj );
		objList.Add( m_CriBar.PlusButtonObj );
		objList.Add( m_CriBar.MinusButtonObj );
		objList.Add( m_OKButtonCol.gameObject );
		objList.Add( m_CloseButtonLabel.transform.parent.gameObject );

		return( objList );
	}
	private void SetFocusLink()
	{
		GameObject okBtn = m_OKButtonCol.gameObject;
		GameObject closeBtn = m_CloseButtonLabel.transform.parent.gameObject;

		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(  GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject );
		// Default movement is turned off, so cursor movement follows only the link elements added
		// below.
		m_FocusCom.disableDefaultMove = true;
		m_FocusCom.enableDisabledColMove = true;
		m_FocusCom.SetCancelButtonChange( closeBtn );

		GameObject hpPlus = m_HpBar.PlusButtonObj;
		GameObject hpMinus = m_HpBar.MinusButtonObj;
		GameObject atkPlus = m_AtkBar.PlusButtonObj;
		GameObject atkMinus = m_AtkBar.MinusButtonObj;
		GameObject matkPlus = m_MatkBar.PlusButtonObj;
		GameObject matkMinus = m_MatkBar.MinusButtonObj;
		GameObject defPlus = m_DefBar.PlusButtonObj;
		GameObject defMinus = m_DefBar.MinusButtonObj;
		GameObject mdefPlus = m_MdefBar.PlusButtonObj;
		GameObject mdefMinus = m_MdefBar.MinusButtonObj;
		GameObject criPlus = m_CriBar.PlusButtonObj;
		GameObject criMinus = m_CriBar.MinusButtonObj;


		// In the third slot, the plus buttons chain from HP down to CRI and then to Close, and the
		// minus buttons chain the same way to OK. The last two slots pair most plus buttons with
		// their own minus button, and they pair OK with Close.
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( hpPlus, closeBtn, atkPlus, hpMinus, hpMinus ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( hpMinus, okBtn, atkMinus, atkPlus, atkPlus ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( atkPlus, hpPlus, matkPlus, atkMinus, atkMinus ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( atkMinus, okBtn, matkMinus, atkPlus, atkPlus ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( matkPlus, atkPlus, defPlus, matkMinus, matkMinus ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( matkMinus, atkMinus, defMinus, matkPlus, matkPlus ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( defPlus, matkPlus, mdefPlus, defMinus, defMinus ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( defMinus, matkMinus, mdefMinus, defPlus, defPlus ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( mdefPlus, defPlus, criPlus, mdefMinus, mdefMinus ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( mdefMinus, defMinus, criMinus, mdefPlus, mdefPlus ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( criPlus, mdefPlus, closeBtn, criMinus, criMinus ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( criMinus, mdefMinus, okBtn, criPlus, criPlus ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( okBtn, criMinus, atkMinus, closeBtn, closeBtn ) );
		m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( closeBtn, criPlus, atkPlus, okBtn, okBtn ) );
	}
}
