using System;

/// <summary>
/// Stations: position, name and passenger counters.
/// </summary>
internal static class Station
  {
    public static short[] m_y;

    public static short[] m_x;

    public static int[] m_PDH;

    public static int[] m_PDO;

    public static int[] m_PLM;

    public static int[] m_PTM;

    public static sbyte[] m_sName;

    public static int m_max;

    public static int size()
      {
      throw new NotImplementedException();
      }

    public static void resize(int n)
      {
      throw new NotImplementedException();
      }

    public static byte isValid(int st)
      {
      throw new NotImplementedException();
      }

    public static byte isYard(int st)
      {
      throw new NotImplementedException();
      }

    public static int addStBuild(byte yard, int my, int mx, int st, int ym)
      {
      throw new NotImplementedException();
      }

    public static int removeStBuild(int my, int mx)
      {
      throw new NotImplementedException();
      }

    public static int searchStIndex_myx(int my, int mx)
      {
      throw new NotImplementedException();
      }

    public static int[] getStList(int my, int mx, int r)
      {
      throw new NotImplementedException();
      }

    public static J_String getName(int st)
      {
      throw new NotImplementedException();
      }
  

    public static int add(byte yard, int my, int mx)
      {
      throw new NotImplementedException();
      }

    public static void checkRemove(int st)
      {
      throw new NotImplementedException();
      }
  }
