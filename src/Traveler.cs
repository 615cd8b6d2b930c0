using System;

/// <summary>
/// Groups of people on their way to a destination. A record is live while m_swDI >= 0; a free
/// record holds 0x8000 | its own index. DTI is the leg (index into the Destination's legs). On a
/// route leg TRI is the index into the leg's Routes and FT the ms spent on that Route; on a train
/// leg TRI is -1 while waiting at the from station and the train id while aboard.
/// </summary>
internal class Traveler
  {
    public static Traveler[] obj;

    public static int m_max = 32768;

    public static int m_timesc;

    public short m_swDI;

    public short m_swNP;

    public sbyte m_sbDTI;

    public sbyte m_sbTRI;

    public int m_sdwFT;

    /// <summary>
    /// The Transfer of the current leg, or -1 when the record, its destination or the leg is gone.
    /// </summary>
    public int getTransfer()
      {
      if (m_swDI < 0 || m_sbDTI >= 8 || Destination.isValid(m_swDI) == 0)
        return -1;
      int t = Destination.m_swaC[m_swDI * 8 + m_sbDTI];
      return t >= 0 && Transfer.m_typ[t] >= 0 ? t : -1;
      }

    /// <summary>
    /// {ry, rx} in R units, or null.
    /// </summary>
    public int[] getRYX()
      {
      int t = getTransfer();
      if (t < 0)
        return null;
      int m = Sub.m_swa[6];
      short[] a = Transfer.m_swaP;
      int i = t * 4;
      long f = 0, d = 1;
      if (Transfer.m_typ[t] == 6)
        {
        if (m_sbTRI >= 0)
          return new int[] { Train.getRY(m_sbTRI, 0), Train.getRX(m_sbTRI, 0) };
        }
      else
        {
        int r = getRoute(t, m_sbTRI);
        if (r >= 0)
          {
          a = Route.m_sw;
          i = r * 4;
          d = getDuration(Transfer.m_typ[t], r);
          f = Math.Min(m_sdwFT, d);
          }
        else
          f = 1;
        }
      return new int[] { (int)(a[i] * m + m / 2 + (a[i + 2] - a[i]) * m * f / d), (int)(a[i + 1] * m + m / 2 + (a[i + 3] - a[i + 1]) * m * f / d) };
      }

    private static int getRoute(int t, int k)
      {
      return k >= 0 && k < Transfer.LIST_LEN ? Transfer.m_swaC[t * Transfer.LIST_LEN + k] : -1;
      }

    /// <summary>
    /// ms to cover Route r: 4 km/h on foot, 40 km/h on the road legs (types 3-5), on the scale
    /// trains use (a cell is 153600 / m_timesc metres).
    /// </summary>
    private static long getDuration(int typ, int r)
      {
      int c = Math.Abs(Route.m_sw[r * 4 + 2] - Route.m_sw[r * 4]) + Math.Abs(Route.m_sw[r * 4 + 3] - Route.m_sw[r * 4 + 1]);
      return Math.Max(1, c * 552960000L / ((typ >= 3 && typ <= 5 ? 40 : 4) * m_timesc));
      }

    private static void free(int i)
      {
      obj[i].m_swDI = (short)(0x8000 | i);
      }

    /// <summary>
    /// Moves record i to leg dti; past the last leg the trip ends and the record is freed.
    /// </summary>
    private static void enter(int i, int dti)
      {
      Traveler o = obj[i];
      o.m_sbDTI = (sbyte)dti;
      int t = o.getTransfer();
      if (t < 0)
        free(i);
      else
        o.m_sbTRI = (sbyte)(Transfer.m_typ[t] == 6 ? -1 : 0);
      }

    public static void resize(int n)
      {
      Traveler[] a = new Traveler[n];
      for (int i = 0; i < n; i++)
        a[i] = obj != null && i < obj.Length ? obj[i] : new Traveler { m_swDI = (short)(0x8000 | i) };
      obj = a;
      }

    public static void setAry(int n)
      {
      obj = null;
      resize(n);
      }

    public static void setAry_DI(short[] a)
      {
      for (int i = Math.Min(obj.Length, a.Length) - 1; i >= 0; i--)
        obj[i].m_swDI = a[i];
      }

    public static void setAry_DTI(sbyte[] a)
      {
      for (int i = Math.Min(obj.Length, a.Length) - 1; i >= 0; i--)
        obj[i].m_sbDTI = a[i];
      }

    public static void setAry_TRI(sbyte[] a)
      {
      for (int i = Math.Min(obj.Length, a.Length) - 1; i >= 0; i--)
        obj[i].m_sbTRI = a[i];
      }

    public static void setAry_FT(int[] a)
      {
      for (int i = Math.Min(obj.Length, a.Length) - 1; i >= 0; i--)
        obj[i].m_sdwFT = a[i];
      }

    public static void setAry_NP(short[] a)
      {
      for (int i = Math.Min(obj.Length, a.Length) - 1; i >= 0; i--)
        obj[i].m_swNP = a[i];
      }

    /// <summary>
    /// Train n stands at a form: groups aboard it whose leg ends at this station get off, and
    /// groups waiting here for a leg that n serves get on. Returns {people on and off, people off
    /// bound for a house, people off bound for an office}.
    /// </summary>
    public static int[] takeTrain(int n)
      {
      int[] pa = new int[3];
      if (Train.m_NF[n] < 0)
        return pa;
      int st = Form.m_st[Train.m_NF[n]];
      int sy = Station.m_y[st];
      int sx = Station.m_x[st];
      for (int i = 0; i < obj.Length; i++)
        {
        Traveler o = obj[i];
        int t = o.getTransfer();
        if (t < 0 || Transfer.m_typ[t] != 6)
          continue;
        if (o.m_sbTRI == n && Transfer.m_swaP[t * 4 + 2] == sy && Transfer.m_swaP[t * 4 + 3] == sx)
          {
          int d = o.m_swDI * 4;
          if (Map.isHouse(Destination.m_swaP[d + 2], Destination.m_swaP[d + 3]) != 0)
            pa[1] += o.m_swNP;
          else if (Map.isOffice(Destination.m_swaP[d + 2], Destination.m_swaP[d + 3]) != 0)
            pa[2] += o.m_swNP;
          pa[0] += o.m_swNP;
          o.m_sdwFT = 0;
          enter(i, o.m_sbDTI + 1);
          }
        else if (o.m_sbTRI == -1 && Transfer.m_swaP[t * 4] == sy && Transfer.m_swaP[t * 4 + 1] == sx && Array.IndexOf(Transfer.m_swaC, (short)n, t * Transfer.LIST_LEN, Transfer.LIST_LEN) >= 0)
          {
          o.m_sbTRI = (sbyte)n;
          o.m_sdwFT = 0;
          pa[0] += o.m_swNP;
          }
        }
      return pa;
      }

    public static int[] getTakeTrainList(int n)
      {
      int[] r = new int[0];
      for (int i = 0; i < obj.Length; i++)
        {
        int t = obj[i].getTransfer();
        if (t >= 0 && Transfer.m_typ[t] == 6 && obj[i].m_sbTRI == n)
          r = TUJLib.agg(r, i);
        }
      return r;
      }

    public static byte isUseDestination(int d)
      {
      for (int i = 0; i < obj.Length; i++)
        {
        if (obj[i].m_swDI == d)
          return 1;
        }
      return 0;
      }

    /// <summary>
    /// After station st went: every trip with a train leg whose end no longer resolves to a live
    /// station is deleted, with the groups on it.
    /// </summary>
    public static void remove_Station(int st)
      {
      if (st < 0)
        return;
      int n = Destination.m_swaP.Length / 4;
      bool[] dead = new bool[n];
      for (int k = n * 8 - 1; k >= 0; k--)
        {
        int t = Destination.m_swaC[k];
        if (t < 0 || Transfer.m_typ[t] != 6)
          continue;
        for (int e = t * 4; e < t * 4 + 4; e += 2)
          {
          int s = Station.searchStIndex_myx(Transfer.m_swaP[e], Transfer.m_swaP[e + 1]);
          if (s < 0 || s == st || Station.isValid(s) == 0)
            dead[k / 8] = true;
          }
        }
      for (int i = 0; i < obj.Length; i++)
        {
        if (obj[i].m_swDI >= 0 && obj[i].m_swDI < n && dead[obj[i].m_swDI])
          free(i);
        }
      for (int d = 0; d < n; d++)
        {
        if (dead[d])
          {
          Destination.del(d);
          Block.eraseDestination(d);
          }
        }
      }

    /// <summary>
    /// A platform end at (z,y,x) was removed: groups aboard a train whose head is within a cell
    /// of it are dropped.
    /// </summary>
    public static void setTrainNonPlacement_RZYX(int z, int y, int x)
      {
      int m = Sub.m_swa[6];
      for (int i = 0; i < obj.Length; i++)
        {
        int t = obj[i].getTransfer();
        int n = obj[i].m_sbTRI;
        if (t >= 0 && Transfer.m_typ[t] == 6 && n >= 0 && Math.Abs(Train.getRZ(n, 0) - z) <= m && Math.Abs(Train.getRY(n, 0) - y) <= m && Math.Abs(Train.getRX(n, 0) - x) <= m)
          free(i);
        }
      }

    /// <summary>
    /// Starts a group of np on destination di with ft ms already spent; returns its id or -1. The
    /// group gets a new record, so a holder of the old record sees that the id went to another group.
    /// </summary>
    public static int add(int di, int np, int ft)
      {
      int n = obj.Length;
      int i = 0;
      while (i < n && obj[i].m_swDI >= 0)
        i++;
      if (i == n)
        {
        if (n >= m_max)
          return -1;
        resize(Route.grow(n, m_max));
        }
      Traveler o = obj[i] = new Traveler();
      o.m_swDI = (short)di;
      o.m_swNP = (short)np;
      o.m_sdwFT = ft;
      enter(i, 0);
      return o.m_swDI < 0 ? -1 : i;
      }

    /// <summary>
    /// Moves every group on by ms: along its Routes, from leg to leg, and off the map at the end
    /// of its trip. Groups aboard a train that left the rails are dropped.
    /// </summary>
    public static void advance(int ms)
      {
      for (int i = 0; i < obj.Length; i++)
        {
        Traveler o = obj[i];
        if (o.m_swDI >= 0)
          o.m_sdwFT += ms;
        while (o.m_swDI >= 0)
          {
          int t = o.getTransfer();
          if (t < 0)
            free(i);
          else if (Transfer.m_typ[t] == 6)
            {
            if (o.m_sbTRI >= 0 && Train.isArrange(o.m_sbTRI) == 0)
              free(i);
            break;
            }
          else
            {
            int r = getRoute(t, o.m_sbTRI);
            if (r < 0)
              enter(i, o.m_sbDTI + 1);
            else if (o.m_sdwFT < getDuration(Transfer.m_typ[t], r))
              break;
            else
              {
              o.m_sdwFT -= (int)getDuration(Transfer.m_typ[t], r);
              o.m_sbTRI++;
              }
            }
          }
        }
      }
  }
