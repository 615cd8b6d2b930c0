/// <summary>
/// Which 800-R chunks of the 49×49 ring cache are still good in 3D. A chunk is rebuilt when its
/// slot does not hold its key (dy*4096+dx). The chunks drawn are those of the put area
/// (Map.m_rfy..m_rty), so the view centre and scope setPutArea hands over are not kept.
/// </summary>
internal static class Put3D
  {
    public static int m_iChunk;
    public static int[] m_iaKey;

    public static void init(int chunk, int a, int b)
      {
      m_iChunk = chunk;
      m_iaKey = new int[2401];
      for (int i = 0; i < 2401; i++)
        m_iaKey[i] = -1;
      }

    public static void setCYX(int ry, int rx)
      {
      }

    public static void setScope(int n)
      {
      }

    /// <summary>
    /// The chunks over block (by, bx) of Map.m_bms cells, in the slots of MainCanvas.getDI_dyx;
    /// chunks off the map have none.
    /// </summary>
    public static void deleteObject(int by, int bx)
      {
      int b = Sub.m_swa[6] * Map.m_bms;
      for (int cy = by * b / m_iChunk; by >= 0 && cy * m_iChunk < (by + 1) * b; cy++)
        for (int cx = bx * b / m_iChunk; bx >= 0 && cx * m_iChunk < (bx + 1) * b; cx++)
          m_iaKey[(cy % 49) * 49 + cx % 49] = -1;
      }
  }
