using System;

/// <summary>
/// Signalling blocks; every edit of the track network goes through here.
/// </summary>
internal static class Heisoku
  {
    public static short[] m_ti;

    public static short[] m_si0;

    public static short[] m_si1;

    public static void resize(int n)
      {
      throw new NotImplementedException();
      }

    public static void addRail(int typ, int spd, int fz, int fy, int fx, int tz, int ty, int tx)
      {
      throw new NotImplementedException();
      }

    public static void removeRail(int rn)
      {
      throw new NotImplementedException();
      }

    public static void division(int z, int ry, int rx)
      {
      throw new NotImplementedException();
      }

    public static void checkSignalAntennaHeisoku(int z, int ry, int rx)
      {
      throw new NotImplementedException();
      }

    public static byte addSignalAntennaHeisoku(int z, int ry, int rx, int t)
      {
      throw new NotImplementedException();
      }

    public static void eraseSignalAntennaHeisoku(int z, int ry, int rx)
      {
      throw new NotImplementedException();
      }

    public static int addFoBuild(byte yard, int fz, int fy, int fx, int tz, int ty, int tx, int si, int fi, int ym)
      {
      throw new NotImplementedException();
      }

    public static int removeFoBuild(int fz, int fy, int fx, int tz, int ty, int tx)
      {
      throw new NotImplementedException();
      }

    public static byte removeFoBuild_rail(int rn)
      {
      throw new NotImplementedException();
      }
  }
