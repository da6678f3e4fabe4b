/*
 * Shows a paged list of the help topics the player has unlocked and opens the chosen topic in a
 * web view. Awake builds a fixed pool of ten bars, wires the page control and bar clicks, and sets
 * up focus. Start collects the released help numbers in ascending order and draws page one. Each
 * page change reuses the same ten bars through UpdateBar. Opening a topic, the tutorial movie or
 * the featured help book hides this panel until that child closes, and closing or the back key
 * reports true to the creator's callback and destroys the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AbHelpBookMenuCsの実行
/// </summary>
public class HelpBookExec : UiPanelControl
{
    [SerializeField]
    UILabel m_TitleLabel;
    [SerializeField]
    UILabel m_CloseButtonLabel;
    [SerializeField]
    UILabel m_ExplanationLabel;
    [SerializeField]
    ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField]
    BarPageControl m_BarPageCtrl;
    [SerializeField]
    GameObject m_helpBookButton;

    /// <summary>
    /// Featured help book found from the content invite data in Awake; while it is null the help
    /// book button is hidden and OnClickHelpBook does nothing.
    /// </summary>
    private HelpBookElement helpBookElement;

    GameObject m_BarPrefab;
    UIFocusableComponent m_FocusCom;
    List<HelpItemBar> m_BarList;
    /// <summary>
    /// Help numbers whose state is not NON, in ascending order; filled once in Start and read page
    /// by page in UpdateBar.
    /// </summary>
    List<byte> m_ReleaseNoList;

    System.Action<bool> m_Result;
    /// <summary>
    /// Both the page size and the size of the bar pool, so a page never shows more entries than
    /// there are pooled bars.
    /// </summary>
    readonly int MAX_BAR_COUNT = 10;

    public static HelpBookExec Create( System.Action<bool> res)
    {
        HelpBookExec ip = CommonApiBase.CreateUi( "UI Root (2D)", "ui/HelpBook/HelpBookMenu").GetComponent<HelpBookExec>();
        // The callback is invoked with true only when the panel is closed by the close button or
        // the back key.
        ip.m_Result = res;
        return ip;
    }

    protected override void Awake()
    {
        base.Awake();

        m_BarList = new List<HelpItemBar>();

        m_BarPrefab = (GameObject)Resources.Load( "ui/HelpBook/HelpItemBar");

        m_ReleaseNoList = new List<byte>();

        m_TitleLabel.text =StringTable.GetStringTable( StringTable.TableData.HELPUI_1 );
        m_CloseButtonLabel.text =StringTable.GetStringTable( StringTable.TableData.HELPUI_2 );
        m_ExplanationLabel.text =StringTable.GetStringTable( StringTable.TableData.HELPUI_4 );

        // Bars are created before SetFocus runs, so GetFocusObjList can include them.
        CreateBar();

        if ( Application.platform == RuntimePlatform.IPhonePlayer || StringTable.languageType != LanguageType.Japanese )
        {
            Transform descButton = transform.Find( "DescIcon");
            descButton.GetComponent<UISlicedSprite>().enabled = false;
            descButton.GetComponent<BoxCollider>().enabled = false;
        }

        ConstElement element = GlobalResources.instance.constData.Find( "HelpBookTutorialMovieIconEnabled");
        if (element != null) {
            Transform descIconTransform = this.transform.Find("DescIcon");
            if (descIconTransform != null) {
                bool enable = element.value[0] == "1";
                UISlicedSprite spr = descIconTransform.GetComponent<UISlicedSprite>();
                // The &= can only turn the icon and its collider off, so a value of 1 never
                // re-enables an icon already disabled for iPhone or a non-Japanese language.
                spr.enabled &= enable;
                descIconTransform.GetComponent<Collider>().enabled &= enable;
            }
        }

        m_BarPageCtrl.UpdateFunc = ( page ) =>
        {
            UpdateBar();
        };

        m_ScrollBarPanel.BarClickFunc = ( go ) =>
        {
            ClickBar( go );
        };

        ContentInviteElement? contentElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.HelpBookExec);
        // The help book button stays visible only when an invite entry exists for this window, is
        // enabled, and its help_book_id resolves to an element.
        if (contentElement.HasValue) {
            if (contentElement.Value.isEnable) {
                this.helpBookElement = GlobalResources.instance.helpBookData.find(contentElement.Value.help_book_id);
            }
        }
        if (this.helpBookElement == null) {
            this.m_helpBookButton.SetActive(false);
        }

        SetFocus();
    }

    void Start()
    {
        // Copying into a SortedList orders the entries by help number, so bars appear in ascending
        // order whatever the dictionary's enumeration order is.
        SortedList<byte, HelpBookManager.ReleaseState> temp = new SortedList<byte, HelpBookManager.ReleaseState>();
        foreach ( KeyValuePair<byte, HelpBookManager.ReleaseState> kvp in GenericDictionaryExtention.GetEnumerable( HelpBookManager.m_inst.HelpFlagDict) ){
            temp.Add( kvp.Key, kvp.Value);
        }

        foreach ( KeyValuePair<byte, HelpBookManager.ReleaseState> kvp in temp )
        {
            if (kvp.Value == HelpBookManager.ReleaseState.NON)
                continue;

            m_ReleaseNoList.Add( kvp.Key);
        }

        m_BarPageCtrl.CalcMaxPage( m_ReleaseNoList.Count, MAX_BAR_COUNT );
        m_BarPageCtrl.NowPage = 1;
        UpdateBar();
    }

    void CreateBar()
    {
        for ( int i = 0; i < MAX_BAR_COUNT; ++i )
        {
            HelpItemBar bar = CommonApiBase.CreatePreUI( m_BarPrefab, m_ScrollBarPanel.BarRoot.transform ).GetComponent<HelpItemBar>();

            m_ScrollBarPanel.AddBar( bar.gameObject);
            bar.gameObject.SetActive(false);

            m_BarList.Add( bar);
        }

        m_ScrollBarPanel.BarRoot.Reposition();
    }

    void UpdateBar()
    {
        if (m_ReleaseNoList == null)
            return;

        CompactDictionary<byte, HelpBookManager.ReleaseState> releasDict = HelpBookManager.m_inst.HelpFlagDict;

        // Example: page 3 starts at index 20 and fills the bars from entries 20 to 29; with 23
        // released entries, bars 0 to 2 are shown and bars 3 to 9 are hidden.
        int idxStart =  ( m_BarPageCtrl.NowPage - 1 ) * MAX_BAR_COUNT;

        for ( int i = 0; i < MAX_BAR_COUNT; ++i )
        {
            int idx = idxStart + i;

            if ( idx < m_ReleaseNoList.Count )
            {
                HelpBookElement element = GlobalResources.instance.helpBookData.find( m_ReleaseNoList[idx]);
                // A released number with no help data hides its bar and leaves that slot empty,
                // rather than moving later entries up.
                if ( element == null) {
                    m_BarList[i].gameObject.SetActive( false);
                } else {
                    m_BarList[i].gameObject.SetActive( true);

                    m_BarList[i].Element = element;
                    m_BarList[i].ReleaseState = releasDict[m_ReleaseNoList[idx]];
                    m_BarList[i].SetLabel();
                }
            }
            else
            {
                m_BarList[i].gameObject.SetActive( false);
            }
        }

        m_ScrollBarPanel.ScrollReset();
    }

    void ClickBar( GameObject obj)
    {
        HelpItemBar item = obj.GetComponent<HelpItemBar>();

        // Opening a NEW entry saves it as RELEASE and also updates the bar's own state, so its
        // marker changes without the page being redrawn.
        if ( item.ReleaseState == HelpBookManager.ReleaseState.NEW)
        {
            HelpBookManager.m_inst.HelpFlagSave( item.Element.helpNo, HelpBookManager.ReleaseState.RELEASE /* 開放済み*/);
            item.ReleaseState = HelpBookManager.ReleaseState.RELEASE;
        }

        HelpContentExec.Create( ( res) =>
        {
            gameObject.SetActive( true);
        },
        item.Element);

        gameObject.SetActive( false);
    }

    public override void OnChildClick( GameObject component)
    {
        switch ( component.name )
        {
        case "CloseButton":
            m_Result( true);
            DestroyImmediate( gameObject);
            break;
        case "DescIcon":
            // The panel is deactivated first, so the coroutine is hosted by CommonUtilBase; Unity
            // cannot start a coroutine on an inactive object.
            this.gameObject.SetActive(false);
            CommonUtilBase.StartCoroutine(this.StartTutorialMovieMenu());
            break;
        case "HelpBookButton":
            this.OnClickHelpBook();
            break;
        }
    }
    private void OnClickHelpBook()
    {
        if (this.helpBookElement == null)
            return;

        this.gameObject.SetActive( false);
        HelpContentExec content = HelpContentExec.Create(
            ( res) => {
                this.gameObject.SetActive( true);
            },
            this.helpBookElement);
    }

    public override void OnBackKey()
    {
        m_Result( true);
        DestroyImmediate( gameObject);
    }


    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
        // Cancel moves the cursor to the close button instead of closing; the label's parent is
        // the close button object.
        m_FocusCom.onCancelKeyAction = () => {
            m_FocusCom.SelectObject(this.m_CloseButtonLabel.transform.parent.gameObject, false);
        };
    }

    List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        // All ten pooled bars are added, including any that are hidden on the current page.
        foreach (HelpItemBar item in m_BarList)
        {
            list.Add(item.gameObject);
        }
        list.AddRange(m_BarPageCtrl.GetFocusObjList());

        list.Add( m_CloseButtonLabel.transform.parent.gameObject);

        return list;
    }


    private System.Collections.IEnumerator StartTutorialMovieMenu()
    {
        TutorialMovieMenu menu = TutorialMovieMenu.Create();
        // Unity's null comparison becomes true once the movie menu is destroyed, so this waits one
        // frame at a time until it closes and then shows the panel again.
        while ( menu != null ) {
            yield return null;
        }
        this.gameObject.SetActive(true);
    }
}
