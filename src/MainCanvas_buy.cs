internal partial class MainCanvas : Canvas {
    public void setMeshSize(int s) {
        // The size is stored as a short in m_swa[6] before anything else, because
        // setPrimitiveCursor and the vertex loops below read m_swa[6] rather than s.
        m_swa[6] = (short)s;
        // m_swa[7] is clamped so it never exceeds the new size: with m_swa[7] = 40 and s = 32 it
        // becomes 32, while 16 would stay 16.
        m_swa[7] = m_swa[7] < m_swa[6] ? m_swa[7] : m_swa[6];
        // The cursor primitives are rebuilt here because the cell-sized ones take their half-width
        // from m_swa[6].
        setPrimitiveCursor();

        // The sea is one quad at z = -20 covering eight cells per side, so s = 32 gives corners
        // from (0,0) to (256,256). It is written in place into the array returned by
        // getVertexArray.
        int[] seaVertices = m_prSea.getVertexArray();
        int seaSize = m_swa[6] * 8;
        new int[] {
            0, 0, -20,
            seaSize, 0, -20,
            seaSize, seaSize, -20,
            0, seaSize, -20
        }.CopyTo(seaVertices, 0);

        // Each of the 2401 blocks holds an 8×8 grid of quads at 12 ints each (four vertices of x,
        // y, z). Only x and y are written, so the z slots at offset+2, +5, +8 and +11 keep
        // whatever heights they already had. For example, with s = 32, row 1 and col 2 give offset
        // 120, left 64 and top 32, and corners (64,32), (96,32), (96,64) and (64,64).
        for (int block = 0; block < 2401; block++) {
            int[] vertices = m_praGroundP[block].getVertexArray();
            for (int row = 0; row < 8; row++) {
                for (int col = 0; col < 8; col++) {
                    int offset = (row * 8 + col) * 12;
                    int top = row * m_swa[6];
                    int left = col * m_swa[6];
                    vertices[offset] = left;
                    vertices[offset + 1] = top;
                    vertices[offset + 3] = left + m_swa[6];
                    vertices[offset + 4] = top;
                    vertices[offset + 6] = left + m_swa[6];
                    vertices[offset + 7] = top + m_swa[6];
                    vertices[offset + 9] = left;
                    vertices[offset + 10] = top + m_swa[6];
                }
            }
            // The N ground primitives get exactly the same x/y layout as the P ones.
            vertices = m_praGroundN[block].getVertexArray();
            for (int row = 0; row < 8; row++) {
                for (int col = 0; col < 8; col++) {
                    int offset = (row * 8 + col) * 12;
                    int top = row * m_swa[6];
                    int left = col * m_swa[6];
                    vertices[offset] = left;
                    vertices[offset + 1] = top;
                    vertices[offset + 3] = left + m_swa[6];
                    vertices[offset + 4] = top;
                    vertices[offset + 6] = left + m_swa[6];
                    vertices[offset + 7] = top + m_swa[6];
                    vertices[offset + 9] = left;
                    vertices[offset + 10] = top + m_swa[6];
                }
            }
        }
    }

    /// <summary>
    /// The method returns -1 when Bunki.addIndex yields -1. With s == 0 it returns that index
    /// without touching any rails. Otherwise it divides Rail and Heisoku at (z,y,x) first and
    /// returns Bunki.add's result, not the index reserved above.
    /// </summary>
    public int addPoint(int z, int y, int x, float d, int s) {
        int index = Bunki.addIndex();
        if (index == -1) {
            return -1;
        }
        if (s == 0) {
            return index;
        }
        Rail.division(z, y, x);
        Heisoku.division(z, y, x);
        return Bunki.@add(z, y, x, d);
    }

    public void moveRail(int ti, int rb) {
        // The direction argument is XORed with Train.DIR before being passed on.
        Train.moveRail(ti, rb ^ Train.DIR);
        // The map follow-up below runs only for the currently selected train, and not when its
        // m_NF is -2.
        if (ti != m_iTrainIdx || Train.m_NF[ti] == -2) {
            return;
        }
        // Coordinates are turned into cell indices by integer division, so 100 / 32 gives cell 3.
        int y = Train.getRY(ti, 0) / m_swa[6];
        int x = Train.getRX(ti, 0) / m_swa[6];
        int mapIdx = getMapIdx(y, x);
        // The state is applied only when the cell's type is 6 and it has a non-negative map index.
        // Anything else clears m_bPutTrainStC.
        if (getMapTyp(y, x) != 6 || mapIdx < 0) {
            m_bPutTrainStC = 0;
        } else {
            setTrainStateC(ti, FoBuild.m_fo[mapIdx]);
        }
    }

    /// <summary>
    /// Simulation advances in steps chosen by Train.researchNextCount until at least one train
    /// reports. result[0] holds the steps consumed and result[1..count] the indexes of the trains
    /// that reported, and the array is trimmed to count+1. If ft ≤ 0 on entry the result is {0}. ft
    /// only shrinks by step, so the loop ends only once steps are positive or a train reports.
    /// </summary>
    public int[] advanceTrain_nextCount(int ft) {
        int count = 0;
        int[] result = new int[Train.size() + 1];
        while (ft > 0) {
            int step = Train.researchNextCount(ft);
            ft -= step;
            // Each step adds 40 to m_la[0], and signals are renewed only after that increase.
            m_la[0] += step * 40;
            Bunki.renewSignal(getDiaTime());
            result[0] += step;
            for (int train = 0; train < Train.size(); train++) {
                // Trains for which isArrange returns 0 are skipped entirely: no countdown, no
                // movement and no cost.
                if (Train.isArrange(train) == 0) {
                    continue;
                }
                Train.m_iNextCount[train] -= step;
                int speed = Train.m_SP[train];
                // A negative speed works as a countdown that rises by step until it reaches 0.
                // While waiting, non-yard trains add step*40 to m_la[2] and subtract it from the
                // D/M/Y income counters. At 0 the train is reported, even when m_NF is negative.
                // For example, SP = -5 with step 3 gives -2, and the next step gives 1, which is
                // clamped to 0.
                if (speed < 0) {
                    if (Train.isYard(train) == 0) {
                        m_la[2] += step * 40;
                        Train.m_IncomeD[train] -= step * 40;
                        Train.m_IncomeM[train] -= step * 40;
                        Train.m_IncomeY[train] -= step * 40;
                    }
                    Train.m_SP[train] += step;
                    if (Train.m_SP[train] >= 0) {
                        Train.m_SP[train] = 0;
                        if (Train.m_NF[train] >= 0) {
                            Train.leave(train, getDiaRecordTime());
                            if (train == m_iTrainIdx) {
                                m_bPutTrainStC = 0;
                            }
                        }
                        count++;
                        result[count] = train;
                    }
                    continue;
                }
                int accel = 0;
                // The base cost uses integer arithmetic, so a max speed of 120 with m_rc = 3 gives
                // 120*5/512 = 1. The cost is dropped to 0 when m_ac is 5 and doubled while
                // accelerating.
                int cost = Train.getMaxSP_km(train) * (Train.obj[train].m_rc + 2) / 512;
                // When m_ac is 5 the train loses getAcceleration per step, floored at 0. The
                // negative accel then also shortens the distance computed below.
                if (Train.m_ac[train] == 5) {
                    cost = 0;
                    accel = -Train.getAcceleration(train);
                    Train.m_SP[train] += accel * step;
                    if (Train.m_SP[train] < 0) {
                        Train.m_SP[train] = 0;
                    }
                } else {
                    int maxSpeed = Train.getMaxSP_um(train);
                    int diff = maxSpeed - speed;
                    // A train above its maximum is snapped straight down to it with no
                    // acceleration term.
                    if (diff < 0) {
                        Train.m_SP[train] = maxSpeed;
                    }
                    // When m_ac is 4, no acceleration is applied even below the maximum. Otherwise
                    // a train that is below the maximum and has m_ac 2 is set back to 1 before
                    // accelerating.
                    if (diff > 0 && Train.m_ac[train] != 4) {
                        if (Train.m_ac[train] == 2) {
                            Train.m_ac[train] = 1;
                        }
                        accel = Train.getAcceleration(train);
                        cost *= 2;
                        int newSpeed = speed + accel * step;
                        Train.m_SP[train] = maxSpeed < newSpeed ? maxSpeed : newSpeed;
                        // Reaching the maximum increments m_ac. Only the increment that lands on 4
                        // runs the two searchForm calls, so m_ac going from 3 to 4 triggers them
                        // but 1 to 2 does not.
                        if (Train.m_SP[train] == maxSpeed) {
                            Train.m_ac[train]++;
                            if (Train.m_ac[train] == 4) {
                                Train.searchForm_setNP(train, Train.m_NF[train]);
                                Train.searchForm_checkBD(train, 0);
                            }
                        }
                    }
                }
                // The distance is v*t + a*t²/2, using the speed captured before this step's
                // changes. Speed 10, accel 2 and step 3 give 30 + 9 = 39. A nonzero return from
                // advance reports the train.
                if (Train.advance(train, speed * step + accel * step * step / 2) != 0) {
                    count++;
                    result[count] = train;
                }
                // The running cost is charged per step like the waiting cost: it is added to
                // m_la[2] and subtracted from all three income counters.
                m_la[2] += cost * step * 40;
                Train.m_IncomeD[train] -= cost * step * 40;
                Train.m_IncomeM[train] -= cost * step * 40;
                Train.m_IncomeY[train] -= cost * step * 40;
            }
            // The loop stops after the first batch in which any train reported, leaving the rest
            // of ft unconsumed. Callers learn how much was consumed from result[0].
            if (count > 0) {
                break;
            }
        }
        return TUJLib.arrayresize(result, count + 1);
    }

    public int advanceTrain_timeRequired(int v, int s) {
        // The constant is chosen by the low bit of v, and integer division applies: odd v with s =
        // 100 gives 8145, and s = 0 throws DivideByZeroException.
        if ((v & 1) == 1) {
            return 814587 / s;
        }
        return 576000 / s;
    }

    /// <summary>
    /// Every cursor and marker primitive is recreated from scratch on each call. The R group and
    /// the mouse, arrow and grid markers have fixed sizes, while the M group and the select region
    /// are sized from m_swa[6]. This is why the method must run after m_swa[6] changes.
    /// </summary>
    public void setPrimitiveCursor() {
        m_prCursorRA = new Primitive(4, Primitive.COLOR_PER_FACE, 4);
        m_prCursorRA.getColorArray()[0] = 16768290;
        m_prCursorRA.getColorArray()[1] = 16768290;
        m_prCursorRA.getColorArray()[2] = 16768290;
        m_prCursorRA.getColorArray()[3] = 16768290;
        // These are four 100-wide, 8000-tall quads forming two crossed vertical planes. Each plane
        // appears twice with reversed vertex order.
        new int[] {
            -50, 0, 0,   50, 0, 0,   50, 0, 8000,   -50, 0, 8000,
            0, -50, 0,   0, 50, 0,   0, 50, 8000,   0, -50, 8000,
            50, 0, 0,   -50, 0, 0,   -50, 0, 8000,   50, 0, 8000,
            0, 50, 0,   0, -50, 0,   0, -50, 8000,   0, 50, 8000
        }.CopyTo(m_prCursorRA.getVertexArray(), 0);
        m_prCursorRA.setBlendMode(DrawableObject3D.BLEND_ALPHA);
        m_prCursorRA.setTransparency(25f);

        m_prCursorRB = new Primitive(2, Primitive.COLOR_PER_PRIMITIVE, 1);
        m_prCursorRB.getColorArray()[0] = 16777011;
        new int[] {
            0, 0, 0,   0, 0, 8000
        }.CopyTo(m_prCursorRB.getVertexArray(), 0);

        m_prCursorRW = new Primitive(2, Primitive.COLOR_PER_FACE, 12);
        // Twelve segments at z = 1 form three concentric squares of half-size 9, 6 and 3. The
        // color array assigns one color per four segments, so the middle square gets 0.
        new int[] {
            -9, -9, 1,   9, -9, 1,   9, -9, 1,   9, 9, 1,
            9, 9, 1,   -9, 9, 1,   -9, 9, 1,   -9, -9, 1,
            -6, -6, 1,   6, -6, 1,   6, -6, 1,   6, 6, 1,
            6, 6, 1,   -6, 6, 1,   -6, 6, 1,   -6, -6, 1,
            -3, -3, 1,   3, -3, 1,   3, -3, 1,   3, 3, 1,
            3, 3, 1,   -3, 3, 1,   -3, 3, 1,   -3, -3, 1
        }.CopyTo(m_prCursorRW.getVertexArray(), 0);
        new int[] {
            16777215, 16777215, 16777215, 16777215,
            0, 0, 0, 0,
            16777215, 16777215, 16777215, 16777215
        }.CopyTo(m_prCursorRW.getColorArray(), 0);

        m_grCursorR = new Group();
        m_grCursorR.addElement(m_prCursorRA);
        m_grCursorR.addElement(m_prCursorRB);
        m_grCursorR.addElement(m_prCursorRW);

        m_prCursorMA = new Primitive(4, Primitive.COLOR_PER_FACE, 4);
        m_prCursorMA.getColorArray()[0] = 16768290;
        m_prCursorMA.getColorArray()[1] = 16768290;
        m_prCursorMA.getColorArray()[2] = 16768290;
        m_prCursorMA.getColorArray()[3] = 16768290;
        // The half-width comes from integer division, so both 32 and 33 give 16. The four quads
        // form the side walls of an 8000-tall box around one cell.
        int half = m_swa[6] / 2;
        new int[] {
            -half, -half, 0,   half, -half, 0,   half, -half, 8000,   -half, -half, 8000,
            half, -half, 0,   half, half, 0,   half, half, 8000,   half, -half, 8000,
            half, half, 0,   -half, half, 0,   -half, half, 8000,   half, half, 8000,
            -half, half, 0,   -half, -half, 0,   -half, -half, 8000,   -half, half, 8000
        }.CopyTo(m_prCursorMA.getVertexArray(), 0);
        m_prCursorMA.setBlendMode(DrawableObject3D.BLEND_ALPHA);
        m_prCursorMA.setTransparency(25f);

        // These are the four vertical edges of the same box.
        m_prCursorMB = new Primitive(2, Primitive.COLOR_PER_PRIMITIVE, 4);
        m_prCursorMB.getColorArray()[0] = 16777011;
        new int[] {
            -half, -half, 0,   -half, -half, 8000,
            half, -half, 0,   half, -half, 8000,
            half, half, 0,   half, half, 8000,
            -half, half, 0,   -half, half, 8000
        }.CopyTo(m_prCursorMB.getVertexArray(), 0);

        m_prCursorMW = new Primitive(2, Primitive.COLOR_PER_FACE, 12);
        // The three squares sit 3 units outside the cell edge, on it, and 3 units inside it, so 32
        // gives 19, 16 and 13.
        int outer = m_swa[6] / 2 + 3;
        int middle = m_swa[6] / 2;
        int inner = m_swa[6] / 2 - 3;
        new int[] {
            -outer, -outer, 1,   outer, -outer, 1,   outer, -outer, 1,   outer, outer, 1,
            outer, outer, 1,   -outer, outer, 1,   -outer, outer, 1,   -outer, -outer, 1,
            -middle, -middle, 1,   middle, -middle, 1,   middle, -middle, 1,   middle, middle, 1,
            middle, middle, 1,   -middle, middle, 1,   -middle, middle, 1,   -middle, -middle, 1,
            -inner, -inner, 1,   inner, -inner, 1,   inner, -inner, 1,   inner, inner, 1,
            inner, inner, 1,   -inner, inner, 1,   -inner, inner, 1,   -inner, -inner, 1
        }.CopyTo(m_prCursorMW.getVertexArray(), 0);
        new int[] {
            16777215, 16777215, 16777215, 16777215,
            0, 0, 0, 0,
            16777215, 16777215, 16777215, 16777215
        }.CopyTo(m_prCursorMW.getColorArray(), 0);

        m_grCursorM = new Group();
        m_grCursorM.addElement(m_prCursorMA);
        m_grCursorM.addElement(m_prCursorMB);
        m_grCursorM.addElement(m_prCursorMW);

        m_prCursorMouse = new Primitive(2, Primitive.COLOR_PER_PRIMITIVE, 1);
        m_prCursorMouse.getColorArray()[0] = 16737843;
        new int[] {
            0, 0, 0,   0, 0, 8000
        }.CopyTo(m_prCursorMouse.getVertexArray(), 0);

        // A single triangle at z = 60 points along +x.
        m_prArrow = new Primitive(3, Primitive.COLOR_PER_PRIMITIVE, 1);
        m_prArrow.getColorArray()[0] = 16711680;
        new int[] {
            100, 0, 60,   -50, 40, 60,   -50, -40, 60
        }.CopyTo(m_prArrow.getVertexArray(), 0);

        m_prSelectRegion = new Primitive(2, Primitive.COLOR_PER_PRIMITIVE, 4);
        m_prSelectRegion.getColorArray()[0] = 6710886;
        // The select region outlines one cell from (0,0) to (size,size) as four segments.
        int size = m_swa[6];
        new int[] {
            0, 0, 1,   size, 0, 1,
            size, 0, 1,   size, size, 1,
            size, size, 1,   0, size, 1,
            0, size, 1,   0, 0, 1
        }.CopyTo(m_prSelectRegion.getVertexArray(), 0);

        m_prGrid = new Primitive(4, Primitive.COLOR_PER_FACE, 1);
        new int[] {
            -2, -2, 0,   2, -2, 0,   2, 2, 0,   -2, 2, 0
        }.CopyTo(m_prGrid.getVertexArray(), 0);
        m_prGrid.getColorArray()[0] = 16711680;
    }

    /// <summary>
    /// am holds y,x pairs, so an odd length throws on the last element. Cells where Map.isRoad is
    /// nonzero are skipped. The price is read before the type is changed. A zero price still sets
    /// the type but moves no money. For example, price 1000 with land value 800 adds 800 to
    /// m_la[7], adds 200 to m_la[12] and takes 1000 from the fund. The input array is returned as
    /// is.
    /// </summary>
    public int[] buyTochi(int[] am, byte hori) {
        for (int i = 0; i < am.Length; i += 2) {
            int y = am[i];
            int x = am[i + 1];
            if (Map.isRoad(y, x) != 0) {
                continue;
            }
            long price = getPrice(y, x);
            if (hori != 0) {
                setMapTyp(y, x, 7, -1);
            } else {
                setMapTyp(y, x, 6, -1);
            }
            if (price == 0) {
                continue;
            }
            long landValue = getLandValue_myx(y, x);
            m_la[7] += landValue;
            m_la[12] += (price - landValue);
            addFund(-price);
        }
        return am;
    }

    /// <summary>
    /// The value returned by selectRegion in mode 2 counts as land value. Whatever m_sqwCost
    /// exceeds it by goes to m_la[12], and the full m_sqwCost is paid.
    /// </summary>
    public void buyTochi() {
        long landValue = selectRegion(m_iFY, m_iFX, m_swa[4], m_swa[5], 2);
        m_la[7] += landValue;
        m_la[12] += (m_sqwCost - landValue);
        addFund(-m_sqwCost);
    }

    /// <summary>
    /// selectRegion's return is ignored in mode -3. m_la[7] drops by the full m_sqwCost, but only
    /// 95% is refunded, so 1000 gives 950 back and adds 50 to m_la[12].
    /// </summary>
    public void sellTochi() {
        selectRegion(m_iFY, m_iFX, m_swa[4], m_swa[5], -3);
        m_la[7] -= m_sqwCost;
        long proceeds = m_sqwCost * 95 / 100;
        m_la[12] += (m_sqwCost - proceeds);
        addFund(proceeds);
    }

    public byte buyTrain() {
        return buyTrain_main(m_iBuyTrainS + m_iBuyTrainC, m_iBuyTrainCom + 1, m_iTrainC + m_iTrainS);
    }

    public byte buyTrain_main(int typ, int com, int ti) {
        // The price is multiplied in long to avoid int overflow. The affordability check happens
        // before Train.add, so no train is created when it fails.
        long price = (long)Train.getPrice(typ) * com;
        if (m_la[1] + getAssets() < price) {
            return 0;
        }
        if (Train.@add(ti, typ, com, getYM()) < 0) {
            return 0;
        }
        m_lAssetsT += price;
        addFund(-price);
        return 1;
    }

    public void buyAssetsL(long l) {
        m_la[7] = m_la[7] + l;
        addFund(-l);
    }

    public int getYM() {
        // Year and month become one running month count: year 3, month 1 gives 36.
        return m_iBeforeYear * 12 + m_iBeforeMonth - 1;
    }

    public void sellTrain(int n) {
        // The value is read before Train.sell. The refund is 80% by integer arithmetic, so 1005
        // returns 804 and puts 201 into m_la[12].
        long value = Train.getValue(n, getYM());
        m_lAssetsT -= value;
        addFund(value * 8 / 10);
        m_la[12] += (value - value * 8 / 10);
        Train.sell(n);
    }

    public void appropriateExpense(int v) {
        // The same amount is added to all three of these counters.
        m_sdwa[6] = m_sdwa[6] + v; 
        m_sdwa[7] = m_sdwa[7] + v; 
        m_sdwa[8] = m_sdwa[8] + v; 
    }

    public int checkArrowKey() {
        // Any of the four direction keys, or a nonzero wheel, moves the arrow forward to the next
        // y,x pair, wrapping to the first pair after the last. The wheel is moved one notch toward
        // 0 per call. Points come from rail m_iArrowR when it is ≥ 0, otherwise from the
        // coordinates in m_sdwa[12..14].
        if (m_sbaKey[0] == 1 || m_sbaKey[1] == 1 || m_sbaKey[2] == 1 || m_sbaKey[3] == 1 || m_iMouseWheel != 0) {
            m_iMouseWheel = m_iMouseWheel - getSign(m_iMouseWheel);
            int[] points;
            if (m_iArrowR >= 0) {
                points = Rail.getAllDVYX(m_iArrowR);
            } else {
                points = Rail.getAllDVYX(m_sdwa[12], m_sdwa[13], m_sdwa[14]);
            }
            int index = TUJLib.searchIndex2(points, m_iArrowY, m_iArrowX) + 2;
            if (index == points.Length) {
                index = 0;
            }
            m_iArrowY = points[index];
            m_iArrowX = points[index + 1];
            m_bRepaint = 1;
        }
        // Key 4 or a left click returns 1, key 5 or a right click returns -1, and otherwise 0 is
        // returned.
        if (m_sbaKey[4] == 1 || isMouseClickL() != 0) {
            return 1;
        }
        if (m_sbaKey[5] == 1 || m_iMouseR == 1) {
            return -1;
        }
        return 0;
    }

    public int getPutSizeY() {
        // This is the number of whole blocks that fit the frame, using integer division.
        return Frame.getHeight() / m_iBlockSize;
    }
    
    public int getPutSizeX() {
        return Frame.getWidth() / m_iBlockSize;
    }

    /// <summary>
    /// The speed cycles through 4, 6, 8, 12 and 24 with wraparound, snapping toward the level in
    /// the direction of a. For example, 8 - 1 = 7 becomes 6, 24 - 1 becomes 12, 4 - 1 wraps to 24,
    /// 12 + 1 becomes 24 and 24 + 1 wraps to 4.
    /// </summary>
    public void addRailSpd(int a) {
        int maxSpd = 24;
        int minSpd = 4;
        m_iRailSpd = m_iRailSpd + a;
        if (a < 0) {
            if (m_iRailSpd < minSpd) {
                m_iRailSpd = maxSpd;
            } else if (m_iRailSpd < 6) {
                m_iRailSpd = 4;
            } else if (m_iRailSpd < 8) {
                m_iRailSpd = 6;
            } else if (m_iRailSpd < 12) {
                m_iRailSpd = 8;
            } else if (m_iRailSpd < 24) {
                m_iRailSpd = 12;
            }
        } else if (m_iRailSpd > maxSpd) {
            m_iRailSpd = minSpd;
        } else if (m_iRailSpd > 12) {
            m_iRailSpd = 24;
        } else if (m_iRailSpd > 8) {
            m_iRailSpd = 12;
        } else if (m_iRailSpd > 6) {
            m_iRailSpd = 8;
        } else if (m_iRailSpd > 4) {
            m_iRailSpd = 6;
        }
    }

    public int checkCursorKeyS(int ms) {
        // The view centre in m_swa[4]/m_swa[5] pages by half the visible cells plus one. It is
        // clamped to [half, map size − half], so m_my 100, half 10 and position 85 gives 96,
        // clamped to 90. A key counts when either of its low two bits is set.
        short halfY = (short)(getPutSizeY() / 2);
        short halfX = (short)(getPutSizeX() / 2);
        if ((m_sbaKey[0] & 3) != 0) {
            m_swa[4] = (short)(m_swa[4] + (halfY + 1));
            short maxY = (short)(Map.m_my - halfY);
            m_swa[4] = m_swa[4] < maxY ? m_swa[4] : maxY;
            m_bRepaint = 1;
        }
        if ((m_sbaKey[1] & 3) != 0) {
            m_swa[4] = (short)(m_swa[4] - (halfY + 1));
            m_swa[4] = m_swa[4] > halfY ? m_swa[4] : halfY;
            m_bRepaint = 1;
        }
        if ((m_sbaKey[2] & 3) != 0) {
            m_swa[5] = (short)(m_swa[5] - (halfX + 1));
            m_swa[5] = m_swa[5] > halfX ? m_swa[5] : halfX;
            m_bRepaint = 1;
        }
        if ((m_sbaKey[3] & 3) != 0) {
            m_swa[5] = (short)(m_swa[5] + (halfX + 1));
            short maxX = (short)(Map.m_mx - halfX);
            m_swa[5] = m_swa[5] < maxX ? m_swa[5] : maxX;
            m_bRepaint = 1;
        }
        // Cell positions are scaled by m_swa[6] and then 1000 in long, so cell 10 at size 32 gives
        // 320000. The same positions unscaled by 1000 go to m_sdwa[13]/[14].
        m_la[17] = (long)m_swa[4] * m_swa[6] * 1000;
        m_la[15] = m_la[17];
        m_la[18] = (long)m_swa[5] * m_swa[6] * 1000;
        m_la[16] = m_la[18];
        m_sdwa[13] = m_swa[4] * m_swa[6];
        m_sdwa[14] = m_swa[5] * m_swa[6];
        // Confirm or cancel returns before the remaining handlers, so speed, zoom and view keys
        // pressed in the same call are ignored.
        if (m_sbaKey[4] == 1 || isMouseClickL() != 0) {
            return 1;
        }
        if (m_sbaKey[5] == 1 || m_iMouseR == 1) {
            return -1;
        }
        if (m_sbaKey[11] == 1) {
            changeStop();
        }
        // Key state 16 decides how the middle button and wheel are handled. When it is negative,
        // the middle button calls changeStop and the wheel changes speed. Otherwise the middle
        // button calls change3D and the wheel zooms.
        if (m_iMouseM > 0 && Module1.GetKeyState(16) < 0) {
            m_iMouseM = 0;
            changeStop();
        }
        if (m_sbaKey[12] == 1) {
            downSpeed();
        }
        if (m_sbaKey[13] == 1) {
            upSpeed();
        }
        while (Module1.GetKeyState(16) < 0 && m_iMouseWheel > 0) {
            m_iMouseWheel = m_iMouseWheel - 1;
            downSpeed();
        }
        while (Module1.GetKeyState(16) < 0 && m_iMouseWheel < 0) {
            m_iMouseWheel = m_iMouseWheel + 1;
            upSpeed();
        }
        if ((m_sbaKey[14] & 3) != 0) {
            // renewBlockSize is repeated until it returns nonzero or m_sba[5] reaches 2. Zooming
            // with a negative delta also stops once m_swa[2] is 3 or less.
            while (m_swa[2] > 3 && renewBlockSize(-1) == 0 && m_sba[5] < 2) {
            }
            m_bRepaint = 1;
        }
        if ((m_sbaKey[15] & 3) != 0) {
            while (renewBlockSize(1) == 0 && m_sba[5] < 2) {
            }
            m_bRepaint = 1;
        }
        while (m_iMouseWheel > 0 && Module1.GetKeyState(16) >= 0) {
            m_iMouseWheel = m_iMouseWheel - 1;
            // The wheel zoom step grows with the current size, so m_swa[2] = 20 gives a step of 3.
            while (m_swa[2] > 3 && renewBlockSize(-(m_swa[2] / 8 + 1)) == 0 && m_sba[5] < 2) {
            }
            m_bRepaint = 1;
        }
        while (m_iMouseWheel < 0 && Module1.GetKeyState(16) >= 0) {
            m_iMouseWheel = m_iMouseWheel + 1;
            while (renewBlockSize(m_swa[2] / 8 + 1) == 0 && m_sba[5] < 2) {
            }
            m_bRepaint = 1;
        }
        if (m_sbaKey[16] == 1) {
            change3D();
        }
        if (m_iMouseM > 0 && Module1.GetKeyState(16) >= 0) {
            m_iMouseM = 0;
            change3D();
        }
        if (m_sbaKey[17] == 1) {
            // m_sba[4] cycles 0, 1, 2, 3 and back to 0.
            m_sba[4]++;
            if (m_sba[4] == 4) {
                m_sba[4] = 0;
            }
            m_bRepaint = 1;
        }
        return 0;
    }
}
