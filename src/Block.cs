using System;

/// <summary>
/// Per-block land value and house and office points.
/// </summary>
internal static partial class Block
  {
    public static sbyte[] m_sbC;

    public static short[] m_swC;

    public static short[] m_swLVC;

    public static void init(int n)
      {
      throw new NotImplementedException();
      }

    public static void addHP(int by, int bx, int d)
      {
      throw new NotImplementedException();
      }

    public static void addOP(int by, int bx, int d)
      {
      throw new NotImplementedException();
      }

    public static int getHIn(int by, int bx)
      {
      throw new NotImplementedException();
      }

    public static int getOIn(int by, int bx)
      {
      throw new NotImplementedException();
      }

    public static int getLandValue(int bi)
      {
      throw new NotImplementedException();
      }

    public static void setLandValue(int bi, int v)
      {
      throw new NotImplementedException();
      }

    public static void orLandValue(int bi, int v)
      {
      throw new NotImplementedException();
      }

    public static byte isHouse(int bi)
      {
      throw new NotImplementedException();
      }
  }
