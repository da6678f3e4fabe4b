/*
 * Shows a scrollable list of quest names built from quest IDs, with an OK button and a back key
 * that both destroy the panel. Awake fills the fixed title and info text and registers the OK
 * button for cursor focus. InitInfo hides the children while it rebuilds the list text, shows them
 * again and resets the scroll. While it runs, m_backEventSkip makes the back key do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestAutoStopMenu : UiPanelControl
{
    // UI関連のラベル
    [SerializeField]
    private UILabel m_titleLabel;

    [SerializeField]
    private UILabel m_infoLabel;

    [SerializeField]
    private UIDraggablePanel m_autoStopPanel;

    [SerializeField]
    private UILabel m_autoStopLabel;

    /// <summary>
    /// True only while InitInfo runs; OnBackKey returns early while it is set.
    /// </summary>
    private bool m_backEventSkip;

    protected override void Awake()
    {
        base.Awake();
        m_titleLabel.text = StringTable.GetStringTable( StringTable.TableData.QUEST_AUTO_STOP_TITLE );
        m_infoLabel.text = StringTable.GetStringTable( StringTable.TableData.KUESU_60 );
        SetFocus();
    }

    public void InitInfo( List<int> _stopSuccsessList )
    {
        m_backEventSkip = true;
        CommonUtilBase.SetChildActiveRecursively( this.gameObject, false );
        // The text starts with a newline, so the first name sits one line below the top.
        m_autoStopLabel.text = "\n";

        bool is_head = true;
        bool is_tail = false;
        for ( var i = 0; i < _stopSuccsessList.Count; i++ )
        {
            is_tail = (i + 1 == _stopSuccsessList.Count);
            QuestElement questInfo = GlobalResources.instance.questData.find( _stopSuccsessList[i] );
            if ( questInfo != null )
            {
                // Each found quest adds its name followed by "\n", plus an extra "\n" before every
                // name after the first. IDs not found in questData add nothing. For two found
                // quests A and B the text becomes "\nA\n\nB\n".
                m_autoStopLabel.text += (is_head ? string.Empty : "\n") + string.Format( "{0}", questInfo.quest_name ) + (is_tail ? "\n" : "\n");
                is_head = false;
            }
        }

        CommonUtilBase.SetChildActiveRecursively( this.gameObject, true );
        // Returns the scroll view to its start after the content has changed.
        m_autoStopPanel.ResetPosition();

        m_backEventSkip = false;
    }

    public void WindowOFF()
    {
        CommonUtilBase.SetChildActiveRecursively( this.gameObject, false );
    }

    void WindowClose()
    {
        Destroy( this.gameObject );
    }
    public override void OnChildClick( GameObject component )
    {
        StartCoroutine( OnClickTask( component ) );
    }

    private System.Collections.IEnumerator OnClickTask( GameObject component )
    {
        switch ( component.name )
        {
            // OKボタン:ウインドウを閉じる
            case "OKButton":
                WindowClose();
                break;
        }
        yield return null;
    }

    /// <summary>
    /// 戻るキーの処理
    /// </summary>
    public override void OnBackKey()
    {
        if ( m_backEventSkip )
        {
            return;
        }

        WindowClose();
    }

    /// <summary>
    /// UIフォーカス情報設定.
    /// </summary>
    private void SetFocus()
    {
        List<GameObject> tmpList = new List<GameObject>();
        tmpList.Add( this.transform.Find( "OKButton" ).gameObject );

        UIFocusableComponent.CreateAndSetFocus( tmpList.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject );
    }
}
