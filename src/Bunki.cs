using System;

/// <summary>
/// Junctions, each with a switching timetable of 144 ten-minute slots.
/// </summary>
internal static class Bunki
  {
    public static sbyte[] m_sbaDia;

    public static short[] m_z;

    public static int[] m_y;

    public static int[] m_x;

    public static short[] m_my;

    public static short[] m_mx;

    public static void init(int n)
      {
      throw new NotImplementedException();
      }

    public static int size()
      {
      throw new NotImplementedException();
      }

    public static int addIndex()
      {
      throw new NotImplementedException();
      }

    public static int add(int z, int ry, int rx, float ang)
      {
      throw new NotImplementedException();
      }

    public static byte isSet(int z, int ry, int rx, float ang, int py, int px)
      {
      throw new NotImplementedException();
      }

    public static int searchIndex(int z, int ry, int rx)
      {
      throw new NotImplementedException();
      }

    public static void renewSignal(int slot)
      {
      throw new NotImplementedException();
      }
  }
