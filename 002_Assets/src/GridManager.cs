/*
 * Spawns one prefab copy per grid cell as children of this object, either a full x_amount by
 * z_amount field or only the true cells of a bool mask, and keeps them in m_grids so the next
 * CreateGrid or ClearGrid can destroy them. Each copy is scaled to interval minus m_clearance,
 * leaving a gap between neighbours.
 */
using UnityEngine;

public class GridManager : MonoBehaviour {
  [SerializeField]
  private GameObject m_prefab;

  [SerializeField]
  private float m_clearance = 0.1f;

  private GameObject[][] m_grids = new GameObject[1][]{
    new GameObject[0],
  };

  public void CreateGrid(
    int x_amount,
    int z_amount,
    float interval
  ){
    // 削除して
    this.ClearGrid();
    m_grids = new GameObject[z_amount][];

    Vector3 scale = new Vector3(
      interval - m_clearance,
      interval - m_clearance,
      interval - m_clearance
    );

    for( int z = 0 ; z < z_amount ; z++ ){
      m_grids[z] = new GameObject[x_amount];
      for( int x = 0 ; x < x_amount ; x++ ){

        // 生成
        GameObject grid = m_grids[z][x] = GameObject.Instantiate(m_prefab);

        Vector3 position = Vector3.zero;
        // Rows run toward -z. With interval 1, cell (0, 0) sits at (0.5, 0, -0.5) and cell (2, 1)
        // at (2.5, 0, -1.5); the 0.5 offset does not scale with interval.
        position.x += interval * x + 0.5f;
        position.z +=  interval * -( z + 1 ) + 0.5f;

        grid.transform.parent = this.transform;
        grid.transform.localPosition = position;
        grid.transform.localScale = scale;
      }
    }
  }

  public void CreateGrid(
    bool[][] grid_info,
    float interval
  ){
    // 削除して
    this.ClearGrid();
    m_grids = new GameObject[grid_info.Length][];

    Vector3 scale = new Vector3(
      interval - m_clearance,
      interval - m_clearance,
      interval - m_clearance
    );

    for( int z = 0 ; z < grid_info.Length ; z++ ){
      m_grids[z] = new GameObject[grid_info[z].Length];
      for( int x = 0 ; x < grid_info[z].Length ; x++ ){
        if( grid_info[z][x] ) {
          // 生成
          GameObject grid = m_grids[z][x] = GameObject.Instantiate(m_prefab);

          Vector3 position = Vector3.zero;
          position.x += interval * x + 0.5f;
          position.z +=  interval * -( z + 1 ) + 0.5f;

          grid.transform.parent = this.transform;
          grid.transform.localPosition = position;
          grid.transform.localScale = scale;
        }
        else {
          // False cells leave null slots, which ClearGrid skips through its null test.
          m_grids[z][x] = null;
        }
      }
    }
  }

  public void ClearGrid(){
    // グリッドを削除
    foreach( GameObject[] array in m_grids ){
      foreach( GameObject grid in array ){
        if( grid ){
          GameObject.Destroy(grid);
        }
      }
    }

    // One empty row keeps the foreach loops above valid on the next clear; Destroy only takes
    // effect at the end of the frame.
    m_grids = new GameObject[1][]{
      new GameObject[0]
    };
  }
}
