/*
 * Holds the canvas-wide state of this partial class: window handles, command and display flags,
 * cursor, camera and mouse coordinates, 3D primitives and textures, plus a set of numeric and byte
 * helpers. The constructor empties every world table, allocates fixed-size buffers and then loads
 * textures and model data, so those buffers must exist before loading starts. Key input flows from
 * initKey, which fills the mask table, into m_scanKey, which turns raw keypad bits into per-key
 * press and repeat states each frame. RND_get keeps its running state in RND_type and RND_count
 * between calls.
 */
using System;

internal partial class MainCanvas : Canvas
{
	public DJFont m_fontM;
	public DJFont m_fontS;
	public DJFont m_fontT;
	/// <summary>
	/// Together with RND_count, this is the running state that RND_get advances on every call.
	/// RND_type goes up by one each time RND_count leaves 1..2047, and is itself folded back into
	/// 0..4095.
	/// </summary>
	public int RND_type;
	public int RND_count;
	public int m_iState;

	public int m_iWndBG;

	public int m_iWndTitleBG;
	public int m_iWndTitleMenu;
	public int m_iWndTitleHajime;
	public int m_iWndTitleChoMeshSize;
	public int m_iWndTitleChoMapSize;
	public int m_iWndTitleChoTimeScale;
	public int m_iWndTitleSonotaA;
	public int m_iWndTitleSonotaB;
	public int m_iWndTitleLogin;

	public int m_iWndCmd;
	public int m_iWndCRail;
	public int m_iWndCRSecchi;
	public int m_iWndCRKouka;
	public int m_iWndCRKFusetsu;
	public int m_iWndCTrain;
	public int m_iWndCStation;
	public int m_iWndCSignal;
	public int m_iWndCProp;
	public int m_iWndCPBuild;
	public int m_iWndCRoad;
	public int m_iWndCFunc;
	public int m_iWndCInfo;

	public int m_iWndCFCPut;
	public int m_iWndCFCBalance;
	public int m_iWndCFCScreen;
	public int m_iWndCFCFont;
	public int m_iWndCFCGrid;
	public int m_iWndCFCCursor;
	public int m_iWndCFCEtc;
	public int m_iWndCFCGround;
	public int m_iWndCFCInit;
	public int m_iWndCFCRRate;
	public int m_iWndCFCSketch;
	public int m_iWndCFCCSV;
	public int m_iWndCFCDXF;
	public int m_iWndCFCXML;

	public int m_iWndAssets;
	public int m_iWndIncome;
	public int m_iWndAccount;
	public int m_iWndSystem;
	public int m_iWndRailTyp;

	public int m_iWndDate;
	public int m_iWndFund;
	public int m_iWndTime;
	public int m_iWndMsg;

	public int m_iWndCoordinateM;
	public int m_iWndCoordinateR;
	public int m_iWndCoordinateH;

	public int m_iWndPointCmd;
	public int m_iWndBunkiDia;
	public int m_iWndFormCmd;
	public int m_iWndFormDia;
	public int m_iWndFormState;
	public int m_iWndFormAssets;
	public int m_iWndForm_p;

	public int m_iWndStationName;
	public int m_iWndStationNameS;
	public int m_iWndStationCmd;
	public int m_iWndStationWait;
	public int m_iWndStationState;
	public int m_iWndStation_p;

	public int m_iWndTrainCmd;
	public int m_iWndTrainPrm;
	public int m_iWndTrainNameA;
	public int m_iWndTravelerCmd;
	public int m_iWndTravelerPrm;
	public int m_iWndCarCmd;
	public int m_iWndCarPrm;
	public int m_iWndTrainState;
	public int m_iWndTrainStateB;
	public int m_iWndTrainStateC;
	public int m_iWndTrainPassenger;
	public int m_iWndDriveStateA;
	public int m_iWndDiaM;
	public int m_iWndDiaTime;
	public int m_iWndCost;

	public int m_iWndTrainList;
	public int m_iWndRank;
	public int m_iWndYesNo;
	public int m_iWndBuyTrainList;
	public int m_iWndBuyTrainPrm;
	public int m_iWndBuyTrOld;
	public int m_iWndEntryCmd;
	public int m_iWndChoice;

	public int m_iMsgWait;
	public int m_iAccountWait;

	public byte m_bRepaint;
	public int m_bPaint;
	public int m_bNextFrame;
	public int m_bWaitNF;
	public byte m_bWaitingPaint;
	public int m_bSend;
	public int m_bLogin;
	public static int m_b2IME;
	public J_String m_sNickName;
	public int m_iFileSize;

