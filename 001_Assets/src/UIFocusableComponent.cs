/*
 * Drives gamepad focus over a list of UI objects in parts: while focused in Cursor mode, it shows
 * a cursor sprite over the selected object's BoxCollider, moves the selection with directional
 * input and turns submit and cancel buttons into NGUI-style SendMessage events. Explicit item
 * links are tried first when the link manager is enabled, with wraparound stepping through parts
 * as the fallback. Every SelectObject reruns CheckExInputAction, which picks an extra per-frame
 * handler (scroll bar, slider or drag object) from the selected object and its parents.
 * ForceScroll keeps the selection inside the visible area of a draggable grid panel. Static Create
 * helpers build the component, fill parts and can register it with UIFocusManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFocusableComponent : MonoBehaviour
{
	/// <summary>
	/// Only Cursor is handled by Control; Default leaves input untouched.
	/// </summary>
	public enum OperationMode
	{
		Default,
		Cursor
	};

	/// <summary>
	/// Direction passed to the link manager; None means no directional button went down this frame.
	/// </summary>
	public enum PadInputDir : int
	{
		None = 0,
		Up,
		Down,
		Right,
		Left
	};

	// list of objects allowed to select
	public List<GameObject> parts;
	// draggable panel (optional)
	public UIDraggablePanel scDragPanel;
	// grid (optional)
	public UIGrid scGrid;
	// slider
	private UISlider Slider;

	// operation mode
	public OperationMode operationMode;

	// selected object
	public GameObject selectedObject;

	/// <summary>
	/// When true, cancel removes this component from UIFocusManager, and enableCancelChange becomes
	/// false.
	/// </summary>
	public bool enableCancelKeyOnFocusRemove = false;

	public System.Action<GameObject> OnCursorMoveAction { get; set; }
	public System.Action onCancelKeyAction;
	public System.Action<GameObject> onSubmitKeyAction;

	private CursorObject m_CursorObject;
	private UIDragObject m_DragObject;	// for runner mode
	private UIDragPanelContents m_DragPanelContents;

	/// <summary>
	/// AddItemLinkElem sets this when it creates the manager; ResetItemLinkElem clears it.
	/// </summary>
	private bool b_enable_link_manager = false;
	private UIFocusableItemLinkManager item_link_manager = null;

	private bool b_dis_default_move = false;
	public System.Func<GameObject, bool> defaultMoveIgnoreCond = null;
	private GameObject on_cancel_change = null;
	public System.Func<GameObject, bool> cancelChangeIgnoreCond = null;

	private bool b_disable_col_move = false;

	/// <summary>
	/// Extra handler run at the end of every focused frame; starts as a no-op and is replaced by
	/// CheckEXInput.
	/// </summary>
	private System.Action ExInput = () => { return; };

	public bool enableLinkManager
	{
		get { return this.b_enable_link_manager; }
		set { this.b_enable_link_manager = value; }
	}

	public bool disableDefaultMove
	{
		// Takes effect only while the link manager is enabled; default stepping is then blocked by
		// the flag or by defaultMoveIgnoreCond returning true for the current selection.
		get { if(false == this.enableLinkManager) return false; if(this.b_dis_default_move) return true; return ( null != this.defaultMoveIgnoreCond && this.defaultMoveIgnoreCond(this.selectedObject) ); }
		set { this.b_dis_default_move = value; }
	}

	private int scrollbarSearchNum = 2;
	/// <summary>
	/// Number of ancestor levels CheckEXInput climbs looking for UIDragPanelContents; default 2.
	/// </summary>
	public int SetScrollBarSeachNum
	{
		set { this.scrollbarSearchNum = value; }
	}

	public void SetCancelButtonChange(GameObject _gameobj) { this.on_cancel_change = _gameobj; }
	public bool enableCancelChange
	{
		// True only when there is no onCancelKeyAction, cancel doesn't remove focus, a target was
		// set by SetCancelButtonChange, and cancelChangeIgnoreCond doesn't veto the current
		// selection.
		get { return ( null == this.onCancelKeyAction && false == this.enableCancelKeyOnFocusRemove && null != this.on_cancel_change && ( null == this.cancelChangeIgnoreCond || false == this.cancelChangeIgnoreCond(this.selectedObject) ) );}
	}

	/// <summary>
	/// Lets link-manager moves land on objects whose BoxCollider is disabled; default stepping
	/// doesn't read it.
	/// </summary>
	public bool enableDisabledColMove
	{
		get { return this.b_disable_col_move; }
		set { this.b_disable_col_move = value; }
	}

	/// <summary>
	/// Last default move this frame: -1 for Up or Left, 1 for Down or Right, 0 for none; isUp and
	/// isDown can't tell vertical from horizontal presses apart.
	/// </summary>
	private int curAxis = 0;
	public bool CurAxis { get { return (0 != this.curAxis); } }
	public bool isUp { get { return (-1 == this.curAxis); } }
	public bool isDown { get { return (1 == this.curAxis); } }


	private bool b_disable_lr_move = false;
	public bool disableDefaultLRMove
	{
		get { return this.b_disable_lr_move; }
		set { this.b_disable_lr_move = value; }
	}


	/// <summary>
	/// Replaces parts with a new empty list, so entries must come through Add or SetParts after
	/// this runs.
	/// </summary>
	void Awake()
	{
		parts = new List<GameObject>();
		if (scDragPanel != null)
		{
			scGrid = scDragPanel.GetComponentInChildren<UIGrid>();
		}

		// Makes every SelectObject refresh the extra input handler for the new selection.
		this.CheckExInputAction = this.CheckEXInput;
	}
	
	void Start()
	{
		// Clears the UICamera submit and cancel keys so NGUI doesn't act on them; this component
		// reads those buttons through PadInput.
		RemoveUICameraSubmitAndCancelKey();
	}
	
	public void SetDraggablePanel(UIDraggablePanel dragPanel)
	{
		if (dragPanel != null)
		{
			scDragPanel	= dragPanel;
			scGrid		= dragPanel.GetComponentInChildren<UIGrid>();
		}
	}
	
	/// <summary>
	/// hasFocus says whether this component currently owns focus.
	/// </summary>
	public virtual void Control(bool hasFocus)
	{
		if (operationMode == OperationMode.Default)
		{
		}
		else if (operationMode == OperationMode.Cursor)
		{
			ControlCursorOperation(hasFocus);
		}
	}
	
	private void ControlCursorOperation(bool hasFocus)
	{
		// The cursor is created lazily on first use and shown only while focused.
		if (m_CursorObject == null)
			PrepareCursorSprite();

		if (m_CursorObject != null)
		{
			if (hasFocus)
			{
				if (!m_CursorObject.gameObject.activeSelf)
					m_CursorObject.gameObject.SetActive(true);
			}
			else
			{
				if (m_CursorObject.gameObject.activeSelf)
					m_CursorObject.gameObject.SetActive(false);
			}
		}

		if (!hasFocus)
			return;

		if (!gameObject.activeInHierarchy)
			return;

		if (parts.Count <= 0)
			return;

		// With no selection, picks the first eligible part and hovers it, even before the input
		// gate below.
		if (selectedObject == null)
		{
			if (parts[0] != null)
			{
				SelectReset();
				selectedObject.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
			}
		}

		// Selection and cursor placement stop here while a connecting dialog exists or NGUI input
		// is off; cursor visibility above still applies.
		if( ConnectingDialogBase.Inst != null || false == UGUI.UIUtil.enableNGUIInput )
			return;

		// link manager move
		bool moved = false;
		bool selchagned = false;
		// A successful link move skips default stepping for this frame.
		if( this.enableLinkManager && null != this.item_link_manager )
		{
			moved = this.cursor_move_link_manager();
			selchagned = moved;
		}

		this.curAxis = 0;
		// Default move
		if( false == moved && !this.disableDefaultMove )
		{
			// LR input
			if( false == this.disableDefaultLRMove )
			{
			if (PadInput.GetButtonDown(PadInput.Axes.CurRight))
				this.curAxis = 1;
			else
			if (PadInput.GetButtonDown(PadInput.Axes.CurLeft))
				this.curAxis = -1;
			}
			// UD input
			if( 0 == this.curAxis )
			{
			if (PadInput.GetButtonDown(PadInput.Axes.CurDown))
				this.curAxis = 1;
			else
			if (PadInput.GetButtonDown(PadInput.Axes.CurUp))
				this.curAxis = -1;
			}
			// move
			if (0 != this.curAxis)
			{
				// Tries at most Count-1 neighbours, wrapping at both ends and skipping null,
				// inactive or collider-disabled entries. Example: Count 4, index 3, axis 1 tries
				// 0, 1, 2; if none qualifies the selection stays.
				int selIndex = parts.IndexOf(selectedObject);
				int nextIndex = selIndex;

				for (int i = 0; i < parts.Count - 1; i++)
				{
					nextIndex += this.curAxis;
					if (nextIndex >= parts.Count)
					{
						nextIndex = 0;
					}
					else if (nextIndex < 0)
					{
						nextIndex = parts.Count - 1;
					}

					if (parts[nextIndex] == null)
						continue;

					if (!parts[nextIndex].activeInHierarchy)
						continue;

					BoxCollider collider = parts[nextIndex].GetComponent<BoxCollider>();
					if (collider != null && !collider.enabled)
						continue;

					selIndex = nextIndex;

					break;
				}

				// Swap order: unhover old, release its press, select new (refreshing ExInput),
				// hover new, notify.
				if (selectedObject != parts[selIndex])
				{
					selectedObject.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
					PressAction(false);
					SelectObject(parts[selIndex]);
					selectedObject.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
					if(this.OnCursorMoveAction != null) { this.OnCursorMoveAction(selectedObject); }
					selchagned = true;
				}

				// Runs even when the selection didn't change.
				ForceScroll();
			}
		}

		// cancel key change
		if( PadInput.GetButtonDown(PadInput.Axes.Cancel) && false == selchagned && this.enableCancelChange && selectedObject != this.on_cancel_change )
		{
			selectedObject.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
			PressAction(false);
			SelectObject(this.on_cancel_change);
			selectedObject.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
			if(this.OnCursorMoveAction != null) { this.OnCursorMoveAction(selectedObject); }
			selchagned = true;
		}
		
		// 'NGUI 2.6.5'の影響により、一旦ボックスコライダーを使用してカーソルのサイズ、位置を設定するように修正 2014/12/25
		if (selectedObject != null)
		{
			// Without a BoxCollider on the selection, the cursor keeps its previous size and
			// position.
			BoxCollider collider = selectedObject.GetComponent<BoxCollider>();
			if (collider != null)
			{
				var size = collider.bounds.size;
				m_CursorObject.SetFocusSpriteSize(new Vector2(size.x, size.y));
				
				var pos = collider.bounds.center;
				// Shifts the cursor 0.01 lower in z than the collider centre.
				pos.z -= 0.01f;
				m_CursorObject.transform.position = pos;
			}
		}
		
		// On the press frame, a selection that is itself a UIFocusableComponent is pushed to
		// UIFocusManager as nested focus; otherwise an enabled collider triggers ClickAction.
		// Release sends OnPress false, and holding sends OnPress true every frame.
		if( PadInput.GetButtonDown(PadInput.Axes.Submit) )
		{
			if (selectedObject != null)
			{
				UIFocusableComponent comp = selectedObject.GetComponent<UIFocusableComponent>();
				if (comp != null)
				{
					UIFocusManager.Add(comp);
				}
				else
				{
					BoxCollider collider = selectedObject.GetComponent<BoxCollider>();
					if (collider != null && collider.enabled)
					{
						ClickAction();
					}
				}
			}
		}
		else if( PadInput.GetButtonUp(PadInput.Axes.Submit))
		{
			if (selectedObject != null)
			{
				var collider = selectedObject.GetComponent<BoxCollider>();
				if (collider != null)
					PressAction(false);
			}
		}
		else if (PadInput.GetButton(PadInput.Axes.Submit))
		{
			if (selectedObject != null)
			{
				BoxCollider collider = selectedObject.GetComponent<BoxCollider>();
				if (collider != null && collider.enabled)
					PressAction(true);
			}
		}
		
		// Focus removal and the callback can both happen on one cancel press.
		if( PadInput.GetButtonDown(PadInput.Axes.Cancel) )
		{
			if( this.enableCancelKeyOnFocusRemove ) { UIFocusManager.RemoveFocus(this); }
			if( null != this.onCancelKeyAction ) { this.onCancelKeyAction(); }
		}

		// Runs after all button handling, using the handler chosen for the current selection.
		ExInput();
	}

	private bool cursor_move_link_manager()
	{
		// Reads one direction (priority Right, Left, Down, Up) and follows links from the
		// selection. Inactive or, unless enableDisabledColMove, collider-disabled targets are
		// passed over by following their link in the same direction. Example: A right to B
		// (inactive) right to C selects C. Returns false with no change when there is no press, no
		// link, or a self-link.
		if( null == this.item_link_manager || null == this.selectedObject ) { return false; }

		// pad input check
		PadInputDir input_dir = PadInputDir.None;
		if( PadInput.GetButtonDown( PadInput.Axes.CurRight ) ) { input_dir = PadInputDir.Right; }
		else
		if( PadInput.GetButtonDown( PadInput.Axes.CurLeft ) ) { input_dir = PadInputDir.Left; }
		else
		if( PadInput.GetButtonDown( PadInput.Axes.CurDown ) ) { input_dir = PadInputDir.Down; }
		else
		if( PadInput.GetButtonDown( PadInput.Axes.CurUp ) ) { input_dir = PadInputDir.Up; }

		if( PadInputDir.None == input_dir ) { return false; }

		GameObject ref_obj = this.selectedObject;
		GameObject linked_obj = null;
		while(true)
		{
			linked_obj = this.item_link_manager.FindLinkedObject( input_dir, ref_obj );
			if( null == linked_obj || linked_obj == ref_obj ) { return false; }

			if( false == linked_obj.activeInHierarchy )
			{
				ref_obj = linked_obj;
				continue;
			}

			BoxCollider collider = linked_obj.GetComponent<BoxCollider>();
			if( false == this.enableDisabledColMove && null != collider && false == collider.enabled )
			{
				ref_obj = linked_obj;
				continue;
			}
			break;
		}
		
		// Same swap sequence as a default move; the true result tells Control the selection
		// changed.
		this.selectedObject.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
		PressAction(false);
		SelectObject(linked_obj);
		this.selectedObject.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
		if(this.OnCursorMoveAction != null) { this.OnCursorMoveAction(selectedObject); }
		
		ForceScroll();
		return true;
	}
	
	private void ClickAction()
	{
		// Picks one action by component: UIInput or InputCheck become selected, a label with an
		// event listener gets OnPress true, anything else gets OnClick; onSubmitKeyAction runs
		// afterwards in every case.
		UIInput input = selectedObject.GetComponent<UIInput>();
		if( input != null )
		{
			input.selected = true;
		}
		else
		if( null != selectedObject.GetComponent<InputCheck>() )
		{
			selectedObject.GetComponent<InputCheck>().selected = true;
		}
		else
		if( selectedObject.GetComponent<UILabel>() != null && selectedObject.GetComponent<UIEventListener>() != null )
		{
			// Enterで項目の状態が変化している為だけ実施。(カーソルの位置はClickを阻止出来ない為)
			selectedObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			selectedObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		
		if(this.onSubmitKeyAction != null) { this.onSubmitKeyAction(this.selectedObject); }
	}
	
	private void PressAction(bool isPress)
	{
		// UIInput, InputCheck and label-with-listener objects get no OnPress here, so the press
		// and release paths in Control leave them alone.
		if( selectedObject.GetComponent<UIInput>() != null )
		{
			return;
		}
		else
		if( null != selectedObject.GetComponent<InputCheck>() )
		{
			return;
		}
		else
		if( selectedObject.GetComponent<UILabel>() != null && selectedObject.GetComponent<UIEventListener>() != null )
		{
			// Enterで項目の状態が変化している為だけ実施。(カーソルの位置はClickを阻止出来ない為)
			return;
		}
		selectedObject.SendMessage("OnPress", isPress, SendMessageOptions.DontRequireReceiver);
	}

	public void SelectObject(GameObject selObj, bool isScroll = false)
	{
		// selected
		selectedObject = selObj;
		
		// Chooses the extra input handler for the new selection.
		CheckExInputAction();
		
		if (isScroll)
		{
			ForceScroll();
		}
	}
	
	public void SelectReset()
	{
		// Selects the first eligible part without sending OnHover.
		SelectObject( FindFirstActiveObject() );
	}
	GameObject FindFirstActiveObject()
	{
		// Returns the first part that is non-null, active and without a disabled collider; if none
		// qualifies it returns parts[0], so parts must not be empty.
		int	first_index = 0;
		for (int i = 0; i < parts.Count; ++i)
		{
			if (parts[i] == null)
				continue;
			
			if (!parts[i].activeInHierarchy)
				continue;
			
			BoxCollider collider = parts[i].GetComponent<BoxCollider>();
			if (collider != null && !collider.enabled)
				continue;
			
			first_index = i;
			break;
		}
		return parts[first_index];
	}
	public bool SelectObjectWithCheck(GameObject _sel_obj)
	{
		// Selects only members of parts; returns false for null or a non-member.
		if( null == _sel_obj ) { return false; }
		bool set_flag = false;
		foreach( GameObject partsObj in parts )
		{
			if (partsObj == _sel_obj) { set_flag = true; break; }
		}
		if(false == set_flag) { return false; }
		
		SelectObject(_sel_obj);
		return true;
	}
	
	private void PrepareCursorSprite()
	{
		m_CursorObject = CursorObject.Create();
		// Arrows start hidden; CheckEXInput shows them for scroll, slider and drag selections.
		m_CursorObject.ArrowObj = false;
	}
	
	public void Add(GameObject partsObj)
	{
		// Null entries are ignored.
		if (partsObj == null)
			return;
		
		parts.Add(partsObj);
		
		// focusable component must have a specific parent (UIFocusableComponent)
		UIFocusableComponent comp = partsObj.GetComponent<UIFocusableComponent>();
		// A nested focusable with no parent is moved under this object; one that already has a
		// parent keeps it.
		if (comp != null)
		{
			if (partsObj.transform.parent == null)
				partsObj.transform.parent = gameObject.transform;
		}
	}
	
	public void SetParts(List<GameObject> list, bool isReset = true)
	{
		// Keeps the caller's list itself, so later edits to that list change navigation.
		parts = list;
		
		if (isReset)
		{
			SelectReset();
		}
	}
	
	void OnDestroy()
	{
		// The cursor lives on its own object, so it is destroyed here.
		if (m_CursorObject != null)
			GameObject.Destroy(m_CursorObject.gameObject);
	}
	
	public static void RemoveUICameraSubmitAndCancelKey()
	{
		// Found by name; nothing changes if the root or its UICamera is absent.
		UnityEngine.GameObject UI_ROOT = GameObject.Find("UI Root (2D)");
		UICamera uiCamera = null;
		if (UI_ROOT != null)
		{
			uiCamera = UI_ROOT.GetComponentInChildren<UICamera>();
		}
		
		if (uiCamera != null)
		{
			uiCamera.submitKey0 = KeyCode.None;
			uiCamera.submitKey1 = KeyCode.None;
			
			uiCamera.cancelKey0 = KeyCode.None;
			uiCamera.cancelKey1 = KeyCode.None;
		}
	}

	// -----------------

	public bool AddItemLinkElem( UIFocusableItemLinkElem _e )
	{
		// Creates the manager on first use and enables link navigation only when that first add
		// succeeds; later adds leave enableLinkManager as it is.
		if(null == _e) { return false; }
		bool is_now_construct = false;
		if( null == this.item_link_manager )
		{
			this.item_link_manager = new UIFocusableItemLinkManager();
			is_now_construct = true;
		}
		bool ret = this.item_link_manager.Add( _e );
		if( is_now_construct && ret ) { this.enableLinkManager = true; }
		return ret;
	}
	public void ResetItemLinkElem()
	{
		// Drops the manager entirely and turns link navigation off.
		if( null != this.item_link_manager ) { this.item_link_manager.Reset(); }
		this.item_link_manager = null;
		this.enableLinkManager = false;
	}
	public bool UpdateItemLinkElem( GameObject _owner, PadInputDir _dir, GameObject _link_to )
	{
		// Returns false without a manager or when either object is null.
		if( null == this.item_link_manager || null == _owner || null == _link_to ) { return false; }
		return  this.item_link_manager.UpdateItemLinkElem( _owner, _dir, _link_to );
	}
	public bool UpdateItemLinkElem( GameObject _owner, GameObject _link_to_up, GameObject _link_to_down, GameObject _link_to_left, GameObject _link_to_right )
	{
		// Unlike the single-direction overload, any of the four targets may be null here.
		if( null == this.item_link_manager || null == _owner ) { return false; }
		return this.item_link_manager.UpdateItemLinkElem( _owner, _link_to_up, _link_to_down, _link_to_left, _link_to_right );
	}
	public void RemoveOwnerNullLinkElement()
	{
		if( null != this.item_link_manager ) { this.item_link_manager.RemoveOwnerNullElement(); }
	}
	// ----------------

	public static UIFocusableComponent CreateAndSetFocus(GameObject[] partsObj, OperationMode mode, GameObject parentObj)
	{
		return	CreateAndSetFocus( partsObj, mode, parentObj, null );
	}

	/// <summary>
	/// Makes a new object under parentObj and registers it with UIFocusManager;
	/// CreatePartsComponent makes an unparented, unregistered one.
	/// </summary>
	public static UIFocusableComponent CreateAndSetFocus(GameObject[] partsObj, OperationMode mode, GameObject parentObj, UIDraggablePanel dragPanel)
	{
		return UIFocusableComponent.Create( partsObj, mode, parentObj, true, dragPanel, false );
	}
	
	public static UIFocusableComponent CreatePartsComponent(GameObject[] partsObj, OperationMode mode)
	{
		return CreatePartsComponent( partsObj, mode, null );
	}

	public static UIFocusableComponent CreatePartsComponent(GameObject[] partsObj, OperationMode mode, UIDraggablePanel dragPanel)
	{
		return UIFocusableComponent.Create( partsObj, mode, null, false, dragPanel, false );
	}

	public static UIFocusableComponent Create(GameObject[] partsObj, OperationMode mode, GameObject parentObj, bool isAddFocusManager, UIDraggablePanel dragPanel, bool direct_add = false )
	{
		// With direct_add the component goes on parentObj itself; otherwise a new GameObject is
		// created.
		GameObject focusCompObj = ( direct_add )? parentObj : new GameObject("UIFocusableComponent");
		// Awake runs inside AddComponent on an active object and empties parts, so parts are added
		// afterwards.
		UIFocusableComponent focusComp = focusCompObj.AddComponent<UIFocusableComponent>();
		
		if (partsObj != null)
		{
			foreach (GameObject go in partsObj)
			{
				focusComp.Add(go);
			}
		}

		return UIFocusableComponent.Create( focusComp, focusCompObj, mode, parentObj, isAddFocusManager, dragPanel );
	}

	public static UIFocusableComponent Create(List<GameObject> partsObj, OperationMode mode, GameObject parentObj, bool isAddFocusManager, UIDraggablePanel dragPanel = null, bool direct_add = false )
	{
		GameObject focusCompObj = ( direct_add )? parentObj : new GameObject("UIFocusableComponent");
		UIFocusableComponent focusComp = focusCompObj.AddComponent<UIFocusableComponent>();
		
		if( null != partsObj )
		{
			foreach (GameObject go in partsObj)
			{
				focusComp.Add(go);
			}
		}

		return UIFocusableComponent.Create( focusComp, focusCompObj, mode, parentObj, isAddFocusManager, dragPanel );
	}
	
	private static UIFocusableComponent Create(UIFocusableComponent focusComp, GameObject focusCompObj, OperationMode mode, GameObject parentObj, bool isAddFocusManager, UIDraggablePanel dragPanel)
	{
		// Reparents only when the component sits on its own object; the drag panel is applied
		// after registration.
		focusComp.operationMode = mode;
		
		if (parentObj != null && focusCompObj != parentObj)
		{
			focusCompObj.transform.parent = parentObj.transform;
		}
		
		if (isAddFocusManager)
		{
			UIFocusManager.Add(focusComp);
		}

		if( null != dragPanel ) { focusComp.SetDraggablePanel(dragPanel); }

		return focusComp;
	}
	/// <summary>
	/// Public, so callers can replace it; Awake points it at CheckEXInput.
	/// </summary>
	public System.Action CheckExInputAction;
	// check EXInput
	public void CheckEXInput()
	{
		// Does nothing until the cursor exists, which happens on the first focused Control.
		if (m_CursorObject == null)
		{
			return;
		}
		// Every call clears the handler, scroll references and arrows, including a panel set
		// through SetDraggablePanel.
		ExInput = delegate() {return;};
		
		scGrid = null;
		scDragPanel = null;
		Slider = null;
		m_DragObject = null;
		m_CursorObject.ArrowObj = false;
		m_DragPanelContents = null;
		
		Transform pTran = selectedObject.transform;
		// Climbs up to scrollbarSearchNum levels, stopping at the root. UIDragPanelContents under
		// a UIGrid keeps that grid for ForceScroll; without a grid, scroll input and arrows are
		// enabled instead.
		for( int i=0; i<this.scrollbarSearchNum; ++i )
		{
			if( null == pTran.parent ) { break; }
			
			var dragPC = pTran.gameObject.GetComponent<UIDragPanelContents>();
			if(dragPC != null)
			{
				m_DragPanelContents = dragPC;
				
				UIGrid grid = pTran.parent.gameObject.GetComponent<UIGrid>();
				
				if(grid != null)
				{
					scGrid = grid;
				}
				else
				{
					ExInput = ScrollObjectFocusInput;
					m_CursorObject.ArrowObj = true;
				}
				
				scDragPanel = dragPC.draggablePanel;
				if(null == scDragPanel) { scDragPanel = NGUITools.FindInParents<UIDraggablePanel>( dragPC.gameObject ); }
				
				break;
			}
			
			pTran = pTran.parent;
		}

		pTran = selectedObject.transform;

		// A UIDraggablePanel directly on the parent also enables scroll input.
		UIDraggablePanel dragPanel = pTran.parent.gameObject.GetComponent<UIDraggablePanel>();
		if (dragPanel != null)
		{
			scDragPanel = dragPanel;
			ExInput = ScrollObjectFocusInput;
			m_CursorObject.ArrowObj = true;
		}
		
		// Checks run in order, so a slider replaces the scroll handler and a drag object replaces
		// both.
		UISlider slider = selectedObject.gameObject.GetComponent<UISlider>();
		if (slider != null)
		{
			Slider = slider;
			ExInput = SliderObjectFocusInput;
			m_CursorObject.ArrowObj = true;
		}
		
		UIDragObject dragObj = selectedObject.GetComponent<UIDragObject>();
		if (dragObj != null)
		{
			m_DragObject = dragObj;
			ExInput = DragObjectFocusInput;
			m_CursorObject.ArrowObj = true;
		}
	}

	// ExInput
	void ScrollObjectFocusInput()
	{
		// Up lowers and Down raises the scroll value by 1 per second held; 0.5 s moves it 0.5.
		if (PadInput.GetButton(PadInput.Axes.ScrollUp))
		{
			if(scDragPanel.verticalScrollBar != null)
			{
				scDragPanel.verticalScrollBar.scrollValue -= 1.0f * Time.deltaTime;
			}
		}
		else if (PadInput.GetButton(PadInput.Axes.ScrollDown))
		{
			if(scDragPanel.verticalScrollBar != null)
			{
				scDragPanel.verticalScrollBar.scrollValue += 1.0f * Time.deltaTime;
			}
		}
	}
	
	void SliderObjectFocusInput()
	{
		// Up raises and Down lowers the slider value by 1 per second held.
		if (PadInput.GetButton(PadInput.Axes.ScrollUp)) {
			Slider.sliderValue += 1.0f * Time.deltaTime;
		}else if (PadInput.GetButton(PadInput.Axes.ScrollDown)) {
			Slider.sliderValue += -1.0f * Time.deltaTime;
		}
	}
	
	void DragObjectFocusInput()
	{
		if (PadInput.GetButton(PadInput.Axes.ScrollUp))
		{
			// Moves the drag target 100 local units per second held; Up is positive y.
			m_DragObject.target.transform.AddLocalPosY(100.0f * Time.deltaTime);
		}
		else if (PadInput.GetButton(PadInput.Axes.ScrollDown))
		{
			m_DragObject.target.transform.AddLocalPosY(-100.0f * Time.deltaTime);
		}
	}
	
	// forceScroll
	void ForceScroll()
	{
		// Needs both a panel and a grid. The view top is the panel's local y plus bounds.max.y
		// minus half the visible height; the selection's top is its negated local y. The view
		// shifts only when the cell falls outside it. Example: cell 100, visible 300, panel 900,
		// view top 0, selection top 350: 450 > 300, so the top becomes 150 and scroll_y is 150/600
		// = 0.25.
		if (scDragPanel != null && scGrid != null)
		{
			float grid_height	= scGrid.cellHeight;				// グリッド性の表示サイズ
			float panel_height	= scDragPanel.bounds.size.y;		// パネル全体のサイズ
			float visible_height = scDragPanel.panel.clipRange.w;	// 見えている部分の高さ
			
			float half_visible	= visible_height * 0.5f;
			
			// parents visible top positon
			float nomal_bounds_max = scDragPanel.bounds.max.y - half_visible;

			// Soft clipping fades both edges, so the usable height loses twice the softness and
			// the top moves in by one softness.
			if( scDragPanel.panel.clipping == UIDrawCall.Clipping.SoftClip )
			{
				visible_height -= scDragPanel.panel.clipSoftness.y * 2.0f;
				nomal_bounds_max += scDragPanel.panel.clipSoftness.y;
			}
			// ドラッグビューの最上位。nomal_bounds_maxの時点では最上部が0なので、局所位置（0 - 可動範囲高さ）の座標系に変換。
			float view_parents_top = ( scDragPanel.transform.localPosition.y ) + nomal_bounds_max;
			
			float selected_object_top_pos = 0;
			if(m_DragPanelContents != null)
			{
				// Uses the drag contents object's position when one was found, because the
				// selection may be nested below it.
				selected_object_top_pos = -m_DragPanelContents.transform.localPosition.y;
			}
			else
			{
				// use old
				selected_object_top_pos = -selectedObject.transform.localPosition.y;
			}
			
			float scroll_y;
			if (selected_object_top_pos + grid_height > visible_height + view_parents_top)
			{
				view_parents_top = (selected_object_top_pos + grid_height) - visible_height;
			}
			else if (selected_object_top_pos < view_parents_top)
			{
				view_parents_top = selected_object_top_pos;
			}
			else
			{
				// 見た目位置が変化しない為、スクロールさせない。
				return;
			}
			
			scroll_y = view_parents_top / (panel_height - visible_height);
			scDragPanel.SetDragAmount(0.0f, scroll_y, false);
			// Called only when a scroll was applied.
			if(this.OnScrollAction != null) { this.OnScrollAction(); }
		}
	}
	public System.Action OnScrollAction { get; set; }
}
