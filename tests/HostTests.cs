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
      Assert.Equal(Color.FromArgb(255, 0, 255, 0), b.GetPixel(25, 40));
      Assert.NotEqual(Color.FromArgb(255, 0, 255, 0), b.GetPixel(5, 5));
      }
  }
