/*
 * Drives the host window through the Game helpers: it starts a game, passes a key press to the
 * scan state, and checks that 2D and 3D drawing done between lock and unlock reaches the window
 * image that Game.image reads back.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

[Collection("game")]
public class HostTests
  {
    [Fact]
    public void StartPassesKeysToTheScanAndGLFramesToTheWindow()
      {
      MainCanvas mc = Game.start();
      Assert.Equal(16, mc.m_fontM.getHeight());
      Game.press(mc, Keys.F1);
      // F1 is key 1 of the keypad mask, slot 11 of m_scanKey; it was down for one tick.
      Assert.Equal(0, MainCanvas.m_swaKey[11]);
      Graphics g = mc.getGraphics();
      new Graphics3D(0, 0, 0);
      g.@lock();
      mc.m_tug.m_g = g;
      mc.m_tug.setColor(0x00ff00);
      g.fillRect(10, 20, 30, 40);
      g.unlock(1);
      Bitmap b = Game.image(mc);
      // fillRect(10, 20, 30, 40) covers x 10 to 39 and y 20 to 59, so (25, 40) lies inside the
      // rectangle and (5, 5) lies outside it.
      Assert.Equal(Color.FromArgb(255, 0, 255, 0), b.GetPixel(25, 40));
      Assert.NotEqual(Color.FromArgb(255, 0, 255, 0), b.GetPixel(5, 5));
      // A frame of more than 500 rectangles still shows the last one.
      g.@lock();
      for (int i = 0; i < 600; i++)
        g.fillRect(100, 100, 2, 2);
      mc.m_tug.setColor(0x0000ff);
      g.fillRect(10, 20, 30, 40);
      g.unlock(1);
      // The blue rectangle drawn after the 600 small ones must replace the green one at (25, 40).
      Assert.Equal(Color.FromArgb(255, 0, 0, 255), Game.image(mc).GetPixel(25, 40));
      }

    [Fact]
    public void Graphics3DDrawsWithoutColourArraysAndBlendsTriangles()
      {
      MainCanvas mc = Game.start();
      Graphics g = mc.getGraphics();
      g.@lock();
      Graphics3D g3 = new Graphics3D(0, 0, 1);
      g3.setParallelView(800, 600);
      // A line and a blended quad without colours, and a blended red triangle, over blue.
      Primitive l = new Primitive(2, 0, 1), q = new Primitive(4, 0, 1), t = new Primitive(3, 2048, 1);
      new[] { -300, 0, -100, -200, 0, -100 }.CopyTo(l.getVertexArray(), 0);
      new[] { -200, -200, -100, -100, -200, -100, -100, -100, -100, -200, -100, -100 }.CopyTo(q.getVertexArray(), 0);
      new[] { 0, 0, -100, 200, 0, -100, 0, 200, -100 }.CopyTo(t.getVertexArray(), 0);
      t.getColorArray()[0] = 0xff0000;
      foreach (Primitive p in new[] { q, t })
        {
        p.setBlendMode(32);
        p.setTransparency(50);
        }
      foreach (Primitive p in new[] { l, q, t })
        g3.renderObject3D(p, null);
      g.unlock(1);
      Bitmap b = Game.image(mc);
      Color c = b.GetPixel(250, 450), d = b.GetPixel(450, 250);
      // Half transparency mixes each channel about halfway, near 128: at c the colourless quad
      // leaves blue at 255, and at d the red triangle halves both red and blue.
      Assert.InRange(c.R, 120, 135);
      Assert.Equal(255, c.B);
      Assert.InRange(d.R, 120, 135);
      Assert.InRange(d.B, 120, 135);
      }
  }
