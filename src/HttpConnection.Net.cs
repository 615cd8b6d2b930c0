using System;

/// <summary>
/// The request to the game server.
/// </summary>
internal partial class HttpConnection
  {
    /// <summary>
    /// url is http://host[:port]/path; 1 when the three handles exist, else 0.
    /// </summary>
    public unsafe int init(J_String url)
      {
      Uri u = new Uri(url.ToString());
      J_String host = new J_String(u.Host), path = new J_String(u.PathAndQuery), post = new J_String("POST");
      m_hInternet = Module1.InternetOpenA(null, 1, null, null, 0);
      m_hHttpSession = Module1.InternetConnectA(m_hInternet, host._toCP(), (ushort)u.Port, null, null, 3, 0, null);
      m_hHttpRequest = Module1.HttpOpenRequestA(m_hHttpSession, post._toCP(), path._toCP(), null, null, null, 0, null);
      return (m_hInternet != null && m_hHttpSession != null && m_hHttpRequest != null) ? 1 : 0;
      }

    /// <summary>
    /// Sends what was written to m_dos as the body and reads the whole answer into m_dis, which
    /// stays empty when the request fails.
    /// </summary>
    public unsafe void connect()
      {
      sbyte[] b = new sbyte[m_dos.m_iLen];
      if (b.Length > 0)
        Array.Copy(m_dos.m_ca, b, b.Length);
      sbyte[] a = new sbyte[4096];
      uint n;
      m_dis.m_ca = new sbyte[0];
      m_dis.m_iPos = 0;
      fixed (sbyte* p = b)
        if (Module1.HttpSendRequestA(m_hHttpRequest, null, 0, p, (uint)b.Length) == 0)
          return;
      fixed (sbyte* p = a)
        while (Module1.InternetReadFile(m_hHttpRequest, p, (uint)a.Length, &n) != 0 && n > 0)
          {
          int k = m_dis.m_ca.Length;
          Array.Resize(ref m_dis.m_ca, k + (int)n);
          Array.Copy(a, 0, m_dis.m_ca, k, (int)n);
          }
      }
  }
