using System;

/// <summary>
/// Track-side markers at signal points.
/// </summary>
internal static class Antenna
  {
    public static sbyte[] m_t;

    public static short[] m_z;

    public static int[] m_y;

    public static int[] m_x;

    public static void resize(int n)
      {
      throw new NotImplementedException();
      }
  }
