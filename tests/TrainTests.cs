using System;
using Xunit;

[Collection("game")]
public class TrainTests
  {
    MainCanvas mc;

    /// <summary>
    /// A 60-cell line at y 50 with platforms A, B, C (stations 0, 1, 2) at x 0, 3000 and 6000,
    /// both ends dead; A and C stop in every slot, B never.
    /// </summary>
    int[] line()
      {
      mc = (MainCanvas)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MainCanvas));
      GC.SuppressFinalize(mc);
      mc.m_sba = new sbyte[28];
      mc.m_swa = new short[10];
      mc.m_sdwa = new int[24];
      mc.m_la = new long[20];
      mc.m_iTrainIdx = -1;
      Sub.create(mc.m_sba, mc.m_swa, mc.m_sdwa, mc.m_la);
      mc.m_swa[6] = 100;
      mc.m_la[0] = 7808400000L;
      Rail.resize(0);
      Heisoku.resize(0);
      Bunki.init(16);
      Signal.resize(0);
      Antenna.resize(0);
      FoBuild.resize(0);
      Form.resize(0);
      Station.resize(3);
      StBuild.resize(0);
      Train_rs.resize(0);
      Train.init();
      Train.m_max = 30;
      Heisoku.addRail(0, 24, 80, 50, 0, 80, 50, 6000);
      int[] fo = new int[3];
      for (int i = 0; i < 3; i++)
        {
        Station.m_y[i] = 1;
        Station.m_x[i] = (short)(i * 30);
        int x = Math.Min(5800, Math.Max(0, i * 3000 - 100));
        int fb = Heisoku.addFoBuild(0, 80, 50, x, 80, 50, x + 200, i, -1, 0);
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
      Assert.Equal(new[] { 0 }, Train.searchRoute(2, 1));
      Assert.NotNull(Train.searchRoute(1, 0));
      Assert.Null(Train.searchRoute(0, 2));
      Assert.Null(Train.searchRoute(0, 0));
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
      Assert.True(Train.getRX(1, 0) >= 2000);
      Assert.Equal(0, Train.m_SP[0]);
      Train.setNonPlacement_Rail(new[] { Rail.getAll_RZYX(80, 50, 2010)[0], 0, 0, 0, 0 });
      Assert.Equal(0, Train.isArrange(1));
      Assert.Equal(-1, Heisoku.m_ti[Rail.m_iHS[Rail.getAll_RZYX(80, 50, 4000)[0]]]);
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
  }
