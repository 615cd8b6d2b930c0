/// <summary>
/// Draws 2D lines, rectangles, polygons, text and pixels through GDI onto m_hDC, in the colour
/// m_iColor laid out as getColorOfRGB builds it (red in the low byte). lock copies the current
/// image into an off-screen memory DC and bitmap sized m_iSizeX by m_iSizeY, and points m_hDC
/// there. unlock copies that image to m_hDCO and points m_hDC back at m_hDCO, so drawing between
/// the two calls appears all at once. _wm_size records a new size and drops the off-screen DC, so
/// the next lock rebuilds it at that size. The line, rectangle and polygon calls create their pen
/// or brush on each call and delete it before returning.
/// </summary>
internal class Graphics
  {
    private const uint SRCCOPY = 13369376;
    private const int TRANSPARENT = 1;

    public unsafe HDC__* m_hDC;
    public unsafe HDC__* m_hDCC;
    public unsafe HDC__* m_hDCO;
    public unsafe HBITMAP__* m_hBMP;

    public int m_iColor;
    public DJFont m_font;
    public int m_iSizeY, m_iSizeX;

    #region Constructors
    public Graphics(Graphics obj)
      {
      op_Assign(obj);
      }

    public Graphics()
      {
      }
    #endregion

    public unsafe void op_Assign(Graphics obj)
      {
      m_hDC=obj.m_hDC;
      m_hDCC=obj.m_hDCC;
      m_hDCO=obj.m_hDCO;
      m_hBMP=obj.m_hBMP;
      m_iColor=obj.m_iColor;
      m_font=obj.m_font;
      m_iSizeY=obj.m_iSizeY;
      m_iSizeX=obj.m_iSizeX;
      }

    virtual
    public unsafe void drawLine(int x1,int y1,int x2,int y2,int d)
      {
      // Pen style 0 with width d; the pen is deleted only after the old pen has been selected
      // back, because a GDI object should not be deleted while it is selected.
      HPEN__* hPen = Module1.CreatePen(0,d,(uint)m_iColor);
      void* hOldPen;
      hOldPen=Module1.SelectObject(m_hDC,hPen);
      Module1.MoveToEx(m_hDC,x1,y1,null);
      Module1.LineTo(m_hDC,x2,y2);
      // Strokes back to the start, so the segment is drawn in both directions and the current
      // position ends at (x1,y1).
      Module1.LineTo(m_hDC,x1,y1);
      Module1.SelectObject(m_hDC,hOldPen);
      Module1.DeleteObject(hPen);
      } /* drawLine() */

    virtual
    public void drawLine(int x1,int y1,int x2,int y2)
      {
      drawLine(x1,y1,x2,y2,1);
      } /* drawLine() */

    virtual
    public void drawRect(int x,int y,int w,int h)
      {
      // Four edges between the corners (x,y) and (x+w,y+h); for example, x=10 and w=5 put the
      // vertical edges at 10 and 15.
      drawLine(x,y,x+w,y);
      drawLine(x,y,x,y+h);
      drawLine(x+w,y,x+w,y+h);
      drawLine(x,y+h,x+w,y+h);
      } /* drawRect() */

    virtual
    public unsafe void fillRect(int x,int y,int w,int h)
      {
      Module1.RECT r;
      // GDI excludes the right and bottom edges from the fill, so exactly w by h pixels are
      // painted.
      r.left=x; r.top=y; r.right=x+w; r.bottom=y+h;
      void* hBrush = Module1.CreateSolidBrush((uint)m_iColor);
      Module1.FillRect(m_hDC,&r,hBrush);
      Module1.DeleteObject(hBrush);
      } /* fillRect() */

    virtual
    public unsafe void fillPolygon(int[] xs,int[] ys,int n)
      {
      // n must not exceed xs.Length or ys.Length, or the copy below throws.
      Module1.POINT* pt = stackalloc Module1.POINT[n];
      for (int i=0;i<n;i++)
        {
        pt[i].x=xs[i];
        pt[i].y=ys[i];
        }
      void* hBrush = Module1.CreateSolidBrush((uint)m_iColor);
      // A one-pixel pen in the fill colour outlines the polygon, so its edge matches the interior.
      HPEN__* hPen = Module1.CreatePen(0,1,(uint)m_iColor);
      void* hOldBrush = Module1.SelectObject(m_hDC,hBrush);
      void* hOldPen = Module1.SelectObject(m_hDC,hPen);
      Module1.Polygon(m_hDC,pt,n);
      // Restores the previous pen and brush in reverse order, then deletes the new ones, which are
      // no longer selected.
      Module1.SelectObject(m_hDC,hOldPen);
      Module1.SelectObject(m_hDC,hOldBrush);
      Module1.DeleteObject(hPen);
      Module1.DeleteObject(hBrush);
      } /* fillPolygon() */

    virtual
    public unsafe void drawString(sbyte* str,int x,int y)
      {
      HFONT__* hOldFont;
      Module1.SetTextColor(m_hDC,(uint)m_iColor);
      // m_font must have been set with setFont; a null font throws here.
      hOldFont = (HFONT__*)Module1.SelectObject(m_hDC,m_font.m_hf);
      // Transparent mode leaves the pixels behind the glyphs unchanged; the text colour and this
      // background mode stay set on the DC afterwards.
      Module1.SetBkMode(m_hDC,TRANSPARENT);
      // str must be a zero-terminated ANSI string; lstrlenA supplies its length.
      Module1.TextOutA(m_hDC,x,y,str,Module1.lstrlenA(str));
      Module1.SelectObject(m_hDC,hOldFont);
      } /* drawString() */

    public static int getColorOfRGB(int r,int g,int b)
      {
      // Packs the colour as 0x00BBGGRR; for example, r=255, g=128, b=0 gives 0x80FF.
      return (r & 0xff) | ((g & 0xff)<<8) | ((b & 0xff)<<16);
      } /* getColorOfRGB() */

    virtual
    public unsafe void @lock()
      {
      // The memory DC and bitmap are created once and reused until _deleteDCC clears them.
      if (m_hDCC==null)
        {
        m_hDCC = Module1.CreateCompatibleDC(m_hDCO);
        m_hBMP = Module1.CreateCompatibleBitmap(m_hDCO,m_iSizeX,m_iSizeY);
        Module1.SelectObject(m_hDCC,m_hBMP);
        // Seeds the new bitmap with what m_hDC currently shows, so drawing continues on the
        // visible image.
        Module1.BitBlt(m_hDCC,0,0,m_iSizeX,m_iSizeY,m_hDC,0,0,SRCCOPY);
        }
      // From here, every drawing method targets the memory DC.
      m_hDC=m_hDCC;
      return;
      }

    virtual
    public unsafe void unlock(byte forced)
      {
      // lock must have run first, so that m_hDC is the memory DC; the forced argument is not read.
      Module1.BitBlt(m_hDCO,0,0,m_iSizeX,m_iSizeY,m_hDC,0,0,SRCCOPY);
      m_hDC = m_hDCO;
      }

    public void setColor(int c)
      {
      m_iColor=c;
      } /* setColor() */

    public virtual void setFont(DJFont f)
      {
      m_font=f;
      } /* setFont() */

    public virtual unsafe void setPixel(int x,int y,int color)
      {
      Module1.SetPixel(m_hDC,x,y,(uint)color);
      } /* setPixel() */

    public virtual unsafe void setPixel(int x,int y)
      {
      Module1.SetPixel(m_hDC,x,y,(uint)m_iColor);
      } /*  setPixel() */

    public void _wm_size(int y,int x)
      {
      m_iSizeY=y;
      m_iSizeX=x;
      // The off-screen bitmap still has the old size, so it is dropped here and rebuilt by the
      // next lock.
      _deleteDCC();
      return;
      }

    /// <summary>
    /// The DC is deleted before its bitmap, which stays selected into it until then, and the DC
    /// pointer is cleared so that lock() can make a new one.
    /// </summary>
    public unsafe void _deleteDCC()
      {
      if (m_hDCC!=null)
        {
        Module1.DeleteDC(m_hDCC);
        Module1.DeleteObject(m_hBMP);
        m_hDCC=null;
        }
      return;
      }
  }
