/// <summary>
/// Which 800-R chunks of the 49×49 ring cache are still good in 3D. A chunk is rebuilt when its
/// slot does not hold its key (dy*Map.m_pux+dx). The chunks drawn are those of the put area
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
    /// Same slot as MainCanvas.getDI_dyx; chunks off the map have none.
    /// </summary>
    public static void deleteObject(int by, int bx)
      {
      if (by >= 0 && bx >= 0)
        m_iaKey[(by % 49) * 49 + bx % 49] = -1;
      }
  }
