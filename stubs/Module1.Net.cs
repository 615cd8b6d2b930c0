/*
 * Chains wininet handles as Inet objects: a connection keeps the base URL, a request adds the path
 * and verb, and sending buffers the whole reply.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

/// <summary>
/// Stands in for wininet on System.Net: the request is sent with a WebClient and the answer kept
/// for InternetReadFile. Unlike wininet, InternetConnectA checks that the server answers, so a
/// connection to a server that is down fails at once.
/// </summary>
internal static unsafe partial class Module1
  {
    private class Inet : IDisposable
      {
      public string m_url, m_verb;
      public Stream m_res;

      public void Dispose()
        {
        if (m_res != null)
          m_res.Dispose();
        }
      }

    public static void* InternetOpenA(sbyte* agent, uint access, sbyte* proxy, sbyte* bypass, uint flags)
      {
      return Handles.add(new Inet());
      }

    public static void* InternetConnectA(void* h, sbyte* server, ushort port, sbyte* user, sbyte* pass, uint service, uint flags, void* context)
      {
      if (!(Handles.get(h) is Inet))
        return null;
      try
        {
        using (TcpClient c = new TcpClient())
          c.Connect(new string(server), port);
        }
      catch (SocketException)
        {
        return null;
        }
      Inet i = new Inet();
      i.m_url = "http://" + new string(server) + ":" + port;
      return Handles.add(i);
      }

    public static void* HttpOpenRequestA(void* h, sbyte* verb, sbyte* obj, sbyte* version, sbyte* referrer, sbyte** accept, uint flags, void* context)
      {
      Inet s = Handles.get(h) as Inet;
      if (s == null)
        return null;
      Inet i = new Inet();
      i.m_url = s.m_url + new string(obj);
      i.m_verb = verb == null ? "GET" : new string(verb);
      return Handles.add(i);
      }

    public static int HttpSendRequestA(void* h, sbyte* headers, uint headersLength, void* body, uint bodyLength)
      {
      Inet i = Handles.get(h) as Inet;
      if (i == null)
        return 0;
      byte[] b = new byte[bodyLength];
      if (bodyLength > 0)
        System.Runtime.InteropServices.Marshal.Copy((IntPtr)body, b, 0, (int)bodyLength);
      try
        {
        using (WebClient w = new WebClient())
          {
          w.Proxy = null;
          i.m_res = new MemoryStream(w.UploadData(i.m_url, i.m_verb, b));
          }
        }
      catch (WebException)
        {
        // An HTTP error status makes the send fail here, unlike wininet, where it succeeds and
        // HttpQueryInfo gives the status.
        return 0;
        }
      return 1;
      }

    public static int InternetReadFile(void* h, void* buf, uint n, uint* read)
      {
      Inet i = Handles.get(h) as Inet;
      *read = 0;
      if (i == null || i.m_res == null)
        return 0;
      byte[] a = new byte[n];
      *read = (uint)i.m_res.Read(a, 0, (int)n);
      System.Runtime.InteropServices.Marshal.Copy(a, 0, (IntPtr)buf, (int)*read);
      return 1;
      }

    public static int InternetCloseHandle(void* h)
      {
      return CloseHandle(h);
      }
  }
