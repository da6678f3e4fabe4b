/*
 * Wraps a native WebViewObject in a Unity component that creates it on demand, loads URLs into it
 * and places it on screen through pixel margins computed from a stored size and offset. Each of
 * those two values is read either as a fraction of the web view screen size or as points,
 * depending on two flags. The view is visible only when both the requested m_isShow and m_isLoaded
 * are true. Page start clears m_isLoaded, and page finish or error sets it again, so the view
 * stays hidden until a load completes. Each frame it also hides the view while UI, an overlay or a
 * fade covers it, and restores it afterwards.
 */
using UnityEngine;
using System;

public class WebViewWindow : MonoBehaviour
{
    private WebViewObject m_webViewObject = null;	// WebViewObject
    [SerializeField] private Vector2 m_pos = Vector2.zero;		// Panelの座標のオフセット
    [SerializeField] private Vector2 m_size = new Vector2( 1.0f, 1.0f );		// Panelのサイズ
    [SerializeField] private bool m_isOpenStart = false;		// start関数で自動的にオープンするか
    /// <summary>
    /// The visibility the caller asked for, kept even while the view is hidden by loading or
    /// covering UI, so it can be reapplied later.
    /// </summary>
    private bool m_isShow = false;	// 最終的に表示するか
    /// <summary>
    /// Gates visibility: Show only makes the view visible when this is true.
    /// </summary>
    private bool m_isLoaded = false;	// ReadURLされてから表示状況の状態
    [SerializeField] private bool m_isSizeParCtrl = true;		// Sizeは%表記かpt表記か
    [SerializeField] private bool m_isPosParCtrl = true;		// Posは%表記かpt表記か
    /// <summary>
    /// Result of the previous UpdatePriorityUI check, so visibility is only touched when the
    /// covered state changes.
    /// </summary>
    private bool m_lastPriorityUI = false;
    [SerializeField] private bool m_isPriorityUI = true;
    [SerializeField] private string m_URL = string.Empty;	// 開くURL
    private Action<string> m_onLoadedFunc = null;	// 読み込み完了時に呼ばれる関数

    /// <summary>
    /// Without a parent panel, UpdatePriorityUI does nothing.
    /// </summary>
    private UGUI.UIPanel parentPanel = null;


    public WebViewObject WebViewObject { get { return m_webViewObject; } }

    public Vector2 Pos
    {
        get { return m_pos; }
        set { SetPos(value); }
    }

    public Vector2 Size
    {
        get { return m_size; }
        set { SetSize(value); }
    }

    public bool IsSizeParCtrl
    {
        get { return m_isSizeParCtrl; }
        set
        {
            m_isSizeParCtrl = value;
            // The mode is switched without converting m_size, so the stored numbers are
            // reinterpreted in the new unit; ChangePosParCtrl is the variant for position that
            // rescales.
            SetSize(m_size);
        }
    }

    public bool IsPosParCtrl
    {
        get { return m_isPosParCtrl; }
        set
        {
            m_isPosParCtrl = value;
            SetPos(m_pos);
        }
    }

    public string URL
    {
        get { return m_URL; }
        set { ChangeURL(value); }
    }

    /// <summary>
    /// When set, a connect dialog is shown from page start or OpenWebView until the page finishes
    /// or fails.
    /// </summary>
    public virtual bool showLodingIndicator { get; set; }

	public bool IsShow
    {
        get { return m_isShow; }
        set { Show(value); }
    }

    public bool IsOpenStart
    {
        get { return m_isOpenStart; }
        set { m_isOpenStart = value; }
    }

    public bool IsPriorityUI
    {
        get { return m_isPriorityUI; }
        set { m_isPriorityUI = value; }
    }

    private void Awake()
    {
        parentPanel = GetComponentInParent<UGUI.UIPanel>();
    }

    private void Start()
    {
        if(m_isOpenStart)
        {
            OpenWebView(m_URL);
        }
    }

    private void OnDestory()
    {
        CommonUtilBase.DeleteConnectDialog();
        CloseWebView();
    }

    public virtual event Action<string> onPageStarted;
    public void OnPageStarted(string url)
    {
        if (onPageStarted != null)
        {
            onPageStarted(url);
        }

        // Hidden as soon as navigation starts, so a half-loaded page is never shown;
        // OnPageFinished or OnReceivedError reveals it again through Show.
        if(m_webViewObject)
        {
            m_webViewObject.SetVisibility(false);
        }

        m_isLoaded = false;

        if(showLodingIndicator)
        {
            CommonUtilBase.CreateConnectDialog();            
        }
    }


