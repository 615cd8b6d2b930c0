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

    static Random m_rnd = new Random();

    public static void create(sbyte[] sba, short[] swa, int[] sdwa, long[] la)
      {
      m_sba = sba;
      m_swa = swa;
      m_sdwa = sdwa;
      m_la = la;
      }

    public static void init(int my, int mx, int mesh)
      {
      m_iBY = (my + Map.m_bms - 1) / Map.m_bms;
      m_iBX = (mx + Map.m_bms - 1) / Map.m_bms;
      }

    /// <summary>
    /// 0..n-1 in random order.
    /// </summary>
    public static int[] RND_getAry(int n)
      {
      int[] a = new int[n];
      for (int i = 0; i < n; i++)
        {
        int j = m_rnd.Next(i + 1);
        a[i] = a[j];
        a[j] = i;
        }
      return a;
      }

    /// <summary>
    /// (my,mx) pairs of the map cells whose closed square holds the R point: one inside a cell,
    /// two on an edge, four on a corner.
    /// </summary>
    public static int[] RtoM(int ry, int rx)
      {
      int m = m_swa[6];
      int[] r = new int[0];
      int cy = (int)Math.Floor(ry / (double)m), cx = (int)Math.Floor(rx / (double)m);
      for (int y = (ry % m == 0 ? cy - 1 : cy); y <= cy; y++)
        for (int x = (rx % m == 0 ? cx - 1 : cx); x <= cx; x++)
          if (y >= 0 && y < Map.m_my && x >= 0 && x < Map.m_mx)
            r = TUJLib.arrayadd(r, y, x);
      return r;
      }

    /// <summary>
    /// (my,mx) pairs of the map cells under a rail from F to T: those whose open square meets the
    /// band within len of the segment (not beyond its ends). A negative len takes the bare line,
    /// with a point on a cell edge counted in the cell above it (floor(R/mesh)).
    /// </summary>
    public static int[] getUseMeshRail(int fy, int fx, int ty, int tx, int len)
      {
      int m = m_swa[6];
      double o = 0, w = len;
      if (len < 0)
        {
        o = 0.5;
        w = 0;
        }
      double dy = ty - fy, dx = tx - fx, l = Math.Sqrt(dy * dy + dx * dx);
      double uy = l > 0 ? dy / l : 0, ux = l > 0 ? dx / l : 0;
      // Band corners: F and T each moved w along the normal (ux,-uy), both ways.
      double[] by = { fy + o + ux * w, fy + o - ux * w, ty + o - ux * w, ty + o + ux * w };
      double[] bx = { fx + o - uy * w, fx + o + uy * w, tx + o + uy * w, tx + o - uy * w };
      int[] r = new int[0];
      int y1 = (int)Math.Floor((Math.Min(fy, ty) - w) / m), y2 = (int)Math.Floor((Math.Max(fy, ty) + w + o) / m);
      int x1 = (int)Math.Floor((Math.Min(fx, tx) - w) / m), x2 = (int)Math.Floor((Math.Max(fx, tx) + w + o) / m);
      for (int y = Math.Max(y1, 0); y <= Math.Min(y2, Map.m_my - 1); y++)
        for (int x = Math.Max(x1, 0); x <= Math.Min(x2, Map.m_mx - 1); x++)
          {
          double[] sy = { y * m, y * m, y * m + m, y * m + m };
          double[] sx = { x * m, x * m + m, x * m + m, x * m };
          if (overlap(by, bx, sy, sx, 1, 0) && overlap(by, bx, sy, sx, 0, 1)
              && overlap(by, bx, sy, sx, uy, ux) && overlap(by, bx, sy, sx, ux, -uy))
            r = TUJLib.arrayadd(r, y, x);
          }
      return r;
      }

    /// <summary>
    /// Whether the projections of the closed band and the open square on axis (ay,ax) overlap
    /// with more than a point; a zero axis separates nothing.
    /// </summary>
    static bool overlap(double[] by, double[] bx, double[] sy, double[] sx, double ay, double ax)
      {
      if (ay == 0 && ax == 0)
        return true;
      double b0 = double.MaxValue, b1 = double.MinValue, s0 = double.MaxValue, s1 = double.MinValue;
      for (int i = 0; i < 4; i++)
        {
        double p = by[i] * ay + bx[i] * ax, q = sy[i] * ay + sx[i] * ax;
        b0 = Math.Min(b0, p);
        b1 = Math.Max(b1, p);
        s0 = Math.Min(s0, q);
        s1 = Math.Max(s1, q);
        }
      return b1 > s0 && s1 > b0;
      }

    /// <summary>
    /// (z,y,x) triples from F to T, both included, about one cell apart. Split points lie on
    /// whole steps of the reduced rail-grid direction, z is interpolated.
    /// </summary>
    public static int[] divisionMesh(int fz, int fy, int fx, int tz, int ty, int tx)
      {
      int g = m_swa[7];
      int gy = (ty - fy) / g, gx = (tx - fx) / g;
      int n = (gy == 0 && gx == 0) ? 0 : TUJLib.getGCD(gy, gx);
      int k = n == 0 ? 1 : Math.Max(1, (int)Math.Round(m_swa[6] / (g * Math.Sqrt(gy * gy + gx * gx) / n)));
      int[] r = new int[0];
      for (int i = 0; ; i += k)
        {
        if (i > n)
          i = n;
        int d = Math.Max(n, 1);
        r = TUJLib.arrayadd(r, fz + (tz - fz) * i / d, fy + (ty - fy) * i / d);
        r = TUJLib.agg(r, fx + (tx - fx) * i / d);
        if (i == n)
          break;
        }
      return r;
      }

    public static int getVY4(int d4)
      {
      return d4 == 1 ? 1 : d4 == 3 ? -1 : 0;
      }

    public static int getVX4(int d4)
      {
      return d4 == 0 ? 1 : d4 == 2 ? -1 : 0;
      }
  }
