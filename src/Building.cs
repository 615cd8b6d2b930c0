using System;

/// <summary>
/// Houses (25..36) and offices (37..48) in an obj[] table. A slot with m_my &lt; 0 is free; a
/// record counts only while its cell still has its type, because the map retypes building cells
/// without calling remove.
/// </summary>
internal class Building
  {
    public static Building[] obj;

    public static int[] m_id;

    public sbyte m_type;

    public short m_my = -1;

    public short m_mx;

    static int m_iNH, m_iNO;

    public int getRY()
      {
      return m_my * Sub.m_swa[6] + Sub.m_swa[6] / 2;
      }

    public int getRX()
      {
      return m_mx * Sub.m_swa[6] + Sub.m_swa[6] / 2;
      }

    public static void init()
      {
      setAry(0);
      m_iNH = m_iNO = 0;
      }

    /// <summary>
    /// Building keeps no display lists of its own; the batched building groups are MainCanvas's.
    /// </summary>
    public static void clearDL()
      {
      }

    public static void resize(int n)
      {
      int k = obj.Length;
      Array.Resize(ref obj, n);
      Array.Resize(ref m_id, n);
      for (int i = k; i < n; i++)
        obj[i] = new Building();
      for (int i = 0; i < Property.m_bi.Length; i++)
        if (Property.m_bi[i] >= n)
          Property.m_bi[i] = -1;
      }

    public static void setAry(int n)
      {
      obj = new Building[n];
      m_id = new int[n];
      for (int i = 0; i < n; i++)
        obj[i] = new Building();
      }

    public static void setAry_type(sbyte[] a)
      {
      for (int i = 0; i < Math.Min(obj.Length, a.Length); i++)
        obj[i].m_type = a[i];
      }

    public static void setAry_my(short[] a)
      {
      for (int i = 0; i < Math.Min(obj.Length, a.Length); i++)
        obj[i].m_my = a[i];
      }

    public static void setAry_mx(short[] a)
      {
      for (int i = 0; i < Math.Min(obj.Length, a.Length); i++)
        obj[i].m_mx = a[i];
      }

    public static int size()
      {
      return obj.Length;
      }

    public static byte isValid(int i)
      {
      return (byte)(i >= 0 && i < obj.Length && obj[i].m_my >= 0
          && Map.getTyp(obj[i].m_my, obj[i].m_mx) == obj[i].m_type ? 1 : 0);
      }

    /// <summary>
    /// Stores the building (the cell already has type t) in the slot of the record at that cell,
    /// else the first free or stale slot, else a new one, and returns the slot.
    /// </summary>
    public static int add(int my, int mx, int t, int id, int owner)
      {
      int a = find(my, mx);
      for (int i = 0; a < 0 && i < obj.Length; i++)
        if (isValid(i) == 0)
          a = i;
      if (a < 0)
        a = obj.Length;
      add_main(my, mx, t, id, owner, a);
      return a;
      }

    /// <summary>
    /// Stores the building in slot a; owner 0 is the player, -1 the town.
    /// </summary>
    public static void add_main(int my, int mx, int t, int id, int owner, int a)
      {
      if (a >= obj.Length)
        resize(a + 1);
      obj[a].m_type = (sbyte)t;
      obj[a].m_my = (short)my;
      obj[a].m_mx = (short)mx;
      m_id[a] = id;
      if (owner >= 0)
        Property.add(a);
      else
        Property.remove(a);
      }

    public static void remove(int my, int mx)
      {
      int i = find(my, mx);
      if (i < 0)
        return;
      obj[i].m_my = -1;
      Property.remove(i);
      }

    public static byte isOwner(int my, int mx)
      {
      return Property.contains(searchIndex(my, mx));
      }

    public static int searchIndex(int my, int mx)
      {
      int i = find(my, mx);
      return isValid(i) != 0 ? i : -1;
      }

    /// <summary>
    /// The slot of any record at the cell, or -1.
    /// </summary>
    static int find(int my, int mx)
      {
      for (int i = 0; i < obj.Length; i++)
        if (obj[i].m_my == my && obj[i].m_mx == mx)
          return i;
      return -1;
      }

    public static int nextHouse()
      {
      return next(ref m_iNH, 25);
      }

    public static int nextOffice()
      {
      return next(ref m_iNO, 37);
      }

    /// <summary>
    /// Moves the cursor c on to the next valid building of type t..t+11 and returns it, or -1.
    /// </summary>
    static int next(ref int c, int t)
      {
      for (int k = 0; k < obj.Length; k++)
        {
        c = (c + 1) % obj.Length;
        if (isValid(c) != 0 && obj[c].m_type >= t && obj[c].m_type <= t + 11)
          return c;
        }
      return -1;
      }
  }
