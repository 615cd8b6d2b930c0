/*
 * Provides MainCanvas helpers for placing buildings, clearing ground IDs, laying rail and buying
 * the land under it, and converting positions between frame pixels, flipped frame pixels, world
 * units, map cells, blocks and bitmap pixels. extendRail is the core: it walks from the rail start
 * (m_iFZ, m_iFY, m_iFX) toward the target in m_sdwa[12..14] one reduced lattice step at a time. It
 * then either previews the rail with putRail or commits it through addRail, which registers branch
 * points, blocks, signals and land. The remaining methods derive time slots, fonts, land values
 * and neighbour statistics from shared state in m_la, m_sba, m_swa and m_sdwa, and startGame_main1
 * resets all of these tables for a new game.
 */
using System;

partial class MainCanvas : Canvas {

	/// <summary>
	/// Writes the type and index into the map cell before registering the building with Building,
	/// then sets that cell's m_iaDraw entry to -1.
	/// </summary>
	public void constructBuilding_main(int my, int mx, int t, int id, int owner, int a) {
		setMapTyp(my, mx, t);
		setMapIdx(my, mx, a);

		Building.add_main(my, mx, t, id, owner, a);
		m_iaDraw[getDI_myx(my, mx)] = -1;
	}

	/// <summary>
	/// Picks a random id for type t from getBuildingList through rndID, then delegates to the full
	/// overload.
	/// </summary>
	public void constructBuilding_main(int my, int mx, int t, int owner, int a) {
		constructBuilding_main(my, mx, t, rndID(t), owner, a);
	}

	/// <summary>
	/// am is a flat list of (y, x) pairs, so its length must be even or am[a + 1] goes out of
	/// range.
	/// </summary>
	public void clearGroundID(int[] am) {
		for (int a = 0; a < am.Length; a += 2) {
			clearGroundID(am[a + 0], am[a + 1]);
		}
	}

	/// <summary>
	/// Groups mesh cells into 8x8 squares in rows of Map.m_pux and wraps the result into the
	/// 2401-entry table; for example my 17, mx 9 and m_pux 49 give 2 * 49 + 1 = 99.
	/// </summary>
	public void clearGroundID(int my, int mx) {
		int ig = (my / 8) * Map.m_pux + (mx / 8);
		clearGroundID(ig % 2401);
	}

	/// <summary>
	/// The flag array is optional, so it is only reset when it has been allocated.
	/// </summary>
	public void clearGroundID(int ig) {
		m_iaGroundID[ig] = -1;
		if (m_baGroundP_DL != null && m_baGroundP_DL[ig] != 0) {
			m_baGroundP_DL[ig] = 0;
		}
	}

	public void clearGroundID() {
		for (int a = 0; a < 2401; ++a) {
			clearGroundID(a);
		}
	}

	/// <summary>
	/// The list from getBuildingList always holds the leading 0, so a type with no matching entries
	/// still returns 0.
	/// </summary>
	public int rndID(int t) {
		int[] a = null;

		a = getBuildingList(t);
		return a[RND_get(a.Length)];
	}

	/// <summary>
	/// Types 37 and above map to ol = t - 36 with hl 0, and lower types map to hl = t - 24 with ol
	/// 0; for example t 26 gives hl 2, ol 0. Every index whose m_iMPHL/m_iMPOL pair matches is
	/// appended as index + 0x10000 after the fixed leading 0.
	/// </summary>
	public int[] getBuildingList(int t) {
		int[] am = null;
		int hl;
		int ol;

		hl = 0;
		ol = 0;
		if (t >= 37) {
			ol = t - 37 + 1;
		} else {
			hl = t - 25 + 1;
		}
		am = new int[1];
		am[0] = 0;
		for (int a = 0; a < m_iMPCnt; ++a) {
			if (hl == m_iMPHL[a] && ol == m_iMPOL[a]) {
				am = TUJLib.agg(am, a + 0x10000);
			}
		}
		return am;
	}

	/// <summary>
	/// Gives the shortest circular distance between two of eight directions (0–7), in the range
	/// 0–4; for example a 1 and b 7 give c 6, so d is 8 - 6 = 2.
	/// </summary>
	public int diffVector(int a, int b) {
		int c = abs(a - b);
		int d;

		if (c < 4) { // 0 - 3
			d = c;
		} else {
			d = 8 - c; // 4 -> 4, 5 -> 3, 6 -> 2, 7 -> 1
		}
		return d;
	}

	/// <summary>
	/// Uses the straight-line distance between the stored positions of stations a and b.
	/// </summary>
	public float distance(int a, int b) {
		int iy;
		int ix;

		iy = Station.m_y[a] - Station.m_y[b];
		ix = Station.m_x[a] - Station.m_x[b];
		return (float) Math.Sqrt(iy * iy + ix * ix);
	}

	/// <summary>
	/// Computes l * pow_2(m_sba[17] - 1) * 360000 / ms, so a larger m_sba[17] scales the result up
	/// for the same length and time.
	/// </summary>
	public int getScheduledSpeed(float l, long ms) {
		return (int) ((double) l * (float) pow_2(m_sba[17] - 1) * 360000d / (float) ms);
	}

