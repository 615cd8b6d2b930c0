/// <summary>
/// The program's own globals beside the Windows functions of stubs/Module1.*.
/// </summary>
internal static unsafe partial class Module1
  {
    /// <summary>
    /// The rendering context, made current by Main before the game class exists.
    /// </summary>
    public static void* g_hRC;
  }
