internal partial class Connector
  {
    public static int READ_WRITE=0;

    /// <summary>
    /// The mode and timeouts arguments are ignored; the HttpConnection constructor throws
    /// IOException when its setup fails.
    /// </summary>
    public static unsafe HttpConnection open(sbyte* url,int mode,byte timeouts)
      {
      return new HttpConnection(url);
      } /* Open() */

    public static unsafe DataOutputStream openDataOutputStream(sbyte* s)
      {
      DataOutputStream ret = null;
      ret = new DataOutputStream();
      // The file is opened from the name that starts 20 bytes past s.
      ret.m_h = CreateFile_write(s + 20);
      return ret;
      } /* OpenDataOutputStream() */
  }
