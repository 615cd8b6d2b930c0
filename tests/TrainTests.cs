using System;
using System.Windows.Forms;
using Xunit;

[Collection("game")]
public class TrainTests
  {
    MainCanvas mc;

    /// <summary>
    /// A game in play (towns) with a flat 20-cell line at row 4050 from x 4000, at ground height
    /// of its middle; returns that height.
    /// </summary>
    int started()
      {
      mc = Game.start();
      Game.press(mc, Keys.Enter);
      Game.press(mc, Keys.Enter);
      for (int i = 0; i < 100 && mc.m_iState != 17; i++)
        Game.tick(mc);
      int z = (int)Map.getZ_RYX(4050, 5000);
      mc.addRail(0, 24, z, 4050, 4000, z, 4050, 6000);
      return z;
      }

    void cursor(int y, int x)
      {
      mc.m_swa[4] = (short)(y / 100);
      mc.m_swa[5] = (short)(x / 100);
      mc.m_sdwa[13] = y;
      mc.m_sdwa[14] = x;
      }

    /// <summary>
    /// A 60-cell line at y 50 with platforms A, B, C (stations 0, 1, 2) at x 0, 3000 and 6000,
    /// both ends dead; A and C stop in every slot, B never.
    /// </summary>
    int[] line()
      {
      mc = Game.start();
      mc.m_swa[6] = 100;
      mc.m_la[0] = 7808400000L;
      Rail.resize(0);
      Heisoku.resize(0);
      Bunki.init(16);
      Signal.resize(0);
      Antenna.resize(0);
      FoBuild.resize(0);
      Form.resize(0);
      Station.resize(0);
      Train_rs.resize(0);
      Train.resize(0);
      Heisoku.addRail(0, 24, 80, 50, 0, 80, 50, 6000);
      int[] fo = new int[3];
      for (int i = 0; i < 3; i++)
        {
        int x = Math.Min(5800, Math.Max(0, i * 3000 - 100));
        int fb = Heisoku.addFoBuild(0, 80, 50, x, 80, 50, x + 200, -1, -1, 0);
        fo[i] = FoBuild.m_fo[fb];
        for (int k = 0; k < 144; k++)
          Form.m_DD[fo[i] * 144 + k] = (sbyte)(i == 1 ? 0 : 3);
        }
      return fo;
      }

    /// <summary>
    /// Runs the loop until train t has stopped at a form (or n steps), returning the form.
    /// </summary>
    int run(int t, int n = 100)
      {
      for (int i = 0; i < n; i++)
        {
        int[] r = mc.advanceTrain_nextCount(3000);
        if (Array.IndexOf(r, t, 1) > 0 && Train.m_SP[t] < 0)
          return Train.m_NF[t];
        }
      return -3;
      }

    [Fact]
    public void TrainStopsWhereTheSlotSaysTurnsAtTheEndAndServesRoutes()
      {
      int[] fo = line();
      Assert.Equal(0, Train.add(0, 0, 2, 0));
      Assert.Equal(1, Train.setRail(0, 80, 50, 100, 0, 1));
      Assert.Equal(fo[2], run(0));
      Assert.Equal(5960, Train.getRX(0, 0));
      Assert.Equal(1, Train.m_di[0]);
      // B stops only in the slot the train leaves C in.
      Form.m_DD[fo[1] * 144 + mc.getDiaTime()] = 3;
      Assert.Equal(fo[1], run(0));
      Assert.Equal(2900, Train.getRX(0, 0));
      Assert.Equal(fo[0], run(0));
      Assert.Equal(new[] { 0 }, Train.searchRoute(Form.m_st[fo[2]], Form.m_st[fo[1]]));
      Assert.NotNull(Train.searchRoute(Form.m_st[fo[1]], Form.m_st[fo[0]]));
      Assert.Null(Train.searchRoute(Form.m_st[fo[0]], Form.m_st[fo[2]]));
      Assert.Null(Train.searchRoute(Form.m_st[fo[0]], Form.m_st[fo[0]]));
      Assert.Equal(0, Train.m_di[0]);
      Assert.Equal(40, Train.getRX(0, 0));
      }

    [Fact]
    public void BlocksKeepTrainsApartAndSignalsStopThem()
      {
      line();
      Train.add(0, 0, 1, 0);
      Train.add(1, 0, 1, 0);
      Assert.Equal(1, Train.setRail(0, 80, 50, 100, 0, 1));
      // One block: no room for a second train until a signal splits the line.
      Assert.Equal(0, Train.setRail(1, 80, 50, 4000, 0, -1));
      Assert.Equal(1, Heisoku.addSignalAntennaHeisoku(80, 50, 2000, 3));
      Assert.Equal(1, Train.setRail(1, 80, 50, 4000, 0, -1));
      // Train 1 runs T to F and stops only for train 0's block; train 0 waits at the signal.
      for (int i = 0; i < 20; i++)
        mc.advanceTrain_nextCount(3000);
      Assert.Equal(2000, Train.getRX(0, 0));
      Assert.Equal(2000, Train.getRX(1, 0));
      Assert.Equal(0, Train.m_SP[0]);
      Train.setNonPlacement_Rail(new[] { Rail.getAll_RZYX(80, 50, 2010)[0], 0, 0, 0, 0 });
      Assert.Equal(0, Train.isArrange(1));
      Assert.Equal(-1, Heisoku.m_ti[Rail.m_iHS[Rail.getAll_RZYX(80, 50, 4000)[0]]]);
      // A platform built on the rail under a train leaves its car on the piece it stands on.
      Assert.Equal(1, Train.setRail(1, 80, 50, 2500, 0, -1));
      Heisoku.addFoBuild(0, 80, 50, 2300, 80, 50, 2400, -1, -1, 0);
      int rn = Train_rs.m_ari[Train.getRSIndex(1, 0)] & Train.MASK;
      Assert.InRange(Train.getRCX(1, 0), Rail.m_iFX[rn], Rail.m_iTX[rn]);
      }

    [Fact]
    public void BuyingValueAndSellingKeepTheListAndCars()
      {
      line();
      long price = Train.getPrice(5) * 3L;
      Assert.Equal(2, Train.add(2, 5, 3, 100));
      Assert.Equal(price, Train.getValue(2, 100));
      Assert.Equal(price * 180 / 240, Train.getValue(2, 160));
      Assert.Equal(price / 10, Train.getValue(2, 100 + 30 * 12));
      Assert.Equal(-1, Train.add(2, 0, 1, 0));
      Assert.Equal(-1, Train.add(30, 0, 1, 0));
      Assert.Equal(-1, Train.add(0, 0, 0, 0));
      Assert.Equal(0, Train.add(0, 0, 1, 0));
      Train.sell(2);
      Assert.Equal(0, Train.isValid(2));
      Assert.Equal(0L, Train.getValue(2, 100));
      // The freed cars are taken again before the pool grows.
      Assert.Equal(1, Train.add(1, 0, 2, 0));
      Assert.Equal(0, Train.obj[1].m_rs);
      Assert.Equal(4, Train_rs.m_ac.Length);
      }

    [Fact]
    public void DemoLineRunsItsTrain()
      {
      mc = Game.start();
      Game.press(mc, Keys.Enter);
      Game.press(mc, Keys.Down);
      Game.press(mc, Keys.Enter);
      for (int i = 0; i < 200 && mc.m_iState != 17; i++)
        Game.tick(mc);
      Assert.Equal(1, Train.isArrange(0));
      // The pre-run has taken it to every platform (forms 0..4) and back.
      for (int fo = 0; fo < 5; fo++)
        Assert.Contains((short)fo, Train.m_aDiaFo);
      int x = Train.getRX(0, 0);
      Game.tick(mc, 20);
      Assert.NotEqual(x, Train.getRX(0, 0));
      // Drawing it in 3D makes the texture of its colour.
      Game.paint(mc);
      Assert.Contains(Train.m_Clr[0], mc.m_iaTrainClr);
      }

    [Fact]
    public void BuyAndPlaceATrain()
      {
      int z = started();
      Game.press(mc, Keys.F1);
      Game.press(mc, Keys.Add);
      Game.press(mc, Keys.Down);
      Game.press(mc, Keys.Enter);
      Game.press(mc, Keys.Enter);
      Game.press(mc, Keys.Enter);
      Game.press(mc, Keys.Enter);
      Game.press(mc, Keys.Right);
      Assert.Equal(" 2", TUW_Text.m_sa[TUWnd.getText(mc.m_iWndBuyTrainPrm, 7)].ToString());
      for (int i = 0; i < 4; i++)
        Game.press(mc, Keys.Down);
      // Too little money is refused, and with time stopped the message is painted at once; then
      // two cars of type 0 are bought into slot 0.
      long fund = mc.m_la[1];
      mc.setFund(-mc.getAssets() - 1);
      Game.paint(mc);
      Game.press(mc, Keys.Enter);
      Assert.Equal(0, Train.isValid(0));
      Assert.Equal(1, mc.m_bWaitingPaint);
      mc.setFund(fund);
      Game.press(mc, Keys.Enter);
      Assert.Equal(2, Train.obj[0].m_rc);
      Assert.Equal(fund - 2L * Train.getPrice(0), mc.m_la[1]);
      // A slot already taken adds no train and charges nothing.
      Assert.Equal(0, mc.buyTrain_main(0, 1, 0));
      Assert.Equal(fund - 2L * Train.getPrice(0), mc.m_la[1]);
      // Placed facing against the way the rail was laid, it runs that way.
      cursor(4050, 5000);
      Game.press(mc, Keys.Enter);
      Game.press(mc, Keys.Left);
      Game.press(mc, Keys.Enter);
      Game.press(mc, Keys.F1);
      Assert.Equal(1, Train.isArrange(0));
      int x = Train.getRX(0, 0);
      Assert.Equal(new[] { z, 4050 }, new[] { Train.getRZ(0, 0), Train.getRY(0, 0) });
      Assert.InRange(x, 4800, 5000);
      Game.tick(mc, 10);
      Assert.True(Train.getRX(0, 0) < x);
      }

    /// <summary>
    /// started() with a 1-car train on the line at x 5000 heading +x, its dialog open.
    /// </summary>
    void dialog()
      {
      started();
      Train.add(0, 0, 1, mc.getYM());
      Train.setRail(0, Train_rs.m_az[0] = (int)Map.getZ_RYX(4050, 5000), 4050, 5000, 0, 1);
      cursor(4050, 5000);
      Game.press(mc, Keys.Enter);
      Game.press(mc, Keys.Enter);
      Assert.Equal(1, mc.m_bTrainCmd);
      }

    [Fact]
    public void SellATrain()
      {
      dialog();
      long fund = mc.m_la[1], v = Train.getValue(0, mc.getYM());
      // Sold from its front view: the view ends with it.
      mc.execTrainCmd(2);
      mc.execTrainCmd(7);
      Assert.Equal(1, mc.m_bYesNo);
      Assert.Equal(90, mc.m_iYesNoCmd);
      mc.sellTrainCmd();
      Game.paint(mc);
      Assert.Equal(0, Train.isValid(0));
      Assert.Equal(fund + v * 8 / 10, mc.m_la[1]);
      Assert.Equal(-1, Heisoku.m_ti[Rail.m_iHS[Rail.getAll_RZYX(Train_rs.m_az[0], 4050, 5000)[0]]]);
      }

    [Fact]
    public void InspectAndOperateATrain()
      {
      dialog();
      Assert.Equal("Train 1", TUW_Text.m_sa[TUWnd.getText(mc.m_iWndTrainPrm, 0)].ToString());
      mc.execTrainCmd(4);
      mc.m_iDriveMaxSpeed = 30000;
      for (int i = 0; i < 100; i++)
        mc.applyDrive(10);
      Assert.Equal(30000, mc.m_iDriveSpeed);
      Assert.Equal(30 * mc.m_swa[6] * Train.m_timesc / 3375, Train.m_SP[0]);
      // The speed shown never passes the train's top speed.
      mc.m_iDriveMaxSpeed = 200000;
      for (int i = 0; i < 1000; i++)
        mc.applyDrive(10);
      Assert.InRange(mc.m_iDriveSpeed, 69000, 70000);
      mc.execTrainCmd(8);
      Game.paint(mc);
      Assert.StartsWith("Passengers ", TUW_Text.m_sa[TUWnd.getText(mc.m_iWndTrainPassenger, 0)].ToString());
      mc.execTrainCmd(5);
      Assert.Equal(0, Train.isArrange(0));
      mc.execTrainCmd(5);
      Assert.Equal(0, mc.m_bTrainCmd);
      Game.press(mc, Keys.Enter);
      Game.press(mc, Keys.Enter);
      Assert.Equal(1, Train.isArrange(0));
      }

    /// <summary>
    /// Picks row r of the choice window at the R cursor point (y,x).
    /// </summary>
    void choose(int y, int x, int r)
      {
      cursor(y, x);
      Game.press(mc, Keys.Enter);
      for (int i = 0; i < r; i++)
        Game.press(mc, Keys.Down);
      Game.press(mc, Keys.Enter);
      }

    [Fact]
    public void EditAPlatformTimetable()
      {
      int z = started();
      int fb = mc.constructFoBuild(0, z, 4050, 4200, z, 4050, 4500), fo = FoBuild.m_fo[fb];
      choose(4050, 4300, 0);
      Assert.Equal(fo, mc.m_iIdx);
      mc.execDiaCmd(0);
      Assert.Equal(1, mc.m_bFormDia);
      Game.press(mc, Keys.Right);
      int p = mc.m_iDiaPos;
      Assert.Equal((mc.getDiaTime() + 1) % 144, p);
      mc.execDiaSet(3);
      Assert.Equal(3, Form.m_DD[fo * 144 + p]);
      // A range from the cursor two slots on; entry 4 is 6 without plugin 15.
      mc.execDiaCmd(1);
      Game.press(mc, Keys.Right);
      Game.press(mc, Keys.Right);
      mc.execDiaSet(4);
      Assert.Equal(new sbyte[] { 6, 6, 6 }, new[] { Form.m_DD[fo * 144 + p], Form.m_DD[fo * 144 + p + 1], Form.m_DD[fo * 144 + p + 2] });
      Game.paint(mc);
      mc.execDiaCmd(2);
      Game.press(mc, Keys.X);
      mc.execDiaCmd(4);
      fb = mc.constructFoBuild(0, z, 4050, 5500, z, 4050, 5800);
      int fo2 = FoBuild.m_fo[fb];
      choose(4050, 5600, 0);
      mc.execDiaCmd(3);
      Assert.Equal(6, Form.m_DD[fo2 * 144 + p]);
      // A range run backwards sets every slot between its ends as well.
      mc.execDiaCmd(1);
      int q = mc.m_iDiaPos, a = fo2 * 144 + q - 3;
      for (int i = 0; i < 3; i++)
        Game.press(mc, Keys.Left);
      mc.execDiaSet(1);
      Assert.Equal(new sbyte[] { 1, 1, 1, 1 }, new[] { Form.m_DD[a], Form.m_DD[a + 1], Form.m_DD[a + 2], Form.m_DD[a + 3] });
      // ... also when it runs back past midnight: 00:10 back to 23:40 sets those four slots only.
      mc.m_iDiaPos = 1;
      mc.execDiaCmd(1);
      for (int i = 0; i < 3; i++)
        Game.press(mc, Keys.Left);
      mc.execDiaSet(2);
      a = fo2 * 144;
      Assert.Equal(new sbyte[] { 2, 2, 2, 2 }, new[] { Form.m_DD[a + 142], Form.m_DD[a + 143], Form.m_DD[a], Form.m_DD[a + 1] });
      Assert.NotEqual(2, Form.m_DD[a + 2]);
      }

    [Fact]
    public void EditAJunctionTimetableTheTrainFollows()
      {
      int z = started();
      mc.addRail(0, 24, z, 4050, 5000, z, 4450, 5400);
      int b = Bunki.searchIndex(z, 4050, 5000), tr = -1;
      foreach (int r in Rail.searchRailEnd(z, 4050, 5000))
        if (Rail.getConnect(r, 1) >= 0)
          tr = r;
      choose(4050, 5000, 0);
      Assert.Equal(b, mc.m_iIdx);
      mc.execDiaCmd(0);
      Game.press(mc, Keys.Down);
      mc.m_iDiaPF = 0;
      mc.m_iDiaPos = 143;
      mc.execDiaSet(1);
      int leg = Rail.getConnect(tr, 1);
      Assert.Equal(new[] { Rail.getVectorY(leg), Rail.getVectorX(leg) }, new[] { mc.m_iArrowY, mc.m_iArrowX });
      // A train on the trunk heading into the junction takes leg 1.
      int d = Rail.m_iTY[tr] == 4050 && Rail.m_iTX[tr] == 5000 ? 1 : -1;
      Train.add(0, 0, 1, 0);
      Assert.Equal(1, Train.setRail(0, z, (Rail.m_iFY[tr] + Rail.m_iTY[tr]) / 2, (Rail.m_iFX[tr] + Rail.m_iTX[tr]) / 2, d * Rail.getVectorY(tr), d * Rail.getVectorX(tr)));
      for (int i = 0; i < 400 && (Train_rs.m_ari[0] & 0xffff) == tr; i++)
        mc.advanceTrain_nextCount(10);
      Assert.Equal(leg, Train_rs.m_ari[0] & 0xffff);
      }

    [Fact]
    public void StationInformationAndRenaming()
      {
      int z = started();
      int fb = mc.constructFoBuild(0, z, 4050, 4200, z, 4050, 4500), st = Form.m_st[FoBuild.m_fo[fb]];
      mc.m_swa[4] = 41;
      mc.m_swa[5] = 43;
      mc.constructStation();
      choose(4150, 4350, 0);
      Assert.Equal(1, mc.m_bStation);
      Game.paint(mc);
      Assert.Equal(Station.getName(st).ToString(), TUW_Text.m_sa[TUWnd.getText(mc.m_iWndStationName, 0)].ToString());
      mc.execStationCmd(1);
      Assert.Equal(mc.m_iWndStationState, mc.m_iWndStation_p);
      mc.execStationCmd(2);
      Game.type(mc, "Central");
      mc.checkRename();
      Assert.Equal("Central", Station.getName(st).ToString());
      }
  }
