using System;

/// <summary>
/// Trains, one slot a row of the train list. A slot is valid while obj[t].m_rc > 0 and placed on
/// the rails while m_NF != -2. Positions are rail codes (rail id | travel direction in bit 30, 1 =
/// T to F) with an offset in D = 1/4096 R from the entry end; speeds are D per 40 ms tick.
/// Car 0 always leads: the cars are re-ordered when the train turns back, and m_di records it.
/// </summary>
internal class Train
  {
    internal const int MASK = 0x3fffffff, DIR = 1 << 30;
    /// <summary>Dia ring entries and name bytes per train.</summary>
    const int DIA_LEN = 32, NAME_LEN = 32;
    /// <summary>Standing time at a stop and at a dead end, in ticks.</summary>
    const int DWELL = 750, TURN = 250;

    public static int m_max;

    public static int m_timesc = 1536;

    static int[] s_buyColor = new int[47];

    /// <summary>
    /// The same array as MainCanvas.BuyTrainClr, so colour edits are saved.
    /// </summary>
    public static int[] m_BuyColor
      {
      get
        {
        MainCanvas m = Canvas.m_this as MainCanvas;
        return m != null && m.BuyTrainClr != null ? m.BuyTrainClr : s_buyColor;
        }
      }

    public static J_String[] m_sSpecName;

    public static Train[] obj;

    public sbyte m_rc;

    public short m_rs = -1;

    public static short[] m_n;

    public static short[] m_re;

    public static short[] m_NF;

    public static int[] m_NP;

    public static sbyte[] m_di;

    public static int[] m_SP;

    public static sbyte[] m_ac;

    public static long[] m_lLastMS;

    public static sbyte[] m_Typ;

    public static int[] m_Clr;

    public static long[] m_IncomeD;

    public static long[] m_IncomeM;

    public static long[] m_IncomeY;

    public static short[] m_DiaIdx;

    public static short[] m_aDiaFo;

    public static int[] m_aDiaAr;

    public static int[] m_aDiaLe;

    public static sbyte[] m_sName;

    public static int[] m_iNextCount;

    // The spec of type b follows its base-3 digits, as the default colours do: b % 3 the class,
    // b / 3 % 3 the drive, b / 9 the generation.
    static int seats(int typ) { return 150 - typ % 3 * 40; }

    public static void init()
      {
      string[] cls = { "Local ", "Rapid ", "Express " };
      m_sSpecName = new J_String[47];
      for (int b = 0; b < 47; b++)
        m_sSpecName[b] = new J_String(cls[b % 3] + (b / 9 + 1) + "ABC"[b / 3 % 3]);
      resize(0);
      }

    public static void resize(int n)
      {
      Train[] o = new Train[n];
      for (int i = 0; i < n; i++)
        o[i] = obj != null && i < obj.Length ? obj[i] : new Train();
      obj = o;
      m_iNextCount = new int[n];
      m_n = Rail.grow(m_n, n, (short)-1);
      m_re = Rail.grow(m_re, n, (short)-1);
      m_NF = Rail.grow(m_NF, n, (short)-2);
      m_NP = Rail.grow(m_NP, n, -1);
      m_di = Rail.grow(m_di, n, (sbyte)0);
      m_SP = Rail.grow(m_SP, n, 0);
      m_ac = Rail.grow(m_ac, n, (sbyte)0);
      m_lLastMS = Rail.grow(m_lLastMS, n, 0L);
      m_Typ = Rail.grow(m_Typ, n, (sbyte)-1);
      m_Clr = Rail.grow(m_Clr, n, 0);
      m_IncomeD = Rail.grow(m_IncomeD, n, 0L);
      m_IncomeM = Rail.grow(m_IncomeM, n, 0L);
      m_IncomeY = Rail.grow(m_IncomeY, n, 0L);
      m_DiaIdx = Rail.grow(m_DiaIdx, n, (short)0);
      m_aDiaFo = Rail.grow(m_aDiaFo, n * DIA_LEN, (short)-1);
      m_aDiaAr = Rail.grow(m_aDiaAr, n * DIA_LEN, 0);
      m_aDiaLe = Rail.grow(m_aDiaLe, n * DIA_LEN, -1);
      m_sName = Rail.grow(m_sName, n * NAME_LEN, (sbyte)0);
      }

    public static int size()
      {
      return obj.Length;
      }

    public static void setAry(int n)
      {
      obj = new Train[n];
      for (int i = 0; i < n; i++)
        obj[i] = new Train();
      m_iNextCount = new int[n];
      }

    public static void setAry_rc(sbyte[] a)
      {
      for (int i = 0; i < obj.Length && i < a.Length; i++)
        obj[i].m_rc = a[i];
      }

    public static void setAry_rs(short[] a)
      {
      for (int i = 0; i < obj.Length && i < a.Length; i++)
        obj[i].m_rs = a[i];
      }

    public static byte isValid(int t)
      {
      return (byte)(t >= 0 && t < obj.Length && obj[t].m_rc > 0 ? 1 : 0);
      }

    public static byte isArrange(int t)
      {
      return (byte)(isValid(t) != 0 && m_NF[t] != -2 ? 1 : 0);
      }

    /// <summary>
    /// 1 while the train stands at a form of a yard: its head rail carries a yard FoBuild.
    /// </summary>
    public static byte isYard(int t)
      {
      if (m_NF[t] < 0)
        return 0;
      int fb = FoBuild.searchIndex_ri(Train_rs.m_ari[obj[t].m_rs] & MASK);
      return (byte)(fb >= 0 && FoBuild.m_typ[fb] == 0 ? 1 : 0);
      }

    public static byte isTestRun(int t)
      {
      return 0;
      }

    public static int add(int t, int typ, int com, int ym)
      {
      if (t < 0 || t >= m_max || isValid(t) != 0 || com < 1 || com > 127 || typ < 0 || typ >= m_sSpecName.Length)
        return -1;
      int r = Train_rs.alloc(t, com, ym);
      if (r < 0)
        return -1;
      if (t >= size())
        resize(t + 1);
      short no = 0;
      for (int i = 0; i < size(); i++)
        no = Math.Max(no, m_n[i]);
      m_n[t] = (short)(no + 1);
      obj[t].m_rc = (sbyte)com;
      obj[t].m_rs = (short)r;
      m_Typ[t] = (sbyte)typ;
      m_Clr[t] = m_BuyColor[typ];
      m_NF[t] = -2;
      m_NP[t] = -1;
      m_re[t] = -1;
      m_di[t] = 0;
      m_SP[t] = 0;
      m_ac[t] = 0;
      m_IncomeD[t] = m_IncomeM[t] = m_IncomeY[t] = 0;
      m_DiaIdx[t] = 0;
      for (int j = 0; j < DIA_LEN; j++)
        m_aDiaFo[t * DIA_LEN + j] = -1;
      byte[] nm = System.Text.Encoding.ASCII.GetBytes("Train " + m_n[t]);
      for (int j = 0; j < NAME_LEN; j++)
        m_sName[t * NAME_LEN + j] = (sbyte)(j < nm.Length ? nm[j] : 0);
      return t;
      }

    public static void sell(int t)
      {
      setNonPlacement(t);
      for (int i = 0; i < obj[t].m_rc; i++)
        Train_rs.m_ac[obj[t].m_rs + i] = -1;
      obj[t].m_rc = 0;
      obj[t].m_rs = -1;
      m_Typ[t] = -1;
      m_n[t] = -1;
      }

    /// <summary>
    /// The price of one car.
    /// </summary>
    public static int getPrice(int typ)
      {
      return 20000 + typ / 9 * 10000 + typ % 3 * 8000 + typ / 3 % 3 * 4000;
      }

    /// <summary>
    /// Each car loses 1/240 of its price a month down to a tenth of it.
    /// </summary>
    public static long getValue(int t, int ym)
      {
      if (isValid(t) == 0)
        return 0;
      long v = 0;
      for (int i = obj[t].m_rs; i < obj[t].m_rs + obj[t].m_rc; i++)
        v += (long)getPrice(m_Typ[t]) * Math.Max(24, 240 - Math.Max(0, ym - Train_rs.m_gym[i])) / 240;
      return v;
      }

    /// <summary>
    /// Passengers aboard in percent of the seats, 0..255.
    /// </summary>
    public static int getTakeRate(int t)
      {
      int n = 0;
      int[] l = Traveler.getTakeTrainList(t);
      for (int i = 0; i < l.Length; i++)
        n += Traveler.obj[l[i]].m_swNP;
      return Math.Min(255, n * 100 / (obj[t].m_rc * seats(m_Typ[t])));
      }

    public static int getMaxSP_km(int t)
      {
      return 70 + m_Typ[t] / 9 * 20 + m_Typ[t] % 3 * 10;
      }

    static int toD(long km)
      {
      return (int)(km * Sub.m_swa[6] * m_timesc / 3375);
      }

    /// <summary>
    /// The type's top speed, or less where a rail under a car is slower (speed class x 10 km/h).
    /// </summary>
    public static int getMaxSP_um(int t)
      {
      int km = getMaxSP_km(t);
      for (int i = obj[t].m_rs; i < obj[t].m_rs + obj[t].m_rc; i++)
        km = Math.Min(km, Rail.m_spd[Train_rs.m_ari[i] & MASK] * 10);
      return Math.Max(1, toD(km));
      }

    /// <summary>
    /// 2.0 to 4.0 km/h/s by type, in D per tick per tick.
    /// </summary>
    public static int getAcceleration(int t)
      {
      return Math.Max(1, (int)((30L + m_Typ[t] / 3 % 3 * 5 - m_Typ[t] % 3 * 5) * Sub.m_swa[6] * m_timesc / 843750));
      }

    static long brake(int t)
      {
      return (long)m_SP[t] * m_SP[t] / (2 * getAcceleration(t));
      }

    /// <summary>
    /// Ticks to the next event of each train: the end of a stand, reaching the speed limit, the
    /// brake point, stopping, the end of the head's rail.
    /// </summary>
    public static int researchNextCount(int ft)
      {
      int min = ft;
      for (int t = 0; t < size(); t++)
        {
        if (isArrange(t) == 0)
          continue;
        int sp = m_SP[t], a = getAcceleration(t), mx = getMaxSP_um(t), r = obj[t].m_rs;
        long n = ft;
        if (sp < 0)
          n = -sp;
        else if (m_ac[t] == 5)
          n = sp == 0 ? 250 : (sp + a - 1) / a;
        else
          {
          if (sp < mx && m_ac[t] != 4)
            n = (mx - sp + a - 1) / a;
          int v = Math.Max(sp, a);
          n = Math.Min(n, (lenD(Train_rs.m_ari[r]) - Train_rs.m_arp[r]) / v + 1);
          if (m_NP[t] >= 0)
            n = Math.Min(n, m_NP[t] > brake(t) ? (m_NP[t] - brake(t)) / v : m_NP[t] / v + 1);
          n = Math.Min(n, (1 << 28) / (Math.Max(sp, mx) + 1));
          }
        m_iNextCount[t] = (int)Math.Max(1, n);
        min = Math.Min(min, m_iNextCount[t]);
        }
      return Math.Max(1, min);
      }

    /// <summary>
    /// Moves the train d forward. Returns 1 when it arrives at the stop of form m_NF; it then
    /// stands DWELL ticks with a new dia record. At a dead end it turns back and waits TURN
    /// ticks. It halts before a block held by another train and before a red signal.
    /// </summary>
    public static byte advance(int t, int d)
      {
      if (isArrange(t) == 0)
        return 0;
      if (m_NP[t] < 0)
        searchForm_setNP(t, m_NF[t]);
      int c = Train_rs.m_ari[obj[t].m_rs];
      if (m_ac[t] == 5 && m_SP[t] == 0 && m_NP[t] != 0)
        {
        int n = nextRail(c, -1);
        if (Train_rs.m_arp[obj[t].m_rs] == lenD(c) && n >= 0 && blocked(t, n) != 0)
          return 0;
        m_ac[t] = 3;
        }
      int want = Math.Max(d, 0);
      if (m_NP[t] >= 0 && m_NP[t] < want)
        want = m_NP[t];
      occupy(t, -1);
      int moved = move(t, want), stop = s_stop;
      occupy(t, t);
      if (m_NP[t] >= 0)
        m_NP[t] -= moved;
      if (stop == 1)
        m_NF[t] = -1;
      if (m_NP[t] == 0 || stop == 1)
        {
        m_NP[t] = -1;
        int n = nextRail(Train_rs.m_ari[obj[t].m_rs], -1);
        // The form it ran for was removed (Form.remove sets m_NF -1): run on.
        if (m_NF[t] < 0 && n >= 0)
          return 0;
        m_ac[t] = 3;
        if (n < 0)
          turn(t);
        if (m_NF[t] < 0)
          {
          m_SP[t] = -TURN;
          return 0;
          }
        m_SP[t] = -DWELL;
        int i = t * DIA_LEN + (m_DiaIdx[t] = (short)((m_DiaIdx[t] + 1) % DIA_LEN));
        m_aDiaFo[i] = m_NF[t];
        m_aDiaAr[i] = weekMs();
        m_aDiaLe[i] = -1;
        return 1;
        }
      if (stop == 2)
        {
        m_SP[t] = 0;
        m_ac[t] = 5;
        return 0;
        }
      if (Train_rs.m_ari[obj[t].m_rs] != c)
        searchForm_setNP(t, m_NF[t]);
      if (m_ac[t] != 5)
        searchForm_checkBD(t, 0);
      return 0;
      }

    public static void leave(int t, int weekMs)
      {
      m_aDiaLe[t * DIA_LEN + m_DiaIdx[t]] = weekMs;
      m_lLastMS[t] = Sub.m_la[0];
      m_SP[t] = 0;
      m_ac[t] = 3;
      m_NP[t] = -1;
      }

    /// <summary>
    /// Looks ahead along the rails as the points are set now for the first form whose dia says
    /// stop, and sets m_NF and m_NP (distance to the form's far end). A dead end found first
    /// gives m_NF -1 with its distance. fo is the form being left while the train has no target
    /// (m_NP &lt; 0): it is skipped on the head's own rail.
    /// </summary>
    public static void searchForm_setNP(int t, int fo)
      {
      int skip = m_NP[t] < 0 ? fo : -1;
      int c = Train_rs.m_ari[obj[t].m_rs];
      long dist = lenD(c) - Train_rs.m_arp[obj[t].m_rs];
      int slot = (int)(Sub.m_la[0] / 600000 % 144);
      m_NF[t] = -1;
      m_NP[t] = -1;
      for (int i = 0; i < 256 && dist < 1 << 30; i++)
        {
        int fb = FoBuild.searchIndex_ri(c & MASK);
        if (fb >= 0 && dist > 0 && !(i == 0 && FoBuild.m_fo[fb] == skip) && Form.m_DD[FoBuild.m_fo[fb] * 144 + slot] != 0)
          {
          m_NF[t] = FoBuild.m_fo[fb];
          m_NP[t] = (int)dist;
          return;
          }
        c = nextRail(c, -1);
        if (c < 0)
          {
          m_NP[t] = (int)dist;
          return;
          }
        dist += lenD(c);
        }
      }

    public static void searchForm_checkBD(int t, int margin)
      {
      if (m_NP[t] < 0)
        return;
      if (m_NP[t] - margin <= brake(t))
        m_ac[t] = 5;
      else if (m_SP[t] > 0)
        m_iNextCount[t] = (int)Math.Min(int.MaxValue, (m_NP[t] - margin - brake(t)) / m_SP[t]);
      }

    /// <summary>
    /// Puts the head at the entry end of rail code rb (kept where it is when it is on rb already)
    /// and lays the cars behind it.
    /// </summary>
    public static void moveRail(int t, int rb)
      {
      int r = obj[t].m_rs;
      if (Train_rs.m_ari[r] != rb)
        {
        occupy(t, -1);
        if (lay(t, rb, 0) == 0)
          setNonPlacement(t);
        }
      }

    /// <summary>
    /// Places the train with its head at (z,y,x) on a rail parallel to (vy,vx), facing that way,
    /// and the cars behind it. Fails (0) where the cars do not fit or a block is held by another
    /// train.
    /// </summary>
    public static byte setRail(int t, int z, int y, int x, int vy, int vx)
      {
      if (isValid(t) == 0)
        return 0;
      setNonPlacement(t);
      int[] a = Rail.getAll_RZYX(z, y, x);
      for (int i = 0; a != null && i < a.Length; i++)
        {
        int rn = a[i];
        long ry = Rail.m_iTY[rn] - Rail.m_iFY[rn], rx = Rail.m_iTX[rn] - Rail.m_iFX[rn];
        if (ry * vx != rx * vy)
          continue;
        int c = rn | (ry * vy + rx * vx > 0 ? 0 : DIR);
        if (lay(t, c, offset(c, y, x)) == 0)
          return 0;
        int fb = FoBuild.searchIndex_ri(rn);
        m_NF[t] = (short)(fb >= 0 ? FoBuild.m_fo[fb] : -1);
        m_NP[t] = -1;
        m_SP[t] = 0;
        m_ac[t] = 3;
        m_lLastMS[t] = Sub.m_la[0];
        return 1;
        }
      return 0;
      }

    /// <summary>
    /// Takes the train off the rails.
    /// </summary>
    public static void setNonPlacement(int t)
      {
      if (isArrange(t) != 0)
        occupy(t, -1);
      m_NF[t] = -2;
      m_NP[t] = -1;
      m_SP[t] = 0;
      m_ac[t] = 0;
      for (int i = 0; i < obj[t].m_rc; i++)
        Train_rs.m_ari[obj[t].m_rs + i] = -1;
      }

    public static void setNonPlacement_Rail(int[] list)
      {
      for (int t = 0; list != null && t < size(); t++)
        for (int i = 0; i < list.Length; i += 5)
          if (isArrange(t) != 0 && onRail(t, list[i]) != 0)
            setNonPlacement(t);
      }

    static byte onRail(int t, int rn)
      {
      for (int k = 0; k <= obj[t].m_rc; k++)
        if (((k < obj[t].m_rc ? Train_rs.m_ari[obj[t].m_rs + k] : tail(t)) & MASK) == rn)
          return 1;
      return 0;
      }

    /// <summary>
    /// Rebuilds Heisoku.m_ti from the placed trains, after finding each car's rail again from its
    /// coordinates, as rails may have been divided under it.
    /// </summary>
    public static void renewHeisoku()
      {
      for (int b = 0; b < Heisoku.m_ti.Length; b++)
        Heisoku.m_ti[b] = -1;
      for (int t = 0; t < size(); t++)
        {
        if (isArrange(t) == 0)
          continue;
        for (int r = obj[t].m_rs; r < obj[t].m_rs + obj[t].m_rc; r++)
          {
          int c = Train_rs.m_ari[r], rn = c & MASK;
          int[] a = Rail.getAll_RZYX(Train_rs.m_az[r], Train_rs.m_ay[r], Train_rs.m_ax[r]);
          for (int i = 0; a != null && i < a.Length && Array.IndexOf(a, rn) < 0; i++)
            if ((long)(Rail.m_iTY[a[i]] - Rail.m_iFY[a[i]]) * (Rail.m_iTX[rn] - Rail.m_iFX[rn]) == (long)(Rail.m_iTX[a[i]] - Rail.m_iFX[a[i]]) * (Rail.m_iTY[rn] - Rail.m_iFY[rn]))
              c = a[i] | (c & DIR);
          Train_rs.m_ari[r] = c;
          Train_rs.m_arp[r] = offset(c, Train_rs.m_ay[r], Train_rs.m_ax[r]);
          }
        occupy(t, t);
        }
      }

    /// <summary>
    /// Ids of the placed trains whose dia ring shows a stop at fromSt and a later one at toSt.
    /// </summary>
    public static int[] searchRoute(int fromSt, int toSt)
      {
      int[] r = null;
      for (int t = 0; fromSt != toSt && t < size(); t++)
        {
        if (isArrange(t) == 0 || isTestRun(t) != 0)
          continue;
        byte f = 0;
        for (int j = 1; j <= DIA_LEN; j++)
          {
          int fo = m_aDiaFo[t * DIA_LEN + (m_DiaIdx[t] + j) % DIA_LEN];
          if (fo < 0)
            continue;
          if (f != 0 && Form.m_st[fo] == toSt)
            {
            r = TUJLib.agg(r, t);
            break;
            }
          if (Form.m_st[fo] == fromSt)
            f = 1;
          }
        }
      return r;
      }

    public static J_String getName(int t)
      {
      int n = 0;
      while (n < NAME_LEN && m_sName[t * NAME_LEN + n] != 0)
        n++;
      return new J_String(m_sName, t * NAME_LEN, n);
      }

    public static int getRSIndex(int t, int car)
      {
      return car >= 0 && car < obj[t].m_rc ? obj[t].m_rs + car : -1;
      }

    public static int getRY(int t, int car)
      {
      return Train_rs.m_ay[obj[t].m_rs + car];
      }

    public static int getRX(int t, int car)
      {
      return Train_rs.m_ax[obj[t].m_rs + car];
      }

    public static int getRZ(int t, int car)
      {
      return Train_rs.m_az[obj[t].m_rs + car];
      }

    /// <summary>
    /// The car's centre: half way to the next car's front, or half a car back along its rail for
    /// the last car. Cars are a fifth of a cell long.
    /// </summary>
    static int[] centre(int t, int car)
      {
      int r = obj[t].m_rs + car;
      if (car + 1 < obj[t].m_rc)
        return new int[] { 0, (Train_rs.m_ay[r] + Train_rs.m_ay[r + 1]) / 2, (Train_rs.m_ax[r] + Train_rs.m_ax[r + 1]) / 2 };
      if (Train_rs.m_ari[r] < 0)
        return new int[] { 0, Train_rs.m_ay[r], Train_rs.m_ax[r] };
      return at(Train_rs.m_ari[r], Math.Max(0, Train_rs.m_arp[r] - car_len() / 2));
      }

    public static int getRCY(int t, int car)
      {
      return centre(t, car)[1];
      }

    public static int getRCX(int t, int car)
      {
      return centre(t, car)[2];
      }

    static int car_len()
      {
      return Sub.m_swa[6] * 4096 / 5;
      }

    static int lenD(int c)
      {
      return Rail.length_cm(c & MASK) * 4096;
      }

    /// <summary>
    /// The point (z,y,x) at offset p along rail code c.
    /// </summary>
    static int[] at(int c, int p)
      {
      int rn = c & MASK;
      long len = Math.Max(1, lenD(c));
      int[] f = { Rail.m_iFZ[rn], Rail.m_iFY[rn], Rail.m_iFX[rn] }, e = { Rail.m_iTZ[rn], Rail.m_iTY[rn], Rail.m_iTX[rn] };
      if ((c & DIR) != 0)
        {
        int[] s = f;
        f = e;
        e = s;
        }
      for (int i = 0; i < 3; i++)
        f[i] += (int)((long)(e[i] - f[i]) * p / len);
      return f;
      }

    /// <summary>
    /// The offset along rail code c of the point (y,x) on it, taken along the rail's longer axis.
    /// </summary>
    static int offset(int c, int y, int x)
      {
      int[] e = at(c, 0), f = at(c, lenD(c));
      int dy = f[1] - e[1], dx = f[2] - e[2];
      return (int)(Math.Abs(dy) > Math.Abs(dx) ? (long)(y - e[1]) * lenD(c) / dy : dx == 0 ? 0 : (long)(x - e[2]) * lenD(c) / dx);
      }

    /// <summary>
    /// The rail code entered at the exit end of c, -1 at a dead end. At a junction the trunk takes
    /// the leg its dia sets for this slot and a leg leads to the trunk; follow, the code of the car
    /// ahead, wins where it is one of the choices.
    /// </summary>
    static int nextRail(int c, int follow)
      {
      int rn = c & MASK;
      int[] p = at(c, lenD(c));
      int[] a = Rail.searchRailEnd(p[0], p[1], p[2]);
      int n = -1, k = 0;
      for (int i = 0; a != null && i < a.Length; i++)
        if (a[i] != rn)
          {
          k++;
          if (n < 0 || a[i] == (follow & MASK))
            n = a[i];
          }
      if (k > 1 && (follow < 0 || n != (follow & MASK)))
        {
        int b = Bunki.searchIndex(p[0], p[1], p[2]);
        int g = Rail.getConnect(rn, 1) < 0 ? Rail.getConnect(rn, 0) : Rail.getConnect(rn, b < 0 ? 0 : Bunki.m_sbaDia[b * 144 + (int)(Sub.m_la[0] / 600000 % 144)] & 1);
        if (g >= 0 && Array.IndexOf(a, g) >= 0)
          n = g;
        }
      if (n < 0)
        return -1;
      return n | (Rail.m_iFY[n] == p[1] && Rail.m_iFX[n] == p[2] ? 0 : DIR);
      }

    /// <summary>
    /// 1 when the head may not enter rail code c: its block is held by another train, or it is
    /// entered at its start F and the signal there is red (signals face F to T only).
    /// </summary>
    static byte blocked(int t, int c)
      {
      int rn = c & MASK, s = (c & DIR) == 0 ? Rail.getSignal(rn) : -1, h = Heisoku.m_ti[Rail.m_iHS[rn]];
      return (byte)(h >= 0 && h != t || s >= 0 && Signal.m_st[s] == 0 ? 1 : 0);
      }

    static int s_c, s_p, s_stop;

    /// <summary>
    /// Walks point (c,p) forward by d into s_c/s_p and returns the distance covered. lead != -1
    /// makes it stop before rails train lead may not enter (s_stop 2); a dead end gives s_stop 1.
    /// </summary>
    static int walk(int c, int p, int d, int follow, int lead)
      {
      int moved = 0;
      s_stop = 0;
      while (true)
        {
        int len = lenD(c);
        if (p + d - moved <= len)
          {
          p += d - moved;
          moved = d;
          break;
          }
        moved += len - p;
        p = len;
        int n = nextRail(c, follow);
        if (n < 0 || lead >= 0 && blocked(lead, n) != 0)
          {
          s_stop = n < 0 ? 1 : 2;
          break;
          }
        c = n;
        p = 0;
        }
      s_c = c;
      s_p = p;
      return moved;
      }

    /// <summary>
    /// Moves the head d forward, stopping where it may not go, and every car after it by the same
    /// distance along the rails the car ahead took.
    /// </summary>
    static int move(int t, int d)
      {
      int r = obj[t].m_rs;
      int moved = walk(Train_rs.m_ari[r], Train_rs.m_arp[r], d, -1, t);
      int stop = s_stop;
      set(r, s_c, s_p);
      for (int i = r + 1; i < r + obj[t].m_rc; i++)
        {
        walk(Train_rs.m_ari[i], Train_rs.m_arp[i], moved, Train_rs.m_ari[i - 1], -1);
        set(i, s_c, s_p);
        }
      s_stop = stop;
      return moved;
      }

    static void set(int r, int c, int p)
      {
      Train_rs.m_ari[r] = c;
      Train_rs.m_arp[r] = p;
      int[] q = at(c, p);
      Train_rs.m_az[r] = q[0];
      Train_rs.m_ay[r] = q[1];
      Train_rs.m_ax[r] = q[2];
      }

    /// <summary>
    /// Walks one car length back from the point, into s_c/s_p (facing back); s_stop 1 when the
    /// rails end first.
    /// </summary>
    static void back(int c, int p)
      {
      int b = walk(c ^ DIR, lenD(c) - p, car_len(), -1, -1);
      if (b < car_len())
        s_stop = 1;
      }

    /// <summary>
    /// The rail code under the rear end of the last car.
    /// </summary>
    static int tail(int t)
      {
      int r = obj[t].m_rs + obj[t].m_rc - 1;
      back(Train_rs.m_ari[r], Train_rs.m_arp[r]);
      return s_c;
      }

    /// <summary>
    /// Lays the train with its head at (c,p); 0 when the rails end or another train's block lies
    /// under it.
    /// </summary>
    static byte lay(int t, int c, int p)
      {
      int r = obj[t].m_rs, n = obj[t].m_rc;
      int[] cs = new int[n + 1], ps = new int[n + 1];
      cs[0] = c;
      ps[0] = p;
      for (int i = 1; i <= n; i++)
        {
        back(cs[i - 1], ps[i - 1]);
        if (s_stop != 0)
          return 0;
        cs[i] = s_c ^ DIR;
        ps[i] = lenD(s_c) - s_p;
        }
      for (int i = 0; i <= n; i++)
        {
        int h = Heisoku.m_ti[Rail.m_iHS[cs[i] & MASK]];
        if (h >= 0 && h != t)
          return 0;
        }
      for (int i = 0; i < n; i++)
        set(r + i, cs[i], ps[i]);
      occupy(t, t);
      return 1;
      }

    /// <summary>
    /// Turns the train back where it stands: each car's new front is the rear it had, and the
    /// cars are listed from the new head.
    /// </summary>
    static void turn(int t)
      {
      int r = obj[t].m_rs, n = obj[t].m_rc;
      int[] cs = new int[n], ps = new int[n];
      back(Train_rs.m_ari[r + n - 1], Train_rs.m_arp[r + n - 1]);
      cs[0] = s_c;
      ps[0] = s_p;
      for (int i = 1; i < n; i++)
        {
        cs[i] = Train_rs.m_ari[r + n - i] ^ DIR;
        ps[i] = lenD(cs[i]) - Train_rs.m_arp[r + n - i];
        }
      for (int i = 0; i < n; i++)
        set(r + i, cs[i], ps[i]);
      m_di[t] ^= 1;
      }

    /// <summary>
    /// Writes v into Heisoku.m_ti for the blocks under train t; -1 frees only blocks t holds.
    /// </summary>
    static void occupy(int t, int v)
      {
      for (int k = 0; k <= obj[t].m_rc; k++)
        {
        int c = k < obj[t].m_rc ? Train_rs.m_ari[obj[t].m_rs + k] : tail(t);
        int b = Rail.m_iHS[c & MASK];
        if (v >= 0 || Heisoku.m_ti[b] == t)
          Heisoku.m_ti[b] = (short)v;
        }
      }

    static int weekMs()
      {
      return (int)(Sub.m_la[0] % 604800000);
      }
  }
