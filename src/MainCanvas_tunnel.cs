using System;

partial class MainCanvas:Canvas{

  /// <summary>
  /// Splits the segment from the current start (m_iFZ, m_iFY, m_iFX) to the new end (m_iNZ, m_iNY,
  /// m_iNX) into points with Sub.divisionMesh. It adds a rail between each pair of consecutive
  /// points, then moves the start to the new end and projects the next end one more step along the
  /// same vector. Finally it charges m_sqwCost.
  /// </summary>
  public void constructTunnel(){
    int i;
    int[] moto = null;
    // moto is read as flat z,y,x triples. Each pass uses one point and the next, so n points give
    // n-1 rails.
    moto = Sub.divisionMesh(m_iFZ,m_iFY,m_iFX,m_iNZ,m_iNY,m_iNX);
    // ここで新規のRail
    for(i = 0 ;i < moto.Length - 3;i += 3){
      int fz , fy , fx , tz , ty , tx , typ;
      fz = moto[i];
      fy = moto[i + 1];
      fx = moto[i + 2];
      tz = moto[i + 3];
      ty = moto[i + 4];
      tx = moto[i + 5];
      typ = 3;
      // A piece keeps type 3 only when Map.getZ_RYX at both ends is at least 50 above the rail's
      // z. For example, a rail at z 100 with 140 at one end gives 140 < 150, so it becomes type 2.
      if(Map.getZ_RYX(fy,fx) < fz + 50 || Map.getZ_RYX(ty,tx) < tz + 50 ){
	//もし、トンネルができなかったら
	typ = 2;
      }
      addRail(typ,m_iRailSpd,fz , fy , fx , tz , ty , tx);
    }
    // dz, dy, dx must be taken before m_iF* is overwritten with the new end.
    int dz , dy , dx;
    // Example: going from (0,100,100) to (0,100,300) gives dx 200, so the projected next end x is
    // 300 + 200 = 500.
    dz = m_iNZ - m_iFZ;
    dy = m_iNY - m_iFY;
    dx = m_iNX - m_iFX;
    m_iFZ = m_iNZ;
    m_iFY = m_iNY;
    m_iFX = m_iNX;
    m_sdwa[12] = m_iNZ + dz;
    m_sdwa[13] =  m_iNY + dy;
    m_sdwa[14] =  m_iNX + dx;
    // m_sdwa[15] and m_sdwa[16] are shifted by the same dy and dx, not rebuilt from the new end
    // the way m_sdwa[12..14] are.
    m_sdwa[15] = m_sdwa[15] + dy;
    m_sdwa[16] = m_sdwa[16] + dx;
    m_sdwa[13] = m_sdwa[13] < Map.m_my * m_swa[6] ? m_sdwa[13] : Map.m_my * m_swa[6];//ってか、最大縮尺にしないといけないんやね。
    m_sdwa[14] = m_sdwa[14] < Map.m_mx * m_swa[6] ? m_sdwa[14] : Map.m_mx * m_swa[6];
    m_sdwa[13] = m_sdwa[13] > m_swa[6] ? m_sdwa[13] : m_swa[6];
    m_sdwa[14] = m_sdwa[14] > m_swa[6] ? m_sdwa[14] : m_swa[6];
    m_sdwa[15] = m_sdwa[15] < Map.m_my * m_swa[6] ? m_sdwa[15] : Map.m_my * m_swa[6];//ってか、最大縮尺にしないといけないんやね。
    m_sdwa[16] = m_sdwa[16] < Map.m_mx * m_swa[6] ? m_sdwa[16] : Map.m_mx * m_swa[6];
    m_sdwa[15] = m_sdwa[15] > m_swa[6] ? m_sdwa[15] : m_swa[6];
    m_sdwa[16] = m_sdwa[16] > m_swa[6] ? m_sdwa[16] : m_swa[6];
    // The m_iPutRail fields take the new start and the clamped projected end just computed.
    m_iPutRailFZ = m_iFZ;
    m_iPutRailFY = m_iFY;
    m_iPutRailFX = m_iFX;
    m_iPutRailTZ = m_sdwa[12];
    m_iPutRailTY = m_sdwa[13];
    m_iPutRailTX = m_sdwa[14];
/*建設資金計算*/
    m_lSCY = m_la[15];
    m_lSCX = m_la[16];
    m_la[15] = m_la[15] + dy * m_swa[6] * 10;
    m_la[16] = m_la[16] + dx * m_swa[6] * 10;
    // The same m_sqwCost is added to m_la[9] and taken from the fund. It is only read here, never
    // computed.
    m_la[9] = m_la[9] + m_sqwCost;
    
    addFund(-m_sqwCost);
  }

  
  /// <summary>
  /// y and x are fine coordinates. Cells start at y/m_swa[6] and continue while the cell's start is
  /// below y+100. For example, with m_swa[6] 16 and y 40, rows 2 through 8 are set (8*16=128 &lt;
  /// 140, 9*16=144 is not), seven rows, and the same rule applies to columns.
  /// </summary>
  public void changeSeaLevel(int z,int y,int x){
    int i;
    i = y / m_swa[6];
    while(i * m_swa[6] < y + 100){
      int j;
      j = x / m_swa[6];
      while(j * m_swa[6] < x + 100){
	Map.setSLv(i,j,(short)z);
	j++;
      }
      i++;
    }
  }
  /// <summary>
  /// Adds the rail with the given endpoints and sets m_iFY to -1. No cost is charged here.
  /// </summary>
  public void constructRail(int typ,int spd,int fz,int fy,int fx,int tz,int ty,int tx){
    addRail(typ,spd,fz , fy , fx , tz , ty , tx);
    m_iFY = -1;
  }
  public void constructRail(){

    // The cost below is charged after extendRail without looking at anything it returns.
    extendRail(1,m_iFT);
    // 費用はここで払ってください。
    m_la[9] = m_la[9] + m_sqwCost;
    addFund(-m_sqwCost);
  }

