using System;

/// <summary>
/// The legs of a trip. Record t: m_typ[t] (-1 = free), m_swaP[4t..4t+3] = fy,fx,ty,tx in cells,
/// m_swaC[LIST_LEN*t..] the Route ids (types 0-5) or train ids (type 6), padded with -1.
/// </summary>
internal static class Transfer
  {
    public const int LIST_LEN = 32;

    public static sbyte[] m_typ;

    public static short[] m_swaP;

    public static short[] m_swaC;

    public static int m_max = 32768;

    public static void resize(int n)
      {
      m_typ = Rail.grow(m_typ, n, (sbyte)-1);
      m_swaP = Rail.grow(m_swaP, n * 4, (short)-1);
      m_swaC = Rail.grow(m_swaC, n * LIST_LEN, (short)-1);
      }

    /// <summary>
    /// Types 0 and 1 get their ends in R units and store them as cells. The list is taken up to
    /// its first negative entry. Returns -1 when the pool is full, the list is longer than
    /// LIST_LEN, or a Route of a type 0-5 list is not live.
    /// </summary>
    public static int add(int typ, int fy, int fx, int ty, int tx, int[] list)
      {
      int len = 0;
      while (len < list.Length && list[len] >= 0)
        {
        if (typ < 6 && Route.isValid(list[len]) == 0)
          return -1;
        len++;
        }
      int n = m_typ.Length;
      int t = Array.IndexOf(m_typ, (sbyte)-1);
      if (len > LIST_LEN || t < 0 && n >= m_max)
        return -1;
      if (t < 0)
        {
        t = n;
        resize(Route.grow(n, m_max));
        }
      if (typ <= 1)
        {
        int m = Sub.m_swa[6];
        fy /= m;
        fx /= m;
        ty /= m;
        tx /= m;
        }
      m_typ[t] = (sbyte)typ;
      m_swaP[t * 4] = (short)fy;
      m_swaP[t * 4 + 1] = (short)fx;
      m_swaP[t * 4 + 2] = (short)ty;
      m_swaP[t * 4 + 3] = (short)tx;
      for (int i = 0; i < len; i++)
        m_swaC[t * LIST_LEN + i] = (short)list[i];
      return t;
      }

    public static int add(int typ, int fy, int fx, int ty, int tx, int r0, int r1)
      {
      return add(typ, fy, fx, ty, tx, new int[] { r0, r1 });
      }

    /// <summary>
    /// Frees t and, for types 0-5, its Routes.
    /// </summary>
    public static void remove(int t)
      {
      if (t < 0 || t >= m_typ.Length || m_typ[t] == -1)
        return;
      for (int i = t * LIST_LEN; i < t * LIST_LEN + LIST_LEN; i++)
        {
        if (m_typ[t] < 6)
          Route.remove(m_swaC[i]);
        m_swaC[i] = -1;
        }
      m_typ[t] = -1;
      }

    public static void removeRoute(int[] list)
      {
      for (int i = 0; i < list.Length; i++)
        Route.remove(list[i]);
      }
  }