    public void OnPageFinished( string url )
    {
        if(showLodingIndicator)
        {
            CommonUtilBase.DeleteConnectDialog();
        }

        m_isLoaded = true;
        // Keeps the last finished URL, which may differ from the requested one after redirects;
        // PostURL(string) posts to it.
        m_URL= url; 
        if (m_onLoadedFunc != null)
        {
            m_onLoadedFunc( url );
        }

        // Reapplies the requested visibility now that m_isLoaded is true.
        Show( m_isShow );
    }

    // URLなどが無効だった場合に対し
    public void OnReceivedError()
    {
        // Marks the load as done even on failure so the view is not stuck hidden; m_URL keeps its
        // old value.
        if( showLodingIndicator )
        {
            CommonUtilBase.DeleteConnectDialog();
        }

        m_isLoaded = true;

        Show( m_isShow );
    }

    public void SetOnLoadedFunc( Action<string> onLoadedFunc )
    {
        m_onLoadedFunc = onLoadedFunc;
    }

    public void CreateWebView()
    {
        // Only one native view exists at a time; CloseWebView clears the field so a later call
        // builds a new one.
        if (m_webViewObject != null)
        {
            return;
        }

        m_webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();

        // Parented so the native object is destroyed along with this component's GameObject.
        m_webViewObject.transform.parent = transform;

        // Routes native callbacks: messages go to the first handler, where only "onReceivedError"
        // is acted on, and page start and finish go to OnPageStarted and OnPageFinished.
        m_webViewObject.Init(
            (msg) =>
            {
                switch(msg)
                {
                case "onReceivedError":
                    OnReceivedError();
                    break;
                }
            },
            (url) =>
            {
                OnPageStarted(url);
            },
            (url) =>
            {
                OnPageFinished(url);
            });

        // On these platforms the page gets a window.Unity.call that sends a message by briefly
        // adding an iframe whose src uses the unity: scheme.
        switch( Application.platform )
        {
        case RuntimePlatform.OSXEditor:
        case RuntimePlatform.OSXPlayer:
        case RuntimePlatform.IPhonePlayer:
            m_webViewObject.EvaluateJS("window.addEventListener('load', function() {" +
                "\twindow.Unity = {" +
                "\t\tcall:function(msg) {" +
                "\t\t\tvar iframe = document.createElement('IFRAME');" +
                "\t\t\tiframe.setAttribute('src', 'unity:' + msg);" +
                "\t\t\tdocument.documentElement.appendChild(iframe);" +
                "\t\t\tiframe.parentNode.removeChild(iframe);" +
                "\t\t\tiframe = null;" +
                "\t\t}" +
                "\t}}, false);");

            break;
        }

        // Registers a click listener after page load that calls Unity.call('clicked').
        m_webViewObject.EvaluateJS("window.addEventListener('load', function() {" +
            "\twindow.addEventListener('click', function() {" +
            "\t\tUnity.call('clicked');" +
            "\t}, false);" +
            "}, false);");
    }


    /// <summary>
    /// Order matters: the view must exist before the URL assignment can call LoadURL. IsShow is set
    /// last, but since loading cleared m_isLoaded, the view stays hidden until OnPageFinished.
    /// </summary>
    public void OpenWebView( string url )
    {
        CreateWebView();

        if(showLodingIndicator)
        {
            CommonUtilBase.CreateConnectDialog();	            
        }

        // A null or empty argument reloads the stored m_URL.
        if( !string.IsNullOrEmpty( url ) )
        {
            URL = url;
        }
        else
        {
            URL = m_URL;
        }

        SetPos( m_pos );
        SetSize( m_size );
        IsShow = true;
    }

    public void OpenWebView()
    {
        OpenWebView( null );
    }

    public void CloseWebView()
    {
        // Cleared first so a later Show or UpdatePriorityUI will not reveal a view that was
        // closed.
        m_isShow = false;
        if ( m_webViewObject != null )
        {
            m_webViewObject.SetVisibility( false );

            Destroy( m_webViewObject.gameObject );

            m_webViewObject = null;
        }
    }


    public void ChangeURL( string url )
    {
        m_URL = url;

        // A null URL is stored without loading anything. When no view exists yet, the URL is kept
        // for OpenWebView.
        if ( (m_webViewObject != null) && ( m_URL != null ) )
        {
            m_isLoaded = false;
            m_webViewObject.LoadURL( m_URL );
        }
    }

    public void Show( bool isShow )
    {
        m_isShow = isShow;
        if ( m_webViewObject != null )
        {
            // For example, Show(true) before the page finishes keeps the view hidden, and
            // OnPageFinished makes it visible.
            bool bShow = m_isLoaded ? m_isShow : false;
            m_webViewObject.SetVisibility( bShow );
        }
    }

