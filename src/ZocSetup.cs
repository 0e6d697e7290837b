/*
 * Picks texture regions for one grid cell so that its edges and inner corners match its empty
 * neighbours, and writes them as UVs onto that cell's quad mesh. SetZocArea must supply the grid
 * first. Cells holding 0 count as empty, indices are [y, x], and y + 1 is treated as top.
 * CreateZOC takes edge flags from the four direct neighbours and corner flags from the diagonals,
 * and maps each flag set to a region name. SetUV turns that region's pixel rectangle into
 * normalized coordinates, written to the first UV set for edges and the second for corners.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZocSetup {
  /// テクスチャサイズの指定
  private const float TEXTURE_SIZE_X = 512.0f;
  private const float TEXTURE_SIZE_Y = 512.0f;

  /**
   * 隣接浮遊地状態検索のフラグ
   */
  [System.FlagsAttribute]
  private enum SpaceCheckFlag {
    NONE  = 0,

    TOP   = 1 << 0,
    BOTTOM  = 1 << 1,
    LEFT  = 1 << 2,
    RIGHT = 1 << 3,
    FILL  = 1 << 4,


    /// <summary>
    /// A corner bit is set only when its diagonal cell is empty while both sides next to it are
    /// filled, so a corner bit never appears together with either matching edge bit.
    /// </summary>
    CONER_LT = 1 << 8,
    CONER_RT = 1 << 9,
    CONER_LB = 1 << 10,
    CONER_RB = 1 << 11,
  };
  /// <summary>
  /// Every non-empty edge combination and every non-empty corner combination has a name here. For
  /// example, a cell with empty cells above and to the left gives TOP|LEFT|FILL, which is masked to
  /// TOP|LEFT and becomes __tl.
  /// </summary>
  private static readonly
  Dictionary<SpaceCheckFlag, string> m_FlagToTexName
  = new Dictionary<SpaceCheckFlag , string>(){
    { SpaceCheckFlag.TOP, "___t" },
    { SpaceCheckFlag.BOTTOM, "___b" },
    { SpaceCheckFlag.LEFT, "___l" },
    { SpaceCheckFlag.RIGHT, "___r" },

    { SpaceCheckFlag.TOP |
      SpaceCheckFlag.LEFT, "__tl" },
    { SpaceCheckFlag.TOP |
      SpaceCheckFlag.RIGHT, "__tr" },

    { SpaceCheckFlag.BOTTOM |
      SpaceCheckFlag.LEFT, "__bl" },
    { SpaceCheckFlag.BOTTOM |
      SpaceCheckFlag.RIGHT, "__br" },
    { SpaceCheckFlag.LEFT |
      SpaceCheckFlag.RIGHT, "__lr" },
    { SpaceCheckFlag.TOP |
      SpaceCheckFlag.BOTTOM, "__tb" },

    { SpaceCheckFlag.TOP |
      SpaceCheckFlag.LEFT |
      SpaceCheckFlag.RIGHT, "_tlr" },
    { SpaceCheckFlag.BOTTOM |
      SpaceCheckFlag.LEFT |
      SpaceCheckFlag.RIGHT, "_blr" },

    { SpaceCheckFlag.TOP |
      SpaceCheckFlag.BOTTOM |
      SpaceCheckFlag.LEFT, "_tbl" },
    { SpaceCheckFlag.TOP |
      SpaceCheckFlag.BOTTOM |
      SpaceCheckFlag.RIGHT, "_tbr" },


    { SpaceCheckFlag.CONER_LT, "c___1" },
    { SpaceCheckFlag.CONER_LB, "c___2" },
    { SpaceCheckFlag.CONER_RB, "c___3" },
    { SpaceCheckFlag.CONER_RT, "c___4" },

    { SpaceCheckFlag.CONER_LT |
      SpaceCheckFlag.CONER_LB, "c__12" },
    { SpaceCheckFlag.CONER_RT |
      SpaceCheckFlag.CONER_RB, "c__34" },
    { SpaceCheckFlag.CONER_RT |
      SpaceCheckFlag.CONER_LB, "c__24" },
    { SpaceCheckFlag.CONER_LT |
      SpaceCheckFlag.CONER_RB, "c__13" },
    { SpaceCheckFlag.CONER_LT |
      SpaceCheckFlag.CONER_RT, "c__14" },
    { SpaceCheckFlag.CONER_LB |
      SpaceCheckFlag.CONER_RB, "c__23" },

    { SpaceCheckFlag.CONER_LT |
      SpaceCheckFlag.CONER_RT |
      SpaceCheckFlag.CONER_LB, "c_124" },
    { SpaceCheckFlag.CONER_LT |
      SpaceCheckFlag.CONER_RT |
      SpaceCheckFlag.CONER_RB, "c_134" },
    { SpaceCheckFlag.CONER_RT |
      SpaceCheckFlag.CONER_LB |
      SpaceCheckFlag.CONER_RB, "c_234" },
    { SpaceCheckFlag.CONER_LT |
      SpaceCheckFlag.CONER_LB |
      SpaceCheckFlag.CONER_RB, "c_123" },

    { SpaceCheckFlag.CONER_LT |
      SpaceCheckFlag.CONER_RT |
      SpaceCheckFlag.CONER_LB |
      SpaceCheckFlag.CONER_RB, "c1234" },


    { SpaceCheckFlag.TOP |
      SpaceCheckFlag.BOTTOM |
      SpaceCheckFlag.LEFT |
      SpaceCheckFlag.RIGHT, "tblr" },
  };

  /// UVのマップ
  private static readonly Dictionary<string, Rect> m_UvMap
  = new Dictionary<string, Rect>(){
    { "___b", new Rect(295, 5f,50.0f, 116.0f) },
    { "___l", new Rect(237, 5f, 50.0f, 116.0f) },
    { "___r", new Rect(179, 5f, 50.0f, 116.0f) },
    { "___t", new Rect(121, 377f, 50.0f, 116.0f) },
    { "__bl", new Rect(121, 253f, 50.0f, 116.0f) },
    { "__br", new Rect(121, 129f, 50.0f, 116.0f) },
    { "__lr", new Rect(121, 5f, 50.0f, 116.0f) },
    { "__tb", new Rect(63, 377f, 50.0f, 116.0f) },
    { "__tl", new Rect(63, 253f, 50.0f, 116.0f) },
    { "__tr", new Rect(63, 129f, 50.0f, 116.0f) },
    { "_blr", new Rect(63, 5f, 50.0f, 116.0f) },
    { "_tbl", new Rect(5, 377f, 50.0f, 116.0f) },
    { "_tbr", new Rect(5, 253f, 50.0f, 116.0f) },
    { "_tlr", new Rect(5, 129f, 50.0f, 116.0f) },
    { "c1234", new Rect(179,253f, 50.0f, 116.0f) },
    { "c_123", new Rect(237,377f, 50.0f, 116.0f) },
    { "c_124", new Rect(237,253f, 50.0f, 116.0f) },
    { "c_134", new Rect(237,129f, 50.0f, 116.0f) },
    { "c_234", new Rect(179, 377f,50.0f, 116.0f) },

    { "c__12", new Rect(353, 253f, 50.0f, 116.0f) },
    { "c__13", new Rect(295, 377f, 50.0f, 116.0f) },
    { "c__14", new Rect(295, 253f, 50.0f, 116.0f) },
    { "c__23", new Rect(411f, 129f, 50.0f, 116.0f) },
    { "c__24", new Rect(353f, 129f, 50.0f, 116.0f) },
    { "c__34", new Rect(295f, 129f, 50.0f, 116.0f) },
    { "c___1", new Rect(5f, 5f, 50.0f, 116.0f) },
    { "c___2", new Rect(411f, 377f, 50.0f, 116.0f) },
    { "c___3", new Rect(411f, 253f, 50.0f, 116.0f) },
    { "c___4", new Rect(353f, 377f, 50.0f, 116.0f) },
    { "empty", new Rect(179f, 129f, 50.0f, 116.0f) },
    { "fill", new Rect(411f, 5f, 50.0f, 116.0f) },
    { "tblr", new Rect(353f, 5f, 50.0f, 116.0f) },
  };

  /// <summary>
  /// This grid is read by every calculation, indexed [y, x]. SetZocArea stores the array reference,
  /// so later changes to the array change the results.
  /// </summary>
  private int[,] m_ZocArea;

  public void SetZocArea(int[,] area) {
    m_ZocArea = area;
  }

  /**
   * @brief ゾック状態を計算する
   * @param [in] xIndex ゾックのx座標
   * @param [in] yIndex ゾックのy座標
   */
  public void CreateZOC(int xIndex, int yIndex, GameObject zocObj){
    // A null object or an empty cell leaves the mesh untouched; the fill check returns NONE only
    // when the cell is 0.
    if (zocObj == null) {
      return;
    }
    SpaceCheckFlag spCheckFill = CalcSpaceCheckFill( xIndex, yIndex );
    if (spCheckFill == SpaceCheckFlag.NONE) {
      return;
    }
    SpaceCheckFlag spCheckCorner = CalcSpaceCheckCorner( xIndex, yIndex,
                                                         spCheckFill );
    string mainTexName = null;
    string subTexName = "empty";
    // FILL is masked off so the lookup depends only on open sides. A filled cell with no open side
    // has no entry and gets the fill region.
    if (!m_FlagToTexName.TryGetValue( spCheckFill &
                                    (~SpaceCheckFlag.FILL),
                                    out mainTexName) ) {
      mainTexName = "fill";
    }
    // With no corner flags, the second UV set keeps the empty region.
    if (spCheckCorner != SpaceCheckFlag.NONE) {
      m_FlagToTexName.TryGetValue( spCheckCorner, out subTexName );
    }
    SetUV( zocObj, mainTexName, true );
    SetUV( zocObj, subTexName, false );
  }


  /**
   * @brief 隣接地形状態を計算する
   * @param [in] x 地形のx座標
   * @param [in] y 地形のy座標
   */
  private SpaceCheckFlag CalcSpaceCheckFill(int x , int y ) {

    SpaceCheckFlag fill = SpaceCheckFlag.NONE;
    // x and y must lie inside the grid, since this first access is not range-checked.
    if( m_ZocArea[ y , x ] != 0 ) {
      int widthNum = m_ZocArea.GetLength( 1 );
      int depthNum = m_ZocArea.GetLength( 0 );

      fill |= SpaceCheckFlag.FILL;

      // A grid border counts as an empty neighbour. In a 3×3 grid of all 1s, cell x 0, y 0 gets
      // BOTTOM|LEFT|FILL and maps to __bl.
      if( ( ( ( y + 1 ) >= depthNum ) || ( m_ZocArea[ y + 1, x ] == 0 ) ) ) {
  fill |= SpaceCheckFlag.TOP;
      }
      if( ( ( ( y - 1 ) < 0 ) || ( m_ZocArea[ y - 1, x ] == 0 ) ) ) {
  fill |= SpaceCheckFlag.BOTTOM;
      }
      if( ( ( ( x - 1 ) < 0 ) || ( m_ZocArea[ y, x - 1 ] == 0 ) ) ) {
  fill |= SpaceCheckFlag.LEFT;
      }
      if( ( ( ( x + 1 ) >= widthNum ) || ( m_ZocArea[ y, x + 1 ] == 0 ) ) ) {
  fill |= SpaceCheckFlag.RIGHT;
      }
    }

    return( fill );
  }

  /**
   * @brief 隣接コーナー状態を計算する
   * @param [in] x 地形のx座標
   * @param [in] y 地形のy座標
   */
  private SpaceCheckFlag CalcSpaceCheckCorner( int x, int y,
                                               SpaceCheckFlag spCheckFill ) {
    SpaceCheckFlag fill = SpaceCheckFlag.NONE;
    if( m_ZocArea[ y, x ] != 0 ) {

      // Diagonals outside the grid are skipped rather than treated as empty, unlike the border
      // handling in the edge check.
      int widthNum = m_ZocArea.GetLength( 1 );
      int depthNum = m_ZocArea.GetLength( 0 );

      // 左上コーナー
      if( ( y + 1 ) < depthNum && ( x - 1 ) >= 0 ) {
        // For example, if only the cell up and to the left is 0, neither TOP nor LEFT is set, so
        // the result is CONER_LT and the region c___1.
        if( m_ZocArea[ y + 1, x - 1 ] == 0 &&
            ( spCheckFill & ( SpaceCheckFlag.TOP | SpaceCheckFlag.LEFT ) ) == 0 ) {
          fill |= SpaceCheckFlag.CONER_LT;
        }
      }

      // 右上コーナー
      if( ( y + 1 ) < depthNum && ( x + 1 ) < widthNum ) {
        if( m_ZocArea[ y + 1, x + 1 ] == 0 &&
            ( spCheckFill & ( SpaceCheckFlag.TOP | SpaceCheckFlag.RIGHT ) ) == 0 ) {
          fill |= SpaceCheckFlag.CONER_RT;
        }
      }

      // 左下コーナー
      if( ( y - 1 ) >= 0 && ( x - 1 ) >= 0 ) {
        if( m_ZocArea[ y - 1, x - 1 ] == 0 &&
            ( spCheckFill & ( SpaceCheckFlag.BOTTOM | SpaceCheckFlag.LEFT ) ) == 0 ) {
          fill |= SpaceCheckFlag.CONER_LB;
        }
      }

      // 右下コーナー
      if( ( y - 1 ) >= 0 && ( x + 1 ) < widthNum ) {
        if( m_ZocArea[ y - 1, x + 1 ] == 0 &&
            ( spCheckFill & ( SpaceCheckFlag.BOTTOM | SpaceCheckFlag.RIGHT ) ) == 0 ) {
          fill |= SpaceCheckFlag.CONER_RB;
        }
      }
    }

    return( fill );
  }

  /**
   * @brief UV座標を正規化する
   * @param [i/o] 正規化する対象
   */
  private void SetUV( GameObject go , string texName, bool isMainTex) {
    // An unknown name leaves uv as the zero rectangle, so all four UVs become (0,0).
    Rect uv;
    if (m_UvMap.TryGetValue( texName, out uv )) {
      // Pixel rectangles use a top-left origin on the 512×512 texture, so y is flipped and the
      // height negated. For example, ___b at (295, 5, 50, 116) becomes x about 0.576, y about
      // 0.990, width about 0.098 and height about -0.227, spanning v from 0.990 down to 0.764.
      uv.x = ( uv.x / TEXTURE_SIZE_X );
      uv.y = 1.0f - ( uv.y / TEXTURE_SIZE_Y );
      uv.width = ( uv.width / TEXTURE_SIZE_X );
      uv.height = -( uv.height / TEXTURE_SIZE_Y );
    }

    // MeshFilter.mesh gives this object its own mesh copy. The mesh needs exactly four vertices,
    // because a UV array's length must equal the vertex count.
    Mesh mesh = go.GetComponent<MeshFilter>().mesh;

    mesh.MarkDynamic();

    Vector2[] un = new Vector2[4];
    un[0] = new Vector2( uv.xMin , uv.yMax );
    un[1] = new Vector2( uv.xMax , uv.yMin );
    un[2] = new Vector2( uv.xMax , uv.yMax );
    un[3] = new Vector2( uv.xMin , uv.yMin );
    // The edge region goes to the first UV channel and the corner region to the second, so one
    // CreateZOC call sets both.
    if (isMainTex) {
      mesh.uv = un;
    } else {
      mesh.uv2 = un;
    }
  }

}//public class ZocSetup{
