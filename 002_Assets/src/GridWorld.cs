/*
 * Keeps a keyed set of GridBlocks inside a rectangular field whose four edges are set through
 * write-only properties, and answers placement questions about them. One pair of checks tests
 * whether a block, as placed or shifted by a move, has occupied cells beyond the field edges, and
 * another tests whether it overlaps a registered block that shares a category bit. The remaining
 * methods convert between world coordinates, two-dimensional grid indices counted from the left
 * and top edges, and flat row-major indices. The edges must be set before the wall checks or the
 * conversions are used, since field_width and every index offset are derived from them.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// GridBlockを管理するクラス
/// </summary>
public class GridWorld {
  //! フィールドの左端 インスタンスのルート位置から横方向の左端
  private int m_field_left;
  //! フィールドの右端 インスタンスのルート位置から横方向の右端
  private int m_field_right;
  //! フィールドの上端 インスタンスのルート位置から縦方向の上端
  private int m_field_top;
  //! フィールドの下端 インスタンスのルート位置から縦方向の下端
  private int m_field_bottom;
  //! フィールドに配置されているGridBlockの辞書
  private CompactDictionary<long, GridBlock> m_blocks = new CompactDictionary<long, GridBlock>();

  //////////////////////////////////////////////////////////////////////////////////////////////////////
  /// プロパティ
  public int field_left {
    set {
      m_field_left = value;
    }
  }

  public int field_right {
    set {
      m_field_right = value;
    }
  }

  public int field_top {
    set {
      m_field_top = value;
    }
  }

  public int field_bottom {
    set {
      m_field_bottom = value;
    }
  }

  public int field_width {
    get {
      // Edges are inclusive, so left 0 and right 9 give a width of 10.
      return m_field_right - m_field_left + 1;
    }
  }

  //////////////////////////////////////////////////////////////////////////////////////////////////////
  /// メソッド

  public bool AddBlock(long key, GridBlock block)
  {
    // A duplicate key is rejected and the stored block is kept, not replaced.
    if(m_blocks.ContainsKey(key)) {
      return false;
    }
    m_blocks.Add(key, block);
    return true;
  }

  public GridBlock GetBlock(long key)
  {
    // An absent key yields null rather than throwing.
    if(m_blocks.ContainsKey(key)) {
      return m_blocks[key];
    }
    return null;
  }

  public void RemoveBlock(long key)
  {
    if(m_blocks.ContainsKey(key)) {
      m_blocks.Remove(key);
    }
  }

  /// <summary>
  /// エントリをクリアする
  /// </summary>
  public void Clear()
  {
    m_blocks.Clear();
  }

  /// <summary>
  /// プロパティで設定してある移動可能範囲を超えているかどうか
  /// </summary>
  public int IsOverWall(GridBlock block, int move_x, int move_y)
  {
    // Returns bit 1 when the horizontal shift puts an occupied cell beyond the left or right edge,
    // and bit 2 for the vertical shift. Each axis is tested on its own, with the other coordinate
    // unshifted. block.x and block.y are changed in place and put back before the method returns.
    int is_over = 0;
    int start_x = 0;
    int end_x = 0;
    block.x += move_x;
    // With left 0 and block.x moved to -2, columns -2 and -1 are scanned; a block inside both
    // edges leaves start and end at 0, so nothing is scanned.
    if(block.x < m_field_left) {
      start_x = block.x;
      end_x = m_field_left;
    } else if(block.right > m_field_right) {
      start_x = m_field_right + 1;
      end_x = block.right + 1;
    }
    for(int x = start_x; x < end_x; ++x) {
      for(int y = block.y; y <= block.bottom; ++y) {
        bool? grid = block.GetWorldGrid(x, y);
        // Only a true cell counts as an overflow, and null cells are passed over like false ones.
        if(grid == null) {
          continue;
        } else if(grid == true) {
          is_over |= 1;
          break;
        }
      }
      if((is_over & 1) > 0) {
        break;
      }
    }
    block.x -= move_x;
    int start_y = 0;
    int end_y = 0;
    block.y += move_y;
    if(block.y < m_field_top) {
      start_y = block.y;
      end_y = m_field_top;
    } else if(block.bottom > m_field_bottom) {
      start_y = m_field_bottom + 1;
      end_y = block.bottom + 1;
    }
    for(int y = start_y; y < end_y; ++y) {
      for(int x = block.x; x <= block.right; ++x) {
        bool? grid = block.GetWorldGrid(x, y);
        if(grid == null) {
          continue;
        } else if(grid == true) {
          is_over |= 2;
          break;
        }
      }
      if((is_over & 2) > 0) {
        break;
      }
    }
    block.y -= move_y;
    return is_over;
  }

  /// <summary>
  /// Counts the columns and rows outside the field that hold at least one occupied cell. For
  /// example, with left 0 and block.x -2 occupied in both outer columns, over_x becomes -2.
  /// </summary>
  public bool IsOverWall(GridBlock block, out int over_x, out int over_y)
  {
    over_x = 0;
    over_y = 0;
    int start_x = 0;
    int end_x = 0;
    if(block.x < m_field_left) {
      start_x = block.x;
      end_x = m_field_left;
    } else if(block.right > m_field_right) {
      start_x = m_field_right + 1;
      end_x = block.right + 1;
    }
    for(int x = start_x; x < end_x; ++x) {
      for(int y = block.y; y <= block.bottom; ++y) {
        bool? grid = block.GetWorldGrid(x, y);
        if(grid == null) {
          continue;
        } else if(grid == true) {
          over_x += 1;
          break;
        }
      }
    }
    // A negative count marks overflow on the left or top side, a positive one on the right or
    // bottom side.
    if(start_x == block.x) {
      over_x *= -1;
    }

    int start_y = 0;
    int end_y = 0;
    if(block.y < m_field_top) {
      start_y = block.y;
      end_y = m_field_top;
    } else if(block.bottom > m_field_bottom) {
      start_y = m_field_bottom + 1;
      end_y = block.bottom + 1;
    }
    for(int y = start_y; y < end_y; ++y) {
      for(int x = block.x; x <= block.right; ++x) {
        bool? grid = block.GetWorldGrid(x, y);
        if(grid == null) {
          continue;
        } else if(grid == true) {
          over_y += 1;
          break;
        }
      }
    }
    if(start_y == block.y) {
      over_y *= -1;
    }
    return (over_x != 0 || over_y != 0);
  }

  /// <summary>
  /// フィールドに設定されているブロック全てに向けて重なり検索を行う
  /// </summary>
  public bool IsOverlapping(GridBlock block)
  {
    // Blocks sharing no category bit with the given block are ignored, the block itself is skipped
    // by reference, and the first overlap found returns true.
    foreach(GridBlock world_block in m_blocks.Values) {
      //// カテゴリが他とかぶっていないか調べる。
      if((block.category & world_block.category) == 0) {
        continue;
      }
      // 自身でないか調べる。
      if(world_block == block) {
        continue;
      }
      // 重なっているかどうか調べる
      if(world_block.IsOverlapping(block)) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// XY座標から対応した配列添え字を取得する
  /// </summary>
  /// <param name='x'>
  /// X.
  /// </param>
  /// <param name='y'>
  /// Y.
  /// </param>
  /// <param name='index_x'>
  /// X添え字.
  /// </param>
  /// <param name='index_y'>
  /// Y添え字.
  /// </param>
  public void GetGridXYIndex(int x, int y, out int index_x, out int index_y)
  {
    // Equals x - left, so with left -3 a world x of 2 maps to index 5.
    index_x = -(m_field_left - x);
    index_y = -(m_field_top - y);
  }

  public void GetGridPositionInXYIndex(int index_x, int index_y, out int x, out int y)
  {
    x = m_field_left + index_x;
    y = m_field_top + index_y;
  }

  public void GetPositionInIndex(int index, out int x, out int y)
  {
    int ix, iy;
    GetGridXYIndexInIndex(index, out ix, out iy);
    GetGridPositionInXYIndex(ix, iy, out x, out y);
  }

  public int GetGridIndexInXYIndex(int index_x, int index_y)
  {
    // Row-major: with width 10, index (3, 2) gives 23.
    return index_y * field_width + index_x;
  }

  public int GetGridIndexInPosition(int x, int y)
  {
    int ix, iy;
    GetGridXYIndex(x, y, out ix, out iy);
    return GetGridIndexInXYIndex(ix, iy);
  }

  public void GetGridXYIndexInIndex(int index, out int index_x, out int index_y)
  {
    int width = field_width;
    // Inverse of GetGridIndexInXYIndex: with width 10, index 23 splits back into (3, 2).
    index_x = index % width;
    index_y = index / width;
  }
}
