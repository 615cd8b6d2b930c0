using System;

/// <summary>
/// Text windows: each window has a place on the frame and an ordered list of texts.
/// The layout turns logical words into pixels. A position p >= 0 is pixels from the top or left
/// edge; p &lt; 0 is -(u | 0x1000), u in 1/12 font units from the top or left edge, or from the
/// bottom or right edge with 0x1000. A size word holds 1/12 font units in its low 12 bits; 0x2000
/// fits the window to its texts (the units are then a minimum) and 0x4000 makes it as long as
/// the frame. Text i sits at a row and a column of half-width characters: rows are fs*13/12
/// apart after an fs/6 margin. The id of text i of window w is w*256+i.
/// </summary>
internal class TUWnd
  {
    public static int[] m_iaX;

    public static int[] m_iaY;

    public static int[] m_iaV;

    // Pixel height, logical y, x and width word, text count (-1 = free id), text font height
    // (0 = the frame's) and back colour of each window.
    public static int[] m_iaH, m_iaLY, m_iaLX, m_iaLW, m_iaN, m_iaFH, m_iaB;

    // Frame height, width and font size of the last _wm_size.
    public static int m_iSH, m_iSW, m_iFS;

    public static int getText(int w, int i)
      {
      return i < 0 || i >= m_iaN[w] ? -1 : w * 256 + i;
      }

    /// <summary>
    /// Adds empty texts up to index i, each on the row after the last one.
    /// </summary>
    public static int text(int w, int i)
      {
      while (m_iaN[w] <= i)
        TUW_Text.add(w, m_iaN[w] == 0 ? 0 : TUW_Text.m_iaR[w * 256 + m_iaN[w] - 1] + 1, 0, new J_String());
      return w * 256 + i;
      }

    public static void setString(int w, int i, J_String s)
      {
      TUW_Text.m_sa[text(w, i)] = new J_String(s);
      TUWnd2.layout(w);
      }

    public static void setTextFC(int w, int i, int c)
      {
      TUW_Text.m_iaFC[text(w, i)] = c;
      }

    public static void setTextX(int w, int i, int x)
      {
      TUW_Text.m_iaX[text(w, i)] = x;
      }

    public static void swapTextColor(int w, int i)
      {
      TUW_Text.swapColor(getText(w, i));
      }

}

