/// <summary>
/// Reads header fields and palette entries from a BMP image held as a signed byte array, and writes
/// palette colours back into it. Values are combined little-endian: width is read at byte 18,
/// height at 22, bits per pixel at 28 and colours used at 46. Palette entries are four bytes each,
/// starting at byte 54.
/// </summary>
internal class BMP
  {
    public sbyte[] m_sba;

    public BMP(sbyte[] sba)
      {
      m_sba=sba;
      }

    public int toUnsigned(int idx)
      {
      int i = m_sba[idx];
      if (i<0)
        {
        // Maps a signed byte back to 0..255; for example, -1 becomes 255.
        i = i+256;
        }
      return i;
      }

    public int toInt(int offset)
      {
      int i;
      i = toUnsigned(offset);
      offset = offset+1;
      i = i+toUnsigned(offset)*256;
      offset = offset+1;
      i = i+toUnsigned(offset)*65536;
      offset = offset+1;
      // The top byte is added as a signed value, so it alone decides the sign of the result.
      i = i+m_sba[offset]*16777216;
      return i;
      }

    public short toShort(int offset)
      {
      short us;
      us = (short)(toUnsigned(offset));
      offset = offset+1;
      us = (short)(us+m_sba[offset]*256);
      return us;
      }

    public int getWidth()
      {
      return toInt(18);
      }

    public int getHeight()
      {
      return toInt(22);
      }

    public int getBitsPixel()
      {
      return toShort(28);
      }

    public int getClrUsed()
      {
      return toInt(46);
      }

    public int getPalette(int n,int t)
      {
      return toUnsigned(n*4+54+t);
      }

    public void setPalette(int n,int c)
      {
      // Each entry is written blue, green, red from the low byte of c upward; the fourth byte of
      // the entry is left as it is.
      m_sba[n*4+54] = (sbyte)(c & 0xff);
      m_sba[n*4+55] = (sbyte)((c>>8)&0xff);
      m_sba[n*4+56] = (sbyte)(c>>16);
      return;
      }
  }
