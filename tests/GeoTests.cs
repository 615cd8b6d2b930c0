using System;
using System.IO;
using Xunit;

[Collection("game")]
public class GeoTests
  {
    static string Data(string f)
      {
      return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", f);
      }

    static string Write(string f, string text)
      {
      f = Path.Combine(Path.GetTempPath(), "geotest." + f);
      File.WriteAllText(f, text);
      return f;
      }

    /// <summary>
    /// Starts as Main does with the files, then runs state 14 of a new game: the map sized for
    /// the terrain, main1, main2.
    /// </summary>
    static unsafe MainCanvas Run(string csv, string dxf, string xml)
      {
      MainCanvas mc = Game.start(csv, dxf, xml);
      mc.startScenario(0);
      mc.loadTopogr(mc.m_sXML._toCP(), 1);
      mc.startGame_main1();
      mc.startGame_main2();
      return mc;
      }

    static int Rails()
      {
      int n = 0;
      for (int r = 0; r < Rail.size(); r++)
        n += Rail.isValid(r);
      return n;
      }

    static int End(int ry, int rx)
      {
      int[] a = Rail.getAll_StartEnd(ry, rx);
      Assert.NotEmpty(a);
      return Rail.m_iFY[a[0]] == ry && Rail.m_iFX[a[0]] == rx ? Rail.m_iFZ[a[0]] : Rail.m_iTZ[a[0]];
      }

    static string Platform(int ry, int rx)
      {
      for (int fb = 0; fb < FoBuild.size(); fb++)
        if (Math.Abs((FoBuild.m_fy[fb] + FoBuild.m_ty[fb]) / 2 - ry) <= 1 && Math.Abs((FoBuild.m_fx[fb] + FoBuild.m_tx[fb]) / 2 - rx) <= 1)
          return Station.getName(Form.m_st[FoBuild.m_fo[fb]]).ToString();
      return null;
      }

    [Fact]
    public void StartFromTerrainRailsAndStations()
      {
      // The example files: 9 x 9 corners 320 m apart make 256 x 256 cells of 10 m, big enough
      // for a starting fund that pays for the rails and stations.
      MainCanvas mc = Run(Data("example.csv"), Data("example.dxf"), Data("example.xml"));
      Assert.Equal(4, mc.m_sba[5]);
      Assert.Equal(435000000, mc.m_sdwa[20]);
      Assert.Equal(70000000, mc.m_sdwa[21]);
      Assert.Equal(256, Map.m_my);
      Assert.Equal(240, Map.getZ(128, 128));
      Assert.Equal(340, Map.getZ(256, 256));
      Assert.True(mc.m_la[1] > 0);
      Assert.Equal(1, mc.getMapTyp(0, 0));
      Assert.NotEqual(1, mc.getMapTyp(20, 64));
      Assert.Equal((int)Map.getZ_RYX(5050, 800), End(5050, 800));
      End(5050, 11300);
      End(10000, 11300);
      End(11100, 8050);
      Assert.Equal("Harbour", Platform(5050, 2417));
      Assert.Equal(24, mc.getMapTyp(49, 24));
      Assert.Equal("Hill", Platform(8333, 11300));
      Assert.Equal(24, mc.getMapTyp(83, 114));

      // Other numbers: at the equator 0.0009 degrees is 1000 R both ways.
      string xml = Write("xml", "<grid lat=\"0\" lon=\"0\" step=\"640\">\n<row>5,10,20</row>\n<row>15,25,35</row>\n<row>-9999,40,60</row>\n</grid>\n");
      string dxf = Write("dxf", string.Join("\n", "0", "SECTION", "2", "ENTITIES",
        "0", "LWPOLYLINE", "90", "3", "10", "-0.0009", "20", "0.0018", "10", "0.0063", "20", "0.0018", "10", "0.0063", "20", "0.0081",
        "0", "LINE", "10", "0.0108", "20", "0.0018", "30", "12", "11", "0.0108", "21", "0.0099", "31", "12", "0", "ENDSEC", "0", "EOF"));
      // Dock lies south of a rail on a cell edge, West west of one.
      string csv = Write("csv", "Quay,0.0027,0.0036\nDock,0.0009,0.0054\nWest,0.0054,0.0054\n");
      mc = Run(csv, dxf, xml);
      Assert.Equal(0, mc.m_sdwa[20]);
      Assert.Equal(250, Map.getZ(64, 64));
      Assert.Equal(0, Map.getZ(128, 0));
      Assert.Equal(1, mc.getMapTyp(127, 0));
      Assert.NotEqual(1, mc.getMapTyp(0, 0));
      Assert.Equal(81, End(2000, 0));
      End(2000, 7000);
      End(9000, 7000);
      Assert.Equal(120, End(2000, 12000));
      Assert.Equal(120, End(11000, 12000));
      Assert.Equal("Quay", Platform(2000, 4000));
      Assert.Equal(24, mc.getMapTyp(21, 40));
      Assert.Equal(24, mc.getMapTyp(18, 60));
      Assert.Equal(24, mc.getMapTyp(60, 68));

      // An empty rails name and a stations file that is not there are passed over.
      mc = Run(Path.Combine(Path.GetTempPath(), "geotest.none.csv"), "", xml);
      Assert.Equal(250, Map.getZ(64, 64));
      Assert.Equal(0, Rails());
      Assert.Equal(0, FoBuild.size());
      }
  }
