using System;

/// <summary>
/// The request to the game server.
/// </summary>
internal partial class HttpConnection
  {
    public int init(J_String url)
      {
      throw new NotImplementedException();
      }

    public void connect()
      {
      throw new NotImplementedException();
      }
  }
