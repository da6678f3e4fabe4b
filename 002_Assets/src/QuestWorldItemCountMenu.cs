/*
 * Picks how many of one item to hand in for a world quest target. InfoUpdate fills the item
 * display and sets the count bounds. Update handles hold-to-repeat on the up and down buttons,
 * redraws the count and hides each button at its limit. Typed input arrives through
 * OnInputItemCount, and the submit key steps the count by one. OK passes the bag unique ID, count
 * and garage flag to QuestTargetItemSelectMenu, and every close path refreshes that menu before
 * destroying this panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestWorldItemCountMenu : UiPanelControl
{
    [SerializeField]
    UILabel m_titleLabel;

    [SerializeField]
    UILabel m_infoLabel;

    [SerializeField]
    UILabel m_okLabel;

    [SerializeField]
    UILabel m_cancelLabel;

    [SerializeField]
    UILabel m_itemNameLabel;

    [SerializeField]
    UILabel m_itemEffectLabel;

    [SerializeField]
    UISprite m_itemSprite;

    [SerializeField]
    UISprite m_frameSprite;

    [SerializeField]
    UILabel m_itemCountLabel;

    [SerializeField]
    GameObject m_countUpBtnObject;

    [SerializeField]
    GameObject m_countDownBtnObject;

    [SerializeField]
    GameObject m_countKeyInputObject;


    [SerializeField]
    GameObject m_inputCountObjectParent;


    [SerializeField]
    UISprite m_elementIcon;

    [SerializeField]
    UIGrid m_rankRoot;

    [SerializeField]
    UILabel m_slashLabel;


    ItemElement                                           m_itemElement;

    QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo   m_uniqueInfo;

    QuestElement                                          m_questElement;

    QuestAcceptInfo?                                      m_acceptQuestInfo;



	/// <summary>
	/// The defaults of 1, 999 and 1 apply until InfoUpdate replaces them.
	/// </summary>
	private int m_Count = 1;
	private int m_CountMax = 999;
	private int m_CountMin = 1;
		
	/// <summary>
	/// Seconds between repeated steps while a button is held; the interval shrinks toward the 0.05
	/// fast value.
	/// </summary>
	readonly float PRESS_INTERVAL_TIME = 0.25f;
	readonly float PRESS_INTERVAL_FAST_TIME = 0.05f;


	/// <summary>
	/// True while key input is active, so that Update does not overwrite the label the user is
	/// typing into.
	/// </summary>
	bool m_textInputSkip = false;
	
	bool m_isPress = false;

	float m_intervalTime = 0f;
	
	float m_pressTime = 0f;
	
	int m_countDelta = 0;
	
	int m_pressCount = 0;
	
	float m_countTime = 0f;

    protected ItemBarCommonParts CommonParts;

    protected override void Awake()
	{
		base.Awake();
		
		AddRedirectComponentToChild( m_inputCountObjectParent );

		m_titleLabel.text		=	StringTable.GetStringTable( StringTable.TableData.QUEST_WORLDBOSS_LABEL_17 );
		m_infoLabel.text		=	StringTable.GetStringTable( StringTable.TableData.QUEST_WORLDBOSS_LABEL_18 );

		m_okLabel.text			=	StringTable.GetStringTable( StringTable.TableData.SHARED_LABEL_11 );
		m_cancelLabel.text		=	StringTable.GetStringTable( StringTable.TableData.SHARED_LABEL_2 );

		m_itemEffectLabel.text	=   string.Empty;
        
        CommonParts.GetRankIcon(m_rankRoot, m_slashLabel);
        SetFocus();
    }


	void Update()
	{
		if( m_isPress == true )
		{
			// ResetInfo sets m_pressTime to 0, so the first step happens on the next frame after a
			// press.
			m_pressTime -= Time.deltaTime;
			if( m_pressTime < 0f )
			{
				m_pressCount ++;
				// The speed-up happens every 9 steps, because m_pressCount resets to 0 and the
				// test fires when it reaches 9. Each speed-up adds 0.2 to m_countTime, giving
				// intervals of 0.21, then 0.17, down to 0.05 after five rounds. Lerp clamps t, so
				// the interval stays at 0.05.
				if( ( m_pressCount + 1 ) % 10 == 0 )
				{
					m_pressCount = 0;
					m_countTime += 0.2f;
					m_intervalTime = Mathf.Lerp( PRESS_INTERVAL_TIME, PRESS_INTERVAL_FAST_TIME, m_countTime );
				}
				// pressTimeをPRESS_INTERVAL_TIME起きに継続計算し
				// プレスが長引くと高速でカウントが移り変わる
				m_pressTime = m_intervalTime;
				m_Count = Mathf.Clamp( m_Count + m_countDelta, m_CountMin, m_CountMax );
			}
		}

		if( m_textInputSkip == false )
		{
			m_itemCountLabel.text =	m_Count.ToString();
		}

		if( m_Count >= m_CountMax )
		{
			if( m_countUpBtnObject.activeInHierarchy == true )
			{
				CommonUtilBase.SetActiveRecursively( m_countUpBtnObject, false );
			}
		}
		else
		{
			if( m_countUpBtnObject.activeInHierarchy == false )
			{
				CommonUtilBase.SetActiveRecursively( m_countUpBtnObject, true );
			}
		}
				
		if( m_Count <= m_CountMin )
		{
			if( m_countDownBtnObject.activeInHierarchy == true )
			{
				CommonUtilBase.SetActiveRecursively( m_countDownBtnObject, false );
			}
		}
		else
		{
			if( m_countDownBtnObject.activeInHierarchy == false )
			{
				CommonUtilBase.SetActiveRecursively( m_countDownBtnObject, true );
			}
		}

		// This is true only when the range has collapsed, for example Min 1, Max 1 and Count 1. In
		// that case typed input is switched off.
		if( m_Count >= m_CountMax &&
			m_Count <= m_CountMin )
		{
			m_countKeyInputObject.GetComponent<Collider>().enabled = false;
		}
	}

    public void InfoUpdate( ItemElement                                         _itemElement,
                            QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo,
                            QuestElement                                        _questElement,
                            QuestAcceptInfo?                                    _acceptQuestInfo )
    {
        m_itemElement    = _itemElement;
        m_uniqueInfo     = _uniqueInfo;
        m_questElement   = _questElement;
        m_acceptQuestInfo= _acceptQuestInfo;

        m_itemNameLabel.text = QuestUtil.ConvertTargetItemName( m_itemElement, m_uniqueInfo );

        // Avatar weapons and armour get the blue frame.
        if( m_itemElement.isAvatarWeapon || m_itemElement.isAvatarArmor ) m_frameSprite.spriteName = "waku_blue";
        else                                                              m_frameSprite.spriteName = "waku";

        AtlasResources.inst.SetItemSpriteAtlas( m_itemSprite, m_itemElement.iconPath );

        // An empty element icon path hides the icon.
        m_elementIcon.enabled = m_uniqueInfo.ElementIconPath != string.Empty;
        m_elementIcon.spriteName = m_uniqueInfo.ElementIconPath;
        
        CommonParts.SetInfoEx( m_uniqueInfo );


        if( m_acceptQuestInfo.HasValue )
        {
            int _remainNum = QuestUtil.GetWorldTargetItemRemainNum( m_itemElement, m_questElement, m_acceptQuestInfo );
            // The upper bound is the smaller of the quest's remaining need and the stack size.
            // With 3 still needed and 10 owned, the count and max become 3. With 0 needed, count,
            // max and min all become 0.
            m_Count = m_CountMax = _remainNum < m_uniqueInfo.ItemCount ? _remainNum : m_uniqueInfo.ItemCount;
            m_CountMin           = _remainNum > 0 ? 1 : 0;
        }
        else
        {
		    // Without an accepted quest, the whole stack is offered, starting at its full count.
		    m_Count = m_CountMax = m_uniqueInfo.ItemCount;
            m_CountMin           = 1;
        }
    }


    private void WindowClose()
    {
        // The selection menu is refreshed before this panel is destroyed, on OK, cancel and back
        // alike.
        QuestTargetItemSelectMenu.instance.SelectUpdate();
        Destroy( gameObject );
    }


	public void ResetInfo()
	{
		m_isPress = false;
		m_intervalTime = PRESS_INTERVAL_TIME;
		m_pressTime = 0f;
		m_countDelta = 0;
		m_pressCount = 0;
		m_countTime = 0f;
	}


    public override void OnChildClick( GameObject component )
	{
        StartCoroutine( OnClickTask( component ) );
    }


    IEnumerator OnClickTask( GameObject component )
    {
		switch( component.name )
		{
		case "OKButton":
			QuestTargetItemSelectMenu.instance.SelectUniqueID( m_uniqueInfo.UniqueID );
			QuestTargetItemSelectMenu.instance.SelectCount( m_Count );
            QuestTargetItemSelectMenu.instance.SelectisGarage( m_uniqueInfo.isGarage );
			WindowClose();
			break;
			
		case "CancelButton":
			WindowClose();
			break;
			
		case "CountKeyInput":
			// Stops any hold-repeat and freezes the label until OnInputItemCount clears the flag.
			m_textInputSkip = true;
			ResetInfo();
			break;
		}
		yield break;
	}

	public override void OnChildPress( GameObject component, bool isPressed )
    {
        StartCoroutine( OnPressTask( component, isPressed ) );
	}

	IEnumerator OnPressTask( GameObject component, bool isPressed )
    {
		switch( component.name )
		{
		case "UpButton":
			SetPressStatus( isPressed, 1 );
			break;
		case "DownButton":
			SetPressStatus( isPressed, -1 );
			break;
		}

        yield return null;
	}

	void SetPressStatus( bool _isPressed, int _countDelta )
	{
		ResetInfo();
		// A release arrives with false and stops the repeat; the delta is +1 for up and -1 for
		// down.
		m_isPress = _isPressed;
		m_countDelta = _countDelta;
	}

	/// <summary>
	/// Any non-digit character falls back to min, text that int.TryParse rejects becomes max, and
	/// the result is clamped. Examples: "a1" gives min, "99999999999" gives max, "0" gives min, and
	/// "7" with max 3 gives 3. Empty text leaves the count unchanged but still re-enables the
	/// label.
	/// </summary>
	void OnInputItemCount( string _message )
	{
		if( _message.ToCharArray().Length > 0  )
		{
			for( int i = 0; i < _message.ToCharArray().Length; i ++ )
			{
				if( _message.ToCharArray()[i] < '0' || '9' < _message.ToCharArray()[i] )
				{
					_message = m_CountMin.ToString();
					break;
				}
			}

			int _countValue;
			if( ! int.TryParse( _message, out _countValue ) ) _countValue = m_CountMax;
			if     ( _countValue <= 0       ) _countValue = m_CountMin;
			else if( _countValue >  m_CountMax ) _countValue = m_CountMax;

			m_Count = _countValue;
		}
		m_textInputSkip = false;
	}


    public override void OnBackKey()
    {
        WindowClose();
    }

    
    /// <summary>
    /// Sets the cursor order to key input, up, down, OK, then cancel. The submit action handles
    /// only up and down.
    /// </summary>
    void SetFocus()
    {
        List<GameObject> focusObjectList = new List<GameObject>();
        
        focusObjectList.Add( transform.Find( "InputCountDisp/CountKeyInput" ).gameObject );
        focusObjectList.Add( transform.Find( "InputCountDisp/UpButton" ).gameObject );
        focusObjectList.Add( transform.Find( "InputCountDisp/DownButton" ).gameObject );
        focusObjectList.Add( m_okLabel.transform.parent.gameObject );
        focusObjectList.Add( m_cancelLabel.transform.parent.gameObject );
        
        UIFocusableComponent _uiFocusComponent = UIFocusableComponent.CreateAndSetFocus( 
                                                                                   focusObjectList.ToArray(),
                                                                                   UIFocusableComponent.OperationMode.Cursor,
                                                                                   gameObject );

        _uiFocusComponent.onSubmitKeyAction = ( GameObject obj ) =>
        {
            if( obj != null )
            {
                switch( obj.name )
                {
                    case "UpButton": ClickUpButton (); break;
                    case "DownButton": ClickDownButton (); break;
                }
            }
        };
    }

    /// <summary>
    /// Steps by one and ignores a step that would go past max; ClickDownButton does the same
    /// against min.
    /// </summary>
    void ClickUpButton()
    {
        int _counter = m_Count;
        _counter++;
        
        if( _counter <= m_CountMax )
        {
            m_Count = _counter;
        }
    }

    void ClickDownButton()
    {
        int _counter = m_Count;
        _counter--;
        
        if( m_CountMin <= _counter )
        {
            m_Count = _counter;
        }
    }
}
