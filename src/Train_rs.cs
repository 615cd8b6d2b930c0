using System;

/// <summary>
/// Car records of the trains. A free record has m_ac -1; records are never compacted, because
/// Train.obj[].m_rs is saved.
/// </summary>
internal static class Train_rs
  {
    /// <summary>The owning train, -1 when free.</summary>
    public static short[] m_ac;

    /// <summary>Rail code (id | travel direction in bit 30) under the car's front point, -1 when not placed.</summary>
    public static int[] m_ari;

    /// <summary>Offset of the front point from the entry end of that rail, in 1/4096 R.</summary>
    public static int[] m_arp;

    public static short[] m_gym;

    public static int[] m_az;

    public static int[] m_ay;

    public static int[] m_ax;

    public static void resize(int n)
      {
      m_ac = Rail.grow(m_ac, n, (short)-1);
      m_ari = Rail.grow(m_ari, n, -1);
      m_arp = Rail.grow(m_arp, n, 0);
      m_gym = Rail.grow(m_gym, n, (short)0);
      m_az = Rail.grow(m_az, n, 0);
      m_ay = Rail.grow(m_ay, n, 0);
      m_ax = Rail.grow(m_ax, n, 0);
      }

    /// <summary>
    /// Takes n consecutive free records for train t, growing the pool when no run is free; -1
    /// when the pool would pass 32767.
    /// </summary>
    public static int alloc(int t, int n, int ym)
      {
      int s = 0;
      while (s < m_ac.Length)
        {
        int e = s;
        while (e < m_ac.Length && e - s < n && m_ac[e] == -1)
          e++;
        if (e - s == n || e == m_ac.Length)
          break;
        s = e + 1;
        }
      if (s + n > 32767)
        return -1;
      if (s + n > m_ac.Length)
        resize(s + n);
      for (int i = s; i < s + n; i++)
        {
        m_ac[i] = (short)t;
        m_ari[i] = -1;
        m_gym[i] = (short)ym;
        }
      return s;
      }
  }
