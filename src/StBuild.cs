using System;

/// <summary>
/// Station buildings in an obj[] table.
/// </summary>
internal class StBuild
  {
    public static StBuild[] obj;

    public short m_st;

    public short m_my;

    public short m_mx;

    public short m_gym;

    public static int size()
      {
      throw new NotImplementedException();
      }

    public static byte isValid(int sb)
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

    public static void setAry_st(short[] a)
      {
      throw new NotImplementedException();
      }

    public static void setAry_my(short[] a)
      {
      throw new NotImplementedException();
      }

    public static void setAry_mx(short[] a)
      {
      throw new NotImplementedException();
      }

    public static void setAry_gym(short[] a)
      {
      throw new NotImplementedException();
      }

    public static long getCost()
      {
      throw new NotImplementedException();
      }
  }
