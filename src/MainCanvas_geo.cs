using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

/// <summary>
/// Starting from geographic files: terrain XML, rails DXF, stations CSV. Positions are degrees,
/// made R units from the origin m_sdwa[20] / m_sdwa[21] by getRY / getRX; heights are metres.
/// </summary>
internal partial class MainCanvas
  {
    /// <summary>
    /// The file's text in the program's code page.
    /// </summary>
    unsafe string readText(sbyte* fn)
      {
      uint n = m_GetFileSize(fn), r;
      sbyte[] b = new sbyte[n];
      void* h = Module1.CreateFileA(fn, 0x80000000, 1, null, 3, 0x80, null);
      fixed (sbyte* p = b)
        Module1.ReadFile(h, p, n, &r, null);
      Module1.CloseHandle(h);
      return new J_String(b, 0, (int)r).ToString();
      }

    static double parseNumber(string s)
      {
      return double.Parse(s, CultureInfo.InvariantCulture);
      }

    /// <summary>
    /// An elevation grid: &lt;grid lat=".." lon=".." step=".."&gt; with one &lt;row&gt; of
    /// comma-separated whole metres per line of corners, the first row along the south edge, each
    /// from west to east. lat / lon are those of the first corner, step the metres between
    /// corners; 0 or less (sea, or -9999 for no data) is water. Mode 1 only sizes the map for the
    /// grid (state 14, before the map is made); mode 0 sets the origin and the corner heights.
    /// </summary>
    public unsafe void loadTopogr(sbyte* fn, int mode)
      {
      XmlDocument d = new XmlDocument();
      d.LoadXml(readText(fn));
      XmlElement e = d.DocumentElement;
      XmlNodeList rl = e.GetElementsByTagName("row");
      int[][] g = new int[rl.Count][];
      for (int i = 0; i < g.Length; i++)
        g[i] = CSVtoArray(new J_String(rl[i].InnerText.Trim())._toCP());
      // Map cells per grid step.
      double k = parseNumber(e.GetAttribute("step")) * 10 / m_swa[6];
      if (mode == 1)
        {
        setMapSize((int)((g.Length - 1) * k), (int)((g[0].Length - 1) * k));
        return;
        }
      m_sdwa[20] = (int)Math.Round(parseNumber(e.GetAttribute("lat")) * 1e7);
      m_sdwa[21] = (int)Math.Round(parseNumber(e.GetAttribute("lon")) * 1e7);
      // The grid interpolated at map corner (y,x); past the grid its edge goes on.
      Func<double, double, double> z = (y, x) =>
        {
        y = Math.Min(y / k, g.Length - 1);
        x = Math.Min(x / k, g[0].Length - 1);
        int i = Math.Min((int)y, g.Length - 2), j = Math.Min((int)x, g[0].Length - 2);
        y -= i;
        x -= j;
        return (g[i][j] * (1 - x) + g[i][j + 1] * x) * (1 - y) + (g[i + 1][j] * (1 - x) + g[i + 1][j + 1] * x) * y;
        };
      for (int y = 0; y <= Map.m_my; y++)
        for (int x = 0; x <= Map.m_mx; x++)
          {
          Map.setSLv(y, x, (short)(Math.Max(0, z(y, x)) * 10));
          if (y < Map.m_my && x < Map.m_mx && z(y + 0.5, x + 0.5) <= 0)
            setMapTyp(y, x, 1);
          }
      clearGroundID();
      clearDisplayList();
      for (int i = 0; i < 2401; i++)
        Put3D.deleteObject(i / 49, i % 49);
      }

    /// <summary>
    /// Rails along the LINE, POLYLINE (VERTEX) and LWPOLYLINE entities of an ASCII DXF: x is the
    /// longitude, y the latitude, z the height in metres, 0 for on the ground. Points snap to the
    /// m_swa[7] grid inside the map; speed class 24 as the starter line.
    /// </summary>
    public unsafe void loadRail(sbyte* fn)
      {
      string[] l = readText(fn).Split('\n');
      string ent = "";
      List<double[]> pt = new List<double[]>();
      for (int i = 0; i + 1 < l.Length; i += 2)
        {
        int c = int.Parse(l[i]);
        string v = l[i + 1].Trim();
        if (c == 0 && v != "VERTEX")
          {
          int[] f = null;
          foreach (double[] p in pt)
            {
            int ry = snapR(getRY(p[1]), Map.getRYMax()), rx = snapR(getRX(p[0]), Map.getRXMax());
            int[] t = { p[2] != 0 ? (int)(p[2] * 10) : (int)Map.getZ_RYX(ry, rx), ry, rx };
            if (f != null && (f[1] != ry || f[2] != rx))
              addRail(0, 24, f[0], f[1], f[2], t[0], t[1], t[2]);
            f = t;
            }
          pt.Clear();
          }
        if (c == 0)
          ent = v;
        // The POLYLINE header's own point is not a vertex.
        else if ((ent == "LINE" || ent == "LWPOLYLINE" || ent == "VERTEX") && c >= 10 && c < 40 && c % 10 < 2)
          {
          if (c < 20)
            pt.Add(new double[3]);
          pt[pt.Count - 1][c / 10 - 1] = parseNumber(v);
          }
        }
      }

    int snapR(int v, int max)
      {
      return Math.Max(0, Math.Min((v + m_swa[7] / 2) / m_swa[7] * m_swa[7], max));
      }

    /// <summary>
    /// Stations, one a line: name,latitude,longitude. Each gets a platform about two cells long
    /// on the nearest rail, centred at the rail's point nearest to it, and a station building one
    /// cell beside the platform on the side of the point.
    /// </summary>
    public unsafe void loadStation(sbyte* fn)
      {
      int m = m_swa[6];
      foreach (string s in readText(fn).Split('\n'))
        {
        string[] a = s.Split(',');
        if (a.Length < 3)
          continue;
        int py = getRY(parseNumber(a[1])), px = getRX(parseNumber(a[2])), rn = -1;
        double best = 0, bt = 0;
        for (int r = 0; r < Rail.size(); r++)
          {
          if (Rail.isValid(r) == 0)
            continue;
          double dy = Rail.getVectorY(r), dx = Rail.getVectorX(r);
          double t = Math.Max(0, Math.Min(1, ((py - Rail.m_iFY[r]) * dy + (px - Rail.m_iFX[r]) * dx) / (dy * dy + dx * dx)));
          double ey = py - Rail.m_iFY[r] - t * dy, ex = px - Rail.m_iFX[r] - t * dx;
          if (rn < 0 || ey * ey + ex * ex < best)
            {
            rn = r;
            best = ey * ey + ex * ex;
            bt = t;
            }
          }
        if (rn < 0)
          continue;
        // Platform ends must lie on the rail: whole steps of its reduced direction.
        int vy = Rail.getVectorY(rn), vx = Rail.getVectorX(rn), n = TUJLib.getGCD(vy, vx);
        int sy = vy / n, sx = vx / n, k = (int)Math.Round(bt * n);
        double len = Math.Sqrt((double)vy * vy + (double)vx * vx);
        int hs = Math.Max(1, (int)Math.Round(m * n / len));
        int fk = Math.Max(0, k - hs), tk = Math.Min(n, k + hs);
        int fy = Rail.m_iFY[rn] + fk * sy, fx = Rail.m_iFX[rn] + fk * sx;
        int ty = Rail.m_iFY[rn] + tk * sy, tx = Rail.m_iFX[rn] + tk * sx;
        int fb = constructFoBuild(0, Rail.getZ(rn, fy, fx), fy, fx, Rail.getZ(rn, ty, tx), ty, tx);
        if (fb < 0)
          continue;
        setSByteA(Station.m_sName, Form.m_st[FoBuild.m_fo[fb]] * 32, 32, new J_String(a[0].Trim()));
        // A cell and a unit off the platform's middle, square to the rail: a rail on a cell edge
        // touches the cells on both sides of the edge.
        double cy = (fy + ty) / 2.0, cx = (fx + tx) / 2.0, ny = vx / len, nx = -vy / len;
        int side = (py - cy) * ny + (px - cx) * nx < 0 ? -1 : 1;
        constructStation(0, (int)Math.Floor((cy + side * ny * (m + 1)) / m), (int)Math.Floor((cx + side * nx * (m + 1)) / m));
        }
      }
  }
