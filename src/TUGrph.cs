/// <summary>
/// The game's drawing helper: colours come in as 0xRRGGBB and go to the frame's Graphics as
/// COLORREF.
/// </summary>
internal class TUGrph
  {
    public Graphics m_g;

    public void setColor(int rgb)
      {
      if (m_g != null)
        m_g.setColor(Graphics.getColorOfRGB(rgb >> 16 & 255, rgb >> 8 & 255, rgb & 255));
      }

    public void setFont(DJFont f)
      {
      if (m_g != null)
        m_g.setFont(f);
      }

    /// <summary>
    /// A segment width px thick, x first.
    /// </summary>
    public void drawLineD(int x1, int y1, int x2, int y2, int width)
      {
      m_g.drawLine(x1, y1, x2, y2, width);
      }

    public void setPixel(int x, int y, int rgb)
      {
      m_g.setPixel(x, y, Graphics.getColorOfRGB(rgb >> 16 & 255, rgb >> 8 & 255, rgb & 255));
      }

    public void setPixel(int x, int y)
      {
      m_g.setPixel(x, y);
      }
  }
