/*
 * Tests track building at two levels. The Rail, Heisoku, Bunki and Signal tables are called
 * directly on a bare map after Reset, and the player's tools on MainCanvas are used in a game
 * prepared by Started. The tables are static and shared, so Reset must run first, and the game
 * collection keeps these tests from running alongside the other game tests. The tool tests set the
 * cursor fields the tools read, call the tool, and then check the objects built, the map cells and
 * the fund in m_la[1].
 */
using Xunit;

[Collection("game")]
public class TrackTests
  {
    /// <summary>
    /// Empties every table and rebuilds a 64 by 64 map, so no rails, blocks, junctions or stations
    /// from earlier tests remain.
    /// </summary>
    static void Reset()
      {
      Sub.m_swa = new short[16];
      Sub.m_swa[6] = 100;
      Map.init(64, 64, 100, 50);
      Rail.resize(0);
      Heisoku.resize(0);
      Antenna.resize(0);
      Signal.resize(0);
      FoBuild.resize(0);
      Form.resize(0);
      Station.resize(0);
      StBuild.resize(0);
      Bunki.init(8);
      Train.resize(0);
      Station.m_max = 50;
      }

    [Fact]
    public void RailLookupsAtEndsAndCells()
      {
      Reset();
      // A straight rail at height 0 along y 150, from x 100 to x 400.
      Heisoku.addRail(0, 8, 0, 150, 100, 0, 150, 400);
      // A point at height 5 still matches the rail at 0, but a point at 60 does not; searchRailEnd
      // matches only at the ends, at x 400 and not at the middle x 250.
      Assert.Equal(new[] { 0 }, Rail.getAll_RZYX(5, 150, 250));
      Assert.Null(Rail.getAll_RZYX(60, 150, 250));
      Assert.Null(Rail.searchRailEnd(0, 150, 250));
      Assert.Equal(new[] { 0 }, Rail.searchRailEnd(0, 150, 400));
      Assert.Empty(Rail.getAll_StartEnd(150, 250));
      // The rail at y 150 crosses cell (1, 2) from x 200 to 300 and ends exactly at x 400, so cell
      // (1, 4) holds none of it. A minimum height of 10 leaves out the rail at 0.
      Assert.Equal(new[] { 0 }, Rail.getAllM_main(1, 2, 0, 32767));
      Assert.Empty(Rail.getAllM_main(1, 4, 0, 32767));
      Assert.Empty(Rail.getAllM_main(1, 2, 10, 32767));
      Assert.Equal(new[] { 150, 200, 150, 300 }, Rail.getCrossM(0, 1, 2));
      // A rail of zero length is refused with -1.
      Assert.Equal(-1, Heisoku.addRail(0, 8, 0, 150, 100, 0, 150, 100));
      // The split at x 250 leaves rail 0 from 100 to 250, 150 long, and rail 1 beyond it, both in
      // one block.
      Rail.division(0, 150, 250);
      Assert.Equal(new[] { 0, 1 }, Rail.searchRailEnd(0, 150, 250));
      Assert.Equal(Rail.m_iHS[0], Rail.m_iHS[1]);
      Assert.Equal(150, Rail.length_cm(0));
      }

    [Fact]
    public void JunctionConnectsTrunkToTheSetLeg()
      {
      Reset();
      Heisoku.addRail(0, 8, 0, 1000, 0, 0, 1000, 800);
      // isSet answers 1 only for a leg leaving the middle point at 45 degrees. Along the line, at
      // the rail's start, or once the junction exists, it answers 0.
      Assert.Equal(0, Bunki.isSet(0, 1000, 0, 0, 1000, 200));
      Assert.Equal(1, Bunki.isSet(0, 1000, 400, 45, 1200, 600));
      Assert.Equal(0, Bunki.isSet(0, 1000, 400, 0, 1000, 600));
      Rail.division(0, 1000, 400);
      int b = Bunki.add(0, 1000, 400, 45);
      Heisoku.addRail(0, 8, 0, 1000, 400, 0, 1400, 800);
      Heisoku.checkSignalAntennaHeisoku(0, 1000, 400);
      Assert.Equal(b, Bunki.searchIndex(0, 1000, 400));
      Assert.Equal(0, Bunki.isSet(0, 1000, 400, 45, 1200, 600));
      // The asserts expect rail 0 to reach both rail 1 and branch rail 2, rail 1 to reach back to
      // rail 0, and the free far ends to give -1.
      Assert.Equal(1, Rail.getConnect(0, 0));
      Assert.Equal(2, Rail.getConnect(0, 1));
      Assert.Equal(0, Rail.getConnect(1, 0));
      Assert.Equal(-1, Rail.getConnect(1, 1));
      Assert.Equal(-1, Rail.getConnect(2, 1));
      Assert.Equal(Rail.m_iHS[0], Rail.m_iHS[2]);
      // Removing the branch also removes the junction at the split point.
      Heisoku.removeRail(2);
      Assert.Equal(-1, Bunki.searchIndex(0, 1000, 400));
      }

    [Fact]
    public void SignalSplitsTheBlockAndShowsItsOccupancy()
      {
      Reset();
      Heisoku.addRail(0, 8, 0, 1000, 0, 0, 1000, 800);
      // A point off the rail at y 1000 adds nothing, and a second signal at the same point is
      // refused.
      Assert.Equal(0, Heisoku.addSignalAntennaHeisoku(0, 500, 0, 3));
      Assert.Equal(1, Heisoku.addSignalAntennaHeisoku(0, 1000, 400, 3));
      Assert.Equal(0, Heisoku.addSignalAntennaHeisoku(0, 1000, 400, 3));
      Assert.NotEqual(Rail.m_iHS[0], Rail.m_iHS[1]);
      Assert.Equal(0, Rail.getSignal(1));
      Assert.Equal(0, Rail.m_iSE[0]);
      // Setting m_ti marks a block as held, and -1 marks it free. The signal shows 0 while the
      // block past it, rail 1's, is held, and 5 once only its own block is held.
      Heisoku.m_ti[Rail.m_iHS[1]] = 3;
      Bunki.renewSignal(0);
      Assert.Equal(0, Signal.m_st[0]);
      Heisoku.m_ti[Rail.m_iHS[1]] = -1;
      Heisoku.m_ti[Rail.m_iHS[0]] = 3;
      Bunki.renewSignal(0);
      Assert.Equal(5, Signal.m_st[0]);
      Heisoku.eraseSignalAntennaHeisoku(0, 1000, 400);
      // Erasing the signal joins the two blocks again, and rail 1 loses its signal.
      Assert.Equal(Rail.m_iHS[0], Rail.m_iHS[1]);
      Assert.Equal(-1, Rail.getSignal(1));
      }
  
    /// <summary>
    /// A new game in play (state 17) with open land around rows 35..65, columns 35..65.
    /// </summary>
    static MainCanvas Started()
      {
      // Ticks the scenario until it reaches state 17, for at most 100 ticks, then sets the cells
      // in rows and columns 35 to 64 to type 4. m_iRailSpd 8 is the speed class that tool-built
      // track gets.
      MainCanvas mc = Game.start();
      mc.startScenario(0);
      for (int i = 0; i < 100 && mc.m_iState != 17; i++)
        Game.tick(mc);
      Assert.Equal(17, mc.m_iState);
      for (int y = 35; y < 65; y++)
        for (int x = 35; x < 65; x++)
          mc.setMapTyp(y, x, 4);
      mc.m_iRailSpd = 8;
      return mc;
      }

    /// <summary>
    /// Laying track with the R cursor: first point F, cursor at (ty,tx), preview, then construct.
    /// </summary>
    static void Lay(MainCanvas mc, int cmd, int prm, int fz, int fy, int fx, int ty, int tx)
      {
      // extendRail only previews the line: it fills m_iNZ, m_iNY, m_iNX and m_sqwCost, and nothing
      // is built until a construct call.
      mc.m_iCmdNow = cmd;
      mc.m_iCmdPrm = prm;
      mc.m_iFZ = fz;
      mc.m_iFY = fy;
      mc.m_iFX = fx;
      mc.m_sdwa[13] = ty;
      mc.m_sdwa[14] = tx;
      mc.extendRail(0, mc.m_iFT);
      }

    [Fact]
    public void LayTrackPreviewsChargesAndContinues()
      {
      MainCanvas mc = Started();
      int y = 4050, x = 4000;
      mc.m_iFT = 1;
      long fund = mc.m_la[1];
      // Here the preview rises from 60 to 72 over 600; the 12 passed to getRailCost matches that
      // rise.
      Lay(mc, 1211, 2, 60, y, x, y, x + 600);
      Assert.Equal(72, mc.m_iNZ);
      Assert.Equal(x + 600, mc.m_iNX);
      Assert.Equal(mc.getRailCost(12, 0, 600, 8), mc.m_sqwCost);
      // Height 66 is halfway between 60 and 72 at the midpoint x + 300, and nothing is there
      // before constructRail.
      Assert.Null(Rail.getAll_RZYX(66, y, x + 300));
      long cost = mc.m_sqwCost;
      mc.constructRail();
      int[] r = Rail.getAll_RZYX(66, y, x + 300);
      Assert.Single(r);
      Assert.Equal(new[] { 1, 8, 60, 72 }, new int[] { Rail.m_typ[r[0]], Rail.m_spd[r[0]], Rail.m_iFZ[r[0]], Rail.m_iTZ[r[0]] });
      // m_la[9] records the construction cost; the fund falls by at least that much.
      Assert.Equal(cost, mc.m_la[9]);
      Assert.True(mc.m_la[1] <= fund - cost);
      // The first point moves to the end of the line, so the next line continues from there.
      Assert.Equal(x + 600, mc.m_iFX);
      mc.constructRail();
      int[] j = Rail.searchRailEnd(72, y, x + 600);
      Assert.Equal(2, j.Length);
      Assert.Equal(Rail.m_iHS[j[0]], Rail.m_iHS[j[1]]);
      // A branch from the joint makes a junction; a third line there is refused.
      mc.m_iFT = 0;
      Lay(mc, 1211, 0, 72, y, x + 600, y + 200, x + 1000);
      mc.constructRail();
      Assert.True(Bunki.searchIndex(72, y, x + 600) >= 0);
      Assert.Equal(3, Rail.searchRailEnd(72, y, x + 600).Length);
      // A third line from the joint is refused: the preview falls back to the start point.
      Lay(mc, 1211, 0, 72, y, x + 600, y - 200, x + 1000);
      Assert.Equal(y, mc.m_iNY);
      Assert.Equal(x + 600, mc.m_iNX);
      // On flat ground at 0 with a rise to 4 at x + 500, a level line stops where the next step
      // (50 on) lies more than 1 above it.
      for (int my = 55; my <= 56; my++)
        for (int mx = 39; mx <= 47; mx++)
          Map.setSLv(my, mx, (short)(mx == 45 ? 4 : 0));
      Lay(mc, 1111, 0, 0, 5550, x, 5550, x + 600);
      Assert.Equal(x + 400, mc.m_iNX);
      }

    [Fact]
    public void EmbankmentAndTunnelLines()
      {
      MainCanvas mc = Started();
      mc.m_iFT = 0;
      Lay(mc, 1211, 0, 30, 4050, 4000, 4050, 4400);
      long c = mc.m_sqwCost;
      // The embankment is built at height 30 and charges exactly the cost previewed.
      mc.constructMorido();
      Assert.NotNull(Rail.getAll_RZYX(30, 4050, 4200));
      Assert.Equal(c, mc.m_la[9]);
      Lay(mc, 1211, 0, -19, 5050, 4000, 5050, 4400);
      c += mc.m_sqwCost;
      mc.constructTunnel();
      int[] r = Rail.getAllR(5050, 4000, 5050, 4400, 0);
      // divisionMesh returns points as triples, so n points give n - 1 pieces.
      Assert.Equal(Sub.divisionMesh(-19, 5050, 4000, -19, 5050, 4400).Length / 3 - 1, r.Length);
      foreach (int rn in r)
        Assert.Equal(Map.getZ_RYX(Rail.m_iFY[rn], Rail.m_iFX[rn]) < -19 + 50 || Map.getZ_RYX(Rail.m_iTY[rn], Rail.m_iTX[rn]) < -19 + 50 ? 2 : 3, Rail.m_typ[rn]);
      Assert.Equal(4400, mc.m_iFX);
      Assert.Equal(c, mc.m_la[9]);
      // The confirm after a refused preview (start below -19), and Embankment confirmed twice on
      // one point, build and charge nothing.
      int n = Rail.size();
      long fund = mc.m_la[1];
      double g = Map.getZ_RYX(6050, 4000);
      Lay(mc, 1311, 0, -20, 6050, 4000, 6050, 4400);
      mc.execTool();
      Lay(mc, 1121, 0, 200, 6050, 4000, 6050, 4000);
      mc.execTool();
      Assert.Equal(n, Rail.size());
      Assert.Equal(fund, mc.m_la[1]);
      Assert.Equal(g, Map.getZ_RYX(6050, 4000));
      // Ground between two points closer than a step (here one point) still takes the line's height.
      Lay(mc, 1211, 0, 30, 7050, 4000, 7050, 4000);
      mc.constructMorido();
      Assert.Equal(30.0, Map.getZ_RYX(7050, 4000), 6);
      }

    [Fact]
    public void RemoveTrackOrChangeItsSpeedClass()
      {
      MainCanvas mc = Started();
      mc.addRail(0, 8, 60, 4050, 4000, 60, 4050, 4600);
      mc.addRail(0, 8, 60, 4050, 4600, 60, 4050, 5000);
      mc.m_iFY = 4000;
      mc.m_iFX = 3900;
      mc.m_sdwa[13] = 4100;
      mc.m_sdwa[14] = 4300;
      mc.m_iaRailList = mc.getRailListRA(0);
      // Only rail 0 lies in the box from (4000, 3900) to (4100, 4300), so the list is its index
      // followed by its two end points.
      Assert.Equal(new[] { 0, 4050, 4000, 4050, 4600 }, mc.m_iaRailList);
      long fund = mc.m_la[1];
      mc.m_iRailSpd = 12;
      mc.changeRail();
      Assert.Equal(12, Rail.getSpd(0));
      // Changing the speed class charges getRailCost for 600 of length at class 12.
      Assert.Equal(fund - mc.getRailCost(600, 12), mc.m_la[1]);
      mc.m_sdwa[13] = 4050;
      mc.m_sdwa[14] = 4800;
      mc.m_iaRailList = mc.getRailListR(0);
      mc.removeRail();
      Assert.Equal(0, Rail.isValid(1));
      // Cell (40, 48) lay under rail 1 only and reverts to 2; cell (40, 45) is still under rail 0
      // and stays 6.
      Assert.Equal(2, mc.getMapTyp(40, 48));
      Assert.Equal(6, mc.getMapTyp(40, 45));
      mc.m_swa[4] = 40;
      mc.m_swa[5] = 42;
      mc.m_iaRailList = mc.getRailListM(0);
      Assert.Equal(0, mc.m_iaRailList[0]);
      mc.removeRail();
      Assert.Null(Rail.getAll_RZYX(60, 4050, 4200));
      // Removing rail 0 through cell (40, 42) costs 40, on top of the earlier speed change.
      Assert.Equal(fund - mc.getRailCost(600, 12) - 40, mc.m_la[1]);
      }

    [Fact]
    public void PlatformsAndYards()
      {
      MainCanvas mc = Started();
      mc.addRail(0, 8, 60, 4050, 4000, 60, 4050, 5000);
      mc.m_iFZ = 60;
      mc.m_iFY = 4050;
      mc.m_iFX = 4200;
      mc.m_sdwa[13] = 4050;
      mc.m_sdwa[14] = 4500;
      mc.renewCostForm(0);
      // A platform on the rail from x 4200 to 4500 is priced at 30000, which is taken from the
      // fund and recorded in m_la[5].
      Assert.Equal(30000, mc.m_sqwCost);
      long fund = mc.m_la[1];
      int fb = mc.constructFoBuild(0);
      Assert.Equal(fund - 30000, mc.m_la[1]);
      Assert.Equal(30000, mc.m_la[5]);
      Assert.Equal(6, mc.getMapTyp(40, 43));
      Assert.Equal(fb, mc.getMapIdx(40, 43));
      // Building the platform creates a station, and cell (40, 44) belongs to it.
      int st = Form.m_st[FoBuild.m_fo[fb]];
      Assert.Equal(1, Station.isValid(st));
      Assert.Equal(st, mc.getStIndex(40, 44));
      mc.renewCostForm(0);
      // A second platform over the same stretch is priced -1 and refused; removal is priced 1000.
      Assert.Equal(-1, mc.m_sqwCost);
      Assert.True(mc.constructFoBuild(0) < 0);
      mc.renewCostRForm();
      Assert.Equal(1000, mc.m_sqwCost);
      mc.m_iNY = mc.m_sdwa[13];
      mc.m_iNX = mc.m_sdwa[14];
      mc.removeFoBuild();
      Assert.Equal(0, FoBuild.isValid(fb));
      // Removing the station's only platform removes the station too.
      Assert.Equal(0, Station.isValid(st));
      Assert.Equal(-1, mc.getMapIdx(40, 43));
      mc.m_iFX = 4500;
      mc.m_sdwa[14] = 4800;
      // A yard reuses the freed slot fb.
      Assert.Equal(fb, mc.constructFoBuild(1));
      Assert.Equal(1, Station.isYard(Form.m_st[FoBuild.m_fo[fb]]));
      mc.removeFoBuild(40, 46);
      Assert.Equal(0, FoBuild.isValid(fb));
      }

    [Fact]
    public void StationBuildings()
      {
      MainCanvas mc = Started();
      mc.addRail(0, 8, 60, 4050, 4000, 60, 4050, 5000);
      int fb = mc.constructFoBuild(0, 60, 4050, 4200, 60, 4050, 4500);
      int st = Form.m_st[FoBuild.m_fo[fb]];
      long fund = mc.m_la[1], land = mc.m_la[7];
      mc.m_swa[4] = 41;
      mc.m_swa[5] = 43;
      // The building at cell (41, 43), with row m_swa[4] and column m_swa[5], joins the platform's
      // station, and the fund falls by getCost plus the rise in m_la[7].
      int sb = mc.constructStation();
      Assert.Equal(st, StBuild.obj[sb].m_st);
      Assert.Equal(24, mc.getMapTyp(41, 43));
      Assert.Equal(fund - StBuild.getCost() - mc.m_la[7] + land, mc.m_la[1]);
      // Not twice on a cell, nor over track.
      fund = mc.m_la[1];
      Assert.Equal(-1, mc.constructStation());
      mc.m_swa[4] = 40;
      Assert.Equal(-1, mc.constructStation());
      Assert.Equal(fund, mc.m_la[1]);
      mc.m_swa[4] = 50;
      int sb2 = mc.constructStation();
      // At row 50, away from the platform, the building gets a new station of its own, and
      // removing the building removes that station.
      Assert.NotEqual(st, StBuild.obj[sb2].m_st);
      int st2 = StBuild.obj[sb2].m_st;
      mc.removeStBuild();
      Assert.Equal(0, Station.isValid(st2));
      Assert.Equal(2, mc.getMapTyp(50, 43));
      mc.m_swa[4] = 41;
      mc.removeStBuild();
      Assert.Equal(0, StBuild.isValid(sb));
      // Removing the first building keeps its station, because the platform still belongs to it.
      Assert.Equal(1, Station.isValid(st));
      }

    [Fact]
    public void Signals()
      {
      MainCanvas mc = Started();
      mc.addRail(0, 8, 60, 4050, 4000, 60, 4050, 5000);
      long fund = mc.m_la[1];
      mc.setSignal(60, 4050, 4500);
      Assert.Equal(fund - 1000, mc.m_la[1]);
      // The signal splits the rail at 4500, so two ends meet there; the second one carries the
      // signal, shown at 5, and the fund falls by 1000.
      int rn = Rail.searchRailEnd(60, 4050, 4500)[1];
      Assert.Equal(5, Signal.m_st[Rail.getSignal(rn)]);
      mc.setSignal(60, 4050, 4500);
      mc.setSignal(60, 3050, 4500);
      // A repeat at the same point and a point off the track charge nothing, and erasing refunds
      // nothing.
      Assert.Equal(fund - 1000, mc.m_la[1]);
      mc.eraseSignal(60, 4050, 4500);
      Assert.Equal(-1, Rail.getSignal(rn));
      Assert.Equal(fund - 1000, mc.m_la[1]);
      }
  }
