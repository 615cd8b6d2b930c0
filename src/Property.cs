/*
 * Keeps a set of building indices in a short array with -1 holes. add reuses the first hole and
 * grows by one only when none is left, while remove punches holes without shrinking. resize must
 * run before add or contains, because both search m_bi.
 */
using System;

/// <summary>
/// The buildings the player owns: Building indices, -1 in unused entries.
/// </summary>
internal static class Property
  {
    public static short[] m_bi;

    public static void resize(int n)
      {
      short[] a = new short[n];
      for (int i = 0; i < n; i++)
        a[i] = (short)(m_bi != null && i < m_bi.Length ? m_bi[i] : -1);
      m_bi = a;
      }

    public static void add(int bi)
      {
      // Duplicates are ignored, so each building appears at most once.
      if (contains(bi) != 0)
        return;
      int i = Array.IndexOf(m_bi, (short)-1);
      if (i < 0)
        {
        i = m_bi.Length;
        resize(i + 1);
        }
      m_bi[i] = (short)bi;
      }

    public static void remove(int bi)
      {
      for (int i = 0; i < m_bi.Length; i++)
        if (m_bi[i] == bi)
          m_bi[i] = -1;
      }

    public static byte contains(int bi)
      {
      return (byte)(bi >= 0 && Array.IndexOf(m_bi, (short)bi) >= 0 ? 1 : 0);
      }
  }
