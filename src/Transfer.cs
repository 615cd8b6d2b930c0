using System;

/// <summary>
/// The legs of a trip: type, end cells and the list of routes or trains.
/// </summary>
internal static class Transfer
  {
    public static sbyte[] m_typ;

    public static short[] m_swaP;

    public static short[] m_swaC;

    public static int m_max;

    public static void resize(int n)
      {
      throw new NotImplementedException();
      }

    public static int add(int typ, int fy, int fx, int ty, int tx, int[] list)
      {
      throw new NotImplementedException();
      }

    public static int add(int typ, int fy, int fx, int ty, int tx, int r0, int r1)
      {
      throw new NotImplementedException();
      }

    public static void remove(int t)
      {
      throw new NotImplementedException();
      }

    public static void removeRoute(int[] list)
      {
      throw new NotImplementedException();
      }
  }
