using System;

/// <summary>
/// Straight track segments from F to T.
/// </summary>
internal static class Rail
  {
    public static sbyte[] m_typ;

    public static sbyte[] m_spd;

    public static short[] m_iFZ;

    public static int[] m_iFY;

    public static int[] m_iFX;

    public static short[] m_iTZ;

    public static int[] m_iTY;

    public static int[] m_iTX;

    public static short[] m_iHS;

    public static short[] m_iSS;

    public static short[] m_iSE;

    public static sbyte[] m_iRL;

    public static int[] m_iaPutList;

    public static void resize(int n)
      {
      throw new NotImplementedException();
      }

    public static int size()
      {
      throw new NotImplementedException();
      }

    public static byte isValid(int rn)
      {
      throw new NotImplementedException();
      }

    public static void renewPutList()
      {
      throw new NotImplementedException();
      }

    public static int[] getAll_RZYX(int z, int ry, int rx)
      {
      throw new NotImplementedException();
      }

    public static int[] searchRailEnd(int z, int ry, int rx)
      {
      throw new NotImplementedException();
      }

    public static int[] getAll_StartEnd(int ry, int rx)
      {
      throw new NotImplementedException();
      }

    public static int[] getAllM(int my, int mx, int zmin, int zmax)
      {
      throw new NotImplementedException();
      }

    public static int[] getAllM(int my, int mx, byte be)
      {
      throw new NotImplementedException();
      }

    public static int[] getAllM_main(int my, int mx, int zmin, int zmax)
      {
      throw new NotImplementedException();
      }

    public static int[] getAllR(int fy, int fx, int ty, int tx, byte be)
      {
      throw new NotImplementedException();
      }

    public static int[] getAllR(int ry, int rx, byte be)
      {
      throw new NotImplementedException();
      }

    public static int[] getCrossM(int rn, int my, int mx)
      {
      throw new NotImplementedException();
      }

    public static int[] getAllDVYX(int z, int ry, int rx)
      {
      throw new NotImplementedException();
      }

    public static int[] getAllDVYX(int rn)
      {
      throw new NotImplementedException();
      }

    public static int getVectorY(int rn)
      {
      throw new NotImplementedException();
      }

    public static int getVectorX(int rn)
      {
      throw new NotImplementedException();
      }

    public static float getAngleYX360f(int rn)
      {
      throw new NotImplementedException();
      }

    public static float getAngle(int rn)
      {
      throw new NotImplementedException();
      }

    public static int diffAngleYX360(int vy, int vx, int rn)
      {
      throw new NotImplementedException();
      }

    public static byte isStartEnd(int rn, int z, int ry, int rx)
      {
      throw new NotImplementedException();
      }

    public static int getZ(int rn, int ry, int rx)
      {
      throw new NotImplementedException();
      }

    public static int getConnect(int rn, int k)
      {
      throw new NotImplementedException();
      }

    public static void division(int z, int ry, int rx)
      {
      throw new NotImplementedException();
      }

    public static int[] getStartRYX(int rn)
      {
      throw new NotImplementedException();
      }

    public static int getSignal(int rn)
      {
      throw new NotImplementedException();
      }

    public static byte isElevated(int rn)
      {
      throw new NotImplementedException();
      }

    public static int length_cm(int rn)
      {
      throw new NotImplementedException();
      }

    public static int getSpd(int rn)
      {
      throw new NotImplementedException();
      }

    public static void setSpd(int rn, int spd)
      {
      throw new NotImplementedException();
      }

    public static int getCost(int spd)
      {
      throw new NotImplementedException();
      }
  }
