/// <summary>
/// スキルウィンドウのスキルの内容ウィンドウ
/// </summary>
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Skill detail pane opened from a SkillMenuWindow. InfoUpdate fills it for one skill and picks
/// which buttons, labels and progress bar to show from the skill's trigger type and learned state.
/// LateUpdate keeps the refresh-skill text and bar in step with server data. Update and
/// PlayerController events switch the layout between the normal view and the shorter skill-boost
/// view. Button clicks run coroutines that learn a skill, level it up, toggle a refresh skill,
/// start or cancel a boost, or open shortcut registration.
/// </summary>
public class SkillDetailWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_SkillNameLabel;
	[SerializeField]
	private UILabel m_SkillLevelLabel;
	[SerializeField]
	private UILabel m_SkillSpLabel;
	[SerializeField]
	private UILabel m_SkillLvTextLabel;
	[SerializeField]
	private UISprite m_SkillTexture;
	[SerializeField]
	private GameObject m_DetailWindow;
	[SerializeField]
	private GameObject m_ShortCutButton;
	[SerializeField]
	private GameObject m_LevelUpButton;
	[SerializeField]
	private UIDraggablePanel m_DraggablePanel;
	[SerializeField]
	private UIPanel m_Panel;
	[SerializeField]
	private GameObject m_ScrollBarBackObj;
	[SerializeField]
	private GameObject m_ScrollBarForGrObj;
	[SerializeField]
	private UIFilledSprite m_ProgressBarSprite;
	[SerializeField]
	private UILabel m_ShortCutButtonLabel;
	[SerializeField]
	private UILabel m_LevelUpButtonLabel;
	[SerializeField]
	private UILabel m_SkillDetailLabel;
	[SerializeField]
	private GameObject m_SkillBoostButton;
	[SerializeField]
	private UILabel m_SkillBoostButtonLabel;
	[SerializeField]
	private Collider m_SkillBoostButtonCollider;
	[SerializeField]
	private UISprite m_SkillBoostButtonSprite;
	[SerializeField]
	private UILabel m_SkillBoostDescriptionLable;
	[SerializeField]
	private UILabel m_SkillBoostEffectTimeTextLabel;
	[SerializeField]
	private UILabel m_SkillBoostEffectTimeLabel;
	[SerializeField]
	private UILabel m_SkillBoostCoolTimeTextLabel;
	[SerializeField]
	private UILabel m_SkillBoostCoolTimeLabel;
	[SerializeField]
	private UILabel m_SkillBoostNeedJexpTextLabel;
	[SerializeField]
	private UILabel m_SkillBoostNeedJexpLabel;
	[SerializeField]
	private UILabel m_SkillBoostSettingTextLabel;
	[SerializeField]
	private UISlider skillBoostSettingSlider;
	[SerializeField]
	private GameObject m_SkillBoostRemainingTimeDispRoot;
	[SerializeField]
	private UILabel m_SkillBoostRemainingTimeTextLabel;
	[SerializeField]
	private GameObject m_NormalSkillDispRoot;
	[SerializeField]
	private GameObject m_SkillBoostDispRoot;

	/// <summary>
	/// Default layout shared by the draggable panel and the detail window. The clip range's width
	/// and height (430 x 444) equal the panel scale, so the clipped area covers the whole window in
	/// the normal state.
	/// </summary>
	private readonly Vector3 DEFAULT_PANEL_POS			= new Vector3( -15.0f, -52.0f, 0.0f );
	private readonly Vector3 DEFAULT_PANEL_SCALE		= new Vector3( 430.0f,  444.0f, 1.0f );
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE	= new Vector4( 0.0f,  0.0f, 430.0f,  444.0f );
	private readonly Vector3 DEFAULT_DETAIL_POS			= new Vector3( -200.0f,  200.0f, -1.0f );

	/// <summary>
	/// Owning menu, set by Create after the prefab is instantiated. During Awake it is still null,
	/// which is why the focus cancel action checks it for null when it fires.
	/// </summary>
	private SkillMenuWindow m_SkillMenuWindow;
	private SkillItemElement m_SelectSkill;
	/// <summary>
	/// Skills one level above the selection. An empty or null list hides or skips level-up. More
	/// than one entry means the next level branches and needs a choice.
	/// </summary>
	private List<SkillItemElement> m_NextLvSkills;
	/// <summary>
	/// True when the selected skill counts as learned (IsLearnNormal or the shortcut debug flag).
	/// It decides between the learn flow and the level-up or refresh flow, and which header text
	/// DetailTextSet uses.
	/// </summary>
	private bool m_IsLearnFlag;
	private bool m_IsMaster;
	/// <summary>
	/// Read from constant data in Awake. SetRefreshUsing divides both maximums by 60 to compare
	/// them with minute counts, so they are in seconds.
	/// </summary>
	private int m_RefreshSkillRestTimeMax;
	private int m_RefreshSkillChargeTimeMax;
	private float m_BuffRemainingTime;
	private UIFocusableComponent m_FocusCom = null;

	/// <summary>
	/// Number of rows in the skill boost table. It also sets the slider's step count.
	/// </summary>
	private int skillBoostTableNum = 0;
	/// <summary>
	/// One-based index into the skill boost table, kept between 1 and skillBoostTableNum. It is
	/// sent to the boost request and saved by SaveSkillBoostInfo.
	/// </summary>
	private int skillBoostSettingID = 1;

	public SkillItemElement SelectSkill
	{
		get { return this.m_SelectSkill; }
	}

	/// <summary>
	/// Instantiates the prefab under the 2D UI root and binds the menu. Awake has already run
	/// inside CreateUi by the time the menu is assigned, so Awake must not depend on
	/// m_SkillMenuWindow.
	/// </summary>
	public static SkillDetailWindow Create( SkillMenuWindow menu )
	{
		GameObject obj = CommonApiBase.CreateUi( "UI Root (2D)", "ui/SkillWindow/SkillDetailWindow" );
		SkillDetailWindow window = obj.GetComponent<SkillDetailWindow>();
		window.m_SkillMenuWindow = menu;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		SetText();
		// Only the first value of each constant entry is parsed. A missing entry or a non-numeric
		// value makes Awake throw before the boost setup and focus setup below can run.
		this.m_RefreshSkillRestTimeMax = int.Parse( GlobalResources.instance.constData.Find( GameConstants.REFRESH_SKILL_REST_TIME_MAX ).value[ 0 ] );
		this.m_RefreshSkillChargeTimeMax = int.Parse( GlobalResources.instance.constData.Find( GameConstants.REFRESH_SKILL_CHARGE_TIME_MAX ).value[ 0 ] );

        // Unless InfoUpdate has already run, m_SelectSkill is still null here, so this call always
        // ends up in the normal layout whatever the boost state is.
        ChangeSkillBoostDispState( ( PlayerController.inst.skillBoostState != SKILLBOOST_STATE.NONE ) );

        AddRedirectComponent();

		InitSkillBoostInfo();

		this.SetFocus();
    }

	/// <summary>
	/// Polls every frame while a boost or its cool time is running, so the remaining-time text and
	/// the button state stay current without waiting for events.
	/// </summary>
	void Update()
	{
		if( PlayerController.inst.skillBoostState != SKILLBOOST_STATE.NONE )
        {
			SkillBoostDispChangeTask();
		}
	}

    void OnDestroy()
    {
        // Removes the three handlers that InitSkillBoostInfo added to PlayerController. Without
        // this, the controller would keep calling into a destroyed window.
        TermRegistEvent();
    }

	protected override void LateUpdate()
	{
		base.LateUpdate();
		// Skips the update while no manager exists or while the manager is still refreshing skill
		// data. This matches ChangeDispState, which uses a rest time of 0 during a refresh.
		if( SkillWindowManager.m_inst == null || SkillWindowManager.m_inst.IsRefreshSkillUpdate )
		{
			return;
		}
		LerningSkillLoadResponsePacket.LerningSkillInfo? serverInfo = SkillWindowManager.m_inst.RefreshSkill;
		// Server refresh data describes a single skill. It is applied only when that skill is the
		// one shown here.
		if( this.m_SelectSkill == null || serverInfo == null || serverInfo.Value.skillitem_no != this.m_SelectSkill.skill_item_no )
		{
			return;
		}

		bool enable = serverInfo.Value.enable == null ? false : serverInfo.Value.enable.Value;
		int minute = GetRefreshSkillRestTime();
		// Rebuilds the description and the six-step bar every frame so the minute count and the
		// bar follow the server's charge timer.
		this.m_SkillDetailLabel.text = this.DetailTextSet( enable, minute );
		this.SetRefreshUsing( enable, minute );
	}

	// スキルブーストウィンドオープン時の処理をUiPanelControlに通知するように、ここでスキルブーストボタンにRedirect用コンポーネントを追加する。
	void AddRedirectComponent()
    {
		this.m_SkillBoostButton.AddComponent<UiComponentControl>().panelControll = this;
    }

	private void SetText()
	{
		// Fixed captions. Button labels set here can later be overwritten per skill by
		// LearnButtonChange and SetSkillBoostButtonEnable.
		this.m_TitleLabel.text				= StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLWINDOW_0004 );
		this.m_ShortCutButtonLabel.text		= StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLWINDOW_0009 );
		this.m_LevelUpButtonLabel.text		= StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLWINDOW_0005 );
		this.m_SkillBoostEffectTimeTextLabel.text			= StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLBOOST_0023 );
		this.m_SkillBoostCoolTimeTextLabel.text				= StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLBOOST_0027 );
		this.m_SkillBoostNeedJexpTextLabel.text				= StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLBOOST_0025 );
		this.m_SkillBoostSettingTextLabel.text				= StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLBOOST_0031 );

		this.m_SkillBoostButtonLabel.text			= StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLBOOST_0032 );
		this.m_SkillBoostDescriptionLable.text		= StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLBOOST_0022 );
	}

	public void InfoUpdate( SkillItemElement ele, bool isMaster )
	{
		// Order matters: the selection, the next-level list and m_IsLearnFlag must all be set
		// before ChangeDispState, which reads all three.
		this.m_SelectSkill = ele;
		this.m_IsMaster = isMaster;
		this.m_BuffRemainingTime = 0.0f;

		this.m_NextLvSkills = null;
		this.m_NextLvSkills = SkillWindowManager.m_inst.FindNextLevelSkill( this.m_SelectSkill.skill_item_no );

		// The ternary applies to the whole OR: the flag is true when the skill is learned normally
		// or when the debug skill flag is on.
		this.m_IsLearnFlag = this.IsLearnNormal( this.m_SelectSkill.skill_item_no ) || ShortCutManager.m_inst.DebugSkillFlag ? true : false;

		// Scroll position and clipping are reset, and the spring stopped, so a newly selected
		// skill always starts at the top of its description.
		this.m_DraggablePanel.transform.localPosition	= DEFAULT_PANEL_POS;
		this.m_DraggablePanel.panel.clipRange	= DEFAULT_PANEL_CLIPRANGE;
		this.m_DraggablePanel.DisableSpring();
		this.m_SkillNameLabel.text				= this.m_SelectSkill.japanese_name;
		this.m_SkillLevelLabel.text				= this.m_SelectSkill.skill_level.ToString();
		AtlasResources.inst.SetSkillSpriteAtlas( this.m_SkillTexture, this.m_SelectSkill.icon_texture_name );

        ChangeDispState( ele );

        // The drag collider is enabled only when the rendered description is taller than the
        // window minus a 10-unit margin. For example, a label 10 lines high at scale 20 (200) in
        // the normal 444-high window (threshold 434) gets no collider. ChangeDispState may already
        // have shrunk the window to 344 for the boost layout, which lowers the threshold to 334.
        if ( m_SkillDetailLabel.relativeSize.y * m_SkillDetailLabel.transform.localScale.y <= m_DetailWindow.transform.localScale.y - 10 )
        {
            m_DetailWindow.GetComponent<Collider>().enabled = false;
        }
        else
        {
            m_DetailWindow.GetComponent<Collider>().enabled = true;
        }
	}

	/// <summary>
	/// Applies the per-trigger visibility rules. LearnButtonChange sets labels and a first
	/// shortcut-button state, and the switch below may then override the shortcut button for some
	/// triggers.
	/// </summary>
	private void ChangeDispState( SkillItemElement setSkillItem )
	{
		bool refreshSkillUsing		= this.GetIsRefreshUsing();
		// While the manager is refreshing, the rest time is treated as 0 minutes instead of
		// reading data that is being replaced.
		int refreshSkillrestTime	= SkillWindowManager.m_inst.IsRefreshSkillUpdate ? 0 : this.GetRefreshSkillRestTime();

        LearnButtonChange( this.m_IsLearnFlag, refreshSkillUsing );
		this.m_SkillDetailLabel.text = DetailTextSet( refreshSkillUsing, refreshSkillrestTime );

        // The level label states set inside the cases below are replaced after the switch by the
        // unique_flg rule. Only the buttons, the SP label, the progress bar and the two display
        // roots keep their per-case values.
        switch ( ( SkillItemElement.SkillTrigger )setSkillItem.trigger )
		{
			case SkillItemElement.SkillTrigger.NORMAL:
			case SkillItemElement.SkillTrigger.D_NORMAL:
				// The SP cost shown comes from the skill's charge-0 normal skill. If that skill is
				// missing from the table, the cost label is hidden.
				SkillElement skillData = GlobalResources.instance.skillData.find( setSkillItem.charge0_normal_skill_id );
				if( skillData != null )
				{
					this.m_SkillSpLabel.enabled = true;
					this.m_SkillSpLabel.text	= string.Format( StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLLEVEL_0003 ), skillData.consume_skill_point );
				}
				else
				{
					this.m_SkillSpLabel.enabled = false;
				}
				if( this.m_IsLearnFlag )
				{
					// The call re-fetches m_NextLvSkills, so the next line's test uses fresh data.
					// Level-up is offered only when a next level exists and the skill is not
					// mastered.
					bool skillLevelUpFlag		= CheckSKillLevelUp( setSkillItem.skill_item_no );
					this.m_LevelUpButton.SetActive( ( this.m_NextLvSkills != null && this.m_NextLvSkills.Count > 0 && !this.m_IsMaster ) );
				}
				else
				{
					// For an unlearned skill that comes from a slot, level-up (which then works as
					// a learn button) appears unless the job is novice or the skill is unique. The
					// shortcut button here replaces the state LearnButtonChange gave it.
					bool fromSkillSlot			= SkillWindowManager.m_inst.IsSkillFromSlot( this.m_SelectSkill.skill_item_no );
					this.m_LevelUpButton.SetActive( ( ( fromSkillSlot && !this.m_SkillMenuWindow.IsJobNovice ) && !setSkillItem.unique_flg ) );
                    this.m_ShortCutButton.SetActive( fromSkillSlot );

				}
                this.m_ProgressBarSprite.enabled = false;
                this.m_SkillBoostDispRoot.SetActive( false );
                this.m_NormalSkillDispRoot.SetActive( true );
				break;
			case SkillItemElement.SkillTrigger.CHARGE:
			case SkillItemElement.SkillTrigger.BUFF:
			case SkillItemElement.SkillTrigger.TOGGLE:
			case SkillItemElement.SkillTrigger.RIDE:
				this.m_SkillSpLabel.enabled = false;
				if( this.m_IsLearnFlag )
				{
					bool skillLevelUpFlag		= CheckSKillLevelUp( setSkillItem.skill_item_no );
					this.m_LevelUpButton.SetActive( ( this.m_NextLvSkills != null && this.m_NextLvSkills.Count > 0 && !this.m_IsMaster ) );
				}
				else
				{
					bool fromSkillSlot			= SkillWindowManager.m_inst.IsSkillFromSlot( this.m_SelectSkill.skill_item_no );
					this.m_LevelUpButton.SetActive( ( ( fromSkillSlot && !this.m_SkillMenuWindow.IsJobNovice ) && !setSkillItem.unique_flg ) );
				}
                // Charge, buff, toggle and ride skills never show the shortcut button in this
                // pane, whatever LearnButtonChange chose.
                this.m_ShortCutButton.SetActive(false);
				this.m_ProgressBarSprite.enabled = false;
                this.m_SkillBoostDispRoot.SetActive( false );
                this.m_NormalSkillDispRoot.SetActive( true );
				break;
			case SkillItemElement.SkillTrigger.CONTINUED:
			case SkillItemElement.SkillTrigger.CONTINUED_B:
			case SkillItemElement.SkillTrigger.CONTINUED_C:
				this.m_SkillSpLabel.enabled = false;
				this.m_SkillLevelLabel.enabled = false;
				this.m_SkillLvTextLabel.enabled = false;

				this.m_LevelUpButton.SetActive( false );
				this.m_ProgressBarSprite.enabled = false;
                this.m_SkillBoostDispRoot.SetActive( false );
                this.m_NormalSkillDispRoot.SetActive( true );
				break;
			case SkillItemElement.SkillTrigger.REFRESH_SKILL:
				this.m_SkillSpLabel.enabled = false;
				this.m_SkillLevelLabel.enabled = false;
				this.m_SkillLvTextLabel.enabled = false;

				// For refresh skills, the level-up button always shows and works as the use or
				// stop toggle (see LearnButtonChange and EnterTask). The charge bar appears only
				// once the skill is learned.
				this.m_LevelUpButton.SetActive( true );
				this.m_ProgressBarSprite.enabled = this.m_IsLearnFlag;
				this.SetRefreshUsing( refreshSkillUsing, refreshSkillrestTime );
                this.m_SkillBoostDispRoot.SetActive( false );
                this.m_NormalSkillDispRoot.SetActive( true );
				break;
			// The skill-boost trigger skill swaps the normal detail root for the boost settings
			// root and has no level-up.
			case SkillItemElement.SkillTrigger.SKILLBOOST_TRIGGER:
				this.m_SkillSpLabel.enabled = false;
				this.m_ProgressBarSprite.enabled = false;

				this.m_LevelUpButton.SetActive( false );
                this.m_SkillBoostDispRoot.SetActive( true );
                this.m_NormalSkillDispRoot.SetActive( false );
                break;
			default:
				this.m_SkillSpLabel.enabled = false;
				this.m_LevelUpButton.SetActive( false );
				this.m_ProgressBarSprite.enabled = false;

                this.m_SkillBoostDispRoot.SetActive( false );
                this.m_NormalSkillDispRoot.SetActive( true );
				break;
		}
		this.m_SkillLevelLabel.enabled	= !setSkillItem.unique_flg;
		this.m_SkillLvTextLabel.enabled	= !setSkillItem.unique_flg;

		//スキルブースト中で、スキルブースト自身かスキルブーストの設定クールタイムスキルであるなら、残り時間表示を表示
		bool isTargetBoostDisp = ( PlayerController.inst.skillBoostState != SKILLBOOST_STATE.NONE ) &&
								( PlayerController.inst.CheckSkillBoostTargetSkill( setSkillItem.skill_item_no ) || setSkillItem.trigger == (int)SkillItemElement.SkillTrigger.SKILLBOOST_TRIGGER );
		m_SkillBoostRemainingTimeDispRoot.SetActive( isTargetBoostDisp );
        ChangeSkillBoostDispState( isTargetBoostDisp );
	}

	/// <summary>
	/// Returns true when no next level exists. The skillNo argument is not read; the lookup uses
	/// m_SelectSkill's number, and the result is also stored in m_NextLvSkills.
	/// </summary>
	private bool CheckSKillLevelUp( int skillNo )
	{
		this.m_NextLvSkills = SkillWindowManager.m_inst.FindNextLevelSkill( this.m_SelectSkill.skill_item_no );
		return ( this.m_NextLvSkills == null || this.m_NextLvSkills.Count <= 0 );
	}

	//ジェネレータ部分のスキル説明文から、具体的数字を取得してくる。
	public string DetailTextSet( bool isRefreshUsing, int refreshMinute )
	{
		// The header comes first: learning conditions for an unlearned skill, level-up text for a
		// learned one. The skill's description then follows. The refresh state is passed to
		// SkillDescription only for learned skills.
		string outText = string.Empty;
		SkillDescription skillDescription	= new SkillDescription( this.m_SelectSkill );
		skillDescription.charged_time_minutes	= refreshMinute;
		if( this.m_IsLearnFlag )
		{
			skillDescription.charged_enabled	= isRefreshUsing;
		}
		if( !this.m_IsLearnFlag )
		{
			outText	+= skillDescription.GetLeanConditionText();
		}
		else
		{
			outText	+= skillDescription.GetLevelUpText();
		}
		outText	+= skillDescription.GetDescriptionText();
		return outText;
	}

	public bool GetIsRefreshUsing()
	{
		// Returns false when there is no selection, no server info, or info for a different skill.
		// A missing enable value also counts as not in use.
		LerningSkillLoadResponsePacket.LerningSkillInfo? serverInfo = SkillWindowManager.m_inst.RefreshSkill;
		if( this.m_SelectSkill == null || serverInfo == null || serverInfo.Value.skillitem_no != this.m_SelectSkill.skill_item_no )
		{
			return false;
		}
		return ( serverInfo.Value.enable == null ) ? false : serverInfo.Value.enable.Value;
	}

	public int GetRefreshSkillRestTime()
	{
		LerningSkillLoadResponsePacket.LerningSkillInfo? serverInfo = SkillWindowManager.m_inst.RefreshSkill;
		if( this.m_SelectSkill == null || serverInfo == null || serverInfo.Value.skillitem_no != this.m_SelectSkill.skill_item_no )
		{
			return 0;
		}
		// Both casts truncate, and because seconds is the total rather than the remainder, any
		// duration of one second or more adds a minute. For example, 90 s gives 1 + 1 = 2, 120 s
		// gives 2 + 1 = 3, and 0.5 s gives 0.
		int minute = (int)serverInfo.Value.charged_time.TotalMinutes;
		int seconds = (int)serverInfo.Value.charged_time.TotalSeconds;
		if( seconds > 0 )
		{ minute += 1;}
		return minute;
	}

	/// <summary>
	/// Draws a six-step bar. While the skill is in use, it shows remaining use time against the
	/// rest maximum in red. Otherwise it shows charge progress against the charge maximum in green.
	/// </summary>
	public void SetRefreshUsing( bool enable, int minute )
	{
		int maxMinute = 0;
		float baseAmount = 0.0f;
		int addIndex = 0;
		if( enable )
		{
			this.m_ProgressBarSprite.color = new Color( 1.0f, 0.25f, 0.25f, 1.0f );//red
			// Integer division turns the seconds maximum into whole minutes. A maximum under 60
			// seconds gives 0, and the guard below then leaves the bar empty instead of using the
			// infinite ratio.
			maxMinute = this.m_RefreshSkillRestTimeMax / 60;
			baseAmount = (minute / (float)maxMinute );
			addIndex = 1;
		}
		else
		{
			this.m_ProgressBarSprite.color = new Color( 0.2f, 1.0f, 0.36f, 1.0f );//green
			maxMinute = this.m_RefreshSkillChargeTimeMax / 60;
			// Charging fills as the remaining minutes fall. With a maximum of 7200 s (120 min) and
			// 30 min left, the amount is 1 - 0.25 = 0.75.
			baseAmount = 1.0f - (minute / (float)maxMinute );
			addIndex = 0;
		}
		this.m_ProgressBarSprite.fillAmount = 0.0f;
		if( maxMinute > 0 )
		{
			baseAmount = Mathf.Clamp01( baseAmount );
			// Snaps the amount to sixths. Charging at 0.75 gives floor(4.5) = 4, so the fill is
			// 4/6. In use, with a 3600 s maximum and 25 min left, 0.4167 gives floor(2.5) + 1 = 3,
			// so the fill is 3/6. The +1 keeps any active use from showing as empty.
			this.m_ProgressBarSprite.fillAmount = ( Mathf.FloorToInt( (float)baseAmount / (1.0f/6.0f) ) + addIndex ) /6.0f;
		}
	}

	//自前でスキルの装備チェック
	public bool IsLearnNormal( int _skillItemNo )
	{
        // A skill counts as learned if its number appears in any of the three manager lists:
        // learned skills, slot-granted skills, or rein-bonus skills. maxHit stays 0, so a single
        // match is enough. Each array must be non-null, because foreach over null throws.
        int numHit = 0;
        int maxHit = 0;

        LerningSkillLoadResponsePacket.LerningSkillInfo[] learningSkills = SkillWindowManager.m_inst.LearnSkills;
        foreach( var i in learningSkills )
        {
            if( i.skillitem_no == _skillItemNo )
            {
                ++numHit;
            }
        }
        int[] learningSkillsFromSlot = SkillWindowManager.m_inst.LearnSkillsFromSlot;
        foreach( var i in learningSkillsFromSlot )
        {
            if( i == _skillItemNo )
            {
                ++numHit;
            }
        }
        int[] learningSkillsFromReinBonus = SkillWindowManager.m_inst.LearnSkillsFromReinBonus;
        foreach( var i in learningSkillsFromReinBonus )
        {
            if( i == _skillItemNo )
            {
                ++numHit;
            }
        }
        return ( numHit > maxHit );
	}

	//リフレッシュスキル使用状況に合わせてボタンを変更
	private void LearnButtonChange( bool learnFlag, bool isRefreshSkillUsing )
	{
		// Unlearned: a default skill keeps the shortcut button. Any other skill turns the level-up
		// label into the learn caption at scale 30 and hides the shortcut button.
		if( !learnFlag )
		{
			if( this.m_SelectSkill.IsDefaultSKill )
			{
				this.m_ShortCutButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLWINDOW_0009 );
				this.m_ShortCutButton.SetActive( true );
			}
			else
			{
				this.m_LevelUpButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLWINDOW_0013 );
				this.m_LevelUpButtonLabel.transform.localScale = new Vector3( 30.0f, 30.0f, 1.0f );
				this.m_ShortCutButton.SetActive( false );
			}
		}
		else
		{
			SkillItemElement.SkillTrigger skillTrigger	= (SkillItemElement.SkillTrigger)this.m_SelectSkill.trigger;
			if( skillTrigger == SkillItemElement.SkillTrigger.REFRESH_SKILL )
			{
				// For a learned refresh skill, the level-up label shows one of two captions
				// depending on whether the skill is currently in use, because the same button
				// toggles it through EnterTask.
				this.m_LevelUpButtonLabel.text	= isRefreshSkillUsing ? StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLLEVEL_0004 ) : StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLLEVEL_0005 );
			}
			else
			{
 				this.m_LevelUpButtonLabel.text	= StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLWINDOW_0010 ); 
			}
			this.m_LevelUpButtonLabel.transform.localScale = new Vector3( 25.0f, 30.0f, 1.0f );

			// Normal and D_NORMAL skills, and default skills, keep a shortcut button.
			// ChangeDispState may still hide it afterwards for some trigger types.
			if( skillTrigger == SkillItemElement.SkillTrigger.NORMAL || skillTrigger == SkillItemElement.SkillTrigger.D_NORMAL )
			{
				this.m_ShortCutButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLWINDOW_0009 );
				this.m_ShortCutButton.SetActive( true );
			}
			else
			{
				if( this.m_SelectSkill.IsDefaultSKill )
				{
					this.m_ShortCutButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLWINDOW_0009 );
					this.m_ShortCutButton.SetActive( true );
				}
				else
				{
					this.m_ShortCutButton.SetActive( false );
				}
			}
		}
	}

    private void ChangeSkillBoostDispState( bool isSkillBoost )
    {
		// With no skill selected, the normal layout is used even during a boost, because the boost
		// layout is only meaningful for a selected skill.
		if( this.m_SelectSkill == null )
		{
            NormalDetaileState();
        } else
		if( isSkillBoost ) {
            SkillBoostDetailState();
		} else
		{
			NormalDetaileState();
		}
    }

    private void NormalDetaileState()
    {
		// 通常のスキル詳細表示パネルを公開する
        m_DetailWindow.transform.localScale = DEFAULT_PANEL_SCALE;
        m_DetailWindow.transform.localPosition = DEFAULT_PANEL_POS;

        Vector3 defScale = m_ScrollBarBackObj.transform.localScale;
        m_ScrollBarBackObj.transform.localScale  = new Vector3(defScale.x, DEFAULT_PANEL_SCALE.y, defScale.z);
        m_ScrollBarForGrObj.transform.localScale = new Vector3(defScale.x, DEFAULT_PANEL_SCALE.y, defScale.z);
        m_Panel.clipRange = new Vector4(0.0f, 0.0f, DEFAULT_PANEL_SCALE.x, DEFAULT_PANEL_SCALE.y);

        m_Panel.gameObject.transform.localPosition = m_DetailWindow.transform.localPosition;
        m_SkillDetailLabel.transform.localPosition = DEFAULT_DETAIL_POS;

        m_SkillBoostRemainingTimeDispRoot.SetActive( false );
    }

    private void SkillBoostDetailState()
    {
		// スキルブーストのスキル詳細表示パネルを公開する
		float modifyHeight = DEFAULT_PANEL_SCALE.y - ( 256 - 156 );   // 100
		m_DetailWindow.transform.localScale = new Vector3( DEFAULT_PANEL_SCALE.x, modifyHeight, DEFAULT_PANEL_SCALE.z );
        m_DetailWindow.transform.localPosition = new Vector3( DEFAULT_PANEL_POS.x, -2, DEFAULT_PANEL_POS.z );

        Vector3 defScale = m_ScrollBarBackObj.transform.localScale;
        m_ScrollBarBackObj.transform.localScale  = new Vector3(defScale.x, modifyHeight, defScale.z);
        m_ScrollBarForGrObj.transform.localScale = new Vector3(defScale.x, modifyHeight, defScale.z);
        m_Panel.clipRange = new Vector4(0.0f, 0.0f, DEFAULT_PANEL_SCALE.x, modifyHeight );

        m_Panel.gameObject.transform.localPosition = m_DetailWindow.transform.localPosition;
        // The description label starts at y 150 instead of 200 so its top stays inside the
        // shortened clip area.
        m_SkillDetailLabel.transform.localPosition = new Vector3( DEFAULT_DETAIL_POS.x, ( 256 - 106 ), DEFAULT_DETAIL_POS.z );   // 150

        m_SkillBoostRemainingTimeDispRoot.SetActive( true );
    }


    private void SkillBoostDispChangeTask()
    {
        // Refreshes the button first so that it greys out as soon as cool time begins, even though
        // the events also do this.
        SetSkillBoostButtonEnable( PlayerController.inst.skillBoostState );

		if( PlayerController.inst.skillBoostState == SKILLBOOST_STATE.NONE )
		{
            return;
        }

		// While boosting, the boost limit is shown. Otherwise the state here is cool time, so the
		// cool limit is shown and SetBoostTime receives isCool true.
		m_BuffRemainingTime		= PlayerController.inst.isSkillBoost ? PlayerController.inst.GetBoostLimitTime() : PlayerController.inst.GetCoolLimitTime();

		SetBoostTime( (PlayerController.inst.isSkillBoost == false ? true : false ), m_BuffRemainingTime );
    }


    private void SetSkillBoostButtonEnable( SKILLBOOST_STATE state )
    {
        // Only cool time disables the button. Both NONE and VALID leave it clickable: VALID shows
        // the cancel-side caption and NONE the use caption, which matches ClickBoostButton's
        // branches.
        bool isDisable = ( state == SKILLBOOST_STATE.COOL_TIME );

        m_SkillBoostButtonCollider.enabled = !isDisable;

		Color btnColor = ( isDisable == false ) ? Color.white : Color.grey;
        m_SkillBoostButtonSprite.color = btnColor;
        m_SkillBoostButtonLabel.color = btnColor;

        m_SkillBoostButtonLabel.text = ( state == SKILLBOOST_STATE.VALID ) ? StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLBOOST_0041 ) :
													    	 StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLBOOST_0032 );
    }


    private void SetBoostTime( bool isCool, float time )
	{
		// Minutes and Seconds are TimeSpan components, not totals. For example, 125.7 s is shown
		// as 2 and 5.
		System.TimeSpan displayTime	= System.TimeSpan.FromSeconds( (double)time );
        string copyText = string.Format( StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLBOOST_0030), displayTime.Minutes, displayTime.Seconds );
        m_SkillBoostRemainingTimeTextLabel.text = isCool == true ? StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLBOOST_0029 ) + "(" + copyText + ")" :
                                                                   StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLBOOST_0028 ) + "(" + copyText + ")";
	}


    /// <summary>
    /// PlayerController event handler, subscribed in InitSkillBoostInfo. Each of the three handlers
    /// forces the layout and the button to match the new boost state.
    /// </summary>
    private void ChangeSkillBoostState()
    {
        ChangeSkillBoostDispState( true );
        SetSkillBoostButtonEnable( SKILLBOOST_STATE.VALID );
    }

    private void ChangeSkillBoostCoolState()
    {
        ChangeSkillBoostDispState( true );
        SetSkillBoostButtonEnable( SKILLBOOST_STATE.COOL_TIME );
    }

    private void ChangeSkillBoostNoneState()
    {
        ChangeSkillBoostDispState( false );
        SetSkillBoostButtonEnable( SKILLBOOST_STATE.NONE );
    }

	/// <summary>
	/// For a refresh skill, first asks the server to flip its use state and reloads the menu; the
	/// server result is not checked. After that, a skill with next levels continues into the
	/// level-up flow: both windows are hidden while the branch or level-up window is open, and its
	/// callback shows them again.
	/// </summary>
	public IEnumerator EnterTask()
	{
		if( this.m_SelectSkill.trigger == (int)SkillItemElement.SkillTrigger.REFRESH_SKILL )
		{
			bool isRefreshSkillUsing	= GetIsRefreshUsing();
			ServerApiResult result		= ServerApiResult.CANNOT_FIND_SKILL_ID;
			bool changeUsing			= !isRefreshSkillUsing;
			yield return CommonApi.LerningSkillUseStart( (res) => result = res, this.m_SelectSkill.skill_item_no, changeUsing );
			yield return StartCoroutine( m_SkillMenuWindow.Init() );
		}
		if( this.m_NextLvSkills == null || this.m_NextLvSkills.Count <= 0 )
		{
			yield break;
		}
		// Both windows stay hidden until the child window's callback runs. The callback
		// reactivates this object before calling StartCoroutine, because Unity cannot start
		// coroutines on an inactive GameObject.
		m_SkillMenuWindow.gameObject.SetActive( false );
		gameObject.SetActive( false );
		if( this.m_NextLvSkills.Count > 1 )
		{
			SkillBranchWindow.Create(
				( res, ele ) =>
				{
					gameObject.SetActive( true );
					m_SkillMenuWindow.gameObject.SetActive( true );
					if( res != GameConstants.WindowResult.CANCEL )
					{
						// On confirmation, the branch window's chosen skill becomes the selection.
						// With a single next level, that entry is selected instead. The menu is
						// then rebuilt.
						this.m_SelectSkill = ele;
						StartCoroutine( m_SkillMenuWindow.Init() );
					}
				},
				this.m_SelectSkill,
				this.m_NextLvSkills.ToArray()
			);
		}
		else
		{
			SkillLevelUpWindow.Create( ( res ) =>
			{
				gameObject.SetActive( true );
				m_SkillMenuWindow.gameObject.SetActive( true );
				if( res != GameConstants.WindowResult.CANCEL )
				{
					this.m_SelectSkill = this.m_NextLvSkills[ 0 ];
					StartCoroutine( m_SkillMenuWindow.Init() );
				}
			},
			this.m_NextLvSkills[ 0 ]
			);
		}
	}

	//スキル習得
	IEnumerator LearnTask()
	{
		// Learning flow: check requirements, wait for the player's skill animation, confirm, call
		// the server, then offer shortcut registration for active skills. Every exit after
		// invalidGamePlay is set clears it, either directly or in a dialog callback, so gameplay
		// input is not left blocked.
		if( this.m_SelectSkill == null )
		{
			yield break;
		}
		m_SkillMenuWindow.gameObject.SetActive( false );
		transform.gameObject.SetActive( false );
		string errorText = string.Empty;
		// Checks run in a fixed order, and only the first failure is reported: required level,
		// then the prerequisite skill, then job experience against the cost.
		if( this.m_SelectSkill.limitLv > PlayerController.inst.playerStatus.level )
		{
			errorText = StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLWINDOW_0022 );
		}
		else
		if( ! SkillWindowManager.m_inst.IsPreconditionSkill( this.m_SelectSkill.precondition_skill_item_no ) )
		{
			SkillItemElement item = SkillWindowManager.m_inst.GetPreconditionSkill( this.m_SelectSkill.precondition_skill_item_no );
			if( item != null )
			{
				errorText = string.Format( StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLWINDOW_0023 ), item.japanese_name + "Lv" + item.skill_level + "\n" );
			}
		}
		else
		if( this.m_SelectSkill.costPoint > PlayerController.inst.playerStatus.jobExperience )
		{
			errorText = StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLWINDOW_0024 );
		}
		// The requirement error dialog appears before invalidGamePlay is set, so its callback only
		// needs to restore the two windows.
		if( !string.IsNullOrEmpty( errorText ) )
		{
			OkWindowExec.Create( ( isOk ) => {
				m_SkillMenuWindow.gameObject.SetActive( true );
				transform.gameObject.SetActive( true );
			}, StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLWINDOW_0020 ), errorText );
			yield break;
		}

		SceneManager.invalidGamePlay = true;
		// Learning waits until the field player's skill appearance finishes.
		yield return new WaitWhile( () => PlayerController.inst.fieldPlayer.IsAppersSkill() );

		bool leanConfirmationResult = false;
		YesNoExec leanConfirmationWindow = YesNoExec.Create( (result) => {
			leanConfirmationResult = result;
		},
		StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLWINDOW_0020 ),
		StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLWINDOW_0019 ) + 
		string.Format(
			StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLWINDOW_0027 ),
			this.m_SelectSkill.japanese_name,
			this.m_SelectSkill.skill_level
		)
		);
		// YesNoExec closes by destroying its object. A destroyed Unity object compares equal to
		// false, so this waits until the dialog is gone, and by then the callback has stored the
		// choice.
		yield return new WaitUntil( () => leanConfirmationWindow == false );
		if( !leanConfirmationResult )
		{
			m_SkillMenuWindow.gameObject.SetActive( true );
			transform.gameObject.SetActive( true );
			SceneManager.invalidGamePlay = false;
			yield break;
		}

		bool skillUpdateResult = false;
		CommonUtilBase.CreateConnectDialog();
		// The connect dialog surrounds the request. Any result other than GAMEAPIRESULT_OK is
		// treated as failure.
		yield return CommonApi.LerningSkillLernStart( ( res ) => { skillUpdateResult = res == ServerApiResult.GAMEAPIRESULT_OK; }, this.m_SelectSkill.skill_item_no );
		CommonUtilBase.DeleteConnectDialog();
		if( ! skillUpdateResult )
		{
			OkWindowExec.Create( ( isOk ) => {
				m_SkillMenuWindow.gameObject.SetActive( true );
				transform.gameObject.SetActive( true );
				SceneManager.invalidGamePlay = false;
			}, StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLWINDOW_0020 ), StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLWINDOW_0026 ) );
			yield break;
		}

		// 習得完了サウンド・エフェクトの演出を実行
		UISoundManager.PlaySound( UISoundManager.SoundType.SkillLearn );

		// Updates the local shortcut data right away, then rebuilds the menu so the new learned
		// state shows before any further prompts.
		ShortCutManager.m_inst.myCharaShortcut.LearnSkill( this.m_SelectSkill.skill_item_no, true );

		yield return m_SkillMenuWindow.Init();
		// Non-active skills cannot be placed on a shortcut, so the flow ends with an information
		// dialog.
		if(! this.m_SelectSkill.IsActiveSkill )
		{
			OkWindowExec.Create( ( isOk ) => {
				m_SkillMenuWindow.gameObject.SetActive( true );
				transform.gameObject.SetActive( true );
				SceneManager.invalidGamePlay = false;
			}, StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLWINDOW_0020 ), StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLWINDOW_0028 ) );
			yield break;
		}

		bool isSetShortcut = false;
		YesNoExec setShortcutConfirmationResult = YesNoExec.Create( (result) => {
			isSetShortcut = result;
		},
		StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SHORTCUT_005 ),
		StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SHORTCUT_006 )
		);
		yield return new WaitUntil( () => setShortcutConfirmationResult == false );
		if( ! isSetShortcut )
		{
			m_SkillMenuWindow.gameObject.SetActive( true );
			transform.gameObject.SetActive( true );
			SceneManager.invalidGamePlay = false;
			yield break;
		}

		bool isShortCutChange = false;
		// The shortcut entry uses the charge-0 normal skill's number and SP cost together with the
		// item's name, level and icon.
		SkillElement ele = GlobalResources.instance.skillData.find( this.m_SelectSkill.charge0_normal_skill_id );
		SkillInfo info = new SkillInfo( this.m_SelectSkill.japanese_name, this.m_SelectSkill.limitLv, ele.consume_skill_point, this.m_SelectSkill.icon_texture_name );
		info.skillNo		= ele.skill_no;
		info.skillItemNo	= this.m_SelectSkill.skill_item_no;
		info.skillName		= this.m_SelectSkill.japanese_name;
		info.skillLevel		= this.m_SelectSkill.skill_level;
		ShortCutRegistExec shortCutWindow = ShortCutRegistExec.Create<SkillInfo>( (res) => {
			isShortCutChange = res;
		}, info, ShortcutKind.Skill, ShortcutMode.Normal );
		yield return new WaitUntil( () => shortCutWindow == false );

		// The menu refreshes only if the shortcut window reports a change. Both windows and
		// gameplay are restored in every case.
		if( isShortCutChange )
		{
			m_SkillMenuWindow.InfoUpdate();
		}
		transform.gameObject.SetActive( true );
		m_SkillMenuWindow.gameObject.SetActive( true );
		SceneManager.invalidGamePlay = false;
	}

	// 通常入力
	public override void OnChildClick( GameObject component )
	{
		// Clicks are dispatched by GameObject name in OnClickTask, so renaming the buttons in the
		// prefab would silently disable them.
		StartCoroutine( OnClickTask( component ) );
	}

	// この先、ボタンとかの入力処理
	IEnumerator OnClickTask( GameObject component )
	{
		switch( component.name )
		{
			case "ShortCutButton":
				{
					// Both windows are hidden while the shortcut window is open. Its callback
					// shows them again and refreshes the menu only when something was registered.
					m_SkillMenuWindow.gameObject.SetActive( false );
					gameObject.SetActive( false );
					if( this.m_SelectSkill.IsDefaultSKill )
					{
						// Default skills are registered as attack shortcuts using the item itself.
						// Other skills are registered as skill shortcuts through a SkillInfo built
						// from the charge-0 normal skill.
						ShortCutRegistExec.Create<SkillItemElement>(
							( res ) => {
								gameObject.SetActive( true );
								m_SkillMenuWindow.gameObject.SetActive( true );
								if( res )
                                {
									m_SkillMenuWindow.InfoUpdate();
								}
							},
							this.m_SelectSkill,
							ShortcutKind.Attack,
							ShortcutMode.Normal
						);
					}
					else
					{
						SkillElement ele = GlobalResources.instance.skillData.find( this.m_SelectSkill.charge0_normal_skill_id );
						ShortCutRegistExec.Create<SkillInfo>(
							( res ) => {
								gameObject.SetActive( true );
								m_SkillMenuWindow.gameObject.SetActive( true );
								if( res )
								{
									m_SkillMenuWindow.InfoUpdate();
								}
							},
							new SkillInfo( this.m_SelectSkill.japanese_name, this.m_SelectSkill.limitLv, ele.consume_skill_point, this.m_SelectSkill.icon_texture_name )
							{ skillNo = ele.skill_no, skillItemNo = this.m_SelectSkill.skill_item_no, skillName = this.m_SelectSkill.japanese_name, skillLevel = this.m_SelectSkill.skill_level },
							ShortcutKind.Skill,
							ShortcutMode.Normal
						);
					}
					break;
				}
			case "LevelUpButton":
				{
					// The same button levels up or toggles learned skills and learns unlearned
					// ones. LearnTask runs on CommonUtilBase's coroutine host, because it
					// deactivates this object, and a coroutine running on this object would stop
					// then.
					if( this.m_IsLearnFlag )
					{
						// スキルレベルアップ
						yield return EnterTask();
					}
					else
					{
						// スキル習得
						yield return CommonUtilBase.StartCoroutine( LearnTask() );
					}
                    break;
				}
			case "SkillBoostButton":
				{
					yield return ClickBoostButton();
					break;
		        }
        }
    }

    private IEnumerator ClickBoostButton()
    {
        // Clicks during cool time are ignored. This matches the disabled collider and grey colour
        // set by SetSkillBoostButtonEnable.
        if ( PlayerController.inst.skillBoostState == SKILLBOOST_STATE.COOL_TIME )
        {
            yield break;
        }

		m_SkillMenuWindow.gameObject.SetActive( false );
		gameObject.SetActive( false );

		// With no boost active, a boost is started using the chosen table row. Otherwise, that is
		// while boosting, the boost is cancelled. In both cases the windows are hidden until the
		// result callback and the menu is rebuilt only on success.
		if ( PlayerController.inst.skillBoostState == SKILLBOOST_STATE.NONE )
        {
            yield return CommonUtilBase.StartCoroutine( SkillBoost.SkillBoostExec.UseSkillBoostExec(
				(isBoost) => {
								m_SkillMenuWindow.gameObject.SetActive( true );
								gameObject.SetActive( true );
								if( !isBoost )
								{
									return;
								}
								StartCoroutine( m_SkillMenuWindow.Init() );
								},
                skillBoostSettingID, false ) );
        }
        else
        {
            yield return CommonUtilBase.StartCoroutine( SkillBoost.SkillBoostExec.CancelSkillBoostExec(
					(isCancel) => {
								m_SkillMenuWindow.gameObject.SetActive( true );
								gameObject.SetActive( true );
								if( !isCancel )
								{
									return;
								}
								StartCoroutine( m_SkillMenuWindow.Init() );  }
				) );
        }
    }

    private void InitSkillBoostInfo()
    {
        // Sets up the settings slider with one step per table row, loads the saved row and clamps
        // it to 1 through the row count, then subscribes to boost state events. These
        // subscriptions are removed in TermRegistEvent.
        SkillBoostTableData tableData   = GlobalResources.instance.skillBoostTableData;

        skillBoostTableNum              = tableData.GetSkillBoostTableNum();
        skillBoostSettingSlider.numberOfSteps   = skillBoostTableNum;

		//設定時間の読み込みと設定。範囲外の値が設定されていた場合補正
		skillBoostSettingID = CommonApi.LoadSkillBoostSetting();
		if( skillBoostSettingID < 1 ) { skillBoostSettingID = 1; }
		else if( skillBoostSettingID > skillBoostTableNum ) { skillBoostSettingID = skillBoostTableNum; }
        // Maps the one-based row onto the slider's range from 0 to 1. With 5 rows and row 3: (1 /
        // 4) * 2 = 0.5.
        skillBoostSettingSlider.sliderValue = ( 1.0f / ( skillBoostTableNum - 1 ) ) * ( skillBoostSettingID - 1 );
        skillBoostSettingSlider.onValueChange   = UpdateSkillBoostSettingInfo;

        PlayerController.inst.ChangeSkillBoostBoostState        += ChangeSkillBoostState;
        PlayerController.inst.ChangeSkillBoostCoolTimeState     += ChangeSkillBoostCoolState;
        PlayerController.inst.ChangeSkillBoostNoneState         += ChangeSkillBoostNoneState;
    }

	// スキルブーストスキルの設定を保存
	public void SaveSkillBoostInfo()
	{
		// Saves the row currently chosen on the slider.
		CommonApi.SetSkillBoostSetting( skillBoostSettingID );
	}

    // プレイヤーコントローラーに渡していたメソッドを解除
    public void TermRegistEvent()
    {
        PlayerController.inst.ChangeSkillBoostBoostState       -= ChangeSkillBoostState;
        PlayerController.inst.ChangeSkillBoostCoolTimeState    -= ChangeSkillBoostCoolState;
        PlayerController.inst.ChangeSkillBoostNoneState        -= ChangeSkillBoostNoneState;
    }

    /// <summary>
    /// Slider callback: converts the position to a row and shows that row's effect time, cool time
    /// and required job experience. An unknown row falls back to row 1 and the slider is moved back
    /// to the start.
    /// </summary>
    private void UpdateSkillBoostSettingInfo( float val )
    {
        skillBoostSettingID = GetSkillBoostSettingSliderValueToStep( val );
        SkillBoostTableElement tableData = GlobalResources.instance.skillBoostTableData.FindIdx( skillBoostSettingID );
        if ( tableData == null )
        {
            tableData = GlobalResources.instance.skillBoostTableData.FindIdx( 1 );
            skillBoostSettingID = 1;
            skillBoostSettingSlider.sliderValue = 0.0f;
        }

        m_SkillBoostEffectTimeLabel.text    = string.Format( StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLBOOST_0024 ), tableData.effectTime );
        m_SkillBoostCoolTimeLabel.text      = string.Format( StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLBOOST_0024 ), tableData.coolTime );
        m_SkillBoostNeedJexpLabel.text      = string.Format( StringTable.GetStringTable( StringTable.TableData.STR_TABLE_SKILLBOOST_0026 ), tableData.needJobExp );
    }

    private int GetSkillBoostSettingSliderValueToStep( float sliderValue )
    {
        // Inverse of the mapping in InitSkillBoostInfo. With 5 rows the step is 0.25, so a slider
        // value of 0.6 gives 1 + round(2.4) = 3. The result is clamped between 1 and the row
        // count.
        int numStep = skillBoostTableNum - 1;
        float oneSliderDt = 1.0f / numStep;

        int resultVal = 1 + Mathf.RoundToInt( sliderValue / oneSliderDt );
        if ( resultVal > skillBoostTableNum ) { resultVal = skillBoostTableNum; }
        if ( resultVal <= 0 )                 { resultVal = 1; }

        return resultVal;
    }


    private void SetFocus()
    {
        // Builds cursor focus over the three buttons. Cancel hands focus back to the menu, and the
        // link entries set how the cursor moves between the level-up, shortcut and boost buttons.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject );
        m_FocusCom.onCancelKeyAction = () => { if( null != this.m_SkillMenuWindow ) this.m_SkillMenuWindow.ReqFocus(); };
        // GetFocusObjList has just set infwnd_count to 0, so this predicate returns false for
        // every object until that count changes.
        m_FocusCom.defaultMoveIgnoreCond = ( GameObject _selobj ) => { return ( infwnd_count > 0 && infwnd_count <= focusList.IndexOf( _selobj ) ); };
        // フォーカス位置指定
        m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( m_LevelUpButton, m_SkillBoostButton, null, m_ShortCutButton, null ) );
        m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( m_ShortCutButton, m_SkillBoostButton, null, null, m_LevelUpButton ) );
        m_FocusCom.AddItemLinkElem( new UIFocusableItemLinkElem( m_SkillBoostButton, null, m_LevelUpButton, null, null ) );
    }

	/// <summary>
	/// List size recorded before this window's buttons are added. It starts at -1, and
	/// GetFocusObjList always sets it to 0 because the list is new.
	/// </summary>
	private int infwnd_count = -1;

	/// <summary>
	/// Always returns a new list of the boost, level-up and shortcut buttons in that order, and
	/// keeps it in focusList for the move-ignore predicate.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		infwnd_count = list.Count; // 親ウインドウのフォーカスリスト追加前のカウントを記録（間に子ウインドウが無ければ記録したカウントが次のマイリストのインデックスに重なる ※子ウインドウがあると無効に）
		list.Add( this.m_SkillBoostButton );
		list.Add( this.m_LevelUpButton );
		list.Add( this.m_ShortCutButton );
		this.focusList = list;
		return list;
	}

	/// <summary>
	/// Last list returned by GetFocusObjList. SetFocus's predicate looks up the index of the
	/// selected object in it.
	/// </summary>
	private List<GameObject> focusList;

	/// <summary>
	/// Gives focus back to this window and rebuilds its focus items from a fresh button list.
	/// </summary>
	public void ReqFocus()
	{
		UIFocusManager.RequestFocus( this.m_FocusCom );
		m_FocusCom.SetParts( this.GetFocusObjList(), true );
	}
}
