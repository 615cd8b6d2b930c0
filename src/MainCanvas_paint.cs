using System;

/// <summary>
/// Painting the map: the 2D views, the quarter views and 3D, the whole map and the sketch.
/// </summary>
internal partial class MainCanvas
  {
    private const uint GL_DEPTH_TEST = 2929, GL_CULL_FACE = 2884, GL_TEXTURE_2D = 3553;
    private static readonly int[] s_iaMeshClr = { 0x225511, 0x99ffff, 0xddcc66, 0xaa9933, 0x225511, 0x114422, 0xc0b890, 0x998866 };

    /// <summary>
    /// Draws the map part of a frame in states 14, 15 and 17; execPaint draws the windows over it.
    /// </summary>
    public void paintMap(Graphics g)
      {
      if (m_iState != 17 || m_bPutMap != 0)
        {
        putMapS(g);
        // Pre-run progress: m_iIdx goes from 0 to -31 as the 32 days pass.
        if (m_iState == 15)
          {
          m_tug.setColor(0xffffff);
          g.fillRect(0, Frame.getHeight() - 6, Frame.getWidth() * -m_iIdx / 32, 6);
          }
        return;
        }
      if (m_sba[5] < 2)
        paint2D(g);
      else
        paint3D(g);
      }

    /// <summary>
    /// Cell colours as putMapS has them, with field as the map ground, roads grey and platform
    /// cells light grey.
    /// </summary>
    public int getMeshColor(int my, int mx)
      {
      int t = getMapTyp(my, mx);
      if (t == 6 && getMapIdx(my, mx) >= 0)
        return 0xcccccc;
      if (t < 0)
        return -1;
      if (t < 8)
        return s_iaMeshClr[t];
      if (t < 24)
        return 0x888888;
      if (t == 24)
        return 0xffffff;
      return t < 37 ? 0xbbbbff : 0xffbbbb;
      }

    /// <summary>
    /// Simple 2D and 2D: the frame is drawn in painter's order with the depth test off, so the
    /// 2D depth counter only has to stay inside the clip range.
    /// </summary>
    public void paint2D(Graphics g)
      {
      int w = Frame.getWidth(), h = Frame.getHeight(), bs = m_iBlockSize, m = m_swa[6];
      int ds = m_gl.m_iDSCnt;
      new Graphics3D(0f, 0f, 0.4f);
      Module1.glDisable(GL_DEPTH_TEST);
      int xa = getSXfromRX(0), xb = getSXfromRX(m * m_swa[1]), ya = getPYfromRY(m * m_swa[0]), yb = getPYfromRY(0);
      if (m_bPutSketch != 0)
        putSketch(Math.Max(0, xa), Math.Max(0, ya), Math.Min(w, xb), Math.Min(h, yb));
      else
        {
        m_tug.setColor(0x225511);
        g.fillRect(xa, ya, xb - xa, yb - ya);
        }
      int y1 = Math.Min(m_swa[0] - 1, getRYfromPY(0) / m), x1 = Math.Min(m_swa[1] - 1, getRXfromSX(w) / m);
      for (int my = Math.Max(0, getRYfromPY(h) / m); my <= y1; my++)
        {
        m_gl.m_iDSCnt = -32000;
        for (int mx = Math.Max(0, getRXfromSX(0) / m); mx <= x1; mx++)
          {
          int c = getMeshColor(my, mx);
          if (c >= 0 && (c != 0x225511 || m_bPutSketch != 0))
            drawMesh(g, getSXfromMX(mx), getPYfromMY(my) - bs + 1, bs, c);
          }
        }
      m_gl.m_iDSCnt = -32000;
      for (int i = 0; i < Rail.m_iaPutList.Length; i += 9)
        putRail2D(i);
      for (int rn = 0; rn < Rail.size(); rn++)
        if (Rail.isValid(rn) != 0)
          putSignal2D(rn);
      // Cars run from their front point back past their centre; black edges part them.
      int tw = Math.Min(28, Math.Max(5, bs * 2 / 3));
      for (int t = 0; t < Train.size(); t++)
        for (int c = 0; Train.isArrange(t) != 0 && Train.getRSIndex(t, c) >= 0; c++)
          {
          int fy = Train.getRY(t, c), fx = Train.getRX(t, c);
          int sx = getSXfromRX(fx), py = getPYfromRY(fy);
          int ex = getSXfromRX(Train.getRCX(t, c) * 2 - fx), ey = getPYfromRY(Train.getRCY(t, c) * 2 - fy);
          m_tug.setColor(0);
          m_tug.drawLineD(sx, py, ex, ey, tw + 2);
          m_tug.setColor(Train.m_Clr[t]);
          m_tug.drawLineD(sx, py, ex, ey, tw);
          }
      putCursorR(g);
      if (m_bCursorR == 0)
        {
        int sx = getSXfromMX_AX(), py = getPYfromMY_AY() - bs + 1;
        m_tug.setColor(0xffffff);
        g.drawRect(sx, py, bs - 1, bs - 1);
        m_tug.setColor(0);
        g.drawRect(sx + 1, py + 1, bs - 3, bs - 3);
        }
      if (m_bBuyTrain != 0 || m_bBunkiDia != 0)
        drawArrow();
      m_gl.m_iDSCnt = ds;
      Module1.glEnable(GL_DEPTH_TEST);
      }

    /// <summary>
    /// Draws the part of the sketch under the screen rectangle (x0,y0)-(x1,y1), which is the
    /// visible part of the map. m_hBMP holds the GL texture the sketch was loaded into.
    /// </summary>
    public unsafe void putSketch(int x0, int y0, int x1, int y1)
      {
      float u0 = (float)(getBXfromSX(x0) / m_iBMPWidth), u1 = u0 + (float)(getBWfromSW(x1 - x0) / m_iBMPWidth);
      float v0 = 1 - (float)(getBYfromPY(y0) / m_iBMPHeight), v1 = v0 - (float)(getBHfromSH(y1 - y0) / m_iBMPHeight);
      Module1.glMatrixMode(0x1701);
      Module1.glLoadIdentity();
      Module1.glOrtho(0, Frame.getWidth(), Frame.getHeight(), 0, -1, 1);
      Module1.glMatrixMode(0x1700);
      Module1.glLoadIdentity();
      Module1.glBindTexture(GL_TEXTURE_2D, (uint)m_hBMP);
      Module1.glEnable(GL_TEXTURE_2D);
      Module1.glColor3f(1, 1, 1);
      Module1.glBegin(7);
      Module1.glTexCoord2f(u0, v0);
      Module1.glVertex3i(x0, y0, 0);
      Module1.glTexCoord2f(u0, v1);
      Module1.glVertex3i(x0, y1, 0);
      Module1.glTexCoord2f(u1, v1);
      Module1.glVertex3i(x1, y1, 0);
      Module1.glTexCoord2f(u1, v0);
      Module1.glVertex3i(x1, y0, 0);
      Module1.glEnd();
      Module1.glDisable(GL_TEXTURE_2D);
      Module1.glBindTexture(GL_TEXTURE_2D, 0);
      }

    public void paint3D(Graphics g)
      {
      throw new NotImplementedException();
      }

    /// <summary>
    /// Lets the player pick a BMP and shows it under the map (CFCSketch).
    /// </summary>
    public void loadSketch()
      {
      throw new NotImplementedException();
      }
  }
