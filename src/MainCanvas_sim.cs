using System;

/// <summary>
/// The simulation step and game time.
/// </summary>
internal partial class MainCanvas
  {
    public int nextFrame(int ticks, byte mode)
      {
      throw new NotImplementedException();
      }

    public void changeStop()
      {
      throw new NotImplementedException();
      }

    public void upSpeed()
      {
      throw new NotImplementedException();
      }

    public void downSpeed()
      {
      throw new NotImplementedException();
      }
  }
