/*
 * A war-map panel that shows field icons and labels for the selected area's force, HP and
 * per-force counts, and puts battle, player and force markers on the icons. Init fills default
 * text and selects the first icon, and SetFieldInfo then links each field number to an icon and
 * spawns the markers. Clicks, the back key and focus-cursor moves go through callbacks registered
 * with SetAction, and cursor moves scroll the map so the chosen icon is in view.
 * SelectScrollMyMapIcon needs SetFieldInfo and SetFocus to have run first, since it reads the
 * field table and the focus component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WvWOccupationWindow : UiPanelControl {
	public enum UIEventType{
		OccupationMapIcon,
		CloseButtonClick,
		BackKey,
		/// <summary>
		/// ENUM_COUNT sizes m_Actions, so any new event kind must be declared above it.
		/// </summary>
		ENUM_COUNT
	}
	
	[SerializeField] private UILabel m_RightTitleLabel;
	[SerializeField] private UILabel m_LeftTitleLabel;
	
	[SerializeField] private UILabel m_ForceNameLabel;
	[SerializeField] private UILabel m_OccupationObjectLabel;
	[SerializeField] private UILabel m_HPLabel;
	
	[SerializeField] private UILabel m_ForceLabel;
	[SerializeField] private UILabel m_RedForceLabel;
	[SerializeField] private UILabel m_BlueForceLabel;
	[SerializeField] private UILabel m_GreenForceLabel;
	
	[SerializeField] private UILabel m_CloseButtonLabel;
	[SerializeField] private UISprite m_ForceIconSprite;
	
	[SerializeField] private GameObject m_RightPanel;
	[SerializeField] private GameObject m_OccupationPanel;
	
	[SerializeField] private UIScrollBar m_ScrollBarH;
	[SerializeField] private UIScrollBar m_ScrollBarV;
	
	private const string MAP_STATE_ICON_RESOURCE_PATH = "ui/WvW/WvWMapBattleIcon";
	private const string PLAYER_ICON_SPRITE = "wvw_player";
	/// <summary>
	/// Passed to GetBattleWvWField in SetFieldInfo to pick the fields that get a battle marker.
	/// </summary>
	private readonly int BattlePcNum = 50;
	/// <summary>
	/// Local offsets for marker children under an icon. Each marker kind has its own offset, so
	/// markers on the same icon sit apart.
	/// </summary>
	private readonly Vector3 BattleIconPos = new Vector3(15f, -15f, 0f);
	private readonly Vector3 PlayerIconPos = new Vector3(0f, 10f, 0f);
	private readonly Vector3 ForceIconPos = new Vector3(0f, 40f, 0f);

	[SerializeField] private List<GameObject> m_MapIconObjects;
	public List<GameObject> MapIconObjects{ get { return m_MapIconObjects; } }
	
	private GameObject m_SelectMapIconObject;
	public GameObject SelectMapIconObject{ get { return m_SelectMapIconObject; } }

	public int SelectMapIconObjectIndex{
		get{
			if (m_SelectMapIconObject == null)
			{
				return -1;
			}
			
			// Also gives -1 when the selected object is not in the list.
			return m_MapIconObjects.FindIndex(obj => (obj == m_SelectMapIconObject));
		}
	}
	
	/// <summary>
	/// Icons are matched to fields by list position: icon i gets the field_no of GetWvWField(i), so
	/// the icon list order must follow the controller's field order.
	/// </summary>
	private CompactDictionary<int, GameObject> m_MapIconObjects_FieldNoTable = new CompactDictionary<int, GameObject>();
	
	/// <summary>
	/// One slot per UIEventType. A later SetAction call for the same event replaces the earlier
	/// callback.
	/// </summary>
	private System.Action[] m_Actions = new System.Action[(int)UIEventType.ENUM_COUNT];
	
	public void Init(){
		m_LeftTitleLabel.text		= StringTable.GetStringTable( StringTable.TableData.UI_WvW_MapList );
		m_ForceLabel.text			= StringTable.GetStringTable( StringTable.TableData.UI_WvW_Power ) + ":";
		m_CloseButtonLabel.text		= StringTable.GetStringTable( StringTable.TableData.RULE_COMMON_CLOSE );
		
		SetForce( 0 );
		
		SetOccupationObjectName( "***" );
		SetMapName( "***" );
		
		SetForceNum(0, 0, 0);

		SetHP(0);

		// Requires at least one entry in m_MapIconObjects.
		m_SelectMapIconObject = this.m_MapIconObjects [0];
	}
	
	public void SetAction( UIEventType eventType, System.Action action ){
		m_Actions[(int)eventType] = action;
	}
	
	public void SetFieldInfo(WvWOccupationControler opccupation)
	{
		// Clearing first lets repeated calls rebuild the field-number table from scratch.
		m_MapIconObjects_FieldNoTable.Clear();
		
		for (int objIndex = 0; objIndex < m_MapIconObjects.Count; ++objIndex)
		{
			var mapInfo	= opccupation.GetWvWField(objIndex);

			m_MapIconObjects_FieldNoTable.Add(mapInfo.AreaInfo.Value.field_no, m_MapIconObjects[objIndex]);
		}

		var channelObjIndex = NetManager.inst.channelFieldNo;

		var battleFieldNo		= opccupation.GetBattleWvWField(BattlePcNum);

		// Battle fields with no matching icon in the table are skipped.
		foreach (var battleField in battleFieldNo)
		{
			if (m_MapIconObjects_FieldNoTable.ContainsKey(battleField))
			{
				var newObj		= CommonApiBase.CreateUi("UI Root (2D)", MAP_STATE_ICON_RESOURCE_PATH);

				newObj.transform.parent	= m_MapIconObjects_FieldNoTable[battleField].transform;

				newObj.transform.localPosition = BattleIconPos;
			}
		}

		// The player marker goes on the icon for the channel's current field number.
		if (m_MapIconObjects_FieldNoTable.ContainsKey(channelObjIndex))
		{
			var newObj = CommonApiBase.CreateUi("UI Root (2D)", MAP_STATE_ICON_RESOURCE_PATH);

			newObj.transform.parent	= m_MapIconObjects_FieldNoTable[channelObjIndex].transform;
			newObj.transform.localPosition = PlayerIconPos;
			newObj.GetComponent<UISprite>().spriteName = PLAYER_ICON_SPRITE;

			var spriteBatt = newObj.GetComponent<UISprite>();
			// All markers come from the same prefab, so raising this one's depth by one draws the
			// player marker over a battle marker on the same icon.
			spriteBatt.depth = spriteBatt.depth + 1;
		}

		foreach (var areaInfo in opccupation.AreaInfos)
		{
			if (m_MapIconObjects_FieldNoTable.ContainsKey(areaInfo.field_no))
			{
				var forceIconName = WvWForceInfoControler.GetForceIconName(areaInfo.force_no, 0);
				// An empty icon name means the area has no force to show, so no marker is made.
				if (string.IsNullOrEmpty(forceIconName) == false)
				{
					var newObj = CommonApiBase.CreateUi("UI Root (2D)", MAP_STATE_ICON_RESOURCE_PATH);
					
					newObj.transform.parent	= m_MapIconObjects_FieldNoTable[areaInfo.field_no].transform;
					newObj.transform.localPosition = ForceIconPos;
					newObj.GetComponent<UISprite>().spriteName = forceIconName;
				}
			}
		}
	}

	public void SetForceNum( int red, int blue, int green )
	{
		// The table string is a format with a slot for the count, filled by string.Format.
		m_RedForceLabel.text	= WvWForceInfoControler.RedName   + " " + string.Format(StringTable.GetStringTable( StringTable.TableData.UI_WvW_VS_Num ), red);
		m_BlueForceLabel.text	= WvWForceInfoControler.BlueName  + " " + string.Format(StringTable.GetStringTable( StringTable.TableData.UI_WvW_VS_Num ), blue);
		m_GreenForceLabel.text	= WvWForceInfoControler.GreenName + " " + string.Format(StringTable.GetStringTable( StringTable.TableData.UI_WvW_VS_Num ), green);
	}
	
	public void SetHP( int hp )
	{
		m_HPLabel.text = StringTable.GetStringTable( StringTable.TableData.UI_WvW_Gauge ) + ":" + hp.ToString();
	}
	
	public void SetOccupationObjectName( string objName )
	{
		m_OccupationObjectLabel.text = objName;
	}

	public void SetForce( int forceNo )
	{
		var forceName = WvWForceInfoControler.GetForceName(forceNo);
		if (string.IsNullOrEmpty(forceName) == false)
		{
			m_ForceNameLabel.text = forceName;
		}
		else
		{
			m_ForceNameLabel.text = "---";
		}
		
		var forceIconName = WvWForceInfoControler.GetForceIconName(forceNo, 0);
		if (string.IsNullOrEmpty(forceIconName) == false)
		{
			// The icon object is hidden, not left showing an old sprite, when the force has no
			// icon.
			m_ForceIconSprite.gameObject.SetActive(true);
			m_ForceIconSprite.spriteName = forceIconName;
		}
		else
		{
			m_ForceIconSprite.gameObject.SetActive(false);
		}
	}

	public void SetMapName( string mapName )
	{
		m_RightTitleLabel.text			= mapName;
	}
	
	protected override void Awake(){
		base.Awake();
		
		AddRedirectComponentToChild(m_OccupationPanel);
		AddRedirectComponentToChild(m_RightPanel);
	}
	
	private UIFocusableComponent m_FocusCom;
	
	public override void OnChildClick( GameObject component )
	{
		// Routing is by GameObject name, so renaming the close button or the MapIcon_ objects
		// stops their clicks from reaching the callbacks.
		if (component.name == "CloseButton")
		{
			m_Actions[(int)UIEventType.CloseButtonClick]();
		}
		else if(component.name.StartsWith("MapIcon_"))
		{
			// The selection is stored before the callback runs, so the callback can read
			// SelectMapIconObject.
			m_SelectMapIconObject = component;
			m_Actions[(int)UIEventType.OccupationMapIcon]();
		}
	}
	
	public override void OnBackKey(){
		m_Actions[(int)UIEventType.BackKey]();
	}

	public void SetFocus()
	{
		// Built only once. Later calls just reset the selection.
		if (m_FocusCom == null)
		{
			m_FocusCom = UIFocusableComponent.CreateAndSetFocus(m_MapIconObjects.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
			m_FocusCom.Add(m_CloseButtonLabel.transform.parent.gameObject);
			// Cancel moves the cursor to the close button instead of closing the window.
			m_FocusCom.onCancelKeyAction = () => { m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false); };
			
			m_FocusCom.OnCursorMoveAction = (GameObject selectObj) => 
			{
				// The close button is not on the map, so it never drives scrolling.
				if (selectObj != m_CloseButtonLabel.transform.parent.gameObject)
				{
					TargetIconScroll(selectObj);
				}
			};
		}
		m_FocusCom.SelectReset();
	}

	public IEnumerator SelectScrollMyMapIcon()
	{
		yield return null;

		var battleFieldNo = NetManager.inst.channelFieldNo;
		if (this.m_MapIconObjects_FieldNoTable.ContainsKey(battleFieldNo))
		{
			var createObj = this.m_MapIconObjects_FieldNoTable[battleFieldNo];
			this.m_FocusCom.SelectObject(createObj, false);
			// Reuses the click path, which sets the selection and fires the OccupationMapIcon
			// callback. This needs the icon's name to start with "MapIcon_".
			this.OnChildClick(createObj);
			this.TargetIconScroll(createObj);
		}
	}
	
	private void TargetIconScroll(GameObject iconObject)
	{
		var parentTfrm = this.m_OccupationPanel.transform.parent;
		
		// Needs a child named DragCol with a BoxCollider under the grandparent of the panel's
		// parent. The icon position is taken in the panel parent's local space.
		var boxColSize	= parentTfrm.parent.Find("DragCol").GetComponent<BoxCollider>().size;
		var iconPos		= parentTfrm.InverseTransformPoint(iconObject.transform.position);
		
		if (m_ScrollBarH != null)
		{
			// The icon's offset from the collider centre maps onto 0..1. With a width of 1000, x =
			// -500 gives 0, x = 0 gives 0.5 and x = 500 gives 1.
			m_ScrollBarH.scrollValue = (boxColSize.x * 0.5f + iconPos.x) / boxColSize.x;
		}
		
		if (m_ScrollBarV != null)
		{
			// The y sign is flipped, so an icon at the top gives 0. With a height of 800, y = 400
			// gives 0 and y = -400 gives 1.
			m_ScrollBarV.scrollValue = (boxColSize.y * 0.5f - iconPos.y) / boxColSize.y;
		}
	}
}
