/*
 * Holds a rectangular bool mask placed at integer grid coordinates, where true marks an occupied
 * cell. Rows are indexed by y and columns by x, so world cell (x, y) is m_grids[y - m_y][x - m_x].
 * Overlap tests first clip both blocks' rectangles, then compare cells inside the clip, and
 * rotation rebuilds the mask and swaps width and height.
 */
using UnityEngine;

// 座標に渡ったグリッドの情報を管理する
public class GridBlock {

  // 座標
  private int m_x;
  private int m_y;

  // サイズ
  private int m_width;
  private int m_height;

  // グリッドの数だけ取る配列
  private bool[][] m_grids =  new bool[0][];

  //回転
  private int   m_angle;

  private byte m_category = 0;

  ///////////////////////////////////////////////////////////////
  public GridBlock(){}


  /// <summary>
  /// Sized constructors fill every cell with true, so the whole rectangle counts as occupied.
  /// </summary>
  public GridBlock( int width , int height ){
    // 作ろうとしてたの
    CreateGrid( width , height );
  }


  public GridBlock( int width , int height , int x , int y ){
    // 作ろうとしてたの
    CreateGrid( width , height );
    m_x = x;
    m_y = y;
  }


  // もったグリッドの情報を入れて生成する
  // gridsは、ワールド座標とは別に設定してくだされ
  public bool[][] grids {
      get{ return m_grids; }
      // The setter copies instead of keeping the array: width comes from the first row, and
      // shorter or null rows are padded with false while longer rows are cut. Rows
      // {true,true,true} and {true} give width 3 and a second row of true,false,false.
      set{
          // サイジングする
          if( value != null && value.Length > 0 ){
              m_height = value.Length;
              if( value[0] != null && value[0].Length > 0 ){
                  m_width = value[0].Length;
              }
              else {
                  m_width = 0;
              }
          }
          else {
              m_height = 0;
              m_width = 0;
          }
          // 決め打ち
          m_grids = new bool[m_height][];
          for( int i = 0 ; i < m_height ; i++ ){
          m_grids[i] = new bool[m_width];
              for( int j = 0 ; j < m_width ; j++ ){
                  bool bl = false;
                  if (value[i] != null && j < value[i].Length)
                  {
                      bl = value[i][j];
                  }
                  m_grids[i][j] = bl;
              }
          }
      }
  }

  public int x{
    get{ return m_x; }
    set{ m_x = value;}
  }

  public int y{
    get{ return m_y; }
    set{ m_y = value;}
  }

  public int width{
    get{ return m_width; }
    protected set{ m_width = value;}
  }

  public int height{
    get{ return m_height; }
    protected set{ m_height = value;}
  }

  public int right{
    get{
      // Right is inclusive: x 2 with width 3 gives right 4, and a zero width still gives right
      // equal to x.
      int lsize = m_width - 1;
      if( lsize < 0 ) lsize = 0;
      return m_x + lsize;
    }
  }

  public int bottom{
    get{
      int lsize = m_height - 1;
      if( lsize < 0 ) lsize = 0;
      return m_y + lsize;
    }
  }

  //角度
  public int angle {
    get{ return m_angle; }
    // Turns a quarter turn at a time until m_angle matches, at most four turns; a value no turn
    // reaches, such as 45, ends after four turns with the mask as it started.
    set
    {
        for ( int i = 0; i < 4; i++)
        {
            if (m_angle == value)
            {
                break;
            }
            Rotate90();
        }
    }
  }

  public byte category {
    get{ return m_category; }
    set{ m_category = value; }
  }

  // ワールド座標に配置する
  // xとyは絶対座標
  // 帰り値がnullなら渡した座標に存在しない
  public bool? GetWorldGrid( int x , int y){
    // A cell inside the rectangle but false in the mask returns false rather than null, so callers
    // must tell the two apart.
    if( x < m_x || m_width <= x - m_x || y < m_y || m_height <= y - m_y )
      return null;
    return m_grids[ y - m_y ][ x - m_x ];
  }

  // 2つのグリッドブロックが nullでないグリッドで重なったかを判定する
  public bool IsOverlapping( GridBlock other ){
    int beg_x, beg_y, end_x, end_y;

    // Inside the clipped rectangle both GetWorldGrid calls are in range, so only a cell that is
    // true in both blocks counts as a hit.
    if( !GetOverlapRect( other.m_x , other.m_y , other.right , other.bottom , out beg_x , out beg_y , out end_x , out end_y ) )
      return false;

    for( int z = beg_y ; z <= end_y ; z++ ){
      for( int x = beg_x ; x <= end_x ; x++ ){
        bool? my_grid = GetWorldGrid( x , z );
        bool? other_grid = other.GetWorldGrid( x , z );

        if( my_grid != null && other_grid != null && my_grid == true && other_grid == true )
          return true;
      }
    }
    return false;
  }

  public void Rotate90(){
    bool[][] rotate_grids = new bool[ m_width ][];
    for( int i = 0 ; i < m_width ; ++i ){
      rotate_grids[i] = new bool[ m_height ];
      for( int j = 0 ; j < m_height ; ++j ){
        // New row i, column j takes old row height-1-j, column i, a clockwise quarter turn with
        // rows running downward; a 3-wide, 2-high mask becomes 2 wide and 3 high, and its
        // bottom-left cell becomes the top-left.
        rotate_grids[i][j] = m_grids[m_height-(j+1)][i];
      }
    }
    m_grids = rotate_grids;

    int temp = m_width;
    m_width = m_height;
    m_height = temp;

    m_angle = ( m_angle + 90 ) % 360;
  }

  public void Reset() {
    for (int z = 0; z < height; z++) {
      for (int x = 0; x < width; x++) {
        // grids returns the stored array itself, so this clears cells in place and keeps width and
        // height.
        grids[z][x] = false;
      }
    }
  }

  protected void CreateGrid( int width , int height ){
    m_grids = new bool[height][];
    for( int j = 0 ; j < height ; ++j ){
      m_grids[j] = new bool[width];
      for( int i = 0 ; i < width ; ++i ){
        m_grids[j][i] = true;
      }
    }
    m_width = width;
    m_height = height;
  }

  protected bool IsOverlappingRect( int other_x , int other_y , int other_right , int other_bottom ){
    if( other_right < m_x ||
        right < other_x ||
        other_bottom < m_y ||
        bottom < other_y )
      return false;
    return true;
  }

  protected bool GetOverlapRect( int other_x , int other_y , int other_right , int other_bottom , out int world_x , out int world_y , out int world_right , out int world_bottom ){
    // もし 1mmでも重なっていたらtrue
    if( !IsOverlappingRect( other_x , other_y , other_right , other_bottom ) ){
      world_x = 0;
      world_y = 0;
      world_right = 0;
      world_bottom = 0;
      return false;
    }

    // Each edge is clamped to the tighter of the two rectangles; with this block at x 2..4 and the
    // other at x 3..6, the overlap runs 3..4.
    world_x = other_x;
    if( other_x < m_x ) world_x = m_x;
    world_y = other_y;
    if( other_y < m_y ) world_y = m_y;
    world_right = other_right;
    if( other_right > right ) world_right = right;
    world_bottom = other_bottom;
    if( other_bottom > bottom ) world_bottom = bottom;

    return true;
  }
}
