using System;

/// <summary>
/// Textures made from BMP files.
/// </summary>
internal partial class Object3D
  {
    public static Texture createInstance(InputStream @is, int[] size, int[] opt)
      {
      throw new NotImplementedException();
      }
  }
