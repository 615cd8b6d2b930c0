/// <summary>
/// Output stream that can share another stream's handle and buffer; close releases the handle and
/// clears it on this instance.
/// </summary>
internal class DataOutputStream : OutputStream
  {
    #region Constructors
    public unsafe DataOutputStream(DataOutputStream obj)
      {
      m_h=obj.m_h;
      m_ca=obj.m_ca;
      }

    public DataOutputStream()
      {
      }
    #endregion

    public new unsafe void close()
      {
      Module1.CloseHandle(m_h);
      m_h = null;
      } /* close() */
  }