    public void SetLoadedFunc( System.Action<string> func )
    {
        m_onLoadedFunc = func;
    }

    public void SetSize( Vector2 size )
    {
        m_size = size;

        if(m_webViewObject != null)
        {
            RectOffset margins = GetMargins();

            m_webViewObject.SetMargins(margins.left, margins.top, margins.right, margins.bottom);
        }
    }

    public void SetPos( Vector2 pos )
    {
        m_pos = pos;

        if(m_webViewObject != null)
        {
            RectOffset margins = GetMargins();

            m_webViewObject.SetMargins(margins.left, margins.top, margins.right, margins.bottom);
        }
    }

    /// <summary>
    /// Takes margins and stores them as size and offset in the current units. In percent mode, left
    /// 0.1 and right 0.1 give size.x 0.8. The offset is the margin difference, for example pos.x =
    /// left - right.
    /// </summary>
    public void SetMargins( float left, float top, float right, float bottom )
    {
        if ( m_isSizeParCtrl )
        {
            m_size.x = 1.0f - ( left + right );
            m_size.y = 1.0f - ( top + bottom );
        }
        else
        {
            m_size.x = ( ScreenResolution.GetScreenWidthForWebView() - ( left + right ) );
            m_size.y = ( ScreenResolution.GetScreenHeightForWebView() - ( top + bottom ) );
        }

        m_pos.x = left - right;
        m_pos.y = bottom - top;

        if ( m_webViewObject != null )
        {
            RectOffset margins = GetMargins();

            m_webViewObject.SetMargins( margins.left, margins.top, margins.right, margins.bottom );
        }
    }

    public void SetMargins( RectOffset margins )
    {
        SetMargins( margins.left, margins.top, margins.right, margins.bottom );
    }

    // 四つの値はピクセルサイズ
    public RectOffset GetMargins() 
    {
        // Returns pixel margins around the view. It first centres the size, then shifts by the
        // offset, with half of pos applied to each side.
        float left = 0;
        float right = 0;
        float bottom = 0;
        float top = 0;

        // Example in percent mode: with a width of 1000 and size.x 0.8, left and right are each
        // 1000 * 0.2 * 0.5 = 100.
        if ( m_isSizeParCtrl )
        {
            left = ( ScreenResolution.GetScreenWidthForWebView() * ( 1.0f - m_size.x ) * 0.5f );
            right = ( ScreenResolution.GetScreenWidthForWebView() * ( 1.0f - m_size.x ) * 0.5f );
            bottom = ( ScreenResolution.GetScreenHeightForWebView() * ( 1.0f - m_size.y ) * 0.5f );
            top = ( ScreenResolution.GetScreenHeightForWebView() * ( 1.0f - m_size.y ) * 0.5f );
        }
        else
        {
            left = ( ScreenResolution.GetScreenWidthForWebView() - m_size.x ) * 0.5f;
            right = ( ScreenResolution.GetScreenWidthForWebView() - m_size.x ) * 0.5f;
            bottom = ( ScreenResolution.GetScreenHeightForWebView() - m_size.y ) * 0.5f;
            top = ( ScreenResolution.GetScreenHeightForWebView() - m_size.y ) * 0.5f;
        }

        // Continuing the example, pos.x 0.1 adds 1000 * 0.1 * 0.5 = 50 to left and removes it from
        // right, giving left 150 and right 50, so the view moves right.
        if ( m_isPosParCtrl )
        {
            left += ScreenResolution.GetScreenWidthForWebView() * m_pos.x * 0.5f;
            right -= ScreenResolution.GetScreenWidthForWebView() * m_pos.x * 0.5f;
            bottom -= ScreenResolution.GetScreenHeightForWebView() * m_pos.y * 0.5f;
            top += ScreenResolution.GetScreenHeightForWebView() * m_pos.y * 0.5f;
        }
        else
        {
            left += m_pos.x * 0.5f;
            right -= m_pos.x * 0.5f;
            bottom -= m_pos.y * 0.5f;
            top += m_pos.y * 0.5f;
        }

        return new RectOffset( (int)left, (int)right, (int)bottom, (int)top );
    }


    private void ChangeSizeParCtrl( bool isSizeParCtrl )
    {
        if ( m_isSizeParCtrl == isSizeParCtrl )
        {
            return;
        }

        m_isSizeParCtrl = isSizeParCtrl;
        if ( m_isSizeParCtrl )
        {
            m_size.x = m_size.x / ScreenResolution.GetScreenWidthForWebView();
            m_size.y = m_size.y / ScreenResolution.GetScreenHeightForWebView();
        }
        else
        {
            m_size.x = m_size.x * ScreenResolution.GetScreenWidthForWebView();
            m_size.y = m_size.y * ScreenResolution.GetScreenHeightForWebView() ;
        }

        SetSize( m_size );
    }