  /// <summary>
  /// Returns -1 for a negative cell or when Station.addStBuild returns -1; otherwise it returns the
  /// new StBuild index sb. Land is bought only when the cell type is not 2. The cell then becomes
  /// type 24 with index sb, which getStIndex later reads back.
  /// </summary>
  public int constructStation(byte yard,int my , int mx,int si){
    int retu;
    if(my < 0 || mx < 0){
      retu = -1;
    }else{
      int sb;
      sb = Station.addStBuild(yard, my , mx , si , getYM());
      if(sb == -1){
				retu = -1;
			}else{
				if ( getMapTyp(my , mx) != 2){
				  buyAssetsL(getLandValue_myx(my , mx));
				}
				setMapTyp(my , mx , 24 , sb);
				m_la[5] = m_la[5] + StBuild.getCost();
				addFund(-StBuild.getCost());
				clearGroundID(my , mx);
				// If a type-6 cell touches the station, the road origin steps one cell away from
				// it. Neighbours are checked in the order below, above, right, left, and only the
				// first match moves the origin; for example, type 6 at (my+1, mx) gives origin
				// (my-1, mx). RoadExtend.add is then called for all four unit directions.
				if ( getMapTyp(my + 1, mx) == 6){
				  my--;
				}else if ( getMapTyp(my - 1, mx) == 6){
				  my++;
				}else if ( getMapTyp(my, mx + 1) == 6){
				  mx--;
				}else if ( getMapTyp(my, mx - 1) == 6){
				  mx++;
				}
				RoadExtend.add(sb , my, mx , -1 , 0);
				RoadExtend.add(sb , my, mx , 0 , -1);

				RoadExtend.add(sb , my, mx , 1 , 0);
				RoadExtend.add(sb , my, mx , 0 , 1);
				retu = sb;
			}
    }
    return retu;
  }
  public int constructStation(byte yard,int my , int mx){
    // The station index comes from the cell itself or from one of its eight neighbours.
    return constructStation(yard,my,mx,searchStIndexNeighbor(my , mx));
  }
  public int constructStation(){
    // Uses the cursor cell m_swa[4], m_swa[5] and yard 0.
    return constructStation(0,m_swa[4],m_swa[5]);
  }

  /// <summary>
  /// Returns the first non-negative getStIndex, checking the cell first and then its neighbours in
  /// row order: top-left, top, top-right, left, right, bottom-left, bottom, bottom-right. Returns
  /// -1 if none match.
  /// </summary>
  public int searchStIndexNeighbor(int my, int mx){
    int st;
    st = getStIndex(my , mx);
    if(st >= 0){
    }else{
      st = getStIndex(my - 1, mx - 1);
      if(st >= 0){
      }else{
	st = getStIndex(my - 1, mx);
	if(st >= 0){
	}else{
	  st = getStIndex(my - 1, mx + 1);
	  if(st >= 0){
	  }else{
	    st = getStIndex(my, mx - 1);
	    if(st >= 0){
	    }else{
	      st = getStIndex(my, mx + 1);
	      if(st >= 0){
	      }else{
		st = getStIndex(my + 1, mx - 1);
		if(st >= 0){
		}else{
		  st = getStIndex(my + 1, mx);
		  if(st >= 0){
		  }else{
		    st = getStIndex(my + 1, mx + 1);
		    if(st >= 0){
		    }else{
		      st = -1;
		    }
		  }
		}
	      }
	    }
	  }
	}
      }
    }
    return st;
  }
  
  /// <summary>
  /// A type-24 cell maps to its StBuild's m_st. A type-6 cell with a non-negative index maps
  /// through FoBuild.m_fo to Form.m_st. Any other cell gives -1.
  /// </summary>
  public int getStIndex(int my, int mx){
    int retu;
    int typ;
    int idx;
    typ = getMapTyp(my, mx);
    idx = getMapIdx(my , mx);
    if(typ == 24){
      retu = StBuild.obj[idx].m_st;
    }else if(typ == 6 && idx >= 0){
      retu = Form.m_st[FoBuild.m_fo[idx]];
    }else{
      retu = -1;
    }
    return retu;
  }

  public int constructFoBuild(byte yard,int fz , int fy , int fx , int tz , int ty , int tx , int si , int fi){
    int[] mesh = null;
    int retu;
    int idx;
    // A negative index from Heisoku.addFoBuild is passed straight back, and in that case no cells
    // are marked and nothing is charged.
    idx = Heisoku.addFoBuild(yard,fz , fy , fx , tz , ty , tx , si , fi , getYM());
    if(idx < 0){
      retu = idx;
    }else{

      mesh = Sub.getUseMeshRail(fy,fx,ty,tx,19);
      // The cells that Sub.getUseMeshRail yields for the segment become type 6 with this index,
      // which lets getStIndex resolve them to a station.
      setMapTyp(mesh , 6);
      setMapIdx(mesh , idx);
      long cost = FoBuild.getCost(idx);
      m_la[5] = m_la[5] + cost;
      addFund(-cost);
      retu = idx;
    }
    return retu;
  }

