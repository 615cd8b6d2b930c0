using System;

/// <summary>
/// Painting the map: the 2D views, the quarter views and 3D, the whole map and the sketch.
/// </summary>
internal partial class MainCanvas
  {
    /// <summary>
    /// Draws the map part of a frame in states 14, 15 and 17; execPaint draws the windows over it.
    /// </summary>
    public void paintMap(Graphics g)
      {
      throw new NotImplementedException();
      }

    /// <summary>
    /// Lets the player pick a BMP and shows it under the map (CFCSketch).
    /// </summary>
    public void loadSketch()
      {
      throw new NotImplementedException();
      }
  }
