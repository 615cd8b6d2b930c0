using System;

/// <summary>
/// Painting the map: the 2D views, the quarter views and 3D, the whole map and the sketch.
/// </summary>
internal partial class MainCanvas
  {
    private static readonly int[] s_iaMeshClr = { 0x225511, 0x99ffff, 0xddcc66, 0xaa9933, 0x225511, 0x114422, 0xc0b890, 0x998866 };

    /// <summary>
    /// Draws the map part of a frame in states 14, 15 and 17; execPaint draws the windows over it.
    /// </summary>
    public void paintMap(Graphics g)
      {
      if (m_iState == 17 && m_bPutMap == 0 && m_sba[5] >= 2)
        {
        paint3D(g);
        return;
        }
      // 2D is drawn in painter's order with the depth test off, so the 2D depth counter only has
      // to stay inside the clip range.
      int ds = m_gl.m_iDSCnt;
      new Graphics3D(0f, 0f, 0.4f);
      Module1.glDisable(Graphics3D.GL_DEPTH_TEST);
      m_gl.m_iDSCnt = -32000;
      if (m_iState == 17 && m_bPutMap == 0)
        paint2D(g);
      else if (m_iBlockSize > 0)
        {
        // putMapS frames the view, which has a size once renewBlockSize has run.
        putMapS(g);
        // Pre-run progress: m_iIdx goes from 0 to -31 as the 32 days pass.
        if (m_iState == 15)
          {
          m_tug.setColor(0xffffff);
          g.fillRect(0, Frame.getHeight() - 6, Frame.getWidth() * -m_iIdx / 32, 6);
          }
        }
      m_gl.m_iDSCnt = ds;
      Module1.glEnable(Graphics3D.GL_DEPTH_TEST);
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
    /// Simple 2D and 2D: cells (or the sketch and its outlines), rails, signals, trains, cursor.
    /// </summary>
    public void paint2D(Graphics g)
      {
      int w = Frame.getWidth(), h = Frame.getHeight(), bs = m_iBlockSize, m = m_swa[6];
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
        if (Rail.isValid(rn) != 0 && isScreen(getPYfromRY(Rail.m_iFY[rn]), getSXfromRX(Rail.m_iFX[rn])) != 0)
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
      if (m_bBuyTrain == 2 || m_bBunkiDia != 0)
        drawArrow();
      }

    /// <summary>
    /// Draws the part of the sketch under the screen rectangle (x0,y0)-(x1,y1), which is the
    /// visible part of the map. m_hBMP holds the GL texture the sketch was loaded into.
    /// </summary>
    public unsafe void putSketch(int x0, int y0, int x1, int y1)
      {
      float u0 = (float)(getBXfromSX(x0) / m_iBMPWidth), u1 = u0 + (float)(getBWfromSW(x1 - x0) / m_iBMPWidth);
      float v0 = 1 - (float)(getBYfromPY(y0) / m_iBMPHeight), v1 = v0 - (float)(getBHfromSH(y1 - y0) / m_iBMPHeight);
      Module1.glMatrixMode(Graphics3D.GL_PROJECTION);
      Module1.glLoadIdentity();
      Module1.glOrtho(0, Frame.getWidth(), Frame.getHeight(), 0, -1, 1);
      Module1.glMatrixMode(Graphics3D.GL_MODELVIEW);
      Module1.glLoadIdentity();
      Module1.glBindTexture(Graphics3D.GL_TEXTURE_2D, (uint)m_hBMP);
      Module1.glTexParameteri(Graphics3D.GL_TEXTURE_2D, Graphics3D.GL_TEXTURE_MIN_FILTER, Graphics3D.GL_LINEAR);
      Module1.glEnable(Graphics3D.GL_TEXTURE_2D);
      Module1.glColor3f(1, 1, 1);
      Module1.glBegin(Graphics3D.GL_QUADS);
      Module1.glTexCoord2f(u0, v0);
      Module1.glVertex3i(x0, y0, 0);
      Module1.glTexCoord2f(u0, v1);
      Module1.glVertex3i(x0, y1, 0);
      Module1.glTexCoord2f(u1, v1);
      Module1.glVertex3i(x1, y1, 0);
      Module1.glTexCoord2f(u1, v0);
      Module1.glVertex3i(x1, y0, 0);
      Module1.glEnd();
      Module1.glDisable(Graphics3D.GL_TEXTURE_2D);
      Module1.glBindTexture(Graphics3D.GL_TEXTURE_2D, 0);
      }

    public Model[] m_moaBuilding;
    // Road models by neighbour mask (type - 8): 0 straight, 1 corner, 2 tee, 3 cross, and the
    // quarter turns that bring the model's arms onto the mask.
    private static readonly int[] s_iaRoadMo = { 0, 0, 0, 1, 0, 0, 1, 2, 0, 1, 0, 2, 1, 2, 2, 3 };
    private static readonly int[] s_iaRoadRot = { 0, 0, 1, 2, 0, 0, 3, 0, 1, 1, 1, 3, 0, 2, 1, 0 };

    /// <summary>
    /// Quarter views and 3D: the camera, then per 800-R chunk the ground, sea and the cached
    /// display list of buildings and roads, then rails, platforms, signals, trains and the cursor.
    /// </summary>
    public unsafe void paint3D(Graphics g)
      {
      int w = Frame.getWidth(), h = Frame.getHeight(), m = m_swa[6], cs = Put3D.m_iChunk, n = cs / m;
      new Graphics3D(0.8f, 0.9f, 1.0f);
      Module1.glDisable(Graphics3D.GL_CULL_FACE);
      float cy = m_la[15] / 1000f, cx = m_la[16] / 1000f, cz = m_lMCZ / 1000f, ey, ex, ez;
      // R per pixel: as in 2D at this zoom, but taken along the longer side of the screen, as
      // setPutArea sizes the put area, so that the ground seen stays inside it.
      float k = m * m_swa[2] * 10f / (Math.Max(w, h) * 8);
      byte follow = (byte)(m_iTrainView > 0 || m_bTravelerView != 0 || m_bCarView != 0 ? 1 : 0);
      if (follow != 0)
        {
        // Eye m_iVV above the followed point and m_iVH to its right, looking along its way; a
        // train is seen from its head, or from its tail when looking back.
        float a = m_swa[3] + 180 + m_iVR;
        if (m_iTrainView > 0)
          {
          int t = m_iTrainIdx, c = 0, b = FastMath.cos(m_iVR) < 0 ? 2 : 0;
          while (b != 0 && Train.getRSIndex(t, c + 1) >= 0)
            c++;
          int fy = Train.getRY(t, c), fx = Train.getRX(t, c), dy = fy - Train.getRCY(t, c), dx = fx - Train.getRCX(t, c);
          a = m_iVR + TUJLib.getAngleYX360f(dy, dx);
          cy = fy - dy * b;
          cx = fx - dx * b;
          cz = Train.getRZ(t, c);
          }
        float sn = FastMath.sin(a), co = FastMath.cos(a);
        ey = cy + sn * 3 - co * m_iVH;
        ex = cx + co * 3 + sn * m_iVH;
        ez = cz + m_iVV;
        cy = ey + sn * 1000;
        cx = ex + co * 1000;
        cz = ez;
        m_g3.setPerspectiveView(2, 30000, w, h);
        }
      else
        {
        float vy = get3DPosY(), vx = get3DPosX(), d = (float)Math.Sqrt(vy * vy + vx * vx + (float)m_iVA * m_iVA);
        // Parallel: the eye 16000 back. 3D: as far back as shows the parallel view's height
        // at the cursor through the 30 degree field.
        float r = 16000 / d;
        if (m_sba[5] == 4)
          {
          r = h * k * 1.866f / d;
          m_g3.setPerspectiveView(r * d / 16, r * d * 8, w, h);
          }
        else
          m_g3.setParallelView((int)(w * k), (int)(h * k));
        ey = cy + vy * r;
        ex = cx + vx * r;
        ez = cz + m_iVA * r;
        }
      Module1.gluLookAt(ex, ey, ez, cx, cy, cz, 0, 0, 1);
      // The sun, high in the south-east.
      float* sun = stackalloc float[] { 3, -5, 10, 0 };
      Module1.glLightfv(Graphics3D.GL_LIGHT0, 0x1203, sun);
      putCursorR(g);
      if (m_prRail1 == null)
        setPrimitiveTrack();
      // The chunks of the put area that setPutArea sets.
      int y1 = Math.Min((m_swa[0] - 1) / n, Map.m_rty / cs), x1 = Math.Min((m_swa[1] - 1) / n, Map.m_rtx / cs);
      for (int dy = Math.Max(0, Map.m_rfy / cs); dy <= y1; dy++)
        for (int dx = Math.Max(0, Map.m_rfx / cs); dx <= x1; dx++)
          putChunk(dy, dx, cs, n);
      int[] pl = Rail.m_iaPutList;
      for (int i = 0; i < pl.Length; i += 9)
        {
        int c = m_sba[14] != 0 ? getRailColor_spd(pl[i + 1]) : 0xffffff;
        if (m_sba[12] != 0 && pl[i + 2] >= 0 && Heisoku.m_ti[pl[i + 2]] >= 0)
          c = Train.m_Clr[Heisoku.m_ti[pl[i + 2]]];
        putRail3D(pl[i + 3], pl[i + 4], pl[i + 5], pl[i + 6], pl[i + 7], pl[i + 8], c, pl[i]);
        }
      if (m_bPutRail3D != 0)
        putRail3D(m_iPutRailFZ, m_iPutRailFY, m_iPutRailFX, m_iPutRailTZ, m_iPutRailTY, m_iPutRailTX, m_iPutRailCol, 0);
      m_bPutRail3D = 0;
      for (int f = 0; f < FoBuild.size(); f++)
        if (FoBuild.isValid(f) != 0 && isPutArea(FoBuild.m_fy[f], FoBuild.m_fx[f]) != 0)
          {
          pushSegment(FoBuild.m_fz[f], FoBuild.m_fy[f], FoBuild.m_fx[f], FoBuild.m_tz[f], FoBuild.m_ty[f], FoBuild.m_tx[f]);
          m_g3.renderObject3D(FoBuild.m_typ[f] == 0 ? m_prYard : m_prPlatform, null);
          Module1.glPopMatrix();
          }
      // Signals stand beside the start of their rail, on the left, as putSignal2D has them.
      for (int rn = 0; rn < Rail.size(); rn++)
        {
        int s = Rail.isValid(rn) != 0 ? Rail.getSignal(rn) : -1;
        if (s < 0 || isPutArea(Rail.m_iFY[rn], Rail.m_iFX[rn]) == 0)
          continue;
        float a = Rail.getAngle(rn), sn = FastMath.sin(a), co = FastMath.cos(a);
        Module1.glPushMatrix();
        Module1.glTranslatef(Rail.m_iFX[rn] + (co * 5 - sn * 8) * m / 40, Rail.m_iFY[rn] + (sn * 5 + co * 8) * m / 40, Rail.m_iFZ[rn]);
        m_g3.renderObject3D(m_prSignalW, null);
        m_g3.renderObject3D(Signal.m_st[s] == 0 ? m_prSignalR : m_prSignalG, null);
        Module1.glPopMatrix();
        }
      // Each car spans from its rear (mirror of the front point through the centre) to the
      // front: the head car takes the type's first primitive, the others its second.
      for (int t = 0; t < Train.size(); t++)
        {
        if (Train.isArrange(t) == 0)
          continue;
        setPrimitiveTrainClr(Train.m_Typ[t], Train.m_Clr[t]);
        int a = Train.m_Typ[t] == 0 ? 0 : Train.m_Typ[t] < 3 ? 1 : 3;
        for (int c = 0; Train.getRSIndex(t, c) >= 0; c++)
          {
          int fy = Train.getRY(t, c), fx = Train.getRX(t, c), fz = Train.getRZ(t, c);
          pushSegment(fz, Train.getRCY(t, c) * 2 - fy, Train.getRCX(t, c) * 2 - fx, fz, fy, fx);
          m_g3.renderObject3D(m_praTrain[c == 0 || a == 0 ? a : a + 1], null);
          Module1.glPopMatrix();
          }
        }
      if ((m_iFT == 100 || m_iFT == 101) && m_iFY != -1)
        for (int my = Math.Max(0, Map.m_rfy / m); my <= Math.Min(m_swa[0] - 1, Map.m_rty / m); my++)
          for (int mx = Math.Max(0, Map.m_rfx / m); mx <= Math.Min(m_swa[1] - 1, Map.m_rtx / m); mx++)
            if (m_sbaSelectRegion[my * m_swa[1] + mx] != 0)
              {
              Module1.glPushMatrix();
              Module1.glTranslatef(mx * m, my * m, Map.getZ(my, mx));
              m_g3.renderObject3D(m_prSelectRegion, null);
              Module1.glPopMatrix();
              }
      if (follow != 0)
        return;
      Module1.glPushMatrix();
      if (m_bCursorR != 0)
        {
        Module1.glTranslatef(m_sdwa[14], m_sdwa[13], m_sdwa[12]);
        if (m_bBuyTrain == 2 || m_bBunkiDia != 0)
          {
          Module1.glRotatef(TUJLib.getAngleYX360f(m_iArrowY, m_iArrowX), 0, 0, 1);
          m_g3.renderObject3D(m_prArrow, null);
          }
        m_g3.renderObject3D(m_grCursorR, null);
        }
      else
        {
        Module1.glTranslatef(getRXfromMXC(m_swa[5]), getRYfromMYC(m_swa[4]), cz);
        m_g3.renderObject3D(m_grCursorM, null);
        }
      Module1.glPopMatrix();
      }

    public byte isPutArea(int ry, int rx)
      {
      return (byte)(ry >= Map.m_rfy && ry <= Map.m_rty && rx >= Map.m_rfx && rx <= Map.m_rtx ? 1 : 0);
      }

    /// <summary>
    /// Pushes a matrix that lays a model built from x 0 to 100 along the segment F to T.
    /// </summary>
    public void pushSegment(int fz, int fy, int fx, int tz, int ty, int tx)
      {
      float l = (float)Math.Sqrt((double)(ty - fy) * (ty - fy) + (double)(tx - fx) * (tx - fx));
      Module1.glPushMatrix();
      Module1.glTranslatef(fx, fy, fz);
      Module1.glRotatef(TUJLib.getAngleYX360f(ty - fy, tx - fx), 0, 0, 1);
      Module1.glRotatef((float)(-Math.Atan2(tz - fz, l) * 180 / Math.PI), 0, 1, 0);
      Module1.glScalef((float)Math.Sqrt(l * l + (double)(tz - fz) * (tz - fz)) / 100, 1, 1);
      }

    /// <summary>
    /// A rail in colour c; a raised one gets a deck and piers.
    /// </summary>
    public void putRail3D(int fz, int fy, int fx, int tz, int ty, int tx, int c, int el)
      {
      pushSegment(fz, fy, fx, tz, ty, tx);
      if (el > 0)
        m_g3.renderObject3D(m_prRailE, null);
      m_g3.renderObject3D(m_prRail1, null);
      setRailColor(c);
      m_g3.renderObject3D(m_prRail2, null);
      Module1.glPopMatrix();
      // Piers every cell along a raised rail, from the ground up.
      for (int i = 0, n = Math.Max(1, TUJLib.getLength(fy, fx, ty, tx) / m_swa[6]); el > 0 && i < n; i++)
        {
        int y = fy + (ty - fy) * i / n, x = fx + (tx - fx) * i / n;
        float z = (float)Map.getZ_RYX(y, x);
        Module1.glPushMatrix();
        Module1.glTranslatef(x, y, z);
        Module1.glScalef(1, 1, (fz + (tz - fz) * i / n - z) / 100);
        m_g3.renderObject3D(m_prPier, null);
        Module1.glPopMatrix();
        }
      }

    /// <summary>
    /// One chunk: its ground blocks and the sea under them, and its display list of batched
    /// buildings (createDrawGroup), other buildings and roads, rebuilt when m_iaDraw or Put3D no
    /// longer hold the chunk. A ground block is 8 x 8 cells (setMeshSize, clearGroundID); the
    /// chunk holding a block's first cell draws it.
    /// </summary>
    public void putChunk(int dy, int dx, int cs, int n)
      {
      int i = getDI_dyx(dy, dx), key = dy * 4096 + dx;
      byte renew = 0;
      if (m_iaDraw[i] != key || Put3D.m_iaKey[i] != key)
        {
        m_graDraw[i] = createDrawGroup(dy, dx);
        m_iaDraw[i] = Put3D.m_iaKey[i] = key;
        renew = 1;
        if (m_uiDrawDL[i] != 0)
          Module1.glDeleteLists(m_uiDrawDL[i], 1);
        m_uiDrawDL[i] = 0;
        }
      for (int gy = dy * n / 8; gy * 8 < (dy + 1) * n && gy * 8 < m_swa[0]; gy++)
        for (int gx = dx * n / 8; gx * 8 < (dx + 1) * n && gx * 8 < m_swa[1]; gx++)
          if (gy * 8 >= dy * n && gx * 8 >= dx * n)
            putGround(gy, gx, renew);
      if (m_uiDrawDL[i] == 0)
        {
        if (m_moaBuilding == null)
          m_moaBuilding = new Model[49];
        m_uiDrawDL[i] = Module1.glGenLists(1);
        Module1.glNewList(m_uiDrawDL[i], 0x1300);
        if (m_graDraw[i] != null)
          m_g3.renderObject3D(m_graDraw[i], null);
        for (int j = 0; j < n * n; j++)
          {
          int my = dy * n + j / n, mx = dx * n + j % n, t = getMapTyp(my, mx), r = 0;
          Model mo = null;
          if (isRoad(t) != 0)
            {
            mo = new Model[] { m_moRoadH, m_moRoadL, m_moRoadT, m_moRoadC }[s_iaRoadMo[t - 8]];
            r = s_iaRoadRot[t - 8] * 90;
            }
          else if (t >= 28 && t <= 48 && (t <= 36 || t >= 40))
            mo = m_moaBuilding[t] ?? (m_moaBuilding[t] = createModel(t));
          if (mo == null)
            continue;
          int ry = getRYfromMYC(my), rx = getRXfromMXC(mx);
          Module1.glPushMatrix();
          Module1.glTranslatef(rx, ry, (int)Map.getZ_RYX(ry, rx) + (t < 24 ? 1 : 0));
          Module1.glRotatef(r, 0, 0, 1);
          m_g3.renderObject3D(mo.m_gr, null);
          Module1.glPopMatrix();
          }
        Module1.glEndList();
        }
      Module1.glCallList(m_uiDrawDL[i]);
      }

    /// <summary>
    /// Ground block (gy, gx) with the sea under it; its heights and colours are made again when
    /// m_iaGroundID does not hold the block or renew is set.
    /// </summary>
    private void putGround(int gy, int gx, byte renew)
      {
      int key = gy * Map.m_pux + gx, ig = key % 2401;
      Primitive p = (m_bBuNorNow != 0 ? m_praGroundP : m_praGroundN)[ig];
      if (m_iaGroundID[ig] != key || renew != 0)
        {
        int[] v = p.getVertexArray(), c = p.getColorArray();
        for (int j = 0; j < 64; j++)
          {
          int my = gy * 8 + j / 8, mx = gx * 8 + j % 8;
          v[j * 12 + 2] = Map.getZ(my, mx);
          v[j * 12 + 5] = Map.getZ(my, mx + 1);
          v[j * 12 + 8] = Map.getZ(my + 1, mx + 1);
          v[j * 12 + 11] = Map.getZ(my + 1, mx);
          c[j] = getMeshColor(my, mx);
          }
        if (m_bBuNorNow != 0)
          createNormalArray(p);
        m_iaGroundID[ig] = key;
        m_baGroundP_DL[ig] = 0;
        }
      Module1.glPushMatrix();
      Module1.glTranslatef(gx * 8 * m_swa[6], gy * 8 * m_swa[6], 0);
      m_g3.renderObject3D(m_prSea, null);
      if (m_bBuNorNow == 0)
        m_g3.renderObject3D(p, null);
      else
        {
        if (m_baGroundP_DL[ig] == 0)
          {
          if (m_uiaGroundP_DL[ig] == 0)
            m_uiaGroundP_DL[ig] = Module1.glGenLists(1);
          Module1.glNewList(m_uiaGroundP_DL[ig], 0x1300);
          m_g3.renderObject3D(p, null);
          Module1.glEndList();
          m_baGroundP_DL[ig] = 1;
          }
        Module1.glCallList(m_uiaGroundP_DL[ig]);
        }
      Module1.glPopMatrix();
      }

    /// <summary>
    /// The track pieces, 100 long along x: ballast, the coloured top (setRailColor), a raised
    /// deck, a pier 100 high, platforms, yards and a signal.
    /// </summary>
    public void setPrimitiveTrack()
      {
      m_prRail1 = newQuads(0x777777, 0, -16, 1, 100, -16, 1, 100, 16, 1, 0, 16, 1);
      m_prRail2 = newQuads(0xffffff, 0, -7, 2, 100, -7, 2, 100, 7, 2, 0, 7, 2);
      m_prRailE = newQuads(0xaaaaaa, 0, -20, 0, 100, -20, 0, 100, 20, 0, 0, 20, 0, 0, -20, -10, 100, -20, -10, 100, -20, 0, 0, -20, 0, 0, 20, -10, 100, 20, -10, 100, 20, 0, 0, 20, 0);
      m_prPier = newQuads(0xaaaaaa, -6, 0, 0, 6, 0, 0, 6, 0, 100, -6, 0, 100, 0, -6, 0, 0, 6, 0, 0, 6, 100, 0, -6, 100);
      m_prPlatform = newQuads(0xccccbb, 0, 18, 10, 100, 18, 10, 100, 45, 10, 0, 45, 10, 0, -45, 10, 100, -45, 10, 100, -18, 10, 0, -18, 10,
        0, 18, 0, 100, 18, 0, 100, 18, 10, 0, 18, 10, 0, -18, 0, 100, -18, 0, 100, -18, 10, 0, -18, 10);
      m_prYard = newQuads(0x887766, 0, -40, 0, 100, -40, 0, 100, 40, 0, 0, 40, 0);
      m_prSignalW = newQuads(0x333333, -1, 0, 0, 1, 0, 0, 1, 0, 40, -1, 0, 40, 0, -1, 0, 0, 1, 0, 0, 1, 40, 0, -1, 40);
      m_prSignalR = newQuads(0xff0000, -4, 0, 36, 4, 0, 36, 4, 0, 44, -4, 0, 44, 0, -4, 36, 0, 4, 36, 0, 4, 44, 0, -4, 44);
      m_prSignalG = newQuads(0x00ff00, -4, 0, 36, 4, 0, 36, 4, 0, 44, -4, 0, 44, 0, -4, 36, 0, 4, 36, 0, 4, 44, 0, -4, 44);
      m_prSea.getColorArray()[0] = 0x3366aa;
      // Cars: a box over the rails with the whole train texture on each face.
      m_praTrain = new Primitive[5];
      for (int i = 0; i < 5; i++)
        {
        m_praTrain[i] = new Primitive(4, Primitive.TEXTURE_COORD_PER_VERTEX, 5);
        new int[] { 0, -14, 34, 100, -14, 34, 100, 14, 34, 0, 14, 34, 0, -14, 4, 100, -14, 4, 100, -14, 34, 0, -14, 34,
          0, 14, 4, 100, 14, 4, 100, 14, 34, 0, 14, 34, 0, -14, 4, 0, 14, 4, 0, 14, 34, 0, -14, 34,
          100, -14, 4, 100, 14, 4, 100, 14, 34, 100, -14, 34 }.CopyTo(m_praTrain[i].getVertexArray(), 0);
        int[] tc = m_praTrain[i].getTextureCoordArray();
        for (int j = 0; j < 40; j += 8)
          new int[] { 0, 15, 15, 15, 15, 0, 0, 0 }.CopyTo(tc, j);
        }
      }

    public Primitive newQuads(int c, params int[] v)
      {
      Primitive p = new Primitive(4, Primitive.COLOR_PER_PRIMITIVE, v.Length / 12);
      v.CopyTo(p.getVertexArray(), 0);
      p.getColorArray()[0] = c;
      return p;
      }

    /// <summary>
    /// Lets the player pick a BMP and shows it under the map (CFCSketch).
    /// </summary>
    public unsafe void loadSketch()
      {
      sbyte* fn = stackalloc sbyte[260];
      fn[0] = 0;
      fixed (byte* f = System.Text.Encoding.ASCII.GetBytes("Bitmap (*.bmp)\0*.bmp\0\0"))
        if (openFile(fn, (sbyte*)f) == 0)
          return;
      InputStream s = new InputStream();
      s.m_h = Module1.CreateFileA(fn, 0x80000000, 1, null, 3, 128, null);
      // Read in whole before the file is closed.
      s._getPtr();
      s.close();
      Texture t;
      try
        {
        t = Object3D.createInstance(s);
        }
      catch (System.IO.IOException)
        {
        return;
        }
      // The sketch is kept as a GL texture; m_hBMP holds its name.
      m_hBMP = (HBITMAP__*)t.m_iTex;
      m_iBMPWidth = t.m_iTexW;
      m_iBMPHeight = t.m_iTexH;
      m_bPutSketch = 1;
      m_bRepaint = 1;
      }
  }
