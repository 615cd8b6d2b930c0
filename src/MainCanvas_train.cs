using System;

/// <summary>
/// Train, station and timetable windows.
/// </summary>
internal partial class MainCanvas
  {
    public void createTrainList()
      {
      throw new NotImplementedException();
      }

    public void putTrainList()
      {
      throw new NotImplementedException();
      }

    public void putBuyTrainList()
      {
      throw new NotImplementedException();
      }

    public void putTrainPrm()
      {
      throw new NotImplementedException();
      }

    public void putStationState(int iWnd, int st)
      {
      throw new NotImplementedException();
      }

    public void putFormState()
      {
      throw new NotImplementedException();
      }

    public void putDiaData(sbyte[] dd, int off)
      {
      throw new NotImplementedException();
      }

    public void setWndFormDia()
      {
      throw new NotImplementedException();
      }

    public void setWndBunkiDia()
      {
      throw new NotImplementedException();
      }

    public void createTrainClr(int typ, int c)
      {
      throw new NotImplementedException();
      }
  }
