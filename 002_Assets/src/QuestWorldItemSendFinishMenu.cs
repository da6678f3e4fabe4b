/*
 * Shows which world-quest items were just sent and how many. Awake sets the fixed texts and builds
 * focus on the OK button. InitInfo writes each sent item's name and count into two parallel labels
 * and asks for focus again. OK or the back key destroys the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestWorldItemSendFinishMenu : UiPanelControl
{
    [SerializeField]
    UILabel m_titleLabel;

    [SerializeField]
    UILabel m_infoLabel;

    [SerializeField]
    UILabel m_itemSendNameLabel;

    [SerializeField]
    UILabel m_itemSendCountLabel;

    /// <summary>
    /// Created by SetFocus during Awake and reused by InitInfo to request focus.
    /// </summary>
    UIFocusableComponent m_FocusCom;


    protected override void Awake()
	{
        base.Awake();

		m_titleLabel.text		=	StringTable.GetStringTable( StringTable.TableData.QUEST_WORLDBOSS_LABEL_19 );
		m_infoLabel.text		=	StringTable.GetStringTable( StringTable.TableData.QUEST_WORLDBOSS_LABEL_20 );
        m_itemSendNameLabel.text =  string.Empty;
        m_itemSendCountLabel.text = string.Empty;

        SetFocus();
	}


    public void InitInfo( QuestElement                       _questElement,
                          QuestUtilInfo.WorldItemSendInfo[]  _sendInfo )
    {
        // Each _sendInfo entry is matched by position with the quest's target slots 1 to 3.
        QuestTargetInfo[] _targetInfo = new QuestTargetInfo[]{ _questElement.targetItem1, _questElement.targetItem2, _questElement.targetItem3 };

        m_itemSendNameLabel.text  = string.Empty;
        m_itemSendCountLabel.text = string.Empty;
        bool _isFirst = true;

        for( int i = 0; i < _sendInfo.Length; i ++ )
        {
            // Entries with no unique ID or a zero count are skipped.
            if( _sendInfo[i].uniqueID > 0 &&
                _sendInfo[i].itemCount > 0 )
            {
                ItemElement _itemElement = GlobalResources.instance.itemData.find( _targetInfo[i].id );
                if( _itemElement != null )
                {
                    // The same "\n\n" separator in both labels keeps names and counts on matching
                    // rows. For example, two items give "A\n\nB" and "2\n\n5".
                    m_itemSendNameLabel.text    += ( _isFirst ? string.Empty : "\n\n" ) + _itemElement.jpName;
                    m_itemSendCountLabel.text   += ( _isFirst ? string.Empty : "\n\n" ) + _sendInfo[i].itemCount;
                    _isFirst = false;
                }
            }
        }

        UIFocusManager.RequestFocus( m_FocusCom );
    }

    private void WindowClose()
	{
		Destroy( gameObject );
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
			WindowClose();
			break;
		}
        yield return null;
	}


    public override void OnBackKey()
    {
        WindowClose();
    }
    

    void SetFocus()
    {
        List<GameObject> focusObjectList = new List<GameObject>();
        focusObjectList.Add( transform.Find( "OKButton" ).gameObject );
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus( 
                                                           focusObjectList.ToArray(),
                                                           UIFocusableComponent.OperationMode.Cursor,
                                                           gameObject );
    }
}
