using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// Tests that start the game share its process-wide state, so they run one at a time.
/// </summary>
[CollectionDefinition("game", DisableParallelization = true)]
public class GameCollection
  {
  }

/// <summary>
/// Starts the game as Main does (under Xvfb) and drives it as the window would: ticks of a given
/// length, key and mouse events through the window's own handlers, painting into the window image.
/// </summary>
internal static class Game
  {
    public static MainCanvas start(params string[] args)
      {
      return Program.start(args);
      }

    /// <summary>
    /// A new game from the title menu (New game, row: 0 towns, 1 demo line, 2 empty map), in play
    /// once its pre-run is over.
    /// </summary>
    public static MainCanvas play(int row = 1)
      {
      MainCanvas mc = start();
      mc.execCmd(1001, row);
      for (int i = 0; i < 400 && mc.m_iState != 17; i++)
        tick(mc);
      Assert.Equal(17, mc.m_iState);
      return mc;
      }

    public static void tick(MainCanvas mc, int n = 1, int ms = 40)
      {
      for (int i = 0; i < n; i++)
        {
        Application.DoEvents();
        mc.m_dwLastRefresh = Module1.timeGetTime() - (uint)ms;
        mc.tick();
        }
      }

    private static void call(MainCanvas mc, string name, EventArgs e)
      {
      typeof(MainCanvas).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mc, new object[] { e });
      }

    /// <summary>
    /// Presses the key for one tick, then releases it for one tick.
    /// </summary>
    public static void press(MainCanvas mc, Keys k)
      {
      call(mc, "OnKeyDown", new KeyEventArgs(k));
      tick(mc);
      call(mc, "OnKeyUp", new KeyEventArgs(k));
      tick(mc);
      }

    public static void click(MainCanvas mc, int y, int x, MouseButtons b = MouseButtons.Left)
      {
      call(mc, "OnMouseDown", new MouseEventArgs(b, 1, x, y, 0));
      tick(mc);
      call(mc, "OnMouseUp", new MouseEventArgs(b, 1, x, y, 0));
      tick(mc);
      }

    /// <summary>
    /// Paints one frame and returns the window's image.
    /// </summary>
    public static Bitmap paint(MainCanvas mc)
      {
      mc.paint(mc.getGraphics());
      return image(mc);
      }

    public static unsafe Bitmap image(MainCanvas mc)
      {
      return ((Module1.Dc)Handles.get(mc.m_gl.m_hDC)).m_image;
      }

    /// <summary>
    /// Types text into the open text entry and presses Enter.
    /// </summary>
    public static void type(MainCanvas mc, string text)
      {
      TextBox t = (TextBox)mc.Controls[mc.Controls.Count - 1];
      t.Text = text;
      typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(t, new object[] { new KeyEventArgs(Keys.Enter) });
      tick(mc);
      }
  }
