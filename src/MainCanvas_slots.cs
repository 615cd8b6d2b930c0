/*
 * Handles several MainCanvas jobs: removing formation and station buildings and refreshing the map
 * index cells around them, slowly turning random house and office tiles back into empty land,
 * writing and reading the saved arrays, fund and capital bookkeeping, map tile type and land value
 * updates, cost previews for rail, formation and property commands, and switching between view
 * modes. Most methods share the m_swa, m_sdwa, m_sba and m_la arrays. m_swa[0] and m_swa[1] bound
 * the map, m_swa[4] and m_swa[5] are the cursor tile, m_swa[6] scales tiles to R units and m_la[1]
 * holds the fund. The renewCost* methods set m_sqwCost, and the build, remove and erase methods
 * later charge that value through addFund.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Media;

  internal partial class MainCanvas : Canvas
  {
    /// <summary>
    /// Finds every rail at the tile and removes the formation buildings on each. The refresh radius
    /// j is the largest rail length in tiles plus one: a 100 cm rail with m_swa[6] = 16 gives 100 /
    /// 16 + 1 = 7. If nothing was removed it returns without charging anything.
    /// </summary>
    public void removeFoBuild(int my, int mx)
    { int i, j;
      byte removed;
      int[] m = null;
      int st;
      // The station is looked up before any removal, so the validity check below tests the station
      // that stood at this tile and clears its travelers if it is no longer valid.
      st = Station.searchStIndex_myx(my, mx);
      m = Rail.getAllM(my, mx, 0, 32767);
      removed = 0;
      j = 0;
      for(i = 0; i < m.Length; i++)
      { removed |= Heisoku.removeFoBuild_rail(m[i]);
        j = (j > Rail.length_cm(m[i]) / m_swa[6] + 1)
             ? j : Rail.length_cm(m[i]) / m_swa[6] + 1;
      }
      if(removed == 0)
        return;
      if(Station.isValid(st) == 0)
        Traveler.remove_Station(st);
      removeFoBuild_setIdx(my, mx, j);
    }
    /// <summary>
    /// Visits the square from my - s to my + s - 1, clipped to the map. For my = 3 and s = 7 that
    /// is rows 0 to 9. The upper bound is exclusive, so row my + s is never visited. The 1000
    /// charge is made once per call, not once per tile.
    /// </summary>
    public void removeFoBuild_setIdx(int my, int mx, int s)
    { int my1;
      int mx1;
      my1 = (0 > my - s) ? 0 : my - s;
      for(; my1 < ((my + s < m_swa[0]) ? my + s : m_swa[0]); my1++)
      { mx1 = (0 > mx - s) ? 0 : mx - s;
        for(; mx1 < ((mx + s < m_swa[1]) ? mx + s : m_swa[1]); mx1++)
          removeFoBuild_setIdx_main(my1, mx1);
      }
      addFund(-1000L);
    }
    /// <summary>
    /// Only type 6 tiles are refreshed. Each one points at the first formation building still found
    /// there, or at -1 when none is left.
    /// </summary>
    public void removeFoBuild_setIdx_main(int my, int mx)
    { int[] m = null;

      if(getMapTyp(my, mx) != 6)
        return;
      m = FoBuild.getAllM_main(my, mx, 0, 32767);
      if(m.Length == 0)
        setMapIdx(my, mx, -1);
      else
        setMapIdx(my, mx, m[0]);
    }
    /// <summary>
    /// Works on the cursor tile. The station index is read first so that its travelers can be
    /// dropped if the removal left the station invalid. The tile goes back to type 2 and 1000 is
    /// charged.
    /// </summary>
    public void removeStBuild()
    { int st;
      st = Station.searchStIndex_myx(m_swa[4], m_swa[5]);
      RoadExtend.removeStBuild(Station.removeStBuild(m_swa[4], m_swa[5]));
      setMapTyp(m_swa[4], m_swa[5], 2);
      addFund(-1000L);
      if(Station.isValid(st) == 0)
        Traveler.remove_Station(st);
    }
    /// <summary>
    /// Block.restore() runs on every call, but only a call with nt == 0 goes on to test one random
    /// tile.
    /// </summary>
    public void renewPassenger(int nt)
    { int my;
      int mx;
      int by;
      int oIn;
      int bx;
      int hIn;
      int typ;

      Block.restore();
      if(nt != 0)
        return;
      my = RND_get(m_swa[0]);
      mx = RND_get(m_swa[1]);
      by = my / Map.m_bms;
      bx = mx / Map.m_bms;
      hIn = Block.getHIn(by, bx);
      oIn = Block.getOIn(by, bx);
      // When hIn is negative the inner test always passes, because either oIn is negative or hIn <
      // 0 <= oIn. The same holds for oIn in the second branch, so each branch depends only on the
      // sign of its own value. A tile that the first branch resets is read again as type 3, so the
      // second branch cannot change it a second time.
      if(hIn < 0)
      { if(oIn < 0 || hIn < oIn)
        { typ = getMapTyp(my, mx);
          if(typ >= 25 && typ <= 36)
          { setMapTyp(my, mx, 3);
            addMapVal_myx(my, mx, -2);
          }
        }
      }
      if(oIn < 0)
      { if(hIn < 0 || oIn < hIn)
        { typ = getMapTyp(my, mx);
          if(typ >= 37 && typ <= 48)
          { setMapTyp(my, mx, 3);
            addMapVal_myx(my, mx, -2);
          }
        }
      }
    }
    /// <summary>
    /// Connects, reads at most 1024 bytes into a local buffer that is then thrown away, and closes
    /// the stream before the connection.
    /// </summary>
    public void saveGameNet_read_close(HttpConnection hc)
    { InputStream input = null;
      sbyte[] buffer = null;

      hc.connect();
      buffer = new sbyte[1024];
      input = hc.openInputStream();
      input.read(buffer);
      input.close();
      hc.close();
    }
    /// <summary>
    /// A readDIS result of 0 makes s equal 1, and the method then returns 0 with mtp unchanged.
    /// Otherwise each array field that is already non-null in mtp is replaced by what is read, so
    /// the caller chooses the element type by which field it has set.
    /// </summary>
    public int SPRead(DataInputStream dis, MTP mtp)
    { int s;
      J_String name = null;

      s = 0;
      name = new J_String();
      s = readDIS(dis, name) + 1;
      if(s == 1)
        return 0;
      if(mtp.sb != null) mtp.sb = readDISAry(dis, mtp.sb);
      if(mtp.sw != null) mtp.sw = readDISAry(dis, mtp.sw);
      if(mtp.sdw != null) mtp.sdw = readDISAry(dis, mtp.sdw);
      if(mtp.sqw != null) mtp.sqw = readDISAry(dis, mtp.sqw);
      // The + 4 matches the four-byte length int that writeDOSAry puts in front of each array.
      return s + mtp.size() + 4;
    }
    /// <summary>
    /// The name is written only when idx &lt;= 0, so it goes out once, before the first chunk. The
    /// int and short arrays can be split across calls through idx. Any exception is swallowed and
    /// the method still returns.
    /// </summary>
    public int SPWrite(DataOutputStream dos, MTP mtp, int idx)
    { int r;
      int size;

      r = 0;
      size = 0;
      try
      { if(idx <= 0)
          size = writeDOS(dos, mtp.m_sName) + 1;

        if(mtp.sb != null) writeDOSAry(dos, mtp.sb);
        if(mtp.sw != null) r = writeDOSAry(dos, mtp.sw, idx);
        if(mtp.sdw != null) r = writeDOSAry(dos, mtp.sdw, idx);
        if(mtp.sqw != null) writeDOSAry(dos, mtp.sqw);
      }
      catch(Exception err)
      { }
      // With idx < 0 the whole record is written and its size is returned. Otherwise the result is
      // the index where the next call must resume, or 0 once the array is finished.
      return (idx < 0) ? size + mtp.size() : r;
    }
    /// <summary>
    /// Each slot number fixes both the field it fills and the array kind it reads (sb, sw, sdw or
    /// sqw). Reading a slot through a different kind gives null, or a NullReferenceException where
    /// .Length is used.
    /// </summary>
    public void setSaveAry(MTP[] mtpa)
    { m_sba = mtpa[0].sb;
      m_swa = mtpa[1].sw;
      m_sdwa = mtpa[2].sdw;
      m_la = mtpa[3].sqw;
      Map.m_aTyC = mtpa[4].sb;
      Map.m_aSLC = mtpa[5].sw;
      Block.m_sbC = mtpa[6].sb;
      Block.m_swC = mtpa[7].sw;
      Block.m_swLVC = mtpa[8].sw;
      BuyTrainClr = mtpa[9].sdw;
      Bunki.m_sbaDia = mtpa[10].sb;
      Bunki.m_z = mtpa[11].sw;
      Bunki.m_y = mtpa[12].sdw;
      Bunki.m_x = mtpa[13].sdw;
      Bunki.m_my = mtpa[14].sw;
      Bunki.m_mx = mtpa[15].sw;
      Station.m_y = mtpa[16].sw;
      Station.m_x = mtpa[17].sw;
      Station.m_PDH = mtpa[18].sdw;
      Station.m_PDO = mtpa[19].sdw;
      Station.m_PLM = mtpa[20].sdw;
      Station.m_PTM = mtpa[21].sdw;
      Station.m_sName = mtpa[22].sb;
      // Train storage is sized from the length of slot 23 before any Train array is assigned.
      // StBuild, Building and Traveler follow the same pattern below.
      Train.setAry(mtpa[23].sw.Length);
      Train.m_n = mtpa[23].sw;
      Train.setAry_rc(mtpa[24].sb);
      Train.setAry_rs(mtpa[25].sw);
      Train.m_re = mtpa[26].sw;
      Train.m_NF = mtpa[27].sw;
      Train.m_NP = mtpa[28].sdw;
      Train.m_di = mtpa[29].sb;
      Train.m_SP = mtpa[30].sdw;
      Train.m_ac = mtpa[31].sb;
      Train.m_lLastMS = mtpa[32].sqw;
      Train.m_Typ = mtpa[33].sb;
      Train.m_Clr = mtpa[34].sdw;
      Train.m_IncomeD = mtpa[35].sqw;
      Train.m_IncomeM = mtpa[36].sqw;
      Train.m_IncomeY = mtpa[37].sqw;
      Train.m_DiaIdx = mtpa[38].sw;
      Train.m_aDiaFo = mtpa[39].sw;
      Train.m_aDiaAr = mtpa[40].sdw;
      Train.m_aDiaLe = mtpa[41].sdw;
      Train.m_sName = mtpa[42].sb;
      Train_rs.m_ac = mtpa[43].sw;
      Train_rs.m_ari = mtpa[44].sdw;
      Train_rs.m_arp = mtpa[45].sdw;
      Train_rs.m_gym = mtpa[46].sw;
      Train_rs.m_az = mtpa[47].sdw;
      Train_rs.m_ay = mtpa[48].sdw;
      Train_rs.m_ax = mtpa[49].sdw;
      Rail.m_typ = mtpa[50].sb;
      Rail.m_spd = mtpa[51].sb;
      Rail.m_iFZ = mtpa[52].sw;
      Rail.m_iFY = mtpa[53].sdw;
      Rail.m_iFX = mtpa[54].sdw;
      Rail.m_iTZ = mtpa[55].sw;
      Rail.m_iTY = mtpa[56].sdw;
      Rail.m_iTX = mtpa[57].sdw;
      Rail.m_iHS = mtpa[58].sw;
      Rail.m_iSS = mtpa[59].sw;
      Rail.m_iSE = mtpa[60].sw;
      Rail.m_iRL = mtpa[61].sb;
      Form.m_st = mtpa[62].sw;
      Form.m_no = mtpa[63].sb;
      Form.m_DD = mtpa[64].sb;
      FoBuild.m_typ = mtpa[65].sb;
      FoBuild.m_fo = mtpa[66].sw;
      FoBuild.m_ri = mtpa[67].sdw;
      FoBuild.m_fz = mtpa[68].sw;
      FoBuild.m_fy = mtpa[69].sdw;
      FoBuild.m_fx = mtpa[70].sdw;
      FoBuild.m_tz = mtpa[71].sw;
      FoBuild.m_ty = mtpa[72].sdw;
      FoBuild.m_tx = mtpa[73].sdw;
      FoBuild.m_gym = mtpa[74].sw;
      StBuild.setAry(mtpa[75].sw.Length);
      StBuild.setAry_st(mtpa[75].sw);
      StBuild.setAry_my(mtpa[76].sw);
      StBuild.setAry_mx(mtpa[77].sw);
      StBuild.setAry_gym(mtpa[78].sw);
      Property.m_bi = mtpa[79].sw;
      Building.setAry(mtpa[80].sb.Length);
      Building.setAry_type(mtpa[80].sb);
      Building.setAry_my(mtpa[81].sw);
      Building.setAry_mx(mtpa[82].sw);
      Building.m_id = mtpa[83].sdw;
      Heisoku.m_ti = mtpa[84].sw;
      Heisoku.m_si0 = mtpa[85].sw;
      Heisoku.m_si1 = mtpa[86].sw;
      Antenna.m_t = mtpa[87].sb;
      Antenna.m_z = mtpa[88].sw;
      Antenna.m_y = mtpa[89].sdw;
      Antenna.m_x = mtpa[90].sdw;
      Signal.m_st = mtpa[91].sb;
      RoadExtend.m_sb = mtpa[92].sw;
      RoadExtend.m_my = mtpa[93].sw;
      RoadExtend.m_mx = mtpa[94].sw;
      RoadExtend.m_vy = mtpa[95].sb;
      RoadExtend.m_vx = mtpa[96].sb;
      Traveler.setAry(mtpa[97].sw.Length);
      Traveler.setAry_DI(mtpa[97].sw);
      Traveler.setAry_DTI(mtpa[98].sb);
      Traveler.setAry_TRI(mtpa[99].sb);
      Traveler.setAry_FT(mtpa[100].sdw);
      Traveler.setAry_NP(mtpa[101].sw);
      Destination.m_swaP = mtpa[102].sw;
      Destination.m_swaC = mtpa[103].sw;
      Transfer.m_typ = mtpa[104].sb;
      Transfer.m_swaP = mtpa[105].sw;
      Transfer.m_swaC = mtpa[106].sw;
      Route.m_sw = mtpa[107].sw;
      Crossing.m_my = mtpa[108].sw;
      Crossing.m_mx = mtpa[109].sw;
      Crossing.m_aNI = mtpa[110].sw;
      Crossing.m_aNT = mtpa[111].sw;
    }
    /// <summary>
    /// Test runs take no passengers. The three counts returned by Traveler.takeTrain are added to
    /// the station of the train's current formation.
    /// </summary>
    public void takeTrain(int n)
    { int[] pa = null;
      int i;

      if(Train.isTestRun(n) != 0)
        return;
      pa = Traveler.takeTrain(n);
      // While a traveler is locked and its m_swDI is negative, the low 15 bits give the traveler
      // index to follow instead. For example, -32763 & 0x7FFF = 5.
      if(m_bTravelerLock != 0)
      { if(Traveler.obj[m_iIdx].m_swDI < 0)
          m_iIdx = Traveler.obj[m_iIdx].m_swDI & 0x7FFF;
      }
      i = Form.m_st[Train.m_NF[n]];
      Station.m_PTM[i] += pa[0];
      Station.m_PDH[i] += pa[1];
      Station.m_PDO[i] += pa[2];
      // A take rate above 128 stores a negative value in m_PDH, for example 150 gives -22, and
      // m_PDO is left as is. Otherwise both counters are clamped to at least zero.
      if(Train.getTakeRate(n) > 128)
        Station.m_PDH[i] = 128 - Train.getTakeRate(n);
      else
      { Station.m_PDH[i] = (Station.m_PDH[i] > 0) ? Station.m_PDH[i] : 0;
        Station.m_PDO[i] = (Station.m_PDO[i] > 0) ? Station.m_PDO[i] : 0;
      }
      setTakeTrainInf();
      m_iaTrainPassenger = null;
    }
    /// <summary>
    /// Writes the string bytes and then a 0 terminator. It returns bytes.Length + 4, and SPWrite
    /// adds 1 more to that.
    /// </summary>
    public int writeDOS(DataOutputStream dos, J_String s)
    { sbyte[] bytes = null;

      bytes = s.getBytes();
      writeDOS(dos, bytes);
      dos.writeByte(0);
      return bytes.Length + 4;
    }
    public void writeDOS(DataOutputStream dos, Int64[] dt)
    { int i;
      for(i = 0; i < dt.Length; i++)
        dos.writeLong(dt[i]);
    }
    /// <summary>
    /// With a negative idx the whole array is written. Otherwise at most 16384 ints are written per
    /// call, starting at idx. For 40000 ints the calls return 16384, then 32768, then 0 when done.
    /// </summary>
    public int writeDOS(DataOutputStream dos, int[] dt, int idx)
    { int i, j;
      if(idx < 0)
      { for(i = 0; i < dt.Length; i++)
          dos.writeInt(dt[i]);
        return 0;
      }
      j = idx;
      for(i = 0; j < dt.Length; i++)
      { if(i == 16384)
          return j;
        dos.writeInt(dt[j]);
        j++;
      }
      return 0;
    }
    /// <summary>
    /// Same chunking as the int version, with a limit of 16384 * 2 + 4096 = 36864 shorts per call.
    /// </summary>
    public int writeDOS(DataOutputStream dos, short[] dt, int idx)
    { int i, j;
      if(idx < 0)
      { dos.write(dt, 0, dt.Length);
        return 0;
      }
      j = idx;
      for(i = 0; j < dt.Length; i++)
      { if(i == 16384 * 2 + 4096)
          return j;
        dos.writeShort(dt[j]);
        j++;
      }
      return 0;
    }
    public void writeDOS(DataOutputStream dos, sbyte[] dt)
    { dos.write(dt, 0, dt.Length);
    }
    /// <summary>
    /// Each writeDOSAry overload first writes the array size in bytes as an int: 8 per long, 4 per
    /// int, 2 per short and 1 per byte.
    /// </summary>
    public void writeDOSAry(DataOutputStream dos, Int64[] dt)
    { dos.writeInt(dt.Length * 8);
      writeDOS(dos, dt);
    }
    public int writeDOSAry(DataOutputStream dos, int[] dt, int idx)
    { if(idx <= 0)
        dos.writeInt(dt.Length * 4);
      return writeDOS(dos, dt, idx);
    }
    public int writeDOSAry(DataOutputStream dos, short[] dt, int idx)
    { if(idx <= 0)
        dos.writeInt(dt.Length * 2);
      return writeDOS(dos, dt, idx);
    }
    public void writeDOSAry(DataOutputStream dos, sbyte[] dt)
    { dos.writeInt(dt.Length);
      writeDOS(dos, dt);
    }
    public int[] searchFormIndex(int y, int x)
    { return Form.searchIndex(y, x);
    }
    /// <summary>
    /// myx holds flat (y, x) pairs. The result is the formation of the first type 6 tile whose map
    /// index is non-negative, or -1 when no pair matches.
    /// </summary>
    public int searchFormIndex(int[] myx)
    { int i;
      int idx;
      i = 0;
      while(i < myx.Length)
      { if(getMapTyp(myx[i], myx[i + 1]) != 6)
        { i += 2;
          continue;
        }
        idx = getMapIdx(myx[i], myx[i + 1]);
        if(idx >= 0)
          return FoBuild.m_fo[idx];
        i += 2;
      }
      return -1;
    }
    public int searchFormIndex()
    { return searchFormIndex(Sub.RtoM(m_sdwa[13], m_sdwa[14]));
    }
    /// <summary>
    /// Returns the stored map index of the first type 24 tile, without checking its sign.
    /// </summary>
    public int searchStBuildIndex(int[] myx)
    { int i;
      i = 0;
      while(i < myx.Length)
      { if(getMapTyp(myx[i], myx[i + 1]) == 24)
          return getMapIdx(myx[i], myx[i + 1]);
        i += 2;
      }
      return -1;
    }
    /// <summary>
    /// A station building wins over a formation building. The station comes from whichever of the
    /// two is found first.
    /// </summary>
    public int searchStationIndex(int[] myx)
    { int idx;
      idx = searchStBuildIndex(myx);
      if(idx >= 0)
        return StBuild.obj[idx].m_st;
      idx = searchFormIndex(myx);
      if(idx >= 0)
        return Form.m_st[idx];
      return -1;
    }
    public int searchStationIndex(int y, int x)
    { return searchStationIndex(Sub.RtoM(y, x));
    }
    public int searchStationIndex()
    { return searchStationIndex(m_sdwa[13], m_sdwa[14]);
    }
    /// <summary>
    /// A spend is added as a positive amount to m_sdwa[6..8], and income is added to m_sdwa[0..2].
    /// For example, addFund(-1000) adds 1000 to each of m_sdwa[6], [7] and [8] and lowers m_la[1]
    /// by 1000.
    /// </summary>
    public void addFund(Int64 l)
    {
      if(l < 0)
      { m_sdwa[6] -= (int)l;
        m_sdwa[7] -= (int)l;
        m_sdwa[8] -= (int)l;
      }
      else
      { m_sdwa[0] += (int)l;
        m_sdwa[1] += (int)l;
        m_sdwa[2] += (int)l;
      }
      setFund(m_la[1] + l);
    }
    public void setFund(Int64 l)
    { m_la[1] = l;
      setFund();
    }
    /// <summary>
    /// A non-negative fund always counts as 100. With assets of 50000 and a fund of -20000 the
    /// result is (50000 - 20000) * 100 / 50000 = 60. Zero assets give 0.
    /// </summary>
    public int getEquityRatio()
    { Int64 assets;
      if(m_la[1] >= 0)
        return 100;
      assets = getAssets();
      if(assets == 0)
        return 0;
      return (int)((assets + m_la[1]) * 100 / assets);
    }
    /// <summary>
    /// 3 - ratio / 10 is clamped at 0: a ratio of 100 gives 0, 25 gives 1 and 5 gives 3. A debt
    /// larger than the assets forces 4, even when the negative ratio would give 5 or more.
    /// </summary>
    public int getCapitalState()
    { int state;
      state = 3 - getEquityRatio() / 10;
      state = (state < 0) ? 0 : state;
      state = ((getAssets() < -m_la[1]) ? 4 : state);
      return state;
    }
    /// <summary>
    /// Coordinates outside the map are ignored.
    /// </summary>
    public void setMapTyp(int y, int x, int t, int p)
    { int by, bx, oldTyp;
      if(y < 0 || y >= m_swa[0] || x < 0 || x >= m_swa[1])
        return;
      oldTyp = Map.m_aTyp[y * m_swa[1] + x];
      by = y / Map.m_bms;
      bx = x  / Map.m_bms;

      // The old tile's contribution is taken off the block counters before the type is
      // overwritten. 25 - oldTyp - 1 is the negative of what addBlockP adds, e.g. oldTyp = 30
      // removes 6 from HP.
      if(oldTyp >= 25 && oldTyp <= 36)
        Block.addHP(by, bx, 25 - oldTyp - 1);
      if(oldTyp >= 37 && oldTyp <= 48)
        Block.addOP(by, bx, 37 - oldTyp - 1);
      if(oldTyp == 24)
        Block.addOP(by, bx, -5);

      Map.m_aTyp[y * m_swa[1] + x] = (sbyte)t;
      // The index is replaced as well; the three-argument overload stores 0.
      m_sdwaMapIdx[y * m_swa[1] + x] = p;
      addBlockP(by, bx, t);
      Put3D.deleteObject(by, bx);
    }
    public void setMapTyp(int[] yx, int t)
    { int i;
      i = 0;
      while(i < yx.Length)
      { setMapTyp(yx[i], yx[i + 1], t);
        i += 2;
      }
    }
    public void setMapTyp(int y, int x, int t)
    { setMapTyp(y, x, t, 0);
    }
    /// <summary>
    /// House types 25 to 36 add 1 to 12 to HP, office types 37 to 48 add 1 to 12 to OP, and a type
    /// 24 tile adds 5 to OP.
    /// </summary>
    public void addBlockP(int by, int bx, int t)
    { if(t >= 25 && t <= 36)
        Block.addHP(by, bx, t - 25 + 1);
      if(t >= 37 && t <= 48)
        Block.addOP(by, bx, t - 37 + 1);
      if(t == 24)
        Block.addOP(by, bx, 5);
    }
    public void setMapIdx(int[] yx, int p)
    { int i;
      i = 0;
      while(i < yx.Length)
      { setMapIdx(yx[i], yx[i + 1], p);
        i += 2;
      }
    }
    public void setMapIdx(int y, int x, int p)
    { if(y < 0 || y >= m_swa[0] || x < 0 || x >= m_swa[1])
        return;
      m_sdwaMapIdx[y * m_swa[1] + x] = p;
    }
    public void addMapVal_myx(int my, int mx, int a)
    { setMapVal_myx(my, mx, getMapVal_myx(my, mx) + a);
    }
    public void addMapVal_byx(int by, int bx, int a)
    { setMapVal_byx(by, bx, getMapVal_byx(by, bx) + a);
    }
    public void setMapVal_myx(int my, int mx, int v)
    { setMapVal_byx(my / Map.m_bms, mx / Map.m_bms, v);
    }
    /// <summary>
    /// A negative v changes nothing. Each type 2, 24 or 6 tile in the block moves m_la[7] from the
    /// old land value to the new one, so 3 such tiles add the difference three times. The old value
    /// must still be in Block when it is read, which is why Block.setLandValue comes last.
    /// </summary>
    public void setMapVal_byx(int by, int bx, int v)
    { int i, j;
      if(by < 0 || by >= Sub.m_iBY || bx < 0 || bx >= Sub.m_iBX)
        return;
      if(v >= 0)
      { for(i = by * Map.m_bms; i < by * Map.m_bms + Map.m_bms; i++)
        { for(j = bx * Map.m_bms; j < bx * Map.m_bms + Map.m_bms; j++)
          { switch(getMapTyp(i, j))
            { case 2:
              case 24:
              case 6:
                m_la[7] -= getLandValue_byx(by, bx);
                m_la[7] += getLandValue(v);
                break;
              default:
                break;
            }
          }
        }
        Block.setLandValue(by * Sub.m_iBX + bx, v);
      }
    }
    /// <summary>
    /// ORs bits into the block's land value without touching m_la[7].
    /// </summary>
    public void setMapValBit_byx(int by, int bx, int v)
    { 
      if(by >= 0 && by < Sub.m_iBY && bx >= 0 && bx < Sub.m_iBX)
        Block.orLandValue(by * Sub.m_iBX + bx, v);

    }
    /// <summary>
    /// The lookup key packs the type into the top byte: c | typ &lt;&lt; 24. When the key is not
    /// found, i equals the old array length and that index is used after createTrainClr. Type 0
    /// sets primitive 0, types below 3 set primitives 1 and 2, and type 3 or higher sets primitives
    /// 3 and 4.
    /// </summary>
    public void setPrimitiveTrainClr(int typ, int c)
    { int i;
      int a;
      for(i = 0; i < m_iaTrainClr.Length; i++)
      { if(m_iaTrainClr[i] == (c | (typ << 24)))
          break;
      }
      if(i == m_iaTrainClr.Length)
        createTrainClr(typ, c);
      if(typ == 0)
      { m_praTrain[0].setTexture(m_texTrain[i]);
        return;
      }
      a = 1;
      if(typ >= 3)
        a = 3;
      m_praTrain[a].setTexture(m_texTrain[i]);
      m_praTrain[a + 1].setTexture(m_texTrain[i]);
    }
    public void setRYXfromAYX()
    { m_sdwa[13] = getRYfromMY(m_swa[4]);
      m_sdwa[14] = getRXfromMX(m_swa[5]);
    }
    /// <summary>
    /// After the cursor tile is erased and charged, each of the four neighbours that is still road
    /// is passed through createRoad_main again.
    /// </summary>
    public void eraseRoad()
    { int i;
      int my, mx;
      setMapTyp(m_swa[4], m_swa[5], 3);
      RoadExtend.erase(m_swa[4], m_swa[5]);
      addFund(-m_sqwCost);
      for(i = 0; i < 4; i++)
      { my = m_swa[4] + getVY4(i);
        mx = m_swa[5] + getVX4(i);
        if(isRoad(my, mx) != 0)
          createRoad_main(my, mx);
      }
    }
    public void eraseSignal(int z, int y, int x)
    { Heisoku.eraseSignalAntennaHeisoku(z, y, x);
      return;
    }
    /// <summary>
    /// Only a placement that succeeds costs 1000. eraseSignal charges nothing.
    /// </summary>
    public void setSignal(int z, int y, int x)
    { if(Heisoku.addSignalAntennaHeisoku(z, y, x, 3) != 0)
        addFund(-1000L);
    }
    /// <summary>
    /// Acts only for the selected train and only when its formation has changed, since fo is cached
    /// in m_iPutTrainStC.
    /// </summary>
    public void setTrainStateC(int ti, int fo)
    { J_String s = null;

      if(ti != m_iTrainIdx || m_iPutTrainStC == fo)
        return;
      m_bPutTrainStC = 1;
      m_iPutTrainStC = fo;
      s = Station.getName(Form.m_st[fo]);
      TUWnd.setString(m_iWndTrainStateC, 0, s);
      // The text is right-aligned, with width estimated as half the font size per byte. The y
      // value depends on m_sba[4] & 3: with a font size of 12 and a value of 1, the offset is 12 *
      // 19 / 6 = 38.
      TUWnd.m_iaX[m_iWndTrainStateC] = Frame.getWidth() - 2 - getFontSize() * s.getBytes().Length / 2;
      TUWnd.m_iaY[m_iWndTrainStateC] = Frame.getHeight() - getFontSize() * ((m_sba[4] & 3) * 13 + 6) / 6;
    }
    
    /// <summary>
    /// Looks for a rail that is present both at level m_iFZ of the current R point and at the from
    /// point. Rails that carry a formation building, or that have a junction at either end, are
    /// skipped.
    /// </summary>
    public void renewCostForm(byte yard)
    { int i, j;
      int[] toRails = null;
      int[] fromRails = null;
      toRails = Rail.getAll_RZYX(m_iFZ, m_sdwa[13], m_sdwa[14]);
      if(toRails == null)
      { m_sqwCost = -1;
        return;
      }
      fromRails = Rail.getAll_RZYX(m_iFZ, m_iFY, m_iFX);
      // A null from-list is treated as empty, so the loop finds nothing and the cost ends as -1.
      if(fromRails == null)
        fromRails = new int[0];
      for(i = 0; i < toRails.Length; i++)
      { for(j = 0; j < fromRails.Length; j++)
          if(toRails[i] == fromRails[j])
            break;
        if(j == fromRails.Length)
          continue;
        int tz, fz;
        fz = Rail.getZ(toRails[i], m_iFY, m_iFX);
        tz = Rail.getZ(toRails[i], m_sdwa[13], m_sdwa[14]);
        if(FoBuild.searchIndex_rail(toRails[i]) >= 0)
          continue;
        if(Bunki.searchIndex(fz, m_iFY, m_iFX) >= 0
            || Bunki.searchIndex(tz, m_sdwa[13], m_sdwa[14]) >= 0)
            continue;

        m_iCmdPrm = toRails[i];
        m_iFZ = fz;
        m_sdwa[12] = tz;
        // Cost is the rail length times 100, so 250 gives 25000. In yard mode it is divided by 100
        // again, giving 250.
        m_sqwCost = TUJLib.getLength(m_iFZ, m_iFY, m_iFX
             , m_sdwa[12], m_sdwa[13], m_sdwa[14])
              * 100;
        if(yard != 0)
          m_sqwCost /= 100;
        break;
      }
      if(i == toRails.Length)
        m_sqwCost = -1;
    }
    /// <summary>
    /// The two points must differ and share a formation building. The cost is then a flat 1000 and
    /// m_iNZ takes the building's z at the current point.
    /// </summary>
    public void renewCostRForm()
    { int i, j;
      int[] toFbs = null;
      int[] fromFbs = null;

      if(m_sdwa[13] == m_iFY && m_sdwa[14] == m_iFX)
      { m_sqwCost = -1;
        return;
      }
      toFbs = FoBuild.getAll_RYX(m_sdwa[13], m_sdwa[14]);
      if(toFbs == null)
      { m_sqwCost = -1;
        return;
      }
      fromFbs = FoBuild.getAll_RYX(m_iFY, m_iFX);
      for(i = 0; i < toFbs.Length; i++)
      { for(j = 0; j < fromFbs.Length; j++)
          if(toFbs[i] == fromFbs[j])
            break;
        if(j == fromFbs.Length)
          continue;
        m_iCmdPrm = toFbs[i];
        m_sqwCost = 1000;
        m_iNZ = FoBuild.getZ(toFbs[i], m_sdwa[13], m_sdwa[14]);
        break;
      }
      if(i == toFbs.Length)
        m_sqwCost = -1;
    }
    public void buildProp()
    { addFund(-m_sqwCost);
      constructBuilding(m_swa[4], m_swa[5], m_iIdx, 0);
      m_sqwCost = 0;
    }
    public void removeProp()
    { addFund(-m_sqwCost);
      Building.remove(m_swa[4], m_swa[5]);
      setMapTyp(m_swa[4], m_swa[5], 3);
    }
    /// <summary>
    /// Recomputes only when the cursor has moved away from the cached (m_iNY, m_iNX). On an owned
    /// tile the cost is 0 unless the tile is type 2. On another owner's tile a type 6 tile is free,
    /// and any other type adds the land price.
    /// </summary>
    public void renewCostBuildProp()
    {
      if(m_swa[4] == m_iNY && m_swa[5] == m_iNX)
        return;
      m_iNY = m_swa[4];
      m_iNX = m_swa[5];
      m_sqwCost = getConstructionCost(m_iIdx);
      if(Building.isOwner(m_swa[4], m_swa[5]) != 0)
      { if(getMapTyp(m_swa[4], m_swa[5]) != 2)
          m_sqwCost = 0;
      }
      else if(getMapTyp(m_swa[4], m_swa[5]) == 6)
        m_sqwCost = 0;
      else
        m_sqwCost += getPrice(m_swa[4], m_swa[5]);
      setWndCost(m_sqwCost);
      m_bRepaint = 1;
    }
    /// <summary>
    /// Anything not owned gets -1. Otherwise the cost is a tenth of the construction cost of the
    /// tile's current type, so 5000 gives 500.
    /// </summary>
    public void renewCostRemoveProp()
    {
      if(m_swa[4] == m_iNY && m_swa[5] == m_iNX)
        return;
      m_iNY = m_swa[4];
      m_iNX = m_swa[5];
      if(Building.isOwner(m_swa[4], m_swa[5]) == 0)
        m_sqwCost = -1;
      else
        m_sqwCost = getConstructionCost(getMapTyp(m_swa[4], m_swa[5])) / 10;
      setWndCost(m_sqwCost);
      m_bRepaint = 1;
    }
    public void startWndYesNo()
    { m_bYesNo = 1;
      TUWnd2.m_ia2Pos[m_iWndYesNo] = 0;
      m_iYesNoY = 0;
      TUWnd.swapTextColor(m_iWndYesNo, 0);
    }
    /// <summary>
    /// Walks all 2401 ground display list slots, frees only the non-zero ones and zeroes them, then
    /// gives m_uiDrawDL a fresh array of the same size.
    /// </summary>
    public void clearDisplayList()
    { int i;
      for(i = 2400; i >= 0; i--)
      { if(m_uiaGroundP_DL[i] != 0)
        { Module1.glDeleteLists(m_uiaGroundP_DL[i], 1);
          m_uiaGroundP_DL[i] = 0;
        }
      }
      Building.clearDL();

      m_uiDrawDL = null;
      m_uiDrawDL = new uint[2401];
    }
    /// <summary>
    /// Both 2D modes place the view at the cursor tile times m_swa[6]. to2D also copies that
    /// position into the current R point m_sdwa[13] and m_sdwa[14].
    /// </summary>
    public void to2DH()
    { m_sba[5] = 0;
      m_sdwa[15] = m_swa[6] * m_swa[4];
      m_sdwa[16] = m_swa[6] * m_swa[5];
    }
    public void to2D()
    { m_sba[5] = 1;
      m_sdwa[15] = m_swa[6] * m_swa[4];
      m_sdwa[13] = m_sdwa[15];
      m_sdwa[16] = m_swa[6] * m_swa[5];
      m_sdwa[14] = m_sdwa[16];
    }
    /// <summary>
    /// Acts only when the requested state differs from m_bBuNorNow. Ground IDs and display lists
    /// are then dropped so they are built again for the new building primitives.
    /// </summary>
    public void setNormal(byte nor)
    { if(nor == 0)
      { if(m_bBuNorNow != 0)
        { setPrimitiveBuilding(0);
          clearGroundID();
          clearDisplayList();
        }
      }
      else
      { if(m_bBuNorNow == 0)
        { setPrimitiveBuilding(1);
          clearGroundID();
          clearDisplayList();
        }
      }
    }
    public unsafe void toQV2()
    { while(m_bPaint != 0)
        try { Module1.Sleep(1); } catch(Exception e) { }
      setNormal(0);
      m_sba[5] = 2;
      // Rounds the angle to the nearest multiple of 45 and wraps it at 360. For example, 100
      // becomes 122 / 45 * 45 = 90, and 340 becomes 360 % 360 = 0.
      m_swa[3] = (short)((m_swa[3] + 22) / 45 * 45 % 360);
      m_iVA = 8000;
      Module1.wglMakeCurrent(m_gl.m_hDC, Module1.g_hRC);
    }
    public unsafe void toQV3()
    { while(m_bPaint != 0)
        try { Module1.Sleep(1); } catch(Exception e) { }
      m_sba[5] = 3;
      m_iVA = 8000;
      setNormal(1);
      // The cursor cell in R x 1000: for tile 10 with m_swa[6] = 16, 10 * 16 * 1000 = 160000.
      m_la[17] = (Int64)m_swa[4] * m_swa[6] * 1000;
      m_la[15] = m_la[17];
      m_la[18] = (Int64)m_swa[5] * m_swa[6] * 1000;
      m_la[16] = m_la[18];
      Module1.wglMakeCurrent(m_gl.m_hDC, Module1.g_hRC);
    }
    public unsafe void to3D()
    { while(m_bPaint != 0)
        try { Module1.Sleep(1); } catch(Exception e) { }
      m_sba[5] = 4;
      // Widens m_iVA by a third, so 8000 becomes 10666.
      m_iVA = m_iVA * 4 / 3;
      setNormal(1);
      // If m_bBuNorNow is still 0 after setNormal(1), the normal building primitive is set once
      // more.
      if(m_bBuNorNow == 0)
        setPrimitiveBuilding(1);
      Module1.wglMakeCurrent(m_gl.m_hDC, Module1.g_hRC);
    }
  }
