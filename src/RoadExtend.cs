/*
 * Road growth heads kept as parallel arrays. add reuses the first free slot or grows the arrays by
 * one, and advance moves a head one step along its direction. The erase overloads and
 * removeStBuild free slots by index, by cell or by owner. resize must run first, because add and
 * size read m_my.
 */
using System;

/// <summary>
/// Growth heads of the roads that station buildings seed: the owning StBuild, the next cell to
/// build and the direction. A slot with m_my &lt; 0 is free.
/// </summary>
internal static class RoadExtend
  {
    public static short[] m_sb;

    public static short[] m_my;

    public static short[] m_mx;

    public static sbyte[] m_vy;

    public static sbyte[] m_vx;

    public static void resize(int n)
      {
      // Only slots beyond the old length are marked free; Array.Resize keeps the rest and creates
      // arrays that are still null.
      int k = m_my == null ? 0 : Math.Min(n, m_my.Length);
      Array.Resize(ref m_sb, n);
      Array.Resize(ref m_my, n);
      Array.Resize(ref m_mx, n);
      Array.Resize(ref m_vy, n);
      Array.Resize(ref m_vx, n);
      for (int i = k; i < n; i++)
        m_my[i] = -1;
      }

    public static int size()
      {
      return m_my.Length;
      }

    public static byte isValid(int i)
      {
      return (byte)(i >= 0 && i < m_my.Length && m_my[i] >= 0 ? 1 : 0);
      }

    public static int add(int sb, int my, int mx, int vy, int vx)
      {
      int i = Array.FindIndex(m_my, y => y < 0);
      if (i < 0)
        {
        i = size();
        resize(i + 1);
        }
      m_sb[i] = (short)sb;
      m_my[i] = (short)my;
      m_mx[i] = (short)mx;
      m_vy[i] = (sbyte)vy;
      m_vx[i] = (sbyte)vx;
      return i;
      }

    public static void advance(int i)
      {
      // A head at (10,5) moving (0,-1) goes to (10,4). A step that takes m_my below 0 makes the
      // slot read as free.
      m_my[i] += m_vy[i];
      m_mx[i] += m_vx[i];
      }

    public static void erase(int i)
      {
      m_my[i] = -1;
      }

    /// <summary>
    /// Frees every head on that cell, whatever its owner.
    /// </summary>
    public static void erase(int my, int mx)
      {
      for (int i = 0; i < m_my.Length; i++)
        if (m_my[i] == my && m_mx[i] == mx)
          m_my[i] = -1;
      }

    public static void removeStBuild(int sb)
      {
      // A negative sb frees nothing, even though free slots may hold any owner value.
      for (int i = 0; i < m_my.Length; i++)
        if (m_sb[i] == sb && sb >= 0)
          m_my[i] = -1;
      }
  }
