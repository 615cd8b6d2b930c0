/*
 * Generates and grows the town layer of the tile map: random road walks and branches, road tiles
 * whose type records which neighbours are roads, scattered tree and building tiles, and
 * per-station growth that adds houses and offices over time. Every road change goes through
 * createRoad, which recomputes the tile and its road neighbours so their types stay consistent.
 * The file also builds renderable models for map types from packed polygon arrays, splitting faces
 * into plain or per-face-normal primitives when m_bBuNorNow is set. develop is the per-tick
 * driver: it grows each station and StBuild area and advances pending RoadExtend heads.
 */
using com.nttdocomo.ui;
using com.nttdocomo;

partial class MainCanvas : Canvas
{
	/// <summary>
	/// Walks from the fine coordinates p[0],p[1] in direction p[2],p[3], laying road on the cell
	/// under the midpoint of each step until that cell is (my,mx). With a scale m_swa[6] of 8,
	/// start (4,4) and vx=1, the next point is (4,12) and the midpoint cell is (8/8, 16/8)... i.e.
	/// (0,1). Steps 0 and 1 always keep the start direction, steps up to 9 keep it while inside the
	/// border, and after that it steers toward the target with getSign.
	/// </summary>
	public void createMap_extendRoadP_main( int[] p, int my, int mx )
	{
		int i, y, x, ny, nx, fy, fx, vy, vx;
		vy = p[2]; vx = p[3]; y = p[0]; x = p[1];
		for( i = 0; ; i++ ){
			ny = y; nx = x;
			if( vy == 0 ){
				nx = nx + vx * m_swa[6];
			} else if( vx == 0 ){
				ny = ny + vy * m_swa[6];
			} else {
				// A diagonal step moves half the scale on each axis, so the midpoint still lands
				// on a neighbouring cell.
				ny = ny + vy * ( m_swa[6] / 2 );
				nx = nx + vx * ( m_swa[6] / 2 );
			}
			fy = ( y + ny ) / 2 / m_swa[6]; fx = ( x + nx ) / 2 / m_swa[6];
			createRoad( fy, fx );
			if( fy == my && fx == mx ) break;
			y = ny; x = nx;
			if( i < 2 ) continue;
			if( i < 10 && fy > 0 && fy < m_swa[0] - 1 && fx > 0 && fx < m_swa[1] - 1 ) continue;
			vy = getSign( my - fy );
			vx = getSign( mx - fx );
		}
	}
	/// <summary>
	/// Picks random cells in the window starting at (smy,smx) until one has no road on any of its
	/// four sides, lays road there and sends four branches out of it. Returns the chosen cell as
	/// {y, x}.
	/// </summary>
	public int[] createMap_extendRoadC( int rmy, int smy, int rmx, int smx )
	{
		int by, bx;
		int[] p = null;
		do {
			by = smy + RND_get( rmy ); bx = smx + RND_get( rmx );
		} while( searchNeiRoad4( by, bx, 0 ) >= 0 );
		createRoad( by, bx );
		// Each branch starts at the middle of one cell edge, in fine coordinates, and heads
		// outward: right, down, left, up.
		createMap_extendRoadC_main( by * m_swa[6] + m_swa[6] / 2, bx * m_swa[6] + m_swa[6], 0, 1 );
		createMap_extendRoadC_main( by * m_swa[6] + m_swa[6], bx * m_swa[6] + m_swa[6] / 2, 1, 0 );
		createMap_extendRoadC_main( by * m_swa[6] + m_swa[6] / 2, bx * m_swa[6], 0, -1 );
		createMap_extendRoadC_main( by * m_swa[6], bx * m_swa[6] + m_swa[6] / 2, -1, 0 );
		p = new int[2]; p[0] = by; p[1] = bx;
		return p;
	}
	/// <summary>
	/// Extends one branch step by step from fine point (ry,rx), laying road on each midpoint cell,
	/// until it hits a stopping road type or comes within two cells of the map edge.
	/// </summary>
	public void createMap_extendRoadC_main( int ry, int rx, int vy, int vx )
	{
		int dy, dx, k, fy, fx, d;
		dy = vy; dx = vx;
		for( k = 0; ; k++ ){
			fy = ry; fx = rx;
			if( dy == 0 ){
				fx = fx + dx * m_swa[6];
			} else if( dx == 0 ){
				fy = fy + dy * m_swa[6];
			} else {
				fy = fy + dy * ( m_swa[6] / 2 );
				fx = fx + dx * ( m_swa[6] / 2 );
			}
			int ky = ( fy + ry ) / 2 / m_swa[6], kx = ( fx + rx ) / 2 / m_swa[6];
			d = createRoad( ky, kx );
			// The first step's cell borders the branch's own start tile, so its result must not
			// end the branch.
			if( k > 0 ){
				switch( d ){
				// These createRoad results end the branch; a negative result (out of bounds or
				// type 24) does not.
				case 15: case 19: case 21: case 22: case 23: return;
				}
			}
			ry = fy; rx = fx;
			// After six steps, every fourth step may bend: a straight branch picks a random
			// sideways component of -1, 0 or 1, and a bent one straightens with even odds only
			// when it sits on a cell boundary.
			if( k > 5 ){
				if( ( k % 4 ) == 0 ){
					if( vy == 0 ){
						if( dy == 0 ){
							dy = dy + ( RND_get( 3 ) - 1 );
						} else if( rx % m_swa[6] == 0 && RND_get( 2 ) == 0 ){
							dy = 0;
						}
					} else {
						if( dx == 0 ){
							dx = dx + ( RND_get( 3 ) - 1 );
						} else if( ry % m_swa[6] == 0 && RND_get( 2 ) == 0 ){
							dx = 0;
						}
					}
				}
			}
			if( ky < 2 ) break;
			if( ky > m_swa[0] - 3 ) break;
			if( kx < 2 ) break;
			if( kx > m_swa[1] - 3 ) break;
		}
	}
	/// <summary>
	/// Turns the heading stored at p[idx..idx+3] by an degrees about the half-step point behind
	/// p[idx],p[idx+1] and returns the new point and heading as {y, x, vy, vx}.
	/// </summary>
	public int[] curve( int[] p, int idx, int an )
	{
		int k; int[] a = null;
		a = new int[4];
		a[0] = p[idx] - p[idx + 2] * ( m_swa[6] / 2 );
		a[1] = p[idx + 1] - p[idx + 3] * ( m_swa[6] / 2 );
		// Adding 360 keeps the sum non-negative before the modulo when an is negative; getSign
		// then reduces sin and cos to -1, 0 or 1.
		k = ( TUJLib.getAngleYX360( p[idx + 2], p[idx + 3] ) + 360 + an ) % 360;
		a[2] = TUJLib.getSign( FastMath.sin( k ) );
		a[3] = TUJLib.getSign( FastMath.cos( k ) );
		a[0] = a[0] + a[2] * ( m_swa[6] / 2 ); a[1] = a[1] + a[3] * ( m_swa[6] / 2 );
		return a;
	}
	/// <summary>
	/// Returns -2 outside the map and -1 on type 24, leaving the tile unchanged; otherwise returns
	/// the new road type from createRoad_main.
	/// </summary>
	public int createRoad( int my, int mx )
	{
		if( my < 0 || my >= Map.m_my || mx < 0 || mx >= Map.m_mx ) return -2;
		int t = getMapTyp( my, mx );
		if( t == 24 ) return -1;
		int i, by, bx; int d;
		d = createRoad_main( my, mx );
		// Each adjacent road tile is recomputed so its neighbour sum includes the new tile;
		// without this its type would still lack this side.
		for( i = 0; i < 4; i++ ){
			by = my + getVY4( i ); bx = mx + getVX4( i );
			if( isRoad( by, bx ) == 0 ) continue;
			createRoad_main( by, bx );
		}
		return d;
	}
	/// <summary>
	/// Lays road at the cell stored in m_swa[4], m_swa[5] and pays m_sqwCost; a negative cost means
	/// nothing is built or charged.
	/// </summary>
	public void createRoad()
	{
		if( m_sqwCost < 0 ) return;
		createRoad( m_swa[4], m_swa[5] );
		addFund( - m_sqwCost );
	}
	/// <summary>
	/// Sums pow_2 of each direction index that has a road neighbour and stores k + 8 as the tile
	/// type, which keeps road types in the 8..23 range isRoad checks.
	/// </summary>
	public int createRoad_main( int my, int mx )
	{
		int d;
		int k = 0;
		for( d = 0; d < 4; d++ ){
			// searchNeiRoad4 returns the next road direction at or after d, and the loop's d++
			// then moves past it, so each direction is counted at most once.
			d = searchNeiRoad4( my, mx, d );
			if( d < 0 ) break;
			k = k + pow_2( d );
		}
		// Any building is removed and the tile's parameters and ground id are reset before the
		// tile becomes road.
		Building.remove( my, mx );
		setMapTyp( my, mx, k + 8 );
		Map.setPrmAll( my, mx, -1, -1 );
		if( Map.isRoadCross( my, mx ) != 0 ) Crossing.add( my, mx );
		clearGroundID( my, mx );
		return k + 8;
	}
	/// <summary>
	/// Turns 256 random type-4 tiles inside a 120 by 120 window at (sy,sx) into type 5; i only
	/// advances on a conversion, so misses retry.
	/// </summary>
	public void createMap_hayashi( int sy, int sx )
	{
		int i, by, bx;
		for( i = 0; i < 256; ){
			by = sy + RND_get( 120 ); bx = sx + RND_get( 120 );
			if( getMapTyp( by, bx ) != 4 ) continue;
			setMapTyp( by, bx, 5 ); i++;
		}
	}
	/// <summary>
	/// Makes 8 tries within three cells of (my,mx) for type 37 or 38 and 16 tries within five cells
	/// for type 25 or 26, building only on type-4 tiles and giving each a fresh m_iIdx index.
	/// </summary>
	public void createMap_building( int my, int mx )
	{
		int i, by, bx;
		int ridx;
		for( i = 0; i < 8; i++ ){
			by = my + RND_get( 7 ) - 3; bx = mx + RND_get( 7 ) - 3;
			if( getMapTyp( by, bx ) != 4 ) continue;
			ridx = m_iIdx++;
			// RND_get(5)/3 is 0 for results 0-2 and 1 for 3-4, so the lower type is more common.
			constructBuilding_main( by, bx, RND_get( 5 ) / 3 + 37, -1, ridx );
		}
		for( i = 0; i < 16; i++ ){
			by = my + RND_get( 11 ) - 5; bx = mx + RND_get( 11 ) - 5;
			if( getMapTyp( by, bx ) != 4 ) continue;
			ridx = m_iIdx++;
			constructBuilding_main( by, bx, RND_get( 5 ) / 3 + 25, -1, ridx );
		}
	}
	public byte isRoad( int my, int mx )
	{
		return isRoad( getMapTyp( my, mx ) );
	}
	public byte isRoad( int t )
	{
		if( t >= 8 && t <= 23 ) return 1;
		return 0;
	}
	/// <summary>
	/// Returns the first direction index from d4 to 3 whose neighbour is a road, or -1 if none is.
	/// </summary>
	public int searchNeiRoad4( int my, int mx, int d4 )
	{
		int i;
		for( i = d4; i < 4; i++ ){
			if( isRoad( getMapTyp( my + getVY4( i ), mx + getVX4( i ) ) ) > 0 ) break;
		}
		if( i == 4 ) return -1;
		return i;
	}
	/// <summary>
	/// Direction indices for both getVY4 and getVX4 are 0 right (+x), 1 down (+y), 2 left (-x), 3
	/// up (-y).
	/// </summary>
	public int getVY4( int d4 )
	{
		if( d4 == 1 ) return 1;
		if( d4 == 3 ) return -1;
		return 0;
	}
	public int getVX4( int d4 ){
		if( d4 == 0 ) return 1;
		if( d4 == 2 ) return -1;
		return 0;
	}
	/// <summary>
	/// Eight directions at 45 degree steps, reduced to -1, 0 or 1 per axis by getSign.
	/// </summary>
	public int getVY8( int d8 )
	{
		return TUJLib.getSign( FastMath.sin( d8 * 45 ) );
	}
	public int getVX8( int d8 )
	{
		return TUJLib.getSign( FastMath.cos( d8 * 45 ) );
	}
	/// <summary>
	/// Builds a Group with triangle and quad primitives for map type t; when m_bBuNorNow is set,
	/// per-face-normal variants are added as well, and any primitive with no faces is null and left
	/// out.
	/// </summary>
	public Model createModel( int t )
	{
		Model model = null;
		int texNo; int[] po, co, li;
		Texture texture = null;
		model = new Model();
		model.m_gr = new Group(); model.m_prTN = createPrimitive( t, 3, 0 );
		if( model.m_prTN != null ) model.m_gr.addElement( model.m_prTN );
		model.m_prQN = createPrimitive( t, 4, 0 );
		if( model.m_prQN != null ) model.m_gr.addElement( model.m_prQN );
		if( m_bBuNorNow != 0 ){
			model.m_prTP = createPrimitive( t, 3, Primitive.NORMAL_PER_FACE );
			if( model.m_prTP != null ) model.m_gr.addElement( model.m_prTP );
			model.m_prQP = createPrimitive( t, 4, Primitive.NORMAL_PER_FACE );
			if( model.m_prQP != null ) model.m_gr.addElement( model.m_prQP );
		}
		switch( t ){
		// All listed types except 13, 20, 15 and 23 share texture 5; texNo starts at 0 so the
		// assignments below only override it.
		case 13: case 20: case 15: case 23: case 25: case 26: case 27: case 37: case 38: case 39: case 4:
			texNo = 0;
			if( t == 13 ) texNo = 0;
			if( t == 20 ) texNo = 1;
			if( t == 15 ) texNo = 2;
			if( t == 23 ) texNo = 3;
			if( t == 25 ) texNo = 5;
			if( t == 26 ) texNo = 5;
			if( t == 27 ) texNo = 5;
			if( t == 37 ) texNo = 5;
			if( t == 38 ) texNo = 5;
			if( t == 39 ) texNo = 5;
			if( t == 4 ) texNo = 5;
			texture = m_texMain[texNo];
			if( model.m_prTN != null ) model.m_prTN.setTexture( texture );
			if( model.m_prTP != null ) model.m_prTP.setTexture( texture );
			if( model.m_prQN != null ) model.m_prQN.setTexture( texture );
			if( model.m_prQP != null ) model.m_prQP.setTexture( texture );
			break;
		}
		// Types 13, 20, 15 and 23 are a single 100 by 100 quad centred on the origin with the full
		// 0..63 texture range; all other types are coloured from readBuildingColor.
		if( t == 13 ){
			po = new int[13];
			po[0] = 4; po[1] = -50; po[2] = -50; po[3] = 0; po[4] = 50; po[5] = -50; po[6] = 0; po[7] = 50; po[8] = 50; po[9] = 0; po[10] = -50; po[11] = 50; po[12] = 0;
			co = new int[8];
			co[0] = 0; co[1] = 0; co[2] = 63; co[3] = 0; co[4] = 63; co[5] = 63; co[6] = 0; co[7] = 63;
			li = new int[1]; li[0] = -1;
			createModel_main( model, po, co, li, 0, 0 );
		} else if( t == 20 ){
			po = new int[13];
			po[0] = 4; po[1] = -50; po[2] = -50; po[3] = 0; po[4] = 50; po[5] = -50; po[6] = 0; po[7] = 50; po[8] = 50; po[9] = 0; po[10] = -50; po[11] = 50; po[12] = 0;
			co = new int[8];
			co[0] = 0; co[1] = 0; co[2] = 63; co[3] = 0; co[4] = 63; co[5] = 63; co[6] = 0; co[7] = 63;
			li = new int[1]; li[0] = -1;
			createModel_main( model, po, co, li, 0, 0 );
		} else if( t == 15 ){
			po = new int[13];
			po[0] = 4; po[1] = -50; po[2] = -50; po[3] = 0; po[4] = 50; po[5] = -50; po[6] = 0; po[7] = 50; po[8] = 50; po[9] = 0; po[10] = -50; po[11] = 50; po[12] = 0;
			co = new int[8];
			co[0] = 0; co[1] = 0; co[2] = 63; co[3] = 0; co[4] = 63; co[5] = 63; co[6] = 0; co[7] = 63;
			li = new int[1]; li[0] = -1;
			createModel_main( model, po, co, li, 0, 0 );
		} else if( t == 23 ){
			po = new int[13];
			po[0] = 4; po[1] = -50; po[2] = -50; po[3] = 0; po[4] = 50; po[5] = -50; po[6] = 0; po[7] = 50; po[8] = 50; po[9] = 0; po[10] = -50; po[11] = 50; po[12] = 0;
			co = new int[8];
			co[0] = 0; co[1] = 0; co[2] = 63; co[3] = 0; co[4] = 63; co[5] = 63; co[6] = 0; co[7] = 63;
			li = new int[1]; li[0] = -1;
			createModel_main( model, po, co, li, 0, 0 );
		} else {
			model.setColor( readBuildingColor( t ) );
			model.useColor( 0 );
		}
		return model;
	}
	/// <summary>
	/// Writes texture coordinates for the packed polygon list po into the model's primitives in the
	/// same face order used when they were built. A polygon entry is its vertex count followed by
	/// three ints per vertex, so a triangle takes 10 ints and a quad 13.
	/// </summary>
	public void createModel_main( Model m, int[] po, int[] co, int[] li, int cy, int cx )
	{
		int qn, n, l, i, qp, tn, tp, ind, uv;
		int[] texTN = null; int[] texTP = null; int[] texQN = null; int[] texQP = null;
		if( m.m_prTN != null ) texTN = m.m_prTN.getTextureCoordArray();
		if( m.m_prTP != null ) texTP = m.m_prTP.getTextureCoordArray();
		if( m.m_prQN != null ) texQN = m.m_prQN.getTextureCoordArray();
		if( m.m_prQP != null ) texQP = m.m_prQP.getTextureCoordArray();
		qn = 0; tn = 0; tp = 0; l = 0; qp = 0; i = 0; ind = 0;
		while( l < po.Length ){
			switch( po[l] ){
			case 3:
				// Each vertex takes two values from co: even positions get cx added, odd ones cy.
				l = l + 10;
				for( n = 0; n < 6; n++ ){
					uv = co[ind];
					ind++;
					if( ( n & 1 ) == 0 ){
						uv = uv + cx;
					} else {
						uv = uv + cy;
					}
					// Faces with a negative li entry go to the per-face-normal primitive when
					// normals are on, matching the split made in createPrimitive_Po.
					if( li[i] < 0 && m_bBuNorNow != 0 ){
						texTP[tp] = uv;
						tp++;
					} else {
						texTN[tn] = uv;
						tn++;
					}
				}
				break;
			default:
				// Any count other than 3 is read as a quad.
				l = l + 13;
				for( n = 0; n < 8; n++ ){
					uv = co[ind];
					ind++;
					if( ( n & 1 ) == 0 ){
						uv = uv + cx;
					} else {
						uv = uv + cy;
					}
					if( li[i] < 0 && m_bBuNorNow != 0 ){
						texQP[qp] = uv;
						qp++;
					} else {
						texQN[qn] = uv;
						qn++;
					}
				}
				break;
			}
			i++;
		}
	}
	/// <summary>
	/// Counts the polygons of the requested side count in the packed array, then copies their
	/// vertices into a per-face-coloured Primitive; returns null when there are none.
	/// </summary>
	public Primitive createPrimitive( int[] ia, int type )
	{
		int i, n, nor, cnt;
		Primitive p = null;
		int[] primArray;
		int po_num;
		cnt = 0;
		if( type == 3 ) po_num = 3; else po_num = 4;
		for( n = 0; n < ia.Length; n++ ){
			if( ia[n] == po_num ){
				cnt++;
			}
			// Jumps over this polygon's coordinates; the loop's n++ then lands on the next count.
			n = n + ia[n] * 3;
		}
		if( cnt == 0 ){
			return null;
		} else {
			nor = 0;
			if( m_bBuNorNow != 0 ) nor = Primitive.NORMAL_PER_FACE;
			p = new Primitive( type, nor | Primitive.COLOR_PER_FACE, cnt );
			primArray = p.getVertexArray();
			cnt = 0;
			for( n = 0; n < ia.Length; n++ ){
				if( ia[n] != po_num ){
					n = n + ia[n] * 3;
					continue;
				}
				for( i = cnt * po_num * 3; i < ( cnt + 1 ) * po_num * 3; i++ ){
					n++;
					primArray[i] = ia[n];
				}
				cnt++;
			}
			createNormalArray( p );
			return p;
		}
	}
	/// <summary>
	/// Returns a flat textured quad primitive for types 13, 20, 15 and 23. For other types with
	/// normals on, the no-normal slot (no == 0) stays null so only the normal variant is built.
	/// </summary>
	public Primitive createPrimitive( int t, int p, int no )
	{
		int[] po;
		int[] li = null;
		if( t == 13 ){
			po = new int[13];
			po[0] = 4; po[1] = -50; po[2] = -50; po[3] = 0; po[4] = 50; po[5] = -50; po[6] = 0; po[7] = 50; po[8] = 50; po[9] = 0; po[10] = -50; po[11] = 50; po[12] = 0;
			li = new int[1]; li[0] = -1;
			return createPrimitive_Po( po, p, li, no );
		} else if( t == 20 ){
			po = new int[13];
			po[0] = 4; po[1] = -50; po[2] = -50; po[3] = 0; po[4] = 50; po[5] = -50; po[6] = 0; po[7] = 50; po[8] = 50; po[9] = 0; po[10] = -50; po[11] = 50; po[12] = 0;
			li = new int[1]; li[0] = -1;
			return createPrimitive_Po( po, p, li, no );
		} else if( t == 15 ){
			po = new int[13];
			po[0] = 4; po[1] = -50; po[2] = -50; po[3] = 0; po[4] = 50; po[5] = -50; po[6] = 0; po[7] = 50; po[8] = 50; po[9] = 0; po[10] = -50; po[11] = 50; po[12] = 0;
			li = new int[1]; li[0] = -1;
			return createPrimitive_Po( po, p, li, no );
		} else if( t == 23 ){
			po = new int[13];
			po[0] = 4; po[1] = -50; po[2] = -50; po[3] = 0; po[4] = 50; po[5] = -50; po[6] = 0; po[7] = 50; po[8] = 50; po[9] = 0; po[10] = -50; po[11] = 50; po[12] = 0;
			li = new int[1]; li[0] = -1;
			return createPrimitive_Po( po, p, li, no );
		} else if( no == 0 && m_bBuNorNow != 0 ) return null;
		return createPrimitive( t, p );
	}
	/// <summary>
	/// Like the array overload, but textured, and with normals on it keeps only faces whose light
	/// entry is non-negative for nor == 0 or negative for NORMAL_PER_FACE.
	/// </summary>
	public Primitive createPrimitive_Po( int[] ia, int type, int[] light, int nor )
	{
		int po_num;
		int i, j, n, cnt, ind;
		Primitive p = null;
		int[] primArray;
		if( type == 3 ) po_num = 3; else po_num = 4;
		if( m_bBuNorNow == 0 ) nor = 0;
		cnt = 0; ind = 0;
		// n and ind advance together once per polygon, so ind indexes light by polygon.
		for( n = 0; n < ia.Length; n++, ind++ ){
			if( ia[n] == po_num ){
				if( m_bBuNorNow == 0 ){
					cnt++;
				} else {
					if( nor == 0 && light[ind] >= 0 ){
						cnt++;
					}
					if( nor == Primitive.NORMAL_PER_FACE && light[ind] < 0 ){
						cnt++;
					}
				}
			}
			n = n + ia[n] * 3;
		}
		if( cnt == 0 ){
			return null;
		} else {
			p = new Primitive( type, nor | Primitive.TEXTURE_COORD_PER_VERTEX | Primitive.TEXTURE_COLORKEY, cnt );
			primArray = p.getVertexArray();
			cnt = 0;
			for( n = 0, i = 0; n < ia.Length; n++, i++ ){
				if( ia[n] != po_num ){
					n = n + ia[n] * 3;
					continue;
				}
				if( m_bBuNorNow != 0 ){
					if( nor == 0 && light[i] < 0 ){
						n = n + ia[n] * 3;
						continue;
					}
					if( nor == Primitive.NORMAL_PER_FACE && light[i] >= 0 ){
						n = n + ia[n] * 3;
						continue;
					}
				}
				for( j = cnt * po_num * 3; j < ( cnt + 1 ) * po_num * 3; j++ ){
					n++;
					primArray[j] = ia[n];
				}
				cnt++;
			}
			if( nor == 0 ) return p;
			createNormalArray( p );
			return p;
		}
	}
	/// <summary>
	/// Returns a 10-entry colour array for building type t. Houses (below 37) are offset from 25
	/// and get t times 0x4080C subtracted from entries 0, 2, 4 and 6; offices are offset from 37
	/// and get t times 0x80808 subtracted from all five even entries. For type 26 the house step is
	/// applied once.
	/// </summary>
	public int[] readBuildingColor( int t )
	{
		int i;
		int[] homeClr = null; int[] officeClr = null;
		if( t < 37 ){
			t = t - 25;
			homeClr = new int[10];
			homeClr[0] = 16772829; homeClr[1] = -1; homeClr[2] = 13421772; homeClr[3] = -1; homeClr[4] = 16772829; homeClr[5] = -1; homeClr[6] = 13421772; homeClr[7] = -1; homeClr[8] = 11184810; homeClr[9] = -1;
			for( i = 0; i < 8; i = i + 2 ){
				homeClr[i] = homeClr[i] - t * 0x4080C;
			}
			return homeClr;
		}
		t = t - 37;
		officeClr = new int[10];
		officeClr[0] = 12303291; officeClr[1] = -1; officeClr[2] = 11184810; officeClr[3] = -1; officeClr[4] = 12303291; officeClr[5] = -1; officeClr[6] = 11184810; officeClr[7] = -1; officeClr[8] = 13421772; officeClr[9] = -1;
		for( i = 0; i < 10; i = i + 2 ){
			officeClr[i] = officeClr[i] - t * 0x80808;
		}
		return officeClr;
	}
	/// <summary>
	/// Cross product of the edges from the first vertex at idx to the second and third, giving an
	/// unnormalised face normal.
	/// </summary>
	public Vector3D createNormalArray( int[] ia, int idx )
	{
		Vector3D v1 = null; Vector3D v2 = null;
		v1 = new Vector3D( ia[idx + 3] - ia[idx], ia[idx + 4] - ia[idx + 1], ia[idx + 5] - ia[idx + 2] );
		v2 = new Vector3D( ia[idx + 6] - ia[idx], ia[idx + 7] - ia[idx + 1], ia[idx + 8] - ia[idx + 2] );
		v1.cross( v2 );
		return v1;
	}
	public void createNormalArray( Primitive pr )
	{
		int i, stride;
		int[] normals = null;
		Vector3D v = null;
		if( m_bBuNorNow == 0 ) return;
		// Quads hold 12 ints per face and triangles 9.
		stride = 12;
		if( pr.getPrimitiveType() == 3 ) stride = 9;
		normals = pr.getNormalArray();
		for( i = 0; i < pr.size(); i++ ){
			v = createNormalArray( pr.getVertexArray(), i * stride );
			// Components are scaled by 4096 into the integer array, then normalize rescales each
			// triple in place.
			normals[i * 3] = ( int )( v.getX() * 4096.0d );
			normals[i * 3 + 1] = ( int )( v.getY() * 4096.0d );
			normals[i * 3 + 2] = ( int )( v.getZ() * 4096.0d );
			Primitive.normalize( normals, i * 3 );
		}
	}
	/// <summary>
	/// Converts map cell coordinates to block coordinates by dividing by Map.m_bms.
	/// </summary>
	public void checkMapVal_myx( int my, int mx )
	{
		checkMapVal_byx( my / Map.m_bms, mx / Map.m_bms );
	}
	public void checkMapVal( int i )
	{
		checkMapVal_byx( i / Sub.m_iBX, i % Sub.m_iBX );
	}
	/// <summary>
	/// Only values with the low bit set are updated: the value rises by 1 when a neighbour block is
	/// more than m_sba[17] higher, otherwise falls by 1, and the four neighbours are then marked so
	/// the change spreads.
	/// </summary>
	public void checkMapVal_byx( int by, int bx )
	{
		int n = getMapVal_byx( by, bx );
		if( ( n & 1 ) == 0 ) return;
		if( getNeiMapValMax_byx( by, bx ) > n + m_sba[17] ){
			addMapVal_byx( by, bx, 1 );
		} else {
			addMapVal_byx( by, bx, -1 );
		}
		setMapValBit_byx( by - 1, bx, 1 );
		setMapValBit_byx( by + 1, bx, 1 );
		setMapValBit_byx( by, bx - 1, 1 );
		setMapValBit_byx( by, bx + 1, 1 );
	}
	/// <summary>
	/// Runs one growth pass: every valid non-yard station, then every valid StBuild, then each
	/// active road extension head.
	/// </summary>
	public void develop()
	{
		int i, by, bx, t;
		for( i = Station.size() - 1; i >= 0; i-- ){
			if( Station.isValid( i ) == 0 ) continue;
			if( Station.isYard( i ) != 0 ) continue;
			develop_main( i, -1 );
		}
		for( i = StBuild.size() - 1; i >= 0; i-- ){
			if( StBuild.isValid( i ) == 0 ) continue;
			develop_main( -1, i );
		}
		for( i = 0; i < RoadExtend.size(); i++ ){
			if( RoadExtend.isValid( i ) == 0 ) continue;
			by = RoadExtend.m_my[i]; bx = RoadExtend.m_mx[i];
			t = getMapTyp( by + RoadExtend.m_vy[i], bx + RoadExtend.m_vx[i] );
			if( t == 24 || t == 6 ) continue;
			// Only about one head in 32 tries to extend per pass, and only if the map value at the
			// head is at least its Manhattan distance from its StBuild.
			if( RND_get( 32 ) > 0 ) continue;
			int n = RoadExtend.m_sb[i];
			if( getMapVal_myx( by, bx ) < abs( StBuild.obj[n].m_my - by ) + abs( StBuild.obj[n].m_mx - bx ) ) continue;
			if( extendRoad( by, bx, RoadExtend.m_vy[i], RoadExtend.m_vx[i] ) != 0 ){
				RoadExtend.advance( i );
				// After a successful extension, the head's value is raised to within m_sba[17] of
				// its highest neighbour.
				int c = getNeiMapValMax_myx( by, bx ) - getMapVal_myx( by, bx );
				if( c > m_sba[17] ) addMapVal_myx( by, bx, c - m_sba[17] );
			} else {
				RoadExtend.erase( i );
			}
		}
	}
	/// <summary>
	/// Returns 1 for tiles a building may replace; types 0, 1, 2, 6, 7, 24 and roads 8..23 return
	/// 0.
	/// </summary>
	public byte isConstruct( int my, int mx )
	{
		byte ans;
		int t = getMapTyp( my, mx );
		if( t == 0 ){
			ans = 0;
		} else if( t == 1 ){
			ans = 0;
		} else if( t == 2 ){
			ans = 0;
		} else if( t == 6 ){
			ans = 0;
		} else if( t == 7 ){
			ans = 0;
		} else if( t == 24 ){
			ans = 0;
		} else if( isRoad( t ) != 0 ){
			ans = 0;
		} else {
			ans = 1;
		}
		return ans;
	}
	/// <summary>
	/// Grows around either station st or StBuild sb, which supplies its own station and position.
	/// Each of the two loops runs at most once, since every path ends in break: one house try
	/// drawing on m_PDH, then one office try drawing on m_PDO.
	/// </summary>
	public void develop_main( int st, int sb )
	{
		int i, j, k, p, officeEv, homeEv, sz, my, mx; int d;
		if( sb >= 0 ){
			st = StBuild.obj[sb].m_st;
			my = StBuild.obj[sb].m_my; mx = StBuild.obj[sb].m_mx;
		} else {
			my = Station.m_y[st]; mx = Station.m_x[st];
		}
		if( st < 0 ) return;
		// The offset range d is (30 - 2*m_sba[17]) squared; with m_sba[17] of 5 it is 400, and
		// RND*RND/4096 then gives offsets up to 38 cells, biased toward the centre.
		d = 30 - m_sba[17] * 2;
		d = d * d;
		int t;
		if( RND_get( 32 ) == 0 ){
			if( getMapVal_myx( my, mx ) < Math.sqrt( Station.m_PLM[st] >> 5 ) ){
				addMapVal_myx( my, mx, 3 );
			} else {
				addMapVal_myx( my, mx, -1 );
			}
		}
		int sy, sx;
		int r = 1;
		k = Station.m_PDH[st];
		while( true ){
			if( k < 16 ) break;
			t = RND_get( d ) * RND_get( d ) / 0x1000 * ( RND_get( 2 ) * 2 - 1 );
			p = RND_get( d ) * RND_get( d ) / 0x1000 * ( RND_get( 2 ) * 2 - 1 );
			i = t + my; j = p + mx;
			if( isConstruct( i, j ) == 0 ) break;
			checkMapVal_myx( i, j );
			homeEv = eviction( i, j );
			int a;
			int neighbor = getRoadNeighbor( i, j );
			a = 5 / ( neighbor + 1 );
			// The clamp keeps k*500 and k*400 in int range: 2386092 * 900 is 2147482800.
			if( k > 2386092 ) k = 2386092;
			// Size is the fourth root of a random demand term, divided by the distance term plus
			// 5, minus the eviction cost. For k = 1000000 the root is at least about 141; at
			// distance 3 with a = 2 that gives 141 / 11, about 12.
			sz = ( int )( Math.sqrt( Math.sqrt( RND_get( k * 500 ) + k * 400 ) ) / ( ( abs( t ) + abs( p ) ) * a / r + 5 ) - homeEv );
			// Stops when the size is below 1, or below the eviction cost on anything other than a
			// type-5 tile.
			if( sz < 1 || sz < homeEv && getMapTyp( i, j ) != 5 ) break;
			if( sz >= 12 ) sz = 12;
			// Demand falls by size squared times 128, e.g. 18432 for size 12, floored at 0; houses
			// use types 25..36.
			Station.m_PDH[st] = Station.m_PDH[st] - sz * sz * 128;
			if( Station.m_PDH[st] < 0 ) Station.m_PDH[st] = 0;
			constructBuilding( i, j, sz - 1 + 25, -1 );
			addMapVal_myx( i, j, 2 );
			break;
		}
		k = Station.m_PDO[st];
		d = d / 2;
		p = -1;
		while( true ){
			if( k < 16 ) break;
			sy = RND_get( d ) * RND_get( d ) / 0x1000 * ( RND_get( 2 ) * 2 - 1 );
			sx = RND_get( d ) * RND_get( d ) / 0x1000 * ( RND_get( 2 ) * 2 - 1 );
			j = sy + my; i = sx + mx;
			if( isConstruct( j, i ) == 0 ) break;
			checkMapVal_myx( j, i );
			officeEv = eviction( j, i );
			// p starts at -1 and becomes 0 next to any tile of type 37 or more, and each adjacent
			// type of 38 or more doubles k.
			if( getMapTyp( j - 1, i ) >= 37 ) p = 0;
			if( getMapTyp( j + 1, i ) >= 37 ) p = 0;
			if( getMapTyp( j, i - 1 ) >= 37 ) p = 0;
			if( getMapTyp( j, i + 1 ) >= 37 ) p = 0;
			if( getMapTyp( j - 1, i ) >= 38 ) k = k * 2;
			if( getMapTyp( j + 1, i ) >= 38 ) k = k * 2;
			if( getMapTyp( j, i - 1 ) >= 38 ) k = k * 2;
			if( getMapTyp( j, i + 1 ) >= 38 ) k = k * 2;
			int a;
			int neighbor = getRoadNeighbor( j, i );
			a = 5 / ( neighbor + 1 );
			if( k > 2386092 ) k = 2386092;
			// mx is reused here as the office size; the position was already copied into i.
			mx = ( int )( Math.sqrt( Math.sqrt( RND_get( k * 500 ) + k * 400 ) ) / ( ( abs( sy ) + abs( sx ) ) * a / r + 5 ) - officeEv + p );
			if( mx < 1 || mx < officeEv && getMapTyp( j, i ) != 5 ) break;
			if( mx >= 12 ) mx = 12;
			Station.m_PDO[st] = Station.m_PDO[st] - mx * mx * 128;
			if( Station.m_PDO[st] < 0 ) Station.m_PDO[st] = 0;
			// Offices use types 37..48.
			constructBuilding( j, i, mx - 1 + 37, -1 );
			addMapVal_myx( j, i, 2 );
			break;
		}
	}
	/// <summary>
	/// Lays road at (my,mx) and one cell further along (vy,vx); returns 1 only if the second cell
	/// accepted road.
	/// </summary>
	public byte extendRoad( int my, int mx, int vy, int vx )
	{
		createRoad( my, mx );
		byte ans;
		if( createRoad( my + vy, mx + vx ) >= 0 ){
			ans = 1;
		} else {
			ans = 0;
		}
		return ans;
	}
	/// <summary>
	/// Folds cell-scale coordinates into a 49 by 49 index; (50, 3) gives 1 * 49 + 3 = 52.
	/// </summary>
	public int getDI_dyx( int dy, int dx )
	{
		return ( dy % 49 ) * 49 + dx % 49;
	}
	public int getDI_ryx( int ry, int rx )
	{
		return getDI_dyx( ry / 800, rx / 800 );
	}
	public int getDI_myx( int my, int mx ){
		return getDI_ryx( my * m_swa[6], mx * m_swa[6] );
	}
	/// <summary>
	/// Places building type t with an id from rndID; constructBuilding2 sets the tile type, stores
	/// the Building.add result as the tile index and clears the ground id.
	/// </summary>
	public void constructBuilding( int my, int mx, int t, int owner )
	{
		constructBuilding2( my, mx, t, rndID( t ), owner );
	}
	public void constructBuilding2( int my, int mx, int t, int id, int owner )
	{
		setMapTyp( my, mx, t );
		setMapIdx( my, mx, Building.add( my, mx, t, id, owner ) );
		clearGroundID( my, mx );
	}
}