	public int m_iWaitPassenger;

	public int m_iIdx;
	public Traveler m_oTraveler;

	public int m_iRailSpd;
	public int m_iArrowY;
	public int m_iArrowX;
	public int m_iArrowR;

	public int m_bCmd;
	public int m_bCCost;
	public int m_bCRail;
	public int m_bCRSecchi;
	public int m_bCRKouka;
	public byte m_bCRMorido;
	public byte m_bCRTunnel;
	public int m_bCRKFusetsu;
	public int m_bCStation;
	public int m_bCTrain;
	public int m_bCSignal;
	public int m_bCProp;
	public int m_bCRoad;
	public int m_bCFunc;
	public int m_bCInfo;
	public int m_bCPBuild;

	public int m_bCFCPut;
	public int m_bCFCBalance;
	public int m_bCFCScreen;
	public int m_bCFCFont;
	public int m_bCFCGrid;
	public int m_bCFCCursor;
	public int m_bCFCEtc;
	public byte m_bCFCGround;
	public byte m_bCFCInit;
	public byte m_bCFCRRate;
	public byte m_bCFCSketch;
	public byte m_bCFCCSV;
	public byte m_bCFCDXF;
	public byte m_bCFCXML;
	public int m_bCStatus;
	public int m_bCSystem;
	public byte m_bCTravList;

	public int m_bAccount;
	public int m_bRailTyp;
	public byte m_bWndChoice;

	public int m_iCmdNow;
	public int m_iCmdPrm;

	public int m_bCursorM;
	public int m_bCursorR;

	public int m_iYesNoY;

	public int m_iSubCmdPos;

	public long m_sqwCost;

	public int m_iFZ;
	public int m_iFY;
	public int m_iFX;

	public int m_iFCY;
	public int m_iFCX;

	public int m_iNZ;
	public int m_iNY;
	public int m_iNX;

	public int m_iVV;
	public int m_iVH;
	public int m_iVR;
	public int m_iVA;

	public int m_iFT;

	public int m_iDia;
	public int m_bBunkiDia;
	public int m_bBunkiCmd;

	public int m_bFormDia;
	public int m_bFormCmd;

	public int m_bStation;

	public int m_bTrainCmd;
	public int m_bTravelerCmd;
	public int m_bCarCmd;

	public long m_lAssetsT;
	public int m_bBuyTrain;
	public int m_bBuyTrainList;
	public int m_bBuyTrainPrm;

	public int m_bYesNo;

	public int m_iDiaPos;
	public int m_iDiaPF;
	public int m_iDiaPS;

	public int m_bDiaC;
	public int m_iDiaCmd;
	public int m_iTrainIdx;

	public int m_bTrainLock;
	public int m_bTravelerLock;
	public int m_bCarLock;

	public int m_iTrainView;
	public int m_bTravelerView;
	public int m_bCarView;
	public int m_bDrive;
	public int m_b3DView;
	public int m_iDriveAN;
	public int m_iDriveHandle;
	public int m_iDriveSpeed;
	public int m_iDriveMaxSpeed;
	public int m_iTrainC;
	public int m_iTrainS;
	public int m_bTrain;

	public uint m_dwCount;

	public int m_iBeforeSecond;
	public int m_iBeforeMinute;
	public int m_iBeforeHour;
	public int m_iBeforeDay;
	public int m_iBeforeMonth;
	public int m_iBeforeYear;

	public int m_iBuyTrain;
	public int m_iBuyTrainCom;
	public int m_iBuyTrainClr;
	public int m_iBuyTrainC;
	public int m_iBuyTrainS;
	public int m_iBuyTrainP;

	public uint m_dwLastRefresh;

	public long m_lSaveDT;

	public int m_iNextCount;
	public int m_iScanKeyCount;

	public byte m_bPutMap;
	public byte m_bPutRail3D;
	public byte m_bPutDateTime;
	public int m_iPutRailFZ;
	public int m_iPutRailFY;
	public int m_iPutRailFX;
	public int m_iPutRailTZ;
	public int m_iPutRailTY;
	public int m_iPutRailTX;
	public int m_iPutRailCol;

	public int m_bPutSketch;
	public byte m_bPutSBMP;
	public byte m_bPutSXMLR;
	public byte m_bPutSXMLW;
	public byte m_bPutTrainStC;
	public int m_iPutTrainStC;

	public int m_iSumHouseLv;
	public int m_iSumOfficeLv;

