partial class MainCanvas : Canvas {

	/// <summary>
	/// Prepares a loaded or new game for play. It resets ground IDs and the building draw list,
	/// totals train values into m_lAssetsT, and caps the four pool sizes. When m_sXML is set it
	/// scatters random buildings, loads the terrain, rail and station files, and switches to the 3D
	/// view. It ends in state 15 if m_la[0] is still below 7808400000 (createScenario then runs),
	/// otherwise in state 16.
	/// </summary>
	public unsafe void startGame_main2 () {
		clearGroundID () ;
		Building.clearDL () ;
		if (m_sba [5] > 2) {
			this.setPrimitiveBuilding (1) ;
		} else {
			this.setPrimitiveBuilding (0) ;
		}
		this.initTimeScale () ;
		// The total is rebuilt from zero, summing getValue at the current getYM for every valid
		// train slot.
		m_lAssetsT = 0 ;
		for (int i = Train.size () - 1 ; i >= 0 ; i--) {
			if (Train.isValid (i) != 0) {
				m_lAssetsT += Train.getValue (i, this.getYM ()) ;
			}
		}
		// Maps with m_my 256 get 7000 slots for Route, Traveler, Transfer and Destination; any
		// other height gets 32768 for all four.
		if (Map.m_my == 256) {
			Route.m_max = 7000 ;
			Traveler.m_max = Route.m_max ;
			Transfer.m_max = Traveler.m_max ;
			Destination.m_max = Transfer.m_max ;
		} else {
			Traveler.m_max = 32768 ;
			Route.m_max = Traveler.m_max ;
			Transfer.m_max = Route.m_max ;
			Destination.m_max = Transfer.m_max ;
		}
		// These resizes only shrink; arrays already no longer than the new maximum are left as
		// they are.
		if (Destination.m_swaP.Length > Destination.m_max) {
			Destination.resize (Destination.m_max) ;
		}
		if (Transfer.m_swaP.Length > Transfer.m_max) {
			Transfer.resize (Transfer.m_max) ;
		}
		if (Route.m_sw.Length > Route.m_max) {
			Route.resize (Route.m_max) ;
		}
		Crossing.setRoadCrossingAll () ;
		this.renewBlockSize (0) ;
		this.putDT () ;
		this.putBalanceName () ;
		this.setFund () ;
		if (m_sXML.length () != 0) {
			// Two random passes. With m_swa[0] = m_swa[1] = 256 the first makes 65536/200 = 327
			// attempts and the second 65536/5000 = 13. If RND_get(n) yields 0..n-1, the first type
			// is 25, 26, 37 or 38 (two house and two office types per isHouse/isOffice), and the
			// second is any of 25..48.
			for (int i = m_swa [0] * m_swa [1] / 200 - 1 ; i >= 0 ; i--) {
				this.constructBuilding (this.RND_get (m_swa [0]), this.RND_get (m_swa [1]), this.RND_get (2) + 25 + this.RND_get (2) * 12, -1) ;
			}
			for (int i = m_swa [0] * m_swa [1] / 5000 - 1 ; i >= 0 ; i--) {
				this.constructBuilding (this.RND_get (m_swa [0]), this.RND_get (m_swa [1]), this.RND_get (24) + 25, -1) ;
			}
			this.loadTopogr (m_sXML._toCP (), 0) ;
			if (m_sDXF.length () != 0) {
				this.loadRail (m_sDXF._toCP ()) ;
			}
			if (m_sCSV.length () != 0) {
				this.loadStation (m_sCSV._toCP ()) ;
			}
			// View flags are set before to3D; m_swa[2] = 10 is the zoom step that renewBlockSize
			// and setPutArea read.
			m_b3DView = 1 ;
			m_swa [2] = 10 ;
			m_bCursorR = 0 ;
			m_sba [9] = 0 ;
			m_bPutDateTime = 0 ;
			this.to3D () ;
		}
		if (7808400000 - m_la [0] > 0) {
			m_iState = 15 ;
		} else {
			m_iState = 16 ;
		}
		m_bRepaint = 1 ;
	}
	/// <summary>
	/// Called repeatedly while in state 15. Each pass of the loop measures what remains until
	/// m_la[0] reaches 7808400000 and takes d = remaining/86400000 - 32. When d differs from
	/// m_iIdx, it stores d, asks for a repaint and returns, so progress is shown once per change of
	/// d. Otherwise it runs nextFrame with a fortieth of the remaining amount, capped at 86400000
	/// (2160000 at most). The funding step runs only after the loop condition finally fails.
	/// </summary>
	public void createScenario () {
		for (long times ; (times = 7808400000 - m_la [0]) > 0 ; ) {
			int d ;
			if (m_iIdx != (d = (int) (times / 86400000) - 32)) {
				m_iIdx = d ;
				this.callPaint () ;
				return ;
			} else {
				this.nextFrame ((int) ((times >= 86400000 ? 86400000 : times)/40), 1) ;
			}
		}
		// m_sba[6] = 0 gives 400000, and 1 gives 100000.
		this.setFund (400000 - m_sba [6]*300000) ;
		m_iAccountWait = 0 ;
		m_bAccount = 0 ;
		m_bCStatus = 0 ;
		m_iState = 16 ;
		m_bRepaint = 1 ;
	}

