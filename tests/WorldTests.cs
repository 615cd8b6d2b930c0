using System.Linq;
using System.Windows.Forms;
using Xunit;

[Collection("game")]
public class WorldTests
  {
    static void map(int my, int mx)
      {
      Sub.create(new sbyte[28], new short[] { (short)my, (short)mx, 0, 0, 0, 0, 100, 50, 0, 0 }, new int[24], new long[20]);
      Sub.init(my, mx, 100);
      Block.init(Sub.m_iBY * Sub.m_iBX);
      Map.init(my, mx, 100, 50);
      }

    [Fact]
    public void MapBoundsCellTypesAndHeights()
      {
      map(3, 4);
      Assert.Equal(new long[] { 6, 8, 1, 300, 400, 12 }, new long[] { Map.m_gy, Map.m_gx, Map.m_pux, Map.getRYMax(), Map.getRXMax(), Map.getArea() });
      Map.m_aTyp[0] = 30; Map.m_aTyp[1 * 4 + 1] = 8 + 5; Map.m_aTyp[1 * 4 + 2] = 8 + 11; Map.m_aTyp[2 * 4 + 3] = 40;
      Assert.Equal(new[] { 1, 0, 1, 1, 0 }, new int[] { Map.isHouse(0, 0), Map.isHouse(2, 3), Map.isOffice(2, 3), Map.isRoad(1, 1), Map.isRoad(1, 4) });
      // Three or more road neighbours make a junction: 8+11 has bits 0, 1 and 3, 8+5 only two.
      Assert.Equal(new[] { 1, 0, 0 }, new int[] { Map.isRoadCross(1, 2), Map.isRoadCross(1, 1), Map.isRoadCross(1, 9) });
      Assert.Equal(new[] { 2, -1 }, new[] { Map.searchRoadNei4(1, 3, 0), Map.searchRoadNei4(1, 0, 1) });
      // Heights are per corner, so the far corner (3,4) exists; off-map corners are ignored.
      Map.setSLv(3, 4, 40);
      Map.setSLv(4, 0, 99);
      Assert.Equal(new[] { 40, 0 }, new[] { Map.getZ(9, 9), Map.getZ(3, 0) });
      Assert.Equal(10.0, Map.getZ_RYX(250, 350), 6);
      Assert.Equal(40.0, Map.getZ_RYX(1000, 99999), 6);
      }

    [Fact]
    public void CellsUnderARailAndTunnelPieces()
      {
      map(8, 8);
      Assert.Equal(new[] { 1, 1, 1, 2 }, Sub.getUseMeshRail(150, 100, 150, 300, 19));
      Assert.Equal(new[] { 0, 1, 0, 2, 1, 1, 1, 2 }, Sub.getUseMeshRail(100, 100, 100, 300, 19));
      // The bare line takes floor(R/mesh): an edge belongs to the cell above it.
      Assert.Equal(new[] { 1, 1, 1, 2, 1, 3 }, Sub.getUseMeshRail(100, 100, 100, 300, -1));
      Assert.Empty(Sub.getUseMeshRail(-500, 0, -500, 300, 19));
      Assert.Equal(new[] { 0, 1, 0, 2, 1, 1, 1, 2 }, Sub.RtoM(100, 200));
      Assert.Equal(new[] { 0, 0, 0, 50, 0, 100, 100, 0, 200 }, Sub.divisionMesh(0, 0, 0, 100, 0, 200));
      int[] d = Sub.divisionMesh(80, 0, 0, 20, 300, 150);
      Assert.Equal(new[] { 20, 300, 150 }, new[] { d[d.Length - 3], d[d.Length - 2], d[d.Length - 1] });
      for (int i = 0; i < d.Length; i += 3)
        Assert.True(d[i + 1] % 50 == 0 && d[i + 2] % 50 == 0);
      }

    // Road rectangles (fy, fx, ty, tx); walks read the neighbours, so only junctions need a shape.
    static void roads(params int[] r)
      {
      for (int i = 0; i < r.Length; i += 4)
        for (int y = r[i]; y <= r[i + 2]; y++)
          for (int x = r[i + 1]; x <= r[i + 3]; x++)
            Map.m_aTyp[y * Map.m_mx + x] = 8;
      }

    [Fact]
    public void RoadGraphLinksCrossingsAndFindsTheShortestWay()
      {
      // Row 2 crossed by columns 2 and 6 (rows 0..6), joined again along row 6: crossings
      // (2,2) and (2,6), linked east (4 cells) and round the south loop (12 cells).
      map(10, 10);
      roads(2, 0, 2, 8, 0, 2, 6, 2, 0, 6, 6, 6, 6, 2, 6, 6);
      Map.m_aTyp[22] = Map.m_aTyp[26] = 23;
      Crossing.setRoadCrossingAll();
      Assert.Equal(new short[] { 2, 2 }, Crossing.m_my);
      Assert.Equal(new short[] { 2, 6 }, Crossing.m_mx);
      Assert.Equal(new short[] { 1, 1, -1, -1, -1, 0, 0, -1 }, Crossing.m_aNI);
      Assert.Equal(new short[] { 4, 12, 0, 0, 0, 12, 4, 0 }, Crossing.m_aNT);
      // {direction out of F, crossings, direction from the last crossing toward T}
      Assert.Equal(new[] { 0, 0, 1, 0 }, Crossing.getViaList(2, 0, 2, 8));
      Assert.Equal(new[] { 3, 0, 1, 3 }, Crossing.getViaList(5, 2, 0, 6));
      Assert.Null(Crossing.getViaList(2, 0, 9, 9));
      // A new junction on the loop splits both loop links.
      roads(7, 4, 7, 4);
      Map.m_aTyp[64] = 8 + 7;
      Crossing.add(6, 4);
      Assert.Equal(new short[] { 2, 2, 1, 0, 6, 6 }, new[] { Crossing.m_aNI[1], Crossing.m_aNI[5], Crossing.m_aNI[8], Crossing.m_aNI[10], Crossing.m_aNT[1], Crossing.m_aNT[5] });
      }

    [Fact]
    public void BuildingSlotsOwnersAndBlockPoints()
      {
      map(16, 16);
      Property.resize(0);
      Building.init();
      Building.resize(3);
      Map.m_aTyp[1 * 16 + 1] = 30;
      Building.add_main(1, 1, 30, 0, -1, 2);
      Map.m_aTyp[2 * 16 + 2] = 40;
      // A new building takes the first slot whose record no longer matches the map.
      Assert.Equal(0, Building.add(2, 2, 40, 0, 0));
      Assert.Equal(new[] { 1, 0, 1, 1 }, new int[] { Building.isOwner(2, 2), Building.isOwner(1, 1), Building.isValid(0), Building.isValid(2) });
      // Retyping the cell without remove leaves a stale record; building there again reuses it.
      Map.m_aTyp[2 * 16 + 2] = 3;
      Assert.Equal(new[] { 0, -1 }, new[] { (int)Building.isOwner(2, 2), Building.searchIndex(2, 2) });
      Map.m_aTyp[2 * 16 + 2] = 41;
      Assert.Equal(0, Building.add(2, 2, 41, 0, -1));
      Assert.Equal(0, Building.isOwner(2, 2));
      Assert.Equal(new[] { 2, 2, 0, 0 }, new[] { Building.nextHouse(), Building.nextHouse(), Building.nextOffice(), Building.nextOffice() });
      Map.m_aTyp[5 * 16 + 5] = 26;
      Assert.Equal(1, Building.add(5, 5, 26, 0, 0));
      Assert.Equal(new short[] { 1 }, Property.m_bi);
      Building.resize(1);
      Assert.Equal(new short[] { -1 }, Property.m_bi);
      Assert.Equal(-1, Building.nextHouse());
      // A house block has more house than office points.
      Block.setLandValue(3, 40000);
      Assert.Equal(32767, Block.getLandValue(3));
      Block.addHP(1, 1, 3);
      Block.addOP(1, 1, 2);
      Block.addOP(0, 1, 5);
      Assert.Equal(new[] { 1, 0 }, new int[] { Block.isHouse(3), Block.isHouse(1) });
      }

    // Picks a row in the top window, then in each window it opens.
    static void rows(MainCanvas mc, params int[] r)
      {
      foreach (int row in r)
        {
        int w = mc.m_iaStack[mc.m_iStack - 1];
        for (int k = 0; k < 30 && TUWnd2.m_ia2Pos[w] != row; k++)
          Game.press(mc, Keys.Down);
        Game.press(mc, Keys.Enter);
        }
      }

    static MainCanvas play(MainCanvas mc, int row)
      {
      rows(mc, 0, row);
      for (int k = 0; k < 100 && mc.m_iState != 17; k++)
        Game.tick(mc);
      return mc;
      }

    // Opens the command menu, picks the rows, and confirms the tool on each cell given.
    static void use(MainCanvas mc, int[] r, params int[] cells)
      {
      if (r.Length > 0)
        Game.press(mc, Keys.Add);
      rows(mc, r);
      for (int i = 0; i < cells.Length; i += 2)
        {
        mc.m_swa[4] = (short)cells[i];
        mc.m_swa[5] = (short)cells[i + 1];
        mc.setRYXfromAYX();
        Game.tick(mc);
        Game.press(mc, Keys.Enter);
        }
      }

    static int count(params int[] t)
      {
      return Map.m_aTyp.Count(c => t.Contains(c));
      }

    [Fact]
    public void NewGameRows()
      {
      // Map options 512 cells, mesh 50, time scale 3; New game, Towns.
      MainCanvas mc = Game.start();
      rows(mc, 1, 0, 1);
      rows(mc, 1, 0);
      rows(mc, 2, 3);
      Game.press(mc, Keys.Escape);
      play(mc, 0);
      Assert.Equal(new[] { 512, 50, 3 }, new[] { Map.m_mx, mc.m_swa[6], mc.m_sba[17] });
      Assert.True(count(5) > 200 && count(Enumerable.Range(8, 16).ToArray()) > 300 && Crossing.m_my.Length > 0);
      Assert.Equal(288, Enumerable.Range(0, Building.size()).Sum(i => Building.isValid(i)));
      Assert.Equal(400000, mc.m_la[1]);
      mc = play(Game.start(), 2);
      Assert.Equal(256 * 256, count(4));
      Assert.Equal(1000000, mc.m_la[1]);
      // Demo line: two station buildings seed four road heads each.
      mc = play(Game.start(), 1);
      Assert.Equal(new[] { 2, 8 }, new[] { count(24), Enumerable.Range(0, RoadExtend.size()).Sum(i => RoadExtend.isValid(i)) });
      Assert.True(count(6) > 100 && mc.m_la[1] <= 100000);
      }

    [Fact]
    public void RoadsTakeTheirShapeFromTheirNeighbours()
      {
      MainCanvas mc = play(Game.start(), 2);
      mc.setMapVal_byx(1, 1, 40);
      long f = mc.m_la[1], p = mc.getPrice(10, 10);
      use(mc, new[] { 5, 0 }, 10, 10, 10, 11, 9, 10, 11, 10, 10, 9);
      Assert.Equal(new[] { 23, 12, 10, 16, 9 }, new int[] { mc.getMapTyp(10, 10), mc.getMapTyp(10, 11), mc.getMapTyp(9, 10), mc.getMapTyp(11, 10), mc.getMapTyp(10, 9) });
      Assert.Equal(new short[] { 10, 10 }, new[] { Crossing.m_my[0], Crossing.m_mx[0] });
      Assert.Equal(f - 5 * p, mc.m_la[1]);
      // A road cell cannot take another road: no change, no charge.
      use(mc, new int[0], 10, 11);
      Assert.Equal(new long[] { 12, f - 5 * p }, new long[] { mc.getMapTyp(10, 11), mc.m_la[1] });
      use(mc, new[] { 5, 1 }, 10, 11, 20, 20);
      Assert.Equal(new[] { 3, 22, 4 }, new int[] { mc.getMapTyp(10, 11), mc.getMapTyp(10, 10), mc.getMapTyp(20, 20) });
      Assert.Equal(f - 5 * p, mc.m_la[1]);
      }

    [Fact]
    public void BuyAndSellLand()
      {
      MainCanvas mc = play(Game.start(), 2);
      mc.setMapVal_byx(2, 2, 40);
      long f = mc.m_la[1], v = mc.getLandValue_myx(16, 16);
      use(mc, new[] { 4, 0 }, 16, 16, 17, 18);
      Assert.Equal(6, count(2));
      Assert.Equal(new[] { f - 6 * v, 6 * v }, new[] { mc.m_la[1], mc.m_la[7] });
      // Owned cells in the region are not bought again.
      use(mc, new int[0], 17, 17, 18, 18);
      Assert.Equal(new[] { 8, 2 }, new[] { count(2), mc.getMapTyp(18, 17) });
      Assert.Equal(new[] { f - 8 * v, 8 * v }, new[] { mc.m_la[1], mc.m_la[7] });
      use(mc, new[] { 4, 1 }, 16, 16, 16, 19);
      Assert.Equal(new[] { 5, 3, 3, 4 }, new[] { count(2), mc.getMapTyp(16, 18), count(3), mc.getMapTyp(16, 19) });
      Assert.Equal(new[] { f - 8 * v + 3 * v * 95 / 100, 5 * v }, new[] { mc.m_la[1], mc.m_la[7] });
      }

    [Fact]
    public void BuildAndDemolishOwnBuildings()
      {
      MainCanvas mc = play(Game.start(), 2);
      mc.setMapVal_byx(3, 3, 40);
      long f = mc.m_la[1], c = mc.getConstructionCost(27), p = mc.getPrice(25, 25);
      use(mc, new[] { 4, 2, 2 }, 25, 25);
      Assert.Equal(new long[] { 27, 1, f - c - p }, new long[] { mc.getMapTyp(25, 25), Building.isOwner(25, 25), mc.m_la[1] });
      // Your own building or track takes no building: refused, nothing charged.
      mc.setMapTyp(24, 24, 6);
      use(mc, new int[0], 24, 24, 25, 25);
      Assert.Equal(new long[] { 6, 27, f - c - p }, new long[] { mc.getMapTyp(24, 24), mc.getMapTyp(25, 25), mc.m_la[1] });
      mc.constructBuilding(26, 26, 40, -1);
      use(mc, new[] { 4, 3 }, 25, 25, 26, 26);
      Assert.Equal(new long[] { 3, 0, f - c - p - c / 10 }, new long[] { mc.getMapTyp(25, 25), Building.isOwner(25, 25), mc.m_la[1] });
      // A town building is not the player's to demolish.
      Assert.Equal(40, mc.getMapTyp(26, 26));
      Assert.DoesNotContain((short)Building.searchIndex(26, 26), Property.m_bi);
      }

    [Fact]
    public void TownsGrowAroundStationsAndDecline()
      {
      MainCanvas mc = play(Game.start(), 1);
      for (int b = 0; b < Block.m_swLVC.Length; b++)
        mc.setMapVal_byx(b / Sub.m_iBX, b % Sub.m_iBX, 30);
      int[] road = Enumerable.Range(8, 16).ToArray(), house = Enumerable.Range(25, 12).ToArray(), office = Enumerable.Range(37, 12).ToArray();
      int r = count(road), h = count(house), o = count(office);
      for (int k = 0; k < 300; k++)
        {
        for (int st = 0; st < Station.size(); st++)
          Station.m_PDH[st] = Station.m_PDO[st] = 100000;
        mc.develop();
        }
      Assert.True(count(road) > r && count(house) > h + 20 && count(office) > o + 20);
      Assert.Equal(count(house) + count(office), Enumerable.Range(0, Building.size()).Sum(i => Building.isValid(i)));
      // Blocks whose houses find no trips lose them; offices stay.
      h = count(house);
      o = count(office);
      for (int k = 0; k < 3000; k++)
        {
        for (int b = 0; b < Block.m_swLVC.Length; b++)
          {
          Block.m_swC[2 * b] = -1;
          Block.m_swC[2 * b + 1] = 0;
          }
        mc.renewPassenger(0);
        }
      Assert.True(count(house) < h && count(office) == o);
      }
  }
