using System;

/// <summary>
/// The window fillers of the HUD, the formatters and the paint entry.
/// </summary>
internal partial class MainCanvas
  {
    /// <summary>
    /// One frame: the title below state 14, else the map (states 14, 15 and 17) and the windows
    /// over it. m_bPaint is set while drawing; m_bWaitingPaint and m_bWaitNF are cleared after.
    /// </summary>
    public void execPaint(Graphics g)
      {
      m_bPaint = 1;
      try
        {
        m_tug.m_g = g;
        g.@lock();
        if (g == m_gl)
          Module1.glClear(Graphics3D.GL_DEPTH_BUFFER_BIT);
        setFontStandard();
        if (m_iState >= 14 && m_iState != 16)
          paintMap(g);
        // The windows and what they hold are drawn with GDI, so they lie over all of the map.
        m_tug.m_g = new Graphics(g);
        if (m_iState < 14)
          TUWnd2.put(m_iWndTitleBG);
        else if (m_iState != 16)
          putWnds();
        for (int i = 0; i < m_iStack; i++)
          TUWnd2.put(m_iaStack[i]);
        if (m_bWndChoice != 0)
          TUWnd2.put(m_iWndChoice);
        if (m_bYesNo != 0)
          TUWnd2.put(m_iWndYesNo);
        g.unlock(1);
        }
      finally
        {
        m_bPaint = 0;
        m_bWaitingPaint = 0;
        m_bWaitNF = 0;
        m_dwPaintTime = Module1.timeGetTime();
        }
      }

    /// <summary>
    /// The windows of states 14, 15 and 17 below the command menus.
    /// </summary>
    public void putWnds()
      {
      J_String s = null, t = null;
      if (m_iState < 17)
        {
        // Map generation and the scenario pre-run show their progress in Msg.
        s = new J_String(m_iState == 14 ? "Building the map" : "Days to start ");
        if (m_iState == 15)
          {
          IntToString(ref t, 32 + m_iIdx, 1, 32);
          s.op_AdditionAssignment(t);
          }
        TUWnd.setString(m_iWndMsg, 0, s);
        TUWnd2.put(m_iWndMsg);
        return;
        }
      if (m_bPutDateTime != 0)
        {
        TUWnd2.put(m_iWndDate);
        TUWnd2.put(m_iWndTime);
        }
      TUWnd2.put(m_iWndFund);
      if (m_bCCost != 0 && m_iCmdNow != 0)
        TUWnd2.put(m_iWndCost);
      if (m_iMsgWait > 0)
        TUWnd2.put(m_iWndMsg);
      // m_sba[4] is the number of status lines at the bottom edge, two rows each.
      if ((m_sba[4] & 3) > 0)
        {
        TUWnd2.m_iaVW[m_iWndBG] = (m_sba[4] & 3) * 26;
        TUWnd2.layout(m_iWndBG);
        TUWnd2.put(m_iWndBG);
        if (m_bCursorR == 0)
          {
          s = new J_String("Cell ");
          coordinate(ref s, m_swa[4], m_swa[5]);
          TUWnd.setString(m_iWndCoordinateM, 0, s);
          }
        TUWnd2.put(m_bCursorR != 0 ? m_iWndCoordinateR : m_iWndCoordinateM);
        }
      if ((m_sba[4] & 3) > 1 && m_bTrainLock != 0)
        {
        putTrainState();
        TUWnd2.put(m_iWndTrainState);
        }
      if ((m_sba[4] & 3) > 2 && m_bTrainLock != 0)
        TUWnd2.put(m_iWndTrainStateB);
      if (m_bPutTrainStC != 0)
        TUWnd2.put(m_iWndTrainStateC);
      if (m_bDrive != 0)
        TUWnd2.put(m_iWndDriveStateA);
      if (m_bRailTyp != 0)
        {
        IntToString(ref s, m_iRailSpd, 2, 32);
        TUWnd.setString(m_iWndRailTyp, 2, s);
        TUWnd2.put(m_iWndRailTyp);
        }
      if ((m_bBunkiCmd | m_bFormCmd) != 0)
        setDiaM();
      if (m_bBunkiCmd != 0)
        putPointDia();
      if (m_bFormCmd != 0)
        putFormDia();
      if (m_bStation != 0)
        putStation();
      putPair(m_bTrainCmd, m_iWndTrainPrm, m_iWndTrainCmd);
      if (m_bTrainCmd != 0 && m_bTrainPassenger != 0)
        {
        if (m_iaTrainPassenger == null)
          putTrainPassenger();
        TUWnd2.put(m_iWndTrainPassenger);
        }
      putPair(m_bTravelerCmd, m_iWndTravelerPrm, m_iWndTravelerCmd);
      putPair(m_bCarCmd, m_iWndCarPrm, m_iWndCarCmd);
      putPair(m_bTrain, m_iWndTrainList, m_iWndTrainList);
      putPair(m_bBuyTrainList, m_iWndBuyTrainList, m_iWndBuyTrainList);
      putPair(m_bBuyTrainPrm, m_iWndBuyTrainPrm, m_iWndBuyTrainPrm);
      putPair(m_bCStatus, m_bCStatus == 1 ? m_iWndAssets : m_iWndIncome, 0);
      putPair(m_bAccount, m_iWndAccount, 0);
      }

    private void putPair(int b, int w1, int w2)
      {
      if (b == 0)
        return;
      TUWnd2.put(w1);
      if (w2 != 0 && w2 != w1)
        TUWnd2.put(w2);
      }

    /// <summary>
    /// Appends "Y y X x" to s.
    /// </summary>
    private void coordinate(ref J_String s, int y, int x)
      {
      s.op_AdditionAssignment(num("Y ", y));
      s.op_AdditionAssignment(num(" X ", x));
      }

    /// <summary>
    /// The Fund window shows the balance m_sba[18] picks: 0 fund, 1 fund plus assets, 2 equity
    /// ratio in percent. A negative fund is drawn red.
    /// </summary>
    public void setFund()
      {
      J_String s = null;
      if (m_sba[18] == 2)
        {
        IntToString(ref s, getEquityRatio(), 12, 32);
        s.op_AdditionAssignment("%");
        }
      else
        LongToFundString(ref s, m_sba[18] == 1 ? m_la[1] + getAssets() : m_la[1], 13);
      TUWnd.setString(m_iWndFund, 1, s);
      TUWnd.setTextFC(m_iWndFund, 1, m_la[1] < 0 ? 0xff4040 : 0xffffff);
      }

    private static string pad(string d, int width, int pad)
      {
      return d.PadLeft(width, (char)pad);
      }

    public void IntToString(ref J_String s, int v, int width, int pad)
      {
      s = new J_String(MainCanvas.pad(v.ToString(), width, pad));
      }

    public void IntToHex(ref J_String s, int v, int width, int pad)
      {
      s = new J_String(MainCanvas.pad((v < 0 ? "-" : "") + Math.Abs((long)v).ToString("X"), width, pad));
      }

    /// <summary>
    /// Digits grouped by threes, right-aligned to width.
    /// </summary>
    public void LongToFundString(ref J_String s, long v, int width)
      {
      s = new J_String(pad(v.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture), width, 32));
      }

    public void createTimeString(ref J_String a, int h, int m)
      {
      J_String b = null;
      IntToString(ref a, h, 2, 0x30);
      IntToString(ref b, m, 2, 0x30);
      a.op_AdditionAssignment(":");
      a.op_AdditionAssignment(b);
      }

    /// <summary>
    /// Stores the calendar fields of m_la[0] in m_iBefore* (month 1-based) and shows the date and
    /// the time.
    /// </summary>
    public void putDT()
      {
      J_String s = null, t = null;
      Calendar c = Calendar.getInstance();
      c.setTimeInMillis(m_la[0]);
      m_iBeforeYear = c.get(1);
      m_iBeforeMonth = c.get(2);
      m_iBeforeDay = c.get(3);
      m_iBeforeHour = c.get(4);
      m_iBeforeMinute = c.get(5);
      m_iBeforeSecond = c.get(6);
      IntToString(ref s, m_iBeforeYear, 4, 0x30);
      for (int i = 2; i <= 3; i++)
        {
        IntToString(ref t, c.get(i), 2, 0x30);
        s.op_AdditionAssignment("-");
        s.op_AdditionAssignment(t);
        }
      TUWnd.setString(m_iWndDate, 0, s);
      getTimeString(ref t, m_la[0]);
      TUWnd.setString(m_iWndTime, 0, t);
      m_bRepaint = 1;
      }

    /// <summary>
    /// Writes the label of the Fund window (the balance m_sba[18] picks) and the titles of the
    /// balance windows, after the player's name when there is one.
    /// </summary>
    public void putBalanceName()
      {
      string[] a = { "Fund", "Total", "Equity", "Assets", "Income", "Account" };
      int[] w = { m_iWndFund, m_iWndAssets, m_iWndIncome, m_iWndAccount };
      TUWnd.setString(m_iWndFund, 0, new J_String(a[m_sba[18]]));
      for (int i = 1; i < 4; i++)
        {
        J_String s = new J_String(m_sNickName);
        if (s.length() != 0)
          s.op_AdditionAssignment(" ");
        s.op_AdditionAssignment(a[i + 2]);
        TUWnd.setString(w[i], 0, s);
        }
      }

    /// <summary>
    /// Row 0: the rail cursor Z, Y, X; row 1: the length from the first point, while there is one.
    /// </summary>
    public void putCoordinateR()
      {
      J_String s = num("Z ", m_sdwa[12]);
      s.op_AdditionAssignment(" ");
      coordinate(ref s, m_sdwa[13], m_sdwa[14]);
      TUWnd.setString(m_iWndCoordinateR, 0, s);
      s = new J_String();
      if (m_iFY != -1 && m_iFT != 100 && m_iFT != 101)
        s = num("Length ", TUJLib.getLength(m_iFZ, m_iFY, m_iFX, m_sdwa[12], m_sdwa[13], m_sdwa[14]));
      TUWnd.setString(m_iWndCoordinateR, 1, s);
      }

    /// <summary>
    /// Shows the cost of the active tool: "Not possible" below 0, red above what fund and assets
    /// can pay (the rule of buyTrain_main).
    /// </summary>
    public void setWndCost(long cost)
      {
      J_String s = null;
      LongToFundString(ref s, cost, 1);
      TUWnd.setString(m_iWndCost, 0, new J_String(cost < 0 ? "Not possible" : "Cost " + s));
      TUWnd.setTextFC(m_iWndCost, 0, cost < 0 ? 0x999999 : cost > m_la[1] + getAssets() ? 0xff4040 : 0xffffff);
      m_bCCost = 1;
      }
  }
