using System;

/// <summary>
/// The destination slots of each block: 8 for trips from houses (DH) and 8 from offices (DO),
/// slot bi*8+k. A slot is -1 (empty), -8..-2 (cooldown after a failure) or a Destination id.
/// The slot cursors are m_sbC[2bi] (H) and m_sbC[2bi+1] (O); m_swC[2bi] / m_swC[2bi+1] count
/// trips found minus failures, within -8..8.
/// </summary>
internal static partial class Block
  {
    public static short[] m_swaDH;

    public static short[] m_swaDO;

    private static short[] s_restored;

    /// <summary>
    /// Once after init (new slot arrays), puts every live destination into a free slot of its
    /// from block; one that finds none is deleted unless a traveller is on it.
    /// </summary>
    public static void restore()
      {
      if (s_restored == m_swaDH)
        return;
      s_restored = m_swaDH;
      for (int d = Destination.m_swaP.Length / 4 - 1; d >= 0; d--)
        {
        int bi = Destination.getBI(d, 0);
        if (bi < 0)
          continue;
        short[] a = Map.isHouse(Destination.m_swaP[d * 4], Destination.m_swaP[d * 4 + 1]) != 0 ? m_swaDH : m_swaDO;
        int k = Array.IndexOf(a, (short)-1, bi * 8, 8);
        if (Array.IndexOf(a, (short)d, bi * 8, 8) >= 0)
          continue;
        if (k >= 0)
          a[k] = (short)d;
        else if (Traveler.isUseDestination(d) == 0)
          Destination.del(d);
        }
      }

    public static int getDestination(int bi, int kind)
      {
      short[] a = kind == 0 ? m_swaDH : m_swaDO;
      for (int k = 0; k < 8; k++)
        {
        int v = a[bi * 8 + (m_sbC[bi * 2 + kind] + k & 7)];
        if (v >= 0)
          return v;
        }
      return -1;
      }

    public static void eraseDestination(int d)
      {
      for (int i = 0; i < m_swaDH.Length; i++)
        {
        if (m_swaDH[i] == d)
          m_swaDH[i] = -1;
        if (m_swaDO[i] == d)
          m_swaDO[i] = -1;
        }
      }

    public static int getDestinationH(int bi)
      {
      return next(m_swaDH, bi, 0);
      }

    public static void setDestinationH(int bi, int v)
      {
      set(m_swaDH, bi, 0, v);
      }

    public static int getDestinationIdxH(int bi)
      {
      return m_sbC[bi * 2];
      }

    public static int getDestinationO(int bi)
      {
      return next(m_swaDO, bi, 1);
      }

    public static void setDestinationO(int bi, int v)
      {
      set(m_swaDO, bi, 1, v);
      }

    public static int getDestinationIdxO(int bi)
      {
      return m_sbC[bi * 2 + 1];
      }

    private static int next(short[] a, int bi, int kind)
      {
      int c = m_sbC[bi * 2 + kind] + 1 & 7;
      m_sbC[bi * 2 + kind] = (sbyte)c;
      return a[bi * 8 + c];
      }

    private static void set(short[] a, int bi, int kind, int v)
      {
      int i = bi * 8 + m_sbC[bi * 2 + kind];
      int balance = m_swC[bi * 2 + kind];
      if (v >= 0)
        balance = Math.Min(8, balance + 1);
      else if (v < -1 && a[i] == -1)
        balance = Math.Max(-8, balance - 1);
      m_swC[bi * 2 + kind] = (short)balance;
      a[i] = (short)v;
      }
  }