	public void drawArrow() {
		int vy;
		int vx;
		int half;
		int py;
		int sx;
		int[] iDY = null;
		int[] iDX = null;

		// No arrow is drawn when m_sba[5] is above 1.
		if (m_sba[5] > 1) {
			return;
		}
		half = (m_iBlockSize + 1) / 2;
		int[] arrow = getArrowVYX();
		// The arrow vector is requested with length 100, so dividing by 50 makes (vy, vx) about 2
		// * half, roughly one block.
		vx = arrow[1] * half / 50;
		vy = arrow[0] * half / 50;
		py = getPYfromRY(m_sdwa[13]);
		sx = getSXfromRX(m_sdwa[14]);
		iDY = new int[3];
		iDX = new int[3];
		// The tip lies two vectors ahead of the anchor, and y is subtracted because the anchor is
		// in flipped frame pixels.
		iDY[0] = py - vy * 2;
		iDX[0] = sx + vx * 2;
		// The base centre is pulled back by a quarter vector, and the two base corners sit half a
		// vector to either side at right angles. For example, with half 8 and arrow (0, 100), vx
		// is 16, the tip is at sx + 32, and the corners are at sx - 4, py ± 8.
		py = py + vy / 4;
		sx = sx - vx / 4;
		iDX[1] = sx + vy / 2;
		iDY[1] = py + vx / 2;
		iDX[2] = sx - vy / 2;
		iDY[2] = py - vx / 2;
		m_tug.setColor(0xff0000);
		m_tug.m_g.fillPolygon(iDX, iDY, 3);
	}

	/// <summary>
	/// Off-map cells, types 6, 2 and 24, and roads return int.MaxValue. Types 3 and 4 return 0 and
	/// type 5 returns 2. Other types up to 36 give t - 23 (25 gives 2), higher types give t - 35
	/// (37 gives 2), and unlisted types below 25 come out negative (1 gives -22).
	/// </summary>
	public int eviction(int y, int x) {
		int t = getMapTyp(y, x);
		int ev;

		if (t == -1) {
			ev = 0x7fff_ffff;
		} else if (t == 6 || isRoad(t) != 0 || t == 24 || t == 2) {
			ev = 0x7fff_ffff;
		} else if (t == 4 || t == 3) {
			ev = 0x0000_0000;
		} else if (t == 5) {
			ev = 0x0000_0002;
		} else if (t <= 36) {
			ev = t - 25 + 2;
		} else {
			ev = t - 37 + 2;
		}
		return ev;
	}

	/// <summary>
	/// Returns -1 when no rail is at the point and -2 when more than one is. Otherwise it returns
	/// the angle between (vy, vx) and the single rail's direction.
	/// </summary>
	public int getDiffAngle(int z, int y, int x, int vy, int vx) {
		int[] iSTRZYX = null;
		int azdiff = 0;

		iSTRZYX = Rail.getAll_RZYX(z, y, x);
		if (iSTRZYX == null) {
			azdiff = -1;
		} else if (iSTRZYX.Length == 1) {
			azdiff = Rail.diffAngleYX360(vy, vx, iSTRZYX[0]);
		} else {
			azdiff = -2;
		}
		return azdiff;
	}

