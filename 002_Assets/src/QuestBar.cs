/*
 * Shows one quest-list entry as a clickable bar. Initialize stores the list item and click
 * callback, sets the title text and the label's scale and position, and then resets the layout:
 * the back sprite color, the recommended-level labels, the collider and colors, and the hidden
 * "new" label. The read-only properties forward to the stored ListMenuItem, so they need
 * Initialize to have run first. Clicks reach OnClick, which hands this bar to the stored callback.
 */
using System;
using Game.UI.QuestMenu;
using UnityEngine;

public class QuestBar : MonoBehaviour
{
    // UIラベル
    [SerializeField]
    private UILabel m_questInfoLabel;

    [SerializeField]
    private UILabel m_NewLabel;

    [SerializeField]
    private UISlicedSprite m_backSprite;

    [SerializeField]
    private UILabel m_RecommendLevelTextLabel;

    [SerializeField]
    private UILabel m_RecommendLevelLabel;

    /// <summary>
    /// Stays null until Initialize; OnClick checks for null, so an earlier click does nothing.
    /// </summary>
    private Action<QuestBar> onClickCallback = null;

    // ボタンの色関連.
    private readonly Color32 ON_BUTTON_COLOR = new Color32( 255, 255, 255, 255 );
    /// <summary>
    /// Grey color that SetEnableUI(false) gives the sprite and all three labels.
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32( 121, 121, 121, 255 );
    
    /// <summary>
    /// Set this after Initialize, because InfoUpdateLayout always hides the label.
    /// </summary>
    public bool IsNew
    {
        set { m_NewLabel.gameObject.SetActive( value ); }
        get { return m_NewLabel.gameObject.activeSelf; }
    }
    
    /// <summary>
    /// Only InfoUpdateCore sets this, so reading the forwarding properties below before Initialize
    /// throws a NullReferenceException.
    /// </summary>
    public QuestListMenuItem ListMenuItem { get; private set; }
    
    public QuestElement QuestElement => ListMenuItem.QuestElement;
    
    public QuestUtilInfo.OrderCategory OrderCategory => ListMenuItem.OrderCategory;
    
    public QuestAcceptInfo? QuestAcceptInfo => ListMenuItem.QuestAcceptInfo;
    
    public PvpRoomInfo? RoomInfo => ListMenuItem.RoomInfo;
    
    public string QuestSimpleString => ListMenuItem.Title;
    
    public RoutineCampaignElement campaignElement => ListMenuItem.CampaignElement;
    
    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="listMenuItem"></param>
    /// <param name="onClickCallback"></param>
    public void Initialize( QuestListMenuItem listMenuItem, Action<QuestBar> onClickCallback )
    {
        // This must come first, because InfoUpdateLayout reads ListMenuItem.
        InfoUpdateCore( listMenuItem, onClickCallback );
        InfoUpdateLayout();
    }

    /// <summary>
    /// ウインドウ更新処理。
    /// </summary>
    /// <param name="listMenuItem">クエストリスト項目</param>
    /// <param name="onClickCallback">クリック時のコールバック</param>
    private void InfoUpdateCore( QuestListMenuItem listMenuItem, Action<QuestBar> onClickCallback )
    {
        ListMenuItem = listMenuItem;
        this.onClickCallback = onClickCallback;

        // Campaign quests get the campaign text line prefixed to the title.
        string prefix = listMenuItem.HasCampaign ? RoutineCampaignUtil.routineCampaignTextLine : string.Empty;
        m_questInfoLabel.text = prefix + listMenuItem.Title;

        // マップボスは表示領域が広いので
        if( ListMenuItem.OrderCategory == QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN )
        {
            // Both branches set scale and Y position, so a reused bar never keeps the previous
            // item's layout.
            this.m_questInfoLabel.transform.SetLocalScaleX( 20.0f );
            this.m_questInfoLabel.transform.SetLocalScaleY( 20.0f );
            this.m_questInfoLabel.transform.SetLocalPosY( 10.0f );
        }
        else
        {
            this.m_questInfoLabel.transform.SetLocalScaleX( 23.0f );
            this.m_questInfoLabel.transform.SetLocalScaleY( 23.0f );
            this.m_questInfoLabel.transform.SetLocalPosY( 0.0f );
        }
    }
    
    private void InfoUpdateLayout()
    {
        ChangeColor( false );            
        // This passes false when there is no quest element, so SetRecommendText never dereferences
        // a null element.
        SetRecommendText( ListMenuItem.QuestElement != null );
        SetEnableUI( true );

        this.m_NewLabel.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// 色設定
    /// </summary>
    /// <param name="_b">true=ON,false=OFF</param>
    public void ChangeColor( bool _b )
    {
        QuestUtil.ChangeBarSpriteColor( _b, m_backSprite );
    }

    /// <summary>
    /// クエストバーの表示操作.
    /// </summary>
    /// <param name="_b">true=表示、false=非表示</param>
    private void SetEnableUI( bool _b )
    {
        // A collider must be present on this object, or this line throws; disabling it is what
        // makes the bar unclickable.
        this.GetComponent<Collider>().enabled = _b;
        this.m_backSprite.color = (_b == true) ? ON_BUTTON_COLOR : OFF_BUTTON_COLOR;
        this.m_questInfoLabel.color = (_b == true) ? ON_BUTTON_COLOR : OFF_BUTTON_COLOR;
        this.m_RecommendLevelTextLabel.color = (_b == true) ? ON_BUTTON_COLOR : OFF_BUTTON_COLOR;
        this.m_RecommendLevelLabel.color = (_b == true) ? ON_BUTTON_COLOR : OFF_BUTTON_COLOR;
    }
    
    private void OnClick()
    {
        this.onClickCallback?.Invoke(this);
    }
    
    /// <summary>
    /// 推奨レベル表示制御
    /// </summary>
    /// <param name="isDisp"></param>
    private void SetRecommendText( bool isDisp )
    {
        // The isDisp check comes first, so a null QuestElement is never read. An empty
        // recommend_Level also hides both labels.
        if ( !isDisp || string.IsNullOrEmpty( ListMenuItem.QuestElement.recommend_Level ) )
        {
            this.m_RecommendLevelLabel.enabled = false;
            this.m_RecommendLevelTextLabel.enabled = false;
            return;
        }

        this.m_RecommendLevelLabel.enabled = true;
        this.m_RecommendLevelTextLabel.enabled = true;
        this.m_RecommendLevelLabel.text = ListMenuItem.QuestElement.recommend_Level;
        // The caption comes from the string table, and the value is the raw recommend_Level text.
        this.m_RecommendLevelTextLabel.text = StringTable.GetStringTable( StringTable.TableData.RECOMMEND_LEVEL );
    }
}
