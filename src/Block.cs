using System;

/// <summary>
/// Per-block land value and house and office points.
/// </summary>
internal static partial class Block
  {
    /// <summary>
    /// Destination slot cursors, [2*bi] houses and [2*bi+1] offices.
    /// </summary>
    public static sbyte[] m_sbC;

    /// <summary>
    /// House and office balances, [2*bi] and [2*bi+1]; a negative one lets a random building of
    /// that kind in the block fall down (renewPassenger).
    /// </summary>
    public static short[] m_swC;

    /// <summary>
    /// Land value level; bit 0 asks checkMapVal to look at the block again.
    /// </summary>
    public static short[] m_swLVC;

    static int[] m_HP;

    static int[] m_OP;

    public static void init(int n)
      {
      m_sbC = new sbyte[2 * n];
      m_swC = new short[2 * n];
      m_swLVC = new short[n];
      m_HP = new int[n];
      m_OP = new int[n];
      m_swaDH = new short[8 * n];
      m_swaDO = new short[8 * n];
      for (int i = 0; i < 8 * n; i++)
        m_swaDH[i] = m_swaDO[i] = -1;
      }

    public static void addHP(int by, int bx, int d)
      {
      m_HP[by * Sub.m_iBX + bx] += d;
      }

    public static void addOP(int by, int bx, int d)
      {
      m_OP[by * Sub.m_iBX + bx] += d;
      }

    public static int getHIn(int by, int bx)
      {
      return m_swC[2 * (by * Sub.m_iBX + bx)];
      }

    public static int getOIn(int by, int bx)
      {
      return m_swC[2 * (by * Sub.m_iBX + bx) + 1];
      }

    public static int getLandValue(int bi)
      {
      return m_swLVC[bi];
      }

    public static void setLandValue(int bi, int v)
      {
      m_swLVC[bi] = (short)Math.Min(v, 32767);
      }

    public static void orLandValue(int bi, int v)
      {
      m_swLVC[bi] |= (short)v;
      }

    public static byte isHouse(int bi)
      {
      return (byte)(m_HP[bi] > m_OP[bi] ? 1 : 0);
      }
  }
