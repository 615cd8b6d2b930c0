using System;

/// <summary>
/// The map: cell types, corner heights and sizes.
/// </summary>
internal static class Map
  {
    public static int m_my;

    public static int m_mx;

    public const int m_bms = 8;

    public static int m_gy;

    public static int m_gx;

    public static int m_pux;

    public static int m_rfy;

    public static int m_rfx;

    public static int m_rty;

    public static int m_rtx;

    public static sbyte[] m_aTyp = new sbyte[0];

    public static sbyte[] m_aTyC;

    public static short[] m_aSLC;

    public static void init(int my, int mx, int mesh, int grid)
      {
      throw new NotImplementedException();
      }

    public static int getZ(int my, int mx)
      {
      throw new NotImplementedException();
      }

    public static double getZ_RYX(int ry, int rx)
      {
      throw new NotImplementedException();
      }

    public static void setSLv(int my, int mx, short z)
      {
      throw new NotImplementedException();
      }

    public static int getRYMax()
      {
      throw new NotImplementedException();
      }

    public static int getRXMax()
      {
      throw new NotImplementedException();
      }

    public static long getArea()
      {
      throw new NotImplementedException();
      }

    public static byte isRoad(int my, int mx)
      {
      throw new NotImplementedException();
      }

    public static byte isRoadCross(int my, int mx)
      {
      throw new NotImplementedException();
      }

    public static byte isHouse(int my, int mx)
      {
      throw new NotImplementedException();
      }

    public static byte isOffice(int my, int mx)
      {
      throw new NotImplementedException();
      }

    public static int searchRoadNei4(int my, int mx, int d4)
      {
      throw new NotImplementedException();
      }

    public static void setPrmAll(int my, int mx, int a, int b)
      {
      throw new NotImplementedException();
      }
  }
