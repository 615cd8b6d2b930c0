using System;

/// <summary>
/// Growth heads of the roads that station buildings seed.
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
      throw new NotImplementedException();
      }

    public static int size()
      {
      throw new NotImplementedException();
      }

    public static byte isValid(int i)
      {
      throw new NotImplementedException();
      }

    public static int add(int sb, int my, int mx, int vy, int vx)
      {
      throw new NotImplementedException();
      }

    public static void advance(int i)
      {
      throw new NotImplementedException();
      }

    public static void erase(int i)
      {
      throw new NotImplementedException();
      }

    public static void erase(int my, int mx)
      {
      throw new NotImplementedException();
      }

    public static void removeStBuild(int sb)
      {
      throw new NotImplementedException();
      }
  }