    /// <summary>
    /// Switches the unit of m_pos and rescales it so the on-screen position stays the same, then
    /// reapplies the margins.
    /// </summary>
    public void ChangePosParCtrl( bool isPosParCtrl )
    {
        if ( m_isPosParCtrl == isPosParCtrl )
        {
            return;
        }

        m_isPosParCtrl = isPosParCtrl;
        // Example: a 200 pt offset on a 1000-wide screen becomes 0.2. Going the other way, 0.2
        // becomes 200.
        if ( m_isPosParCtrl )
        {
            m_pos.x = m_pos.x / ScreenResolution.GetScreenWidthForWebView();
            m_pos.y = m_pos.y / ScreenResolution.GetScreenHeightForWebView();
        }
        else
        {
            m_pos.x = m_pos.x * ScreenResolution.GetScreenWidthForWebView();
            m_pos.y = m_pos.y * ScreenResolution.GetScreenHeightForWebView();
        }

        SetPos( m_pos );
    }


    /// <summary>
    /// Does nothing until CreateWebView has run.
    /// </summary>
    public void PostURL( string url, string dataString )
    {
        if ( m_webViewObject != null ) 
        {
            m_webViewObject.PostURL( url, dataString );
        }
    }


    public void PostURL( string dataString )
    {
        PostURL( m_URL, dataString );
    }

    public void GetURL( string url )
    {
        if (m_webViewObject != null ) 
        {
            m_webViewObject.LoadURL( url );
        }
    }

    // 前のPageへ戻る
    public void GoBackPage()
    {
        if ( m_webViewObject != null ) 
        {
            m_webViewObject.GoBackPage();
        }
    }

    // 次のPageへ行く
    public void GoForwardPage()
    {
        if ( m_webViewObject != null ) 
        {
            m_webViewObject.GoForwardPage();
        }
    }

    // Pageをリロードする
    public void ReloadPage()
    {
        if ( m_webViewObject != null ) 
        {
            m_webViewObject.ReloadPage();
        }
    }

    // 前へ戻れるpageがあるか
    public bool CanGoBackPage()
    {
        if( m_webViewObject != null )
        {
            return m_webViewObject.CanGoBackPage();
        }

        return false;
    }

    /// <summary>
    /// 次へ進めるpageがあるか
    /// </summary>
    public bool CanGoForwardPage()
    {
        if( m_webViewObject != null )
        {
            return m_webViewObject.CanGoForwardPage();
        }

        return false;
    }

    private void Update()
    {
        UpdatePriorityUI();
    }

    private void UpdatePriorityUI()
    {
        // Only runs when the flag is on and a parent UIPanel was found in Awake.
        if( !m_isPriorityUI || ( parentPanel ==  null ) )
        {
            return;
        }

        // Bit mask of the UI and overlay UI layers for the raycast below.
        int mask = 1 << AvabelLayerMask.inst.UI;
        mask |= ( 1 << AvabelLayerMask.inst.OVERLAY_UI );

        // Treated as covered when a UI collider lies behind this object's position, when the
        // overlay canvas layer has any child, or when a fade is in progress.
        bool isPriorityUI = Physics.Raycast( transform.position, Vector3.back, 1000f, mask );
        isPriorityUI |= ( UGUI.CanvasManager.instance.GetLayer( UGUI.CanvasManager.Layer.Overlay ).childCount > 0 );
        isPriorityUI |= ! UGUI.FadeView.instance.isIdle;

        if( m_lastPriorityUI == isPriorityUI )
        {
            return;
        }

        m_lastPriorityUI = isPriorityUI;

        // When covered, the view is hidden directly without changing m_isShow. When uncovered,
        // Show restores it, still subject to m_isLoaded.
        if( isPriorityUI )
        {
            if( m_webViewObject != null )
            {
                m_webViewObject.SetVisibility( false );
            }
        }
        else
        {
            Show( m_isShow );
        }
    }

	/// <summary>
	/// Pageの進むボタンと戻るボタンの状態を設定する関数をセットする
	/// </summary>
	public void SetTransitionStateSetFunc( Action<string> setGoBackFunc, Action<string> setGoForwardFunc) {
		// Needs CreateWebView to have run first, because it assigns to the view without checking
		// for null.
		m_webViewObject.onSetGoBackFunc = setGoBackFunc;
		m_webViewObject.onSetGoForwardFunc = setGoForwardFunc;
	}
}
