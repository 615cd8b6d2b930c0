using System;

/// <summary>
/// Signalling blocks; every edit of the track network goes through here.
/// A block is a set of rails joined end to end, cut at every point that holds an Antenna (signal
/// point). Junctions and platforms are no boundaries. Rail.m_iHS is the block of a rail; a block
/// id is free while no live rail has it. m_ti is the train in the block or -1: Train writes it;
/// every edit that relabels blocks resets the new ones to -1 and calls Train.renewHeisoku.
/// m_si0 / m_si1 are kept -1.
/// Signal s stands at the point of Antenna s, splitting the rail there. A rail starting at the
/// point has m_iSS = s and draws it; a rail ending there has m_iSE = s. The signal guards the
/// blocks of the rails starting at its point: it shows 0 (stop) while one of them holds a train,
/// otherwise 5. A train moving F to T on rail rn must stop at T while Signal.m_st[m_iSE[rn]] is
/// 0; a train moving T to F passes its signals and only keeps out of occupied blocks.
/// </summary>
internal static class Heisoku
  {
    public static short[] m_ti;

    public static short[] m_si0;

    public static short[] m_si1;

    public static void resize(int n)
      {
      m_ti = Rail.grow(m_ti, n, (short)-1);
      m_si0 = Rail.grow(m_si0, n, (short)-1);
      m_si1 = Rail.grow(m_si1, n, (short)-1);
      }

    /// <summary>
    /// The lowest block id no live rail uses, emptied.
    /// </summary>
    static int newBlock()
      {
      bool[] u = new bool[m_ti.Length + 1];
      for (int rn = 0; rn < Rail.size(); rn++)
        if (Rail.isValid(rn) != 0 && Rail.m_iHS[rn] >= 0 && Rail.m_iHS[rn] < m_ti.Length)
          u[Rail.m_iHS[rn]] = true;
      int h = Array.IndexOf(u, false);
      if (h == m_ti.Length)
        resize(h + 1);
      m_ti[h] = -1;
      return h;
      }

    /// <summary>
    /// Gives block h to every rail joined to rn without passing an antenna.
    /// </summary>
    static void label(int rn, int h)
      {
      int[] q = new int[Rail.size()];
      bool[] seen = new bool[q.Length];
      int k = 1;
      q[0] = rn;
      seen[rn] = true;
      for (int i = 0; i < k; i++)
        {
        int r = q[i];
        Rail.m_iHS[r] = (short)h;
        for (int e = 0; e < 2; e++)
          {
          int z = e == 0 ? Rail.m_iFZ[r] : Rail.m_iTZ[r], y = e == 0 ? Rail.m_iFY[r] : Rail.m_iTY[r], x = e == 0 ? Rail.m_iFX[r] : Rail.m_iTX[r];
          int[] n = Antenna.find(z, y, x) < 0 ? Rail.ends(z, y, x) : null;
          for (int j = 0; n != null && j < n.Length; j++)
            if (!seen[n[j]])
              {
              seen[n[j]] = true;
              q[k++] = n[j];
              }
          }
        }
      }

    /// <summary>
    /// Relabels every block reached from the rails ending at the point with a new id.
    /// </summary>
    static void split(int z, int ry, int rx)
      {
      int[] r = Rail.ends(z, ry, rx);
      for (int i = 0; r != null && i < r.Length; i++)
        label(r[i], newBlock());
      }

    /// <summary>
    /// Returns the new rail id, or -1 for a rail of no length (nothing is added).
    /// </summary>
    public static int addRail(int typ, int spd, int fz, int fy, int fx, int tz, int ty, int tx)
      {
      if (fy == ty && fx == tx)
        return -1;
      return Rail.add(typ, spd, fz, fy, fx, tz, ty, tx, newBlock());
      }

    /// <summary>
    /// Removes rail rn with its platforms, frees a junction left with fewer than three ends and an
    /// antenna left without track, and relabels the blocks on both sides.
    /// </summary>
    public static void removeRail(int rn)
      {
      removeFoBuild_rail(rn);
      int[] p = { Rail.m_iFZ[rn], Rail.m_iFY[rn], Rail.m_iFX[rn], Rail.m_iTZ[rn], Rail.m_iTY[rn], Rail.m_iTX[rn] };
      Rail.m_iFY[rn] = -1;
      for (int e = 0; e < 6; e += 3)
        {
        int[] r = Rail.ends(p[e], p[e + 1], p[e + 2]);
        int b = Bunki.find(p[e], p[e + 1], p[e + 2]), a = Antenna.find(p[e], p[e + 1], p[e + 2]);
        if (b >= 0 && (r == null || r.Length != 3))
          Bunki.m_y[b] = -1;
        if (a >= 0 && r == null)
          {
          Antenna.m_y[a] = -1;
          Signal.m_st[a] = -1;
          }
        split(p[e], p[e + 1], p[e + 2]);
        }
      Train.renewHeisoku();
      }

    /// <summary>
    /// Nothing: a junction is no block boundary and Rail.division keeps the block of each piece.
    /// </summary>
    public static void division(int z, int ry, int rx)
      {
      }

    /// <summary>
    /// At a new rail's end: with an antenna there, links the new rail to its signal; otherwise
    /// joins the blocks of all rails ending there.
    /// </summary>
    public static void checkSignalAntennaHeisoku(int z, int ry, int rx)
      {
      int[] r = Rail.ends(z, ry, rx);
      int a = Antenna.find(z, ry, rx);
      if (r != null && a < 0)
        label(r[0], Rail.m_iHS[r[0]]);
      for (int i = 0; r != null && a >= 0 && i < r.Length; i++)
        {
        if (Rail.m_iFY[r[i]] == ry && Rail.m_iFX[r[i]] == rx)
          Rail.m_iSS[r[i]] = (short)a;
        else
          Rail.m_iSE[r[i]] = (short)a;
        }
      }

    /// <summary>
    /// Puts an antenna of type t with its signal on the track at the point and splits the block
    /// there. 0 (nothing done) when no rail is there, the point already has an antenna or a
    /// junction, or a rail through it carries a platform.
    /// </summary>
    public static byte addSignalAntennaHeisoku(int z, int ry, int rx, int t)
      {
      int[] r = Rail.getAll_RZYX(z, ry, rx);
      if (r == null || Antenna.find(z, ry, rx) >= 0 || Bunki.find(z, ry, rx) >= 0)
        return 0;
      for (int i = 0; i < r.Length; i++)
        if (Rail.isStartEnd(r[i], z, ry, rx) == 0 && FoBuild.searchIndex_rail(r[i]) >= 0)
          return 0;
      z = Rail.getZ(r[0], ry, rx);
      Rail.division(z, ry, rx);
      int a = Array.IndexOf(Antenna.m_y, -1);
      if (a < 0)
        {
        a = Antenna.m_y.Length;
        Antenna.resize(a + 1);
        Signal.resize(a + 1);
        }
      Antenna.m_t[a] = (sbyte)t;
      Antenna.m_z[a] = (short)z;
      Antenna.m_y[a] = ry;
      Antenna.m_x[a] = rx;
      Signal.m_st[a] = 5;
      checkSignalAntennaHeisoku(z, ry, rx);
      split(z, ry, rx);
      Train.renewHeisoku();
      return 1;
      }

    /// <summary>
    /// Removes the antenna and signal at the point and joins the blocks on both sides.
    /// </summary>
    public static void eraseSignalAntennaHeisoku(int z, int ry, int rx)
      {
      int a = Antenna.find(z, ry, rx);
      if (a < 0)
        return;
      Antenna.m_y[a] = -1;
      Signal.m_st[a] = -1;
      for (int rn = 0; rn < Rail.size(); rn++)
        {
        if (Rail.m_iSS[rn] == a)
          Rail.m_iSS[rn] = -1;
        if (Rail.m_iSE[rn] == a)
          Rail.m_iSE[rn] = -1;
        }
      int[] r = Rail.ends(Antenna.m_z[a], ry, rx);
      if (r != null)
        label(r[0], newBlock());
      Train.renewHeisoku();
      }

    /// <summary>
    /// Builds a platform (yard 0) or a yard between two points of one rail that has no platform
    /// and no junction at either point; the rail is divided so that the FoBuild covers exactly one
    /// rail. The form is fi, or a new one of station si, or of the station on or next to the
    /// platform's cells, or of a new station at its middle cell. Returns the FoBuild id, or -1.
    /// </summary>
    public static int addFoBuild(byte yard, int fz, int fy, int fx, int tz, int ty, int tx, int si, int fi, int ym)
      {
      int[] p = Rail.getAll_RZYX(fz, fy, fx), q = Rail.getAll_RZYX(tz, ty, tx);
      int rn = -1;
      for (int i = 0; p != null && q != null && i < p.Length && rn < 0; i++)
        if (Array.IndexOf(q, p[i]) >= 0 && FoBuild.searchIndex_rail(p[i]) < 0 && Bunki.find(fz, fy, fx) < 0 && Bunki.find(tz, ty, tx) < 0)
          rn = p[i];
      if (rn < 0 || fy == ty && fx == tx)
        return -1;
      fz = Rail.getZ(rn, fy, fx);
      tz = Rail.getZ(rn, ty, tx);
      int m = Sub.m_swa[6];
      int[] c = Sub.getUseMeshRail(fy, fx, ty, tx, 19);
      for (int i = 0; fi < 0 && si < 0 && i < c.Length; i += 2)
        for (int d = 0; d < 9 && si < 0; d++)
          si = Station.searchStIndex_myx(c[i] + d / 3 - 1, c[i + 1] + d % 3 - 1);
      if (fi < 0 && si < 0)
        si = Station.add(yard, (fy + ty) / 2 / m, (fx + tx) / 2 / m);
      if (fi < 0 && si < 0)
        return -1;
      if (fi < 0)
        fi = Form.add(si);
      if (Rail.isStartEnd(rn, fz, fy, fx) == 0)
        {
        int n = Rail.divide(rn, fy, fx);
        rn = Rail.on(n, ty, tx) ? n : rn;
        }
      if (Rail.isStartEnd(rn, tz, ty, tx) == 0)
        {
        int n = Rail.divide(rn, ty, tx);
        rn = Rail.on(n, fy, fx) ? n : rn;
        }
      int fb = Array.IndexOf(FoBuild.m_fy, -1);
      if (fb < 0)
        {
        fb = FoBuild.size();
        FoBuild.resize(fb + 1);
        }
      FoBuild.m_typ[fb] = (sbyte)(yard != 0 ? 0 : 1);
      FoBuild.m_fo[fb] = (short)fi;
      FoBuild.m_ri[fb] = rn;
      FoBuild.m_fz[fb] = (short)fz;
      FoBuild.m_fy[fb] = fy;
      FoBuild.m_fx[fb] = fx;
      FoBuild.m_tz[fb] = (short)tz;
      FoBuild.m_ty[fb] = ty;
      FoBuild.m_tx[fb] = tx;
      FoBuild.m_gym[fb] = (short)ym;
      Train.renewHeisoku();
      return fb;
      }

    /// <summary>
    /// Removes the FoBuild holding both points; returns its length, or 0 when there is none.
    /// </summary>
    public static int removeFoBuild(int fz, int fy, int fx, int tz, int ty, int tx)
      {
      int[] p = FoBuild.getAll_RYX(fy, fx), q = FoBuild.getAll_RYX(ty, tx);
      for (int i = 0; p != null && q != null && i < p.Length; i++)
        if (Array.IndexOf(q, p[i]) >= 0)
          {
          int fb = p[i];
          int len = TUJLib.getLength(FoBuild.m_fz[fb], FoBuild.m_fy[fb], FoBuild.m_fx[fb], FoBuild.m_tz[fb], FoBuild.m_ty[fb], FoBuild.m_tx[fb]);
          free(fb);
          return len;
          }
      return 0;
      }

    /// <summary>
    /// Frees a FoBuild, and its form when no other FoBuild uses it.
    /// </summary>
    static void free(int fb)
      {
      FoBuild.m_fy[fb] = -1;
      for (int i = 0; i < FoBuild.size(); i++)
        if (FoBuild.isValid(i) != 0 && FoBuild.m_fo[i] == FoBuild.m_fo[fb])
          return;
      Form.remove(FoBuild.m_fo[fb]);
      }

    public static byte removeFoBuild_rail(int rn)
      {
      byte f = 0;
      for (int fb; (fb = FoBuild.searchIndex_rail(rn)) >= 0; f = 1)
        free(fb);
      return f;
      }
  }
