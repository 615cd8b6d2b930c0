/// <summary>
/// Textures made from BMP files (1, 4 and 8 bits with a palette, or 24 bits).
/// </summary>
internal partial class Object3D
  {
    /// <summary>
    /// Palette entry 0 is the transparent colour. Rows are uploaded in file order, bottom row
    /// first, which is what Primitive.checkTextureCoord expects.
    /// </summary>
    public static unsafe Texture createInstance(InputStream @is, int[] size, int[] opt)
      {
      // A BMP needs at least the 14-byte file header plus the 40-byte info header and must start
      // with "BM". Anything else throws IOException.
      sbyte[] a = @is == null ? null : @is._getPtr();
      if (a == null || a.Length < 54 || a[0] != 'B' || a[1] != 'M')
        throw new System.IO.IOException();
      BMP b = new BMP(a);
      int w = b.getWidth(), h = b.getHeight(), bpp = b.getBitsPixel(), off = b.toInt(10);
      // Rows are padded to 4 bytes: width 10 at 24 bits gives (240+31)/32*4 = 32 bytes.
      int stride = (w * bpp + 31) / 32 * 4;
      // Rejects zero or negative sizes, other bit depths, and pixel data running past the end of
      // the file.
      if (w <= 0 || h <= 0 || off + stride * h > a.Length || (bpp != 1 && bpp != 4 && bpp != 8 && bpp != 24))
        throw new System.IO.IOException();
      byte[] px = new byte[w * h * 4];
      for (int y = 0; y < h; y++)
        for (int x = 0; x < w; x++)
          {
          int p = off + y * stride, k = (y * w + x) * 4, r, g, bl, al = 255;
          if (bpp == 24)
            {
            bl = b.toUnsigned(p + x * 3);
            g = b.toUnsigned(p + x * 3 + 1);
            r = b.toUnsigned(p + x * 3 + 2);
            }
          else
            {
            int bit = x * bpp;
            // Indices are packed high bit first: at 4 bits, x = 3 is bit 12, byte 1, shifted 8-4-4
            // = 0, so it is the low nibble.
            int i = (b.toUnsigned(p + bit / 8) >> (8 - bpp - bit % 8)) & ((1 << bpp) - 1);
            bl = b.getPalette(i, 0);
            g = b.getPalette(i, 1);
            r = b.getPalette(i, 2);
            if (i == 0)
              al = 0;
            }
          px[k] = (byte)r;
          px[k + 1] = (byte)g;
          px[k + 2] = (byte)bl;
          px[k + 3] = (byte)al;
          }
      uint tex;
      Module1.glGenTextures(1, &tex);
      Module1.glBindTexture(Graphics3D.GL_TEXTURE_2D, tex);
      fixed (byte* p = px)
        Module1.glTexImage2D(Graphics3D.GL_TEXTURE_2D, 0, 0x1908, w, h, 0, 0x1908, 0x1401, p);
      Texture t = new Texture();
      t.m_iTex = tex;
      t.m_iTexW = w;
      t.m_iTexH = h;
      // size receives width, height and the GL texture name; opt is not read.
      if (size != null)
        {
        size[0] = w;
        size[1] = h;
        size[2] = (int)tex;
        }
      return t;
      }
  }
