/*
 * Runs the field scene's main UI as a singleton that survives scene loads. Awake stores the
 * instance and builds the touch manager, NGUI anchors, tap effect and pause filter, and Update
 * then handles taps, pad menu focus and the pause toggle each frame. Main UI visibility is the AND
 * of three static flags (general, screenshot and pause). Setting any of those flags recomputes the
 * result in SetMainUIVisible, which pushes it to the main UI, guide lines, tutorial guide, pad
 * focus and listeners. The static menu, skill, stick, chat, portrait and PvP properties forward to
 * mainUI, so CreateMainUI must have run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Avabel;
using System;
using System.IO;
using UnityEngine.Networking;
using UnityEngine.EventSystems;
using UGUI;

/// <summary>
/// Static members reach the scene object through inst, so any of them that dereference inst need
/// Awake to have run.
/// </summary>
public class UIManager : MonoBehaviour {
	/***********************************************************
	 * フィールドシーンのメインUIメニューをコントロールするクラス
	 ***********************************************************/

	public static UIManager inst;

	/// <summary>
	/// Names of UI Root children that AllUIDelete keeps. Awake fills it with the three camera
	/// object names.
	/// </summary>
	HashSet<string> uiDeleteIgnoreList;

	/// <summary>
	/// Added to this GameObject in Awake and kept static so other code can reach it without going
	/// through inst.
	/// </summary>
	public static TouchManager touchManager;

	/// <summary>
	/// Reused each frame as the out target of TouchManager.GetTouchBegan before it is passed to the
	/// tap effect.
	/// </summary>
	Vector2 tapPos;

	/************************************************************************
	 * NGUIの画面端のアンカー
	 ************************************************************************/

	 protected static NGUIAnchores anchores
    {
        get;
        set;
    }

    //! 画面中心のアンカー
    public static UIAnchor AnchorCenter
    {
        get
        {
            // Unity's object-to-bool test gives null here before Awake has created the anchors or
            // after they are destroyed.
            return anchores
                ? anchores.anchor_center
                : null;
        }
    }

    //! 画面左下のアンカー
    public static UIAnchor AnchorBottomLeft
    {
        get
        {
            return anchores
                ? anchores.anchor_bottom_left
                : null;
        }
    }

    /// <summary>
    /// Null until CreateMainUI runs. SetMainUIVisible checks for null, but the static forwarding
    /// properties below dereference it directly.
    /// </summary>
    public UGUI.IMainUI mainUI
    {
        get;
        private set;
    }

	public OverheadPanel.OverheadPanelRoot overheadRoot
	{
		get;
		private set;
	}

    public UGUI.TapEffect tapEffect
    {
		get;
		private set;
    }

    public UGUI.PauseFilter pauseFilter
    {
        get;
        private set;
    }

	private static bool mainUIVisibleInternal = true;

	/// <summary>
	/// UnityEvent&lt;T0&gt; is abstract, so a concrete subclass is needed to create the event
	/// field.
	/// </summary>
	public class MainUIVisiblityChangeEvent : UnityEngine.Events.UnityEvent<bool>
	{
	}

	private MainUIVisiblityChangeEvent _onMainUIVisiblityChanged = new MainUIVisiblityChangeEvent();

	/// <summary>
	/// Invoked from SetMainUIVisible with the combined value on every recompute, even when the
	/// value did not change.
	/// </summary>
	public MainUIVisiblityChangeEvent onMainUIVisiblityChanged
	{
		get
		{
			return _onMainUIVisiblityChanged;
		}
	}

	/// <summary>
	/// Three independent flags, so hiding for a screenshot or for pause does not lose the general
	/// state, and the reverse.
	/// </summary>
	private static bool _mainUIVisible = true;
	private static bool _visibleForScreenshot = true;
	private static bool _visibleForPause = true;

	/// <summary>
	/// Combines the three flags and applies the result. Example: MainUIVisible true,
	/// visibleForScreenshot true and visibleForPause false give active false, so the UI, guide
	/// lines and tutorial guide hide and pad focus is cleared. Before Awake it returns early, so
	/// flags set then are only stored and take effect at the next set.
	/// </summary>
	private static void SetMainUIVisible()
	{
        if(!inst)
        {
            return;
        }

        bool active =
			MainUIVisible &&
			visibleForScreenshot &&
			visibleForPause;

		if (inst.mainUI != null)
			inst.mainUI.active = active;

		// Runs even when mainUI is null, so GameSystem.inst must already exist.
		GameSystem.inst.guideLineManager.Visible = active;
		TutorialGuideCreate.visible = active;

		// Only hiding changes focus. Showing again does not restore a selection; that waits for
		// the menu button in PadInputCheck.
		if (!active)
		{
			inst.VisibleFocus(false);
		}

		inst.onMainUIVisiblityChanged.Invoke(active);

		GameSystem.inst.eventDefinesManager.MainUIVisibleFunc(active);
	}

	public static bool MainUIVisible
	{
		get
		{
			return _mainUIVisible;
		}
		set
		{
            _mainUIVisible = value;
            SetMainUIVisible();
        }
    }

    public static bool visibleForScreenshot
    {
        get
        {
            return _visibleForScreenshot;
        }
        set
        {
            _visibleForScreenshot = value;
            SetMainUIVisible();

            // Starts with every bit set. It removes the bit of value 2 only when the config option
            // is on and always removes the bit of value 4, so those layers are left out of the
            // screenshot toggle.
            int except_flags =
				Int32.MaxValue;

			if(SceneManager.inst.etcConfig.enableScreenshotFPCName)
            {
                except_flags &= ~2;
            }

            except_flags &= ~4;

            CanvasManager.instance.SetLayerVisible(except_flags, value);
        }
    }

    public static bool visibleForPause
    {
        get
        {
            return _visibleForPause;
        }
        set
        {
            _visibleForPause = value;

            // The pause filter overlay is shown exactly while the UI is hidden for pause. The
            // guard lets the flag be stored before Awake.
            if(inst)
            {
                inst.pauseFilter.gameObject.SetActive(!value);
            }
            
            SetMainUIVisible();
        }
    }

	public static bool menuActive
	{
		get
		{
			return inst.mainUI.menuActive;
		}
		set
		{
			// This writes the backing flag directly instead of going through MainUIVisible, so
			// guide lines, focus and listeners are not updated here; the value only counts at the
			// next recompute.
			inst.mainUI.menuActive = value;
			_mainUIVisible = value;
		}
	}

	public static bool mainMenuActive
	{
		get
		{
			return inst.mainUI.mainMenuActive;
		}
		set
		{
			inst.mainUI.mainMenuActive = value;
		}
	}

	public static bool skillActive
	{
		get
		{
			return inst.mainUI.skillActive;
		}
		set
		{
			inst.mainUI.skillActive = value;
		}
	}

	public static bool stickActive
	{
		get
		{
			return inst.mainUI.stickActive;
		}
		set
		{
			inst.mainUI.stickActive = value;
		}
	}

	public static bool touchScreenActive
	{
		get
		{
			return inst.mainUI.touchScreenActive;
		}
		set
		{
			inst.mainUI.touchScreenActive = value;
		}
	}

	public static bool chatActive
	{
		get
		{
			return inst.mainUI.chatActive;
		}
		set
		{
			inst.mainUI.chatActive = value;
		}
	}

	public static bool portraitEnable
	{
		get
		{
			return inst.mainUI.portraitEnable;
		}
		set
		{
			inst.mainUI.portraitEnable = value;
		}
	}

	public static bool pvpPanelActive
	{
		get
		{
			return inst.mainUI.pvpPanelActive;
		}
		set
		{
			inst.mainUI.pvpPanelActive = value;
		}
	}

    public static bool existExitButton
    {
        get
        {
            return inst.mainUI.exitButtonExist;
        }
    }

    public bool isShortcutRegist { get; set; }

    /// <summary>
    /// Defaults to the exit text from the string table and CommonApi.ExitRoomStart. The wrapper
    /// checks at click time whether the player is dead and drops the click if so.
    /// </summary>
    public static void CreateExitButton(UnityEngine.Events.UnityAction clickAction = null, string dispText = null)
    {
        if (string.IsNullOrEmpty(dispText))
        {
            dispText = StringTable.GetStringTable(StringTable.TableData.UI_Exit);
        }

        if (clickAction == null)
        {
            clickAction = CommonApi.ExitRoomStart;
        }

        inst.mainUI.CreateExitButton(
            dispText,
            () =>
            {
                if (!PlayerController.inst.IsDead)
                {
                    clickAction.Invoke();
                }
            });
    }

    public static void DestroyExitButton()
    {
        inst.mainUI.DestroyExitButton();
    }

	void Awake()
	{
		// Keeps this object across scene loads. Each Awake overwrites inst, so a later instance
		// replaces the earlier one.
		DontDestroyOnLoad(this);

		inst = this;

		uiDeleteIgnoreList = new HashSet<string>();
		uiDeleteIgnoreList.Add("Camera");
		uiDeleteIgnoreList.Add("OverlayCamera");
        uiDeleteIgnoreList.Add("FullScreenCamera");
        touchManager = gameObject.AddComponent<TouchManager>();
        anchores = NGUIAnchores.Create(transform);
		tapEffect = UGUI.TapEffect.Create();
        pauseFilter = UGUI.PauseFilter.Create(OnPauseClick);
        // Starts hidden to match _visibleForPause starting as true.
        pauseFilter.gameObject.SetActive(false);
        // Pad disconnect notifications go to OnPadConnectedChanged, which can force the pause
        // state.
        PadController.inst.pauseFilterAction = OnPadConnectedChanged;
    }

    void Update()
	{
        TapManager.OnUpdate();

        // Menu focus is checked only during valid play with the general flag on. The pause key
        // below is checked in every frame.
        if (!SceneManager.invalidGamePlay && MainUIVisible)
        {
            PadInputCheck();
        }

        // A new tap effect is emitted only after the previous one has finished, so taps during its
        // run show no extra effect.
        if(!tapEffect.effectActive)
        {
            if (TouchManager.GetTouchBegan(out tapPos))
            {
                tapEffect.Emit(tapPos);
            }
        }

        // Pad button down and keyboard Pause release both go through the same toggle as clicking
        // the filter.
        if (PadInput.GetButtonDown(PadInput.Axes.Pause) || Input.GetKeyUp(KeyCode.Pause))
        {
            OnPauseClick();
        }
    }

	/// <summary>
	/// Loads the language-specific button atlas once and exits at once if it is already ready. On a
	/// load error, errorDest receives the message, atlas stays null, and null is still passed to
	/// SetRenewalButtonAtlas.
	/// </summary>
	public static IEnumerator SetupRenewalResource(System.Action<string> errorDest)
	{
		// リニューアルボタン
		if (AtlasResources.inst.isReadyRenewalAtlas)
			yield break;

		UIAtlas atlas = null;

		string renewalButtonAtlasPath = null;

		switch (StringTable.languageType)
		{
			case LanguageType.Japanese:
				renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasJP";
				break;
			case LanguageType.Korean:
				renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasKR";
				break;
			case LanguageType.Chinese:
				renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasCH";
				break;
			// The default label shares the English case, so any language not listed gets the EN
			// atlas.
			default:
			case LanguageType.English:
				renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasEN";
				break;
			case LanguageType.Taiwanese:
				renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasTW";
				break;
			case LanguageType.Thai:
				renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasTH";
				break;
			case LanguageType.French:
				renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasFR";
				break;
			case LanguageType.German:
				renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasDE";
				break;
			case LanguageType.Portuguese:
				renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasPT";
				break;
			case LanguageType.Russian:
				renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasRU";
				break;
			case LanguageType.Spanish:
				renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasES";
				break;
		}

		yield return AssetBundleManager.LoadResourceStart(
			(error, obj) =>
			{
				if (!string.IsNullOrEmpty(error))
				{
					errorDest(error);
					return;
				}

				atlas = ((GameObject)obj).GetComponent<UIAtlas>();
			},
			renewalButtonAtlasPath);

		AtlasResources.inst.SetRenewalButtonAtlas(atlas);
	}

	/// <summary>
	/// Must run as a coroutine before the forwarding properties are used. The frame yields spread
	/// the setup across frames. MainUIVisible is set false both after creation and after the
	/// overhead panels are built, so the UI stays hidden until a caller shows it.
	/// </summary>
	public IEnumerator CreateMainUI()
	{
		mainUI = UGUI.MainUI.Create();
		MainUIVisible = false;
		// 一回処理を抜けておくといくらか処理が軽くなる
		yield return null;

		mainUI.RegistEvent();
		// 一回処理を抜けておくといくらか処理が軽くなる
		yield return null;

		overheadRoot = OverheadPanel.OverheadPanelRoot.Create();

        portraitEnable = false;
        MainUIVisible = false;

        yield return null;
	}

	public void PadInputCheck()
	{
		if (PadInput.GetMenuButton())
		{
			// The menu button toggles focus: if nothing is selected it selects the first focus
			// object, otherwise it clears the selection.
			VisibleFocus(!EventSystem.current.currentSelectedGameObject);
		}
	}

	public void VisibleFocus(bool isVisible)
	{
		EventSystem.current.SetSelectedGameObject(isVisible ? mainUI.GetFirstFocusObject() : null);
		// Pad control is off while a UI element holds focus and back on once focus is cleared.
		mainUI.controlPadEnable = !isVisible;
	}

    void OnPauseClick()
    {
        visibleForPause = !visibleForPause;
    }

    void OnPadConnectedChanged(bool isConnected)
    {
        // A disconnect forces the pause state on, but reconnecting does not unpause.
        if(!isConnected && visibleForPause)
        {
            visibleForPause = false;
        }
    }

    /// <summary>
    /// Throws if no object named UI Root (2D) exists. After clearing the root's children it resets
    /// the canvas and the related panels, windows and managers.
    /// </summary>
    public	void	AllUIDelete()
	{
		Transform uiRoot	= GameObject.Find( "UI Root (2D)" ).transform;
		
		// Destroy is deferred to the end of the frame, so childCount and the indices stay stable
		// during this loop. SetActive(false) hides each object right away.
		for(int i = 0; i < uiRoot.childCount; i++)
		{
			Transform uiObject	= uiRoot.GetChild( i );
			if( uiDeleteIgnoreList.Contains( uiObject.name ) )
				continue;
			uiObject.gameObject.SetActive( false );
			GameObject.Destroy(uiObject.gameObject);
		}

        CanvasManager.instance.Reset();

		mainUI.DestroyPvpPanel();

		// The exit button is kept on non-rule maps and in room edit, and also when no field is
		// loaded.
		if (SceneManager.currentField != null && !SceneManager.currentField.is_non_rule_map
				&& !SceneManager.inst.isRoomEdit)
		{
            mainUI.DestroyExitButton();
		}

		if ( GameSystem.inst.nowWindowManager != null )
		{
			GameObject.Destroy( GameSystem.inst.nowWindowManager );
		}

		OverlayUiPanelControl.Reset();

		FriendManager.m_inst.AllDelete();

        if (CollectBookMenuManager.Inst != null)
        {
            CollectBookMenuManager.Inst.Close();
        }
    }
}