	public int m_iTakeTrainNum;
	public int[] m_iaTakeTrain;

	public long m_lSCY;
	public long m_lSCX;
	public long m_lMCZ;
	public byte m_bWM_TIMER;

	public uint m_dwPaintTime;
	public int m_iCapitalState;
	public byte m_bAnyKey;
	public byte m_bRailGrid;
	public byte m_bNoPutMap;

	public int m_iPutChar;
	public byte m_bRenewPutArea;

	public int m_iPFY;
	public int m_iPFX;
	public int m_iPTY;
	public int m_iPTX;
	public byte m_bLoad;
	public sbyte[] m_sbaSelectRegion;

	public int[] m_iaRailList;
	public int[] m_iaMeshList;
	public int[] m_iaTrainPassenger;
	public int[] m_iaUseMesh;

	public int[] m_iaChoiceWnd;

	public sbyte[] m_sbaDiaForm;
	public sbyte[] m_sbaDiaBunki;

	//D3D
	public Transform m_trans;
	public Primitive m_prCursorRA;
	public Primitive m_prCursorRB;
	public Primitive m_prCursorRW;
	public Group m_grCursorR;
	public Primitive m_prCursorMA;
	public Primitive m_prCursorMB;
	public Primitive m_prCursorMW;
	public Group m_grCursorM;
	public Primitive m_prCursorMouse;
	public Primitive m_prArrow;
	public Primitive m_prSelectRegion;
	public Primitive m_prGrid;
	public Primitive m_prSea;
	public Primitive m_prPlatform;
	public Primitive m_prPfPillar;
	public Primitive m_prYard;
	public Primitive m_prYdPillar;
	public Primitive []m_praTrain;
	public Primitive m_prTrainT;
	public Primitive m_prRail1;
	public Primitive m_prRail2;
	public Primitive m_prRailE;
	public Primitive m_prRailH;
	public Primitive m_prRailT;
	public Primitive m_prPier;
	public Primitive m_prAntenna;
	public Primitive m_prSignalW;
	public Primitive m_prSignalG;
	public Primitive m_prSignalR;
	public Primitive m_prSky;
	public Primitive[] m_praGroundN;
	public Primitive[] m_praGroundP;

	public int[] m_iaGroundID;

	public Group[] m_graDraw;
	public int[] m_iaDraw;
	public uint[] m_uiDrawDL;

	public ModelData[] m_mda;
	public uint[] m_uiaGroundP_DL;
	public byte[] m_baGroundP_DL;
	public Primitive m_prPoleH;
	public Primitive m_prPoleL;
	public Primitive m_prPeople;
	public Primitive m_prCar;
	public Group []m_graTrain;
	public Group m_grRailG;
	public Group m_grRailE;
	public Group m_grRailH;
	public Group m_grRailT;
	public Model m_moRoadH;
	public Model m_moRoadL;
	public Model m_moRoadT;
	public Model m_moRoadC;
	public Texture[] m_texMain;
	public Texture []m_texTrain;
	public InputStream[] m_isBMP;
	public int[] m_iaTrainClr;
	public byte m_bBuNorNow;

	//Plugin
	public Model[] m_modelPlugin;
	public int[] m_iMPHL;
	public int[] m_iMPOL;
	public int m_iMPCnt;
	public Object3D[] m_texPlugin;

	public int m_iMouseY;
	public int m_iMouseX;
	public int m_iMouseL;
	public int m_iMouseLY;
	public int m_iMouseLX;
	public int m_iMouseLRCY;
	public int m_iMouseLRCX;
	public long m_lMouseLMY;
	public long m_lMouseLMX;
	public long m_lMouseLMCY;
	public long m_lMouseLMCX;
	public int m_iMouseR;
	public int m_iMouseM;
	public int m_iMouseWheel;
	public byte m_bMouseMove;
	public int m_bMouseClick;
	public int m_bCursorMap;

	public int m_i3DView;
	public short[] m_swa3DView;
	public unsafe HBITMAP__* m_hBMP;
	public int m_iBMPWidth;
	public int m_iBMPHeight;

	public int[] m_iaSketchR;
	public int[] m_iaSketchW;
	public int m_iBlockSize;

	public int m_iDiaSizeY;
	public int m_iDiaSizeX;

	/// <summary>
	/// Scratch arrays that the constructor sizes at 28, 10, 24 and 20 entries and passes to
	/// Sub.create.
	/// </summary>
	public sbyte[] m_sba;
	public short[] m_swa;
	public int[] m_sdwa;
	public long[] m_la;

