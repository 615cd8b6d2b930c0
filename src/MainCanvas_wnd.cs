using System;

/// <summary>
/// The window fillers of the HUD, the formatters and the paint entry.
/// </summary>
internal partial class MainCanvas
  {
    public void execPaint(Graphics g)
      {
      throw new NotImplementedException();
      }

    public void setFund()
      {
      throw new NotImplementedException();
      }

    public void IntToString(ref J_String s, int v, int width, int pad)
      {
      throw new NotImplementedException();
      }

    public void IntToHex(ref J_String s, int v, int width, int pad)
      {
      throw new NotImplementedException();
      }

    public void LongToFundString(ref J_String s, long v, int width)
      {
      throw new NotImplementedException();
      }

    public void createTimeString(ref J_String a, int h, int m)
      {
      throw new NotImplementedException();
      }

    public void putDT()
      {
      throw new NotImplementedException();
      }

    public void putBalanceName()
      {
      throw new NotImplementedException();
      }

    public void putCoordinateR()
      {
      throw new NotImplementedException();
      }

    public void setWndCost(long cost)
      {
      throw new NotImplementedException();
      }
  }
