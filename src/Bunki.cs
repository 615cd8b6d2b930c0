using System;

/// <summary>
/// Junctions, each with a switching timetable of 144 ten-minute slots. A free slot has m_y = -1.
/// m_sbaDia[b*144 + slot] & 1 is the setting in that slot (0: trunk to leg 0, 1: trunk to leg 1;
/// trunk and legs are worked out from the geometry, see Rail). Trains read the setting directly.
/// </summary>
internal static class Bunki
  {
    public static sbyte[] m_sbaDia;

    public static short[] m_z;

    public static int[] m_y;

    public static int[] m_x;

    public static short[] m_my;

    public static short[] m_mx;

    public static void init(int n)
      {
      m_sbaDia = new sbyte[n * 144];
      m_z = new short[n];
      m_y = Rail.grow(null, n, -1);
      m_x = new int[n];
      m_my = new short[n];
      m_mx = new short[n];
      }

    public static int size()
      {
      return m_y.Length;
      }

    public static int addIndex()
      {
      for (int b = 0; b < size(); b++)
        if (m_y[b] < 0)
          return b;
      return -1;
      }

    /// <summary>
    /// ang is not kept: the trunk is found again from the rails at the point.
    /// </summary>
    public static int add(int z, int ry, int rx, float ang)
      {
      int b = find(z, ry, rx);
      if (b >= 0)
        return b;
      b = addIndex();
      if (b < 0)
        return -1;
      m_z[b] = (short)z;
      m_y[b] = ry;
      m_x[b] = rx;
      m_my[b] = (short)(ry / Sub.m_swa[6]);
      m_mx[b] = (short)(rx / Sub.m_swa[6]);
      Array.Clear(m_sbaDia, b * 144, 144);
      return b;
      }

    /// <summary>
    /// 1 when a new rail leaving the point needs a junction there and may have one: no junction
    /// yet, exactly two rail ends at the point (a rail passing through counts twice, and must carry
    /// no platform), and the probe point (py,px) on the new rail lies on none of those rails.
    /// </summary>
    public static byte isSet(int z, int ry, int rx, float ang, int py, int px)
      {
      int[] r = Rail.getAll_RZYX(z, ry, rx);
      if (r == null || find(z, ry, rx) >= 0)
        return 0;
      int n = 0;
      for (int i = 0; i < r.Length; i++)
        {
        if (Rail.isStartEnd(r[i], z, ry, rx) != 0)
          n++;
        else if (FoBuild.searchIndex_rail(r[i]) >= 0)
          return 0;
        else
          n += 2;
        if (Rail.on(r[i], py, px))
          return 0;
        }
      return (byte)(n == 2 ? 1 : 0);
      }

    public static int searchIndex(int z, int ry, int rx)
      {
      Rail.m_iPY = ry;
      Rail.m_iPX = rx;
      return find(z, ry, rx);
      }

    internal static int find(int z, int ry, int rx)
      {
      for (int b = 0; b < size(); b++)
        if (m_y[b] == ry && m_x[b] == rx && Math.Abs(m_z[b] - z) <= Rail.ZTOL)
          return b;
      return -1;
      }

    /// <summary>
    /// Sets every live signal from the blocks it guards (see Heisoku): 0 when the block of a rail
    /// starting at the signal holds a train, otherwise 5. The slot needs no further work: trains
    /// read m_sbaDia for it.
    /// </summary>
    public static void renewSignal(int slot)
      {
      sbyte[] st = Signal.m_st;
      for (int s = 0; s < st.Length; s++)
        if (st[s] >= 0)
          st[s] = 5;
      for (int rn = 0; rn < Rail.size(); rn++)
        if (Rail.m_iFY[rn] >= 0 && Rail.m_iSS[rn] >= 0 && Heisoku.m_ti[Rail.m_iHS[rn]] >= 0)
          st[Rail.m_iSS[rn]] = 0;
      }
  }
