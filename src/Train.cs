using System;

/// <summary>
/// Trains, one slot a row of the train list.
/// </summary>
internal class Train
  {
    public static int m_max;

    public static int m_timesc;

    public static int[] m_BuyColor;

    public static J_String[] m_sSpecName;

    public static Train[] obj;

    public sbyte m_rc;

    public short m_rs;

    public static short[] m_n;

    public static short[] m_re;

    public static short[] m_NF;

    public static int[] m_NP;

    public static sbyte[] m_di;

    public static int[] m_SP;

    public static sbyte[] m_ac;

    public static long[] m_lLastMS;

    public static sbyte[] m_Typ;

    public static int[] m_Clr;

    public static long[] m_IncomeD;

    public static long[] m_IncomeM;

    public static long[] m_IncomeY;

    public static short[] m_DiaIdx;

    public static short[] m_aDiaFo;

    public static int[] m_aDiaAr;

    public static int[] m_aDiaLe;

    public static sbyte[] m_sName;

    public static int[] m_iNextCount;

    public static void init()
      {
      throw new NotImplementedException();
      }

    public static void resize(int n)
      {
      throw new NotImplementedException();
      }

    public static int size()
      {
      throw new NotImplementedException();
      }

    public static void setAry(int n)
      {
      throw new NotImplementedException();
      }

    public static void setAry_rc(sbyte[] a)
      {
      throw new NotImplementedException();
      }

    public static void setAry_rs(short[] a)
      {
      throw new NotImplementedException();
      }

    public static byte isValid(int t)
      {
      throw new NotImplementedException();
      }

    public static byte isArrange(int t)
      {
      throw new NotImplementedException();
      }

    public static byte isYard(int t)
      {
      throw new NotImplementedException();
      }

    public static byte isTestRun(int t)
      {
      throw new NotImplementedException();
      }

    public static int add(int num, int typ, int com, int ym)
      {
      throw new NotImplementedException();
      }

    public static void sell(int t)
      {
      throw new NotImplementedException();
      }

    public static int getPrice(int typ)
      {
      throw new NotImplementedException();
      }

    public static long getValue(int t, int ym)
      {
      throw new NotImplementedException();
      }

    public static int getTakeRate(int t)
      {
      throw new NotImplementedException();
      }

    public static int getMaxSP_km(int t)
      {
      throw new NotImplementedException();
      }

    public static int getMaxSP_um(int t)
      {
      throw new NotImplementedException();
      }

    public static int getAcceleration(int t)
      {
      throw new NotImplementedException();
      }

    public static int researchNextCount(int ft)
      {
      throw new NotImplementedException();
      }

    public static byte advance(int t, int d)
      {
      throw new NotImplementedException();
      }

    public static void leave(int t, int weekMs)
      {
      throw new NotImplementedException();
      }

    public static void searchForm_setNP(int t, int fo)
      {
      throw new NotImplementedException();
      }

    public static void searchForm_checkBD(int t, int margin)
      {
      throw new NotImplementedException();
      }

    public static void moveRail(int t, int rb)
      {
      throw new NotImplementedException();
      }

    public static void setRail(int t, int z, int y, int x, int vy, int vx)
      {
      throw new NotImplementedException();
      }

    public static void setNonPlacement_Rail(int[] list)
      {
      throw new NotImplementedException();
      }

    public static void renewHeisoku()
      {
      throw new NotImplementedException();
      }

    public static int[] searchRoute(int fromSt, int toSt)
      {
      throw new NotImplementedException();
      }

    public static int getRSIndex(int t, int car)
      {
      throw new NotImplementedException();
      }

    public static int getRY(int t, int car)
      {
      throw new NotImplementedException();
      }

    public static int getRX(int t, int car)
      {
      throw new NotImplementedException();
      }

    public static int getRZ(int t, int car)
      {
      throw new NotImplementedException();
      }

    public static int getRCY(int t, int car)
      {
      throw new NotImplementedException();
      }

    public static int getRCX(int t, int car)
      {
      throw new NotImplementedException();
      }
  }
