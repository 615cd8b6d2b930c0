using System;

/// <summary>
/// Route segments between two cells.
/// </summary>
internal static class Route
  {
    public static short[] m_sw;

    public static int m_max;

    public static int m_timesc;

    public static void resize(int n)
      {
      throw new NotImplementedException();
      }

    public static int add(int fy, int fx, int ty, int tx)
      {
      throw new NotImplementedException();
      }

    public static void remove(int r)
      {
      throw new NotImplementedException();
      }
  }
