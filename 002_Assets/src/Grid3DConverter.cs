/*
 * Turns grid coordinates into 3D positions: GetPosition asks the assigned GridWorld for table
 * indices and steps out from the first grid position by grid_size, and GetCenterLocalPosition
 * gives the offset from a block's corner to its middle. grid_world, first_gird_position and
 * grid_size must be set before use.
 */
using UnityEngine;

public class Grid3DConverter
{
  private GridWorld m_grid_world = null;
  private Vector3 m_first_gird_position = Vector3.zero;
  private float m_grid_size = 0.0f;

  public GridWorld grid_world {
    set{ m_grid_world = value; }
  }

  public Vector3 first_gird_position {
    set{ m_first_gird_position = value; }
  }

  public float grid_size {
    get{ return m_grid_size; }
    set{ m_grid_size = value; }
  }

  public Vector3 GetPosition( GridBlock grid_block ){
    return GetPosition( grid_block.x , grid_block.y );
  }

  public Vector3 GetPosition( int x , int y ){
    int table_x, table_y;
    m_grid_world.GetGridXYIndex( x , y , out table_x, out table_y );

    // Columns grow along +x and rows along -z; with grid_size 2 and table indices (3, 1) the
    // result is the first position plus (6, 0, -2).
    Vector3 position = m_first_gird_position;
    position.x += m_grid_size * table_x;
    position.z -= m_grid_size * table_y;
    return position;
  }

  public Vector3 GetCenterLocalPosition( GridBlock grid_block ){
    float width = grid_block.width;
    float height = grid_block.height;
    return GetCenterLocalPosition( width , height );
  }

  public Vector3 GetCenterLocalPosition( float width , float height ){
    // A 3 by 2 block gives (1.5, 0, -1), matching the -z direction used for rows.
    return new Vector3( width/2.0f, 0.0f , -height/2.0f );
  }

}
