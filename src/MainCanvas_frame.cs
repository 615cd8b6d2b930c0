internal partial class MainCanvas
  {
    /// <summary>
    /// The window itself, so that Frame.getHeight() reads this frame's size.
    /// </summary>
    public Frame Frame
      {
      get { return this; }
      }
  }