	public int[] m_sdwaMapIdx;
	public int[] BuyTrainClr;
	public sbyte[] LoginID;
	public sbyte[] LoginPass;
	public sbyte[] Plugin;
	public sbyte m_sbVer;

	public readonly J_String m_sCopyData = new J_String();

	public readonly J_String m_sCSV = new J_String();
	public readonly J_String m_sDXF = new J_String();
	public readonly J_String m_sXML = new J_String();
	public readonly TUGrph m_tug = new TUGrph();

	public override unsafe void processIMEEvent(sbyte* s)
	{
		// Stores the incoming IME text, then sets the shared static m_b2IME to 3.
		m_sIME.op_Assign(s);
		m_b2IME = 3;
	}

	public void initKey()
	{
		// Entry n becomes m_iaKA[n], which m_scanKey tests against getKeypadState for key slot n.
		// The order therefore fixes which slot in m_swaKey and m_sbaKey each key uses.
		int[] keyMasks =
		{
			0x20000, 0x80000, 0x10000, 0x40000, 0x100000,
			0x200001, 0x400, 0x800, 0x200000, 0x400000,
			0x1, 0x2, 0x4, 0x8, 0x10,
			0x20, 0x40, 0x80, 0x100, 0x200
		};
		// Must run before m_scanKey, which reads exactly 20 mask entries.
		for (int n = 0; n < keyMasks.Length; n++)
		{
			m_iaKA[n] = keyMasks[n];
		}
	}

	public byte initFont()
	{
		// A zero-sized frame makes this return 0 without loading any font, so callers can retry
		// later. A return of 1 means all three fonts were set.
		if (Frame.getHeight() == 0 || Frame.getWidth() == 0)
		{
			return 0;
		}
		m_fontM = DJFont.getFont(0x70100200, 3, 4);
		m_fontS = DJFont.getFont(0x70100100, 3, 4);
		m_fontT = DJFont.getFont(0x70100400, 3, 4);
		return 1;
	}

	/// <summary>
	/// Per-key state machine driven by the milliseconds elapsed since the last scan. m_sbaKey[n]
	/// ends as 1 on the first frame of a press, 2 on a repeat, and 0 otherwise. m_swaKey[n] counts
	/// held time upward and released time downward. The raw keypad bits are returned unchanged.
	/// </summary>
	public int m_scanKey(int ms)
	{
		int keys = getKeypadState();
		for (int n = 0; n < 20; n++)
		{
			if ((keys & m_iaKA[n]) == 0)
			{
				// On the first released frame a positive hold counter resets to 0; after that the
				// counter goes negative.
				if (m_swaKey[n] > 0)
				{
					m_swaKey[n] = 0;
				}
				else
				{
					// The subtraction is capped so the counter stops at -32768 instead of wrapping
					// the short. For example, -32760 with ms 16 subtracts min(16, 8) and lands on
					// -32768.
					m_swaKey[n] = (short)(m_swaKey[n] - Math.Min(ms, m_swaKey[n] + 32768));
				}
				m_sbaKey[n] = 0;
			}
			else if (m_sbaKey[n] == 0 && m_swaKey[n] <= 0)
			{
				m_sbaKey[n] = 1;
				m_swaKey[n] = (short)ms;
			}
			else
			{
				m_swaKey[n] = (short)(m_swaKey[n] + ms);
				// Repeat timing: at 16 ms per scan, the counter climbs from 16 and fires state 2
				// once it reaches 192. It is then reset to 160, so later repeats come every 32 ms
				// while the key stays down.
				if (m_swaKey[n] < 192)
				{
					m_sbaKey[n] = 0;
				}
				else
				{
					m_sbaKey[n] = 2;
					m_swaKey[n] = 160;
				}
			}
		}
		return keys;
	}

	public int m_strlen(sbyte[] s)
	{
		int len = 0;
		// Stops at the first zero byte or at the array end, so an array without a terminator
		// yields its full Length.
		while (len < s.Length && s[len] != 0)
		{
			len++;
		}
		return len;
	}

	public int RND_get(int n)
	{
		// RND_count is folded back with % when it falls outside 1..2047, and RND_type advances,
		// giving a fresh sequence. The C# remainder keeps the sign, so a negative count stays
		// negative.
		if (RND_count < 1 || RND_count > 2047)
		{
			RND_count = RND_count % 2047;
			RND_type++;
		}
		if (RND_type < 0 || RND_type > 4095)
		{
			RND_type = RND_type % 4095;
		}
		RND_count++;
		// Trace with RND_type 0, RND_count 1 and n 10: the count becomes 2, the value is
		// 1561650090 / 2 = 780825045, the count becomes 12, and the result is 5.
		int value = (1561650090 - RND_type) / RND_count;
		RND_count += n;
		// n of zero throws DivideByZeroException. For positive n the result lies in 0..n-1.
		return value % n;
	}

