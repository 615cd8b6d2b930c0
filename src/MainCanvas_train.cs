using System;

/// <summary>
/// Train, station and timetable windows, and the drive control.
/// </summary>
internal partial class MainCanvas
  {
    /// <summary>
    /// Colours of the dia values 0..6 in the timetable grid.
    /// </summary>
    static readonly int[] s_diaClr = { 0x445566, 0x66ccff, 0xff9966, 0x66ff66, 0xffff66, 0xff66ff, 0x66ffff };

    static readonly string[] s_diaName = { "Pass", "Stop 1", "Stop 2", "Stop", "Stop 4", "Stop 5", "Stop 6" };

    J_String text(string a, J_String b)
      {
      J_String s = new J_String(a);
      s.op_AdditionAssignment(b);
      return s;
      }

    J_String fund(string a, long v)
      {
      J_String s = null;
      LongToFundString(ref s, v, 13);
      return text(a, s);
      }

    J_String num(string a, int v)
      {
      J_String s = null;
      IntToString(ref s, v, 0, 0x20);
      return text(a, s);
      }

    public void createTrainList()
      {
      TUWnd2.erase(m_iWndTrainList);
      int rows = Math.Max(1, Math.Min(Train.m_max, (Frame.getHeight() * 12 / getFontSize() - 60) / 13));
      m_iWndTrainList = TUWnd2.add(-20, 0, rows * 13 + 4, 0x2000, 0);
      m_iTrainS = Math.Max(0, Math.Min(m_iTrainS, Train.m_max - rows));
      m_iTrainC = Math.Min(m_iTrainC, rows - 1);
      for (int r = 0; r < rows; r++)
        TUWnd.setString(m_iWndTrainList, r, new J_String());
      putTrainList();
      TUWnd.swapTextColor(m_iWndTrainList, m_iTrainC);
      }

    /// <summary>
    /// One row a slot from m_iTrainS: number, name, and whether it stands off the rails.
    /// </summary>
    public void putTrainList()
      {
      for (int r = 0; TUWnd.getText(m_iWndTrainList, r) != -1; r++)
        {
        int t = m_iTrainS + r;
        J_String s = num("", t + 1);
        if (Train.isValid(t) != 0)
          {
          s.op_AdditionAssignment(" ");
          s.op_AdditionAssignment(Train.getName(t));
          if (Train.isArrange(t) == 0)
            s.op_AdditionAssignment(" (off)");
          }
        else
          s.op_AdditionAssignment(" -");
        TUWnd.setString(m_iWndTrainList, r, s);
        }
      }

    public void putBuyTrainList()
      {
      for (int r = 0; r < 6 && m_iBuyTrainS + r < Train.m_sSpecName.Length; r++)
        {
        int id = m_iBuyTrainS + r;
        J_String s = null;
        LongToFundString(ref s, Train.getPrice(id), 8);
        TUWnd.setString(m_iWndBuyTrainList, r, text(Train.m_sSpecName[id].ToString().PadRight(11), s));
        }
      }

    /// <summary>
    /// The selected train: name (in its colour), type, cars and top speed, where it is, the
    /// passengers aboard, its value and the income of the day, month and year.
    /// </summary>
    public void putTrainPrm()
      {
      int t = m_iTrainIdx, w = m_iWndTrainPrm;
      J_String s;
      setTakeTrainInf();
      TUWnd.setString(w, 0, Train.getName(t));
      TUWnd.setTextFC(w, 0, Train.m_Clr[t]);
      TUWnd.setString(w, 1, Train.m_sSpecName[Train.m_Typ[t]]);
      s = num("Cars ", Train.obj[t].m_rc);
      s.op_AdditionAssignment(num("  km/h ", Train.getMaxSP_km(t)));
      TUWnd.setString(w, 2, s);
      if (Train.isArrange(t) == 0)
        s = new J_String("Off the rails");
      else if (Train.m_SP[t] < 0 && Train.m_NF[t] >= 0)
        s = text("At ", Station.getName(Form.m_st[Train.m_NF[t]]));
      else
        s = new J_String("Running");
      TUWnd.setString(w, 3, s);
      s = num("Passengers ", m_iTakeTrainNum);
      s.op_AdditionAssignment(num("  ", Train.getTakeRate(t)));
      s.op_AdditionAssignment("%");
      TUWnd.setString(w, 4, s);
      TUWnd.setString(w, 5, fund("Value", Train.getValue(t, getYM())));
      TUWnd.setString(w, 6, fund("Day  ", Train.m_IncomeD[t] / COST_UNIT));
      TUWnd.setString(w, 7, fund("Month", Train.m_IncomeM[t] / COST_UNIT));
      TUWnd.setString(w, 8, fund("Year ", Train.m_IncomeY[t] / COST_UNIT));
      }

    /// <summary>
    /// The station's name into iWnd, its figures into the State page and the number of trains
    /// that stopped there lately into the Wait page.
    /// </summary>
    public void putStationState(int iWnd, int st)
      {
      if (Station.isValid(st) == 0)
        {
        TUWnd.setString(iWnd, 0, new J_String("No station"));
        return;
        }
      TUWnd.setString(iWnd, 0, Station.getName(st));
      TUWnd.setString(m_iWndStationState, 0, num("This month ", Station.m_PTM[st]));
      TUWnd.setString(m_iWndStationState, 1, num("Last month ", Station.m_PLM[st]));
      TUWnd.setString(m_iWndStationState, 2, num("Homes      ", Station.m_PDH[st]));
      TUWnd.setString(m_iWndStationState, 3, num("Offices    ", Station.m_PDO[st]));
      int n = 0;
      for (int t = 0; t < Train.size(); t++)
        for (int j = 0; j < Train.m_aDiaFo.Length / Train.size(); j++)
          {
          int fo = Train.m_aDiaFo[t * (Train.m_aDiaFo.Length / Train.size()) + j];
          if (fo >= 0 && Train.isValid(t) != 0 && Form.m_st[fo] == st)
            {
            n++;
            break;
            }
          }
      TUWnd.setString(m_iWndStationWait, 0, num("Trains ", n));
      }

    /// <summary>
    /// Platform number, the time of slot m_iDiaPos and its setting.
    /// </summary>
    public void putFormState()
      {
      int p = m_iDiaPos % 144;
      J_String s = null;
      TUWnd.setString(m_iWndFormState, 0, num("Platform ", Form.m_no[m_iIdx]));
      createTimeString(ref s, p / 6, p % 6 * 10);
      TUWnd.setString(m_iWndFormState, 1, s);
      TUWnd.setString(m_iWndFormState, 2, new J_String(s_diaName[Form.m_DD[m_iIdx * 144 + p]]));
      }

    /// <summary>
    /// Draws the 144 slots of dd from off on the DiaM grid: the cursor, the range being set and
    /// the current slot as frames, runs of one value as bars in its colour.
    /// </summary>
    public void putDiaData(sbyte[] dd, int off)
      {
      int left = TUWnd.m_iaX[m_iWndDiaM] + 3 * m_iDiaSizeX;
      int top = TUWnd.m_iaY[m_iWndDiaM] + m_fontS.getHeight() + m_iDiaSizeY;
      for (int k = 0; m_iDiaPF >= 0 && m_iDiaPF + k * m_iDiaPS <= m_iDiaPos; k++)
        diaFrame(left, top, m_iDiaPF + k * m_iDiaPS, 0x888888);
      diaFrame(left, top, getDiaTime(), 0xff0000);
      diaFrame(left, top, m_iDiaPos, 0xffffff);
      for (int f = 0, t = 0; f < 144; f = t)
        {
        while (t < 144 && dd[off + t] == dd[off + f])
          t++;
        m_tug.setColor(s_diaClr[dd[off + f] % 7]);
        putDiaData_plan(top, left, f, t - 1);
        }
      }

    void diaFrame(int left, int top, int p, int c)
      {
      p %= 144;
      putDiaData_fill(left + p % 72 * m_iDiaSizeX, top + p / 72 * 10 * m_iDiaSizeY, c);
      }

    /// <summary>
    /// The menu of platform settings: entry n sets toFormDiaIdx(n); 4 and 5 need plugin 15.
    /// </summary>
    public void setWndFormDia()
      {
      int n = isPlugin(15) != 0 ? 7 : 5;
      int v = Form.m_DD[m_iIdx * 144 + m_iDiaPos % 144];
      for (int i = 0; i < n; i++)
        {
        TUWnd.setString(m_iWndFormDia, i, new J_String(s_diaName[toFormDiaIdx(i)]));
        if (toFormDiaIdx(i) == v)
          TUWnd2.setPos(m_iWndFormDia, i);
        }
      }

    /// <summary>
    /// The menu of junction settings: row parity is the leg. Puts the R cursor on the junction
    /// and aims the arrow at the leg set for m_iDiaPos.
    /// </summary>
    public void setWndBunkiDia()
      {
      TUWnd.setString(m_iWndBunkiDia, 0, new J_String("Branch A"));
      TUWnd.setString(m_iWndBunkiDia, 1, new J_String("Branch B"));
      TUWnd2.setPos(m_iWndBunkiDia, Bunki.m_sbaDia[m_iIdx * 144 + m_iDiaPos % 144] & 1);
      m_sdwa[12] = Bunki.m_z[m_iIdx];
      m_sdwa[13] = Bunki.m_y[m_iIdx];
      m_sdwa[14] = Bunki.m_x[m_iIdx];
      setArrowPoint();
      }

    /// <summary>
    /// A train texture in colour c: the base bitmap of the type's model group with palette
    /// entry 1 (the body) set to c.
    /// </summary>
    public void createTrainClr(int typ, int c)
      {
      BMP b = new BMP((sbyte[])m_isBMP[6 + (typ == 0 ? 0 : typ < 3 ? 1 : 2)]._getPtr().Clone());
      b.setPalette(1, c);
      Array.Resize(ref m_texTrain, m_texTrain.Length + 1);
      m_texTrain[m_texTrain.Length - 1] = Object3D.createInstance(new ByteArrayInputStream(b.m_sba, 0, b.m_sba.Length));
      m_iaTrainClr = TUJLib.agg(m_iaTrainClr, c | typ << 24);
      }

    /// <summary>
    /// 1 station, 2 train: the name being typed in; checkRename takes it.
    /// </summary>
    public int m_iRename;

    /// <summary>
    /// The TrainPassenger window is shown (TrainCmd row Passengers).
    /// </summary>
    public byte m_bTrainPassenger;

    /// <summary>
    /// The groups aboard the selected train, one row each (at most 8) with their number and the
    /// station they ride to; m_iaTrainPassenger keeps the list until a stop makes it stale.
    /// </summary>
    public void putTrainPassenger()
      {
      setTakeTrainInf();
      m_iaTrainPassenger = m_iaTakeTrain;
      TUWnd.setString(m_iWndTrainPassenger, 0, num("Passengers ", m_iTakeTrainNum));
      for (int i = 0; i < 8; i++)
        {
        J_String s = new J_String();
        if (i < m_iaTrainPassenger.Length)
          {
          Traveler o = Traveler.obj[m_iaTrainPassenger[i]];
          int tr = o.getTransfer();
          s = num("", o.m_swNP);
          s.op_AdditionAssignment(text(" to ", Station.getName(Math.Max(0, Station.searchStIndex_myx(Transfer.m_swaP[tr * 4 + 2], Transfer.m_swaP[tr * 4 + 3])))));
          }
        TUWnd.setString(m_iWndTrainPassenger, i + 1, s);
        }
      }

    /// <summary>
    /// The status lines of the followed train: speed and where it stops next (TrainState), load
    /// and passengers (TrainStateB).
    /// </summary>
    public void putTrainState()
      {
      int t = m_iTrainIdx;
      setTakeTrainInf();
      TUWnd.setString(m_iWndTrainState, 0, num("km/h ", (int)(Math.Max(0, Train.m_SP[t]) * 3375L / (m_swa[6] * Train.m_timesc))));
      TUWnd.setString(m_iWndTrainState, 1, Train.m_NF[t] >= 0 ? text("Next ", Station.getName(Form.m_st[Train.m_NF[t]])) : new J_String());
      TUWnd.setString(m_iWndTrainStateB, 0, num("Passengers ", m_iTakeTrainNum));
      TUWnd.setString(m_iWndTrainStateB, 1, num("Load % ", Train.getTakeRate(t)));
      }

    /// <summary>
    /// Row of TrainCmd (Go to|Follow|Front view|Rear view|Drive|Rails off/on|Rename|Sell|Passengers|Close)
    /// for train m_iTrainIdx. Rails on places it as a bought train is placed; Sell asks first,
    /// with m_iYesNoCmd 90, whose yes is sellTrainCmd.
    /// </summary>
    public void execTrainCmd(int row)
      {
      int t = m_iTrainIdx;
      if (row == 0)
        setCursorTrain();
      else if (row == 1)
        m_bTrainLock ^= 1;
      else if (row == 2 || row == 3)
        startTrainView(row - 1);
      else if (row == 4)
        {
        m_bDrive ^= 1;
        m_iDriveSpeed = m_iDriveMaxSpeed = (int)(Math.Max(0, Train.m_SP[t]) * 3375000L / (m_swa[6] * Train.m_timesc));
        if (m_bDrive != 0)
          startTrainView(1);
        }
      else if (row == 5 && Train.isArrange(t) != 0)
        Train.setNonPlacement(t);
      else if (row == 5)
        {
        m_iTrainS = t;
        m_iTrainC = 0;
        m_bBuyTrain = 1;
        endTrainDlg();
        }
      else if (row == 6)
        {
        m_iRename = 2;
        openIME(Train.getName(t));
        }
      else if (row == 7)
        {
        putMsg(new J_String("Sell the train?"), 600000);
        m_iYesNoCmd = 90;
        startWndYesNo();
        }
      else if (row == 8)
        {
        m_bTrainPassenger ^= 1;
        m_iaTrainPassenger = null;
        }
      else
        endTrainDlg();
      if (m_bTrainCmd != 0)
        putTrainPrm();
      m_bRepaint = 1;
      }

    public void sellTrainCmd()
      {
      sellTrain(m_iTrainIdx);
      m_iMsgWait = 0;
      endTrainDlg();
      }

    /// <summary>
    /// Closes the train dialog and stops following, driving and the train's view, as key 6 does.
    /// </summary>
    void endTrainDlg()
      {
      m_bTrainPassenger = 0;
      m_bTrainLock = 0;
      m_bDrive = 0;
      if (m_iTrainView > 0)
        m_iTrainView = -m_iTrainView;
      closeDlg();
      }

    /// <summary>
    /// Row of StationCmd (Waiting|State|Rename|Close) for station m_iIdx.
    /// </summary>
    public void execStationCmd(int row)
      {
      if (row < 2)
        m_iWndStation_p = row == 0 ? m_iWndStationWait : m_iWndStationState;
      else if (row == 2)
        {
        m_iRename = 1;
        openIME(Station.getName(m_iIdx));
        }
      else
        closeDlg();
      m_bRepaint = 1;
      }

    /// <summary>
    /// Takes a typed name (m_b2IME 3) for the station or train being renamed; call every tick.
    /// </summary>
    public void checkRename()
      {
      if (m_iRename == 0 || m_b2IME != 3)
        return;
      m_b2IME = 0;
      if (m_iRename == 1)
        setSByteA(Station.m_sName, m_iIdx * 32, 32, m_sIME);
      else
        setSByteA(Train.m_sName, m_iTrainIdx * 32, 32, m_sIME);
      m_iRename = 0;
      if (m_bTrainCmd != 0)
        putTrainPrm();
      m_bRepaint = 1;
      }

    /// <summary>
    /// Row of FormCmd or PointCmd (Edit|Range|Copy|Paste|Close) for form or junction m_iIdx:
    /// Edit opens the setting menu, Range starts a range at the cursor (or drops it), Copy and
    /// Paste go through m_sbaDiaForm / m_sbaDiaBunki.
    /// </summary>
    public void execDiaCmd(int row)
      {
      byte f = (byte)(m_bFormCmd != 0 ? 1 : 0);
      sbyte[] dd = f != 0 ? Form.m_DD : Bunki.m_sbaDia, buf = f != 0 ? m_sbaDiaForm : m_sbaDiaBunki;
      if (row == 0 && f != 0)
        {
        setWndFormDia();
        m_bFormDia = 1;
        }
      else if (row == 0)
        {
        setWndBunkiDia();
        m_bBunkiDia = 1;
        }
      else if (row == 1)
        m_iDiaPF = m_iDiaPF < 0 ? m_iDiaPos % 144 : -1;
      else if (row == 2)
        Array.Copy(dd, m_iIdx * 144, buf, 0, 144);
      else if (row == 3)
        Array.Copy(buf, 0, dd, m_iIdx * 144, 144);
      else
        closeDlg();
      m_bRepaint = 1;
      }

    /// <summary>
    /// Row of FormDia or BunkiDia: sets slot m_iDiaPos, or the range from m_iDiaPF in steps of
    /// m_iDiaPS, of form m_iIdx to toFormDiaIdx(row), or of junction m_iIdx to leg row.
    /// </summary>
    public void execDiaSet(int row)
      {
      int from = m_iDiaPF >= 0 ? Math.Min(m_iDiaPF, m_iDiaPos) : m_iDiaPos;
      for (int p = from; p <= Math.Max(m_iDiaPF, m_iDiaPos); p += Math.Max(1, m_iDiaPS))
        if (m_bFormCmd != 0)
          Form.m_DD[m_iIdx * 144 + p % 144] = (sbyte)toFormDiaIdx(row);
        else
          Bunki.m_sbaDia[m_iIdx * 144 + p % 144] = (sbyte)row;
      m_iDiaPF = -1;
      if (m_bBunkiCmd != 0)
        setArrowPoint();
      m_bRepaint = 1;
      }

    /// <summary>
    /// While driving, the selected train's speed follows the drive keys: m_iDriveSpeed (m/h)
    /// rises by the train's acceleration towards m_iDriveMaxSpeed, within the train's limit, and
    /// the train runs at it. Automatic braking for a stop or a signal goes first. Call once per
    /// simulation step of ticks.
    /// </summary>
    public void applyDrive(int ticks)
      {
      int t = m_iTrainIdx;
      if (m_bDrive == 0 || Train.isArrange(t) == 0 || Train.m_SP[t] < 0)
        return;
      long d = m_swa[6] * Train.m_timesc;
      if (Train.m_ac[t] == 5)
        m_iDriveSpeed = (int)Math.Min(m_iDriveSpeed, Train.m_SP[t] * 3375000L / d);
      else
        {
        m_iDriveSpeed = (int)Math.Min(Math.Min(m_iDriveMaxSpeed, Train.getMaxSP_um(t) * 3375000L / d), m_iDriveSpeed + (long)Train.getAcceleration(t) * ticks * 3375000 / d);
        Train.m_SP[t] = Math.Min(Train.getMaxSP_um(t), (int)(m_iDriveSpeed * d / 3375000));
        Train.m_ac[t] = 4;
        }
      TUWnd.setString(m_iWndDriveStateA, 0, num("km/h ", m_iDriveSpeed / 1000));
      }
  }
