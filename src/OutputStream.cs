internal partial class OutputStream
  {
    public sbyte[] m_ca=null;
    public unsafe void* m_h;

    #region Constructors
    public OutputStream(OutputStream obj)
      {
      }
    public OutputStream()
      {
      }
    #endregion

    public void write(short[] dt)
      {
      // A null array writes zero elements from offset 0 instead of failing here.
      write(dt, 0, dt==null ? 0 : dt.Length);
      }

    public void write(sbyte[] dt)
      {
      write(dt, 0, dt==null ? 0 : dt.Length);
      }

    /// <summary>
    /// Does nothing; DataOutputStream hides it with a version that closes the handle.
    /// </summary>
    public void close()
      {
      }
  }
