using System;

/// <summary>
/// The command tree. Selecting row r of a window with code p gives the command p*10+r+1, which
/// opens the window of that code (a sub-menu, placed right of its parent level with the row) or
/// else runs execCmd. A window with a negative code -c is a list: each row runs command c with the
/// row as parameter. A tool keeps its command padded with 1s to four digits in m_iCmdNow, so the
/// elevated tool is 1211 and the underground one 1311, the codes extendRail tests.
/// </summary>
internal partial class MainCanvas
  {
    // The open menus, bottom first, and the command run when a yes/no gets "yes".
    public int[] m_iaStack = new int[8];
    public int m_iStack;
    public int m_iYesNoCmd;

    // Gradient per grid step of the Grade rows; pitches of the Grid rows.
    private static readonly int[] GRADE = { 0, 1, 2, 3, -1, -2, -3 }, GRID = { 10, 25, 50, 100 };

    public void openWnd(int w, int p, int row)
      {
      if (p != 0)
        {
        TUWnd.m_iaLY[w] = TUWnd.m_iaLY[p] - 13 * row;
        TUWnd.m_iaLX[w] = TUWnd.m_iaLX[p] - 108;
        TUWnd2.layout(w);
        }
      TUWnd2.setPos(w, TUWnd2.m_ia2Pos[w]);
      m_iaStack[m_iStack++] = w;
      m_bRepaint = 1;
      }

    public void closeWnd()
      {
      TUWnd2.endCmd(m_iaStack[--m_iStack]);
      m_bRepaint = 1;
      }

    public void closeAll()
      {
      while (m_iStack > 0)
        closeWnd();
      }

    public void closeDlg()
      {
      m_bTrainCmd = m_bFormCmd = m_bBunkiCmd = m_bStation = m_bTravelerCmd = m_bCarCmd = m_bFormDia = m_bBunkiDia = 0;
      m_sba[2] = (sbyte)(m_sba[2] & ~2);
      m_bCursorR = 1;
      m_bRepaint = 1;
      }

    public void selectRow(int w, int row)
      {
      int p = m_iaWndCode[w], c = p < 0 ? -p : p * 10 + row + 1;
      for (int k = 1; p >= 0 && k < m_iaWndCode.Length; k++)
        if (m_iaWndCode[k] == c || m_iaWndCode[k] == -c)
          {
          openWnd(k, w, row);
          return;
          }
      execCmd(c, row);
      m_bRepaint = 1;
      }

    /// <summary>
    /// The table from command to action. Titles 100x; rail 1x; trains 2x; stations 3x; signals
    /// 4x; land and buildings 5x; roads 6x; settings 7x; info 8x; object dialogs 9xx (train 91,
    /// station 92, platform 93, point 94, traveler 95, car 96; FormDia 930, BunkiDia 940).
    /// </summary>
    public void execCmd(int c, int row)
      {
      switch (c)
        {
        case 1001:
          // Towns, demo line (scenario 1), empty map (scenario 0 with ten times the money).
          startScenario(row == 1 ? 1 : 0);
          break;
        case 10021:
        case 10022:
        case 10023:
          // The choice stays in m_ia2Pos; state 14 applies it.
          closeWnd();
          break;
        case 1004:
          login(row);
          break;
        case 10031:
        case 842:
          loadGame();
          break;
        case 841:
          closeAll();
          saveGame();
          break;
        case 843:
          closeAll();
          if (m_bLogin != 0)
            sendGame();
          else
            putMsg(new J_String("Log in first"), 3000);
          break;
        case 1005:
        case 859:
          Close();
          break;
        case 111:
          tool(c, 0, 32767);
          break;
        case 112:
          tool(c, 0, 0);
          break;
        case 121:
          tool(c, 1, GRADE[row]);
          break;
        case 122:
          tool(c, 1, 32767);
          break;
        case 13:
          tool(c, 2, 0);
          break;
        case 14:
        case 15:
          tool(c, 210, 0);
          break;
        case 21:
          closeAll();
          m_bTrain = 1;
          createTrainList();
          putTrainList();
          break;
        case 31:
        case 32:
          tool(c, 300, 0);
          break;
        case 33:
          tool(c, 301, 0);
          break;
        case 51:
        case 52:
          tool(c, 49 + c, 0);
          break;
        case 53:
          m_iIdx = 25 + row;
          tool(c, -1, 0);
          break;
        case 34:
        case 35:
        case 41:
        case 42:
        case 54:
        case 61:
        case 62:
          tool(c, -1, 0);
          break;
        case 71:
          if (row == 5)
            {
            closeAll();
            m_bPutMap = 1;
            }
          else if (row == 6)
            m_sba[4] = (sbyte)(m_sba[4] + 1 & 3);
          else
            new Action[] { to2DH, to2D, toQV2, toQV3, to3D }[row]();
          break;
        case 72:
          m_sba[16] = (sbyte)row;
          wm_size();
          closeWnd();
          break;
        case 73:
          if (row == 4)
            m_bRailGrid ^= 1;
          else if (GRID[row] <= m_swa[6])
            m_swa[7] = (short)GRID[row];
          break;
        case 74:
          m_sba[23] = (sbyte)row;
          closeWnd();
          break;
        case 75:
          if (row == 3)
            m_bPutDateTime ^= 1;
          else
            m_sba[row == 2 ? 11 : 12 + row * 2] ^= 1;
          break;
        case 76:
          m_sba[18] = (sbyte)row;
          putBalanceName();
          setFund();
          closeWnd();
          break;
        case 77:
          closeAll();
          if (row == 0)
            loadSketch();
          else
            m_bPutSketch = 0;
          break;
        case 78:
        case 79:
        case 80:
          closeAll();
          loadFile(c - 78);
          break;
        case 81:
        case 82:
          closeAll();
          m_bCStatus = c - 80;
          break;
        case 83:
          closeAll();
          m_bAccount = 1;
          m_iAccountWait = 0;
          break;
        case 85:
          closeAll();
          putMsg(new J_String("Quit the game?"), 600000);
          // 859 is the yes of this question.
          m_iYesNoCmd = 859;
          startWndYesNo();
          break;
        case 90:
          sellTrainCmd();
          break;
        case 911:
        case 912:
        case 913:
        case 914:
        case 915:
        case 916:
        case 917:
        case 918:
        case 919:
        case 920:
          execTrainCmd(c - 911);
          break;
        case 921:
        case 922:
        case 923:
        case 924:
          execStationCmd(c - 921);
          break;
        case 930:
        case 940:
          execDiaSet(row);
          break;
        case 931:
        case 932:
        case 933:
        case 934:
        case 935:
        case 941:
        case 942:
        case 943:
        case 944:
        case 945:
          execDiaCmd(c % 10 - 1);
          break;
        case 951:
        case 952:
        case 953:
        case 961:
        case 962:
        case 963:
          execTravelerCmd(row);
          break;
        }
      }

    /// <summary>
    /// Starts the tool of command c: two-point tool type ft (-1 for one-point tools), gradient
    /// prm; the cell tools use the M cursor, the others the R cursor.
    /// </summary>
    private void tool(int c, int ft, int prm)
      {
      closeAll();
      for (m_iCmdNow = c; m_iCmdNow < 1000; m_iCmdNow = m_iCmdNow * 10 + 1)
        {
        }
      m_iFT = ft;
      m_iCmdPrm = prm;
      m_iFY = m_iNY = -1;
      m_sqwCost = 0;
      m_bCCost = 0;
      m_bRailTyp = ft >= 0 && ft <= 2 || c == 15 ? 1 : 0;
      m_bCursorR = c == 34 || c == 35 || c >= 53 && c <= 62 ? 0 : 1;
      m_bRepaint = 1;
      }

    /// <summary>
    /// Cancel drops the first point, or leaves the tool when there is none.
    /// </summary>
    public void cancelTool()
      {
      m_bCCost = 0;
      if (m_iFY != -1)
        m_iFY = -1;
      else
        {
        m_iCmdNow = 0;
        m_bRailTyp = 0;
        m_bCursorR = 1;
        }
      m_bRepaint = 1;
      }

    /// <summary>
    /// The cursor's confirm: a two-point tool first takes its first point (cells for the land
    /// tools), then runs its action; rails go on from the new end.
    /// </summary>
    public void execTool()
      {
      // Track and platforms may have changed: the rail put list is made again before the paint.
      m_bRepaint = m_bRenewPutArea = 1;
      if (m_iFT >= 0 && m_iFY == -1)
        {
        m_iFZ = m_sdwa[12];
        m_iFY = m_iFT >= 100 && m_iFT <= 101 ? m_swa[4] : m_sdwa[13];
        m_iFX = m_iFT >= 100 && m_iFT <= 101 ? m_swa[5] : m_sdwa[14];
        return;
        }
      switch (m_iCmdNow)
        {
        case 1111:
        case 1211:
        case 1221:
          constructRail();
          return;
        // Embankment and tunnel build to the preview's m_iN*; a refused or empty preview leaves m_sqwCost 0.
        case 1121:
          if (m_sqwCost > 0)
            constructMorido();
          return;
        case 1311:
          if (m_sqwCost > 0)
            constructTunnel();
          return;
        case 1411:
        case 1511:
          m_iaRailList = getRailListRA(0);
          if (m_iaRailList != null && m_iCmdNow == 1411)
            removeRail();
          else if (m_iaRailList != null)
            changeRail();
          break;
        case 3111:
        case 3211:
          if (m_sqwCost >= 0)
            constructFoBuild((byte)(m_iCmdNow / 100 - 31));
          break;
        case 3311:
          if (m_sqwCost >= 0)
            {
            m_iNY = m_sdwa[13];
            m_iNX = m_sdwa[14];
            removeFoBuild();
            }
          break;
        case 3411:
          if (constructStation() < 0)
            putMsg(new J_String("No station here"), 3000);
          break;
        case 3511:
          if (getMapTyp(m_swa[4], m_swa[5]) == 24)
            removeStBuild();
          break;
        case 4111:
          setSignal(m_sdwa[12], m_sdwa[13], m_sdwa[14]);
          break;
        case 4211:
          eraseSignal(m_sdwa[12], m_sdwa[13], m_sdwa[14]);
          break;
        case 5111:
          buyTochi();
          break;
        case 5211:
          sellTochi();
          break;
        case 5311:
          // A cost of 0 is a cell that takes no building: one of your own, or track.
          if (m_sqwCost > 0)
            buildProp();
          else
            putMsg(new J_String("Not possible"), 3000);
          break;
        case 5411:
          if (m_sqwCost >= 0)
            removeProp();
          break;
        case 6111:
          createRoad();
          break;
        case 6211:
          if (m_sqwCost >= 0)
            eraseRoad();
          break;
        }
      m_iFY = m_iNY = -1;
      m_bCCost = 0;
      }

    /// <summary>
    /// The choice window at the mouse: one row per train, platform, station, point and traveler
    /// group at the cursor's cell, groups only up to 20 rows. Nothing there, no window.
    /// </summary>
    public void openChoice()
      {
      int m = m_swa[6], cy = m_sdwa[13] / m, cx = m_sdwa[14] / m, i;
      createChoiceWnd(m_iMouseY, m_iMouseX);
      for (int t = 0; t < Train.size(); t++)
        for (int c = 0; Train.isArrange(t) != 0 && Train.getRSIndex(t, c) >= 0; c++)
          // A car is found by its front or its centre (where following puts the cursor).
          if (Train.getRY(t, c) / m == cy && Train.getRX(t, c) / m == cx || Train.getRCY(t, c) / m == cy && Train.getRCX(t, c) / m == cx)
            {
            choice(1, t, Train.getName(t));
            break;
            }
      if ((i = searchFormIndex()) >= 0)
        choice(2, i, num("Platform ", Form.m_no[i]));
      if ((i = searchStationIndex()) >= 0)
        choice(3, i, Station.getName(i));
      for (i = 0; i < Bunki.size(); i++)
        if (Bunki.m_y[i] == m_sdwa[13] && Bunki.m_x[i] == m_sdwa[14])
          choice(4, i, num("Point ", i));
      for (i = 0; i < Traveler.obj.Length && (m_iaChoiceWnd == null || m_iaChoiceWnd.Length < 40); i++)
        {
        int[] p = Traveler.obj[i].getRYX();
        // A group on a road leg (types 3 to 5) travels by car.
        int k = p == null ? 0 : Transfer.m_typ[Traveler.obj[i].getTransfer()];
        if (p != null && p[0] / m == cy && p[1] / m == cx)
          choice(k >= 3 && k <= 5 ? 6 : 5, i, num(k >= 3 && k <= 5 ? "Car " : "People ", i));
        }
      if (m_iaChoiceWnd == null)
        {
        TUWnd2.erase(m_iWndChoice);
        m_iWndChoice = 0;
        return;
        }
      m_bWndChoice = 1;
      TUWnd2.startCmd(m_iWndChoice);
      m_bRepaint = 1;
      }

    /// <summary>
    /// The Function rows Stations, Rails and Terrain: a CSV, DXF or XML file picked with the
    /// file dialog is loaded into the running game.
    /// </summary>
    public unsafe void loadFile(int k)
      {
      sbyte* fn = stackalloc sbyte[260];
      fn[0] = 0;
      J_String f = new J_String(new string[] { "Stations\0*.csv\0\0", "Rails\0*.dxf\0\0", "Terrain\0*.xml\0\0" }[k]);
      if (openFile(fn, f._toCP()) == 0)
        return;
      if (k == 0)
        loadStation(fn);
      else if (k == 1)
        loadRail(fn);
      else
        loadTopogr(fn, 0);
      m_bRepaint = m_bRenewPutArea = 1;
      }

    private void choice(int k, int i, J_String s)
      {
      m_iaChoiceWnd = TUJLib.arrayadd(m_iaChoiceWnd, k, i);
      TUWnd.setString(m_iWndChoice, m_iaChoiceWnd.Length / 2 - 1, s);
      }
  }
