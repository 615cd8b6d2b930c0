using System;

/// <summary>
/// Travellers.
/// </summary>
internal partial class MainCanvas
  {
    public int createTraveler(int di, int p, int ha)
      {
      throw new NotImplementedException();
      }

    public void putTravelerPrm()
      {
      throw new NotImplementedException();
      }
  }
