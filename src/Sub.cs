using System;

/// <summary>
/// Helpers shared by the world classes: blocks, cells under a rail, directions.
/// </summary>
internal static class Sub
  {
    /// <summary>
    /// The game's work arrays as create() last received them (m_swa[6] is the mesh size, m_la[0] the clock).
    /// </summary>
    public static sbyte[] m_sba;

    public static short[] m_swa;

    public static int[] m_sdwa;

    public static long[] m_la;

    public static int m_iBY;

    public static int m_iBX;

    public static void create(sbyte[] sba, short[] swa, int[] sdwa, long[] la)
      {
      throw new NotImplementedException();
      }

    public static void init(int my, int mx, int mesh)
      {
      throw new NotImplementedException();
      }

    public static int[] RND_getAry(int n)
      {
      throw new NotImplementedException();
      }

    public static int[] RtoM(int ry, int rx)
      {
      throw new NotImplementedException();
      }

    public static int[] getUseMeshRail(int fy, int fx, int ty, int tx, int len)
      {
      throw new NotImplementedException();
      }

    public static int[] divisionMesh(int fz, int fy, int fx, int tz, int ty, int tx)
      {
      throw new NotImplementedException();
      }

    public static int getVY4(int d4)
      {
      throw new NotImplementedException();
      }

    public static int getVX4(int d4)
      {
      throw new NotImplementedException();
      }
  }
