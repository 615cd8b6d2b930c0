using System;

/// <summary>
/// The destination slots of each block.
/// </summary>
internal static partial class Block
  {
    public static short[] m_swaDH;

    public static short[] m_swaDO;

    public static void restore()
      {
      throw new NotImplementedException();
      }

    public static int getDestination(int bi, int kind)
      {
      throw new NotImplementedException();
      }

    public static void eraseDestiantion(int d)
      {
      throw new NotImplementedException();
      }

    public static int getDestinationH(int bi)
      {
      throw new NotImplementedException();
      }

    public static void setDestinationH(int bi, int v)
      {
      throw new NotImplementedException();
      }

    public static int getDestinationIdxH(int bi)
      {
      throw new NotImplementedException();
      }

    public static int getDestinationO(int bi)
      {
      throw new NotImplementedException();
      }

    public static void setDestinationO(int bi, int v)
      {
      throw new NotImplementedException();
      }

    public static int getDestinationIdxO(int bi)
      {
      throw new NotImplementedException();
      }
  }
