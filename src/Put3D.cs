using System;

/// <summary>
/// The window of 800-R chunks drawn in 3D.
/// </summary>
internal static class Put3D
  {
    public static void init(int chunk, int a, int b)
      {
      throw new NotImplementedException();
      }

    public static void setCYX(int ry, int rx)
      {
      throw new NotImplementedException();
      }

    public static void setScope(int n)
      {
      throw new NotImplementedException();
      }

    public static void deleteObject(int by, int bx)
      {
      throw new NotImplementedException();
      }
  }