	public void extendRail(int s, int typ) {
		int my;
		int mx;
		int z;
		int rx;
		int dy, dx, dz;
		float lineAng;
		int gyM;
		int gxM;
		int ny;
		int[] ends;
		int[] rails = null;
		int[] passing = null;
		int[] mesh = null;
		int tmx, tmy;
		int nx;
		int part;
		float aadiff;
		float ang;
		int my2;
		int mx2;
		int ry;
		int tx;
		int ty;
		int grad;
		int zscl;
		int step;
		int sumy, sumx;
		int i;
		int mi;
		int nz;

		grad = m_iCmdPrm;
		m_sqwCost = 0;
		// Start and target are reduced to grid steps of m_swa[7] world units.
		my = m_iFY / m_swa[7];
		mx = m_iFX / m_swa[7];
		tmy = m_sdwa[13] / m_swa[7];
		tmx = m_sdwa[14] / m_swa[7];
		dy = tmy - my;
		dx = tmx - mx;
		// Dividing by the GCD gives the smallest lattice step along the line; for example dy 6 and
		// dx 4 become gyM 3, gxM 2.
		int gcd = TUJLib.getGCD(dy, dx);
		gyM = dy / gcd;
		gxM = dx / gcd;
		lineAng = TUJLib.getAngleYX360f(gyM, gxM);
		aadiff = getDiffAngle(m_iFZ, m_iFY, m_iFX, gyM, gxM);
		// A single existing rail at the start that meets the new line at more than 27 and less
		// than 153 degrees blocks the extension. The -1 and -2 results pass this test.
		if (aadiff > 27 && aadiff < 153) {
			return;
		}
		part = 0;
		// part is the height added per lattice step. With a fixed gradient it is grad times the
		// step length. With grad 32767 it spreads the height difference to the target over the
		// line in proportion to the step's share of the total distance.
		if (grad != 32767) {
			part = (int) ((double) grad * FastMath.sqrt(gyM * gyM + gxM * gxM));
		} else {
			int ddy = m_sdwa[13] - m_iFY;
			int ddx = m_sdwa[14] - m_iFX;

			part = (int) ((m_sdwa[12] - m_iFZ) * Math.Sqrt(gyM * m_swa[6] * gyM * m_swa[6] + gxM * m_swa[6] * gxM * m_swa[6]) / Math.Sqrt(ddy * ddy + ddx * ddx));
		}
		// z is kept multiplied by zscl so that fractional height increments survive integer
		// arithmetic; it is divided back wherever a real height is needed.
		zscl = m_swa[6] / m_swa[7];
		z = m_iFZ * zscl;
		ry = m_iFY;
		rx = m_iFX;
		m_sqwCost = 0;
		var stepRY = gyM * m_swa[7];
		var stepRX = gxM * m_swa[7];
		// Command 1311 requires the start height to be between -19 and the ground height one step
		// ahead. Other commands except 1211 require it to be at least that ground height.
		if (
			(m_iCmdNow == 1311 && (m_iFZ < -19 || m_iFZ > Map.getZ_RYX(ry + stepRY, rx + stepRX))) ||
			(m_iCmdNow != 1311 && m_iCmdNow != 1211 && m_iFZ < Map.getZ_RYX(ry + stepRY, rx + stepRX))) {
			return;
		}
		my2		= my + gyM;
		mx2		= mx + gxM;
		if (my2 < 0 || my2 > Map.m_gy || mx2 < 0 || mx2 > Map.m_gx) {
			return;
		}
		sumy = 0;
		sumx = 0;
		// Each pass examines the point reached after step steps. Any exit that rejects the current
		// point first steps my, mx back one lattice step, so the loop ends on the last acceptable
		// point.
		for (step = 0; ; ++step, z += part, my += gyM, mx += gxM) {
			ry = my * m_swa[7];
			rx = mx * m_swa[7];
			sumy += gyM;
			sumx += gxM;
			// Caps the total travel along either axis at 16384 world units.
			if (abs(sumy * m_swa[7]) >= 16384 || abs(sumx * m_swa[7]) >= 16384) {
				break;
			}
			ends = Rail.searchRailEnd(z / zscl, ry, rx);
			if (ends != null) {
				// A point with three or more rail ends stops the walk, as does a two-end point
				// where either end belongs to FoBuild.
				if (ends.Length > 2) { // 3 or more
					if (step > 0) {
						my -= gyM;
						mx -= gxM;
					}
					break;
				} else if (ends.Length == 2) { // 2
					if (FoBuild.searchIndex_ri(ends[0]) >= 0 || FoBuild.searchIndex_ri(ends[1]) >= 0) {
						if (step > 0) {
							my -= gyM;
							mx -= gxM;
						}
						break;
					}
				}
				// At the start, the walk ends on an end more than 30 degrees off the line. Later
				// it ends on any end that is off or collinear, stepping back unless it is a
				// collinear end that isStartEnd reports at this point. i stays at or above 0 only
				// when the loop broke.
				for (i = ends.Length - 1; i >= 0; --i) {
					ang = TUJLib.diffAngle90f(lineAng, Rail.getAngleYX360f(ends[i]));
					if (step == 0) {
						if (ang > 30) {
							break;
						}
					} else if (ang > 30 || ang == 0) {
						if (ang != 0 || Rail.isStartEnd(ends[i], z / zscl, ry, rx) == 0) {
							my -= gyM;
							mx -= gxM;
						}
						break;
					}
				}
				if (i >= 0 || step != 0) {
					break;
				}
			}
			// At the start point with no rail ends, or at the target, existing rails are checked
			// with Bunki.isSet against the first rail's direction, and a zero result ends the
			// walk.
			if ((step == 0 && ends == null) || (my == tmy && mx == tmx)) {
				rails = Rail.getAll_RZYX(z / zscl, ry, rx);
				if (rails != null && Bunki.isSet(z / zscl, ry, rx, lineAng, Rail.getVectorY(rails[0]), Rail.getVectorX(rails[0])) == 0) {
					if (step != 0) {
						my -= gyM;
						mx -= gxM;
					}
					break;
				}
			} else if (step != 0) {
				passing = Rail.getAll_RZYX(z / zscl, ry, rx);
				if (passing != null) {
					for (i = passing.Length - 1; i >= 0; --i) {
						if (TUJLib.diffAngle90f(lineAng, Rail.getAngleYX360f(passing[i])) == 0 && Rail.isStartEnd(passing[i], z / zscl, ry, rx) == 0) {
							my -= gyM;
							mx -= gxM;
							break;
						}
					}
					if (i >= 0) {
						break;
					}
				}
			}
			// The start point needs no corridor, height or bounds checks.
			if (step == 0) {
				continue;
			}
			// The purchase corridor from the start to this point must contain no type 24 cell.
			mesh = getUseMeshRail_Buy(m_iFY, m_iFX, ry, rx, 19);
			for (mi = mesh.Length; mi > 0; mi -= 2) {
				if (getMapTyp(mesh[mi - 2], mesh[mi - 1]) == 24) {
					break;
				}
			}
			if (mi != 0) {
				my -= gyM;
				mx -= gxM;
				break;
			}
			if (my == tmy && mx == tmx) {
				break;
			}
			// nz is the height at the next step. Command 1311 keeps it between -19 and the ground
			// there, 1211 is unchecked, grad 32767 allows at most 1 of difference from the ground,
			// and fixed gradients allow nz to be at most 1 below the ground.
			nz = (z + part) / zscl;
			if (m_iCmdNow == 1311) {
				if (nz < -19 || nz > Map.getZ_RYX(ry + stepRY, rx + stepRX)) {
					break;
				}
			} else if (m_iCmdNow != 1211) {
				if (grad == 32767) {
					if (FastMath.abs((float) (nz - Map.getZ_RYX(ry + stepRY, rx + stepRX))) > 1) {
						break;
					}
				} else if (nz + 1 < Map.getZ_RYX(ry + stepRY, rx + stepRX)) {
					break;
				}
			}
			ny	= my + gyM;
			nx	= mx + gxM;
			if (ny < 0 || ny > Map.m_gy || nx < 0 || nx > Map.m_gx) {
				break;
			}
		}

		// Converts the scaled height and the final lattice point back to world units for costing
		// and placement.
		z = z / zscl;
		ry = my * m_swa[7];
		rx = mx * m_swa[7];
		dz = z - m_iFZ;
		dy = ry - m_iFY;
		dx = rx - m_iFX;
		m_sqwCost = m_sqwCost + getRailCost(dz, dy, dx, m_iRailSpd);
		// With s 0 the rail is only drawn as a preview, and the end point goes into
		// m_iNZ/m_iNY/m_iNX. Otherwise it is built and the start advances to its end.
		if (s == 0) {
			{   byte el;
				// el is 1 for a fixed gradient and 0 for the grade-to-target mode.
				if (grad != 32767) {
					el = 1;
				} else {
					el = 0;
				}
				putRail(m_iFZ, m_iFY, m_iFX, z, ry, rx, 0xffff00, el);
			}
			m_sdwa[12] = z;
			m_iNZ = z;
			m_iNY = ry;
			m_iNX = rx;
		} else {
			addRail(typ, m_iRailSpd, m_iFZ, m_iFY, m_iFX, z, ry, rx);
			m_iFZ = z;
			m_iFY = ry;
			m_iFX = rx;
			// The target and the view centre m_sdwa[15..16] are shifted by the same delta, so the
			// next extension repeats the same stretch. Each is then clamped to between m_swa[6]
			// and the map size times m_swa[6].
			m_sdwa[12] = z + dz;
			m_sdwa[13] = ry + dy;
			m_sdwa[14] = rx + dx;
			m_sdwa[15] = m_sdwa[15] + dy;
			m_sdwa[16] = m_sdwa[16] + dx;
			if (m_sdwa[13] < Map.m_my * m_swa[6]) {
				ty = m_sdwa[13];
			} else {
				ty = Map.m_my * m_swa[6];
			}
			m_sdwa[13] = ty;
			if (m_sdwa[14] < Map.m_mx * m_swa[6]) {
				tx = m_sdwa[14];
			} else {
				tx = Map.m_mx * m_swa[6];
			}
			m_sdwa[14] = tx;
			if (m_sdwa[13] > m_swa[6]) {
				ty = m_sdwa[13];
			} else {
				ty = m_swa[6];
			}
			m_sdwa[13] = ty;
			if (m_sdwa[14] > m_swa[6]) {
				tx = m_sdwa[14];
			} else {
				tx = m_swa[6];
			}
			m_sdwa[14] = tx;
			if (m_sdwa[15] < Map.m_my * m_swa[6]) {
				my = m_sdwa[15];
			} else {
				my = Map.m_my * m_swa[6];
			}
			m_sdwa[15] = my;
			if (m_sdwa[16] < Map.m_mx * m_swa[6]) {
				mx = m_sdwa[16];
			} else {
				mx = Map.m_mx * m_swa[6];
			}
			m_sdwa[16] = mx;
			if (m_sdwa[15] > m_swa[6]) {
				my = m_sdwa[15];
			} else {
				my = m_swa[6];
			}
			m_sdwa[15] = my;
			if (m_sdwa[16] > m_swa[6]) {
				mx = m_sdwa[16];
			} else {
				mx = m_swa[6];
			}
			m_sdwa[16] = mx;
			m_iPutRailFZ = m_iFZ;
			m_iPutRailFY = m_iFY;
			m_iPutRailFX = m_iFX;
			m_iPutRailTZ = m_sdwa[12];
			m_iPutRailTY = m_sdwa[13];
			m_iPutRailTX = m_sdwa[14];
			// The previous scroll position is saved in m_lSCY/m_lSCX before m_la[15..16] are moved
			// by the delta times m_swa[6] * 10.
			m_lSCY = m_la[15];
			m_lSCX = m_la[16];
			m_la[15] = m_la[15] + (dy * m_swa[6] * 10);
			m_la[16] = m_la[16] + (dx * m_swa[6] * 10);
		}
	}

