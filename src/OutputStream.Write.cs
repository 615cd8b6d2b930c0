using System;

/// <summary>
/// Writing: to the file m_h when there is one, otherwise appended to m_ca (the body of an HTTP
/// request). Numbers are little-endian, so writeShort and write(short[]) give the same bytes.
/// </summary>
internal partial class OutputStream
  {
    public int m_iLen;

    private unsafe void writeBytes(Array b, int off, int n)
      {
      if (n <= 0)
        return;
      sbyte[] a = new sbyte[n];
      Buffer.BlockCopy(b, off, a, 0, n);
      if (m_h != null)
        {
        uint w;
        fixed (sbyte* p = a)
          Module1.WriteFile(m_h, p, (uint)n, &w, null);
        return;
        }
      if (m_ca == null || m_iLen + n > m_ca.Length)
        Array.Resize(ref m_ca, Math.Max(m_iLen + n, 2 * m_iLen));
      Array.Copy(a, 0, m_ca, m_iLen, n);
      m_iLen += n;
      }

    public void write(sbyte[] b, int off, int len)
      {
      writeBytes(b, off, len);
      }

    public void write(short[] b, int off, int len)
      {
      writeBytes(b, off * 2, len * 2);
      }

    public void writeByte(int v)
      {
      writeBytes(new sbyte[] { (sbyte)v }, 0, 1);
      }

    public void writeShort(int v)
      {
      writeBytes(new short[] { (short)v }, 0, 2);
      }

    public void writeInt(int v)
      {
      writeBytes(new int[] { v }, 0, 4);
      }

    public void writeLong(long v)
      {
      writeBytes(new long[] { v }, 0, 8);
      }
  }
