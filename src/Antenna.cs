using System;

/// <summary>
/// Track-side markers at signal points; a free slot has m_y = -1. Antenna a carries Signal a.
/// </summary>
internal static class Antenna
  {
    public static sbyte[] m_t;

    public static short[] m_z;

    public static int[] m_y;

    public static int[] m_x;

    public static void resize(int n)
      {
      m_t = Rail.grow(m_t, n, (sbyte)0);
      m_z = Rail.grow(m_z, n, (short)0);
      m_y = Rail.grow(m_y, n, -1);
      m_x = Rail.grow(m_x, n, 0);
      }

    /// <summary>
    /// The live antenna at the point, or -1.
    /// </summary>
    internal static int find(int z, int ry, int rx)
      {
      for (int a = 0; a < m_y.Length; a++)
        if (m_y[a] == ry && m_x[a] == rx && Math.Abs(m_z[a] - z) <= Rail.ZTOL)
          return a;
      return -1;
      }
  }