	/// <summary>
	/// Integer division truncates; for example len 250 and a cost of 40 give 100.
	/// </summary>
	public int getRailCost(int len, int typ) {
		return len * Rail.getCost(typ) / 100;
	}

	/// <summary>
	/// The 3-D length is truncated to an int before costing.
	/// </summary>
	public int getRailCost(int z, int y, int x, int typ) {
		return getRailCost((int) Math.Sqrt(z * z + y * y + x * x), typ);
	}

	public void addRail(int typ, int spd, int fz, int fy, int fx, int tz, int ty, int tx) {
		float YX360f;
		int plusy, plusx;
		int gcd;

		plusy = ty - fy;
		plusx = tx - fx;
		gcd = TUJLib.getGCD(plusy, plusx);
		plusy = plusy / gcd;
		plusx = plusx / gcd;
		// Multiplying by 4 makes a probe point four lattice steps from an end along the rail,
		// which Bunki.isSet uses to decide whether a branch point is added there.
		plusy *= 4;
		plusx *= 4;
		YX360f = TUJLib.getAngleYX360f(ty - fy, tx - fx);
		if (Bunki.isSet(fz, fy, fx, YX360f, fy + plusy, fx + plusx) != 0) {
			addPoint(fz, fy, fx, YX360f, 1);
		}
		// The far end faces back along the rail, so its angle is turned by 180 degrees and wrapped
		// into 0–360, and its probe is subtracted.
		YX360f += 180;
		if (YX360f >= 360) {
			YX360f -= 360;
		}
		if (Bunki.isSet(tz, ty, tx, YX360f, ty - plusy, tx - plusx) != 0) {
			addPoint(tz, ty, tx, YX360f, 1);
		}
		// Blocks are registered before signals and antennas at both ends are rechecked and trains
		// refresh their block data.
		Heisoku.addRail(typ, spd, fz, fy, fx, tz, ty, tx);
		Heisoku.checkSignalAntennaHeisoku(fz, fy, fx);
		Heisoku.checkSignalAntennaHeisoku(tz, ty, tx);
		Train.renewHeisoku();
		// Type 3 buys no land. Type 2 buys the full corridor with flag 1. Every other type buys
		// the width-19 filtered corridor with flag 0. The ground IDs of the bought cells are
		// cleared from the pair list buyTochi returns.
		if (typ == 3) {
		} else if (typ == 2) {
			clearGroundID(buyTochi(Sub.getUseMeshRail(fy, fx, ty, tx, -1), (byte) 1));
		} else {
			clearGroundID(buyTochi(getUseMeshRail_Buy(fy, fx, ty, tx, 19), (byte) 0));
		}
	}

