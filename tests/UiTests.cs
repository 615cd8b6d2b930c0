using Xunit;

public class UiTests
  {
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
