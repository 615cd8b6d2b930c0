using System;

/// <summary>
/// Houses (25..36) and offices (37..48) in an obj[] table.
/// </summary>
internal class Building
  {
    public static Building[] obj;

    public static int[] m_id;

    public sbyte m_type;

    public short m_my;

    public short m_mx;

    public int getRY()
      {
      throw new NotImplementedException();
      }

    public int getRX()
      {
      throw new NotImplementedException();
      }

    public static void init()
      {
      throw new NotImplementedException();
      }

    public static void clearDL()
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

    public static void setAry_type(sbyte[] a)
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

    public static int size()
      {
      throw new NotImplementedException();
      }

    public static byte isValid(int i)
      {
      throw new NotImplementedException();
      }

    public static int add(int my, int mx, int t, int id, int owner)
      {
      throw new NotImplementedException();
      }

    public static void add_main(int my, int mx, int t, int id, int owner, int a)
      {
      throw new NotImplementedException();
      }

    public static void remove(int my, int mx)
      {
      throw new NotImplementedException();
      }

    public static byte isOwner(int my, int mx)
      {
      throw new NotImplementedException();
      }

    public static int searchIndex(int my, int mx)
      {
      throw new NotImplementedException();
      }

    public static int nextHouse()
      {
      throw new NotImplementedException();
      }

    public static int nextOffice()
      {
      throw new NotImplementedException();
      }
  }
