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

    /// <summary>
    /// Save slot 4 is the live cell-type array itself.
    /// </summary>
    public static sbyte[] m_aTyC
      {
      get { return m_aTyp; }
      set { m_aTyp = value; }
      }

    /// <summary>
    /// Heights of the cell corners, (m_my+1)*(m_mx+1) with stride m_mx+1; saved as slot 5.
    /// </summary>
    public static short[] m_aSLC = new short[1];

    static int m_mesh = 100;

    public static void init(int my, int mx, int mesh, int grid)
      {
      m_my = my;
      m_mx = mx;
      m_mesh = mesh;
      m_aTyp = new sbyte[my * mx];
      m_aSLC = new short[(my + 1) * (mx + 1)];
      m_gy = my * mesh / grid;
      m_gx = mx * mesh / grid;
      m_pux = (mx + 7) / 8;
      }

    public static int getZ(int my, int mx)
      {
      my = Math.Max(0, Math.Min(my, m_my));
      mx = Math.Max(0, Math.Min(mx, m_mx));
      return m_aSLC[my * (m_mx + 1) + mx];
      }

    /// <summary>
    /// The ground under an R point: the four corners of its cell interpolated, the point clamped
    /// to the map.
    /// </summary>
    public static double getZ_RYX(int ry, int rx)
      {
      ry = Math.Max(0, Math.Min(ry, getRYMax()));
      rx = Math.Max(0, Math.Min(rx, getRXMax()));
      int cy = Math.Max(0, Math.Min(ry / m_mesh, m_my - 1));
      int cx = Math.Max(0, Math.Min(rx / m_mesh, m_mx - 1));
      double fy = (ry - cy * m_mesh) / (double)m_mesh;
      double fx = (rx - cx * m_mesh) / (double)m_mesh;
      double z0 = getZ(cy, cx) + (getZ(cy, cx + 1) - getZ(cy, cx)) * fx;
      double z1 = getZ(cy + 1, cx) + (getZ(cy + 1, cx + 1) - getZ(cy + 1, cx)) * fx;
      return z0 + (z1 - z0) * fy;
      }

    public static void setSLv(int my, int mx, short z)
      {
      if (my < 0 || my > m_my || mx < 0 || mx > m_mx)
        return;
      m_aSLC[my * (m_mx + 1) + mx] = z;
      }

    public static int getRYMax()
      {
      return m_my * m_mesh;
      }

    public static int getRXMax()
      {
      return m_mx * m_mesh;
      }

    public static long getArea()
      {
      return (long)m_my * m_mx;
      }

    public static int getTyp(int my, int mx)
      {
      if (my < 0 || my >= m_my || mx < 0 || mx >= m_mx)
        return -1;
      return m_aTyp[my * m_mx + mx];
      }

    public static byte isRoad(int my, int mx)
      {
      int t = getTyp(my, mx);
      return (byte)(t >= 8 && t <= 23 ? 1 : 0);
      }

    /// <summary>
    /// A junction is a road cell joined to three or four road neighbours.
    /// </summary>
    public static byte isRoadCross(int my, int mx)
      {
      if (isRoad(my, mx) == 0)
        return 0;
      int k = getTyp(my, mx) - 8;
      return (byte)((k & 1) + (k >> 1 & 1) + (k >> 2 & 1) + (k >> 3 & 1) >= 3 ? 1 : 0);
      }

    public static byte isHouse(int my, int mx)
      {
      int t = getTyp(my, mx);
      return (byte)(t >= 25 && t <= 36 ? 1 : 0);
      }

    public static byte isOffice(int my, int mx)
      {
      int t = getTyp(my, mx);
      return (byte)(t >= 37 && t <= 48 ? 1 : 0);
      }

    public static int searchRoadNei4(int my, int mx, int d4)
      {
      for (int i = d4; i < 4; i++)
        {
        if (isRoad(my + Sub.getVY4(i), mx + Sub.getVX4(i)) != 0)
          return i;
        }
      return -1;
      }

    /// <summary>
    /// Called when a cell becomes road. Nothing keeps per-cell road parameters: Crossing walks
    /// the live cell types, so there is nothing to reset.
    /// </summary>
    public static void setPrmAll(int my, int mx, int a, int b)
      {
      }
  }
