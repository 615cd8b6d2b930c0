using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

/// <summary>
/// Stands in for gdi32 and WGL. GDI draws with System.Drawing into the bitmap selected into a DC;
/// a window's DC draws into an overlay the size of the client area. WGL is an OSMesa context
/// rendering into a buffer of the DC it is made current on; SwapBuffers copies that picture into
/// the window's image and draws what GDI drew since the last swap on top of it.
/// </summary>
internal static unsafe partial class Module1
  {
    private const string OSMESA = "libOSMesa.so.8";
    [DllImport(OSMESA)] private static extern IntPtr OSMesaCreateContextExt(uint format, int depthBits, int stencilBits, int accumBits, IntPtr sharelist);
    [DllImport(OSMESA)] private static extern byte OSMesaMakeCurrent(IntPtr ctx, IntPtr buffer, uint type, int width, int height);

    public struct RECT { public int left, top, right, bottom; }
    public struct POINT { public int x, y; }

    /// <summary>
    /// A device context: the bitmap it draws into, its selected objects and, once made current
    /// for GL, the OSMesa colour buffer.
    /// </summary>
    public class Dc
      {
      public System.Windows.Forms.Control m_wnd;
      public Bitmap m_bmp;
      public Bitmap m_image;
      public System.Drawing.Graphics m_g;
      public void* m_hBmp, m_hPen, m_hBrush, m_hFont;
      public uint m_textColor;
      public int m_bkMode, m_x, m_y;
      public IntPtr m_glBuf;
      public int m_glW, m_glH;

      /// <summary>
      /// A window's DC follows the client size: overlay, image and GL buffer are remade when it
      /// changes.
      /// </summary>
      public void fit()
        {
        if (m_wnd == null)
          return;
        int w = Math.Max(1, m_wnd.ClientSize.Width), h = Math.Max(1, m_wnd.ClientSize.Height);
        if (m_bmp != null && m_bmp.Width == w && m_bmp.Height == h)
          return;
        setBitmap(new Bitmap(w, h, PixelFormat.Format32bppArgb));
        m_image = new Bitmap(w, h, PixelFormat.Format32bppArgb);
        }

      public void setBitmap(Bitmap b)
        {
        m_bmp = b;
        m_g = System.Drawing.Graphics.FromImage(b);
        m_g.SmoothingMode = SmoothingMode.None;
        }
      }

    private static HDC__* s_glDc;

    private static Color toColor(uint c)
      {
      return Color.FromArgb(255, (int)(c & 255), (int)(c >> 8 & 255), (int)(c >> 16 & 255));
      }

    private static Dc dc(HDC__* h)
      {
      Dc d = (Dc)Handles.get(h);
      d.fit();
      return d;
      }

    public static HDC__* GetDC(HWND__* hWnd)
      {
      Dc d = new Dc();
      d.m_wnd = (System.Windows.Forms.Control)Handles.get(hWnd);
      d.fit();
      return (HDC__*)Handles.add(d);
      }

    public static HDC__* CreateCompatibleDC(HDC__* hdc)
      {
      Dc d = new Dc();
      d.setBitmap(new Bitmap(1, 1, PixelFormat.Format32bppArgb));
      return (HDC__*)Handles.add(d);
      }

    public static HBITMAP__* CreateCompatibleBitmap(HDC__* hdc, int w, int h)
      {
      return (HBITMAP__*)Handles.add(new Bitmap(Math.Max(1, w), Math.Max(1, h), PixelFormat.Format32bppArgb));
      }

    public static HPEN__* CreatePen(int style, int width, uint color)
      {
      Pen p = new Pen(toColor(color), Math.Max(1, width));
      p.StartCap = p.EndCap = LineCap.Round;
      p.LineJoin = LineJoin.Round;
      return (HPEN__*)Handles.add(p);
      }

    public static void* CreateSolidBrush(uint color)
      {
      return Handles.add(new SolidBrush(toColor(color)));
      }

    public static HFONT__* CreateFontA(int height, int width, int esc, int orient, int weight, uint italic, uint underline, uint strike, uint charset, uint outPrec, uint clipPrec, uint quality, uint pitch, sbyte* face)
      {
      // The game lays text out at half the height a character, so the em is scaled to that
      // advance.
      FontStyle st = weight >= 700 ? FontStyle.Bold : FontStyle.Regular;
      Font f = new Font(FontFamily.GenericMonospace, Math.Abs(height), st, GraphicsUnit.Pixel);
      using (Bitmap b = new Bitmap(1, 1))
      using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b))
        {
        float w = g.MeasureString("0000000000", f, 1000, StringFormat.GenericTypographic).Width / 10;
        f = new Font(FontFamily.GenericMonospace, Math.Abs(height) * Math.Abs(height) / 2f / w, st, GraphicsUnit.Pixel);
        }
      return (HFONT__*)Handles.add(f);
      }

    /// <summary>
    /// Returns the object of the same kind that was selected before.
    /// </summary>
    public static void* SelectObject(HDC__* hdc, void* obj)
      {
      Dc d = dc(hdc);
      object o = Handles.get(obj);
      void* old = null;
      if (o is Pen) { old = d.m_hPen; d.m_hPen = obj; }
      else if (o is Brush) { old = d.m_hBrush; d.m_hBrush = obj; }
      else if (o is Font) { old = d.m_hFont; d.m_hFont = obj; }
      else if (o is Bitmap) { old = d.m_hBmp; d.m_hBmp = obj; d.setBitmap((Bitmap)o); }
      return old;
      }

    public static int DeleteObject(void* obj)
      {
      return CloseHandle(obj);
      }

    public static int DeleteDC(HDC__* hdc)
      {
      return Handles.remove(hdc) != null ? 1 : 0;
      }

    public static int MoveToEx(HDC__* hdc, int x, int y, void* lppt)
      {
      Dc d = dc(hdc);
      d.m_x = x;
      d.m_y = y;
      return 1;
      }

    public static int LineTo(HDC__* hdc, int x, int y)
      {
      Dc d = dc(hdc);
      Pen p = Handles.get(d.m_hPen) as Pen;
      if (p != null)
        d.m_g.DrawLine(p, d.m_x, d.m_y, x, y);
      d.m_x = x;
      d.m_y = y;
      return 1;
      }

    public static int FillRect(HDC__* hdc, RECT* r, void* brush)
      {
      dc(hdc).m_g.FillRectangle((Brush)Handles.get(brush), r->left, r->top, r->right - r->left, r->bottom - r->top);
      return 1;
      }

    public static int Polygon(HDC__* hdc, POINT* pts, int n)
      {
      Dc d = dc(hdc);
      Point[] a = new Point[n];
      for (int i = 0; i < n; i++)
        a[i] = new Point(pts[i].x, pts[i].y);
      Brush b = Handles.get(d.m_hBrush) as Brush;
      Pen p = Handles.get(d.m_hPen) as Pen;
      if (b != null)
        d.m_g.FillPolygon(b, a);
      if (p != null)
        d.m_g.DrawPolygon(p, a);
      return 1;
      }

    public static uint SetTextColor(HDC__* hdc, uint color)
      {
      Dc d = dc(hdc);
      uint old = d.m_textColor;
      d.m_textColor = color;
      return old;
      }

    public static int SetBkMode(HDC__* hdc, int mode)
      {
      Dc d = dc(hdc);
      int old = d.m_bkMode;
      d.m_bkMode = mode;
      return old;
      }

    public static int TextOutA(HDC__* hdc, int x, int y, sbyte* str, int len)
      {
      Dc d = dc(hdc);
      Font f = Handles.get(d.m_hFont) as Font;
      if (f == null || len <= 0)
        return 0;
      string s = new string(str, 0, len, System.Text.Encoding.Default);
      using (SolidBrush b = new SolidBrush(toColor(d.m_textColor)))
        d.m_g.DrawString(s, f, b, x, y, StringFormat.GenericTypographic);
      return 1;
      }

    public static uint SetPixel(HDC__* hdc, int x, int y, uint color)
      {
      Dc d = dc(hdc);
      if (x >= 0 && y >= 0 && x < d.m_bmp.Width && y < d.m_bmp.Height)
        d.m_bmp.SetPixel(x, y, toColor(color));
      return color;
      }

    public static int BitBlt(HDC__* dst, int x, int y, int w, int h, HDC__* src, int sx, int sy, uint rop)
      {
      Dc s = dc(src);
      dc(dst).m_g.DrawImage(s.m_bmp, new Rectangle(x, y, w, h), new Rectangle(sx, sy, w, h), GraphicsUnit.Pixel);
      return 1;
      }

    /// <summary>
    /// OSMesa with BGRA colours, a 24-bit depth buffer and no stencil or accumulation buffer.
    /// </summary>
    public static void* wglCreateContext(HDC__* hdc)
      {
      return (void*)OSMesaCreateContextExt(1, 24, 0, 0, IntPtr.Zero);
      }

    public static int wglMakeCurrent(HDC__* hdc, void* hglrc)
      {
      Dc d = dc(hdc);
      int w = d.m_bmp.Width, h = d.m_bmp.Height;
      if (d.m_glBuf == IntPtr.Zero || d.m_glW != w || d.m_glH != h)
        {
        if (d.m_glBuf != IntPtr.Zero)
          Marshal.FreeHGlobal(d.m_glBuf);
        d.m_glBuf = Marshal.AllocHGlobal(w * h * 4);
        d.m_glW = w;
        d.m_glH = h;
        }
      s_glDc = hdc;
      int r = OSMesaMakeCurrent((IntPtr)hglrc, d.m_glBuf, 0x1401, w, h);
      glViewport(0, 0, w, h);
      return r;
      }

    public static HDC__* wglGetCurrentDC()
      {
      return s_glDc;
      }

    /// <summary>
    /// The GL rows come out bottom-up; the window's image gets them top-down with the GDI overlay
    /// drawn over them, and the overlay is cleared for the next frame.
    /// </summary>
    public static int SwapBuffers(HDC__* hdc)
      {
      Dc d = (Dc)Handles.get(hdc);
      if (d == null || d.m_glBuf == IntPtr.Zero || d.m_image == null)
        return 0;
      glFinish();
      int w = d.m_glW, h = d.m_glH;
      if (d.m_image.Width != w || d.m_image.Height != h)
        return 0;
      BitmapData bd = d.m_image.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
      for (int y = 0; y < h; y++)
        {
        uint* s = (uint*)d.m_glBuf + (h - 1 - y) * w;
        uint* t = (uint*)((byte*)bd.Scan0 + y * bd.Stride);
        for (int x = 0; x < w; x++)
          t[x] = s[x] | 0xff000000;
        }
      d.m_image.UnlockBits(bd);
      using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(d.m_image))
        g.DrawImage(d.m_bmp, 0, 0);
      d.m_g.Clear(Color.Transparent);
      return 1;
      }
  }