  public int constructFoBuild(byte yard,int fz , int fy , int fx , int tz , int ty , int tx){
    // si and fi default to -1.
    return constructFoBuild(yard , fz, fy, fx, tz , ty , tx , -1, -1);
  }

  public int constructFoBuild(byte yard){
    // Spans from the current start to the projected end held in m_sdwa[12..14].
    return constructFoBuild(yard,m_iFZ,m_iFY,m_iFX,m_sdwa[12],m_sdwa[13],m_sdwa[14]);
  }

  
  /// <summary>
  /// Block.m_swaDH holds 8 destination slots per block. Slots bf*8 through bf*8+7 are scanned, and
  /// the first destination whose Destination.getBI(di, 1) equals bt is returned; otherwise -1.
  /// </summary>
  public int searchDestinationH(int bf , int bt){
    int retu = -1;
    int i = 0;
    while(i < 8){
      int di;
      di = Block.m_swaDH[bf * 8 + i];
      if(bt == Destination.getBI(di , 1)){
	retu = di;
	break;
      }
      i++;
    }
    if(i == 8){
      retu = -1;
    }
    return retu;
  }
  /// <summary>
  /// Same scan as searchDestinationH, but over Block.m_swaDO.
  /// </summary>
  public int searchDestinationO(int bf , int bt){
    int retu = -1;
    int i = 0;
    while(i < 8){
      int di;
      di = Block.m_swaDO[bf * 8 + i];
      if(bt == Destination.getBI(di , 1)){
	retu = di;
	break;
      }
      i++;
    }
    if(i == 8){
      retu = -1;
    }
    return retu;
  }
  
