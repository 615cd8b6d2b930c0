using System;

/// <summary>
/// Reading: the whole content is loaded into m_ca once, then read from m_iPos. Numbers are
/// little-endian; past the end a number reads as 0 and an array read returns -1.
/// </summary>
internal partial class InputStream
  {
    public unsafe void _ReadFile()
      {
      m_iPos = 0;
      m_ca = new sbyte[0];
      if (m_h == null || m_h == (void*)-1)
        return;
      uint n = Module1.GetFileSize(m_h, null);
      if (n == 0xffffffff)
        return;
      sbyte[] a = new sbyte[n];
      uint r = 0;
      fixed (sbyte* p = a)
        if (n > 0)
          Module1.ReadFile(m_h, p, n, &r, null);
      m_ca = a;
      if (r < n)
        Array.Resize(ref m_ca, (int)r);
      }

    private int readBytes(Array b, int n)
      {
      sbyte[] a = _getPtr();
      n = Math.Min(n, a.Length - m_iPos);
      if (n <= 0)
        return -1;
      Buffer.BlockCopy(a, m_iPos, b, 0, n);
      m_iPos += n;
      return n;
      }

    public int read(sbyte[] b)
      {
      return readBytes(b, b.Length);
      }

    public int read(short[] b)
      {
      return readBytes(b, b.Length * 2);
      }

    public sbyte readByte()
      {
      sbyte[] b = new sbyte[1];
      readBytes(b, 1);
      return b[0];
      }

    public int readInt()
      {
      int[] b = new int[1];
      readBytes(b, 4);
      return b[0];
      }

    public long readLong()
      {
      long[] b = new long[1];
      readBytes(b, 8);
      return b[0];
      }
  }
