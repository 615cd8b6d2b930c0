using System;

/// <summary>
/// A GDI font of one of the three sizes initFont asks for.
/// </summary>
internal unsafe class DJFont
  {
    public HFONT__* m_hf;

    public static DJFont getFont(int type, int a, int b)
      {
      throw new NotImplementedException();
      }

    public int getHeight()
      {
      throw new NotImplementedException();
      }
  }