	public void startGame_main3 () {
		Rail.renewPutList () ;
		// State 17 is the running state; prePaint only rebuilds the put area in it.
		m_iState = 17 ;
		this.wm_size () ;
		m_iNextCount = 0 ;
		m_dwLastRefresh = Module1.timeGetTime () ;
		// m_iVA starts at 8000 when m_sba[5] is 2 or more, otherwise at 0.
		if (m_sba [5] >= 2) {
			m_iVA = 8000 ;
		} else {
			m_iVA = 0 ;
		}
	}
    /// <summary>
    /// Applies the zoom step a to m_swa[2] and recomputes m_iBlockSize so that the point at
    /// m_sdwa[13]/[14] stays at the same screen position. Returns 1 in three cases: the block size
    /// changed, a &gt; 0 while the size sits at its floor c, or the zoom is pinned at 116 with
    /// m_sba[5] &gt; 1. Otherwise it returns 0.
    /// </summary>
    public byte renewBlockSize (int a) {
		int b, c, d;
		
		if (m_swa [0] == 0) {
			return 0 ; // null
		}
		// The diagram cell size is the smaller of height/106 and width/80. For an 800x600 frame
		// that is min(5, 10) = 5.
		if (Frame.getHeight () / 106 < Frame.getWidth () / 80) {
			d = Frame.getHeight () / 106;
		} else {
			d = Frame.getWidth () / 80;
		}
		m_iDiaSizeX = d ;
		m_iDiaSizeY = d ;
		if (Frame.getHeight () < Frame.getWidth ()) {
			b = Frame.getHeight () ;
		} else {
			b = Frame.getWidth () ;
		}
		// A zero-sized frame stops here, before b is used as a divisor or as a size.
		if (b == 0) {
			return 0 ; // null
		}
		int oldSize, sy, sx;
		oldSize = m_iBlockSize ;
		m_swa [2] += (short) a ;
		// Zoom is clamped to at least 3, and to at most 116 only when m_sba[5] > 1.
		if (m_swa [2] <= 3) {
			m_swa [2] = 3 ;
		}
		if (m_swa [2] > 116 && m_sba [5] > 1) {
			m_swa [2] = 116 ;
		}
		if (2 > b / m_swa [0]) {
			c = 2 ;
		} else {
			c = b / m_swa [0] ;
		}
		sy = this.getSYfromRY (m_sdwa [13]) ;
		sx = this.getSXfromRX (m_sdwa [14]) ;
		// Block size is b*8/zoom/10, but never below c = max(2, b/m_swa[0]). For b = 600 and zoom
		// 10 that is 48; with m_swa[0] = 256, c = 2, so 48 stands.
		if (b * 8 / m_swa [2] / 10 > c) {
			m_iBlockSize = b * 8 / m_swa [2] / 10 ;
		} else {
			m_iBlockSize = c ;
		}
		// The cursor's screen position is measured before and after the size change. The shift in
		// pixels is converted back to map units and added to the centre, cancelling the drift.
		// m_la keeps a ×1000 copy of the centre.
		m_sdwa [15] = m_sdwa [15] + (this.getSYfromRY (m_sdwa [13]) - sy) * m_swa [6] / m_iBlockSize ;
		m_sdwa [16] = m_sdwa [16] + (this.getSXfromRX (m_sdwa [14]) - sx) * m_swa [6] / m_iBlockSize ;
		m_la [15] = m_sdwa [15] * 1000 ; m_la [16] = m_sdwa [16] * 1000 ;
		if (a > 0) {
			this.clearGroundID () ;
		}
		
		if (oldSize == m_iBlockSize && (m_iBlockSize != c || a <= 0) && (m_swa [2] != 116 || m_sba [5] <= 1)) {
			return 0 ; // null
		}
		return 1 ; // true
	}
    public void renewDiaPos () {
		m_iDiaPos = this.getDiaTime () ;
	}
    /// <summary>
    /// Without force, it proceeds only when RND_get returns 0, a chance that falls as the block
    /// count m_iBY*m_iBX grows. With force, it retries renewDestination_main until one destination
    /// is removed, with no limit on attempts.
    /// </summary>
    public void renewDestination (byte force) {
		if (force == 0 && this.RND_get (2686321 / (Sub.m_iBY * Sub.m_iBX)) > 0) {
			return ;
		}
		for ( ;  ; ) {
			if (this.renewDestination_main() != 0 || force == 0) {
				break ;
			}
		}
	}
/// <summary>
/// Picks a random block and one of its two destination slots, then deletes that destination from
/// both Destination and the block. Returns 0 without change when the slot is empty (negative) or a
/// traveler still uses it.
/// </summary>
public byte renewDestination_main () {
		int d ;
		d = Sub.m_iBY * Sub.m_iBX ;
		int bl ;
		bl = this.RND_get (d) ;
		checkMapVal (bl) ;
		int di;
		di = Block.getDestination (bl, this.RND_get (2)) ;
		if (di < 0) {
			return 0 ; // null
		}
		if (Traveler.isUseDestination (di) != 0) {
			return 0 ; // null
		}
		Destination.del (di) ;
		Block.eraseDestination (di) ;
		return 1 ; // true
	}
    /// <summary>
    /// Block index of a building's cell is row*m_iBX + column, in blocks of m_bms cells. With m_bms
    /// 8 and m_iBX 32, a building at my 20, mx 50 gives 2*32 + 6 = 70. A negative building index
    /// gives -1.
    /// </summary>
    public int toBl_Bu (int bu) {
		if (bu < 0) {
			return -1 ;
		}
		return Building.obj [bu].m_my / Map.m_bms * Sub.m_iBX + Building.obj [bu].m_mx / Map.m_bms ;
	}
    /// <summary>
    /// Sends up to p travelers from block i over at most 4 rounds, each round subtracting what
    /// createTraveler reports. The block's home destination slot acts as a cooldown when below -1:
    /// a failed creation stores -8, and each call raises it by one and stops. After seven calls it
    /// reaches -1, and a new destination is tried again.
    /// </summary>
    public void departH (int i, int p, int ha) {
		int j, si ;
		for (int c = 0 ; c < 4 && p > 0 ; c++, p -= this.createTraveler (j, p, ha)) {
			if ((j = Block.getDestinationH (i)) < -1) {
				Block.setDestinationH (i, j + 1) ;
				break ;
			}
			if (j < 0) {
				si = Block.getDestinationIdxH (i) ;
				// After the first round, index kinds above 2 end the loop. Kind 3 targets a random
				// house and halves p (plus one); other kinds target a random office.
				if (c > 0 && si > 2) {
					break ;
				}
				int bi;
				if (si == 3) {
					bi = this.rndHouse () ;
					p = p / 2 + 1 ;
				} else {
					bi = this.rndOffice () ;
				}
				// An existing destination toward the target's block is reused; only if none is
				// found is a new one created, from a house inside block i.
				if ((j = this.searchDestinationH (i, this.toBl_Bu (bi))) < 0) {
					if ((j = this.createDestination (this.rndHouse (i), bi, si == 1 ? (byte)1 : (byte)0, ((si == 0) && (Block.isHouse (i) != 0) ? (byte)1 : (byte)0))) < 0) {
						Block.setDestinationH (i, -8) ;
						break ;
					}
					Block.setDestinationH (i, j) ;
				}
			}
			// Destinations without a train halve p plus one, so p = 10 becomes 6. p = 1 stays 1,
			// so halving alone never reaches zero; only the traveler count or the round cap ends
			// the loop.
			if (Destination.isTrain (j) == 0) {
				p = p / 2 + 1 ;
			}
		}
	}
    /// <summary>
    /// Mirror of departH for the office slot, with house and office swapped, up to 8 rounds, and
    /// the last createDestination flag set when block i is not a house block.
    /// </summary>
    public void departO (int i, int p, int ha) {
		int j, si ;
		for (int c = 0 ; c < 8 && p > 0 ; c++, p -= this.createTraveler (j, p, ha)) {
			if ((j = Block.getDestinationO (i)) < -1) {
				Block.setDestinationO (i, j + 1) ;
				break ;
			}
			if (j < 0) {
				si = Block.getDestinationIdxO (i) ;
				if (c > 0 && si > 2) {
					break ;
				}
				int bi;
				if (si == 3) {
					bi = this.rndOffice () ;
					p = p / 2 + 1 ;
				} else {
					bi = this.rndHouse () ;
				}
				if ((j = this.searchDestinationO (i, this.toBl_Bu (bi))) < 0) {
					if ((j = this.createDestination (this.rndOffice (i), bi, si == 1 ? (byte)1 : (byte)0, ((si == 0) && (Block.isHouse (i) == 0) ? (byte)1 : (byte)0))) < 0) {
						Block.setDestinationO (i, -8) ;
						break ;
					}
					Block.setDestinationO (i, j) ;
				}
			}
			if (Destination.isTrain (j) == 0) {
				p = p / 2 + 1 ;
			}
		}
	}
    /// <summary>
    /// Visits the m_bms×m_bms cells of block bi in the order given by Sub.RND_getAry, and returns
    /// the building at the first house cell, or -1. The block origin inverts toBl_Bu: bi 70, m_iBX
    /// 32, m_bms 8 gives my0 16, mx0 48.
    /// </summary>
    public int rndHouse (int bi) {
		int a ;
		int [] order = null;
		int bs;
		int my0, mx0;
		bs = Map.m_bms ;
		order = Sub.RND_getAry (bs * bs) ;
		my0 = bi / Sub.m_iBX * Map.m_bms ;
		mx0 = bi % Sub.m_iBX * Map.m_bms ;
		for (a = 0 ; a < Map.m_bms * Map.m_bms ; a++) {
			int my, mx;
			my = my0 + order [a] / Map.m_bms ;
			mx = mx0 + order [a] % Map.m_bms ;
			if (Map.isHouse (my, mx) != 0) {
				return Building.searchIndex (my, mx) ;
			}
		}
		return -1 ; // null
	}
    public int rndHouse () {
		return Building.nextHouse () ;
	}
    public int rndOffice (int bi) {
		int a ;
		int [] order = null;
		int bs;
		int my0, mx0;
		bs = Map.m_bms ;
		order = Sub.RND_getAry (bs * bs) ;
		my0 = bi / Sub.m_iBX * Map.m_bms ;
		mx0 = bi % Sub.m_iBX * Map.m_bms ;
		for (a = 0 ; a < Map.m_bms * Map.m_bms ; a++) {
			int my, mx;
			my = my0 + order [a] / Map.m_bms ;
			mx = mx0 + order [a] % Map.m_bms ;
			if (Map.isOffice (my, mx) != 0) {
				return Building.searchIndex (my, mx) ;
			}
		}
		return -1 ; // null
	}
    public int rndOffice () {
		return Building.nextOffice () ;
	}
    /// <summary>
    /// These type ranges, 25..36 and 37..48, are the same ones used by getConstructionCost and the
    /// minimap colours.
    /// </summary>
    public byte isHouse (int t) {
		return (byte)((t >= 25 && t <= 36) ? 1 : 0) ;
	}
    public byte isOffice (int t) {
		return (byte)((t >= 37 && t <= 48) ? 1 : 0) ;
	}
    public void getTimeString (ref J_String a, long t) {
		Calendar c;
		c = Calendar.getInstance () ;
		c.setTimeInMillis (t) ;
		this.getTimeString_main (ref a, c) ;
	}
public void getTimeString_main (ref J_String a, Calendar c) {
		int w;
		// Fewer fields are shown as text width shrinks: four at 25 or more, three at 23 or 24, two
		// below that.
		if ((w = this.getTextWidth ()) >= 25) {
			this.createTimeString (ref a, c.get (4), c.get (5), c.get (6), c.get (7)) ;
		} else if (w >= 23) {
			this.createTimeString (ref a, c.get (4), c.get (5), c.get (6)) ;
        } else {
			this.createTimeString (ref a, c.get (4), c.get (5)) ;
        }
	}
public void createTimeString (ref J_String a, int h, int m, int s, int ms) {
		J_String b = null;
		J_String c = null ;
		this.createTimeString (ref b, h, m, s) ;
		b.op_AdditionAssignment (".") ;
		// Only the hundreds of ms are kept, so 987 adds ".9" after the h:m:s text.
		this.IntToString (ref c, ms/100, 1, 0x30) ;
		b.op_AdditionAssignment (c) ;
		a = new J_String (b) ;
	}
public void createTimeString (ref J_String a, int h, int m, int s) {
		J_String b = null;
		J_String c = null ;
		this.createTimeString (ref b, h, m) ;
		b.op_AdditionAssignment (":") ;
		// Seconds are appended after ":" at width 2 to the text from the two-field overload.
		this.IntToString (ref c, s, 2, 0x30) ;
		b.op_AdditionAssignment (c) ;
		a = new J_String (b) ;
	}
public void callPaint () {
		this.repaint () ;
	}
/// <summary>
/// Outside state 17 it only repaints. In state 17 a moved window marks the put list for rebuilding.
/// If that rebuild is refused because a paint is running or queued, it returns without repainting,
/// and the flag stays set for the next call.
/// </summary>
public void prePaint () {
		m_bRepaint = 0 ;
		if (m_iState != 17) {
			this.callPaint () ;
			return ;
		}
		if (this.setPutArea () != 0) {
			m_bRenewPutArea = 1 ;
		}
		if (m_bRenewPutArea != 0 && this.renewPutArea () == 0) {
			return ;
		}
		// Set before repaint so that renewPutArea will not rebuild the list while this paint is
		// pending.
		m_bWaitingPaint = 1 ;
		this.callPaint () ;
	}
    /// <summary>
    /// Computes the visible window as whole 8-cell chunks around the view centre, and returns 1
    /// when any chunk bound changed. The span is zoom*100 on the short side, stretched by aspect:
    /// zoom 10 on 800x600 gives spanX 1333. With m_swa[6] at 100, half = 13 + 1 = 14, then it is
    /// scaled by mode and clamped to 8..190.
    /// </summary>
    public byte setPutArea () {
		int half, cx, cy, spanX, spanY;
		int tx, ty, fx, fy;
		
		if (Frame.getWidth () == 0 || Frame.getHeight () == 0) {
			return 0 ; // null
		}
		spanX = spanY = m_swa [2] * 100 ;
		if (Frame.getWidth () < Frame.getHeight ()) {
			spanY = spanY * Frame.getHeight () / Frame.getWidth () ;
		} else {
			spanX = spanX * Frame.getWidth () / Frame.getHeight () ;
		}
		half = (spanY > spanX ? spanY : spanX) / m_swa [6] + 1 ;
		if (m_sba [5] == 4) {
			half = half * 3 / 2 ;
		} else if (m_sba [5] < 2) {
			half = half * 3 / 4 ;
		}
		half = half > 8 ? half : 8 ;
		half = half < 190 ? half : 190 ;
		if (m_sba [5] < 2) {
			cy = m_sdwa [15] ;
			cx = m_sdwa [16] ;
		} else {
			cy = (int)(m_la [15] / 1000) ;
			cx = (int)(m_la [16] / 1000) ;
		}
		Put3D.setCYX (cy, cx) ;
		// C# division truncates toward zero, so a negative value such as -5 becomes 0 here, not
		// -1.
		fy = (cy / m_swa [6] - half) / 8 ;
		fx = (cx / m_swa [6] - half) / 8 ;
		ty = (cy / m_swa [6] + half) / 8 ;
		tx = (cx / m_swa [6] + half) / 8 ;
		byte moved;
		if (m_iPFY != fy || m_iPFX != fx || m_iPTY != ty || m_iPTX != tx) {
			moved = 1 ; // true
		} else {
			moved = 0 ; // null
		}
		m_iPFY = fy ;
		m_iPFX = fx ;
		m_iPTY = ty ;
		m_iPTX = tx ;
		Map.m_rfy = this.getRYfromMY (m_iPFY * 8) ;
		Map.m_rfx = this.getRXfromMX (m_iPFX * 8) ;
		// The upper bounds are inclusive: the next chunk's start minus one.
		Map.m_rty = this.getRYfromMY (m_iPTY * 8 + 8) - 1 ;
		Map.m_rtx = this.getRXfromMX (m_iPTX * 8 + 8) - 1 ;
		Put3D.setScope (half / 8) ;

		return moved ;
	}
    /// <summary>
    /// Refuses while a paint is running or queued. Otherwise it rebuilds the rail put list and
    /// clears the pending flag.
    /// </summary>
    public byte renewPutArea () {
		if (m_bPaint != 0 || m_bWaitingPaint != 0) {
			return 0 ; // null
		}
		this.renewPutArea_All () ;
		m_bRenewPutArea = 0 ;
		return 1 ; // true
	}
public void renewPutArea_All () {
		Rail.renewPutList () ;
	}
    public void paint (Graphics g) {
		this.execPaint (g) ;
	}
    public int getCursorY (int y) {
		// Screen Y is the cell's offset from the centre cell times the block size, plus half the
		// frame. With centre 1280, m_swa[6] 10, y 130, block 8 and height 600, that is 2*8 + 300 =
		// 316.
		return (y - m_sdwa [15] / m_swa [6]) * m_iBlockSize + Frame.getHeight () / 2 ;
	}
    public int getCursorX (int x) {
		return (x - m_sdwa [16] / m_swa [6]) * m_iBlockSize + Frame.getWidth () / 2 ;
	}
/// <summary>
/// Draws the cursor overlay for the current tool. In modes below 2 it draws a crosshair with framed
/// marker at m_sdwa[13]/[14] and, once a start point exists (m_iFY != -1), a red marker there. Then
/// m_iFT selects the preview: rail extension with cost (0-2), rail lines (50, 60, 300, 301),
/// buyable or type-2 region outlines (100, 101), or a rubber-band box (210).
/// </summary>
public void putCursorR (Graphics g) {
		if (m_sba [5] == 0) {
			return ;
		}
		if (m_iPutChar == 2) {
			return ;
		}
		if (m_sba [5] < 2) {
			int py = this.getPYfromRY (m_sdwa [13]);
			int sx = this.getSXfromRX (m_sdwa [14]);
			m_tug.setColor (0) ;
			g.drawRect (sx - 4, py - 4, 9, 9) ;
			g.drawRect (sx - 2, py - 2, 5, 5) ;
			m_tug.setColor (0xffffff) ;
			g.drawRect (sx - 3, py - 3, 7, 7) ;
			if ( m_sba [5] == 0) {
				m_tug.setColor (0x99ff99) ;
			}
			g.drawLine (0, py, Frame.getWidth (), py) ;
			g.drawLine (sx, 0, sx, Frame.getHeight ()) ;
		}
		if (m_iFY == -1) {
			this.putCoordinateR () ;
			return ;
		}
		if (m_sba [5] < 2) {
			int sy = this.getPYfromRY (m_iFY);
			int sx = this.getSXfromRX (m_iFX);
			m_tug.setColor (0xff0000) ;
			g.drawRect (sx - 5, sy - 5, 11, 11) ;
			g.drawRect (sx - 3, sy - 3, 7, 7) ;
			m_tug.setColor ( 0 ) ;
			g.drawRect (sx - 4, sy - 4, 9, 9) ;
		}
		if (m_iFT == 0 || m_iFT == 1 || m_iFT == 2) {
			this.extendRail (0, m_iFT) ;
			this.setWndCost (m_sqwCost) ;
		}
		if (m_iFT == 50 || m_iFT == 60) {
			// The last flag is set when either end has a height above zero.
			this.putRail (m_iFZ, m_iFY, m_iFX, m_sdwa [12], m_sdwa [13], m_sdwa [14],0xff,m_iFZ > 0 || m_sdwa [12] > 0 ? (byte)1 : (byte)0) ;
		}
		if (m_iFT == 100) {
			// s = -1 and -2 only outline and total cells; selectRegion changes map types only for
			// s >= 0 or s == -3.
			this.selectRegion (m_iFY, m_iFX, m_swa [4], m_swa [5], -1) ;
		}
		if (m_iFT == 101) {
			this.selectRegion (m_iFY, m_iFX, m_swa [4], m_swa [5], -2) ;
		}
		if (m_iFT == 210) {
			this.selectRegionR (m_iFY, m_iFX, m_sdwa [13], m_sdwa [14]) ;
		}
		if (m_iFT == 300) {
			int clr = 0xffff00 ;
			// A cost of -1 turns the preview red.
			if (m_sqwCost == -1) {
				clr = 0xff0000 ;
			}
			this.putRail (m_iFZ, m_iFY, m_iFX, m_sdwa[12], m_sdwa[13], m_sdwa[14], clr, 0);
		}
		if (m_iFT == 301) {
			int clr = 0xff ;
			if (m_sqwCost == -1) {
				clr = 0xff0000 ;
			}
			this.putRail (m_iFZ, m_iFY, m_iFX, m_sdwa[12], m_sdwa[13], m_sdwa[14], clr, 0);
		}
		this.putCoordinateR () ;
	}
    /// <summary>
    /// Types 2 and 6 are free, type 5 costs land plus 100, and building types add their
    /// construction cost. Other types cost land value only, since getConstructionCost returns -1
    /// for them.
    /// </summary>
    public long getPrice (int my, int mx) {
		int t;
		t = this.getMapTyp (my, mx) ;
		long l = this.getLandValue_myx (my, mx) ;
		if (t == 2) {
			return 0 ;
		}
		if (t == 6) {
			return 0 ;
		}
		if (t == 5) {
			return l + 100 ;
		}
		long c = this.getConstructionCost (t) ;
		if (c >= 0) {
			return l + c ;
		}
		return l ;
	}
    public long getConstructionCost (int tp) {
		long a;
		if (tp >= 25 && tp <= 36) {
			tp -=25 ;
			// k = tp - 25 runs 0..11. Cost is pow_2(k)*(k+2)*500, so k = 0 gives pow_2(0)*1000.
			// The office range uses the same scale with k = tp - 37.
			a = pow_2 (tp) * (tp + 2) * 500 ;
		} else if (tp >= 37 && tp <= 48) {
			tp -=37 ;
			a = pow_2 (tp) * (tp + 2) * 500 ;
		} else {
			a = -1 ;
		}
		return a ;
	}
    /// <summary>
    /// s picks the mode. s &gt;= -1 takes buyable cells, summing price into m_sqwCost and land
    /// value into the return, and sets type s when s &gt;= 0. -9..-2 takes type-2 cells at land
    /// value (-3 turns them to type 3). -10 takes type-6 cells at 20 each. Lower values collect
    /// types 1, 3, 4 and 5 into m_iaMeshList. In modes above 1 cells are marked in
    /// m_sbaSelectRegion; otherwise each is outlined on screen.
    /// </summary>
    public long selectRegion (int y, int x, int ty, int tx, int s) {
		int i, j;
		long landValue = 0;
		m_iaMeshList = null ;
		if (m_sba [5] > 1) {
			for (int n = 0 ; n < m_swa [0]*m_swa [1] ; n++) {
				m_sbaSelectRegion [n] = 0 ;
			}
		}
		m_sqwCost = 0 ;
		m_tug.setColor (0x666666) ;
		// Both ends are inclusive and either direction works. The step sign comes from the fixed
		// start, and the loop breaks on reaching ty or tx.
		for (i = y ; ; i += this.getSign (ty - y)) {
			for (j = x ; ; j += this.getSign (tx - x)) {
				if (s >= -1) {
					if (this.isBuyLand (i, j) != 0) {
						if (m_sba [5] > 1) {
							m_sbaSelectRegion [i * m_swa [1] + j] = 1 ;
						} else {
							// The rectangle's top is one block above the row's screen Y, so it
							// covers that row's cell.
							m_tug.m_g.drawRect (this.getSXfromMX (j), this.getPYfromMY (i) - m_iBlockSize, m_iBlockSize, m_iBlockSize) ;
						}
						m_sqwCost += this.getPrice (i, j) ;
						landValue += this.getLandValue_myx (i, j) ;
						if (s >= 0) {
							this.setMapTyp (i, j, s) ;
						}
					}
				} else if (s > -10) {
					if (this.getMapTyp (i, j) == 2) {
						if (m_sba [5] > 1) {
							m_sbaSelectRegion [i * m_swa [1] + j] = 1 ;
						} else {
							m_tug.m_g.drawRect (this.getSXfromMX (j), this.getPYfromMY (i) - m_iBlockSize, m_iBlockSize, m_iBlockSize) ;
						}
						m_sqwCost += this.getLandValue_myx (i, j) ;
						if (s == -3) {
							this.setMapTyp (i, j, 3) ;
						}
					}
				} else if (s == -10) {
					if (this.getMapTyp (i, j) == 6) {
						if (m_sba [5] > 1) {
							m_sbaSelectRegion [i * m_swa [1] + j] = 1 ;
						} else {
							m_tug.m_g.drawRect (this.getSXfromMX (j), this.getPYfromMY (i) - m_iBlockSize, m_iBlockSize, m_iBlockSize) ;
						}
						m_sqwCost += 20 ;
					}
				} else {
					switch (this.getMapTyp (i, j)) {
						case 1:
						case 3:
						case 4:
						case 5:
							m_iaMeshList = TUJLib.arrayadd (m_iaMeshList, i, j) ;
							if (m_sba [5] > 1) {
								m_sbaSelectRegion [i * m_swa [1] + j] = 1 ;
							} else {
								m_tug.m_g.drawRect (this.getSXfromMX (j), this.getPYfromMY (i) - m_iBlockSize, m_iBlockSize, m_iBlockSize) ;
							}
							break ;
						}
				}
				if (j == tx) {
					break ;
				}
			}
			if (i == ty) {
				break ;
			}
		}
		return landValue ;
	}
    /// <summary>
    /// Draws the box in 2D modes only. Reversed corners are swapped so drawRect gets a positive
    /// size: fy 100, ty 40 gives b = 60 drawn from 40.
    /// </summary>
    public void selectRegionR (int fy, int fx, int ty, int tx) {
		if (m_sba [5] >= 2) {
			return ;
		}
		m_tug.setColor (0x666666) ;
		fy = this.getPYfromRY (fy) ;
		fx = this.getSXfromRX (fx) ;
		ty = this.getPYfromRY (ty) ;
		tx = this.getSXfromRX (tx) ;
		int a;
		int b ;
		b = ty - fy ;
		a = tx - fx ;
		if (b < 0) {
			b = -b ;
			fy = ty ;
		}
		if (a < 0) {
			a = -a ;
			fx = tx ;
		}
		m_tug.m_g.drawRect (fx, fy, a, b) ;
	}
    /// <summary>
    /// Types 2, 6 and 24 are excluded; every other type, including unknown ones, counts as buyable.
    /// </summary>
    public byte isBuyLand (int y, int x) {
		int t;
		t = this.getMapTyp (y, x) ;
		if (t == 2) {
			return 0 ; // null
		}
		if (t == 6) {
			return 0 ; // null
		}
		if (t == 24) {
			return 0 ; // null
		}
		return 1 ; // true
	}
    public byte isPlugin (int n) {
		for (int i = 0 ; i < this.Plugin.Length ; i++) {
			if (this.Plugin [i] == n) {
				return 1 ; // true
			}
		}
		return 0 ; // null
	}
    /// <summary>
    /// Plugin 4 raises the car limit from 8 to 99.
    /// </summary>
    public int getMaxCompose () {
		return this.isPlugin (4) != 0 ? 99 : 8 ;
	}
    /// <summary>
    /// Refreshes the buy-train window. Items 12 and 13 turn grey at the count's bounds (0 and
    /// maxCom-1). For colour component a, items 14+2a and 15+2a turn grey at 0 and 255, and its hex
    /// value goes into item 8+a. Item 11 shows unit price × cars, so 3 cars at 5000 gives 15000.
    /// </summary>
    public void putBuyTrainPrm () {
		J_String sp = null;
		J_String sr = null ;
		J_String sh = null ;
		int maxCom;
		int[] rgb = null;
		maxCom = this.getMaxCompose () ;
		if(m_iBuyTrainCom > 0) {
			TUWnd.setTextFC (m_iWndBuyTrainPrm, 12, 0xffffff) ;
		}else{
			TUWnd.setTextFC (m_iWndBuyTrainPrm, 12, 0x666666) ;
		}
		if(m_iBuyTrainCom < maxCom-1) {
			TUWnd.setTextFC (m_iWndBuyTrainPrm, 13, 0xffffff) ;
		}else{
			TUWnd.setTextFC (m_iWndBuyTrainPrm, 13, 0x666666) ;
		}
		this.IntToString (ref sr, m_iBuyTrainCom + 1, 2, 0x20) ;
		TUWnd.setString (m_iWndBuyTrainPrm, 7, sr) ;
		int id;
		id = m_iBuyTrainS + m_iBuyTrainC ;
		int cl = Train.m_BuyColor [id];
		rgb = new int [3] ;
		rgb [0] = this.getClrR (cl) ;
		rgb [1] = this.getClrG (cl) ;
		rgb [2] = this.getClrB (cl) ;
		for (int a = 0 ; a < 3 ; a++) {
			if (rgb [a] > 0) {
				TUWnd.setTextFC (m_iWndBuyTrainPrm, a * 2 + 14, 0xffffff) ;
			}else{
				TUWnd.setTextFC (m_iWndBuyTrainPrm, a * 2 + 14, 0x666666) ;
			}
			if (rgb [a] < 255) {
				TUWnd.setTextFC (m_iWndBuyTrainPrm, a * 2 + 15, 0xffffff) ;
			}else{
				TUWnd.setTextFC (m_iWndBuyTrainPrm, a * 2 + 15, 0x666666) ;
			}
			this.IntToHex (ref sh, rgb [a], 2, 0x30) ;
			TUWnd.setString (m_iWndBuyTrainPrm, a + 8, sh) ;
		}
		TUWnd.setTextFC (m_iWndBuyTrainPrm, 6, cl | 0x2000000) ;
		TUWnd.setTextFC (m_iWndBuyTrainPrm, 11, cl | 0x2000000) ;
		this.LongToFundString (ref sp, (long) Train.getPrice (id) * (long)(m_iBuyTrainCom + 1), 13) ;
		TUWnd.setString (m_iWndBuyTrainPrm, 11, sp) ;
	}
/// <summary>
/// Fills the cell unless sketch mode is on; in sketch mode it draws outlines only when m_sba[11] is
/// set. A 16-pixel block at (0,0) becomes rectangles (1,1,14) and (2,2,12).
/// </summary>
public void drawMesh (Graphics g, int x, int y, int s, int c) {
		m_tug.setColor (c) ;
		if (m_bPutSketch == 0) {
			g.fillRect (x, y, s, s) ;
		} else if (m_sba [11] != 0) {
			if (m_iBlockSize > 14) {
				x++ ;
				y++ ;
				s -= 2 ;
			}
			g.drawRect (x, y, s, s) ;
			if (m_iBlockSize > 10) {
				g.drawRect (x + 1, y + 1, s - 2, s - 2) ;
			}
		}
	}
    /// <summary>
    /// Draws the whole map at one pixel per cell: cell colours by type, then rails as lines, then
    /// train cars as pixels, then a white box for the current view around m_swa[4]/m_swa[5].
    /// </summary>
    public void putMapS (Graphics g) {
		m_tug.setColor (0x66) ;
		g.fillRect (0, 0, Frame.getWidth (), Frame.getHeight ()) ;
		int railClr, clr;
		int left, top, bottom, st, fb, sizeX, sizeY, s;
		// Minimap is centred with one pixel per cell. bottom is the bottom row, so map row 0 is
		// drawn at the bottom.
		top = Frame.getHeight () / 2 - Map.m_my / 2 ;
		left = Frame.getWidth () / 2 - Map.m_mx / 2 ;
		m_tug.setColor (0x225511) ;
		g.fillRect (left, top, Map.m_mx, Map.m_my) ;
		bottom = top + Map.m_my - 1 ;
		for (int my = 0 ; my < Map.m_my ; my++) {
			for (int mx = 0 ; mx < Map.m_mx ; mx++) {
				// Types without a case get -1 and leave the green base showing.
				switch (this.getMapTyp (my, mx)) {
					case 1:
						clr = 0x99ffff ;
						break ;
					case 2:
						clr = 0xddcc66 ;
						break ;
					case 3:
						clr = 0xaa9933 ;
						break ;
					case 5:
						clr = 0x114422 ;
						break ;
					case 6:
						fb = this.getMapIdx (my, mx) ;
						if (fb != -1 && FoBuild.isValid (fb) != 0) {
							if (FoBuild.m_typ [fb] == 0) {
								clr = 0xaacccc ;
							} else {
								st = Form.m_st [FoBuild.m_fo [fb]] ;
								// The smaller of the two station values decides the colour: zero
								// or more is grey, and negatives shift the tint, so -1 gives
								// 0xfffd7f.
								s = Station.m_PDH [st] < Station.m_PDO [st] ? Station.m_PDH [st] :Station.m_PDO [st] ;
								if (s >= 0) {
									clr = 0xcccccc ;
								} else {
									clr = s * 0x201 + 0xffff80 ;
								}
							}
						} else {
							clr = 0xc0b890 ;
						}
						break ;
					case 24:
						clr = 0xffffff ;
						break ;
					case 25:
					case 26:
					case 27:
					case 28:
					case 29:
					case 30:
					case 31:
					case 32:
					case 33:
					case 34:
					case 35:
					case 36:
						clr = 0xbbbbff ;
						break ;
					case 37:
					case 38:
					case 39:
					case 40:
					case 41:
					case 42:
					case 43:
					case 44:
					case 45:
					case 46:
					case 47:
					case 48:
						clr = 0xffbbbb ;
						break ;
					default:
						clr = -1 ;
						break ;
				}
				if (clr >= 0) {
					m_tug.setPixel (left + mx, bottom - my, clr) ;
				}
			}
		}
		for (int rn = 0 ; rn < Rail.size () ; rn++) {
			if (Rail.isValid (rn) == 0) {
				continue ;
			}
			// Rail colour priority is the train holding the rail's block when m_sba[12] is set,
			// then getRailColor when m_sba[14] is set, then elevated pink, then white.
			if (m_sba [12] != 0 && Heisoku.m_ti [Rail.m_iHS [rn]] >= 0) {
				railClr = Train.m_Clr [Heisoku.m_ti [Rail.m_iHS [rn]]] ;
			} else if (m_sba [14] != 0) {
				railClr = this.getRailColor (rn) ;
			} else if (Rail.isElevated (rn) != 0) {
				railClr = 0xffeeee ;
			} else {
				railClr = 0xffffff ;
			}
			m_tug.setColor (railClr) ;
			// Rail ends are divided by m_swa[6] into cells and flipped against bottom, like the
			// cell pixels.
			g.drawLine (left + Rail.m_iFX [rn] / m_swa [6], bottom - Rail.m_iFY [rn] / m_swa [6], left + Rail.m_iTX [rn] / m_swa [6], bottom - Rail.m_iTY [rn] / m_swa [6]) ;
		}
		if (m_sba [12] != 0) {
			for (int ti = 0 ; ti < Train.size () ; ti++) {
				if (Train.isArrange (ti) == 0) {
					continue ;
				}
				m_tug.setColor (Train.m_Clr [ti]) ;
				// One pixel per car, stopping at the first negative index.
				for (int tb = 0 ; Train.getRSIndex (ti, tb) >= 0 ; tb++) {
					m_tug.setPixel (left + Train.getRCX (ti, tb) / m_swa [6], bottom - Train.getRCY (ti, tb) / m_swa [6]) ;
				}
			}
		}
		sizeY = this.getPutSizeY () ;
		sizeX = this.getPutSizeX () ;
		m_tug.setColor ( 0xffffff) ;
		// The box has the view's size in cells (getPutSizeY/X), centred on m_swa[5], m_swa[4] with
		// the same vertical flip.
		g.drawRect (left + m_swa [5] - sizeX / 2, bottom - m_swa [4] - sizeY / 2, sizeX, sizeY) ;
	}
}