	public int getCostConstructRail(int fz, int fy, int fx, int tz, int ty, int tx) {
		int re;

		// A horizontal length of 100 costs 200 when either end is above height 0, and 50
		// otherwise.
		re = TUJLib.getLength(fy, fx, ty, tx);
		if (fz > 0 || tz > 0) {
			re = re * 2;
		} else {
			re = re / 2;
		}
		return re;
	}

	public long getCostBuyGround(int[] am) {
		long c = 0;

		// am holds (y, x) pairs, and each cell's price is summed into a long.
		for (int a = 0; a < am.Length; a += 2) {
			c = c + getPrice(am[a + 0], am[a + 1]);
		}
		return c;
	}

	public int[] getUseMeshRail_Buy(int fy, int fx, int ty, int tx, int len) {
		int i = 0;
		int[] mesh = null;
		int[] re = null;

		mesh = Sub.getUseMeshRail(fy, fx, ty, tx, len);
		re = new int[0];
		for (i = 0; i < mesh.Length; i += 2) {
			// Cells of types 6, 1 and 7 are skipped. Off-map cells report -1 and are kept, and
			// each kept cell is appended as a y, x pair.
			switch (getMapTyp(mesh[i], mesh[i + 1])) {
				case 6: case 1: case 7: {
					break;
				} default: {
					re = TUJLib.agg(re, mesh[i + 0]);
					re = TUJLib.agg(re, mesh[i + 1]);
					break;
				}
			}
		}
		return re;
	}

	public int getAngle(int pa, int pb) {
		int a, b, c;
		
		// Directions fold to four values, so the circular difference is at most 2; for example 0
		// and 3 give b 3, so c is 4 - 3 = 1.
		a = getDirection(pa);
		c = getDirection(pb);
		b = abs(a - c);
		if (b < 2) {
			c = b;
		} else {
			c = 4 - b;
		}
		return c;
	}

	public int getClrR(int c) {
		return getByteFromInt(c, 2);
	}

	public int getClrG(int c) {
		return getByteFromInt(c, 1);
	}

	public int getClrB(int c) {
		return getByteFromInt(c, 0);
	}

	/// <summary>
	/// n 0 and 1 mask one byte. Any other n shifts by 16 without masking, so bits above 23 stay in
	/// the result.
	/// </summary>
	public int getByteFromInt(int v, int n) {
		int re;

		if (n == 0) {
			re = (v & (0xff));
		} else if (n == 1) {
			re = ((v >> 8) & (0xff));
		} else {
			re = (v >> 16);
		}
		return re;
	}

	/// <summary>
	/// Reads m_la[0] as milliseconds, as getHour does, and returns the offset within the current
	/// 7-day span.
	/// </summary>
	public int getDiaRecordTime() {
		return (int) (m_la[0] % (7 * 24 * 3600_000));
	}

