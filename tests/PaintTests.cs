using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// The map as each view paints it, in a game started with the demo line (track, stations, a train).
/// </summary>
[Collection("game")]
public class PaintTests
  {
    /// <summary>
    /// Picks the given rows of the open menu and of each menu it opens, with the arrow keys and
    /// Enter.
    /// </summary>
    private static void choose(MainCanvas mc, params int[] rows)
      {
      foreach (int r in rows)
        {
        int w = mc.m_iaStack[mc.m_iStack - 1];
        while (TUWnd2.m_ia2Pos[w] != r)
          Game.press(mc, TUWnd2.m_ia2Pos[w] < r ? Keys.Down : Keys.Up);
        Game.press(mc, Keys.Enter);
        }
      }

    /// <summary>
    /// In play: Esc opens the command menu; Function is its row 6.
    /// </summary>
    private static void function(MainCanvas mc, params int[] rows)
      {
      Game.press(mc, Keys.Escape);
      choose(mc, 6);
      choose(mc, rows);
      while (mc.m_iStack > 0)
        Game.press(mc, Keys.Escape);
      }

    private static void send(MainCanvas mc, string name, EventArgs e)
      {
      typeof(MainCanvas).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mc, new object[] { e });
      Game.tick(mc);
      }

    /// <summary>
    /// The frame after the next tick (which renews the put area once the last frame is
    /// painted), as 0xRRGGBB pixels.
    /// </summary>
    private static int[,] show(MainCanvas mc)
      {
      Game.paint(mc);
      mc.m_bRepaint = 1;
      Game.tick(mc);
      Bitmap b = Game.paint(mc);
      int[,] a = new int[b.Width, b.Height];
      System.Drawing.Imaging.BitmapData d = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
      int[] row = new int[b.Width];
      for (int y = 0; y < b.Height; y++)
        {
        System.Runtime.InteropServices.Marshal.Copy(d.Scan0 + y * d.Stride, row, 0, b.Width);
        for (int x = 0; x < b.Width; x++)
          a[x, y] = row[x] & 0xffffff;
        }
      b.UnlockBits(d);
      return a;
      }

    private static int diff(int[,] a, int[,] b)
      {
      int n = 0;
      for (int y = 0; y < a.GetLength(1); y++)
        for (int x = 0; x < a.GetLength(0); x++)
          n += a[x, y] != b[x, y] ? 1 : 0;
      return n;
      }

    private static Point screen(MainCanvas mc, int ry, int rx)
      {
      return new Point(mc.getSXfromRX(rx), mc.getPYfromRY(ry));
      }

    [Fact]
    public void BrowsingMovesThePictureWithZoomDragAndRotation()
      {
      MainCanvas mc = Game.play();
      function(mc, 0, 1);
      // Half a cell behind the cursor the line starts and no train stands: in 2D the centre of
      // the track there is the black core of the rail.
      int ry = Rail.m_iFY[0], rx = (Rail.m_iFX[0] + mc.m_sdwa[14]) / 2;
      Point p0 = screen(mc, ry, rx);
      Assert.Equal(0, show(mc)[p0.X, p0.Y]);
      send(mc, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
      Point p1 = screen(mc, ry, rx);
      Assert.NotEqual(p0, p1);
      Assert.Equal(0, show(mc)[p1.X, p1.Y]);
      send(mc, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 300, 300, 0));
      send(mc, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 340, 330, 0));
      send(mc, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 340, 330, 0));
      Point p2 = screen(mc, ry, rx);
      Assert.InRange(p2.X - p1.X, 39, 41);
      Assert.InRange(p2.Y - p1.Y, 29, 31);
      Assert.Equal(0, show(mc)[p2.X, p2.Y]);
      function(mc, 0, 2);
      int[,] a = show(mc);
      Game.press(mc, Keys.F8);
      int[,] b = show(mc);
      Game.press(mc, Keys.Up);
      int[,] c = show(mc);
      Assert.InRange(diff(a, b), 5000, 480000);
      Assert.InRange(diff(b, c), 5000, 480000);
      }

    [Fact]
    public void EachViewModeHasItsOwnPicture()
      {
      MainCanvas mc = Game.play();
      int ry = Rail.m_iFY[0], rx = (Rail.m_iFX[0] + mc.m_sdwa[14]) / 2;
      // Key 6 cycles QV2 -> 3D -> simple 2D -> 2D -> QV2; the Screen setting gives the lit QV3.
      int[][,] v = new int[6][,];
      for (int i = 0; i < 4; i++)
        {
        Game.press(mc, Keys.F6);
        v[mc.m_sba[5]] = show(mc);
        Point p = screen(mc, ry, rx);
        if (mc.m_sba[5] < 2)
          Assert.Equal(mc.m_sba[5] == 0 ? 0xffffff : 0, v[mc.m_sba[5]][p.X, p.Y]);
        }
      // Zoomed in, the ground of the put area still reaches the corners of the quarter view.
      for (int i = 0; i < 4; i++)
        Game.press(mc, Keys.F4);
      int[,] z = show(mc);
      Assert.True(z[1, 598] != 0xcce6ff && z[798, 598] != 0xcce6ff);
      function(mc, 0, 3);
      v[3] = show(mc);
      mc.m_iTrainIdx = 0;
      mc.startTrainView(1);
      mc.setCursorTrain();
      v[5] = show(mc);
      for (int i = 0; i < 6; i++)
        for (int j = i + 1; j < 6; j++)
          Assert.InRange(diff(v[i], v[j]), 5000, 480000);
      // The quarter view's ground is unlit field green; lit, it is shaded; ahead of the train
      // the sky shows above the horizon.
      Assert.Contains(0x225511, v[2].Cast<int>());
      Assert.DoesNotContain(0x225511, v[3].Cast<int>());
      Assert.Equal(0xcce6ff, v[5][400, 100]);
      }

    [Fact]
    public void WholeMapShowsTheTownsAndFollowsTheView()
      {
      MainCanvas mc = Game.play();
      function(mc, 0, 5);
      Assert.Equal(1, mc.m_bPutMap);
      int[,] a = show(mc);
      int h = 400 - Map.m_mx / 2, k = 300 + Map.m_my / 2 - 1, my = 0, mx = 0;
      while (mc.getMapTyp(my, mx) < 25 || mc.getMapTyp(my, mx) > 36)
        if (++mx == Map.m_mx)
          {
          mx = 0;
          my++;
          }
      Assert.Equal(0xbbbbff, a[h + mx, k - my]);
      // The frame of the view is drawn around the cursor and moves with it.
      int x0 = h + mc.m_swa[5] - mc.getPutSizeX() / 2;
      Game.press(mc, Keys.Right);
      int x1 = h + mc.m_swa[5] - mc.getPutSizeX() / 2, y = k - mc.m_swa[4];
      Assert.True(x1 > x0);
      a = show(mc);
      // Its right edge, where no town pixel covers it.
      int c = x1 + mc.getPutSizeX(), n = 0;
      for (int py = y - mc.getPutSizeY() / 2 + 1; py < y + mc.getPutSizeY() / 2; py++)
        if (mc.getMapTyp(k - py, c - h) == 4 && ++n > 0)
          Assert.Equal(0xffffff, a[c, py]);
      Assert.True(n > 0);
      }

    /// <summary>
    /// A building put up where the quarter view looks is drawn once its chunk is rebuilt.
    /// </summary>
    [Fact]
    public void AChangedCellIsRebuiltIn3D()
      {
      MainCanvas mc = Game.play(0);
      int[,] a = show(mc);
      int my = mc.m_swa[4] - 2, mx = mc.m_swa[5];
      while (mc.getMapTyp(my, mx) != 4)
        mx++;
      mc.constructBuilding(my, mx, 36, 0);
      Assert.InRange(diff(a, show(mc)), 200, 480000);
      }

    [Fact]
    public void TheSketchShowsUnderTheMapWithOutlinedCells()
      {
      MainCanvas mc = Game.play();
      function(mc, 0, 1);
      string fn = System.IO.Path.GetTempFileName();
      byte[] bmp = new byte[54 + 8 * 8 * 3];
      new byte[] { 66, 77 }.CopyTo(bmp, 0);
      BitConverter.GetBytes(54).CopyTo(bmp, 10);
      BitConverter.GetBytes(40).CopyTo(bmp, 14);
      BitConverter.GetBytes(8).CopyTo(bmp, 18);
      BitConverter.GetBytes(8).CopyTo(bmp, 22);
      BitConverter.GetBytes((short)1).CopyTo(bmp, 26);
      BitConverter.GetBytes((short)24).CopyTo(bmp, 28);
      for (int i = 54; i < bmp.Length; i += 3)
        new byte[] { 0xff, 0x66, 0x33 }.CopyTo(bmp, i);
      System.IO.File.WriteAllBytes(fn, bmp);
      // Answers the file dialog the way a player would: the name, then Open.
      Timer t = new Timer();
      t.Interval = 50;
      t.Tick += delegate
        {
        foreach (System.Windows.Forms.Form f in Application.OpenForms.Cast<System.Windows.Forms.Form>().ToArray())
          if (f.Text == "Open")
            {
            t.Stop();
            f.Controls.OfType<ComboBox>().First(b => b.Text == "").Text = fn;
            f.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
            }
        };
      t.Start();
      function(mc, 6, 0);
      System.IO.File.Delete(fn);
      Assert.Equal(1, mc.m_bPutSketch);
      int[,] a = show(mc);
      int my = mc.m_swa[4] - 2, mx = mc.m_swa[5];
      while (mc.getMapTyp(my, mx) != 4)
        mx++;
      int x = mc.getSXfromMX(mx), y = mc.getPYfromMY(my) - mc.m_iBlockSize + 1, s = mc.m_iBlockSize;
      Assert.Equal(0x3366ff, a[x + s / 2, y + s / 2]);
      Assert.Equal(0x3366ff, a[x + 1, y + 1]);
      function(mc, 4, 2);
      Assert.Equal(1, mc.m_sba[11]);
      a = show(mc);
      Assert.Equal(0x3366ff, a[x + s / 2, y + s / 2]);
      Assert.Equal(0x225511, a[x + 1, y + 1]);
      }

    [Fact]
    public void QuarterViewCentresOnTheCursorAtEveryMeshSize()
      {
      foreach (int m in new[] { 0, 2 })
        {
        MainCanvas mc = Game.start();
        TUWnd2.m_ia2Pos[mc.m_iWndTitleChoMeshSize] = m;
        mc.execCmd(1001, 0);
        Game.tick(mc, 3);
        mc.toQV3();
        Assert.Equal((long)mc.m_swa[4] * mc.m_swa[6] * 1000, mc.m_la[15]);
        Game.paint(mc);
        }
      }
  }
