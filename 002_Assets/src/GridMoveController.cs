/*
 * Moves and rotates an object that sits on a grid. A single controller is found by its object
 * name, or made from a Resources prefab. Init parents the display object under it, builds the grid
 * overlay from the block's cells, and places the controller where the converter puts the block.
 * Move shifts the block's cell coordinates and re-places the controller. Rotate90 turns the block,
 * rebuilds the overlay and re-centres the display object. The converter must be set before Init,
 * Move or Rotate90, since each of them reads it.
 */
using UnityEngine;

public class GridMoveController : MonoBehaviour {
  [SerializeField]
  private GridManager m_grid_manager;

  private GameObject m_display_object;

  private Grid3DConverter m_converter;

  private GridBlock m_grid_block = new GridBlock();

  public static readonly string kGameObjectName = "GridMoveController";

  /// <summary>
  /// Reuses an existing controller when one is found by name; otherwise it falls back to Create,
  /// which returns null if the prefab fails to load.
  /// </summary>
  public static GridMoveController Find()
  {
    var obj = GameObject.Find(kGameObjectName);
    if(obj != null) {
      return obj.GetComponent<GridMoveController>();
    }
    return Create();
  }

  public static GridMoveController Create()
  {
    Object obj = Resources.Load("ui/GuildRoomEdit/GridMoveController");
    GridMoveController controller = null;
    if(obj != null) {
      controller = ((GameObject)Object.Instantiate(obj)).GetComponent<GridMoveController>();
      // The fixed name lets later Find calls return this instance instead of instantiating another
      // one.
      controller.gameObject.name = kGameObjectName;
    }
    return controller;
  }

  public GridBlock grid_block {
    get {
      return m_grid_block;
    }
  }

  public int angle {
    get {
      return m_grid_block.angle;
    }
  }

  public GameObject display_object {
    get {
      return m_display_object;
    }
  }

  public bool grid_visible {
    set {
      m_grid_manager.gameObject.SetActive(value);
    }
  }

  public float display_object_y {
    set {
      Vector3 pos = m_display_object.transform.localPosition;
      pos.y = value;
      m_display_object.transform.localPosition = pos;
    }
  }

  public Grid3DConverter converter {
    set {
      m_converter = value;
    }
  }

  public void Init(GameObject display_object, GridBlock grid_block)
  {
    m_grid_block = grid_block;
    m_grid_manager.CreateGrid(m_grid_block.grids, m_converter.grid_size);
    m_display_object = display_object;
    m_display_object.transform.parent = transform;
    float height = m_grid_block.height;
    float width = m_grid_block.width;
    // Moves the display by half the width on x and minus half the height on z, and keeps its y.
    // For example, width 4 and height 2 give (2, y, -1).
    m_display_object.transform.localPosition = new Vector3(
        width / 2.0f,
        m_display_object.transform.localPosition.y,
        -height / 2.0f
        );
    m_display_object.transform.eulerAngles = new Vector3(0.0f, m_grid_block.angle, 0.0f);
    // Only the controller root is moved to the grid position; the display keeps its local offset
    // under it.
    transform.position = m_converter.GetPosition(m_grid_block);
  }

  public void Move(int x, int y)
  {
    m_grid_block.x += x;
    m_grid_block.y += y;
    transform.position = m_converter.GetPosition(m_grid_block);
  }

  public void Rotate90()
  {
    m_grid_block.Rotate90();
    m_grid_manager.CreateGrid(m_grid_block.grids, m_converter.grid_size);
    m_display_object.transform.eulerAngles = new Vector3(0.0f, m_grid_block.angle, 0.0f);
    Vector3 rot_pos = m_converter.GetCenterLocalPosition(m_grid_block);
    // The current local y is kept, so a height set through display_object_y survives the rotation.
    rot_pos.y = m_display_object.transform.localPosition.y;
    m_display_object.transform.localPosition = rot_pos;
  }
}