	public int getMYfromSY(int y) {
		return getMYfromRY(getRYfromSY(y));
	}

	public int getMYfromPY(int y) {
		return getMYfromRY(getRYfromPY(y));
	}

	public int getMYfromRY(int y) {
		return y / m_swa[6];
	}

	/// <summary>
	/// Measures from the frame centre, scales by m_swa[6] / m_iBlockSize and adds the view centre;
	/// for example height 480, m_swa[6] 16, block 8, centre 1000 and y 250 give 10 * 2 + 1000 =
	/// 1020.
	/// </summary>
	public int getRYfromSY(int y) {
		y = y - Frame.getHeight() / 2;
		y = y * m_swa[6] / m_iBlockSize;
		return y + m_sdwa[15];
	}

	public double getRYfromSYf(int y) {
		double ppy;

		ppy = y;
		ppy = ppy - Frame.getHeight() / 2.0;
		ppy = ppy * m_swa[6] / m_iBlockSize;
		ppy = ppy + m_sdwa[15];
		return ppy;
	}

	/// <summary>
	/// PY counts upward from the bottom row, so it is mirrored through Frame.getHeight() - y - 1
	/// before the SY conversion.
	/// </summary>
	public int getRYfromPY(int y) {
		return getRYfromSY(Frame.getHeight() - y - 1);
	}

	public double getRYfromPYf(int y) {
		return getRYfromSYf(Frame.getHeight() - y - 1);
	}

	public int getRYfromMY(int y) {
		return y * m_swa[6];
	}

	/// <summary>
	/// Returns the centre of the map cell rather than its corner.
	/// </summary>
	public int getRYfromMYC(int y) {
		return getRYfromMY(y) + m_swa[6] / 2;
	}

	public int getSYfromMY(int y) {
		return getSYfromRY(y * m_swa[6]);
	}

	public int getPYfromMY(int y) {
		return Frame.getHeight() - getSYfromMY(y) - 1;
	}

	public int getPYfromMY_AY() {
		return getPYfromMY(m_swa[4]);
	}

	/// <summary>
	/// Reverses getRYfromSY: 1020 gives 510 - 500 + 240 = 250 with the same values.
	/// </summary>
	public int getSYfromRY(int y) {
		y = y * m_iBlockSize / m_swa[6];
		y = y - m_sdwa[15] * m_iBlockSize / m_swa[6];
		return y + Frame.getHeight() / 2;
	}

	public int getPYfromRY(int y) {
		return Frame.getHeight() - getSYfromRY(y) - 1;
	}

	public int getMXfromSX(int x) {
		return getMXfromRX(getRXfromSX(x));
	}

	public int getMXfromRX(int x) {
		return x / m_swa[6];
	}

	public int getRXfromSX(int x) {
		x = x - Frame.getWidth() / 2;
		x = x * m_swa[6] / m_iBlockSize;
		return x + m_sdwa[16];
	}

	public double getRXfromSXf(int x) {
		double ppx;

		ppx = x;
		ppx = ppx - Frame.getWidth() / 2.0;
		ppx = ppx * m_swa[6] / m_iBlockSize;
		ppx = ppx + m_sdwa[16];
		return ppx;
	}

	public int getRXfromMX(int x) {
		return x * m_swa[6];
	}

	public int getRXfromMXC(int x) {
		return getRXfromMX(x) + m_swa[6] / 2;
	}

	public int getSXfromMX(int x) {
		return getSXfromRX(x * m_swa[6]);
	}

	public int getSXfromMX_AX() {
		return getSXfromMX(m_swa[5]);
	}

	public int getSXfromRX(int x) {
		x = x * m_iBlockSize / m_swa[6];
		x = x - m_sdwa[16] * m_iBlockSize / m_swa[6];
		return x + Frame.getWidth() / 2;
	}

	/// <summary>
	/// Bitmap rows run opposite to world y, so the position is mirrored within the map height
	/// m_swa[6] * m_swa[0] before scaling to m_iBMPHeight. X is not mirrored.
	/// </summary>
	public double getBYfromPY(int y) {
		double ppy;
		
		ppy = getRYfromPYf(y);
		ppy = m_swa[6] * m_swa[0] - ppy;
		ppy = ppy * m_iBMPHeight / (m_swa[6] * m_swa[0]);
		return ppy;
	}

	public double getBXfromSX(int x) {
		return getRXfromSXf(x) * m_iBMPWidth / (m_swa[6] * m_swa[1]);
	}

	public double getBHfromSH(int h) {
		return (double) m_iBMPHeight * h / m_iBlockSize / m_swa[0];
	}

	public double getBWfromSW(int w) {
		return (double) m_iBMPWidth * w / m_iBlockSize / m_swa[1];
	}

	/// <summary>
	/// Counts 10-minute slots, 1008 per 7 days here and 144 per day in getDiaTime.
	/// </summary>
	public int getDiaTime7() {
		return (int) (m_la[0] / 1000 / 60 / 10 % 1008);
	}

	public int getDiaTime() {
		return (int) (m_la[0] / 1000 / 60 / 10 % 144);
	}

