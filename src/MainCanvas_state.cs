using System;

/// <summary>
/// What each tick does in each game state: the title menus, the new-game chain and, in play,
/// the modal windows, the command menus and the map cursor.
/// </summary>
internal partial class MainCanvas
  {
    // The menu code of each window (see selectRow), by window id.
    public int[] m_iaWndCode;

    /// <summary>
    /// A window at logical (y, x) with width word w, fitted to its rows ('|' separated).
    /// </summary>
    private int wnd(int y, int x, int w, int code, string rows)
      {
      int id = TUWnd2.add(y, x, 0x2000, w, 0);
      m_iaWndCode[id] = code;
      string[] a = rows.Split('|');
      for (int i = 0; rows.Length > 0 && i < a.Length; i++)
        TUWnd.setString(id, i, new J_String(a[i]));
      return id;
      }

    /// <summary>
    /// Creates every window; Main calls it once the game class exists. Sub-menus get their place
    /// when they open (openWnd); the others are placed here: menus and dialogs below the top bar
    /// on the left, Fund, Cost, Msg and YesNo on the right, the status lines at the bottom.
    /// </summary>
    public void initWnd()
      {
      const int MENU = 0x2000 | 104, FIT = 0x2000, EDGE = -0x1000, BAR = 20;
      string s = "";
      m_iaWndCode = new int[256];
      m_iWndTitleBG = TUWnd2.add(0, 0, 0x4000, 0x4000, 0x203050);
      TUWnd2.m_iaF[m_iWndTitleBG] = -1;
      TUWnd2.addText(m_iWndTitleBG, 2, 4, "Railway Simulation");
      m_iWndTitleMenu = wnd(-96, -24, MENU, 100, "New game|Map options|Files|Login|Quit");
      m_iWndTitleHajime = wnd(0, 0, MENU, -1001, "Towns|Demo line|Empty map");
      m_iWndTitleSonotaA = wnd(0, 0, MENU, 1002, "Map size|Mesh size|Time scale");
      m_iWndTitleChoMapSize = wnd(0, 0, MENU, -10021, "256|512");
      m_iWndTitleChoMeshSize = wnd(0, 0, MENU, -10022, "50|100|200");
      m_iWndTitleChoTimeScale = wnd(0, 0, MENU, -10023, "Scale 0|Scale 1|Scale 2|Scale 3|Scale 4|Scale 5|Scale 6");
      TUWnd2.m_ia2Pos[m_iWndTitleChoMeshSize] = 1;
      m_iWndTitleSonotaB = wnd(0, 0, MENU, 1003, "Load game");
      m_iWndTitleLogin = wnd(0, 0, MENU, -1004, "ID|Password|Name");

      m_iWndCmd = wnd(-BAR, 0, MENU, 0, "Rail|Train|Station|Signal|Property|Road|Function|Info");
      m_iWndCRail = wnd(0, 0, MENU, 1, "Ground|Elevated|Underground|Remove|Speed class");
      m_iWndCRSecchi = wnd(0, 0, MENU, 11, "Track|Embankment");
      m_iWndCRKouka = wnd(0, 0, MENU, 12, "Grade|To ground");
      m_iWndCRKFusetsu = wnd(0, 0, MENU, -121, "Level|Up 1|Up 2|Up 3|Down 1|Down 2|Down 3");
      m_iWndCTrain = wnd(0, 0, MENU, 2, "Train list");
      m_iWndCStation = wnd(0, 0, MENU, 3, "Platform|Yard|Remove platform|Station|Remove station");
      m_iWndCSignal = wnd(0, 0, MENU, 4, "Signal|Remove");
      m_iWndCProp = wnd(0, 0, MENU, 5, "Buy land|Sell land|Build|Demolish");
      for (int i = 0; i < 24; i++)
        s += (i < 12 ? "|House " : "|Office ") + (i % 12 + 1);
      m_iWndCPBuild = wnd(0, 0, MENU, -53, s.Substring(1));
      m_iWndCRoad = wnd(0, 0, MENU, 6, "Road|Remove");
      m_iWndCFunc = wnd(0, 0, MENU, 7, "Screen|Font|Grid|Cursor|Put|Balance|Sketch|Stations|Rails|Terrain");
      m_iWndCInfo = wnd(0, 0, MENU, 8, "Assets|Income|Account|System|Quit");
      m_iWndCFCScreen = wnd(0, 0, MENU, -71, "2D lines|2D|Quarter|Quarter lit|3D|Whole map|Status lines");
      TUWnd2.m_ia2Pos[m_iWndCFCScreen] = 2;
      m_iWndCFCFont = wnd(0, 0, MENU, -72, "Large|Medium|Small");
      m_iWndCFCGrid = wnd(0, 0, MENU, -73, "Grid 10|Grid 25|Grid 50|Grid 100|Grid lines");
      TUWnd2.m_ia2Pos[m_iWndCFCGrid] = 2;
      m_iWndCFCCursor = wnd(0, 0, MENU, -74, "Speed 1|Speed 2|Speed 3|Speed 4");
      m_iWndCFCPut = wnd(0, 0, MENU, -75, "Train colours|Speed colours|Outlines|Date and time");
      m_iWndCFCBalance = wnd(0, 0, MENU, -76, "Fund|Fund and assets|Equity ratio");
      m_iWndCFCSketch = wnd(0, 0, MENU, -77, "Open|Hide");
      m_iWndCFCEtc = wnd(0, 0, MENU, 0, "");
      m_iWndCFCGround = wnd(0, 0, MENU, 0, "");
      m_iWndCFCInit = wnd(0, 0, MENU, 0, "");
      m_iWndCFCRRate = wnd(0, 0, MENU, 0, "");
      m_iWndCFCCSV = wnd(0, 0, MENU, 0, "");
      m_iWndCFCDXF = wnd(0, 0, MENU, 0, "");
      m_iWndCFCXML = wnd(0, 0, MENU, 0, "");
      m_iWndSystem = wnd(0, 0, MENU, 84, "Save|Load|Send game");
      m_iWndEntryCmd = wnd(-BAR, 0, MENU, 0, "");
      m_iWndRank = wnd(-BAR, 0, FIT, 0, "");
      m_iWndAssets = wnd(-BAR, -108, FIT, 0, "Assets");
      m_iWndIncome = wnd(-BAR, -108, FIT, 0, "Income");
      m_iWndAccount = wnd(-BAR, -108, FIT, 0, "Account");

      // The strip behind the status lines at the bottom.
      m_iWndBG = TUWnd2.add(EDGE, 0, 26, 0x4000, 0);
      TUWnd2.m_iaF[m_iWndBG] = -1;
      m_iWndDate = wnd(0, 0, FIT, 0, "");
      m_iWndTime = wnd(0, -66, FIT, 0, "");
      m_iWndFund = wnd(0, EDGE, FIT, 0, "Fund");
      TUWnd2.addText(m_iWndFund, 0, 7, "");
      m_iWndCost = wnd(-17, EDGE, FIT, 0, "");
      m_iWndMsg = wnd(-34, EDGE, FIT, 0, "");
      m_iWndYesNo = wnd(-51, EDGE, FIT, 0, "");
      TUWnd2.addText(m_iWndYesNo, 0, 0, "Yes");
      TUWnd2.addText(m_iWndYesNo, 0, 5, "No");
      m_iWndCoordinateM = wnd(EDGE, EDGE, FIT, 0, "");
      m_iWndCoordinateR = wnd(EDGE, EDGE, FIT, 0, "");
      m_iWndCoordinateH = wnd(EDGE, EDGE, FIT, 0, "");
      m_iWndTrainState = wnd(EDGE - 26, EDGE, FIT, 0, "");
      m_iWndTrainStateB = wnd(EDGE - 52, EDGE, FIT, 0, "");
      m_iWndTrainStateC = wnd(EDGE, EDGE, FIT, 0, "");
      m_iWndDriveStateA = wnd(EDGE, 0, FIT, 0, "");
      // Texts 0 and 1 step the speed class down and up (checkCursorKeyR), 2 shows it.
      m_iWndRailTyp = wnd(-BAR, 0, FIT, 0, "");
      TUWnd2.addText(m_iWndRailTyp, 0, 6, "<<");
      TUWnd2.addText(m_iWndRailTyp, 0, 12, ">>");
      TUWnd2.addText(m_iWndRailTyp, 0, 9, "");
      TUWnd2.addText(m_iWndRailTyp, 0, 0, "Speed");

      // Dialogs of the objects picked on the map; the Dia windows are placed at paint (setDiaM).
      m_iWndTrainCmd = wnd(-BAR, 0, MENU, 91, "Go to|Follow|Front view|Rear view|Drive|Rails off/on|Rename|Sell|Passengers|Close");
      m_iWndStationCmd = wnd(-BAR, 0, MENU, 92, "Waiting|State|Rename|Close");
      m_iWndFormCmd = wnd(-BAR, 0, MENU, 93, "Edit|Range|Copy|Paste|Close");
      m_iWndPointCmd = wnd(-BAR, 0, MENU, 94, "Edit|Range|Copy|Paste|Close");
      m_iWndTravelerCmd = wnd(-BAR, 0, MENU, 95, "Follow|View|Close");
      m_iWndCarCmd = wnd(-BAR, 0, MENU, 96, "Follow|View|Close");
      m_iWndFormDia = wnd(-BAR, -108, MENU, -930, "");
      m_iWndBunkiDia = wnd(-BAR, -108, MENU, -940, "");
      m_iWndTrainPrm = wnd(-BAR, -108, FIT, 0, "");
      m_iWndTrainNameA = wnd(-BAR, -108, FIT, 0, "");
      m_iWndTravelerPrm = wnd(-BAR, -108, FIT, 0, "");
      m_iWndCarPrm = wnd(-BAR, -108, FIT, 0, "");
      m_iWndStationName = wnd(-BAR, -108, FIT, 0, "");
      m_iWndTrainPassenger = wnd(-BAR, -216, FIT, 0, "");
      m_iWndStationNameS = wnd(-BAR, -216, FIT, 0, "");
      m_iWndStation_p = m_iWndStationWait = wnd(-BAR, -216, FIT, 0, "");
      m_iWndStationState = wnd(-BAR, -216, FIT, 0, "");
      m_iWndForm_p = m_iWndFormState = wnd(-BAR, -324, FIT, 0, "");
      m_iWndFormAssets = wnd(-BAR, -324, FIT, 0, "");
      m_iWndDiaM = wnd(EDGE, 0, FIT, 0, "");
      for (int i = 0; i < 14; i++)
        TUWnd2.addText(m_iWndDiaM, i / 7, 0, (i / 7 * 12 + i % 7 * 2).ToString());
      m_iWndDiaTime = wnd(EDGE, EDGE, FIT, 0, "");

      // One row per train slot; createTrainList rebuilds it for the frame.
      m_iWndTrainList = TUWnd2.add(-BAR, 0, 10 * 13 + 4, FIT, 0);
      TUWnd.setString(m_iWndTrainList, 9, new J_String());
      m_iWndBuyTrainList = TUWnd2.add(-BAR, -180, 6 * 13 + 4, FIT | 116, 0);
      TUWnd.setString(m_iWndBuyTrainList, 5, new J_String());
      m_iWndBuyTrOld = wnd(-BAR, -180, FIT, 0, "");
      // Rows 0-3 value rows with arrows at full-width columns 4 and 7, row 4 OK and Cancel.
      m_iWndBuyTrainPrm = wnd(-BAR, -300, FIT, 0, "Cars|Red|Green|Blue");
      TUWnd2.addText(m_iWndBuyTrainPrm, 4, 0, "OK");
      TUWnd2.addText(m_iWndBuyTrainPrm, 4, 6, "Cancel");
      TUWnd2.addText(m_iWndBuyTrainPrm, 5, 0, "######");
      for (int i = 0; i < 4; i++)
        TUWnd2.addText(m_iWndBuyTrainPrm, i, 10, "");
      TUWnd2.addText(m_iWndBuyTrainPrm, 6, 0, "");
      for (int i = 0; i < 8; i++)
        TUWnd2.addText(m_iWndBuyTrainPrm, i / 2, 8 + i % 2 * 6, i % 2 == 0 ? "<" : ">");
      openWnd(m_iWndTitleMenu, 0, 0);
      }

    /// <summary>
    /// Places DiaM for the dia cell size: the hour labels above each 72-slot band and the box
    /// around both bands, at the bottom left.
    /// </summary>
    public void setDiaM()
      {
      int w = m_iWndDiaM;
      TUWnd.m_iaH[w] = m_fontS.getHeight() + 15 * m_iDiaSizeY;
      TUWnd.m_iaV[w] = 76 * m_iDiaSizeX;
      TUWnd.m_iaY[w] = Frame.getHeight() - TUWnd.m_iaH[w];
      for (int i = 0; i < 14; i++)
        TUW_Text.m_iaY[w * 256 + i] = i / 7 * 10 * m_iDiaSizeY;
      }

    public unsafe void execState(int ms)
      {
      int r;
      execSave();
      switch (m_iState)
        {
        case 0:
          r = checkWndKey(m_iaStack[m_iStack - 1]);
          if (r > 0)
            selectRow(m_iaStack[m_iStack - 1], r - 1);
          else if (r < 0 && m_iStack > 1)
            closeWnd();
          break;
        case 14:
          closeAll();
          m_iCmdNow = 0;
          m_iFY = -1;
          m_bCursorR = 1;
          m_iRailSpd = 24;
          m_bPutDateTime = 1;
          // No train is selected until one is picked.
          m_iTrainIdx = -1;
          if (m_bLoad == 0)
            {
            int[] mesh = { 50, 100, 200 };
            int map = 256 << TUWnd2.m_ia2Pos[m_iWndTitleChoMapSize];
            setMeshSize(mesh[TUWnd2.m_ia2Pos[m_iWndTitleChoMeshSize]]);
            setMapSize(map, map);
            m_sba[17] = (sbyte)TUWnd2.m_ia2Pos[m_iWndTitleChoTimeScale];
            // A terrain file sizes the map for itself.
            if (m_sXML.length() != 0)
              loadTopogr(m_sXML._toCP(), 1);
            startGame_main1();
            }
          startGame_main2();
          break;
        case 15:
          createScenario();
          break;
        case 16:
          startGame_main3();
          break;
        case 17:
          execPlay(ms);
          callNextFrame(ms);
          upkeep(ms);
          break;
        }
      }

    /// <summary>
    /// The topmost open item takes the input: yes/no, the choice window, driving, object dialogs, the
    /// train list and buy flow, info windows, command menus, the whole map, else the map cursor.
    /// </summary>
    public void execPlay(int ms)
      {
      int r, w, p = m_iDiaPos;
      if (m_bYesNo != 0)
        {
        // The question in Msg goes with the answer.
        r = checkYesNoKey(0, 0);
        if (r != 0)
          m_iMsgWait = 0;
        if (r == 1)
          execCmd(m_iYesNoCmd, 0);
        }
      else if (m_bWndChoice != 0)
        {
        r = checkWndKey(m_iWndChoice);
        if (r != 0)
          {
          m_bWndChoice = 0;
          TUWnd2.erase(m_iWndChoice);
          m_iWndChoice = 0;
          if (r > 0)
            choose(r - 1);
          }
        }
      else if (m_bDrive != 0 && m_bTrainCmd != 0)
        {
        // Driving: the keys work the train until cancel gives them back to the dialog.
        if (m_sbaKey[5] == 1 || m_iMouseR == 1)
          m_bDrive = 0;
        else
          checkFunctionKey(ms);
        }
      else if (m_bFormCmd != 0 || m_bBunkiCmd != 0)
        {
        w = m_bFormCmd != 0 ? (m_bFormDia != 0 ? m_iWndFormDia : m_iWndFormCmd) : (m_bBunkiDia != 0 ? m_iWndBunkiDia : m_iWndPointCmd);
        r = checkDiaKey(w);
        // An open value menu follows the slot: its row and, for a junction, the arrow.
        if (p != m_iDiaPos && (m_bFormDia | m_bBunkiDia) != 0)
          execDiaCmd(0);
        if (r > 0)
          selectRow(w, r - 1);
        else if (r < 0 && (m_bFormDia | m_bBunkiDia) != 0)
          m_bFormDia = m_bBunkiDia = 0;
        else if (r < 0)
          closeDlg();
        }
      else if ((w = m_bTrainCmd != 0 ? m_iWndTrainCmd : m_bStation != 0 ? m_iWndStationCmd : m_bTravelerCmd != 0 ? m_iWndTravelerCmd : m_bCarCmd != 0 ? m_iWndCarCmd : 0) != 0)
        {
        // Cancel is the dialog's last row, Close.
        r = checkWndKey(w);
        if (r != 0)
          selectRow(w, r > 0 ? r - 1 : TUWnd.m_iaN[w] - 1);
        }
      else if (m_bBuyTrain != 0)
        placeTrain(ms);
      else if (m_bBuyTrainPrm != 0)
        {
        r = checkBuyTrainPrmKey();
        if (r > 0 && buyTrain() != 0)
          {
          m_bBuyTrainPrm = m_bBuyTrainList = m_bTrain = 0;
          m_bBuyTrain = 1;
          m_bCursorR = 1;
          }
        else if (r > 0)
          putMsg(new J_String("Not enough money"), 3000);
        else if (r < 0)
          m_bBuyTrainPrm = 0;
        }
      else if (m_bBuyTrainList != 0)
        {
        r = checkBuyTrainListKey();
        if (r > 0)
          {
          m_bBuyTrainPrm = 1;
          m_iBuyTrainP = m_iBuyTrainCom = 0;
          putBuyTrainPrm();
          TUWnd2.startCmd(m_iWndBuyTrainPrm);
          }
        else if (r < 0)
          m_bBuyTrainList = 0;
        }
      else if (m_bTrain != 0)
        {
        r = checkTrainListKey();
        if (r > 0 && Train.isValid(m_iTrainS + m_iTrainC) != 0)
          {
          m_bTrain = 0;
          m_iaChoiceWnd = new int[] { 1, m_iTrainS + m_iTrainC };
          choose(0);
          }
        else if (r > 0)
          {
          m_bBuyTrainList = 1;
          m_iBuyTrainS = m_iBuyTrainC = 0;
          putBuyTrainList();
          TUWnd2.startCmd(m_iWndBuyTrainList);
          }
        else if (r < 0)
          m_bTrain = 0;
        }
      else if (m_bCStatus != 0 || m_bAccount != 0 && m_iAccountWait == 0)
        {
        if (m_sbaKey[4] == 1 || m_sbaKey[5] == 1 || isMouseClickL() != 0 || m_iMouseR == 1)
          m_bCStatus = m_bAccount = 0;
        }
      else if (m_iStack > 0)
        {
        w = m_iaStack[m_iStack - 1];
        r = checkWndKey(w);
        if (r > 0)
          selectRow(w, r - 1);
        else if (r < 0)
          closeWnd();
        }
      else if (m_bPutMap != 0)
        {
        if (checkCursorKeyS(ms) != 0)
          {
          m_bPutMap = 0;
          m_sdwa[15] = getRYfromMY(m_swa[4]);
          m_sdwa[16] = getRXfromMX(m_swa[5]);
          m_bRepaint = 1;
          }
        }
      else
        {
        r = m_bCursorR != 0 ? cursorR(ms) : checkCursorKeyM(ms);
        if (r == 1 && m_iCmdNow != 0)
          execTool();
        else if (r == 1)
          openChoice();
        else if (r < 0 && m_iCmdNow != 0)
          cancelTool();
        else if (r < 0 || m_sbaKey[9] == 1)
          openWnd(m_iWndCmd, 0, 0);
        }
      }

    /// <summary>
    /// Opens the dialog of choice n with its first row selected.
    /// </summary>
    private void choose(int n)
      {
      execChoiceWnd(n);
      TUWnd2.startCmd(m_bTrainCmd != 0 ? m_iWndTrainCmd : m_bFormCmd != 0 ? m_iWndFormCmd : m_bBunkiCmd != 0 ? m_iWndPointCmd : m_bStation != 0 ? m_iWndStationCmd : m_bTravelerCmd != 0 ? m_iWndTravelerCmd : m_iWndCarCmd);
      }

    /// <summary>
    /// The R cursor; on a rail its height is the rail's, not the ground's, so raised and
    /// underground track can be picked as well.
    /// </summary>
    private int cursorR(int ms)
      {
      int r = checkCursorKeyR(ms);
      int[] a = Rail.getAllR(m_sdwa[13], m_sdwa[14], 0);
      if (a != null && a.Length > 0)
        m_sdwa[12] = Rail.getZ(a[0], m_sdwa[13], m_sdwa[14]);
      return r;
      }

    /// <summary>
    /// Placing a bought train: the R cursor picks a rail point, then the arrow its direction.
    /// </summary>
    private void placeTrain(int ms)
      {
      int r;
      if (m_bBuyTrain == 2)
        {
        r = checkArrowKey();
        if (r > 0)
          {
          if (Train.setRail(m_iTrainS + m_iTrainC, m_sdwa[12], m_sdwa[13], m_sdwa[14], m_iArrowY, m_iArrowX) == 0)
            putMsg(new J_String("No room on the rails"), 3000);
          m_bBuyTrain = 0;
          }
        else if (r < 0)
          m_bBuyTrain = 1;
        return;
        }
      r = cursorR(ms);
      int[] d = r > 0 ? Rail.getAllDVYX(m_sdwa[12], m_sdwa[13], m_sdwa[14]) : null;
      if (d != null && d.Length > 0)
        {
        m_iArrowY = d[0];
        m_iArrowX = d[1];
        m_iArrowR = Rail.getAll_RZYX(m_sdwa[12], m_sdwa[13], m_sdwa[14])[0];
        m_bBuyTrain = 2;
        }
      else if (r < 0)
        m_bBuyTrain = 0;
      }

    /// <summary>
    /// Per-tick upkeep in play: the cost of the active tool, the cursor locks and the timers of
    /// Msg and the Account popup (ms).
    /// </summary>
    public void upkeep(int ms)
      {
      switch (m_iCmdNow)
        {
        case 3111:
        case 3211:
          if (m_iFY != -1)
            {
            renewCostForm((byte)(m_iCmdNow / 100 - 31));
            setWndCost(m_sqwCost);
            }
          break;
        case 3311:
          if (m_iFY != -1)
            {
            renewCostRForm();
            setWndCost(m_sqwCost);
            }
          break;
        case 5111:
        case 5211:
          // The 2D cursor painter marks the cells itself; the other views get them here.
          if (m_iFY != -1 && m_sba[5] > 1)
            selectRegion(m_iFY, m_iFX, m_swa[4], m_swa[5], m_iCmdNow == 5111 ? -1 : -2);
          if (m_iFY != -1)
            setWndCost(m_sqwCost);
          break;
        case 5311:
          renewCostBuildProp();
          break;
        case 5411:
          renewCostRemoveProp();
          break;
        case 6111:
        case 6211:
          if (m_swa[4] != m_iNY || m_swa[5] != m_iNX)
            {
            m_iNY = m_swa[4];
            m_iNX = m_swa[5];
            int t = getMapTyp(m_iNY, m_iNX);
            m_sqwCost = m_iCmdNow == 6211 ? (isRoad(t) != 0 ? 0 : -1) : t >= 2 && t <= 6 ? getPrice(m_iNY, m_iNX) : -1;
            setWndCost(m_sqwCost);
            m_bRepaint = 1;
            }
          break;
        }
      checkRename();
      if (m_bTrainLock != 0)
        setCursorTrain();
      // A picked group whose record went to another group closes its dialog; a followed group
      // that has arrived is no longer followed or viewed.
      if ((m_bTravelerCmd | m_bCarCmd) != 0 && Traveler.obj[m_iIdx] != m_oTraveler)
        execTravelerCmd(2);
      if ((m_bTravelerLock | m_bCarLock) != 0 && setCursorTraveler() == 0)
        m_bTravelerLock = m_bCarLock = m_bTravelerView = m_bCarView = 0;
      if ((m_bTrainLock | m_bTravelerLock | m_bCarLock) != 0)
        m_bRepaint = 1;
      if (m_bTravelerCmd != 0)
        putTravelerPrm();
      if (m_bCarCmd != 0)
        putCarPrm();
      if (m_iMsgWait > 0 && (m_iMsgWait -= ms) <= 0)
        {
        m_iMsgWait = 0;
        m_bRepaint = 1;
        }
      if (m_iAccountWait > 0 && (m_iAccountWait -= ms) <= 0)
        {
        m_iAccountWait = m_bAccount = 0;
        m_bRepaint = 1;
        }
      }
  }
