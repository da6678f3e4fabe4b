/*
 * Runs the on-screen phase of moving one furniture piece: Create loads the panel, MovementSrart
 * hands it a callback and the move manager, and Update then drives that manager each frame and
 * shows an OK or NG sprite from CanPlacement. Confirming places the furniture and reports true;
 * cancelling, by button or back key, goes through a yes/no dialog, then cancels and reports false.
 * Either way the panel destroys itself and hands the camera and stick/touch input back to the
 * player.
 */
using System.Collections;
using UnityEngine;
using GuildRoom;
using System;


namespace GuildRoomEdit
{
	public class FurnitureMovementUI : UiPanelControl
	{
		[SerializeField]
		private GameObject			m_placement_button;
    [SerializeField]
    private GameObject      m_cancel_button;
    [SerializeField]
    private UISprite        m_placement_ok_sprite;
    [SerializeField]
    private UISprite        m_placement_ng_sprite;
    /// <summary>
    /// Offsets from the bottom-right corner of the UI root, applied in Start.
    /// </summary>
    [SerializeField]
    private Vector2     m_ok_button_position;
    [SerializeField]
    private Vector2     m_cancel_button_position;

    /// <summary>
    /// Receives true when the furniture was placed and false when the move was cancelled.
    /// </summary>
    private Action<bool>                m_call_back       = null;
    private IFurnitureMoveManager       m_move_manager    = null;
		private YesNoWindowWithMultiMessage	m_cancel_dialog	= null;

    public static FurnitureMovementUI Create(){
      GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildRoomEdit/FurnitureMovementUI", false);
      return obj.GetComponent<FurnitureMovementUI>();
    }

    void Start(){
      float width = GameSystemBase.UIRootWidth;
      float height = GameSystemBase.UIRootHeight;

      // Position is (width/2, -height/2) plus the offset; with a 1280 by 720 root and offset
      // (-100, 80) the button lands at (540, -280).
      m_placement_button.transform.localPosition = new Vector3( width * 0.5f + m_ok_button_position.x , - height * 0.5f + m_ok_button_position.y , m_placement_button.transform.localPosition.z );
      m_cancel_button.transform.localPosition = new Vector3( width * 0.5f + m_cancel_button_position.x , - height * 0.5f + m_cancel_button_position.y , m_cancel_button.transform.localPosition.z );
    }

    void Update(){
      // Nothing runs until MovementSrartTask stores the move manager.
      if( m_move_manager == null ) return;
      m_move_manager.Update();

      bool can_placement = m_move_manager.CanPlacement();
      m_placement_ok_sprite.gameObject.SetActive( can_placement );
      m_placement_ng_sprite.gameObject.SetActive( !can_placement );
    }


    public void MovementSrart( Action<bool> dst , Furniture furniture , IEditManager edit_manager , IFurnitureMoveManager move_manager ){
      StartCoroutine( MovementSrartTask( dst , furniture , edit_manager , move_manager ) );
    }
    private IEnumerator MovementSrartTask( Action<bool> dst , Furniture furniture , IEditManager edit_manager , IFurnitureMoveManager move_manager ){
      // The callback and manager are stored before the object lookup, so Update and the buttons
      // use them whichever branch follows.
      m_call_back = dst;
      m_move_manager = move_manager;
      GameObject display_object = edit_manager.GetFloorFurnitureObject( furniture.uid );
      // An object already on the floor is reused; the camera follows it and stick and touch input
      // are turned on for moving it.
      if( display_object ){
        PlayerController.inst.is_camera_man = true;
        PlayerCamera.inst.SetTarget(display_object.transform);
        UIManager.stickActive = true;
        UIManager.touchScreenActive = true;

        move_manager.MovementSrart( furniture , display_object );
      }
      else {
        // 見つからなければ生成する
        FurnitureElement element = furniture.furniture_element;
        if( element != null ){
          UnityEngine.Object prefab = null;
          yield return AssetBundleManager.LoadResourceStart(
            (path , obj)=>{
              prefab = obj;
              // If this panel was destroyed while loading, the prefab is dropped so nothing is
              // spawned for it.
              if( !gameObject ) prefab = null;
            },
            element.resource_path,
            AssetBundleManager.UnloadTiming.SceneLoad,
            AssetBundleManager.LOAD_PRIORITY.NORMAL
          );
          // If the element is null or nothing loads, no object is spawned and
          // move_manager.MovementSrart is not called.
          if( prefab ){
            display_object = GameObject.Instantiate(prefab) as GameObject;
            PlayerController.inst.is_camera_man = true;
            PlayerCamera.inst.SetTarget(display_object.transform);
            UIManager.stickActive = true;
            UIManager.touchScreenActive = true;

            move_manager.MovementSrart( furniture , display_object );
          }
        }
      }
      yield break;
    }


    public override void OnChildClick(GameObject component){
      // Placing needs no open cancel dialog and a valid spot; otherwise the tap does nothing.
      if( component == m_placement_button && m_cancel_dialog == null && m_move_manager.CanPlacement() ){
        m_move_manager.PlacementFurniture();

        // 家具を移動した
        m_call_back.Invoke( true );

        // Destroy takes effect at frame end, so the camera and input reset below still runs.
        GameObject.Destroy( gameObject );
        PlayerController.inst.is_camera_man = false;
        PlayerCamera.inst.SetTarget(PlayerController.inst.transform);
        UIManager.stickActive = false;
        UIManager.touchScreenActive = false;
      }
      else if( component == m_cancel_button ){
        // 移動をキャンセルしますか？
        m_cancel_dialog = YesNoWindowWithMultiMessage.Create(
          (result)=>{
            if( result ) {
              m_move_manager.PlacementCancel();

              // 家具は移動していない
              m_call_back.Invoke( false );

              GameObject.Destroy( gameObject );
              PlayerController.inst.is_camera_man = false;
              PlayerCamera.inst.SetTarget(PlayerController.inst.transform);
              UIManager.stickActive = false;
              UIManager.touchScreenActive = false;
            }
          },
          StringTable.GetStringTable((StringTable.TableData)4893),
          StringTable.GetStringTable((StringTable.TableData)4894),
          StringTable.GetStringTable((StringTable.TableData)4893),
          StringTable.GetStringTable((StringTable.TableData)2)
        );
      }
    }
    public override void OnBackKey(){
      // The back key opens at most one cancel dialog while one is held.
      if( m_cancel_dialog != null ){
        return;
      }
      m_cancel_dialog = YesNoWindowWithMultiMessage.Create(
        (result)=>{
          if( result ) {
            m_move_manager.PlacementCancel();

            // 家具は移動していない
            m_call_back.Invoke( false );

            GameObject.Destroy( gameObject );
            PlayerController.inst.is_camera_man = false;
            PlayerCamera.inst.SetTarget(PlayerController.inst.transform);
            UIManager.stickActive = false;
            UIManager.touchScreenActive = false;
          }
        },
        StringTable.GetStringTable((StringTable.TableData)4893),
        StringTable.GetStringTable((StringTable.TableData)4894),
        StringTable.GetStringTable((StringTable.TableData)4893),
        StringTable.GetStringTable((StringTable.TableData)2)
      );
    }

    /// <summary>
    /// Resets the camera whenever the panel goes away, including paths that skip the click
    /// handlers; stick and touch flags are left as they are here.
    /// </summary>
    void OnDestroy(){
		  // カメラの動きをプレイヤーコントローラーに戻す
		  PlayerController.inst.is_camera_man = false;
		  PlayerCamera.inst.SetTarget(PlayerController.inst.transform);
    }
	}
}