/// <summary>
/// The window list: creation, layout, the selected row and drawing.
/// </summary>
internal class TUWnd2 : TUWnd
  {

    public static int[] m_ia2Pos;

    public static int[] m_iaF;

    public static int[] m_iaVW;

    private static T[] grow<T>(T[] a, int n)
      {
      Array.Resize(ref a, n);
      return a;
      }

    private static void resize(int n)
      {
      int o = m_iaN == null ? 0 : m_iaN.Length;
      m_iaX = grow(m_iaX, n); m_iaY = grow(m_iaY, n); m_iaV = grow(m_iaV, n); m_iaH = grow(m_iaH, n);
      m_iaLY = grow(m_iaLY, n); m_iaLX = grow(m_iaLX, n); m_iaLW = grow(m_iaLW, n); m_iaVW = grow(m_iaVW, n);
      m_iaN = grow(m_iaN, n); m_iaFH = grow(m_iaFH, n); m_iaB = grow(m_iaB, n); m_iaF = grow(m_iaF, n);
      m_ia2Pos = grow(m_ia2Pos, n);
      TUW_Text.m_sa = grow(TUW_Text.m_sa, n * 256); TUW_Text.m_iaR = grow(TUW_Text.m_iaR, n * 256);
      TUW_Text.m_iaC = grow(TUW_Text.m_iaC, n * 256); TUW_Text.m_iaX = grow(TUW_Text.m_iaX, n * 256);
      TUW_Text.m_iaY = grow(TUW_Text.m_iaY, n * 256); TUW_Text.m_iaFC = grow(TUW_Text.m_iaFC, n * 256);
      TUW_Text.m_iaBC = grow(TUW_Text.m_iaBC, n * 256); TUW_Text.m_baSw = grow(TUW_Text.m_baSw, n * 256);
      for (int w = o; w < n; w++)
        m_iaN[w] = -1;
      }

    public static void init()
      {
      m_iaN = null;
      resize(128);
      }

    /// <summary>
    /// Takes the lowest free id. height and width are the size words, back the back colour.
    /// </summary>
    public static int add(int y, int x, int height, int width, int back)
      {
      int id = 1;
      while (id < m_iaN.Length && m_iaN[id] >= 0)
        id++;
      if (id == m_iaN.Length)
        resize(id * 2);
      m_iaLY[id] = y;
      m_iaLX[id] = x;
      m_iaVW[id] = height;
      m_iaLW[id] = width;
      m_iaB[id] = back;
      m_iaF[id] = 0x808080;
      m_iaN[id] = 0;
      m_iaFH[id] = 0;
      m_ia2Pos[id] = 0;
      layout(id);
      return id;
      }

    public static void erase(int w)
      {
      m_iaN[w] = -1;
      }

    /// <summary>
    /// Adds a text at row r, half-width column c.
    /// </summary>
    public static int addText(int w, int r, int c, string s)
      {
      int t = TUW_Text.add(w, r, c, new J_String(s));
      layout(w);
      return t;
      }

    private static int font(int w)
      {
      return m_iaFH[w] != 0 ? m_iaFH[w] : m_iFS;
      }

    private static int width(int t, int fs)
      {
      return TUW_Text.m_sa[t].length() * fs / 2;
      }

    private static int size(int v, int fs, int c, int s)
      {
      int n = (v & 4095) * fs / 12;
      return (v & 0x4000) != 0 ? s : (v & 0x2000) != 0 && c > n ? c : n;
      }

    private static int pos(int p, int fs, int n, int s)
      {
      int u = (-p & 4095) * fs / 12;
      p = p >= 0 ? p : (-p & 0x1000) != 0 ? s - n - u : u;
      // A window that would cross the far edge is moved back inside the frame.
      return Math.Max(0, Math.Min(p, s - n));
      }

    public static void layout(int w)
      {
      layout(w, font(w));
      }

    private static void layout(int w, int fs)
      {
      int m = fs / 6, ch = 0, cw = 0;
      for (int t = w * 256; t < w * 256 + m_iaN[w]; t++)
        {
        TUW_Text.m_iaY[t] = m + TUW_Text.m_iaR[t] * (fs * 13 / 12);
        TUW_Text.m_iaX[t] = m + TUW_Text.m_iaC[t] * fs / 2;
        ch = Math.Max(ch, TUW_Text.m_iaY[t] + fs * 13 / 12 + m);
        cw = Math.Max(cw, TUW_Text.m_iaX[t] + width(t, fs) + m);
        }
      m_iaH[w] = size(m_iaVW[w], fs, ch, m_iSH);
      m_iaV[w] = size(m_iaLW[w], fs, cw, m_iSW);
      m_iaY[w] = pos(m_iaLY[w], fs, m_iaH[w], m_iSH);
      m_iaX[w] = pos(m_iaLX[w], fs, m_iaV[w], m_iSW);
      }

    /// <summary>
    /// Draws the box, its frame (none when m_iaF is -1) and the texts in m_tug's current font; a
    /// text's back is filled only where it differs from the window's.
    /// </summary>
    public static unsafe void put(int w)
      {
      TUGrph tug = ((MainCanvas)Canvas.m_this).m_tug;
      int fs = font(w);
      tug.setColor(m_iaB[w]);
      tug.m_g.fillRect(m_iaX[w], m_iaY[w], m_iaV[w], m_iaH[w]);
      if (m_iaF[w] >= 0)
        {
        tug.setColor(m_iaF[w]);
        tug.m_g.drawRect(m_iaX[w], m_iaY[w], m_iaV[w] - 1, m_iaH[w] - 1);
        }
      for (int t = w * 256; t < w * 256 + m_iaN[w]; t++)
        {
        int x = m_iaX[w] + TUW_Text.m_iaX[t], y = m_iaY[w] + TUW_Text.m_iaY[t];
        if (TUW_Text.m_iaBC[t] != m_iaB[w])
          {
          tug.setColor(TUW_Text.m_iaBC[t]);
          tug.m_g.fillRect(x, y, width(t, fs), fs * 13 / 12);
          }
        tug.setColor(TUW_Text.m_iaFC[t] & 0xffffff);
        tug.m_g.drawString(TUW_Text.m_sa[t]._toCP(), x, y);
        }
      }

    /// <summary>
    /// Moves the selection to text i and highlights it, removing any other highlight.
    /// </summary>
    public static void setPos(int w, int i)
      {
      endCmd(w);
      m_ia2Pos[w] = i;
      swapTextColor(w, i);
      }

    public static void startCmd(int w)
      {
      setPos(w, 0);
      }

    public static void endCmd(int w)
      {
      for (int t = w * 256; t < w * 256 + m_iaN[w]; t++)
        if (TUW_Text.m_baSw[t] != 0)
          TUW_Text.swapColor(t);
      }

    public static void cmdUp(int w)
      {
      if (m_iaN[w] > 0)
        setPos(w, (m_ia2Pos[w] + m_iaN[w] - 1) % m_iaN[w]);
      }

    public static void cmdDown(int w)
      {
      if (m_iaN[w] > 0)
        setPos(w, (m_ia2Pos[w] + 1) % m_iaN[w]);
      }

    public static int cmdSet(int w, int y, int x)
      {
      int i = searchTextIndex(w, y, x);
      if (i < 0 || i == m_ia2Pos[w])
        return 0;
      setPos(w, i);
      return 1;
      }

    public static int searchTextIndex(int w, int y, int x)
      {
      int fs = font(w);
      for (int t = w * 256; t < w * 256 + m_iaN[w]; t++)
        {
        int tx = m_iaX[w] + TUW_Text.m_iaX[t], ty = m_iaY[w] + TUW_Text.m_iaY[t];
        if (x >= tx && x < tx + width(t, fs) && y >= ty && y < ty + fs * 13 / 12)
          return t - w * 256;
        }
      return -1;
      }

    public static void _wm_size(int height, int width, int fontSize)
      {
      m_iSH = height;
      m_iSW = width;
      m_iFS = fontSize;
      for (int i = 1; i < m_iaN.Length; i++)
        if (m_iaN[i] >= 0)
          layout(i);
      }

    public static void _wm_size_main(int w, int fontHeight)
      {
      layout(w, fontHeight);
      }

    public static void setTextFont(int w, int fontHeight)
      {
      m_iaFH[w] = fontHeight;
      }

}

/// <summary>
/// The texts of all windows, by id: string, row and column, pixel place in the window, fore and
/// back colours (0xRRGGBB) and whether they are swapped.
/// </summary>
internal class TUW_Text
  {
    public static J_String[] m_sa;
    public static int[] m_iaR, m_iaC, m_iaX, m_iaY, m_iaFC, m_iaBC;
    public static byte[] m_baSw;

    public static int add(int w, int r, int c, J_String s)
      {
      int t = w * 256 + TUWnd.m_iaN[w]++;
      m_sa[t] = s;
      m_iaR[t] = r;
      m_iaC[t] = c;
      m_iaFC[t] = 0xffffff;
      m_iaBC[t] = TUWnd.m_iaB[w];
      m_baSw[t] = 0;
      return t;
      }

    public static void swapColor(int id)
      {
      if (id < 0)
        return;
      int c = m_iaFC[id];
      m_iaFC[id] = m_iaBC[id];
      m_iaBC[id] = c;
      m_baSw[id] ^= 1;
      }
  }
