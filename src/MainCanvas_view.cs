  internal partial class MainCanvas : Canvas
  {
    /// <summary>
    /// A typ of 0 is treated as 1. The view fields are assigned after to3D(), so these values are
    /// the ones left in place. The rotation comes from typ: typ 1 gives m_iVR 0 and typ 2 gives
    /// 180.
    /// </summary>
    public void startTrainView(int typ)
    {
      if (typ == 0) typ = 1;
      m_bTrainLock = 1;
      m_iTrainView = typ;
      m_sba[5] = (sbyte)(m_sba[5] | 8);
      to3D();
      m_iVA = 8000;
      m_iVV = 27;
      m_iVH = 0;
      m_iVR = (typ - 1) * 180;
    }

    public void startTravelerView()
    {
      m_bTravelerLock = 1;
      m_bTravelerView = 1;
      m_sba[5] = (sbyte)(m_sba[5] | 8);
      to3D();
      m_iVA = 8000;
      m_iVV = 15;
      m_iVH = 0;
      m_iVR = 0;
    }

    public void startCarView()
    {
      m_bCarLock = 1;
      m_bCarView = 1;
      m_sba[5] = (sbyte)(m_sba[5] | 8);
      to3D();
      m_iVA = 8000;
      m_iVV = 12;
      m_iVH = 0;
      m_iVR = 0;
    }

    /// <summary>
    /// A positive m_iTrainView is negated rather than cleared, which keeps its magnitude. For
    /// example, 2 becomes -2. On a later call, if m_bTrainLock is still set and m_sba[5] is 4,
    /// startTrainView(-m_iTrainView) restores view 2. The lock flags are not cleared here.
    /// </summary>
    public void change3D()
    {
      if (m_iTrainView > 0)
      {
        m_iTrainView = -m_iTrainView;
      }
      else if (m_bTravelerView != 0)
      {
        m_bTravelerView = 0;
      }
      else if (m_bCarView != 0)
      {
        m_bCarView = 0;
      }
      else if (m_bTrainLock != 0 && m_sba[5] == 4)
      {
        startTrainView(-m_iTrainView);
        m_bRepaint = 1;
        return;
      }
      else if (m_bTravelerLock != 0 && m_sba[5] == 4)
      {
        startTravelerView();
        m_bRepaint = 1;
        return;
      }
      else if (m_bCarLock != 0 && m_sba[5] == 4)
      {
        startCarView();
        m_bRepaint = 1;
        return;
      }
      // Reached after a train, traveler or car view has been switched off, or when no special view
      // applies. The projection is then chosen from m_sba[5] alone, and both 2 and 3 lead to
      // to3D().
      if (m_sba[5] == 0)
        to2D();
      else if (m_sba[5] == 1)
        toQV2();
      else if (m_sba[5] == 2)
        to3D();
      else if (m_sba[5] == 3)
        to3D();
      else
        to2DH();
      m_bRepaint = 1;
    }

    /// <summary>
    /// Returns the rails that appear in both endpoint lists, which is a nested-loop intersection. A
    /// null second list gives an empty array. A rail repeated in either list is appended once per
    /// matching pair.
    /// </summary>
    public int[] getAllRail_FR()
    {
      int[] fromRails = Rail.getAll_StartEnd(this.m_iFY, this.m_iFX);
      int[] toRails = Rail.getAll_StartEnd(this.m_sdwa[13], this.m_sdwa[14]);
      int[] rails = new int[0];
      if (toRails != null)
      {
        for (int i = 0; i < fromRails.Length; ++i)
        {
          int rail = fromRails[i];
          for (int j = 0; j < toRails.Length; ++j)
          {
            if (rail == toRails[j])
              rails = TUJLib.agg(rails, rail);
          }
        }
      }
      return rails;
    }

    /// <summary>
    /// For each rail at the point, the rail id is appended and then its crossing list. A null
    /// result from Rail.getAllM gives an empty array.
    /// </summary>
    public int[] getRailListM(int y, int x, byte be)
    {
      int[] all = Rail.getAllM(y, x, be);
      int length = 0;
      if (all != null)
        length = all.Length;
      int[] list = new int[0];
      for (int i = 0; i < length; ++i)
      {
        list = TUJLib.agg(list, all[i]);
        list = TUJLib.arrayadd(list, Rail.getCrossM(all[i], y, x));
      }
      return list;
    }

    public int[] getRailListM(byte be) => this.getRailListM(this.m_swa[4], this.m_swa[5], be);

    public int[] getRailListM(byte be, byte re)
    {
      int[] result;
      if (re == 0)
      {
        result = this.getRailListM(be);
      }
      else
      {
        // Visits every cell of the rectangle from (m_iFY, m_iFX) to (m_swa[4], m_swa[5])
        // inclusive. Each axis steps toward its target by getSign of the difference, so a run from
        // 3 to 1 visits 3, 2 and 1. The equality check comes before the step, so a target equal to
        // the start visits only that cell.
        int[] list = null;
        int y = this.m_iFY;
        while (true)
        {
          int x = this.m_iFX;
          while (true)
          {
            list = TUJLib.arrayadd(list, this.getRailListM(y, x, be));
            if (x == this.m_swa[5])
              break;
            x += this.getSign(this.m_swa[5] - this.m_iFX);
          }
          if (y == this.m_swa[4])
            break;
          y += this.getSign(this.m_swa[4] - this.m_iFY);
        }
        result = TUJLib.eraseRepeatN(list, 5);
      }
      return result;
    }

    public int[] getRailListR(int fy, int fx, int ty, int tx, byte be) => this.getRailListR_main(Rail.getAllR(fy, fx, ty, tx, be));

    public int[] getRailListR(int y, int x, byte be) => this.getRailListR_main(Rail.getAllR(y, x, be));

    public int[] getRailListR(byte be) => this.getRailListR(this.m_sdwa[13], this.m_sdwa[14], be);

    public int[] getRailListRA(byte be) => this.getRailListR(this.m_iFY, this.m_iFX, this.m_sdwa[13], this.m_sdwa[14], be);

    /// <summary>
    /// Each rail is flattened into five ints: its id, from-y, from-x, to-y and to-x. Two rails
    /// therefore give 10 entries. A null input returns null, not an empty array.
    /// </summary>
    public int[] getRailListR_main(int[] ra)
    {
      int[] result;
      if (ra == null)
      {
        result = null;
      }
      else
      {
        int[] list = new int[0];
        for (int i = 0; i < ra.Length; ++i)
        {
          list = TUJLib.agg(list, ra[i]);
          list = TUJLib.agg(list, Rail.m_iFY[ra[i]]);
          list = TUJLib.agg(list, Rail.m_iFX[ra[i]]);
          list = TUJLib.agg(list, Rail.m_iTY[ra[i]]);
          list = TUJLib.agg(list, Rail.m_iTX[ra[i]]);
        }
        result = list;
      }
      return result;
    }

    public void setArrowPoint()
    {
      int[] rails = Rail.searchRailEnd(Bunki.m_z[this.m_iIdx], this.m_sdwa[13], this.m_sdwa[14]);
      // Uses index 1 if that rail end connects on side 1, otherwise index 2 if it does, otherwise
      // index 0. The low bit of the window position then picks which side's connection gives the
      // arrow direction.
      int n = Rail.getConnect(rails[1], 1) >= 0 ? 1 : (Rail.getConnect(rails[2], 1) >= 0 ? 2 : 0);
      int vector = Rail.getConnect(rails[n], TUWnd2.m_ia2Pos[this.m_iWndBunkiDia] & 1);
      this.m_iArrowY = Rail.getVectorY(vector);
      this.m_iArrowX = Rail.getVectorX(vector);
      this.m_iArrowR = -1;
    }

    /// <summary>
    /// m_iaChoiceWnd holds pairs of kind and index. The kind is 1-based, so kind 1 maps to case 0.
    /// A kind outside 1 to 6 does nothing. Every handled case also sets bit 2 in m_sba[2].
    /// </summary>
    public void execChoiceWnd(int n)
    {
      int a = this.m_iaChoiceWnd[n * 2 + 1];
      switch (this.m_iaChoiceWnd[n * 2] - 1)
      {
        case 0:
          this.m_iTrainIdx = a;
          this.m_iaTrainPassenger = null;
          this.m_bTrainCmd = 1;
          this.m_bCursorR = 0;
          this.putTrainPrm();
          this.m_sba[2] = (sbyte)(this.m_sba[2] | 2);
          break;
        case 1:
          this.m_iIdx = a;
          this.renewDiaPos();
          this.setWndFormDia();
          this.m_bFormCmd = 1;
          this.m_iDiaPF = -1;
          this.m_iDiaPS = 1;
          this.m_bDiaC = 0;
          this.m_iWndForm_p = this.m_iWndFormState;
          this.m_sba[2] = (sbyte)(this.m_sba[2] | 2);
          break;
        case 2:
          this.m_iIdx = a;
          this.m_bStation = 1;
          this.m_iWndStation_p = this.m_iWndStationWait;
          TUWnd2.startCmd(this.m_iWndStationCmd);
          this.m_sba[2] = (sbyte)(this.m_sba[2] | 2);
          break;
        case 3:
          this.m_iIdx = a;
          this.renewDiaPos();
          this.setWndBunkiDia();
          this.m_bBunkiCmd = 1;
          this.m_iDiaPF = -1;
          this.m_iDiaPS = 1;
          this.m_bDiaC = 0;
          this.m_sba[2] = (sbyte)(this.m_sba[2] | 2);
          break;
        case 4:
          this.m_iIdx = a;
          this.m_oTraveler = Traveler.obj[a];
          this.m_bTravelerCmd = 1;
          this.m_bCursorR = 0;
          this.putTravelerPrm();
          this.m_sba[2] = (sbyte)(this.m_sba[2] | 2);
          break;
        case 5:
          this.m_iIdx = a;
          this.m_oTraveler = Traveler.obj[a];
          this.m_bCarCmd = 1;
          this.m_bCursorR = 0;
          this.putCarPrm();
          this.m_sba[2] = (sbyte)(this.m_sba[2] | 2);
          break;
      }
    }

    public void wm_size()
    {
      // The main layout is sized first. The two dia windows then get the height of m_fontM for
      // both size and text. The train list is rebuilt only while m_bTrain is nonzero.
      TUWnd2._wm_size(this.Frame.getHeight(), this.Frame.getWidth(), this.getFontSize());
      TUWnd2._wm_size_main(this.m_iWndDiaM, this.m_fontM.getHeight());
      TUWnd2._wm_size_main(this.m_iWndDiaTime, this.m_fontM.getHeight());
      TUWnd2.setTextFont(this.m_iWndDiaM, this.m_fontM.getHeight());
      TUWnd2.setTextFont(this.m_iWndDiaTime, this.m_fontM.getHeight());
      if (this.m_bTrain == 0)
        return;
      this.createTrainList();
      this.putTrainList();
    }

    /// <summary>
    /// Returns the next set bit of d after v, wrapping from 7 back to 0. For example, with d having
    /// bits 1 and 4 and v = 4, it tries 5, 6, 7 and 0, then returns 1. d must have at least one of
    /// bits 0 to 7 set or the loop never ends.
    /// </summary>
    public int nextVector(int d, int v)
    {
      do
      {
        ++v;
        if (v == 8)
          v = 0;
      }
      while ((1 << v & d) == 0);
      return v;
    }

    public void startScenario(int st)
    {
      this.m_sba[6] = (sbyte)st;
      this.m_iState = 14;
      TUWnd2.endCmd(this.m_iWndTitleHajime);
      // Resets the map geometry to mesh 100 and a 256 by 256 map, and clears m_bLoad.
      this.setMeshSize(100);
      this.setMapSize(256, 256);
      this.m_bLoad = 0;
      this.m_bRepaint = 1;
    }

    public void createChoiceWnd(int y, int x)
    {
      // The pair array is cleared before the old window is erased, so any earlier choices are
      // dropped.
      this.m_iaChoiceWnd = null;
      if (this.m_iWndChoice != 0)
        TUWnd2.erase(this.m_iWndChoice);
      this.m_iWndChoice = TUWnd2.add(y, x, 8204, 8204, 0);
      TUWnd2.m_iaF[this.m_iWndChoice] = 16777215;
    }

    public void callNextFrame(int iMS)
    {
      if (this.m_sba[2] > 0)
        this.m_iNextCount = 0;
      // Time is counted in whole 40 ms ticks, and a call under 40 ms adds nothing. A call with 100
      // ms adds 2 ticks.
      if (iMS < 40)
        return;
      this.m_iNextCount += iMS / 40;
      int iNF = this.m_iNextCount;
      // More than 26 pending ticks are cut to 26 and the backlog is dropped.
      if (iNF > 26)
      {
        iNF = 26;
        this.m_iNextCount = 0;
      }
      int scale = this.pow_2(this.m_sba[3] - 1);
      // The tick count is multiplied by scale for nextFrame. The count it returns is divided back
      // by scale before being subtracted from the backlog. While painting, the advance is deferred
      // through m_bWaitNF.
      if (this.m_bPaint == 0)
        this.m_iNextCount -= this.nextFrame(iNF * scale, 0) / scale;
      else
        this.m_bWaitNF = 1;
      if (this.m_sba[2] <= 0)
        return;
      this.m_iNextCount = 0;
    }

    public unsafe void setStartFile(sbyte* sCSV, sbyte* sDXF, sbyte* sXML)
    {
      this.m_sCSV.op_Assign(sCSV);
      this.m_sDXF.op_Assign(sDXF);
      this.m_sXML.op_Assign(sXML);
    }

    public unsafe uint m_GetFileSize(sbyte* fn)
    {
      // Opens with GENERIC_READ, no sharing, OPEN_EXISTING and FILE_ATTRIBUTE_NORMAL. The handle
      // is closed once the size has been read.
      void* file = Module1.CreateFileA(fn, 0x80000000, 0U, null, 3U, 128U, null);
      uint fileSize = Module1.GetFileSize(file, null);
      Module1.CloseHandle(file);
      return fileSize;
    }

    /// <summary>
    /// The input is in degrees, scaled by 1e7 and offset by the origin m_sdwa[20], then divided by
    /// 9. For example, with an origin of 350000000, 35.00001 gives 100 / 9, which is 11.
    /// </summary>
    public int getRY(double y)
    {
      y *= 1E+07;
      y -= this.m_sdwa[20];
      return (int)(y / 9.0);
    }

    public int getRX(double x)
    {
      x *= 1E+07;
      x -= this.m_sdwa[21];
      // The x distance is also shrunk by FastMath.cos of the origin y taken back to degrees.
      return (int)(x / 9.0 * (double)FastMath.cos((float)(this.m_sdwa[20] / 1E+07)));
    }

    /// <summary>
    /// An empty string returns null. Each field is parsed with atoi, and parsing resumes after each
    /// comma (44). For example, "1,2," gives [1,2] and "1,,2" gives [1,0,2].
    /// </summary>
    public unsafe int[] CSVtoArray(sbyte* s)
    {
      if (*s == 0)
        return null;
      int[] values = new int[0];
      while (*s != 0)
      {
        values = TUJLib.agg(values, Module1.atoi(s));
        sbyte* comma = Module1.strchr(s, 44);
        if (comma != null)
          s = comma + 1;
        else
          break;
      }
      return values;
    }

    public unsafe int createModelPlugin(
      Model m,
      sbyte* tf,
      int[] po,
      int[] co,
      int[] li,
      int[] tc,
      int[] cc)
    {
      // Returns 0 without touching m when po or co is null. Otherwise it builds triangle and quad
      // primitives, each without and with per-face normals. It adds only the non-null ones to
      // m.m_gr, then fills the rest through createModel_main and returns 1.
      if (po == null || co == null)
        return 0;
      m.m_prTN = this.createPrimitive_Po(po, 3, li, 0);
      m.m_prTP = this.createPrimitive_Po(po, 3, li, Primitive.NORMAL_PER_FACE);
      m.m_prQN = this.createPrimitive_Po(po, 4, li, 0);
      m.m_prQP = this.createPrimitive_Po(po, 4, li, Primitive.NORMAL_PER_FACE);
      if (m.m_prTN != null)
        m.m_gr.addElement(m.m_prTN);
      if (m.m_prTP != null)
        m.m_gr.addElement(m.m_prTP);
      if (m.m_prQN != null)
        m.m_gr.addElement(m.m_prQN);
      if (m.m_prQP != null)
        m.m_gr.addElement(m.m_prQP);
      this.createModel_main(m, po, co, li, 0, 0);
      return 1;
    }

    public static int[] m_iaKA = new int[20];
    public static sbyte[] m_sbaKey = new sbyte[20];
    public static short[] m_swaKey = new short[20];
    public static readonly J_String m_sIME = new J_String();
  }
