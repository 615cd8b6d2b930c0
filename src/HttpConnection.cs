internal partial class HttpConnection
  {
    /// <summary>
    /// openInputStream, openOutputStream and openDataOutputStream hand out these same instances
    /// rather than new ones.
    /// </summary>
    public readonly DataOutputStream m_dos = new DataOutputStream();
    public readonly DataInputStream m_dis = new DataInputStream();

    public static int POST = 0;
    public unsafe void* m_hInternet;
    public unsafe void* m_hHttpSession;
    public unsafe void* m_hHttpRequest;

    #region Constructors
      public HttpConnection(J_String url)
        {
        init(new J_String(url));
        }

      public unsafe HttpConnection(sbyte* url)
        {
        // This constructor replaces the streams made by the initializers before init runs.
        m_dos = new DataOutputStream();
        m_dis=new DataInputStream();

        J_String s1 = null;
        s1 = new J_String(url);
        // A zero result from init makes construction fail with IOException.
        if (init(new J_String(s1))==0)
          throw new IOException();
        }
      #endregion

    public void setRequestMethod(int method)
      {
      }

    public unsafe void setRequestProperty(sbyte* key, sbyte* value)
      {
      }

    public InputStream openInputStream()
      {
      return m_dis;
      } /* openInputStream() */

    public OutputStream openOutputStream()
      {
      return m_dos;
      } /* openOutputStream() */

    public DataInputStream openDataInputStream()
      {
      // The new stream shares m_dis's handle, so closing it also closes the handle m_dis holds.
      return new DataInputStream(m_dis);
      } /* openDataInputStream() */

    public DataOutputStream openDataOutputStream()
      {
      return m_dos;
      } /* openDataOutputStream() */

    public unsafe void close()
      {
      // The WinINet handles are closed request first, then session, then the root internet handle.
      Module1.InternetCloseHandle(m_hHttpRequest);
      Module1.InternetCloseHandle(m_hHttpSession);
      Module1.InternetCloseHandle(m_hInternet);
      }
  }