  /// <summary>
  /// Tries three ways in turn: walking, a train route between stations near each end, and a road
  /// route through crossings. Cell arguments are multiplied by m_swa[6] before being passed to
  /// createTransferW.
  /// </summary>
  public int createDestination(int fmy , int fmx , int tmy , int tmx , byte walk, byte force){
    int[] legs = null;
    int retu = -1;
    int[] walkLegs;
    int[] crossRoutes;
    int fy , fx , ty , tx;
    int[] stf = null;
    int[] stt = null;
    int[] route = null;
    walkLegs = createTransferW(0 , fmy * m_swa[6] , fmx * m_swa[6] , tmy * m_swa[6] , tmx * m_swa[6] , walk);
    // When walk is 0, createTransferW only checks the distance limit and returns an empty array. A
    // trip within walking range therefore gives -1 here instead of falling through to the other
    // modes.
    if(walkLegs != null){
      if(walk != 0){/*歩行者による移動か？*/
	retu = Destination.add(fmy , fmx , tmy , tmx , walkLegs);
      }else{
	retu = -1;
      }
    }else{
      // The station search radius shrinks as m_sba[17] grows: 45 when it is 0, 25 when it is 4.
      int sa = (9 - m_sba[17]) * 5;
      stf = Station.getStList(fmy,fmx,sa);
      stt = Station.getStList(tmy,tmx,sa);
      // まずは移動方法を決定する。

      int i = 0;
      // Station pairs are tried in order. The first pair that Train.searchRoute connects decides
      // the outcome: either a 3-leg destination or -1. No later pair is tried after that.
      while(i < stf.Length){
	int fst;
	int tst;
	int j = 0;
	while(j < stt.Length){
	  fst = stf[i];
	  tst = stt[j];
	  if((route = Train.searchRoute(fst,tst)) != null){
	    int[] ta;
	    legs = new int[3];
	    // The three legs are a walk to fst, a type-6 train transfer, and a walk from tst. When a
	    // later leg fails, the legs already made are removed before returning -1.
	    ta = createTransferW(1 , fmy * m_swa[6] , fmx * m_swa[6] , Station.m_y[fst] * m_swa[6] , Station.m_x[fst] * m_swa[6], 1);
	    if(ta != null){
	      legs[0] = ta[0];
	      ta = createTransferW(1 , Station.m_y[tst] * m_swa[6] , Station.m_x[tst] * m_swa[6] , tmy * m_swa[6] , tmx * m_swa[6] , 1);
	      if(ta == null){
		Transfer.remove(legs[0]);
		retu = -1;
		return retu;
	      }
	      legs[2] = ta[0];
	      legs[1] = Transfer.add(6,Station.m_y[fst] , Station.m_x[fst] , Station.m_y[tst] , Station.m_x[tst] , route);
	      if(legs[1] >= 0){ //作れた
		int di;
		di = Destination.add(fmy , fmx , tmy , tmx , legs);
		// When Destination.add returns -2 and force is set, renewDestination(1) runs and the add
		// is retried once. The retry's result is returned as it is.
		if(di == -2 && force != 0){
		  renewDestination(1);
		  di = Destination.add(fmy , fmx , tmy , tmx , legs);
		}
		retu = di;
		return retu;
	      }else{ //作れなかった
		Transfer.remove(legs[0]);
		Transfer.remove(legs[2]);
		retu = -1;
		return retu;
	      }
	    }else{
	      retu = -1;
	      return retu;
	    }
	  }
	  j++;
	}
	i++;
      }
      // Reached only when no station pair had a train route, since every found route returns
      // earlier.
      if(i == stf.Length){
	int fRoadY,fRoadX,tRoadY,tRoadX;
	// searchRoadNei4 gives a direction code toward a neighbouring road. getVY4 and getVX4 turn
	// that code into the road cell next to each endpoint.
	int fv4 = Map.searchRoadNei4(fmy,fmx,0);
	int tv4 = Map.searchRoadNei4(tmy,tmx,0);
	int[] move;
	if(fv4 < 0){
	  // エラー
	  retu = -1;
	}else if(tv4 < 0){
	  // エラー
	  retu = -1;
	}else {
	  fRoadY = fmy + Sub.getVY4(fv4);
	  fRoadX = fmx + Sub.getVX4(fv4);
	  tRoadY = tmy + Sub.getVY4(tv4);
	  tRoadX = tmx + Sub.getVX4(tv4);
	  move = Crossing.getViaList(fRoadY , fRoadX , tRoadY , tRoadX);
	  if(move == null){
	    // ルートを設定できなかった
	    retu = -1;
	  }else{
	    int py;
	    int px;
	    int fci;
	    int fcy;
	    int fcx;
	    int lv4;
	    int lcy;
	    int lcx;
    
	    // move[1] is the first crossing, move[len-2] is the last, and move[len-1] is a direction
	    // code used with getVY4/getVX4. px is reused: first as a crossing index, then as the x of
	    // the point past the last crossing.
	    lv4 = move[move.Length - 1];
	    fci = move[1];
	    px = move[move.Length - 2];
	    fcy = Crossing.m_my[fci];
	    fcx = Crossing.m_mx[fci];
	    lcy = Crossing.m_my[px];
	    lcx = Crossing.m_mx[px];
	    py = lcy + Sub.getVY4(lv4);
	    px = lcx + Sub.getVX4(lv4);
	    int w , leg4, leg0 , leg3;
	    // Five legs are built: leg0 from the start to its road cell, w from that road to the first
	    // crossing, leg2 across the crossings, leg3 from the last crossing through (py, px) to the
	    // target's road cell, and leg4 to the target. Each failure removes the legs made so far. w
	    // first holds a Route index and later the second Transfer index.
	    w = Route.add(fmy , fmx , fRoadY , fRoadX);
	    if( w < 0){
	      retu = -1;
	    }else{
	      leg0 = Transfer.add(2,fmy , fmx , fRoadY , fRoadX , w , -2 );
	      if( leg0 < 0){
		retu = -1;
	      }else{
		int leg1Route;
		leg1Route =  Route.add(fRoadY , fRoadX , fcy , fcx);
		if(leg1Route < 0){
		  Destination.removeTransfer(leg0);
		  retu = -1;
		}else{
		  w = Transfer.add(3,fRoadY , fRoadX , fcy , fcx , leg1Route , -2 );
		  if(w < 0){
		    Route.remove(leg1Route);
		    Destination.removeTransfer(leg0);
		    retu = -1;
		  }else{
		    int leg2;
		    int k;
		    crossRoutes = new int[0];
		    // Adds one Route for each consecutive crossing pair from move[1] to move[len-2]. For
		    // example, a move of length 5 gives routes 1→2 and 2→3.
		    for(k = 1;k < move.Length - 2 ; k++){
		      fy = Crossing.m_my[move[k]];
		      fx = Crossing.m_mx[move[k]];
		      ty = Crossing.m_my[move[k + 1]];
		      tx = Crossing.m_mx[move[k + 1]];
		      int crossRoute;
		      crossRoute = Route.add(fy , fx , ty , tx);
		      if(crossRoute < 0){
			// 失敗
			Transfer.removeRoute(crossRoutes);
			Destination.removeTransfer(leg0);
			Destination.removeTransfer(w);
			return -1;
		      }
		      crossRoutes = TUJLib.agg(crossRoutes,crossRoute);
		    }
		    leg2 = Transfer.add(5 , fcy , fcx ,  lcy , lcx  , crossRoutes);
		    if(leg2 < 0 ){
		      // 失敗
		      Transfer.removeRoute(crossRoutes);
		      Destination.removeTransfer(leg0);
		      Destination.removeTransfer(w);
		      retu = -1;
		    }else{
		      int leg3Route1;
		      int leg3Route2;
		      
		      // Both routes are added before either is checked, and on failure both are passed to
		      // Route.remove.
		      leg3Route1 = Route.add(lcy , lcx , py , px );
		      leg3Route2 = Route.add(py , px , tRoadY , tRoadX);
		      if(leg3Route1 < 0 || leg3Route2 < 0 ){
			// 失敗
			Route.remove(leg3Route1);
			Route.remove(leg3Route2);
			Destination.removeTransfer(leg0);
			Destination.removeTransfer(w);
			Destination.removeTransfer(leg2);
			retu = -1;
		      }else{
			leg3 = Transfer.add(4 , lcy , lcx , tRoadY , tRoadX , leg3Route1 , leg3Route2);
			
			if(leg3 < 0 ){
			  // 失敗
			  Destination.removeTransfer(leg0);
			  Destination.removeTransfer(w);
			  Destination.removeTransfer(leg2);
			  retu = -1;
			}else{
			  int leg4Route;
			  leg4Route = Route.add(tRoadY , tRoadX , tmy , tmx );
			  if(leg4Route < 0){
			    Destination.removeTransfer(leg0);
			    Destination.removeTransfer(w);
			    Destination.removeTransfer(leg2);
			    Destination.removeTransfer(leg3);
			    retu = -1;
			  }else{
			    leg4 = Transfer.add(2 , tRoadY , tRoadX , tmy , tmx , leg4Route , -2 );
			    // 失敗
			    if(leg4 < 0){
			      Destination.removeTransfer(leg0);
			      Destination.removeTransfer(w);
			      Destination.removeTransfer(leg2);
			      Destination.removeTransfer(leg3);
			      retu = -1;
			    }else{
			      // legs is stored in travel order, from the start endpoint to the target
			      // endpoint.
			      legs = new int[5];
			      legs[0] = leg0;
			      legs[1] = w;
			      legs[2] = leg2;
			      legs[3] = leg3;
			      legs[4] = leg4;
			      retu = Destination.add(fmy , fmx , tmy , tmx , legs);
			    }
			  }
			}
		      }
		    }
		  }
		}
	      }
	    }
	  }
	}
      }
    }
    return retu;
  }
  public int createDestination(int f , int t , byte walk, byte force){
    int retu;
    // The same building or a negative index gives -1 without any search.
    if(f == t || f < 0 || t < 0){
      retu = -1;
    }else {
      retu = createDestination(Building.obj[f].m_my , Building.obj[f].m_mx , Building.obj[t].m_my , Building.obj[t].m_mx , walk , force);
    }
    return retu;
  }

