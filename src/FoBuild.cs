using System;

/// <summary>
/// Platforms and yards, each laid on one rail.
/// </summary>
internal static class FoBuild
  {
    public static sbyte[] m_typ;

    public static short[] m_fo;

    public static int[] m_ri;

    public static short[] m_fz;

    public static int[] m_fy;

    public static int[] m_fx;

    public static short[] m_tz;

    public static int[] m_ty;

    public static int[] m_tx;

    public static short[] m_gym;

    public static void resize(int n)
      {
      throw new NotImplementedException();
      }

    public static int size()
      {
      throw new NotImplementedException();
      }

    public static byte isValid(int fb)
      {
      throw new NotImplementedException();
      }

    public static int[] getAllM_main(int my, int mx, int zmin, int zmax)
      {
      throw new NotImplementedException();
      }

    public static int[] getAll_RYX(int ry, int rx)
      {
      throw new NotImplementedException();
      }

    public static int getZ(int fb, int ry, int rx)
      {
      throw new NotImplementedException();
      }

    public static long getCost(int fb)
      {
      throw new NotImplementedException();
      }

    public static int searchIndex_rail(int rn)
      {
      throw new NotImplementedException();
      }

    public static int searchIndex_ri(int rn)
      {
      throw new NotImplementedException();
      }
  }