	public int abs(int n)
	{
		return n > 0 ? n : -n;
	}

	public int getKeta(long n)
	{
		if (n < 0L)
		{
			n = -n;
		}
		int keta = 1;
		// Counts decimal digits, capped at 12. For example, 12345 passes the limits 10, 100, 1000
		// and 10000, giving 5, and 0 gives 1.
		for (long limit = 10L; keta < 12 && n >= limit; limit *= 10L)
		{
			keta++;
		}
		return keta;
	}

	public int getKeta(int n)
	{
		// The value is widened before getKeta negates it, so int.MinValue yields 10 digits instead
		// of overflowing.
		return getKeta((long)n);
	}

	public int getSign(int n)
	{
		if (n > 0)
		{
			return 1;
		}
		if (n < 0)
		{
			return -1;
		}
		return 0;
	}

	public int countBitByte(int a)
	{
		int count = 0;
		// Only the low eight bits are examined, so 0x1FF counts 8.
		for (int bit = 1; bit <= 128; bit <<= 1)
		{
			if ((a & bit) == bit)
			{
				count++;
			}
		}
		return count;
	}

	public int getKetaHex(long n)
	{
		if (n < 0L)
		{
			n = -n;
		}
		int keta = 1;
		// Hex digit count, capped at 8: 255 gives 2 and 256 gives 3.
		for (long limit = 16L; keta < 8 && n >= limit; limit *= 16L)
		{
			keta++;
		}
		return keta;
	}

	public int pow_2(int n)
	{
		int value = 1;
		// Doubles n times, so n of 0 or less returns 1. Results fit in int only for n up to 30;
		// pow_2_SQWORD is the long version.
		while (--n >= 0)
		{
			value *= 2;
		}
		return value;
	}

	public long pow_2_SQWORD(int n)
	{
		long value = 1L;
		while (--n >= 0)
		{
			value *= 2L;
		}
		return value;
	}

	public long pow_2_8(int n)
	{
		// Fixed-point power with 256 standing for 1. Each step of 8 in n doubles the base, and n %
		// 8 picks a multiplying fraction between 1 and 2. For example, n 8 gives 512.
		long baseValue = pow_2_SQWORD(n / 8) * 256L;
		// Any negative n reaches the default case with a base of 256, because n / 8 truncates
		// toward zero and pow_2_SQWORD returns 1 for n of 0 or less.
		switch (n % 8)
		{
			case 1: return baseValue * 253L / 232L;
			case 2: return baseValue * 44L / 37L;
			case 3: return baseValue * 83L / 64L;
			// n 12 gives 512 * 239 / 169 = 724 after integer division.
			case 4: return baseValue * 239L / 169L;
			case 5: return baseValue * 128L / 83L;
			case 6: return baseValue * 37L / 22L;
			case 7: return baseValue * 255L / 139L;
			default: return baseValue;
		}
	}

	public long pow_2_16(int n)
	{
		float factor = 1f;
		if ((n & 1) != 0)
		{
			factor = 1.0442737f;
		}
		// Halves n for pow_2_8 and scales odd n by one extra fixed factor. For example, n 25 gives
		// 724 * 1.0442737, truncated to 756.
		return (long)((double)(float)pow_2_8(n / 2) * (double)factor);
	}

	public void setABit(sbyte[] asb, int ib, int d)
	{
		// Bit ib lives in byte ib / 8 at position ib % 8, so ib 10 addresses byte 1 with mask 4.
		int idx = ib / 8;
		int mask = 1 << ib % 8;
		// Subtraction binds tighter than &, so this keeps every bit except the target one,
		// clearing it.
		asb[idx] = (sbyte)(asb[idx] & 255 - mask);
		// d is expected to be 0 or 1. A larger d would OR in mask * d and set neighbouring bits.
		asb[idx] = (sbyte)(asb[idx] | mask * d);
	}

