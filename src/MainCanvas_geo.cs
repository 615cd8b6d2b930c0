using System;

/// <summary>
/// Starting from geographic files: terrain XML, rails DXF, stations CSV.
/// </summary>
internal partial class MainCanvas
  {
    public unsafe void loadTopogr(sbyte* fn, int mode)
      {
      throw new NotImplementedException();
      }

    public unsafe void loadRail(sbyte* fn)
      {
      throw new NotImplementedException();
      }

    public unsafe void loadStation(sbyte* fn)
      {
      throw new NotImplementedException();
      }
  }
