using System;

/// <summary>
/// Car records of the trains.
/// </summary>
internal static class Train_rs
  {
    public static short[] m_ac;

    public static int[] m_ari;

    public static int[] m_arp;

    public static short[] m_gym;

    public static int[] m_az;

    public static int[] m_ay;

    public static int[] m_ax;

    public static void resize(int n)
      {
      throw new NotImplementedException();
      }
  }
