using System;

/// <summary>
/// Signals: 0 stop, 5 proceed.
/// </summary>
internal static class Signal
  {
    public static sbyte[] m_st;

    public static void resize(int n)
      {
      throw new NotImplementedException();
      }
  }
