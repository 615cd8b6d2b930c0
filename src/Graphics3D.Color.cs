/// <summary>
/// Colour helpers: every colour here is 0xRRGGBB.
/// </summary>
internal partial class Graphics3D
  {
    public static void m_glColor3f(int c)
      {
      Module1.glColor3f(((c >> 16) & 255) / 255f, ((c >> 8) & 255) / 255f, (c & 255) / 255f);
      }

    /// <summary>
    /// t is the transparency in percent of opacity (25 = a quarter covers).
    /// </summary>
    public static void m_glColor4f(int c, float t)
      {
      Module1.glColor4f(((c >> 16) & 255) / 255f, ((c >> 8) & 255) / 255f, (c & 255) / 255f, System.Math.Max(0f, System.Math.Min(1f, t / 100f)));
      }

    public static unsafe void m_glMaterialfv(int c)
      {
      if (c == s_iMaterial)
        return;
      s_iMaterial = c;
      float* v = stackalloc float[4];
      v[0] = ((c >> 16) & 255) / 255f;
      v[1] = ((c >> 8) & 255) / 255f;
      v[2] = (c & 255) / 255f;
      v[3] = 1f;
      Module1.glMaterialfv(0x0408, 0x1602, v);
      }
  }
