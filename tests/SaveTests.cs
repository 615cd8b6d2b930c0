/*
 * Tests saving, loading and sending a game, each starting from a new demo-line game run past its
 * pre-run. Save files are read back as a run of slots, each a zero-ended name, a 32-bit byte count
 * and that many bytes, and checked against the live game; a loaded game is compared with a
 * snapshot of the one saved. The login is typed into the text entry one field at a time. Uploads
 * go to a local port, first with nothing listening there and then to a Python stub server that
 * writes what it receives into a directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Xunit;

[Collection("game")]
public class SaveTests
  {
    /// <summary>
    /// A new game with the demo line: track, stations, a train and, after the pre-run, travellers.
    /// </summary>
    static MainCanvas play()
      {
      MainCanvas mc = Game.play();
      // Ten more ticks let travellers set out, which the next line requires.
      Game.tick(mc, 10);
      Assert.True(Traveler.obj.Count(o => o.m_swDI >= 0) > 0);
      return mc;
      }

    static object[] snap(MainCanvas mc)
      {
      // Arrays are cloned so later ticks cannot change the snapshot; Assert.Equal on two of these
      // object arrays compares them element by element, so every listed value must match.
      return new object[] { mc.m_la[0], mc.m_la[1], Rail.m_iFY.Clone(), Rail.m_iTX.Clone(), Train.m_NF.Clone(), Train_rs.m_ay.Clone(),
        Form.m_DD.Clone(), Traveler.obj.Select(o => o.m_swDI).ToArray(), Map.m_aTyC.Clone() };
      }

    /// <summary>
    /// The slots of a save file: name, byte count, bytes.
    /// </summary>
    static List<byte[]> slots(string f, List<string> names)
      {
      List<byte[]> r = new List<byte[]>();
      BinaryReader b = new BinaryReader(new MemoryStream(File.ReadAllBytes(f)));
      while (b.BaseStream.Position < b.BaseStream.Length)
        {
        string n = "";
        // Name bytes are read one by one up to the zero byte; slot 3, for example, is "3", a zero,
        // four count bytes, then its data.
        for (char c; (c = (char)b.ReadByte()) != 0; )
          n += c;
        names.Add(n);
        r.Add(b.ReadBytes(b.ReadInt32()));
        }
      return r;
      }

    static string msg(MainCanvas mc)
      {
      return TUW_Text.m_sa[TUWnd.getText(mc.m_iWndMsg, 0)].ToString();
      }

    static string temp()
      {
      return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sav");
      }

    [Fact]
    public void SaveWritesTheSlots()
      {
      MainCanvas mc = play();
      string f = temp();
      mc.saveGame(new J_String(f));
      List<string> names = new List<string>();
      List<byte[]> s = slots(f, names);
      // Exactly 112 slots, named "0" to "111" in order.
      Assert.Equal(Enumerable.Range(0, 112).Select(i => "" + i), names);
      // Slot 3 holds the date as 8 little-endian bytes.
      Assert.Equal(mc.m_la[0], BitConverter.ToInt64(s[3], 0));
      Assert.Equal(Map.m_aTyC.Select(b => (byte)b), s[4]);
      Assert.Equal(Train.obj.Length, s[24].Length);
      File.Delete(f);
      // A full disk: the save is not possible, and the file is closed.
      int fds = Directory.GetFileSystemEntries("/proc/self/fd").Length;
      mc.saveGame(new J_String("/dev/full"));
      Assert.Equal("Not possible", msg(mc));
      Assert.Equal(fds, Directory.GetFileSystemEntries("/proc/self/fd").Length);
      // The path lies under the deleted save file, so it cannot be opened.
      mc.saveGame(new J_String(Path.Combine(f, "x.sav")));
      Assert.Equal("Not possible", msg(mc));
      // The tick after the Save dialog counts from the dialog's end.
      Timer t = new Timer { Interval = 1500 };
      t.Tick += delegate { t.Stop(); Application.OpenForms[Application.OpenForms.Count - 1].Close(); };
      t.Start();
      mc.saveGame();
      Assert.True(Module1.timeGetTime() - mc.m_dwLastRefresh < 1000);
      }

    [Fact]
    public void LoadedGameRunsOn()
      {
      MainCanvas mc = play();
      string f = temp();
      mc.saveGame(new J_String(f));
      object[] saved = snap(mc);
      // A session started on geographic files does not import them into the loaded game.
      string d = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
      mc = Game.start(Path.Combine(d, "example.csv"), Path.Combine(d, "example.dxf"), Path.Combine(d, "example.xml"));
      mc.loadGame(new J_String(f));
      // No cap: this waits however long it takes to reach play.
      while (mc.m_iState != 17)
        Game.tick(mc);
      Assert.Equal(saved, snap(mc));
      // A slot's name is read into the string given.
      J_String n = new J_String();
      // The return value is the number of name characters read.
      Assert.Equal(2, mc.readDIS(new DataInputStream(new ByteArrayInputStream(new sbyte[] { 49, 50, 0 }, 0, 3)), n));
      Assert.Equal("12", n.ToString());
      // The fund is shown with thousands separators, e.g. 70000000 as "70,000,000".
      Assert.Equal(((long)saved[1]).ToString("#,0", CultureInfo.InvariantCulture), TUW_Text.m_sa[TUWnd.getText(mc.m_iWndFund, 1)].ToString().Trim());
      Assert.Equal(24, mc.m_iRailSpd);
      Game.tick(mc, 10);
      Assert.True(mc.m_la[0] > (long)saved[0]);
      File.Delete(f);
      }

    [Fact]
    public void ShortFileIsReadAsFarAsItGoes()
      {
      MainCanvas mc = play();
      string f = temp();
      mc.saveGame(new J_String(f));
      long date = mc.m_la[0];
      short[] sl = (short[])Map.m_aSLC.Clone();
      List<byte[]> s = slots(f, new List<string>());
      // The file ends halfway through slot 5, the corner heights.
      int end = Enumerable.Range(0, 5).Sum(i => ("" + i).Length + 5 + s[i].Length) + 6 + s[5].Length / 2;
      File.WriteAllBytes(f, File.ReadAllBytes(f).Take(end).ToArray());
      mc = Game.start();
      mc.loadGame(new J_String(f));
      Assert.Equal(date, mc.m_la[0]);
      Assert.Equal(sl.Length, Map.m_aSLC.Length);
      Assert.Equal(sl.Take(sl.Length / 2), Map.m_aSLC.Take(sl.Length / 2));
      // The value at the cut is left unchecked; every height after it is 0.
      Assert.All(Map.m_aSLC.Skip(sl.Length / 2 + 1), z => Assert.Equal(0, z));
      // No slot after the cut was read, so there are no trains.
      Assert.Equal(0, Train.size());
      File.Delete(f);
      }

    static void login(MainCanvas mc)
      {
      // Field 0 is the id, 1 the password, 2 the nickname.
      string[] s = { "alice", "secret", "Al" };
      for (int i = 0; i < 3; i++)
        {
        mc.login(i);
        Game.type(mc, s[i]);
        }
      }

    [Fact]
    public void LoginIsKept()
      {
      MainCanvas mc = Game.start();
      // Only the id given: login is not yet complete.
      mc.login(0);
      Game.type(mc, "alice");
      Assert.Equal(0, mc.m_bLogin);
      login(mc);
      Assert.Equal("alice", mc.toString(mc.LoginID).ToString());
      Assert.Equal("secret", mc.toString(mc.LoginPass).ToString());
      Assert.Equal("Al", mc.m_sNickName.ToString());
      Assert.Equal(1, mc.m_bLogin);
      }

    /// <summary>
    /// With the server down the failure is reported and the game goes on; with the server up the
    /// upload carries the login in its header and the save file's bytes after it.
    /// </summary>
    [Fact]
    public void SendReachesTheServer()
      {
      Uri u = new Uri(MainCanvas.m_sServer);
      // Port 0 gets a free port; once the listener stops, nothing answers there for the first
      // send.
      TcpListener l = new TcpListener(IPAddress.Parse(u.Host), 0);
      l.Start();
      MainCanvas.m_sServer = new UriBuilder(u) { Port = ((IPEndPoint)l.LocalEndpoint).Port }.ToString();
      l.Stop();
      MainCanvas mc = play();
      login(mc);
      long date = mc.m_la[0];
      mc.sendGame();
      Assert.Equal("Cannot reach the server", msg(mc));
      Assert.Equal(0, mc.m_bSend);
      Game.tick(mc, 5);
      // The game keeps advancing after the failed send.
      Assert.True(mc.m_la[0] > date);

      string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
      string stubs = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs");
      Process p = Process.Start(new ProcessStartInfo("python3", Path.Combine(stubs, "server.py") + " " + MainCanvas.m_sServer + " " + dir) { UseShellExecute = false });
      try
        {
        // The stub creates the directory once started; the test then waits half a second more
        // before sending.
        while (!Directory.Exists(dir))
          System.Threading.Thread.Sleep(100);
        System.Threading.Thread.Sleep(500);
        // With time stopped the message of the last chunk's tick is painted without a key.
        Game.press(mc, Keys.F1);
        string f = temp();
        mc.saveGame(new J_String(f));
        mc.sendGame();
        // Paints and ticks, up to 1000 times, while the send is in progress.
        for (int i = 0; i < 1000 && mc.m_bSend != 0; i++)
          {
          Game.paint(mc);
          Game.tick(mc);
          }
        Assert.Equal(1, mc.m_bWaitingPaint);
        // The stub stores the header as 1.txt and the body as 1.sav.
        Assert.Equal("id=alice&pass=secret&apl=tu&cmd=save&nick=Al", File.ReadAllText(Path.Combine(dir, "1.txt")));
        Assert.Equal(File.ReadAllBytes(f), File.ReadAllBytes(Path.Combine(dir, "1.sav")));
        Assert.Equal("Game sent", msg(mc));
        File.Delete(f);
        }
      finally
        {
        // Runs even when an assertion fails, so the stub and its directory never outlive the test.
        p.Kill();
        Directory.Delete(dir, true);
        }
      }
  }