  /// <summary>
  /// Converts fine coordinates to cells and returns null when the Manhattan distance exceeds max =
  /// (7 - m_sba[17]) * 16, which is 112 when it is 0. With make 0 it returns an empty array.
  /// Otherwise it floods a grid from the start, walks back from the target, builds Routes and one
  /// Transfer, and returns an 8-int array whose first slot is the transfer index and the rest -1.
  /// </summary>
  public int[] createTransferW(int typ,int fy , int fx , int ty , int tx , byte make){
    int[] path = null;
    int[] ma = null;
    int[] routelist = null;
    int[] retu = null;
    int fromy, fromx , tomy , tomx;
    int max;
    fromy = fy / m_swa[6];
    fromx = fx / m_swa[6];
    tomy = ty / m_swa[6];
    tomx = tx / m_swa[6];
    max = (7 - m_sba[17]) * 16;
    if(Math.Abs(fromy - tomy) + Math.Abs(fromx - tomx) > max){
      // キロリミットOVER
      retu = null;
    }else{
    
      if(make == 0){
	path = new int[0];
	retu = path;
      }else{
	int cell;
	
	int cy;
	int cx;
	int ey;
	int oy , ox;
	int n;
	int ex;
	
	oy = fromy;
	ox = fromx;
	ey = fromy;
	ex = fromx;
	
	System.GC.Collect();

	ma = new int[m_swa[0] *m_swa[1]];
	// ma has m_swa[0] rows by m_swa[1] columns. A 0 means unreached, the start holds 1, and a cell
	// first reached in round step holds step+1. The fill checks only ma itself, so the values are
	// plain grid distance plus one.
	ma[fromy * m_swa[1] + fromx] = 1;

	int step;
	  
	step = 1;
	// Only the box oy..ey, ox..ex is scanned. It grows by one cell per round, clamped to
	// the map, which is as far as round step can reach.
	while(step < max){
	  int y,x;
	  y = oy;
	  while(y <= ey){
	    x = ox;
	    while(x <= ex){
	      if(ma[y * m_swa[1] + x] != step){
		x++;
		continue;
	      }
	      cell = (y - 1) * m_swa[1] + x;
	      if(y > 0 && ma[cell] == 0){// ma[]が0のところにstep + 1を設定する。
		ma[cell] = step + 1;
	      }
	      cell = (y + 1) * m_swa[1] + x;
	      if(y < m_swa[0] - 1 && ma[cell] == 0){
		ma[cell] = step + 1;
	      }

	      cell = y * m_swa[1] + x - 1;
	      if(x > 0 && ma[cell] == 0){// ma[]が0のところにstep + 1を設定する。
		ma[cell] = step + 1;
	      }
	      cell = y * m_swa[1] + x + 1;
	      if(x < m_swa[1] - 1 && ma[cell] == 0){
		ma[cell] = step + 1;
	      }
	      x++;
	    }
	    y++;
	  }
	    
	  // Stops as soon as the target cell has a value. If the rounds run out first, step equals max
	  // and null is returned.
	  if(ma[tomy *m_swa[1] + tomx] > 0){ break;}
	  if(oy > 0  ){ oy--; }
	  if(ox > 0  ){ ox--; }
	  if(ey < m_swa[0] - 1  ){ ey++; }
	  if(ex < m_swa[1] - 1){ ex++;}
	  step++;
	}
	if(step == max){
	  retu = null;
	}else{
	    
	  // path has room for (max+2)/2 y,x pairs, counting the target pair.
	  path = new int[max + 2];
	  n = 0;
	  path[n] = tomy;
	  n++;
	  path[n] = tomx;
	  n++;
	  cy = tomy;
	  cx = tomx;
	  // Walks back from the target. In each direction it measures the straight run of strictly
	  // decreasing values and takes the longest run. Ties go up, down, left, then right. path
	  // holds y,x pairs from the target back to the start.
	  while(cy != fromy || cx != fromx){
	    int up , down , left , right;
	    up = createRoute_len(ma,cy , cx , -1 , 0);
	    down = createRoute_len(ma, cy , cx , 1 , 0);
	    left = createRoute_len(ma, cy , cx , 0 , -1);
	    right = createRoute_len(ma,cy , cx , 0 , 1);
	    int longest;
	    longest = up > down ? up : down;
	    longest = longest > left ? longest : left;
	    longest = longest > right ? longest : right;
	    if(longest == up){
	      // Because each chosen run strictly decreases in ma, the walk moves toward the start's
	      // value of 1.
	      cy -= up;
	    }else if(longest == down){
	      cy += down;
	    }else if(longest == left){
	      cx -= left;
	    }else{
	      cx += right;
	    }
	    path[n] = cy;
	    n++;
	    path[n] = cx;
	    n++;
	    // Stop before writing past the end of path's max+2 ints.
	    if(n == max + 2){
	      retu = null;
	      return retu;
	    }
	  }
	  // この先経路検索
	  routelist = new int[0];
	  // n now points at the start pair, so Routes are added start to target. A trailing -1 ends
	  // the list.
	  n -= 2;
	  int k;
	  // Example: if path holds target, A, start (n is 6 after the walk), n becomes 4 and a Route
	  // start→A is added, then n becomes 2 and A→target is added, and at n 0 the loop stops.
	  while(n > 0){
	    int route;
	    route = Route.add(path[n],path[n + 1] , path[n - 2] , path[n - 1]);
	    if(route < 0){
	      // 経路失敗
	      Transfer.removeRoute(routelist);
	      retu = null;
	      return retu;
	    }
	      
	    routelist = TUJLib.agg(routelist,route);
	    n -= 2;
	  }
	  routelist = TUJLib.agg(routelist,-1);
	    
	  int transfer;
	  // Transfer.add receives the original fine coordinates, not the cell ones.
	  transfer = Transfer.add(typ,fy , fx , ty , tx , routelist);
	  if(transfer < 0){
	    // 失敗
	    Transfer.removeRoute(routelist);
	    retu = null;
	  }else{
	    // 成功
	    retu = new int[8];
	    retu[0] = transfer;
	    for(k = 1 ; k < 8;k++){
	      retu[k] = -1;
	    }
	  }
	}
      }
    }
    return retu;
  }
  
  
  /// <summary>
  /// Counts how many steps in direction (vy,vx) keep going strictly downhill in ma. For example,
  /// values 7,6,5,5 from the current cell give 2.
  /// </summary>
  public int createRoute_len(int[] ma , int y, int x , int vy , int vx){
    int steps;
    steps = 0;
    // The run also ends at the map edge or at an unreached 0 cell, because createRoute_min reports
    // both as 0.
    while(createRoute_min(ma,y,x,vy,vx) != 0){
      steps++;
      y += vy;
      x += vx;
    }
    return steps;
  }
  /// <summary>
  /// Returns 1 only when the neighbour (y+vy, x+vx) lies inside the map, is non-zero, and is
  /// smaller than the current cell's value.
  /// </summary>
  public byte createRoute_min(int[] ma , int y , int x , int vy , int vx){
    int retu;
    int ny;
    ny = y + vy;
    int nx;
    nx = x + vx;
    if(ny < 0 || nx < 0 || ny >= m_swa[0] || nx >= m_swa[1]){
      retu = 0;
    }else {
      // nyとnxからなるメッシュの値Xとy , x からなるメッシュの値を比べて
      // y 、xが大きかったら 1 小さかったら0
      
      int X;
      X = ma[ny * m_swa[1] + nx];
      if(X == 0){
	retu = 0;
      }else {
	retu = X < ma[y * m_swa[1] + x] ? 1 : 0;
      }
    }
    return (byte)retu;
  }