	public int getDirection(int p) {
		int a;

		// Bit n and bit n + 4 give the same direction; the lowest match wins, and no matching bit
		// also gives 0.
		if ((p & 0x11) != 0) {
			a = 0;
		} else if ((p & 0x22) != 0) {
			a = 1;
		} else if ((p & 0x44) != 0) {
			a = 2;
		} else if ((p & 0x88) != 0) {
			a = 3;
		} else {
			a = 0;
		}
		return a;
	}

	public DJFont getDJFont() {
		DJFont a;

		// Before state 17 the M font is always used. Otherwise m_sba[16] selects M, S or T, and
		// getDJFontBig uses the same test.
		if (m_sba[16] == 0 || m_iState < 17) {
			a = m_fontM;
		} else if (m_sba[16] == 1) {
			a = m_fontS;
		} else {
			a = m_fontT;
		}
		return a;
	}

	public DJFont getDJFontBig() {
		DJFont a;

		if (m_sba[16] == 0 || m_iState < 17) {
			a = m_fontM;
		} else if (m_sba[16] == 1) {
			a = m_fontS;
		} else {
			a = m_fontT;
		}
		return a;
	}

	public DJFont getDJFontSmall() {
		DJFont a;

		if (m_sba[16] == 0) {
			a = m_fontS;
		} else {
			a = m_fontT;
		}
		return a;
	}

	public int getFontSize() {
		return getDJFont().getHeight();
	}

	public int getFontSizeBig() {
		return getDJFontBig().getHeight();
	}

	public int getFontSizeSmall() {
		return getDJFontSmall().getHeight();
	}

	public void setFontSmall() {
		m_tug.setFont(getDJFontSmall());
	}

	public void setFontStandard() {
		m_tug.setFont(getDJFont());
	}

	/// <summary>
	/// Returns the total hours elapsed on the clock, not the hour of the day; ams is an offset in
	/// milliseconds.
	/// </summary>
	public int getHour(int ams) {
		return (int) ((m_la[0] + ams) / 1000 / 60 / 60);
	}

	public int getHour() {
		return getHour(0);
	}

	public long getLandValue(int v) {
		// Odd values round down before halving, so 5 and 4 give the same land value.
		return pow_2_16(v / 2) / 4;
	}

	public long getLandValue_myx(int my, int mx) {
		return getLandValue(getMapVal_byx(my / Map.m_bms, mx / Map.m_bms));
	}

	public long getLandValue_byx(int by, int bx) {
		return getLandValue(getMapVal_byx(by, bx));
	}

	public int getTextWidth() {
		return Frame.getWidth() * 2 / getFontSize();
	}

	public int getVector(int d) {
		int a;

		// Returns the index of the lowest set bit of the low byte, or -1 when none is set.
		if ((d & 0x01) != 0) {
			a = 0;
		} else if ((d & 0x02) != 0) {
			a = 1;
		} else if ((d & 0x04) != 0) {
			a = 2;
		} else if ((d & 0x08) != 0) {
			a = 3;
		} else if ((d & 0x10) != 0) {
			a = 4;
		} else if ((d & 0x20) != 0) {
			a = 5;
		} else if ((d & 0x40) != 0) {
			a = 6;
		} else if ((d & 0x80) != 0) {
			a = 7;
		} else {
			a = -1;
		}
		return a;
	}

	public int getVectorDiff(int v, int w) {
		int a;

		a = abs(v - w);
		// Folds the difference onto a circle of eight, giving 0–4.
		if (a > 4) {
			a = 8 - a;
		}
		return a;
	}

	public int getVectorDiffFromD(int a, int b) {
		return getVectorDiff(getVector(a), getVector(b));
	}

	public int getMapVal_myx(int my, int mx) {
		return getMapVal_byx(my / Map.m_bms, mx / Map.m_bms);
	}

	public int getMapVal_byx(int by, int bx) {
		int val;

		// Blocks outside the Sub.m_iBY by Sub.m_iBX grid return -1.
		if (by < 0 || by >= Sub.m_iBY || bx < 0 || bx >= Sub.m_iBX) {
			val = -1;
		} else {
			val = Block.getLandValue(by * Sub.m_iBX + bx);
		}
		return val;
	}

	public float getNeiMapValAvg_myx(int my, int mx) {
		return getNeiMapValAvg_byx(my / Map.m_bms, mx / Map.m_bms);
	}

	/// <summary>
	/// Averages only the in-range neighbours among the four, counting zero values; with none in
	/// range the result is 0 / 0 as a float.
	/// </summary>
	public float getNeiMapValAvg_byx(int by, int bx) {
		int val;
		int cnt;
		int sum;

		sum = 0;
		cnt = 0;
		val = getMapVal_byx(by - 1, bx);
		if (val >= 0) {
			sum = sum + val;
			++cnt;
		}
		val = getMapVal_byx(by, bx - 1);
		if (val >= 0) {
			sum = sum + val;
			++cnt;
		}
		val = getMapVal_byx(by, bx + 1);
		if (val >= 0) {
			sum = sum + val;
			++cnt;
		}
		val = getMapVal_byx(by + 1, bx);
		if (val >= 0) {
			sum = sum + val;
			++cnt;
		}
		return (float) ((float) sum / (float) cnt);
	}

