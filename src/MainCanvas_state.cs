using System;

/// <summary>
/// What each tick does in each game state: the title menus, the new-game chain and, in play,
/// the modal windows, the command menus and the map cursor.
/// </summary>
internal partial class MainCanvas
  {
    /// <summary>
    /// Creates every window; Main calls it once the game class exists.
    /// </summary>
    public void initWnd()
      {
      throw new NotImplementedException();
      }

    public void execState(int ms)
      {
      throw new NotImplementedException();
      }
  }
