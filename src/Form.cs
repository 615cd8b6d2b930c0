using System;

/// <summary>
/// Stopping places on platforms, each with a timetable of 144 ten-minute slots.
/// </summary>
internal static class Form
  {
    public static short[] m_st;

    public static sbyte[] m_no;

    public static sbyte[] m_DD;

    public static void resize(int n)
      {
      throw new NotImplementedException();
      }

    public static int[] searchIndex(int y, int x)
      {
      throw new NotImplementedException();
      }
  

    public static int add(int st)
      {
      throw new NotImplementedException();
      }

    public static void remove(int fo)
      {
      throw new NotImplementedException();
      }

    public static byte isValid(int fo)
      {
      throw new NotImplementedException();
      }

    public static int size()
      {
      throw new NotImplementedException();
      }
  }
