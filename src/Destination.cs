using System;

/// <summary>
/// Planned trips. Record d: m_swaP[4d..4d+3] = fmy,fmx,tmy,tmx in cells (m_swaP[4d] == -1 = free),
/// m_swaC[8d..8d+7] the Transfer ids in leg order, padded with -1.
/// </summary>
internal static class Destination
  {
    public static short[] m_swaP;

    public static short[] m_swaC;

    public static int m_max = 32768;

    public static void resize(int n)
      {
      m_swaP = Rail.grow(m_swaP, n * 4, (short)-1);
      m_swaC = Rail.grow(m_swaC, n * 8, (short)-1);
      }

    /// <summary>
    /// Returns the id, -1 for an empty or too long list, or -2 when the pool is full; the
    /// transfers are left to the caller on failure.
    /// </summary>
    public static int add(int fmy, int fmx, int tmy, int tmx, int[] transfers)
      {
      if (transfers == null || transfers.Length == 0 || transfers.Length > 8)
        return -1;
      int n = m_swaP.Length / 4;
      int d = 0;
      while (d < n && m_swaP[d * 4] != -1)
        d++;
      if (d == n)
        {
        if (n >= m_max)
          return -2;
        resize(Route.grow(n, m_max));
        }
      m_swaP[d * 4] = (short)fmy;
      m_swaP[d * 4 + 1] = (short)fmx;
      m_swaP[d * 4 + 2] = (short)tmy;
      m_swaP[d * 4 + 3] = (short)tmx;
      for (int i = 0; i < 8; i++)
        m_swaC[d * 8 + i] = (short)(i < transfers.Length ? transfers[i] : -1);
      return d;
      }

    public static void del(int d)
      {
      if (isValid(d) == 0)
        return;
      for (int i = d * 8; i < d * 8 + 8; i++)
        {
        removeTransfer(m_swaC[i]);
        m_swaC[i] = -1;
        }
      m_swaP[d * 4] = -1;
      }

    public static void removeTransfer(int t)
      {
      Transfer.remove(t);
      }

    public static byte isValid(int d)
      {
      return (byte)(d >= 0 && d < m_swaP.Length / 4 && m_swaP[d * 4] != -1 ? 1 : 0);
      }

    /// <summary>
    /// Block index of the from end (end 0) or the to end (end 1); -1 for a free or negative d.
    /// </summary>
    public static int getBI(int d, int end)
      {
      if (isValid(d) == 0)
        return -1;
      return m_swaP[d * 4 + end * 2] / Map.m_bms * Sub.m_iBX + m_swaP[d * 4 + end * 2 + 1] / Map.m_bms;
      }

    public static byte isTrain(int d)
      {
      if (isValid(d) == 0)
        return 0;
      for (int i = d * 8; i < d * 8 + 8; i++)
        {
        if (m_swaC[i] >= 0 && Transfer.m_typ[m_swaC[i]] == 6)
          return 1;
        }
      return 0;
      }
  }
