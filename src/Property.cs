using System;

/// <summary>
/// The buildings the player owns.
/// </summary>
internal static class Property
  {
    public static short[] m_bi;

    public static void resize(int n)
      {
      throw new NotImplementedException();
      }
  

    public static void add(int bi)
      {
      throw new NotImplementedException();
      }

    public static void remove(int bi)
      {
      throw new NotImplementedException();
      }

    public static byte contains(int bi)
      {
      throw new NotImplementedException();
      }
  }
