using Xunit;

[Collection("Game")]
public class TrackTests
  {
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
      Station.m_max = 50;
      }

    [Fact]
    public void RailLookupsAtEndsAndCells()
      {
      Reset();
      Heisoku.addRail(0, 8, 0, 150, 100, 0, 150, 400);
      Assert.Equal(new[] { 0 }, Rail.getAll_RZYX(5, 150, 250));
      Assert.Null(Rail.getAll_RZYX(60, 150, 250));
      Assert.Null(Rail.searchRailEnd(0, 150, 250));
      Assert.Equal(new[] { 0 }, Rail.searchRailEnd(0, 150, 400));
      Assert.Empty(Rail.getAll_StartEnd(150, 250));
      Assert.Equal(new[] { 0 }, Rail.getAllM_main(1, 2, 0, 32767));
      Assert.Empty(Rail.getAllM_main(1, 4, 0, 32767));
      Assert.Empty(Rail.getAllM_main(1, 2, 10, 32767));
      Assert.Equal(new[] { 150, 200, 150, 300 }, Rail.getCrossM(0, 1, 2));
      Assert.Equal(-1, Heisoku.addRail(0, 8, 0, 150, 100, 0, 150, 100));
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
      Assert.Equal(0, Bunki.isSet(0, 1000, 0, 0, 1000, 200));
      Assert.Equal(1, Bunki.isSet(0, 1000, 400, 45, 1200, 600));
      Assert.Equal(0, Bunki.isSet(0, 1000, 400, 0, 1000, 600));
      Rail.division(0, 1000, 400);
      int b = Bunki.add(0, 1000, 400, 45);
      Heisoku.addRail(0, 8, 0, 1000, 400, 0, 1400, 800);
      Heisoku.checkSignalAntennaHeisoku(0, 1000, 400);
      Assert.Equal(b, Bunki.searchIndex(0, 1000, 400));
      Assert.Equal(0, Bunki.isSet(0, 1000, 400, 45, 1200, 600));
      Assert.Equal(1, Rail.getConnect(0, 0));
      Assert.Equal(2, Rail.getConnect(0, 1));
      Assert.Equal(0, Rail.getConnect(1, 0));
      Assert.Equal(-1, Rail.getConnect(1, 1));
      Assert.Equal(-1, Rail.getConnect(2, 1));
      Assert.Equal(Rail.m_iHS[0], Rail.m_iHS[2]);
      Heisoku.removeRail(2);
      Assert.Equal(-1, Bunki.searchIndex(0, 1000, 400));
      }

    [Fact]
    public void SignalSplitsTheBlockAndShowsItsOccupancy()
      {
      Reset();
      Heisoku.addRail(0, 8, 0, 1000, 0, 0, 1000, 800);
      Assert.Equal(0, Heisoku.addSignalAntennaHeisoku(0, 500, 0, 3));
      Assert.Equal(1, Heisoku.addSignalAntennaHeisoku(0, 1000, 400, 3));
      Assert.Equal(0, Heisoku.addSignalAntennaHeisoku(0, 1000, 400, 3));
      Assert.NotEqual(Rail.m_iHS[0], Rail.m_iHS[1]);
      Assert.Equal(0, Rail.getSignal(1));
      Assert.Equal(0, Rail.m_iSE[0]);
      Heisoku.m_ti[Rail.m_iHS[1]] = 3;
      Bunki.renewSignal(0);
      Assert.Equal(0, Signal.m_st[0]);
      Heisoku.m_ti[Rail.m_iHS[1]] = -1;
      Heisoku.m_ti[Rail.m_iHS[0]] = 3;
      Bunki.renewSignal(0);
      Assert.Equal(5, Signal.m_st[0]);
      Heisoku.eraseSignalAntennaHeisoku(0, 1000, 400);
      Assert.Equal(Rail.m_iHS[0], Rail.m_iHS[1]);
      Assert.Equal(-1, Rail.getSignal(1));
      }
  }
