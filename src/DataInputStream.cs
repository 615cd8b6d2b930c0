/// <summary>
/// Input stream that takes another stream's handle and buffer reference rather than copying them,
/// so close calls CloseHandle on that shared handle.
/// </summary>
internal class DataInputStream : InputStream
  {
    #region Constructors
    public unsafe DataInputStream(DataInputStream obj)
      {
      m_h=obj.m_h;
      m_ca=obj.m_ca;
      }

    public unsafe DataInputStream(InputStream @in)
      {
      m_h = @in.m_h;
      m_ca=@in.m_ca;
      }
    public DataInputStream()
      {
      }
    #endregion

    /// <summary>
    /// Hides the base close, so which version runs depends on the static type of the reference.
    /// </summary>
    public new unsafe void close()
      {
      Module1.CloseHandle(m_h);
      } /* close() */
  }