  public void setMapTypAll(int t){
    int i;
    i = 0;
    while(i < m_swa[0]){
      int j;
      j = 0;
      while(j < m_swa[1]){	
	setMapTyp(i,j,t);
	j++;
      }
      i++;
    }
  }

  public void createMap(int by , int bx){
    int i , j;
    int my , mx;
    // The fund is set to 10000000 before building anything, so construction below draws on it.
    setFund(10000000);
    int[] points = null;
    int[] rails;
    System.GC.Collect();
    
    /* とりあえずカネは足りなくならない
     */
      
    Block.init(by * bx);
      
    for(i = 0;i < Sub.m_iBY;i++){
      for(j = 0;j < Sub.m_iBX;j++){
	setMapVal_byx(i,j,0);
      }
    }
    // Every cell starts as type 4. Random buildings below are placed only on cells still of type
    // 4.
    setMapTypAll(4);

    if(TUWnd2.m_ia2Pos[m_iWndTitleHajime] != 2){
      {
	/*
	 * 中の道路と風景を作るsyori
	 *都会風味
	 */
	int hy;
	int hx;
	// createMap_hayashi runs once for each 128-cell block origin, and the screen is repainted
	// after each call. m_iIdx counts these calls until it is reset to 0 before buildings are
	// placed.
	for(hy = 0 ; hy < m_swa[0] ; hy += 128){
	  for(hx = 0 ; hx < m_swa[1] ; hx += 128 ){
	    createMap_hayashi(hy , hx);
	    m_iIdx++;
	    callPaint();//画面塗り替え(Canvas.cs)
	  }
	}
      }
      //スタート地点計算
      m_swa[4] = (short)(RND_get(m_swa[0] / 3) + m_swa[0] / 3);
      my = m_swa[4];
      m_swa[5] = (short)(RND_get(m_swa[1] / 3) + m_swa[1] / 3);
      mx = m_swa[5];
      m_sdwa[13] = m_swa[4] * m_swa[6];
      m_sdwa[14] = m_swa[5] * m_swa[6];
      int m7 , m6;
      int[] arms;
      // m7 and m6 are fine coordinates at the centre of the start cell. The four arms begin half a
      // cell from it toward +x, +y, -x and -y.
      m7 = my * m_swa[6] +  m_swa[6] / 2;
      m6 = mx * m_swa[6] +  m_swa[6] / 2;
      
      createRoad(my,mx);
      arms = createMap_extendRoadN(m7 , m6 + m_swa[6] / 2 , 0 , 1);
      arms = TUJLib.arrayadd(arms , createMap_extendRoadN(m7 + m_swa[6] / 2 , m6 , 1 , 0 ));
      arms = TUJLib.arrayadd(arms , createMap_extendRoadN(m7,m6 - m_swa[6] / 2,0,-1 ));
      arms = TUJLib.arrayadd(arms , createMap_extendRoadN(m7 - m_swa[6] / 2 , m6 , -1,0));
      // Each arm returns y, x, dy and dx, so arms holds 16 ints. Offsets 0, 4, 8 and 12 pair each
      // arm's end with the next one's, and the last pairs with the first through the modulo in
      // createMap_extendRoadP.
      points = createMap_extendRoadP(arms,0);
      points = TUJLib.arrayadd(points,createMap_extendRoadP(arms,4));
      points = TUJLib.arrayadd(points,createMap_extendRoadP(arms,8));
      points = TUJLib.arrayadd(points,createMap_extendRoadP(arms,12));

      points = TUJLib.arrayadd(points,createMap_extendRoadC(m_swa[0] / 4 , m_swa[0] / 8 , m_swa[1] / 4 , m_swa[1] / 8  ));
      points = TUJLib.arrayadd(points,createMap_extendRoadC(m_swa[0] / 4 , m_swa[0] * 5 / 8, m_swa[1] / 4 , m_swa[1] / 8));
      points = TUJLib.arrayadd(points,createMap_extendRoadC(m_swa[0] / 4 , m_swa[0] / 8, m_swa[1] / 4 , m_swa[1] * 5 / 8));
      points = TUJLib.arrayadd(points,createMap_extendRoadC(m_swa[0] / 4 , m_swa[0] * 5 / 8 , m_swa[1] / 4 , m_swa[1] * 5/ 8));
       
      //建物設置
      m_iIdx = 0;
      Building.resize(12 * 24);
      createMap_building(my , mx);
      createMap_building(my,mx);
      int n;
      for(n = 0;n < 8;n++){
	// Buildings are placed at the first eight y,x pairs in points.
	createMap_building(points[n * 2],points[n * 2 + 1]);
      }

      // Random cells are drawn until m_iIdx reaches 288, the 12*24 slots given to Building.resize.
      // A cell qualifies if it is type 4 and searchNeiRoad4 finds a road beside it. It gets typ 37
      // when RND_get(3) returns 0, otherwise 25.
      while(m_iIdx < 288){
	int y , x;
	int a;
	int typ;
	y = RND_get(m_swa[0]);
	x = RND_get(m_swa[1]);

	if(getMapTyp(y,x) == 4 && searchNeiRoad4(y,x,0) >= 0)
	  {
	    a = m_iIdx++;
	     
	    typ = 25;
	    if(RND_get(3) == 0){
	      typ = 37;
	    }
	    constructBuilding_main(y,x,typ , -1 , a );
	  }
      }
      if(m_sba[6] != 0){
	System.GC.Collect();
	putDT();
	int ry,rx,vy,vx;
	// The line is placed a few cells from the start point, on the side nearer the map centre. vx
	// is the direction along x and vy the row offset for the stations.
	if(my < Map.m_my / 2){
	  my = my + 7;
	  vy = -1;
	}else{
	  my = my - 6;
	  vy = 1;
	}
	if(mx < Map.m_mx / 2){
	  mx = mx + 4;
	  vx = 1;
	}else{
	  mx = mx - 4;
	  vx = -1;
	}
	m_swa[4] = (short)my;
	m_swa[5] = (short)mx;
	m_sdwa[13] = m_swa[4] * m_swa[6];
	m_sdwa[14] = m_swa[5] * m_swa[6];
	ry = my * m_swa[6] + m_swa[6] / 2;
	m7 = my + vy;
	rx = mx * m_swa[6];
	m6 = rx + m_swa[6] * 106 * vx;
	// The rail runs along row ry at z 80, from one cell behind rx to one cell past m6, which lies
	// 106 cells along vx. Example: with m_swa[6] 16, vx 1 and rx 160, x runs from 144 to 1872.
	addRail(0,24,80,ry,rx - m_swa[6] * vx , 80,  ry , m6 + m_swa[6] * vx);
	int pf;
	int fb;
	// Five FoBuilds are placed every 25 cells along the line, each spanning one cell either side
	// of its point along x. Every one of their Form's 144 m_DD entries is set to 3. Only the first
	// two also get a station, on row m7, one row off the line.
	for(pf = 0 ; pf < 5 ; pf++){
	  fb = constructFoBuild(0,80 , ry , rx + m_swa[6] * vy + m_swa[6] * pf * 25 * vx , 80 , ry , rx - m_swa[6] * vy + m_swa[6] * pf * 25 * vx);
	  int fo = FoBuild.m_fo[fb];
	    
	  for(int k = 0 ; k < 144 ; k++){
	    Form.m_DD[fo * 144 + k] = 3;
	  }
	    
	  if(pf >  1){continue;}
	  constructStation(0 , m7 , mx + pf * 25 * vx);
	}
	// A yard-1 FoBuild is placed at the far end, 106 cells along the line.
	constructFoBuild(1,80 , ry , rx + m_swa[6] * vy + m_swa[6] * 106 * vx ,80 , ry , rx - m_swa[6] * vy + m_swa[6] * 106 * vx);
	buyTrain_main(0 , 1 , 0);
	rails = Rail.getAll_RZYX(80 , ry , rx - m_swa[6] * vx);
	// Train 0 is placed at the line's start, using the direction of the first rail found at its
	// first point.
	Train.setRail(0 , 80 , ry ,rx, Rail.getVectorY(rails[0]) ,Rail.getVectorX(rails[0]));
      }
    }
  }
  /// <summary>
  /// Walks from fine (ry, rx) in direction (vy, vx) in runs of len = RND_get(factor*4) + factor*2
  /// steps, where factor = 9 - m_sba[17]. From the third run on, the crosswise component may turn
  /// to -1, 0 or 1, and a diagonal may go straight again only on a cell boundary. It stops when a
  /// step's cell lands on row or column 5 from an edge and returns the last y, x, dy and dx.
  /// </summary>
  public int[] createMap_extendRoadN( int ry , int rx , int vy , int vx){
    int y,x;
    int[] retu;
    int runs;
    x = rx;
    y = ry;
    int my,mx;
    runs = 0;
    byte extending = 1;
    int dy = vy , dx = vx;
    while(extending == 1){
      int len;
      int ny;
      
      int factor;
      int nx;
      factor = 9 - m_sba[17];
      len = RND_get(factor * 4) + factor * 2;
      if(runs > 1){
	if(vy == 0){
	  if(dy == 0){
	    dy += RND_get(3) - 1;
	  }else{
	    if(x % m_swa[6] == 0 && RND_get(2) == 0)
	      { dy = 0; }
	  }
	}else{
	  if(dx == 0){
	    dx += RND_get(3) - 1;
	  }else{
	    if(y % m_swa[6] == 0 && RND_get(2) == 0)
	      { dx = 0; }
	  }
	}
      }
      
      while(len > 0){
	ny = y;
	nx = x;
	if(dy != 0 && dx != 0){
	  // Diagonal steps move half a cell on each axis, and straight steps move a whole cell.
	  ny += dy * (m_swa[6] / 2);
	  nx += dx * (m_swa[6] / 2);
	}else{
	  ny += dy * m_swa[6]	;
	  nx += dx * m_swa[6];
	}
	
	// The road cell is the midpoint of the step. Example: with m_swa[6] 16, y 40 and ny 56, the
	// midpoint is 48, which is cell 3.
	my = (y + ny) / 2 / m_swa[6];
	mx = (x + nx) / 2 / m_swa[6];
	y = ny;
	x = nx;
	/*　ここで横に伸ばしてもらう。*/
	createRoad(my , mx);
	if(my == 5 || my == m_swa[0] - 6 || mx == 5 || mx == m_swa[1] - 6)
	  { extending = 0; break;}
	len--;
      }
      runs++;
    }
    retu = new int[4];
    retu[0] = y;
    retu[1] = x;
    retu[2] = dy;
    retu[3] = dx;
    return retu;
  }
  /// <summary>
  /// Takes the midpoint cell of arm idx's end and the next arm's end. It pushes that cell outward
  /// from the map centre by a random amount of up to a quarter of the map, clamped between 3 and
  /// size-4, builds roads from both arms to it, and returns the cell as y, x.
  /// </summary>
  public int[] createMap_extendRoadP(int[] p ,int idx){
    int my;
    int mx;
    int[] retu = null;
    int j = (idx + 4) % p.Length;
    my = (p[idx] + p[j]) / 2 / m_swa[6];
    mx = (p[idx + 1] + p[j + 1]) / 2 / m_swa[6];
    if(my < m_swa[0] / 2){
      my = my - RND_get(m_swa[0] / 4);
      my = my > 3 ? my : 3;
    }else{
      my = my + RND_get(m_swa[0] / 4);
      my = my < m_swa[0] - 4 ? my : m_swa[0] - 4;
    }
    if(mx < m_swa[1] / 2){
      mx = mx - RND_get(m_swa[1] / 4);
      mx = mx > 3 ? mx : 3;
    }else{
      mx = mx + RND_get(m_swa[1] / 4);
      mx = mx < m_swa[1] - 4 ? mx : m_swa[1] - 4;
    }
    
    createMap_extendRoadP_main(curve(p , idx , 90) , my , mx );
    createMap_extendRoadP_main((curve(p , j , - 90)) , my , mx );
    retu = new int[2];
    retu[0] = my;
    retu[1] = mx;
    return retu;
  }
}
