using System;

/// <summary>
/// Groups of people on their way to a destination.
/// </summary>
internal class Traveler
  {
    public static Traveler[] obj;

    public static int m_max;

    public static int m_timesc;

    public short m_swDI;

    public short m_swNP;

    public sbyte m_sbDTI;

    public sbyte m_sbTRI;

    public int m_sdwFT;

    public int[] getRYX()
      {
      throw new NotImplementedException();
      }

    public static void resize(int n)
      {
      throw new NotImplementedException();
      }

    public static void setAry(int n)
      {
      throw new NotImplementedException();
      }

    public static void setAry_DI(short[] a)
      {
      throw new NotImplementedException();
      }

    public static void setAry_DTI(sbyte[] a)
      {
      throw new NotImplementedException();
      }

    public static void setAry_TRI(sbyte[] a)
      {
      throw new NotImplementedException();
      }

    public static void setAry_FT(int[] a)
      {
      throw new NotImplementedException();
      }

    public static void setAry_NP(short[] a)
      {
      throw new NotImplementedException();
      }

    public static int[] takeTrain(int n)
      {
      throw new NotImplementedException();
      }

    public static int[] getTakeTrainList(int n)
      {
      throw new NotImplementedException();
      }

    public static byte isUseDestination(int d)
      {
      throw new NotImplementedException();
      }

    public static void remove_Station(int st)
      {
      throw new NotImplementedException();
      }

    public static void setTrainNonPlacement_RZYX(int z, int y, int x)
      {
      throw new NotImplementedException();
      }
  

    public static int add(int di, int np, int ft)
      {
      throw new NotImplementedException();
      }

    public static void advance(int ms)
      {
      throw new NotImplementedException();
      }
  }
