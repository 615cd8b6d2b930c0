/// <summary>
/// Files the game writes (save games).
/// </summary>
internal partial class Connector
  {
    /// <summary>
    /// Creates or empties the file; null when it cannot be opened, so writes fall back to the
    /// stream's buffer.
    /// </summary>
    public static unsafe void* CreateFile_write(sbyte* path)
      {
      void* h = Module1.CreateFileA(path, Module1.GENERIC_WRITE, 0, null, 2, 0x80, null);
      return h == (void*)-1 ? null : h;
      }
  }
