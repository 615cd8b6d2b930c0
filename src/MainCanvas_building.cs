using System;

/// <summary>
/// Building and road models.
/// </summary>
internal partial class MainCanvas
  {
    public void setPrimitiveBuilding(byte nor)
      {
      throw new NotImplementedException();
      }

    public Primitive createPrimitive(int t, int type)
      {
      throw new NotImplementedException();
      }
  }
