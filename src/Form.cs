using System;

/// <summary>
/// Stopping places on platforms, each with a timetable of 144 ten-minute slots (m_DD[fo*144 +
/// slot]); a free slot has m_st = -1. m_no is the platform number within its station, from 1.
/// </summary>
internal static class Form
  {
    public static short[] m_st;

    public static sbyte[] m_no;

    public static sbyte[] m_DD;

    public static void resize(int n)
      {
      m_st = Rail.grow(m_st, n, (short)-1);
      m_no = Rail.grow(m_no, n, (sbyte)0);
      m_DD = Rail.grow(m_DD, n * 144, (sbyte)0);
      }

    public static int[] searchIndex(int y, int x)
      {
      int[] f = FoBuild.getAll_RYX(y, x);
      int[] a = new int[0];
      for (int i = 0; f != null && i < f.Length; i++)
        if (Array.IndexOf(a, FoBuild.m_fo[f[i]]) < 0)
          a = TUJLib.agg(a, FoBuild.m_fo[f[i]]);
      return a;
      }

    public static int add(int st)
      {
      int fo = 0, no = 0;
      while (fo < size() && m_st[fo] >= 0)
        fo++;
      if (fo == size())
        resize(fo + 1);
      for (int i = 0; i < size(); i++)
        if (m_st[i] == st)
          no = Math.Max(no, m_no[i]);
      m_st[fo] = (short)st;
      m_no[fo] = (sbyte)(no + 1);
      Array.Clear(m_DD, fo * 144, 144);
      return fo;
      }

    /// <summary>
    /// Frees the form, sends trains heading for it nowhere (m_NF = -1) and drops its station
    /// when nothing else holds it.
    /// </summary>
    public static void remove(int fo)
      {
      int st = m_st[fo];
      m_st[fo] = -1;
      for (int t = 0; Train.m_NF != null && t < Train.m_NF.Length; t++)
        if (Train.m_NF[t] == fo)
          Train.m_NF[t] = -1;
      Station.checkRemove(st);
      }

    public static byte isValid(int fo)
      {
      return (byte)(fo >= 0 && fo < m_st.Length && m_st[fo] >= 0 ? 1 : 0);
      }

    public static int size()
      {
      return m_st.Length;
      }
  }
