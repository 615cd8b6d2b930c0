using System.Drawing;
using System.Windows.Forms;
using Xunit;
using K = System.Windows.Forms.Keys;

[Collection("game")]
public class UiTests
  {
    static void Press(MainCanvas mc, params K[] k)
      {
      foreach (K a in k)
        Game.press(mc, a);
      }

    /// <summary>
    /// Through the title: Map options, Map size 256, back, New game, Empty map; then the chain
    /// 14, 16, 17.
    /// </summary>
    static MainCanvas Play()
      {
      MainCanvas mc = Game.start();
      Game.tick(mc);
      Press(mc, K.Down, K.Enter, K.Enter, K.Enter, K.Escape, K.Up, K.Enter, K.Up, K.Enter);
      for (int i = 0; i < 10 && mc.m_iState != 17; i++)
        Game.tick(mc);
      Assert.Equal(17, mc.m_iState);
      Assert.Equal(256, mc.m_swa[0]);
      Assert.Equal(0, mc.m_iStack);
      return mc;
      }

    int Top(MainCanvas mc)
      {
      return mc.m_iaStack[mc.m_iStack - 1];
      }

    [Fact]
    public void TitleScreenMenus()
      {
      MainCanvas mc = Game.start();
      Game.tick(mc);
      int w = mc.m_iWndTitleMenu;
      Assert.Equal(0, mc.m_iState);
      Assert.Equal(w, Top(mc));
      Bitmap b = Game.paint(mc);
      Assert.Equal(Color.FromArgb(0x20, 0x30, 0x50).ToArgb(), b.GetPixel(790, 590).ToArgb());
      // The highlight behind the space of "New game".
      Assert.Equal(Color.White.ToArgb(), b.GetPixel(TUWnd.m_iaX[w] + 2 + 3 * 8 + 4, TUWnd.m_iaY[w] + 10).ToArgb());
      Press(mc, K.Down, K.Down);
      Assert.Equal(2, TUWnd2.m_ia2Pos[w]);
      Press(mc, K.Up);
      Assert.Equal(1, TUWnd2.m_ia2Pos[w]);
      // One click on the Files row selects and opens it; Esc goes back.
      Game.click(mc, TUWnd.m_iaY[w] + 2 + 2 * 17 + 8, TUWnd.m_iaX[w] + 10);
      Assert.Equal(mc.m_iWndTitleSonotaB, Top(mc));
      Assert.Equal(2, TUWnd2.m_ia2Pos[w]);
      Press(mc, K.Escape);
      Assert.Equal(w, Top(mc));
      Press(mc, K.Escape);
      Assert.Equal(w, Top(mc));
      }

    [Fact]
    public void CommandTreeSetsTheTools()
      {
      MainCanvas mc = Play();
      // Esc on the idle map opens Cmd; Rail, Elevated, Grade, Up 1.
      Press(mc, K.Escape);
      Assert.Equal(mc.m_iWndCmd, Top(mc));
      Press(mc, K.Enter, K.Down, K.Enter);
      Assert.Equal(mc.m_iWndCRKouka, Top(mc));
      Assert.Equal(3, mc.m_iStack);
      Press(mc, K.Enter, K.Down, K.Enter);
      Assert.Equal(0, mc.m_iStack);
      Assert.Equal(1211, mc.m_iCmdNow);
      Assert.Equal(1, mc.m_iFT);
      Assert.Equal(1, mc.m_iCmdPrm);
      Assert.Equal(1, mc.m_bRailTyp);
      // The first Enter takes the first point, Esc drops it, a second Esc leaves the tool.
      Press(mc, K.Enter);
      Assert.Equal(mc.m_sdwa[13], mc.m_iFY);
      Press(mc, K.Escape);
      Assert.Equal(-1, mc.m_iFY);
      Assert.Equal(1211, mc.m_iCmdNow);
      Press(mc, K.Escape);
      Assert.Equal(0, mc.m_iCmdNow);
      Assert.Equal(0, mc.m_bRailTyp);
      // Menus reopen on the row last used: Rail, then Underground below Elevated.
      Press(mc, K.Escape, K.Enter, K.Down, K.Enter);
      Assert.Equal(1311, mc.m_iCmdNow);
      Assert.Equal(2, mc.m_iFT);
      }

    [Fact]
    public void SettingsChangeWhatTheCodeReads()
      {
      MainCanvas mc = Play();
      // Cmd, Function (row 6), Font, Small.
      Press(mc, K.Escape, K.Up, K.Up, K.Enter, K.Down, K.Enter, K.Up, K.Enter);
      Assert.Equal(2, mc.m_sba[16]);
      Assert.Equal(mc.m_fontT.getHeight(), mc.getFontSize());
      Assert.Equal(mc.m_fontT.getHeight(), TUWnd.m_iFS);
      Assert.Equal(mc.m_iWndCFunc, Top(mc));
      // Grid, Grid 25; Balance, Equity ratio.
      Press(mc, K.Down, K.Enter, K.Up, K.Enter, K.Escape, K.Down, K.Down, K.Down, K.Enter, K.Up, K.Enter);
      Assert.Equal(25, mc.m_swa[7]);
      Assert.Equal(2, mc.m_sba[18]);
      Assert.Equal("Equity", TUW_Text.m_sa[TUWnd.getText(mc.m_iWndFund, 0)].ToString());
      Assert.EndsWith("100%", TUW_Text.m_sa[TUWnd.getText(mc.m_iWndFund, 1)].ToString());
      }

    [Fact]
    public void QuitFromTheMenu()
      {
      MainCanvas mc = Play();
      // Cmd, Info (last row), Quit (last row), Yes.
      Press(mc, K.Escape, K.Up, K.Enter, K.Up, K.Enter);
      Assert.Equal(1, mc.m_bYesNo);
      Press(mc, K.Enter);
      Assert.True(mc.IsDisposed);
      }

    [Fact]
    public void ChoiceWindowOnTheMap()
      {
      MainCanvas mc = Play();
      mc.addRail(0, 8, 60, 4050, 4000, 60, 4050, 5000);
      int fb = mc.constructFoBuild(0, 60, 4050, 4200, 60, 4050, 4500);
      int st = Form.m_st[FoBuild.m_fo[fb]];
      mc.m_sdwa[13] = 4050;
      mc.m_sdwa[14] = 4300;
      Press(mc, K.Enter);
      Assert.Equal(1, mc.m_bWndChoice);
      Assert.Equal(new[] { 2, FoBuild.m_fo[fb], 3, st }, mc.m_iaChoiceWnd);
      Assert.Equal(-1, TUWnd.getText(mc.m_iWndChoice, 2));
      // The station row opens the station dialog; cancel closes it.
      Press(mc, K.Down, K.Enter);
      Assert.Equal(0, mc.m_bWndChoice);
      Assert.Equal(1, mc.m_bStation);
      Assert.Equal(2, mc.m_sba[2] & 2);
      Press(mc, K.Escape);
      Assert.Equal(0, mc.m_bStation);
      Assert.Equal(0, mc.m_sba[2] & 2);
      // Nothing at the cursor, no window.
      mc.m_sdwa[13] = mc.m_sdwa[14] = 100;
      Press(mc, K.Enter);
      Assert.Equal(0, mc.m_bWndChoice);
      }

    [Fact]
    public void WindowsLayOutTheirTextsAndKeepTheSelection()
      {
      TUWnd2.init();
      TUWnd2._wm_size(600, 800, 12);
      // Fitted menu 2 font units from the left; a fixed box on the far edges.
      int w = TUWnd2.add(-24, -24, 0x2000, 0x2000, 0);
      int b = TUWnd2.add(-(0x1000 | 12), -0x1000, 13 * 2 + 4, 120, 0);
      TUWnd.setString(w, 2, new J_String("Quit"));
      Assert.Equal(3, TUWnd.m_iaN[w]);
      Assert.Equal(-1, TUWnd.getText(w, 3));
      Assert.Equal(24, TUWnd.m_iaY[w]);
      Assert.Equal(2 + 2 * 13 + 2 + 13, TUWnd.m_iaH[w]);
      Assert.Equal(2 + 4 * 6 + 2, TUWnd.m_iaV[w]);
      Assert.Equal(2, (TUWnd2.m_iaVW[b] & 4095) / 13);
      Assert.Equal(600 - 30 - 12, TUWnd.m_iaY[b]);
      Assert.Equal(800 - 120, TUWnd.m_iaX[b]);
      // Row 2 of w, and a text placed off the row grid in b.
      Assert.Equal(2, TUWnd2.searchTextIndex(w, 24 + 2 + 26 + 5, 24 + 2 + 3));
      TUWnd2.addText(b, 1, 10, "OK");
      Assert.Equal(0, TUWnd2.searchTextIndex(b, TUWnd.m_iaY[b] + 2 + 13, TUWnd.m_iaX[b] + 2 + 60));
      Assert.Equal(-1, TUWnd2.searchTextIndex(b, TUWnd.m_iaY[b] + 2, TUWnd.m_iaX[b] + 2 + 60));

      // Up from row 0 wraps to the last row and moves the highlight with it.
      TUWnd2.startCmd(w);
      TUWnd2.cmdUp(w);
      Assert.Equal(2, TUWnd2.m_ia2Pos[w]);
      Assert.Equal(0, TUW_Text.m_iaFC[TUWnd.getText(w, 2)]);
      Assert.Equal(0xffffff, TUW_Text.m_iaFC[TUWnd.getText(w, 0)]);
      TUWnd2.cmdDown(w);
      Assert.Equal(0, TUWnd2.m_ia2Pos[w]);
      // A click on another row only selects it; on the selected row it does nothing.
      Assert.Equal(1, TUWnd2.cmdSet(w, 24 + 2 + 26 + 5, 24 + 2 + 3));
      Assert.Equal(0, TUWnd2.cmdSet(w, 24 + 2 + 26 + 5, 24 + 2 + 3));
      Assert.Equal(2, TUWnd2.m_ia2Pos[w]);
      // endCmd keeps the row but drops the highlight.
      TUWnd2.endCmd(w);
      Assert.Equal(2, TUWnd2.m_ia2Pos[w]);
      Assert.Equal(0xffffff, TUW_Text.m_iaFC[TUWnd.getText(w, 2)]);
      TUW_Text.swapColor(-1);

      // An erased id is reused, empty.
      TUWnd2.erase(w);
      Assert.Equal(w, TUWnd2.add(0, 0, 8204, 8204, 0));
      Assert.Equal(-1, TUWnd.getText(w, 0));
      }

    [Fact]
    public void FormattersMakeNewStrings()
      {
      MainCanvas mc = (MainCanvas)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MainCanvas));
      System.GC.SuppressFinalize(mc);
      J_String s = new J_String("x"), old = s;
      mc.IntToString(ref s, 7, 2, 0x30);
      Assert.Equal("07", s.ToString());
      Assert.Equal("x", old.ToString());
      mc.IntToString(ref s, -12, 5, 0x20);
      Assert.Equal("  -12", s.ToString());
      mc.IntToHex(ref s, 255, 2, 0x30);
      Assert.Equal("FF", s.ToString());
      mc.IntToHex(ref s, 10, 2, 0x30);
      Assert.Equal("0A", s.ToString());
      mc.LongToFundString(ref s, -1234567, 13);
      Assert.Equal("   -1,234,567", s.ToString());
      J_String t = null;
      mc.createTimeString(ref t, 9, 5, 7);
      Assert.Equal("09:05:07", t.ToString());
      }
  }
