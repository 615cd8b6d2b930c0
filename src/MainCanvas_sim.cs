using System;

/// <summary>
/// The simulation step and game time: trains, travellers, town growth, the date rollover and the
/// books. Running cost accrues in m_la[2] and Train.m_Income* as cost x game ms
/// (advanceTrain_nextCount); COST_UNIT of it is 1 in the fund, i.e. a cost of 1 is 1 per game minute.
/// m_sdwa[3..5] and [9..11] keep the income and expense of the previous day, month and year.
/// </summary>
internal partial class MainCanvas
  {
    public const int COST_UNIT = 60000;

    /// <summary>
    /// Fund paid per passenger boarding or alighting (Station.m_PTM count).
    /// </summary>
    public const int FARE = 10;

    /// <summary>
    /// Runs up to ticks game ticks of 40 ms and returns the number run. Mode 0 stops while the user
    /// stop (bit 0 of m_sba[2]) is set; mode 1, the scenario pre-run, ignores it. Steps end on the
    /// hour, so the hourly work runs once an hour whatever the speed.
    /// </summary>
    public int nextFrame(int ticks, byte mode)
      {
      int done = 0;
      while (done < ticks && (mode != 0 || (m_sba[2] & 1) == 0))
        {
        long t0 = m_la[0];
        int[] r = advanceTrain_nextCount(Math.Min(ticks - done, (int)((3600000 - t0 % 3600000 + 39) / 40)));
        done += r[0];
        applyDrive(r[0]);
        for (int i = 1; i < r.Length; i++)
          stepTrain(r[i]);
        Traveler.advance((int)(m_la[0] - t0));
        for (long s = t0 / 1000; s < m_la[0] / 1000; s++)
          renewDestination(0);
        if (m_la[2] >= COST_UNIT)
          {
          long v = m_la[2] / COST_UNIT;
          m_la[2] -= v * COST_UNIT;
          addFund(-v);
          }
        if (m_la[0] / 3600000 != t0 / 3600000)
          rollover();
        }
      if (done > 0)
        {
        putDT();
        m_bRepaint = 1;
        }
      m_la[4] = m_la[5];
      m_la[6] = m_la[7];
      m_la[8] = m_la[9];
      m_la[10] = m_lAssetsT;
      putBalance();
      return done;
      }

    /// <summary>
    /// A train reported by advanceTrain_nextCount: one that stopped at a form takes its passengers
    /// and earns the fares; the selected train's window follows.
    /// </summary>
    void stepTrain(int t)
      {
      if (Train.m_SP[t] < 0 && Train.m_NF[t] >= 0)
        {
        int st = Form.m_st[Train.m_NF[t]];
        int p = Station.m_PTM[st];
        takeTrain(t);
        long f = (long)(Station.m_PTM[st] - p) * FARE;
        addFund(f);
        Train.m_IncomeD[t] += f * COST_UNIT;
        Train.m_IncomeM[t] += f * COST_UNIT;
        Train.m_IncomeY[t] += f * COST_UNIT;
        }
      if (t != m_iTrainIdx)
        return;
      // The head's own rail (bit 30 is flipped back in moveRail): the train stays put and its
      // platform window follows.
      moveRail(t, Train_rs.m_ari[Train.obj[t].m_rs] ^ Train.DIR);
      if (m_bTrainCmd != 0)
        putTrainPrm();
      }

    /// <summary>
    /// On the hour: ends the day, month and year that have passed, then lets towns decay, sends
    /// people out (houses in the morning, offices in the evening) and lets towns grow.
    /// </summary>
    void rollover()
      {
      Calendar c = Calendar.getInstance();
      c.setTimeInMillis(m_la[0]);
      int lv = c.get(1) != m_iBeforeYear ? 3 : c.get(2) != m_iBeforeMonth ? 2 : c.get(3) != m_iBeforeDay ? 1 : 0;
      putDT();
      if (lv >= 2)
        {
        // Trains are revalued at their age; the loss of value is booked as an expense.
        long v = 0;
        for (int i = Train.size() - 1; i >= 0; i--)
          if (Train.isValid(i) != 0)
            v += Train.getValue(i, getYM());
        if (m_lAssetsT > v)
          appropriateExpense((int)(m_lAssetsT - v));
        m_lAssetsT = v;
        for (int i = Station.size() - 1; i >= 0; i--)
          {
          Station.m_PLM[i] = Station.m_PTM[i];
          Station.m_PTM[i] = 0;
          }
        m_iCapitalState = getCapitalState();
        m_bAccount = 1;
        m_iAccountWait = 5000;
        }
      long[][] inc = { Train.m_IncomeD, Train.m_IncomeM, Train.m_IncomeY };
      for (int k = 0; k < lv; k++)
        {
        m_sdwa[3 + k] = m_sdwa[k];
        m_sdwa[9 + k] = m_sdwa[6 + k];
        m_sdwa[k] = m_sdwa[6 + k] = 0;
        Array.Clear(inc[k], 0, inc[k].Length);
        }
      renewPassenger(0);
      int h = c.get(4);
      for (int i = Building.size() - 1; i >= 0; i--)
        {
        if (Building.isValid(i) == 0)
          continue;
        int t = Building.obj[i].m_type;
        if (isHouse(t) != 0 && h >= 6 && h < 12)
          departH(toBl_Bu(i), t - 24, 0);
        if (isOffice(t) != 0 && h >= 16 && h < 22)
          departO(toBl_Bu(i), t - 36, 0);
        }
      develop();
      renewSumLv();
      }

    public void changeStop()
      {
      m_sba[2] ^= 1;
      putMsg(new J_String((m_sba[2] & 1) != 0 ? "Stopped" : "Running"), 2000);
      }

    public void upSpeed()
      {
      if (m_sba[3] < getMaxSpeed())
        m_sba[3]++;
      putSpeed();
      }

    public void downSpeed()
      {
      if (m_sba[3] > 1)
        m_sba[3]--;
      putSpeed();
      }

    void putSpeed()
      {
      putMsg(num("Speed x", pow_2(m_sba[3] - 1)), 2000);
      }

    /// <summary>
    /// Fills the balance windows of the Info menu below their titles: Assets (with the equity
    /// ratio, the capital state and the towns' house and office levels), Income, and Account
    /// (expenses, and last month's result for the monthly popup).
    /// </summary>
    public void putBalance()
      {
      long d = 0, m = 0, y = 0;
      for (int i = Train.size() - 1; i >= 0; i--)
        {
        if (Train.isValid(i) == 0)
          continue;
        d += Train.m_IncomeD[i];
        m += Train.m_IncomeM[i];
        y += Train.m_IncomeY[i];
        }
      putRow(m_iWndAssets, 1, "Stations  ", m_la[4]);
      putRow(m_iWndAssets, 2, "Land      ", m_la[6]);
      putRow(m_iWndAssets, 3, "Track     ", m_la[8]);
      putRow(m_iWndAssets, 4, "Trains    ", m_la[10]);
      putRow(m_iWndAssets, 5, "Total     ", getAssets());
      putRow(m_iWndAssets, 6, "Losses    ", m_la[12]);
      J_String s = null;
      IntToString(ref s, getEquityRatio(), 12, 0x20);
      s.op_AdditionAssignment("%");
      putRow(m_iWndAssets, 7, "Equity    ", s);
      putRow(m_iWndAssets, 8, "State     ", new J_String(new string[] { "Sound", "Fair", "Weak", "Critical", "Insolvent" }[getCapitalState()].PadLeft(13)));
      IntToString(ref s, m_iSumHouseLv, 13, 0x20);
      putRow(m_iWndAssets, 9, "Houses    ", s);
      IntToString(ref s, m_iSumOfficeLv, 13, 0x20);
      putRow(m_iWndAssets, 10, "Offices   ", s);
      putRow(m_iWndIncome, 1, "Today     ", m_sdwa[0]);
      putRow(m_iWndIncome, 2, "Month     ", m_sdwa[1]);
      putRow(m_iWndIncome, 3, "Year      ", m_sdwa[2]);
      putRow(m_iWndIncome, 4, "Last month", m_sdwa[4]);
      putRow(m_iWndIncome, 5, "Trains day", d / COST_UNIT);
      putRow(m_iWndIncome, 6, "Trains mon", m / COST_UNIT);
      putRow(m_iWndIncome, 7, "Trains yr ", y / COST_UNIT);
      putRow(m_iWndAccount, 1, "Today     ", m_sdwa[6]);
      putRow(m_iWndAccount, 2, "Month     ", m_sdwa[7]);
      putRow(m_iWndAccount, 3, "Year      ", m_sdwa[8]);
      putRow(m_iWndAccount, 4, "Last month", m_sdwa[10]);
      putRow(m_iWndAccount, 5, "Last in   ", m_sdwa[4]);
      putRow(m_iWndAccount, 6, "Last net  ", (long)m_sdwa[4] - m_sdwa[10]);
      }

    void putRow(int w, int i, string label, long v)
      {
      TUWnd.setString(w, i, fund(label, v));
      }

    void putRow(int w, int i, string label, J_String v)
      {
      TUWnd.setString(w, i, text(label, v));
      }
  }
