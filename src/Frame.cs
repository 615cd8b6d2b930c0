/// <summary>
/// The game window. Canvas._wm_size keeps the client size in m_iSizeY/m_iSizeX; both are 0
/// until the first size message.
/// </summary>
internal class Frame : System.Windows.Forms.Form
  {
    public int m_iSizeY, m_iSizeX;

    public int getHeight()
      {
      return m_iSizeY;
      }

    public int getWidth()
      {
      return m_iSizeX;
      }
  }
