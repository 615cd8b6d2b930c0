using System;

/// <summary>
/// Stations: cell, name (32 bytes each, zero-padded) and passenger counters. A free slot has
/// m_y = -1. A station lives while a StBuild or a Form holds it; at most m_max live at once.
/// </summary>
internal static class Station
  {
    public static short[] m_y;

    public static short[] m_x;

    public static int[] m_PDH;

    public static int[] m_PDO;

    public static int[] m_PLM;

    public static int[] m_PTM;

    public static sbyte[] m_sName;

    public static int m_max;

    public static int size()
      {
      return m_y.Length;
      }

    public static void resize(int n)
      {
      m_y = Rail.grow(m_y, n, (short)-1);
      m_x = Rail.grow(m_x, n, (short)-1);
      m_PDH = Rail.grow(m_PDH, n, 0);
      m_PDO = Rail.grow(m_PDO, n, 0);
      m_PLM = Rail.grow(m_PLM, n, 0);
      m_PTM = Rail.grow(m_PTM, n, 0);
      m_sName = Rail.grow(m_sName, n * 32, (sbyte)0);
      }

    public static byte isValid(int st)
      {
      return (byte)(st >= 0 && st < m_y.Length && m_y[st] >= 0 ? 1 : 0);
      }

    /// <summary>
    /// 1 when the station has platforms and all of them are yards.
    /// </summary>
    public static byte isYard(int st)
      {
      byte yard = 0;
      for (int fb = 0; fb < FoBuild.size(); fb++)
        if (FoBuild.isValid(fb) != 0 && Form.m_st[FoBuild.m_fo[fb]] == st)
          {
          if (FoBuild.m_typ[fb] != 0)
            return 0;
          yard = 1;
          }
      return yard;
      }

    /// <summary>
    /// -1 where a station building stands already or a rail runs over the cell (no rail is laid
    /// through one either).
    /// </summary>
    public static int addStBuild(byte yard, int my, int mx, int st, int ym)
      {
      if (StBuild.find(my, mx) >= 0 || Rail.getAllM(my, mx, (byte)0).Length > 0)
        return -1;
      if (st < 0)
        st = add(yard, my, mx);
      if (st < 0)
        return -1;
      int sb = 0;
      while (sb < StBuild.size() && StBuild.obj[sb].m_st >= 0)
        sb++;
      if (sb == StBuild.size())
        StBuild.resize(sb + 1);
      StBuild b = StBuild.obj[sb];
      b.m_st = (short)st;
      b.m_my = (short)my;
      b.m_mx = (short)mx;
      b.m_gym = (short)ym;
      return sb;
      }

    public static int removeStBuild(int my, int mx)
      {
      int sb = StBuild.find(my, mx);
      if (sb < 0)
        return -1;
      int st = StBuild.obj[sb].m_st;
      StBuild.obj[sb].m_st = -1;
      checkRemove(st);
      return sb;
      }

    /// <summary>
    /// The station of the building at the cell, else of the first platform over it, else the one
    /// whose cell it is; -1 when none.
    /// </summary>
    public static int searchStIndex_myx(int my, int mx)
      {
      int sb = StBuild.find(my, mx);
      if (sb >= 0)
        return StBuild.obj[sb].m_st;
      int[] f = FoBuild.getAllM_main(my, mx, -32768, 32767);
      if (f.Length > 0)
        return Form.m_st[FoBuild.m_fo[f[0]]];
      for (int st = 0; st < size(); st++)
        if (isValid(st) != 0 && m_y[st] == my && m_x[st] == mx)
          return st;
      return -1;
      }

    /// <summary>
    /// Live stations that are not yards within Manhattan distance r of the cell, nearest first.
    /// </summary>
    public static int[] getStList(int my, int mx, int r)
      {
      int[] a = new int[0], d = new int[0];
      for (int st = 0; st < size(); st++)
        {
        int k = Math.Abs(m_y[st] - my) + Math.Abs(m_x[st] - mx);
        if (isValid(st) == 0 || k > r || isYard(st) != 0)
          continue;
        a = TUJLib.agg(a, st);
        d = TUJLib.agg(d, k);
        }
      Array.Sort(d, a);
      return a;
      }

    public static J_String getName(int st)
      {
      int n = 0;
      while (n < 32 && m_sName[st * 32 + n] != 0)
        n++;
      return new J_String(m_sName, st * 32, n);
      }

    public static int add(byte yard, int my, int mx)
      {
      int st = 0, n = 0;
      for (int i = 0; i < size(); i++)
        n += isValid(i);
      if (n >= m_max)
        return -1;
      while (st < size() && m_y[st] >= 0)
        st++;
      if (st == size())
        resize(st + 1);
      m_y[st] = (short)my;
      m_x[st] = (short)mx;
      m_PDH[st] = m_PDO[st] = m_PLM[st] = m_PTM[st] = 0;
      Array.Clear(m_sName, st * 32, 32);
      sbyte[] s = new J_String("Station " + (st + 1)).getBytes();
      Buffer.BlockCopy(s, 0, m_sName, st * 32, s.Length);
      return st;
      }

    /// <summary>
    /// Frees the station once no building and no form holds it, with the trips that ride to or
    /// from it (track removal reaches here with no caller of its own that does it).
    /// </summary>
    public static void checkRemove(int st)
      {
      for (int sb = 0; sb < StBuild.size(); sb++)
        if (StBuild.obj[sb].m_st == st)
          return;
      for (int fo = 0; fo < Form.size(); fo++)
        if (Form.m_st[fo] == st)
          return;
      m_y[st] = -1;
      m_x[st] = -1;
      Traveler.remove_Station(st);
      }
  }
