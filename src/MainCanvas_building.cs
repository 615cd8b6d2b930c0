using System;

/// <summary>
/// Building and road models.
/// </summary>
internal partial class MainCanvas
  {
    /// <summary>
    /// Builds the road models again, with normals when nor is 1, and marks every batched building
    /// group stale. The house and office models are dropped too: createModel(t) makes them again
    /// when drawn.
    /// </summary>
    public void setPrimitiveBuilding(byte nor)
      {
      m_bBuNorNow = nor;
      m_moaBuilding = null;
      m_moRoadH = createModel(13);
      m_moRoadL = createModel(20);
      m_moRoadT = createModel(15);
      m_moRoadC = createModel(23);
      for (int i = 0; i < m_iaDraw.Length; i++)
        m_iaDraw[i] = -1;
      }

    /// <summary>
    /// The faces of type (3 or 4 corners) of a house or office: the loaded shape for the first
    /// three levels, otherwise a box of four walls and a roof that grows with the level.
    /// </summary>
    public Primitive createPrimitive(int t, int type)
      {
      if (m_mda[t] != null)
        return createPrimitive(m_mda[t].m_po, type);
      int lv = (t - 25) % 12 + 1, w = t < 37 ? 35 : 40, h = (t < 37 ? 12 : 24) * lv + 10;
      int[] y = { -w, -w, w, w }, x = { -w, w, w, -w };
      int[] po = new int[65];
      for (int f = 0; f < 5; f++)
        {
        po[f * 13] = 4;
        for (int v = 0; v < 4; v++)
          {
          // Walls run from corner f to corner f+1, bottom then top; the roof takes the corners in turn.
          int c = f == 4 ? v : (f + (v == 1 || v == 2 ? 1 : 0)) % 4;
          po[f * 13 + 1 + v * 3] = x[c];
          po[f * 13 + 2 + v * 3] = y[c];
          po[f * 13 + 3 + v * 3] = f == 4 || v >= 2 ? h : 0;
          }
        }
      return createPrimitive(po, type);
      }
  }
