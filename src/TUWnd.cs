using System;

/// <summary>
/// Text windows: each window has a place on the frame and an ordered list of texts.
/// </summary>
internal class TUWnd
  {
    public static int[] m_iaX;

    public static int[] m_iaY;

    public static int[] m_iaV;

    public static int getText(int w, int i)
      {
      throw new NotImplementedException();
      }

    public static void setString(int w, int i, J_String s)
      {
      throw new NotImplementedException();
      }

    public static void agm(int w, int i, J_String s)
      {
      throw new NotImplementedException();
      }

    public static void setTextFC(int w, int i, int c)
      {
      throw new NotImplementedException();
      }

    public static void setTextX(int w, int i, int x)
      {
      throw new NotImplementedException();
      }

    public static void swapTextColor(int w, int i)
      {
      throw new NotImplementedException();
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

    public static void init()
      {
      throw new NotImplementedException();
      }

    public static int add(int y, int x, int v, int w, int f)
      {
      throw new NotImplementedException();
      }

    public static void erase(int w)
      {
      throw new NotImplementedException();
      }

    public static void put(int w)
      {
      throw new NotImplementedException();
      }

    public static void startCmd(int w)
      {
      throw new NotImplementedException();
      }

    public static void endCmd(int w)
      {
      throw new NotImplementedException();
      }

    public static void cmdUp(int w)
      {
      throw new NotImplementedException();
      }

    public static void cmdDown(int w)
      {
      throw new NotImplementedException();
      }

    public static int cmdSet(int w, int y, int x)
      {
      throw new NotImplementedException();
      }

    public static int searchTextIndex(int w, int y, int x)
      {
      throw new NotImplementedException();
      }

    public static void _wm_size(int h, int w, int fontSize)
      {
      throw new NotImplementedException();
      }

    public static void _wm_size_main(int w, int fontHeight)
      {
      throw new NotImplementedException();
      }

    public static void setTextFont(int w, int fontHeight)
      {
      throw new NotImplementedException();
      }

}

/// <summary>

/// The texts of all windows, by id.

/// </summary>

internal class TUW_Text

  {

    public static void swapColor(int id)
      {
      throw new NotImplementedException();
      }
  }
