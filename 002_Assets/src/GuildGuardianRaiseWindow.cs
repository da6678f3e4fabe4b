/*
 * Shows one guild guardian, chosen by UID, with its GP, remaining status points and stat text, and
 * opens the level-up and status-up sub-windows. Create stores the UID. Awake fills the fixed
 * labels, locks input and builds cursor focus. Start runs ReloadInfo, which fetches guild info,
 * the guardian list and facility data one after another, then unlocks input. Each sub-window path
 * hides this window, waits until the child object is destroyed, then shows this window again and
 * reloads so the display reflects any change. m_IsClickDisable is the one gate shared by the back
 * key and all button clicks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//ギルドガーディアン育成ウィンドウ
public class GuildGuardianRaiseWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel = null;	//Labelガーディアン名
	[SerializeField]
	private UILabel m_LvUpButtonLabel = null;	//LabelLvアップ
	[SerializeField]
	private UILabel m_StatusUpButtonLabel = null;	//LabelステータスUP
	[SerializeField]
	private UILabel m_CloseButtonLabel = null;	//Labelとじる
	[SerializeField]
	private UILabel m_GPLabel = null;	//LabelGP数
	[SerializeField]
	private UILabel m_StatusPointLabel = null;	//Labelステータスポイント
	[SerializeField]
	private UILabel m_StatusPointNumLabel = null;	//Labelステータスポイント数
	[SerializeField]
	private ItemDescPanel m_DescPanel = null;	//ItemDescPanelステータステキスト
	[SerializeField]
	private UISprite m_LvUpButtonSprite = null;         //LvアップHButtonスプライト
    [SerializeField]
    private BoxCollider m_LvUpButtonCol;				//LvアップHButtonコライダー

    /// <summary>
    /// While true, OnBackKey and OnChildClick return at once; it is true from Awake until the first
    /// load ends, and for the whole of each click task.
    /// </summary>
    private bool m_IsClickDisable = false;				//クリック許可

	/// <summary>
	/// Set by Create; ReloadInfo selects the guardian whose uid equals it, and both child windows
	/// are created with it.
	/// </summary>
	private long m_UID = 0;								//UID
	private GuardianData[] m_GuardianData = null;		//ガーディアンデータリスト
	/// <summary>
	/// Null when no guardian in the latest fetch has m_UID; the description is then cleared, while
	/// the title and point labels keep their earlier text.
	/// </summary>
	private GuardianData? m_SelectGuardianData = null;	//選択ガーディアンデータ
	/// <summary>
	/// Facility list from the latest reload, passed to GetGuardianStatusString so facility buffs
	/// are added to the shown stats.
	/// </summary>
	private FacilityData[] m_FacilityDatas = null;      //ギルド施設データ

	private UIFocusableComponent m_FocusCom;

    public static GuildGuardianRaiseWindow Create( long uid )
	{
		GuildGuardianRaiseWindow inst = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianRaiseWindow" ).GetComponent<GuildGuardianRaiseWindow>();
		// Awake does not read m_UID; Start, which reads it through ReloadInfo, runs after Create
		// has returned.
		inst.m_UID = uid;
		return inst;
	}

	protected override void Awake()
	{
		base.Awake();

		m_TitleLabel.text = string.Empty;
		m_LvUpButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.GUILD_63 );
		m_StatusUpButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.GUILD_64 );
		m_CloseButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.COMMON_0 );
		m_StatusPointLabel.text = StringTable.GetStringTable( StringTable.TableData.GUILD_65 );
		m_GPLabel.text = string.Empty;
 		m_StatusPointNumLabel.text = string.Empty;
		// Stays locked until Start finishes the first ReloadInfo, so no input acts on a window
		// that has not loaded.
		m_IsClickDisable = true;

		SetFocus();
    }

    private void Delete()
	{
		GameObject.Destroy( gameObject );
    }

	private IEnumerator Start()
	{
        yield return ReloadInfo();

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

		// A coroutine owned by this component would stop when the click handlers deactivate
		// gameObject, so the task is started through CommonUtil instead.
		CommonUtil.StartCoroutine( OnClickTask( component ) );
    }

	//ボタンクリック
	private IEnumerator OnClickTask( GameObject component )
	{
		// The lock covers the whole task, including the wait on a child window and the reload
		// after it.
		m_IsClickDisable = true;

		//クリックした子のボタンごとに挙動を分ける
		switch( component.name )
		{
		// Close leaves without clearing the lock because the window is being destroyed; names not
		// listed fall through and only release the lock.
		case "CloseButton":
            {
				Delete();
			}
			yield break;
		case "LevelUpButton":
			yield return CommonUtil.StartCoroutine( ClickLevelUpButton() );
			break;
		case "StatusUpButton":
			yield return CommonUtil.StartCoroutine( ClickStatusUpButton() );
			break;
		}

		m_IsClickDisable = false;

		yield break;

	}

	//情報のロード
	private IEnumerator ReloadInfo()
	{
		// One connecting dialog covers all three requests and is removed only after the last one.
		CommonUtil.CreateConnectDialog();

        //ギルド情報取得
        yield return	CommonApi.GetGuildInfoStart(
            (GuildInfo info, GuildMemberInfo[] menbers)
            =>
            {
                m_GPLabel.text = CommonUtil.GetTextOfMoneyAmount(info.deliveryPoint , false) + " GP";
            }, 0, false);

        // Cleared first so that a guardian missing from this fetch is not left selected from an
        // earlier reload.
        m_SelectGuardianData = null;
		yield return CommonApi.GuildGuardianGetInfo(
		(GuardianData[] data)=>
		{
			m_GuardianData = data;
			// Linear search that keeps the first entry whose uid matches m_UID.
			for( int i = 0; i < m_GuardianData.Length; i++ ){
				if( m_GuardianData[i].uid == m_UID ){
					m_SelectGuardianData = m_GuardianData[i];
					break;
				}
			}
		});

        //ギルド施設情報取得
        yield return CommonApi.GuildGuardianGetFacilityInfo(
            (FacilityData[] datas) =>
            {
                m_FacilityDatas = datas;
            });

        CommonUtil.DeleteConnectDialog();

		//レベルアップボタン初期化
        m_DescPanel.DescText = string.Empty;
        if( m_SelectGuardianData.HasValue ){
			Monster mob = GlobalResources.instance.monsterData.find( m_SelectGuardianData.Value.mob_no );
			if( mob != null ){
				m_TitleLabel.text = mob.monster_jname;
			}

			GuardianLevelsElement guardianLevel = GlobalResources.instance.guardianLevelsData.find( m_SelectGuardianData.Value.exp );
			if( guardianLevel != null ){
				// With no level entry for level + 1 the guardian is at max level, so the button
				// collider is turned off and it is greyed to 121/121/121; otherwise it is turned
				// on and made white again.
				GuardianLevelsElement nextGuardianLevel = GlobalResources.instance.guardianLevelsData.findFromLevel( guardianLevel.level + 1 );
				if( nextGuardianLevel != null ){
					m_LvUpButtonCol.enabled = true;
					m_LvUpButtonLabel.color = Color.white;
					m_LvUpButtonSprite.color = Color.white;
				}else{
					//最大レベルに達しているから押せない
					m_LvUpButtonCol.enabled = false;
					m_LvUpButtonLabel.color = new Color32(121, 121, 121, 255 );
					m_LvUpButtonSprite.color = new Color32(121, 121, 121, 255 );
				}

				//ステータスポイント残数表示
				int usePoint = m_SelectGuardianData.Value.mhp + m_SelectGuardianData.Value.atk + m_SelectGuardianData.Value.matk + m_SelectGuardianData.Value.def + m_SelectGuardianData.Value.mdef + m_SelectGuardianData.Value.cri;
				int remainderPoint = guardianLevel.point - usePoint;

				if (remainderPoint < 0)
					remainderPoint = 0;

				m_StatusPointNumLabel.text = remainderPoint.ToString();

				//ステータス説明
				m_DescPanel.DescText = GuildGuardianWindow.GetGuardianStatusString( m_SelectGuardianData.Value.status_text, m_SelectGuardianData.Value.mob_no, m_SelectGuardianData.Value.exp,
					m_SelectGuardianData.Value.mhp, m_SelectGuardianData.Value.atk, m_SelectGuardianData.Value.matk, m_SelectGuardianData.Value.def, m_SelectGuardianData.Value.mdef, m_SelectGuardianData.Value.cri, m_FacilityDatas );
			}
        }

    }
	//レベルアップボタンクリック
	private IEnumerator ClickLevelUpButton()
	{
        // Hidden while the child window is open; the loop ends when the child is destroyed, since
        // Unity compares a destroyed object as equal to null.
        gameObject.SetActive(false);
        GuildGuardianRaiseLvUpWindow window = GuildGuardianRaiseLvUpWindow.Create( m_UID );

		//LvUp画面が終わるまで待機
		while( window != null ){
			yield return null;
		}

        gameObject.SetActive( true );
        // Reloads after the child closes, because level, exp and allocated points may have changed
        // there.
        yield return CommonUtil.StartCoroutine(ReloadInfo());

	}

	//ステータスアップボタンクリック
	private IEnumerator ClickStatusUpButton()
	{
		// Same hide, wait and reload sequence as ClickLevelUpButton.
		gameObject.SetActive( false );
		GuildGuardianRaiseStatusUpWindow window = GuildGuardianRaiseStatusUpWindow.Create( m_UID );

		//ステータスアップ画面が終わるまで待機
		while( window != null ){
			yield return null;
		}

		gameObject.SetActive( true );
		yield return CommonUtil.StartCoroutine( ReloadInfo() );
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject );
	}

	private List<GameObject> GetFocusObjList()
	{
		var ret = new List<GameObject>();
		// Cursor order is level-up, status-up, close; the level-up entry is the collider's object,
		// the others are the parent of each label.
		ret.Add( m_LvUpButtonCol.gameObject );
		ret.Add( m_StatusUpButtonLabel.transform.parent.gameObject );
		ret.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return ret;
	}
}
