using System;
using System.Linq;
using Xunit;

[Collection("game")]
public class PeopleTests
  {
    /// <summary>
    /// Runs the game until a group is found; returns it.
    /// </summary>
    static int find(MainCanvas mc, Predicate<Traveler> f)
      {
      int g = -1;
      for (int k = 0; k < 4000 && (g = Array.FindIndex(Traveler.obj, f)) < 0; k++)
        mc.nextFrame(250, 0);
      return g;
      }

    static int aboard(MainCanvas mc)
      {
      return find(mc, o => o.getTransfer() >= 0 && Transfer.m_typ[o.getTransfer()] == 6 && o.m_sbTRI >= 0);
      }

    static int count(short[] a, int s)
      {
      return Enumerable.Range(0, a.Length / s).Count(i => a[i * s] != -1);
      }

    [Fact]
    public void PoolsReuseTheLowestFreeSlotAndStopAtTheirCap()
      {
      Sub.m_swa = new short[] { 64, 64, 0, 0, 0, 0, 100 };
      Route.resize(0);
      Transfer.resize(0);
      Destination.resize(0);
      Traveler.resize(0);
      Route.m_max = Transfer.m_max = Destination.m_max = 3;
      int a = Route.add(1, 1, 1, 5), b = Route.add(1, 5, 4, 5), c = Route.add(0, 0, 0, 1);
      Assert.Equal(-1, Route.add(0, 0, 0, 2));
      // A walk leg takes R units, stores cells, and refuses a dead Route.
      int w = Transfer.add(0, 100, 100, 400, 500, new[] { a, b, -1 });
      Assert.Equal(new short[] { 1, 1, 4, 5 }, Transfer.m_swaP.Take(4));
      Route.remove(c);
      Assert.Equal(-1, Transfer.add(2, 0, 0, 0, 1, c, -2));
      int tr = Transfer.add(6, 1, 1, 9, 9, new[] { 0, 3 });
      Assert.Equal(c, Route.add(0, 0, 0, 3));
      int d0 = Destination.add(1, 1, 4, 5, new[] { w, -1, -1, -1, -1, -1, -1, -1 });
      int d1 = Destination.add(1, 1, 9, 9, new[] { w, tr });
      Destination.add(1, 1, 9, 9, new[] { tr });
      Assert.Equal(-2, Destination.add(1, 1, 9, 9, new[] { tr }));
      Assert.Equal(new[] { 0, 1 }, new int[] { Destination.isTrain(d0), Destination.isTrain(d1) });
      Traveler.m_max = 1;
      Assert.Equal(0, Traveler.add(d1, 5, 0));
      Assert.Equal(-1, Traveler.add(d1, 5, 0));
      // Deleting a trip frees its legs and their Routes; removing again does nothing. The group
      // on d1 finds its first leg gone and leaves.
      Destination.del(d0);
      Destination.removeTransfer(w);
      Assert.Equal(-1, Destination.getBI(d0, 0));
      Traveler.m_timesc = 3072;
      Traveler.advance(40);
      Assert.Equal(0, Traveler.isUseDestination(d1));
      Assert.Equal(w, Transfer.add(3, 0, 0, 0, 0, new int[0]));
      Assert.Equal(a, Route.add(2, 2, 2, 2));
      Assert.Equal(b, Route.add(2, 2, 2, 2));
      Route.m_max = Transfer.m_max = Destination.m_max = Traveler.m_max = 32768;
      }

    [Fact]
    public void GroupsWalkToAStationRideAndArrive()
      {
      MainCanvas mc = Game.play();
      int g = aboard(mc);
      Assert.True(g >= 0);
      Traveler o = Traveler.obj[g];
      int d = o.m_swDI, t = o.m_sbTRI, n = o.m_swNP, leg = o.getTransfer(), k = 0;
      // It walked to the station.
      Assert.Equal(1, Transfer.m_typ[Destination.m_swaC[d * 8]]);
      int st = Station.searchStIndex_myx(Transfer.m_swaP[leg * 4 + 2], Transfer.m_swaP[leg * 4 + 3]), ptm = Station.m_PTM[st];
      long inc = Train.m_IncomeM[t];
      for (; o.getTransfer() == leg && k < 20000; k++)
        {
        Assert.Equal(new[] { Train.getRY(t, 0), Train.getRX(t, 0) }, o.getRYX());
        Assert.Contains(g, Traveler.getTakeTrainList(t));
        mc.nextFrame(25, 0);
        }
      // Off at the far station: its count and the train's income rise, and the walk goes on.
      Assert.True(Station.m_PTM[st] >= ptm + n);
      Assert.True(Train.m_IncomeM[t] > inc);
      Assert.Equal(-1, Array.IndexOf(Traveler.getTakeTrainList(t), g));
      for (k = 0; o.m_swDI == d && k < 20000; k++)
        mc.nextFrame(250, 0);
      Assert.Equal(g, o.m_swDI & 0x7FFF);
      Assert.Null(o.getRYX());
      }

    [Fact]
    public void FollowAGroupFromTheChoiceWindow()
      {
      MainCanvas mc = Game.play();
      // A group walking to a station: still out after the next minute.
      int g = find(mc, o => o.m_swDI >= 0 && o.m_sbDTI == 0 && Destination.isTrain(o.m_swDI) != 0);
      Traveler t = Traveler.obj[g];
      int[] p = t.getRYX();
      mc.m_sdwa[13] = p[0];
      mc.m_sdwa[14] = p[1];
      mc.openChoice();
      int row = 0;
      while (mc.m_iaChoiceWnd[row * 2] != 5 || mc.m_iaChoiceWnd[row * 2 + 1] != g)
        row++;
      TUWnd2.setPos(mc.m_iWndChoice, row);
      Game.press(mc, System.Windows.Forms.Keys.Enter);
      Assert.Equal(1, mc.m_bTravelerCmd);
      Assert.Equal("People " + t.m_swNP, TUW_Text.m_sa[mc.m_iWndTravelerPrm * 256].ToString());
      // Follow: the cursor stays on the group as it walks.
      mc.execTravelerCmd(0);
      mc.nextFrame(1500, 0);
      Game.tick(mc);
      Assert.NotEqual(p, t.getRYX());
      Assert.Equal(t.getRYX(), new[] { mc.m_sdwa[13], mc.m_sdwa[14] });
      mc.execTravelerCmd(1);
      Assert.Equal(1, mc.m_bTravelerView);
      Assert.Equal(4, mc.m_sba[5]);
      Game.paint(mc);
      // To the end of its trip the dialog shows this group alone; Follow and View end on arrival,
      // the dialog when another group takes its record.
      int d = t.m_swDI;
      for (int k = 0; Traveler.obj[g] == t && k < 20000; k++)
        {
        mc.nextFrame(250, 0);
        Game.tick(mc);
        Assert.Equal(t.m_swDI == d ? 1 : 0, mc.m_bTravelerLock | mc.m_bTravelerView);
        if (mc.m_bTravelerCmd != 0)
          Assert.Equal(t.m_swDI == d ? "Trip " + d : "Arrived", TUW_Text.m_sa[mc.m_iWndTravelerPrm * 256 + 1].ToString());
        }
      Assert.Equal(0, mc.m_bTravelerCmd);
      mc.execTravelerCmd(2);
      Assert.Equal(0, mc.m_bTravelerCmd | mc.m_bTravelerLock | mc.m_bTravelerView | mc.m_sba[2] & 2);
      // A car's dialog shows its trip and place as it drives.
      int c = find(mc, o => o.getTransfer() >= 0 && Transfer.m_typ[o.getTransfer()] == 5);
      mc.m_iaChoiceWnd = new[] { 6, c };
      mc.execChoiceWnd(0);
      mc.nextFrame(250, 0);
      Game.tick(mc);
      p = Traveler.obj[c].getRYX();
      Assert.Equal("Trip " + Traveler.obj[c].m_swDI, TUW_Text.m_sa[mc.m_iWndCarPrm * 256].ToString());
      Assert.Equal("At " + p[0] / mc.m_swa[6] + "," + p[1] / mc.m_swa[6], TUW_Text.m_sa[mc.m_iWndCarPrm * 256 + 1].ToString());
      }

    [Fact]
    public void TripsGoOnFootOrByTrainOrAreRefused()
      {
      MainCanvas mc = Game.play();
      int a = 0, b = 0;
      for (int i = 0; i < Station.size(); i++)
        for (int j = 0; j < Station.size(); j++)
          if (Train.searchRoute(i, j) != null && Math.Abs(Station.m_x[j] - Station.m_x[i]) > Math.Abs(Station.m_x[b] - Station.m_x[a]))
            {
            a = i;
            b = j;
            }
      int fy = Station.m_y[a], fx = Station.m_x[a], ty = Station.m_y[b], tx = Station.m_x[b], v = Math.Sign(tx - fx) * 10;
      // Beyond walking range, between the two stations: walk, ride, walk. The pre-run has filled
      // the Route pool; a few old trips make room.
      while (count(Route.m_sw, 4) > Route.m_max - 8)
        mc.renewDestination(1);
      int d = mc.createDestination(fy, fx - v, ty, tx + v, 0, 0);
      Assert.Equal(1, Destination.isTrain(d));
      int r = Destination.m_swaC[d * 8 + 1];
      Assert.Equal(new short[] { (short)fy, (short)fx, (short)ty, (short)tx }, Transfer.m_swaP.Skip(r * 4).Take(4));
      Assert.Contains((short)Train.searchRoute(a, b)[0], Transfer.m_swaC.Skip(r * Transfer.LIST_LEN).Take(Transfer.LIST_LEN));
      // In walking range: on foot when allowed, else refused.
      Assert.Equal(-1, mc.createDestination(fy + 2, fx, fy + 5, fx + 4, 0, 0));
      d = mc.createDestination(fy + 2, fx, fy + 5, fx + 4, 1, 0);
      int w = Destination.m_swaC[d * 8], r1 = Transfer.m_swaC[w * Transfer.LIST_LEN + 1];
      Assert.Equal(0, Transfer.m_typ[w]);
      Assert.Equal(new short[] { (short)(fy + 5), (short)(fx + 4) }, Route.m_sw.Skip(r1 * 4 + 2).Take(2));
      // A road trip over two or more crossing legs, with room for two Routes: the first crossing
      // leg fails, and the trip is refused with its Routes freed.
      int[] c = null;
      for (int i = 0; c == null && i < Crossing.m_my.Length; i++)
        for (int j = 0; c == null && j < Crossing.m_my.Length; j++)
          {
          int cy = Crossing.m_my[i], cx = Crossing.m_mx[i], ey = Crossing.m_my[j], ex = Crossing.m_mx[j];
          int ca = Map.searchRoadNei4(cy, cx, 0), ea = Map.searchRoadNei4(ey, ex, 0);
          int[] via = Crossing.getViaList(cy + Sub.getVY4(ca), cx + Sub.getVX4(ca), ey + Sub.getVY4(ea), ex + Sub.getVX4(ea));
          if (via != null && via.Length >= 5 && via.Length < Transfer.LIST_LEN && Math.Abs(ey - cy) + Math.Abs(ex - cx) > (7 - mc.m_sba[17]) * 16
              && Station.getStList(cy, cx, (9 - mc.m_sba[17]) * 5).Length == 0)
            c = new[] { cy, cx, ey, ex };
          }
      int[] fill = new int[0];
      int routes = count(Route.m_sw, 4), max = Route.m_max;
      Route.m_max = Route.m_sw.Length / 4;
      while (Route.m_max - count(Route.m_sw, 4) > 2)
        fill = TUJLib.agg(fill, Route.add(0, 0, 0, 1));
      Assert.Equal(-1, mc.createDestination(c[0], c[1], c[2], c[3], 0, 0));
      Assert.Equal(routes + fill.Length, count(Route.m_sw, 4));
      Transfer.removeRoute(fill);
      Route.m_max = max;
      // With no Transfer slot left the trip is refused and its Routes freed.
      Transfer.m_max = Transfer.m_typ.Length;
      while (Transfer.add(3, 0, 0, 0, 0, new int[0]) >= 0)
        {
        }
      Assert.Equal(-1, mc.createDestination(fy, fx - v, ty, tx + v, 0, 0));
      Assert.Equal(routes, count(Route.m_sw, 4));
      }

    [Fact]
    public void RemovingAStationRemovesItsTravellers()
      {
      MainCanvas mc = Game.play();
      int g = aboard(mc), leg = Traveler.obj[g].getTransfer();
      int sy = Transfer.m_swaP[leg * 4 + 2], sx = Transfer.m_swaP[leg * 4 + 3], st = Station.searchStIndex_myx(sy, sx);
      for (int i = 0; i < StBuild.size(); i++)
        if (StBuild.isValid(i) != 0 && StBuild.obj[i].m_st == st)
          {
          mc.m_swa[4] = StBuild.obj[i].m_my;
          mc.m_swa[5] = StBuild.obj[i].m_mx;
          mc.removeStBuild();
          }
      // Its platforms go with their track.
      for (int i = 0; i < FoBuild.size(); i++)
        if (FoBuild.isValid(i) != 0 && Form.m_st[FoBuild.m_fo[i]] == st)
          {
          mc.m_iaRailList = new[] { FoBuild.m_ri[i], 0, 0, 0, 0 };
          mc.removeRail();
          }
      Assert.Equal(0, Station.isValid(st));
      Assert.True(Traveler.obj[g].m_swDI < 0);
      // No trip is left through the station, and every group still out has its way.
      for (int t = 0; t < Transfer.m_typ.Length; t++)
        Assert.False(Transfer.m_typ[t] == 6 && (Transfer.m_swaP[t * 4] == sy && Transfer.m_swaP[t * 4 + 1] == sx || Transfer.m_swaP[t * 4 + 2] == sy && Transfer.m_swaP[t * 4 + 3] == sx));
      Assert.All(Traveler.obj.Where(o => o.m_swDI >= 0), o => Assert.True(o.getTransfer() >= 0));
      Assert.All(Block.m_swaDH.Concat(Block.m_swaDO).Where(d => d >= 0), d => Assert.Equal(1, Destination.isValid(d)));
      }
  }
