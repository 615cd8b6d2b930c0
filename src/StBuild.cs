/*
 * Keeps station buildings in one static table whose slots are reused: a slot is live only while
 * m_st is zero or more, and isValid and find skip every other slot. resize copies the old slots
 * into a new table, so growing keeps every building and shrinking drops the tail. The setAry_
 * loaders write field by field by index, so setAry or resize must first give the table at least as
 * many slots as the array passed in.
 */
using System;

/// <summary>
/// Station buildings in an obj[] table; a free element has m_st = -1. Built and removed through
/// Station.addStBuild / removeStBuild.
/// </summary>
internal class StBuild
  {
    public static StBuild[] obj;

    public short m_st = -1;

    public short m_my;

    public short m_mx;

    public short m_gym;

    public static int size()
      {
      return obj.Length;
      }

    public static byte isValid(int sb)
      {
      return (byte)(sb >= 0 && sb < obj.Length && obj[sb].m_st >= 0 ? 1 : 0);
      }

    /// <summary>
    /// The live station building at the cell, or -1.
    /// </summary>
    internal static int find(int my, int mx)
      {
      for (int sb = 0; sb < obj.Length; sb++)
        if (obj[sb].m_st >= 0 && obj[sb].m_my == my && obj[sb].m_mx == mx)
          return sb;
      return -1;
      }

    public static void resize(int n)
      {
      StBuild[] o = obj;
      setAry(n);
      // The null check lets the first resize run before any table exists; slots past the old
      // length stay fresh objects with m_st -1, so they count as free.
      for (int i = 0; o != null && i < Math.Min(n, o.Length); i++)
        obj[i] = o[i];
      }

    public static void setAry(int n)
      {
      obj = new StBuild[n];
      for (int i = 0; i < n; i++)
        obj[i] = new StBuild();
      }

    public static void setAry_st(short[] a)
      {
      for (int i = 0; i < a.Length; i++)
        obj[i].m_st = a[i];
      }

    public static void setAry_my(short[] a)
      {
      for (int i = 0; i < a.Length; i++)
        obj[i].m_my = a[i];
      }

    public static void setAry_mx(short[] a)
      {
      for (int i = 0; i < a.Length; i++)
        obj[i].m_mx = a[i];
      }

    public static void setAry_gym(short[] a)
      {
      for (int i = 0; i < a.Length; i++)
        obj[i].m_gym = a[i];
      }

    public static long getCost()
      {
      return 10000;
      }
  }
