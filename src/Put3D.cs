/// <summary>
/// The window of 800-R chunks drawn in 3D, and which chunks of the 49×49 ring cache are still
/// good. A chunk is rebuilt when its slot does not hold its key (dy*Map.m_pux+dx).
/// </summary>
internal static class Put3D
  {
    public static int m_iChunk, m_iScope, m_iCY, m_iCX;
    public static int[] m_iaKey;

    public static void init(int chunk, int a, int b)
      {
      m_iChunk = chunk;
      m_iScope = a;
      m_iaKey = new int[2401];
      for (int i = 0; i < 2401; i++)
        m_iaKey[i] = -1;
      }

    public static void setCYX(int ry, int rx)
      {
      m_iCY = ry;
      m_iCX = rx;
      }

    public static void setScope(int n)
      {
      m_iScope = n;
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
