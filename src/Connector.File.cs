using System;

/// <summary>
/// Files to write.
/// </summary>
internal partial class Connector
  {
    public static unsafe void* CreateFile_write(sbyte* path)
      {
      throw new NotImplementedException();
      }
  }
