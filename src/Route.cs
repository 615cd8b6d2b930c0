using System;

/// <summary>
/// Route segments between two cells. Record r is m_sw[4r..4r+3] = fy,fx,ty,tx; m_sw[4r] == -1
/// marks a free slot.
/// </summary>
internal static class Route
  {
    public static short[] m_sw;

    public static int m_max = 32768;

    public static int m_timesc;

    public static void resize(int n)
      {
      m_sw = Rail.grow(m_sw, n * 4, (short)-1);
      }

    public static int add(int fy, int fx, int ty, int tx)
      {
      int n = m_sw.Length / 4;
      int r = 0;
      while (r < n && m_sw[r * 4] != -1)
        r++;
      if (r == n)
        {
        if (n >= m_max)
          return -1;
        resize(grow(n, m_max));
        }
      m_sw[r * 4] = (short)fy;
      m_sw[r * 4 + 1] = (short)fx;
      m_sw[r * 4 + 2] = (short)ty;
      m_sw[r * 4 + 3] = (short)tx;
      return r;
      }

    public static void remove(int r)
      {
      if (isValid(r) != 0)
        m_sw[r * 4] = -1;
      }

    public static byte isValid(int r)
      {
      return (byte)(r >= 0 && r < m_sw.Length / 4 && m_sw[r * 4] != -1 ? 1 : 0);
      }

    /// <summary>
    /// The pool size after a full pool grows: doubled, at most max.
    /// </summary>
    public static int grow(int n, int max)
      {
      return Math.Min(max, n * 2 + 8);
      }
  }
