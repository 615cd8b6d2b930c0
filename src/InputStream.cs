internal partial class InputStream
  {
    /// <summary>
    /// Stream contents; _getPtr fills them by calling _ReadFile the first time they are needed.
    /// </summary>
    public sbyte[] m_ca;
    public int m_iPos;
    public unsafe void* m_h;

    #region Constructors
    public InputStream(InputStream obj)
      {
      }
    public InputStream()
      {
      }
    #endregion

    public sbyte[] _getPtr()
      {
      // _ReadFile runs only while no buffer exists, so later calls return the same array.
      if (m_ca==null)
        _ReadFile();
      return m_ca;
      }

    public unsafe void close()
      {
      // A null handle is skipped, so streams built over byte arrays close without a system call.
      if (m_h!=null)
        Module1.CloseHandle(m_h);
      } /* close() */
  }
