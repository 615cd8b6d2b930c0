using System;

/// <summary>
/// Road junctions and the road graph between them. Links: m_aNI[c*4+d] is the crossing reached
/// by following the road out of c in direction d (0 +x, 1 +y, 2 -x, 3 -y), or -1, and m_aNT[c*4+d]
/// the length of that road in cells.
/// </summary>
internal static class Crossing
  {
    public static short[] m_my;

    public static short[] m_mx;

    public static short[] m_aNI;

    public static short[] m_aNT;

    public static void init(int n)
      {
      m_my = new short[n];
      m_mx = new short[n];
      m_aNI = new short[4 * n];
      m_aNT = new short[4 * n];
      }

    /// <summary>
    /// Adds the crossing unless one is at the cell, and links it and the crossings its roads
    /// reach.
    /// </summary>
    public static void add(int my, int mx)
      {
      int c = find(my, mx);
      if (c < 0)
        {
        c = m_my.Length;
        Array.Resize(ref m_my, c + 1);
        Array.Resize(ref m_mx, c + 1);
        Array.Resize(ref m_aNI, 4 * c + 4);
        Array.Resize(ref m_aNT, 4 * c + 4);
        m_my[c] = (short)my;
        m_mx[c] = (short)mx;
        }
      for (int d = 0; d < 4; d++)
        {
        int[] w = walk(my, mx, d);
        m_aNI[c * 4 + d] = (short)w[0];
        m_aNT[c * 4 + d] = (short)w[1];
        if (w[0] >= 0)
          {
          m_aNI[w[0] * 4 + (w[2] + 2) % 4] = (short)c;
          m_aNT[w[0] * 4 + (w[2] + 2) % 4] = (short)w[1];
          }
        }
      }

    public static void setRoadCrossingAll()
      {
      init(0);
      for (int i = 0; i < Map.m_my; i++)
        for (int j = 0; j < Map.m_mx; j++)
          if (Map.isRoadCross(i, j) != 0)
            add(i, j);
      }

    /// <summary>
    /// The shortest road path from road cell F to road cell T through crossings: {direction from
    /// F to the first crossing, the crossings in order, direction from the last crossing toward
    /// T}, or null.
    /// </summary>
    public static int[] getViaList(int fmy, int fmx, int tmy, int tmx)
      {
      int n = m_my.Length, best = -1, bl = int.MaxValue, bd = 0;
      int[] dist = new int[n], prev = new int[n], sd = new int[n];
      bool[] done = new bool[n];
      for (int i = 0; i < n; i++)
        {
        dist[i] = int.MaxValue;
        prev[i] = -1;
        }
      int[] e = ends(fmy, fmx);
      for (int i = 0; i < e.Length; i += 4)
        if (e[i + 1] < dist[e[i]])
          {
          dist[e[i]] = e[i + 1];
          sd[e[i]] = e[i + 2];
          }
      for (;;)
        {
        int u = -1;
        for (int i = 0; i < n; i++)
          if (!done[i] && dist[i] < int.MaxValue && (u < 0 || dist[i] < dist[u]))
            u = i;
        if (u < 0)
          break;
        done[u] = true;
        for (int d = 0; d < 4; d++)
          {
          int v = m_aNI[u * 4 + d];
          if (v >= 0 && dist[u] + m_aNT[u * 4 + d] < dist[v])
            {
            dist[v] = dist[u] + m_aNT[u * 4 + d];
            prev[v] = u;
            }
          }
        }
      e = ends(tmy, tmx);
      for (int i = 0; i < e.Length; i += 4)
        if (dist[e[i]] < int.MaxValue && dist[e[i]] + e[i + 1] < bl)
          {
          best = e[i];
          bl = dist[best] + e[i + 1];
          bd = (e[i + 3] + 2) % 4;
          }
      if (best < 0)
        return null;
      int[] r = { bd };
      for (int c = best; c >= 0; c = prev[c])
        r = TUJLib.arrayadd(new int[] { c }, r);
      return TUJLib.arrayadd(new int[] { sd[r[0]] }, r);
      }

    /// <summary>
    /// The crossings the road from cell (my,mx) reaches: {crossing, length, first direction, last
    /// direction} for each way out, or the cell itself when it is a crossing.
    /// </summary>
    static int[] ends(int my, int mx)
      {
      int c = Map.isRoadCross(my, mx) != 0 ? find(my, mx) : -1;
      if (c >= 0)
        {
        int d = Map.searchRoadNei4(my, mx, 0);
        return new int[] { c, 0, d, (d + 2) % 4 };
        }
      int[] r = new int[0];
      for (int d = 0; d < 4; d++)
        {
        int[] w = walk(my, mx, d);
        if (w[0] >= 0)
          r = TUJLib.arrayadd(r, new int[] { w[0], w[1], d, w[2] });
        }
      return r;
      }

    /// <summary>
    /// Follows the road out of (my,mx) in direction d to the next crossing: {crossing or -1,
    /// cells walked, direction of the last step}. It reads the live cell types.
    /// </summary>
    static int[] walk(int my, int mx, int d)
      {
      for (int n = 1; n <= Map.m_my * Map.m_mx; n++)
        {
        my += Sub.getVY4(d);
        mx += Sub.getVX4(d);
        if (Map.isRoad(my, mx) == 0)
          break;
        if (Map.isRoadCross(my, mx) != 0)
          return new int[] { find(my, mx), n, d };
        int b = (d + 2) % 4;
        for (d = 0; d < 4 && (d == b || Map.isRoad(my + Sub.getVY4(d), mx + Sub.getVX4(d)) == 0); d++)
          ;
        if (d == 4)
          break;
        }
      return new int[] { -1, 0, 0 };
      }

    static int find(int my, int mx)
      {
      for (int i = 0; i < m_my.Length; i++)
        if (m_my[i] == my && m_mx[i] == mx)
          return i;
      return -1;
      }
  }
