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
      Assert.Equal(new[] { 1, 0, 0, 0 }, new int[] { Map.isHouse(0, 0), Map.isHouse(2, 3), Map.isHouse(-1, 0), Map.isOffice(0, 0) });
      Assert.Equal(new[] { 1, 1, 0, 0 }, new int[] { Map.isOffice(2, 3), Map.isRoad(1, 1), Map.isRoad(1, 4), Map.isRoad(0, 0) });
      // Three or more road neighbours make a junction: 8+11 has bits 0, 1 and 3, 8+5 only two.
      Assert.Equal(new[] { 1, 0, 0 }, new int[] { Map.isRoadCross(1, 2), Map.isRoadCross(1, 1), Map.isRoadCross(1, 9) });
      Assert.Equal(new[] { 2, 0, -1 }, new[] { Map.searchRoadNei4(1, 3, 0), Map.searchRoadNei4(1, 0, 0), Map.searchRoadNei4(1, 0, 1) });
      // Heights are per corner, so the far corner (3,4) exists; off-map corners are ignored.
      Map.setSLv(3, 4, 40);
      Map.setSLv(4, 0, 99);
      Assert.Equal(40, Map.getZ(9, 9));
      Assert.Equal(0, Map.getZ(3, 0));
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
      Assert.Equal(new[] { 0, 0, 0, 1, 1, 0, 1, 1 }, Sub.getUseMeshRail(50, 50, 150, 150, 19));
      Assert.Equal(new[] { 0, 0, 1, 1, 2, 2 }, Sub.getUseMeshRail(0, 0, 200, 200, -1));
      Assert.Empty(Sub.getUseMeshRail(-500, 0, -500, 300, 19));
      Assert.Equal(new[] { 0, 1, 0, 2, 1, 1, 1, 2 }, Sub.RtoM(100, 200));
      Assert.Equal(new[] { 0, 0 }, Sub.RtoM(0, 50));
      Assert.Equal(new[] { 0, 0, 0, 50, 0, 100, 100, 0, 200 }, Sub.divisionMesh(0, 0, 0, 100, 0, 200));
      Assert.Equal(new[] { 5, 50, 50 }, Sub.divisionMesh(5, 50, 50, 9, 50, 50));
      int[] d = Sub.divisionMesh(80, 0, 0, 20, 300, 150);
      Assert.Equal(new[] { 20, 300, 150 }, new[] { d[d.Length - 3], d[d.Length - 2], d[d.Length - 1] });
      for (int i = 0; i < d.Length; i += 3)
        Assert.True(d[i + 1] % 50 == 0 && d[i + 2] % 50 == 0);
      }

    static void roads(params int[] r)
      {
      for (int i = 0; i < r.Length; i += 4)
        for (int y = r[i]; y <= r[i + 2]; y++)
          for (int x = r[i + 1]; x <= r[i + 3]; x++)
            Map.m_aTyp[y * Map.m_mx + x] = 8;
      for (int y = 0; y < Map.m_my; y++)
        for (int x = 0; x < Map.m_mx; x++)
          if (Map.isRoad(y, x) != 0)
            {
            int k = 0;
            for (int d = 0; d < 4; d++)
              k += Map.isRoad(y + Sub.getVY4(d), x + Sub.getVX4(d)) << d;
            Map.m_aTyp[y * Map.m_mx + x] = (sbyte)(8 + k);
            }
      }

    [Fact]
    public void RoadGraphLinksCrossingsAndFindsTheShortestWay()
      {
      // Row 2 crossed by columns 2 and 6 (rows 0..6), joined again along row 6: crossings
      // (2,2) and (2,6), linked east (4 cells) and round the south loop (12 cells).
      map(10, 10);
      roads(2, 0, 2, 8, 0, 2, 6, 2, 0, 6, 6, 6, 6, 2, 6, 6);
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
      // Land value is capped at 32767; a house block is one with more house than office points.
      Block.setLandValue(3, 40000);
      Block.orLandValue(2, 1);
      Assert.Equal(new[] { 32767, 1 }, new[] { Block.getLandValue(3), Block.getLandValue(2) });
      Block.addHP(1, 1, 3);
      Block.addOP(1, 1, 2);
      Block.addOP(0, 1, 5);
      Assert.Equal(new[] { 1, 0 }, new int[] { Block.isHouse(3), Block.isHouse(1) });
      }
  }
