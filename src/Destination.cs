using System;

/// <summary>
/// Planned trips: end cells and up to 8 legs.
/// </summary>
internal static class Destination
  {
    public static short[] m_swaP;

    public static short[] m_swaC;

    public static int m_max;

    public static void resize(int n)
      {
      throw new NotImplementedException();
      }

    public static int add(int fmy, int fmx, int tmy, int tmx, int[] transfers)
      {
      throw new NotImplementedException();
      }

    public static void del(int d)
      {
      throw new NotImplementedException();
      }

    public static void removeTransfer(int t)
      {
      throw new NotImplementedException();
      }

    public static int getBI(int d, int end)
      {
      throw new NotImplementedException();
      }

    public static byte isTrain(int d)
      {
      throw new NotImplementedException();
      }
  }