	public int getNeiMapValMax_byx(int by, int bx) {
		int val;
		int max;

		// Starts at 0, so out-of-range neighbours (-1) never raise the result and a block with
		// none gives 0.
		max = 0;
		val = getMapVal_byx(by - 1, bx);
		if (val > max) {
			max = val;
		}
		val = getMapVal_byx(by, bx - 1);
		if (val > max) {
			max = val;
		}
		val = getMapVal_byx(by, bx + 1);
		if (val > max) {
			max = val;
		}
		val = getMapVal_byx(by + 1, bx);
		if (val > max) {
			max = val;
		}
		return max;
	}

	public int getNeiMapValMax_myx(int my, int mx) {
		return getNeiMapValMax_byx(my / Map.m_bms, mx / Map.m_bms);
	}

	public int getMapTyp(int y, int x) { // my mx
		int typ;

		// The map is stored row-major, with m_swa[0] rows of m_swa[1] cells; outside it the result
		// is -1.
		if (y < 0 || y >= m_swa[0] || x < 0 || x >= m_swa[1]) {
			typ = -1;
		} else {
			typ = Map.m_aTyp[y * m_swa[1] + x];
		}
		return typ;
	}

	public int getMapIdx(int y, int x) { // my mx
		int idx;

		if (y < 0 || y >= m_swa[0] || x < 0 || x >= m_swa[1]) {
			idx = -1;
		} else {
			idx = m_sdwaMapIdx[y * m_swa[1] + x];
		}
		return idx;
	}

	public int getRoadNeighbor(int y, int x) {
		int a = 0;

		// Counts road cells among the four orthogonal neighbours, 0–4.
		if (isRoad(getMapTyp(y - 1, x)) != 0) {
			++a;
		}
		if (isRoad(getMapTyp(y + 1, x)) != 0) {
			++a;
		}
		if (isRoad(getMapTyp(y, x - 1)) != 0) {
			++a;
		}
		if (isRoad(getMapTyp(y, x + 1)) != 0) {
			++a;
		}
		return a;
	}

	public int[] getArrowVYX() {
		return TUJLib.getVector_Len(m_iArrowY, m_iArrowX, 100);
	}

	public void startGame_main1() {
		Heisoku.resize(0);
		Rail.resize(0);
		Train.resize(0);
		Train_rs.resize(0);
		Antenna.resize(0);
		Signal.resize(0);
		FoBuild.resize(0);
		Form.resize(0);
		Station.resize(0);
		StBuild.resize(0);
		RoadExtend.resize(0);
		Traveler.resize(0);
		Destination.resize(0);
		Transfer.resize(0);
		Route.resize(0);
		// Marks each slot that size() reports as unused by setting its y to -1.
		for (int a = 0; a < Bunki.size(); ++a) {
			Bunki.m_y[a] = -1;
		}
		for (int a = 0; a < Station.size(); ++a) {
			Station.m_y[a] = -1;
		}
		// b is split into base-3 digits t, i and c, each darkening the colour by its own mask; for
		// example b 13 gives 1, 1, 1 and 0xffffff - 0x444444 = 0xbbbbbb.
		for (int b = 0; b < 47; ++b) {
			int t, i, c;

			t = b % 3;
			i = b / 3 % 3;
			c = b / 9;
			BuyTrainClr[b] = 0x00_ffffff - (t * 0x00_222200 + i * 0x00_220022 + c * 0x00_002222);
		}
		m_la[4] = 0;
		m_la[5] = 0;
		m_la[6] = 0;
		m_la[7] = 0;
		m_la[8] = 0;
		m_la[9] = 0;
		m_la[10] = 0;
		m_la[13] = 0;
		m_la[11] = 0;
		m_la[12] = 0;
		m_la[0] = 7808400000L;
		if (m_sba[6] > 0) {
			m_la[0] = m_la[0] - 2764800000L;
		}
		initTimeScale();
		createMap(Sub.m_iBY, Sub.m_iBX);
		m_sba[3] = 8;
		m_la[9] = 0;
		m_swa[2] = 12;
		m_swa[3] = 360 - 45;
		// The view is centred on map cell (m_swa[4], m_swa[5]), and m_la[15..18] hold that centre
		// times 1000.
		m_sdwa[15] = m_swa[6] * m_swa[4];
		m_sdwa[16] = m_swa[6] * m_swa[5];
		m_la[17] = m_sdwa[15] * 1000;
		m_la[15] = m_la[17];
		m_la[18] = m_sdwa[16] * 1000;
		m_la[16] = m_la[18];
		// The starting fund grows with map area per 0x10000 units, and is ten times larger when
		// that title window position is 2.
		if (TUWnd2.m_ia2Pos[m_iWndTitleHajime] == 2) {
			setFund(Map.getArea() / 0x10000 * 1000000);
		} else {
			setFund(Map.getArea() / 0x10000 * 100000);
		}
		m_sdwa[17] = 0;
		m_la[2] = 0;
	}

	public void initTimeScale() {
		// Route's time scale is computed first and copied to Traveler and Train, so all three stay
		// equal.
		Route.m_timesc = pow_2(6 - m_sba[17]) * 48;
		Traveler.m_timesc = Route.m_timesc;
		Train.m_timesc = Traveler.m_timesc;
	}
}
