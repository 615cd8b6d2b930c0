using System;
using System.Configuration;

/// <summary>
/// Saving and loading a game (the 112 save slots), logging in and sending the game to the server.
/// </summary>
internal partial class MainCanvas
  {
    /// <summary>
    /// The server's address, the "server" setting in TU.exe.config.
    /// </summary>
    public static string m_sServer = ConfigurationManager.OpenExeConfiguration(typeof(MainCanvas).Assembly.Location).AppSettings.Settings["server"]?.Value;

    static readonly J_String m_sSaveFilter = new J_String("Saved games (*.sav)\0*.sav\0");

    int m_iLogin;
    HttpConnection m_hcSend;
    DataOutputStream m_dosSend;
    MTP[] m_mtpSend;
    int m_iSendSlot, m_iSendIdx;

    /// <summary>
    /// The save slots in the order setSaveAry reads them, holding copies of the live arrays (and
    /// of the obj[] fields), so an upload sends the game as it was when it started. A slot's
    /// name is its number.
    /// </summary>
    public MTP[] getSaveAry()
      {
      object[] a = {
        m_sba, m_swa, m_sdwa, m_la, Map.m_aTyC, Map.m_aSLC, Block.m_sbC, Block.m_swC, Block.m_swLVC, BuyTrainClr,
        Bunki.m_sbaDia, Bunki.m_z, Bunki.m_y, Bunki.m_x, Bunki.m_my, Bunki.m_mx,
        Station.m_y, Station.m_x, Station.m_PDH, Station.m_PDO, Station.m_PLM, Station.m_PTM, Station.m_sName,
        Train.m_n, Array.ConvertAll(Train.obj, o => o.m_rc), Array.ConvertAll(Train.obj, o => o.m_rs),
        Train.m_re, Train.m_NF, Train.m_NP, Train.m_di, Train.m_SP, Train.m_ac, Train.m_lLastMS, Train.m_Typ, Train.m_Clr,
        Train.m_IncomeD, Train.m_IncomeM, Train.m_IncomeY, Train.m_DiaIdx, Train.m_aDiaFo, Train.m_aDiaAr, Train.m_aDiaLe, Train.m_sName,
        Train_rs.m_ac, Train_rs.m_ari, Train_rs.m_arp, Train_rs.m_gym, Train_rs.m_az, Train_rs.m_ay, Train_rs.m_ax,
        Rail.m_typ, Rail.m_spd, Rail.m_iFZ, Rail.m_iFY, Rail.m_iFX, Rail.m_iTZ, Rail.m_iTY, Rail.m_iTX,
        Rail.m_iHS, Rail.m_iSS, Rail.m_iSE, Rail.m_iRL,
        Form.m_st, Form.m_no, Form.m_DD,
        FoBuild.m_typ, FoBuild.m_fo, FoBuild.m_ri, FoBuild.m_fz, FoBuild.m_fy, FoBuild.m_fx,
        FoBuild.m_tz, FoBuild.m_ty, FoBuild.m_tx, FoBuild.m_gym,
        Array.ConvertAll(StBuild.obj, o => o.m_st), Array.ConvertAll(StBuild.obj, o => o.m_my),
        Array.ConvertAll(StBuild.obj, o => o.m_mx), Array.ConvertAll(StBuild.obj, o => o.m_gym),
        Property.m_bi,
        Array.ConvertAll(Building.obj, o => o.m_type), Array.ConvertAll(Building.obj, o => o.m_my),
        Array.ConvertAll(Building.obj, o => o.m_mx), Building.m_id,
        Heisoku.m_ti, Heisoku.m_si0, Heisoku.m_si1,
        Antenna.m_t, Antenna.m_z, Antenna.m_y, Antenna.m_x,
        Signal.m_st,
        RoadExtend.m_sb, RoadExtend.m_my, RoadExtend.m_mx, RoadExtend.m_vy, RoadExtend.m_vx,
        Array.ConvertAll(Traveler.obj, o => o.m_swDI), Array.ConvertAll(Traveler.obj, o => o.m_sbDTI),
        Array.ConvertAll(Traveler.obj, o => o.m_sbTRI), Array.ConvertAll(Traveler.obj, o => o.m_sdwFT),
        Array.ConvertAll(Traveler.obj, o => o.m_swNP),
        Destination.m_swaP, Destination.m_swaC, Transfer.m_typ, Transfer.m_swaP, Transfer.m_swaC, Route.m_sw,
        Crossing.m_my, Crossing.m_mx, Crossing.m_aNI, Crossing.m_aNT };
      MTP[] m = new MTP[a.Length];
      for (int i = 0; i < a.Length; i++)
        {
        m[i] = new MTP();
        m[i].m_sName = new J_String("" + i);
        object c = ((Array)a[i]).Clone();
        m[i].sb = c as sbyte[];
        m[i].sw = c as short[];
        m[i].sdw = c as int[];
        m[i].sqw = c as long[];
        }
      return m;
      }

    /// <summary>
    /// Menu action: asks for a file name, then saves.
    /// </summary>
    public unsafe void saveGame()
      {
      sbyte* fn = stackalloc sbyte[260];
      fn[0] = 0;
      if (openFile(fn, m_sSaveFilter._toCP(), 260, 0, 1) != 0)
        saveGame(new J_String(fn));
      }

    /// <summary>
    /// Writes the 112 slots: each is its name ended by 0, the byte count of its array (int) and
    /// the array, all little-endian.
    /// </summary>
    public unsafe void saveGame(J_String fn)
      {
      // Connector skips a 20-byte prefix (the phone's URL scheme) before the path.
      J_String s = new J_String("file:///".PadRight(20));
      s.op_AdditionAssignment(fn);
      DataOutputStream dos = Connector.openDataOutputStream(s._toCP());
      // A file that cannot be created is not saved to.
      if (dos.m_h == null)
        {
        putMsg(new J_String("Not possible"), 3000);
        return;
        }
      // A write that fails (a full disk) says Not possible too; the file is closed either way.
      try
        {
        try
          {
          foreach (MTP m in getSaveAry())
            SPWrite(dos, m, -1);
          }
        finally
          {
          dos.close();
          }
        }
      catch (System.IO.IOException)
        {
        putMsg(new J_String("Not possible"), 3000);
        return;
        }
      m_lSaveDT = m_la[0];
      putMsg(new J_String("Game saved"), 3000);
      }

    /// <summary>
    /// Menu action: asks for a saved game, then loads it.
    /// </summary>
    public unsafe void loadGame()
      {
      sbyte* fn = stackalloc sbyte[260];
      fn[0] = 0;
      if (openFile(fn, m_sSaveFilter._toCP()) != 0)
        loadGame(new J_String(fn));
      }

    /// <summary>
    /// Reads the slots over copies of the live arrays; a file that ends early leaves the slots
    /// after its end as they were. The grids are sized before setSaveAry, so the loaded map, block and
    /// crossing arrays are kept; what is not saved is rebuilt. State 14 then runs startGame_main2.
    /// </summary>
    public unsafe void loadGame(J_String fn)
      {
      MTP[] mtp = getSaveAry();
      DataInputStream dis = new DataInputStream();
      dis.m_h = Module1.CreateFileA(fn._toCP(), 0x80000000, 1, null, 3, 0x80, null);
      for (int i = 0; i < mtp.Length && SPRead(dis, mtp[i]) != 0; i++)
        ;
      dis.close();
      m_swa[7] = mtp[1].sw[7];
      setMeshSize(mtp[1].sw[6]);
      setMapSize(mtp[1].sw[0], mtp[1].sw[1]);
      setSaveAry(mtp);
      Sub.create(m_sba, m_swa, m_sdwa, m_la);
      setMapIdxAll();
      Block.restore();
      m_sba[2] = 0;
      // The start files are dropped, so startGame_main2 does not import them into the loaded game.
      m_sXML.op_Assign(new J_String());
      m_bLoad = 1;
      m_iState = 14;
      }

    /// <summary>
    /// Menu action, the Login rows: 0 the ID, 1 the password, 2 the nickname, typed in the
    /// text entry.
    /// </summary>
    public void login(int row)
      {
      m_iLogin = row + 1;
      openIME(row == 0 ? toString(LoginID) : row == 1 ? toString(LoginPass) : m_sNickName);
      }

    /// <summary>
    /// Menu action: connects, writes the header and starts sending the slots, one chunk
    /// per tick while m_bSend is set.
    /// </summary>
    public unsafe void sendGame()
      {
      J_String u = new J_String(m_sServer), apl = new J_String("tu"), cmd = new J_String("save"), prm = new J_String("nick="), s = null;
      try
        {
        m_hcSend = Connector.open(u._toCP(), Connector.READ_WRITE, 0);
        }
      catch (IOException)
        {
        putMsg(new J_String("Cannot reach the server"), 3000);
        return;
        }
      m_hcSend.setRequestMethod(HttpConnection.POST);
      m_dosSend = m_hcSend.openDataOutputStream();
      prm.op_AdditionAssignment(m_sNickName);
      getPostHed(ref s, apl._toCP(), cmd._toCP(), prm);
      writeDOS(m_dosSend, s);
      m_mtpSend = getSaveAry();
      m_iSendSlot = m_iSendIdx = 0;
      m_bSend = 1;
      }

    /// <summary>
    /// Called every tick: takes the typed login text, and sends the next chunk of the game.
    /// </summary>
    public void execSave()
      {
      if (m_iLogin != 0 && m_b2IME == 3)
        {
        if (m_iLogin == 1)
          setSByteA(LoginID, m_sIME);
        else if (m_iLogin == 2)
          setSByteA(LoginPass, m_sIME);
        else
          m_sNickName = new J_String(m_sIME);
        m_b2IME = m_iLogin = 0;
        m_bLogin = LoginID[0] != 0 && LoginPass[0] != 0 ? 1 : 0;
        }
      if (m_bSend == 0)
        return;
      m_iSendIdx = SPWrite(m_dosSend, m_mtpSend[m_iSendSlot], m_iSendIdx);
      if (m_iSendIdx != 0 || ++m_iSendSlot < m_mtpSend.Length)
        return;
      m_bSend = 0;
      saveGameNet_read_close(m_hcSend);
      putMsg(new J_String("Game sent"), 3000);
      }
  }
