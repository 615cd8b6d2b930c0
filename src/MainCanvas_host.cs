using System;

/// <summary>
/// Resources the host provides: the bitmaps and the file dialog.
/// </summary>
internal partial class MainCanvas
  {
    public void readBMP()
      {
      throw new NotImplementedException();
      }

    public static unsafe int openFile(sbyte* fn, sbyte* filter, uint maxFile, uint flags, int save)
      {
      throw new NotImplementedException();
      }
  }
