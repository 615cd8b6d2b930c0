/// <summary>
/// A fixed-pitch GDI font of one of the three sizes initFont asks for: bits 8..11 of the type
/// give 2 = medium, 1 = small, 4 = tiny. A half-width character is about half the height wide.
/// </summary>
internal unsafe class DJFont
  {
    public HFONT__* m_hf;
    private int m_iHeight;

    public static DJFont getFont(int type, int a, int b)
      {
      DJFont f = new DJFont();
      int size = (type >> 8) & 15;
      f.m_iHeight = size == 2 ? 16 : size == 1 ? 12 : 10;
      f.m_hf = Module1.CreateFontA(-f.m_iHeight, 0, 0, 0, 400, 0, 0, 0, 1, 0, 0, 0, 1, null);
      return f;
      }

    public int getHeight()
      {
      return m_iHeight;
      }
  }