	public void setSByteA(sbyte[] a, int off, int len, J_String s)
	{
		sbyte[] src = s.getBytes();
		// Writes up to len bytes from index off, stopping early at the array end. Positions past
		// the source text are zero-filled. With off 2, len 4 and source "ab", a[2..5] becomes
		// 'a','b',0,0; a source that fills len leaves no zero.
		for (int n = 0; n + off < a.Length && len > 0; n++, len--)
		{
			a[n + off] = n < src.Length ? src[n] : (sbyte)0;
		}
	}

	public void setSByteA(sbyte[] a, J_String s)
	{
		// The length of 65535 lets the copy run to the array end, so arrays up to that size
		// receive the text plus trailing zeros.
		setSByteA(a, 0, 65535, new J_String(s));
	}

	public sbyte[] toASBFromABit(sbyte[] asb, int i, int n)
	{
		// Expands n bytes starting at asb[i] into n * 8 entries of 0 or 1, lowest bit first. For
		// example, 5 becomes 1,0,1,0,0,0,0,0.
		sbyte[] bits = new sbyte[n * 8];
		for (int k = 0; k < n; k++)
		{
			toASBFromBit(bits, k * 8, asb[k + i]);
		}
		return bits;
	}

	public void toASBFromBit(sbyte[] asb, int i, int bt)
	{
		for (int k = 0; k < 8; k++)
		{
			asb[i + k] = (sbyte)toBitFromByte(bt, k);
		}
	}

	public int toBitFromByte(int bt, int i)
	{
		int mask = 1 << i;
		// Dividing the masked value by the mask turns a set bit into 1 and a clear bit into 0.
		return (bt & mask) / mask;
	}

	public J_String toString(sbyte[] a)
	{
		// Only the bytes before the first zero become part of the string.
		return new J_String(a, 0, m_strlen(a));
	}

	public static unsafe int openFile(sbyte* fn, sbyte* filter)
	{
		// Forwards to the full overload with the fixed values 260u, 0u and 0 for the remaining
		// arguments.
		return openFile(fn, filter, 260u, 0u, 0);
	}

	public MainCanvas() : base()
	{
		TUWnd2.init();
		// These four scratch arrays are created first because Sub.create receives them.
		m_sba = new sbyte[28];
		m_swa = new short[10];
		m_sdwa = new int[24];
		m_la = new long[20];
		Sub.create(m_sba, m_swa, m_sdwa, m_la);
		// Starts a map with the bounds 0, 0, 100, 100, then resets each world table to empty
		// through init or resize(0).
		Map.init(0, 0, 100, 100);
		Crossing.init(0);
		Building.init();
		Station.resize(0);
		StBuild.resize(0);
		FoBuild.resize(0);
		Form.resize(0);
		Train_rs.resize(0);
		Train.init();
		Antenna.resize(0);
		Rail.resize(0);
		Property.resize(0);
		Building.resize(0);
		Heisoku.resize(0);
		Signal.resize(0);
		RoadExtend.resize(0);
		Bunki.init(4096);
		Block.init(0);
		Route.resize(0);
		Transfer.resize(0);
		Destination.resize(0);
		Traveler.resize(0);
		BuyTrainClr = new int[47];
		LoginID = new sbyte[15];
		LoginPass = new sbyte[15];
		Plugin = new sbyte[128];
		m_sdwaMapIdx = new int[0];
		m_sbaSelectRegion = new sbyte[0];
		// Caps of 30 trains and 50 stations are set once the tables are empty.
		Train.m_max = 30;
		Station.m_max = 50;
		m_sbaDiaForm = new sbyte[144];
		m_sbaDiaBunki = new sbyte[144];
		// m_isBMP and m_texMain must be allocated here, before readTexture reads and fills them.
		m_isBMP = new InputStream[9];
		m_texMain = new Texture[6];
		m_texTrain = new Texture[0];
		m_iaTrainClr = new int[0];

		// Put3D is set up and the plugin slots are allocated before textures and model data load.
		Put3D.init(800, 0, 1);
		m_texPlugin = new Object3D[1024];
		readTexture();
		loadModelData();

		// These two scratch defaults are written only after loading has finished.
		m_sba[5] = 2;
		m_swa[7] = 50;
	}

	public void readTexture()
	{
		// After readBMP runs, the first six streams in m_isBMP become the six m_texMain textures;
		// the other three stream slots are not read here.
		readBMP();
		for (int n = 0; n < 6; n++)
		{
			// An IOException on one stream is swallowed and leaves that texture slot null while
			// the loop continues. Other exception types still propagate.
			try
			{
				m_texMain[n] = Object3D.createInstance(m_isBMP[n]);
			}
			catch (System.IO.IOException e)
			{
			}
		}
	}
}
