/*
 * Keeps platforms and yards as parallel arrays indexed by slot, and resize grows all of them
 * together. m_fy also serves as the free-slot marker that isValid tests. Every query therefore
 * scans all slots and skips free ones. getAllM_main and getAll_RYX return matching slots in
 * ascending order, searchIndex_rail finds the slot bound to a rail, and getZ and getCost derive
 * height and price from the two end points.
 */
using System;

/// <summary>
/// Platforms (m_typ 1) and yards (m_typ 0), each covering exactly one rail, m_ri; a free slot has
/// m_fy = -1. Every live FoBuild has a live Form. Built and removed through Heisoku.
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

    /// <summary>
    /// Each array goes through Rail.grow with its own fill value; the -1 given to m_fy is what
    /// makes new slots read as free to isValid.
    /// </summary>
    public static void resize(int n)
      {
      m_typ = Rail.grow(m_typ, n, (sbyte)0);
      m_fo = Rail.grow(m_fo, n, (short)-1);
      m_ri = Rail.grow(m_ri, n, -1);
      m_fz = Rail.grow(m_fz, n, (short)0);
      m_fy = Rail.grow(m_fy, n, -1);
      m_fx = Rail.grow(m_fx, n, 0);
      m_tz = Rail.grow(m_tz, n, (short)0);
      m_ty = Rail.grow(m_ty, n, 0);
      m_tx = Rail.grow(m_tx, n, 0);
      m_gym = Rail.grow(m_gym, n, (short)0);
      }

    /// <summary>
    /// The length of m_fy stands for all ten arrays, so they must always be resized together.
    /// </summary>
    public static int size()
      {
      return m_fy.Length;
      }

    public static byte isValid(int fb)
      {
      // The range check runs before the index, so any int, including -1 or a value past the end,
      // yields 0 rather than throwing.
      return (byte)(fb >= 0 && fb < m_fy.Length && m_fy[fb] >= 0 ? 1 : 0);
      }

    /// <summary>
    /// A slot matches when its height span overlaps [zmin, zmax] and Rail.useMesh accepts the cell.
    /// For example, fz 3, tz 1, zmin 2 and zmax 5 give min 1 &lt;= 5 and max 3 &gt;= 2, so it
    /// overlaps. No match gives an empty array.
    /// </summary>
    public static int[] getAllM_main(int my, int mx, int zmin, int zmax)
      {
      int[] a = new int[0];
      for (int fb = 0; fb < size(); fb++)
        if (isValid(fb) != 0 && Math.Min(m_fz[fb], m_tz[fb]) <= zmax && Math.Max(m_fz[fb], m_tz[fb]) >= zmin
            && Rail.useMesh(m_fy[fb], m_fx[fb], m_ty[fb], m_tx[fb], my, mx))
          a = TUJLib.agg(a, fb);
      return a;
      }

    public static int[] getAll_RYX(int ry, int rx)
      {
      int[] a = new int[0];
      for (int fb = 0; fb < size(); fb++)
        if (isValid(fb) != 0 && Rail.onLine(m_fy[fb], m_fx[fb], m_ty[fb], m_tx[fb], ry, rx))
          a = TUJLib.agg(a, fb);
      return a;
      }

    public static int getZ(int fb, int ry, int rx)
      {
      return Rail.interpZ(m_fz[fb], m_fy[fb], m_fx[fb], m_tz[fb], m_ty[fb], m_tx[fb], ry, rx);
      }

    /// <summary>
    /// The same price as the preview (renewCostForm): length * 100, or the length for a yard.
    /// </summary>
    public static long getCost(int fb)
      {
      long c = TUJLib.getLength(m_fz[fb], m_fy[fb], m_fx[fb], m_tz[fb], m_ty[fb], m_tx[fb]);
      // A length of 12 costs 12 for a yard (m_typ 0) and 1200 for a platform.
      return m_typ[fb] == 0 ? c : c * 100;
      }

    /// <summary>
    /// Returns the lowest valid slot whose rail is rn, or -1; searchIndex_ri is only an alias for
    /// it.
    /// </summary>
    public static int searchIndex_rail(int rn)
      {
      for (int fb = 0; fb < size(); fb++)
        if (isValid(fb) != 0 && m_ri[fb] == rn)
          return fb;
      return -1;
      }

    public static int searchIndex_ri(int rn)
      {
      return searchIndex_rail(rn);
      }
  }
