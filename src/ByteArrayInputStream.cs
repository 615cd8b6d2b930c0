/*
 * Wraps a private copy of length bytes of buf, starting at offset, as an in-memory stream.
 */
using System;

internal class ByteArrayInputStream : InputStream
  {
    public ByteArrayInputStream(sbyte[] buf,int offset,int length)
      {
      m_ca=new sbyte[length];
      Array.Copy(buf,offset,m_ca,0,length);
      }
  }
