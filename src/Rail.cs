using System;

/// <summary>
/// Straight track segments from F to T. A free slot has m_iFY = -1; ids are never compacted.
/// Heights match within ZTOL in every point query (a platform end or the R cursor may sit a few
/// units off the rail). m_iHS is the block (Heisoku) of the rail. m_iSS / m_iSE are the Signal at
/// the rail's start F / end T, or -1 (see Heisoku for what a signal guards). m_iRL is kept 0.
/// A junction (Bunki) is a point where exactly three rail ends meet. Its trunk is the rail whose
/// outward direction is most opposite to the other two; leg 0 is the straighter of the other two
/// (most opposite to the trunk), leg 1 the diverging one. Setting 0 sends a train from the trunk
/// into leg 0, setting 1 into leg 1; from either leg a train always goes on to the trunk.
/// </summary>
internal static class Rail
  {
    public const int ZTOL = 20;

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

    /// <summary>
    /// The point of the last searchRailEnd / Bunki.searchIndex call (not saved); getConnect uses the
    /// junction there when it is an end of the rail.
    /// </summary>
    public static int m_iPY = -1, m_iPX = -1;

    /// <summary>
    /// a resized to n, keeping the prefix; new entries get fill.
    /// </summary>
    internal static T[] grow<T>(T[] a, int n, T fill)
      {
      T[] r = new T[n];
      int k = a == null ? 0 : Math.Min(n, a.Length);
      if (k > 0)
        Array.Copy(a, r, k);
      for (int i = k; i < n; i++)
        r[i] = fill;
      return r;
      }

    public static void resize(int n)
      {
      m_typ = grow(m_typ, n, (sbyte)0);
      m_spd = grow(m_spd, n, (sbyte)0);
      m_iFZ = grow(m_iFZ, n, (short)0);
      m_iFY = grow(m_iFY, n, -1);
      m_iFX = grow(m_iFX, n, 0);
      m_iTZ = grow(m_iTZ, n, (short)0);
      m_iTY = grow(m_iTY, n, 0);
      m_iTX = grow(m_iTX, n, 0);
      m_iHS = grow(m_iHS, n, (short)-1);
      m_iSS = grow(m_iSS, n, (short)-1);
      m_iSE = grow(m_iSE, n, (short)-1);
      m_iRL = grow(m_iRL, n, (sbyte)0);
      }

    public static int size()
      {
      return m_iFY.Length;
      }

    public static byte isValid(int rn)
      {
      return (byte)(rn >= 0 && rn < m_iFY.Length && m_iFY[rn] >= 0 ? 1 : 0);
      }

    /// <summary>
    /// Adds a rail in the lowest free slot (or a new one) and returns its id.
    /// </summary>
    internal static int add(int typ, int spd, int fz, int fy, int fx, int tz, int ty, int tx, int hs)
      {
      int rn = 0;
      while (rn < size() && m_iFY[rn] >= 0)
        rn++;
      if (rn == size())
        resize(rn + 1);
      m_typ[rn] = (sbyte)typ;
      m_spd[rn] = (sbyte)spd;
      m_iFZ[rn] = (short)fz;
      m_iFY[rn] = fy;
      m_iFX[rn] = fx;
      m_iTZ[rn] = (short)tz;
      m_iTY[rn] = ty;
      m_iTX[rn] = tx;
      m_iHS[rn] = (short)hs;
      m_iSS[rn] = -1;
      m_iSE[rn] = -1;
      m_iRL[rn] = 0;
      return rn;
      }

    public static void renewPutList()
      {
      int[] a = new int[0];
      for (int rn = 0; rn < size(); rn++)
        {
        if (isValid(rn) == 0 || Math.Max(m_iFY[rn], m_iTY[rn]) < Map.m_rfy || Math.Min(m_iFY[rn], m_iTY[rn]) > Map.m_rty
            || Math.Max(m_iFX[rn], m_iTX[rn]) < Map.m_rfx || Math.Min(m_iFX[rn], m_iTX[rn]) > Map.m_rtx)
          continue;
        a = TUJLib.arrayadd(a, new int[] { isElevated(rn), m_spd[rn], m_iHS[rn], m_iFZ[rn], m_iFY[rn], m_iFX[rn], m_iTZ[rn], m_iTY[rn], m_iTX[rn] });
        }
      m_iaPutList = a;
      }

    /// <summary>
    /// 1 when (ry,rx) lies on the closed segment F-T.
    /// </summary>
    internal static bool onLine(int fy, int fx, int ty, int tx, int ry, int rx)
      {
      return (long)(ty - fy) * (rx - fx) == (long)(tx - fx) * (ry - fy)
        && ry >= Math.Min(fy, ty) && ry <= Math.Max(fy, ty) && rx >= Math.Min(fx, tx) && rx <= Math.Max(fx, tx);
      }

    /// <summary>
    /// The height at (ry,rx) on F-T, interpolated along the longer axis.
    /// </summary>
    internal static int interpZ(int fz, int fy, int fx, int tz, int ty, int tx, int ry, int rx)
      {
      if (Math.Abs(ty - fy) >= Math.Abs(tx - fx))
        return ty == fy ? fz : fz + (tz - fz) * (ry - fy) / (ty - fy);
      return fz + (tz - fz) * (rx - fx) / (tx - fx);
      }

    /// <summary>
    /// 1 when the cell (my,mx) is among Sub.getUseMeshRail(F, T, 19).
    /// </summary>
    internal static bool useMesh(int fy, int fx, int ty, int tx, int my, int mx)
      {
      int m = Sub.m_swa[6];
      if (Math.Max(fy, ty) < my * m - 19 || Math.Min(fy, ty) > my * m + m + 19 || Math.Max(fx, tx) < mx * m - 19 || Math.Min(fx, tx) > mx * m + m + 19)
        return false;
      int[] c = Sub.getUseMeshRail(fy, fx, ty, tx, 19);
      for (int i = 0; i < c.Length; i += 2)
        if (c[i] == my && c[i + 1] == mx)
          return true;
      return false;
      }

    /// <summary>
    /// Live rails for which f holds, in ascending id order; null when there are none and nul is set.
    /// </summary>
    static int[] collect(Func<int, bool> f, bool nul)
      {
      int[] a = new int[0];
      for (int rn = 0; rn < size(); rn++)
        if (isValid(rn) != 0 && f(rn))
          a = TUJLib.agg(a, rn);
      return nul && a.Length == 0 ? null : a;
      }

    /// <summary>
    /// 1 when (ry,rx) lies on rail rn.
    /// </summary>
    internal static bool on(int rn, int ry, int rx)
      {
      return onLine(m_iFY[rn], m_iFX[rn], m_iTY[rn], m_iTX[rn], ry, rx);
      }

    public static int[] getAll_RZYX(int z, int ry, int rx)
      {
      return collect(rn => on(rn, ry, rx) && Math.Abs(getZ(rn, ry, rx) - z) <= ZTOL, true);
      }

    internal static int[] ends(int z, int ry, int rx)
      {
      return collect(rn => isStartEnd(rn, z, ry, rx) != 0, true);
      }

    public static int[] searchRailEnd(int z, int ry, int rx)
      {
      m_iPY = ry;
      m_iPX = rx;
      return ends(z, ry, rx);
      }

    public static int[] getAll_StartEnd(int ry, int rx)
      {
      return collect(rn => m_iFY[rn] == ry && m_iFX[rn] == rx || m_iTY[rn] == ry && m_iTX[rn] == rx, false);
      }

    public static int[] getAllM(int my, int mx, int zmin, int zmax)
      {
      return getAllM_main(my, mx, zmin, zmax);
      }

    /// <summary>
    /// be is not used: rails at every height.
    /// </summary>
    public static int[] getAllM(int my, int mx, byte be)
      {
      return getAllM_main(my, mx, -32768, 32767);
      }

    public static int[] getAllM_main(int my, int mx, int zmin, int zmax)
      {
      return collect(rn => Math.Min(m_iFZ[rn], m_iTZ[rn]) <= zmax && Math.Max(m_iFZ[rn], m_iTZ[rn]) >= zmin
        && useMesh(m_iFY[rn], m_iFX[rn], m_iTY[rn], m_iTX[rn], my, mx), false);
      }

    public static int[] getAllR(int fy, int fx, int ty, int tx, byte be)
      {
      return collect(rn => clip(rn, Math.Min(fy, ty), Math.Min(fx, tx), Math.Max(fy, ty), Math.Max(fx, tx)) != null, true);
      }

    public static int[] getAllR(int ry, int rx, byte be)
      {
      return collect(rn => on(rn, ry, rx), true);
      }

    /// <summary>
    /// The part of rail rn inside the R box [y0,y1] x [x0,x1] as {y1,x1,y2,x2}, or null.
    /// </summary>
    static int[] clip(int rn, int y0, int x0, int y1, int x1)
      {
      double fy = m_iFY[rn], fx = m_iFX[rn], dy = m_iTY[rn] - fy, dx = m_iTX[rn] - fx, t0 = 0, t1 = 1;
      double[] p = { -dy, dy, -dx, dx }, q = { fy - y0, y1 - fy, fx - x0, x1 - fx };
      for (int i = 0; i < 4; i++)
        {
        if (p[i] == 0)
          {
          if (q[i] < 0)
            return null;
          continue;
          }
        double t = q[i] / p[i];
        if (p[i] < 0)
          t0 = Math.Max(t0, t);
        else
          t1 = Math.Min(t1, t);
        }
      if (t0 > t1)
        return null;
      return new int[] { (int)Math.Round(fy + t0 * dy), (int)Math.Round(fx + t0 * dx), (int)Math.Round(fy + t1 * dy), (int)Math.Round(fx + t1 * dx) };
      }

    public static int[] getCrossM(int rn, int my, int mx)
      {
      int m = Sub.m_swa[6];
      int[] c = clip(rn, my * m, mx * m, my * m + m, mx * m + m);
      return c != null ? c : new int[] { m_iFY[rn], m_iFX[rn], m_iTY[rn], m_iTX[rn] };
      }

    public static int[] getAllDVYX(int z, int ry, int rx)
      {
      int[] r = getAll_RZYX(z, ry, rx);
      int[] a = new int[0];
      for (int i = 0; r != null && i < r.Length; i++)
        a = TUJLib.arrayadd(a, getVectorY(r[i]), getVectorX(r[i]));
      return a;
      }

    public static int[] getAllDVYX(int rn)
      {
      return new int[] { getVectorY(rn), getVectorX(rn), -getVectorY(rn), -getVectorX(rn) };
      }

    public static int getVectorY(int rn)
      {
      return m_iTY[rn] - m_iFY[rn];
      }

    public static int getVectorX(int rn)
      {
      return m_iTX[rn] - m_iFX[rn];
      }

    public static float getAngleYX360f(int rn)
      {
      return TUJLib.getAngleYX360f(getVectorY(rn), getVectorX(rn));
      }

    public static float getAngle(int rn)
      {
      return getAngleYX360f(rn);
      }

    public static int diffAngleYX360(int vy, int vx, int rn)
      {
      float d = Math.Abs(TUJLib.getAngleYX360f(vy, vx) - getAngleYX360f(rn));
      return (int)(d > 180 ? 360 - d : d);
      }

    public static byte isStartEnd(int rn, int z, int ry, int rx)
      {
      return (byte)(m_iFY[rn] == ry && m_iFX[rn] == rx && Math.Abs(m_iFZ[rn] - z) <= ZTOL
        || m_iTY[rn] == ry && m_iTX[rn] == rx && Math.Abs(m_iTZ[rn] - z) <= ZTOL ? 1 : 0);
      }

    public static int getZ(int rn, int ry, int rx)
      {
      return interpZ(m_iFZ[rn], m_iFY[rn], m_iFX[rn], m_iTZ[rn], m_iTY[rn], m_iTX[rn], ry, rx);
      }

    /// <summary>
    /// The rail reached from rn through the junction at one of its ends: for the trunk, leg k;
    /// for a leg, the trunk when k is 0 and -1 when k is 1; -1 when rn ends at no junction. The
    /// junction used is the one at the end of rn lying at the point of the last searchRailEnd /
    /// Bunki.searchIndex call, otherwise the one at T, otherwise the one at F.
    /// </summary>
    public static int getConnect(int rn, int k)
      {
      if (isValid(rn) == 0)
        return -1;
      int s = m_iPY == m_iFY[rn] && m_iPX == m_iFX[rn] ? 0 : 1;
      for (int i = 0; i < 2; i++, s ^= 1)
        {
        int z = s == 0 ? m_iFZ[rn] : m_iTZ[rn], y = s == 0 ? m_iFY[rn] : m_iTY[rn], x = s == 0 ? m_iFX[rn] : m_iTX[rn];
        if (Bunki.find(z, y, x) < 0)
          continue;
        int[] t = legs(z, y, x);
        if (t == null)
          return -1;
        if (t[0] == rn)
          return t[1 + (k & 1)];
        return k == 0 ? t[0] : -1;
        }
      return -1;
      }

    /// <summary>
    /// {trunk, leg 0, leg 1} of the three rails ending at the point, or null when not three.
    /// </summary>
    internal static int[] legs(int z, int ry, int rx)
      {
      int[] a = ends(z, ry, rx);
      if (a == null || a.Length != 3)
        return null;
      double[] uy = new double[3], ux = new double[3];
      for (int i = 0; i < 3; i++)
        {
        int r = a[i];
        double dy = getVectorY(r), dx = getVectorX(r), l = Math.Sqrt(dy * dy + dx * dx);
        if (m_iTY[r] == ry && m_iTX[r] == rx)
          l = -l;
        uy[i] = dy / l;
        ux[i] = dx / l;
        }
      int t = 0;
      double best = 9;
      for (int i = 0; i < 3; i++)
        {
        double s = 0;
        for (int j = 0; j < 3; j++)
          if (j != i)
            s += uy[i] * uy[j] + ux[i] * ux[j];
        if (s < best)
          {
          best = s;
          t = i;
          }
        }
      int l0 = t == 0 ? 1 : 0, l1 = t == 2 ? 1 : 2;
      if (uy[t] * uy[l1] + ux[t] * ux[l1] < uy[t] * uy[l0] + ux[t] * ux[l0])
        {
        int w = l0;
        l0 = l1;
        l1 = w;
        }
      return new int[] { a[t], a[l0], a[l1] };
      }

    public static void division(int z, int ry, int rx)
      {
      int[] r = getAll_RZYX(z, ry, rx);
      for (int i = 0; r != null && i < r.Length; i++)
        if (isStartEnd(r[i], z, ry, rx) == 0)
          divide(r[i], ry, rx);
      }

    /// <summary>
    /// Splits rn at an inner point P into [F,P] (rn) and [P,T] (the returned new id), which takes
    /// over the end signal.
    /// </summary>
    internal static int divide(int rn, int ry, int rx)
      {
      int pz = getZ(rn, ry, rx);
      int n = add(m_typ[rn], m_spd[rn], pz, ry, rx, m_iTZ[rn], m_iTY[rn], m_iTX[rn], m_iHS[rn]);
      m_iRL[n] = m_iRL[rn];
      m_iSE[n] = m_iSE[rn];
      m_iSE[rn] = -1;
      m_iTZ[rn] = (short)pz;
      m_iTY[rn] = ry;
      m_iTX[rn] = rx;
      return n;
      }

    public static int[] getStartRYX(int rn)
      {
      return new int[] { m_iFY[rn], m_iFX[rn] };
      }

    public static int getSignal(int rn)
      {
      return m_iSS[rn];
      }

    public static byte isElevated(int rn)
      {
      return (byte)(m_iFZ[rn] > 0 || m_iTZ[rn] > 0 ? 1 : 0);
      }

    public static int length_cm(int rn)
      {
      return TUJLib.getLength(m_iFZ[rn], m_iFY[rn], m_iFX[rn], m_iTZ[rn], m_iTY[rn], m_iTX[rn]);
      }

    public static int getSpd(int rn)
      {
      return m_spd[rn];
      }

    public static void setSpd(int rn, int spd)
      {
      m_spd[rn] = (sbyte)spd;
      }

    /// <summary>
    /// Price per cell (100 R) for speed class spd.
    /// </summary>
    public static int getCost(int spd)
      {
      return spd * 250;
      }
  }
