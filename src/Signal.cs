using System;

/// <summary>
/// Signals: 0 stop, 5 proceed, -1 a free slot. Signal s belongs to Antenna s (same id); where it
/// stands and what it guards is in Heisoku. Bunki.renewSignal sets the aspects.
/// </summary>
internal static class Signal
  {
    public static sbyte[] m_st;

    public static void resize(int n)
      {
      m_st = Rail.grow(m_st, n, (sbyte)-1);
      }
  }
