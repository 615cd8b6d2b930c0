using System;

/// <summary>
/// Road junctions and the road graph between them.
/// </summary>
internal static class Crossing
  {
    public static short[] m_my;

    public static short[] m_mx;

    public static short[] m_aNI;

    public static short[] m_aNT;

    public static void init(int n)
      {
      throw new NotImplementedException();
      }

    public static void add(int my, int mx)
      {
      throw new NotImplementedException();
      }

    public static void setRoadCrossingAll()
      {
      throw new NotImplementedException();
      }

    public static int[] getViaList(int fmy, int fmx, int tmy, int tmx)
      {
      throw new NotImplementedException();
      }
  }
