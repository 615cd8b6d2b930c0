/*
 * Drawing and editing helpers of MainCanvas. createDrawGroup gathers building model faces for one
 * 800-unit block, and createDrawPrimitive packs them into textured Primitives. The putRail
 * overloads draw rails in 2D according to the display switches in m_sba, with putRailGrid2D and
 * putSignal2D adding markers. The putDia methods draw the two-row, 72-slot dia grid. The cursor
 * setters, the readDIS readers and the rail and platform removers update shared canvas state and
 * funds.
 */
using System;

internal 
partial
class MainCanvas : Canvas {
/// <summary>
/// Covers map units [dy*800, (dy+1)*800) on both axes. Only cells whose type minus 25 is 0-2 or
/// 12-14 add geometry. Each face is copied from the model and moved to the building's rail position
/// and terrain height.
/// </summary>
public Group createDrawGroup(int dy, int dx) {
    int[] triPos = null, triTex = null, quadPos = null, quadTex = null;
    int[] triPosNor = null, triTexNor = null, quadPosNor = null, quadTexNor = null;
    int startY = dy * 800;
    int startX = dx * 800;
    int endY = (dy + 1) * 800;
    int endX = (dx + 1) * 800;
    int cellCount = 0;
    // Cells are m_swa[6] units wide; with m_swa[6] = 100 and dy = 2, my runs from 16 to 23.
    for (int my = startY / m_swa[6]; my < endY / m_swa[6]; my++) {
        for (int mx = startX / m_swa[6]; mx < endX / m_swa[6]; mx++) {
            int type = getMapTyp(my, mx);
            switch (type - 25) {
            case 0:
            case 1:
            case 2:
            case 12:
            case 13:
            case 14: {
                int buildIdx = getMapIdx(my, mx);
                int ry = Building.obj[buildIdx].getRY();
                int rx = Building.obj[buildIdx].getRX();
                int rz = (int)Map.getZ_RYX(ry, rx);
                ModelData model = m_mda[type];
                int posIdx = 0;
                int texIdx = 0;
                int faceIdx = 0;
                while (posIdx < model.m_po.Length) {
                    // m_po is a run of records: a corner count, then 3 corners of x,y,z for 3 or 4
                    // corners of x,y,z for any other count. m_co advances by 6 or 8 texture values
                    // and m_li by one entry per face in step with it.
                    if (model.m_po[posIdx] == 3) {
                        posIdx++;
                        // Faces whose m_li entry is negative go to the separate lists that later
                        // get per-face normals, but only while m_bBuNorNow is set; otherwise they
                        // join the plain lists.
                        if (model.m_li[faceIdx] < 0 && m_bBuNorNow != 0) {
                            triPosNor = TUJLib.arrayadd(triPosNor, model.m_po, posIdx, 9);
                            triTexNor = TUJLib.arrayadd(triTexNor, model.m_co, texIdx, 6);
                            // p points at the 9 values just appended, and the offsets are added in
                            // x, y, z order to each of the 3 corners.
                            int p = triPosNor.Length - 9;
                            for (int vtx = 0; vtx < 3; vtx++) {
                                triPosNor[p] += rx; p++;
                                triPosNor[p] += ry; p++;
                                triPosNor[p] += rz; p++;
                            }
                        } else {
                            triPos = TUJLib.arrayadd(triPos, model.m_po, posIdx, 9);
                            triTex = TUJLib.arrayadd(triTex, model.m_co, texIdx, 6);
                            int p = triPos.Length - 9;
                            for (int vtx = 0; vtx < 3; vtx++) {
                                triPos[p] += rx; p++;
                                triPos[p] += ry; p++;
                                triPos[p] += rz; p++;
                            }
                        }
                        posIdx += 9;
                        texIdx += 6;
                        faceIdx++;
                    } else {
                        posIdx++;
                        if (model.m_li[faceIdx] < 0 && m_bBuNorNow != 0) {
                            quadPosNor = TUJLib.arrayadd(quadPosNor, model.m_po, posIdx, 12);
                            quadTexNor = TUJLib.arrayadd(quadTexNor, model.m_co, texIdx, 8);
                            int p = quadPosNor.Length - 12;
                            for (int vtx = 0; vtx < 4; vtx++) {
                                quadPosNor[p] += rx; p++;
                                quadPosNor[p] += ry; p++;
                                quadPosNor[p] += rz; p++;
                            }
                        } else {
                            quadPos = TUJLib.arrayadd(quadPos, model.m_po, posIdx, 12);
                            quadTex = TUJLib.arrayadd(quadTex, model.m_co, texIdx, 8);
                            int p = quadPos.Length - 12;
                            for (int vtx = 0; vtx < 4; vtx++) {
                                quadPos[p] += rx; p++;
                                quadPos[p] += ry; p++;
                                quadPos[p] += rz; p++;
                            }
                        }
                        posIdx += 12;
                        texIdx += 8;
                        faceIdx++;
                    }
                }
                break;
            }
            }
            // Counts every cell visited, with or without a building.
            cellCount++;
        }
    }
    Group result;
    // The result is null only when the block spans no cells; a block with cells but no buildings
    // returns a Group with no Primitives, since createDrawPrimitive returns early on a null list.
    if (cellCount == 0) {
        result = null;
    } else {
        Group group = new Group();
        createDrawPrimitive(group, 3, triPos, triTex, 0);
        createDrawPrimitive(group, 4, quadPos, quadTex, 0);
        createDrawPrimitive(group, 3, triPosNor, triTexNor, 1);
        createDrawPrimitive(group, 4, quadPosNor, quadTexNor, 1);
        result = group;
    }
    return result;
}
/// <summary>
/// Each face takes typ*3 position values and typ*2 texture values. The faces are split into
/// Primitives of at most 255 faces, so 600 triangles become Primitives of 255, 255 and 90. Every
/// Primitive gets texture m_texMain[5], plus per-face normals when nor is set.
/// </summary>
public void createDrawPrimitive(Group gr, int typ, int[] po, int[] co, byte nor) {
    if (po == null) {
        return;
    }
    int stride = typ * 3;
    int faceCount = po.Length / stride;
    int primType;
    if (typ == 3) {
        primType = 3;
    } else {
        primType = 4;
    }
    int attr = Primitive.TEXTURE_COORD_PER_VERTEX | Primitive.TEXTURE_COLORKEY;
    if (nor != 0) {
        attr = attr | Primitive.NORMAL_PER_FACE;
    }
    int done = 0;
    while (done < faceCount) {
        int count = faceCount - done;
        if (count > 255) {
            count = 255;
        }
        Primitive prim = new Primitive(primType, attr, count);
        int[] vertices = prim.getVertexArray();
        int[] texCoords = prim.getTextureCoordArray();
        for (int face = 0; face < count; face++) {
            for (int corner = 0; corner < typ; corner++) {
                int vi = (face * typ + corner) * 3;
                // done*stride skips the faces already placed in earlier Primitives; the texture
                // source skips done*typ*2 values for the same reason.
                vertices[vi] = po[done * stride + vi];
                vertices[vi + 1] = po[done * stride + vi + 1];
                vertices[vi + 2] = po[done * stride + vi + 2];
                int ti = (face * typ + corner) * 2;
                texCoords[ti] = co[done * typ * 2 + ti];
                texCoords[ti + 1] = co[done * typ * 2 + ti + 1];
            }
        }
        if (nor != 0) {
            createNormalArray(prim);
        }
        prim.setTexture(m_texMain[5]);
        gr.addElement(prim);
        done += count;
    }
}
public float get3DPosY() {
    // The point at angle m_swa[3] on a circle of radius 13856; get3DVY and get3DVX give the same
    // direction at unit length.
    return (float)(FastMath.sin(m_swa[3]) * 13856d);
}
public float get3DPosX() {
    return (float)(FastMath.cos(m_swa[3]) * 13856d);
}
public float get3DVY() {
    return FastMath.sin(m_swa[3]);
}
public float get3DVX() {
    return FastMath.cos(m_swa[3]);
}
public int getRailColor(int rn) {
return getRailColor_spd(Rail.m_spd[rn]);
}
/// <summary>
/// The mask clears bit 7 of red and green before the OR sets it again, so both channels always lie
/// in 0x80-0xFF. Speed 0 gives 1998335 &amp; 0x7f7fff = 0x1E7DFF, then 0x9EFDFF.
/// </summary>
public int getRailColor_spd(int spd) {
int c=0x808000;
c=c|(spd*198672+1998335&0x7f7fff);
return c;
}
public void setRailColor(int c) {
m_prRail2.getColorArray()[0]=c;
}
public unsafe void putMsg(sbyte* s,int t) {
J_String str=null;
str=new J_String(s);
putMsg(new J_String(str),t);
}
/// <summary>
/// Copies s into the message window, keeps it for t through m_iMsgWait and asks for a repaint.
/// </summary>
public void putMsg(J_String s, int t) {
J_String str=new J_String(s);
TUWnd.setString(m_iWndMsg,0,str);
m_iMsgWait=t;
m_bRepaint=1;
}
public void putDiaData_fill(int x, int y, int c) {
m_tug.setColor(c);
m_tug.m_g.fillRect(x,y,m_iDiaSizeX,m_iDiaSizeY*3);
}
public void putDiaData_plan(int y, int x, int f, int t) {
// Row one holds slots 0-71 and row two holds 72-143, so a span crossing the boundary is drawn in
// two pieces: 70-75 becomes 70-71 and 72-75.
if(f<72 && t>=72){putDiaData_plan_main(y,x,f,71);putDiaData_plan_main(y,x,72,t);}else{putDiaData_plan_main(y,x,f,t);
}
}
public void putDiaData_plan_main(int y, int x, int f, int t) {
// Row-two slots move m_iDiaSizeY*10 down and back to column 0. The box is inset by 1 pixel on each
// side so neighbouring spans stay apart.
if(f>=72){f-=72;t-=72;y+=m_iDiaSizeY*10;}
m_tug.m_g.fillRect(x+f*m_iDiaSizeX+1,y+1,m_iDiaSizeX*(t-f+1)-2,m_iDiaSizeY*3-2);
}
/// <summary>
/// Draws two grids 10*m_iDiaSizeY apart, each 3.5*m_iDiaSizeY high. Vertical lines fall every 3
/// column widths across 72 columns, and every fourth one, at multiples of 12 widths, is doubled one
/// pixel to the right.
/// </summary>
public void putDiaGraduation() {
    int left = TUWnd.m_iaX[m_iWndDiaM] + m_iDiaSizeX * 3;
    int height = m_iDiaSizeY * 7 / 2;
    m_tug.setColor(0xffffff);
    for (int row = 0; row < 2; row++) {
        int top = TUWnd.m_iaY[m_iWndDiaM] + m_fontS.getHeight() + m_iDiaSizeY + m_iDiaSizeY * row * 10;
        for (int dy = 0; dy <= height; dy += height) {
            m_tug.m_g.drawLine(left, top + dy, left + m_iDiaSizeX * 72, top + dy);
        }
        for (int dx = 0; dx <= m_iDiaSizeX * 72; dx += m_iDiaSizeX * 3) {
            m_tug.m_g.drawLine(left + dx, top, left + dx, top + height);
            if (dx % (m_iDiaSizeX * 3 * 4) == 0) {
                m_tug.m_g.drawLine(left + dx + 1, top, left + dx + 1, top + height);
            }
        }
    }
}
public void putDiaMain() {
    // Places 14 labels, 7 per row, spaced 12 column widths apart. Only the first five on the top
    // row are shifted right by a quarter of the small font height.
    for (int col = 0; col < 7; col++) {
        for (int row = 0; row < 2; row++) {
            int textX = m_iDiaSizeX * col * 12 + 3;
            if (row == 0 && col < 5) {
                textX += m_fontS.getHeight() / 4;
            }
            TUWnd.setTextX(m_iWndDiaM, row * 7 + col, textX);
        }
    }
    // The window is drawn in the small font and the font is then restored. The graduation comes
    // last so its lines lie over the window.
    m_tug.setFont(m_fontS);
    TUWnd2.put(m_iWndDiaM);
    m_tug.setFont(getDJFont());
    putDiaGraduation();
}
public void putPointDia() {
// Each entry of the dia data takes 12*12 = 144 slots, the two rows of 72, so m_iIdx*144 is its
// start.
putDiaMain();putDiaData(Bunki.m_sbaDia,m_iIdx*12*12);if(m_bBunkiDia==0){TUWnd2.put(m_iWndPointCmd);}else{
TUWnd2.put(m_iWndBunkiDia);}}
public void putFormDia() {
putDiaMain();putDiaData(Form.m_DD,m_iIdx*12*12);putStationState(m_iWndStationNameS,Form.m_st[m_iIdx]);putFormState();TUWnd2.
put(m_iWndStationNameS);TUWnd2.put(m_iWndForm_p);if(m_bFormDia==0){TUWnd2.put(m_iWndFormCmd);}else{TUWnd2.put(m_iWndFormDia
);}}
public void putStation() {
putStationState(m_iWndStationName,searchStationIndex());TUWnd2.put(m_iWndStationName);TUWnd2.put(m_iWndStation_p);TUWnd2.put(
m_iWndStationCmd);}
/// <summary>
/// Returns 1 only for 0 &lt;= y &lt; frame height and 0 &lt;= x &lt; frame width.
/// </summary>
public byte isScreen(int y, int x) {
    byte result;
    if (y < 0) {
        result = 0;
    } else if (y >= Frame.getHeight()) {
        result = 0;
    } else if (x < 0) {
        result = 0;
    } else if (x >= Frame.getWidth()) {
        result = 0;
    } else {
        result = 1;
    }
    return result;
}
public void putRail(int fz, int fy, int fx, int tz, int ty, int tx, int c, byte el) {
    // m_sba[5] selects the style: 0 is the thin line, 1 is the thick one, and 2 or more only
    // stores the end points and colour for a 3D pass flagged by m_bPutRail3D.
    if (m_sba[5] < 2) {
        byte simple;
        if (m_sba[5] == 0) {
            simple = 1;
        } else {
            simple = 0;
        }
        putRail2D(fy, fx, ty, tx, c, el, simple);
        putRailGrid2D(fy, fx, ty, tx);
    } else {
        m_bPutRail3D = 1;
        m_iPutRailFZ = fz;
        m_iPutRailFY = fy;
        m_iPutRailFX = fx;
        m_iPutRailTZ = tz;
        m_iPutRailTY = ty;
        m_iPutRailTX = tx;
        m_iPutRailCol = c;
    }
}
public void putRail2D(int rn, int c, byte el, byte hs) {
    putRail2D_main(rn, c, el, hs);
    putRailGrid2D(Rail.m_iFY[rn], Rail.m_iFX[rn], Rail.m_iTY[rn], Rail.m_iTX[rn]);
}
public void putRail2D(int fy, int fx, int ty, int tx, int c, byte el, byte hs) {
    int fromY = getPYfromRY(fy);
    int fromX = getSXfromRX(fx);
    int toY = getPYfromRY(ty);
    int toX = getSXfromRX(tx);
    // Thin style: an electrified rail gets black, colour and black bands of widths 13, 9 and 7
    // under the 3-wide coloured line. Thick style scales with the block size; at m_iBlockSize 30
    // the widths are 20 for the 0xaa4422 band, 18 for the colour and 9 for the black core.
    if (hs != 0) {
        if (el != 0) {
            m_tug.setColor(0x0);
            m_tug.drawLineD(fromX, fromY, toX, toY, 13);
            m_tug.setColor(c);
            m_tug.drawLineD(fromX, fromY, toX, toY, 9);
            m_tug.setColor(0x0);
            m_tug.drawLineD(fromX, fromY, toX, toY, 7);
        }
        m_tug.setColor(c);
        m_tug.drawLineD(fromX, fromY, toX, toY, 3);
    } else {
        if (el != 0) {
            m_tug.setColor(0xaa4422);
            m_tug.drawLineD(fromX, fromY, toX, toY, Math.Min(28, Math.Max(6, m_iBlockSize * 2 / 3)));
        }
        m_tug.setColor(c);
        m_tug.drawLineD(fromX, fromY, toX, toY, Math.Min(24, Math.Max(4, m_iBlockSize * 3 / 5)));
        m_tug.setColor(0x0);
        m_tug.drawLineD(fromX, fromY, toX, toY, Math.Min(12, Math.Max(3, m_iBlockSize * 3 / 10)));
    }
}
public void putRail2D(int idx) {
    // Reads one record of m_iaPutList as el, speed, block, fy, fx, ty and tx at offsets 0, 1, 2,
    // 4, 5, 7 and 8; offsets 3 and 6 are not read here.
    putRail2D_main(Rail.m_iaPutList[idx], Rail.m_iaPutList[idx + 1], Rail.m_iaPutList[idx + 2], Rail.m_iaPutList[idx + 4], Rail.m_iaPutList[idx + 5], Rail.m_iaPutList[idx + 7], Rail.m_iaPutList[idx + 8]);
}
public void putRail2D_main(int rn, int c, byte el, byte hs) {
    if (Rail.isValid(rn) == 0) {
        return;
    }
    // Speed colouring replaces only pure white, so a caller's explicit colour survives.
    if (m_sba[14] != 0 && c == 0xffffff) {
        c = getRailColor(rn);
    }
    // With m_sba[12] on and a train in the rail's block, the thin style takes the train colour for
    // the whole line. The thick style keeps its colours and draws a train-coloured line at least 2
    // wide over them.
    if (hs != 0) {
        if (m_sba[12] != 0) {
            int trainIdx = Heisoku.m_ti[Rail.m_iHS[rn]];
            if (trainIdx >= 0) {
                c = Train.m_Clr[trainIdx];
            }
        }
        putRail2D(Rail.m_iFY[rn], Rail.m_iFX[rn], Rail.m_iTY[rn], Rail.m_iTX[rn], c, el, hs);
    } else {
        putRail2D(Rail.m_iFY[rn], Rail.m_iFX[rn], Rail.m_iTY[rn], Rail.m_iTX[rn], c, el, hs);
        if (m_sba[12] == 0) {
            return;
        }
        int trainIdx = Heisoku.m_ti[Rail.m_iHS[rn]];
        if (trainIdx < 0) {
            return;
        }
        m_tug.setColor(Train.m_Clr[trainIdx]);
        int width = Math.Max(2, m_iBlockSize * 3 / 10);
        m_tug.drawLineD(getSXfromRX(Rail.m_iFX[rn]), getPYfromRY(Rail.m_iFY[rn]), getSXfromRX(Rail.m_iTX[rn]), getPYfromRY(Rail.m_iTY[rn]), width);
    }
}
public void putRail2D_main(int el, int rt, int hi, int fy, int fx, int ty, int tx) {
    int fromY = getPYfromRY(fy);
    int fromX = getSXfromRX(fx);
    int toY = getPYfromRY(ty);
    int toX = getSXfromRX(tx);
    // Any m_sba[5] other than 0 takes the thick style here. In the thin style the train colour
    // overrides the speed colour; in the thick style it replaces the black core. A negative hi
    // means no block, so no train colour applies.
    if (m_sba[5] == 0) {
        int color = 0xffffff;
        if (m_sba[14] != 0) {
            color = getRailColor_spd(rt);
        }
        if (m_sba[12] != 0 && hi >= 0) {
            int trainIdx = Heisoku.m_ti[hi];
            if (trainIdx >= 0) {
                color = Train.m_Clr[trainIdx];
            }
        }
        if (el > 0) {
            m_tug.setColor(0x0);
            m_tug.drawLineD(fromX, fromY, toX, toY, 13);
            m_tug.setColor(color);
            m_tug.drawLineD(fromX, fromY, toX, toY, 9);
            m_tug.setColor(0x0);
            m_tug.drawLineD(fromX, fromY, toX, toY, 7);
        }
        m_tug.setColor(color);
        m_tug.drawLineD(fromX, fromY, toX, toY, 3);
        putRailGrid2D(fy, fx, ty, tx);
    } else {
        if (el > 0) {
            m_tug.setColor(0xaa4422);
            m_tug.drawLineD(fromX, fromY, toX, toY, Math.Min(28, Math.Max(6, m_iBlockSize * 2 / 3)));
        }
        int railColor = 0xffffff;
        if (m_sba[14] != 0) {
            railColor = getRailColor_spd(rt);
        }
        m_tug.setColor(railColor);
        m_tug.drawLineD(fromX, fromY, toX, toY, Math.Min(24, Math.Max(4, m_iBlockSize * 3 / 5)));
        int innerColor = 0x0;
        if (m_sba[12] != 0 && hi >= 0) {
            int trainIdx = Heisoku.m_ti[hi];
            if (trainIdx >= 0) {
                innerColor = Train.m_Clr[trainIdx];
            }
        }
        m_tug.setColor(innerColor);
        m_tug.drawLineD(fromX, fromY, toX, toY, Math.Min(12, Math.Max(3, m_iBlockSize * 3 / 10)));
        putRailGrid2D(fy, fx, ty, tx);
    }
}
public void putRailGrid2D(int fy, int fx, int ty, int tx) {
    if (m_bRailGrid == 0) {
        return;
    }
    // Steps along the segment by its gcd-reduced step, so only exact lattice points are visited:
    // (0,0) to (400,200) has gcd 200, so the step is (2,1) for 201 points. The end point is always
    // reached because the step times the gcd equals the difference.
    int diffY = ty - fy;
    int diffX = tx - fx;
    int gcd = TUJLib.getGCD(diffY, diffX);
    int stepY = diffY / gcd;
    int stepX = diffX / gcd;
    m_tug.setColor(0xff0000);
    for (int n = 0; ; n++) {
        int ry = fy + stepY * n;
        int rx = fx + stepX * n;
        // A point is marked only when both coordinates are multiples of m_swa[7]; the test works
        // by integer division and multiplication.
        if (ry / m_swa[7] * m_swa[7] == ry && rx / m_swa[7] * m_swa[7] == rx) {
            int sy = getPYfromRY(ry);
            int sx = getSXfromRX(rx);
            m_tug.m_g.drawRect(sx - 2, sy - 2, 5, 5);
            m_tug.m_g.drawRect(sx - 1, sy - 1, 3, 3);
        }
        if (ry == ty && rx == tx) {
            break;
        }
    }
}
public void putSignal2D(int rn) {
    int signalIdx = Rail.getSignal(rn);
    if (signalIdx == -1) {
        return;
    }
    int[] pos = Rail.getStartRYX(rn);
    // The lamp sits 1/8 block along the rail from its start, then 1/5 block to the side at angle +
    // 270.
    int angle = 360 - (int)Rail.getAngle(rn);
    pos[0] = getPYfromRY(pos[0]) + (int)((double)FastMath.sin(angle) * m_iBlockSize / 8d);
    pos[1] = getSXfromRX(pos[1]) + (int)((double)FastMath.cos(angle) * m_iBlockSize / 8d);
    angle = (angle + 270) % 360;
    pos[0] += (int)((double)FastMath.sin(angle) * m_iBlockSize / 5d);
    pos[1] += (int)((double)FastMath.cos(angle) * m_iBlockSize / 5d);
    // State 0 is red and state 5 is green; any other state keeps whatever colour is already set.
    switch (Signal.m_st[signalIdx]) {
    case 0:
        m_tug.setColor(0xff0000);
        break;
    case 5:
        m_tug.setColor(0xff00);
        break;
    }
    int size = Math.Max(1, m_iBlockSize / 6);
    m_tug.m_g.fillRect(pos[1] - m_iBlockSize / 10, pos[0] - m_iBlockSize / 10, size, size);
}
public void putCarPrm() {
    Traveler o = Traveler.obj[m_iIdx];
    int[] pos = o.getRYX();
    // A null position means the traveller has arrived, so the trip number and cell are replaced by
    // "Arrived" and an empty line.
    TUWnd.setString(m_iWndCarPrm, 0, new J_String(pos == null ? "Arrived" : "Trip " + o.m_swDI));
    TUWnd.setString(m_iWndCarPrm, 1, new J_String(pos == null ? "" : "At " + pos[0] / m_swa[6] + "," + pos[1] / m_swa[6]));
}
public int getMainHeight() {
    return Frame.getHeight() - getFontSizeBig() * 3;
}
public void setTakeTrainInf() {
    if (m_iTrainIdx < 0) {
        return;
    }
    // Sums m_swNP over every traveller on the train into m_iTakeTrainNum; nothing changes when no
    // train is selected.
    m_iaTakeTrain = Traveler.getTakeTrainList(m_iTrainIdx);
    m_iTakeTrainNum = 0;
    for (int i = m_iaTakeTrain.Length - 1; i >= 0; i--) {
        m_iTakeTrainNum += Traveler.obj[m_iaTakeTrain[i]].m_swNP;
    }
}
public long getAssets() {
    return m_la[4] + m_la[6] + m_la[8] + m_la[10];
}
public void setCursorTrain() {
// Centres the cursor on car 0 of the train. m_la holds coordinates in thousandths and m_swa[4..5]
// holds the cell, so ry 2500 with m_swa[6] 100 gives m_la[15] 2500000 and cell 25.
m_sdwa[15]=Train.getRCY(m_iTrainIdx,0);m_sdwa[16]=Train.getRCX(m_iTrainIdx,0);m_sdwa[13]=m_sdwa[15];m_sdwa[14]=m_sdwa[16];m_lMCZ=Train.getRZ(m_iTrainIdx,0)
*1000;m_la[17]=m_sdwa[15]*1000;m_la[15]=m_la[17];m_la[18]=m_sdwa[16]*1000;m_la[16]=m_la[18];m_swa[4]=(short)(int)(m_la[15]/1000/m_swa[6]);m_swa[5]=(short
)(int)(m_la[16]/1000/m_swa[6]);}
/// <summary>
/// Returns 0 and leaves the cursor alone when the traveller has arrived. Otherwise the height comes
/// from the terrain, and unlike setCursorTrain it leaves m_la[17] and m_la[18] untouched.
/// </summary>
public byte setCursorTraveler() {
    int[] pos = Traveler.obj[m_iIdx].getRYX();
    byte found;
    if (pos == null) {
        found = 0;
    } else {
        m_sdwa[15] = pos[0];
        m_sdwa[16] = pos[1];
        m_sdwa[13] = m_sdwa[15];
        m_sdwa[14] = m_sdwa[16];
        m_lMCZ = (long)(Map.getZ_RYX(pos[0], pos[1]) * 1000d);
        m_la[15] = m_sdwa[15] * 1000;
        m_la[16] = m_sdwa[16] * 1000;
        m_swa[4] = (short)(int)(m_la[15] / 1000 / m_swa[6]);
        m_swa[5] = (short)(int)(m_la[16] / 1000 / m_swa[6]);
        found = 1;
    }
    return found;
}
public void renewSumLv() {
    m_iSumHouseLv = 0;
    m_iSumOfficeLv = 0;
    for (int i = 0; i < Building.size(); i++) {
        if (Building.isValid(i) == 0) {
            continue;
        }
        int type = Building.obj[i].m_type;
        if (isHouse(type) != 0) {
            // Level is type minus the base type plus one: type 25 counts 1, type 26 counts 2, and
            // offices count from 37 the same way.
            m_iSumHouseLv += (type - 25 + 1);
        }
        if (isOffice(type) != 0) {
            m_iSumOfficeLv += (type - 37 + 1);
        }
    }
}
/// <summary>
/// The order decides which index a cell keeps. Buildings come first, then cells of type 6 are reset
/// to -1, then every cell under a platform or yard takes its FoBuild slot, and station buildings
/// come last so they win.
/// </summary>
public void setMapIdxAll() {
    for (int i = 0; i < Building.size(); i++) {
        if (Building.isValid(i) != 0) {
            setMapIdx(Building.obj[i].m_my, Building.obj[i].m_mx, i);
            addBlockP(Building.obj[i].m_my / Map.m_bms, Building.obj[i].m_mx / Map.m_bms, Building.obj[i].m_type);
        }
    }
    for (int my = 0; my < m_swa[0]; my++) {
        for (int mx = 0; mx < m_swa[1]; mx++) {
            if (getMapTyp(my, mx) == 6) {
                setMapIdx(my, mx, -1);
            }
        }
    }
    for (int i = 0; i < FoBuild.size(); i++) {
        if (FoBuild.isValid(i) == 0) {
            continue;
        }
        setMapIdx(Sub.getUseMeshRail(FoBuild.m_fy[i], FoBuild.m_fx[i], FoBuild.m_ty[i], FoBuild.m_tx[i], 19), i);
    }
    for (int i = 0; i < StBuild.size(); i++) {
        if (StBuild.isValid(i) == 0) {
            continue;
        }
        setMapIdx(StBuild.obj[i].m_my, StBuild.obj[i].m_mx, i);
    }
}
/// <summary>
/// Reads bytes up to the first 0 or 4096 bytes and returns the count without the terminator. If
/// reading fails, s is left as it was, and the return value is the count reached.
/// </summary>
public int readDIS(DataInputStream dis, J_String s) {
    int len = 0;
    sbyte[] buf = new sbyte[4096];
    try {
        for (len = 0; len < buf.Length; len++) {
            buf[len] = dis.readByte();
            if (buf[len] == 0) {
                break;
            }
        }
        s.op_Assign(new J_String(buf, 0, len));
    } catch (Exception) {
    }
    return len;
}
public void readDIS(DataInputStream dis, long[] v) {
    // Stops at the first failed read, leaving the remaining elements as they were.
    for (int i = 0; i < v.Length; i++) {
        try {
            v[i] = dis.readLong();
        } catch (Exception) {
            break;
        }
    }
}
public void readDIS(DataInputStream dis, int[] v) {
    for (int i = 0; i < v.Length; i++) {
        try {
            v[i] = dis.readInt();
        } catch (Exception) {
            break;
        }
    }
}
public void readDIS(DataInputStream dis, short[] v) {
try{dis.read(v);}catch(Exception){}}
public void readDIS(DataInputStream dis, sbyte[] v) {
try{dis.read(v);}catch(Exception){}}
public long[] readDISAry(DataInputStream dis, long[] v) {
// The prefix is a byte count: 32 means 4 longs. The array is replaced only when that count
// differs. A failure of the prefix read itself is not caught here.
int len=dis.readInt();if(len/8!=v.Length){v=new long[len/8];}readDIS(dis,v);
return v;}
public int[] readDISAry(DataInputStream dis, int[] v) {
int len=dis.readInt();if(len/4!=v.Length){v=new int[len/4];}readDIS(dis,v);
return v;}
public short[] readDISAry(DataInputStream dis, short[] v) {
int len=dis.readInt();if(len/2!=v.Length){v=new short[len/2];}readDIS(dis,v);
return v;}
public sbyte[] readDISAry(DataInputStream dis, sbyte[] v) {
int len=dis.readInt();if(len!=v.Length){v=new sbyte[len];}readDIS(dis,v);
return v;}
public void changeRail() {
    if (m_iaRailList == null) {
        return;
    }
    // m_iaRailList holds records of 5 ints with the rail number first. Only rails whose speed
    // differs are changed, and each one is charged getRailCost of its length at the new speed.
    for (int i = 0; i < m_iaRailList.Length; i += 5) {
        int rn = m_iaRailList[i];
        if (Rail.getSpd(rn) != m_iRailSpd) {
            Rail.setSpd(rn, m_iRailSpd);
            addFund(-getRailCost(Rail.length_cm(rn), m_iRailSpd));
        }
    }
}
public void removeRail() {
    // Trains on the listed rails are taken off before any rail goes away.
    Train.setNonPlacement_Rail(m_iaRailList);
    for (int i = 0; i < m_iaRailList.Length; i += 5) {
        int rn = m_iaRailList[i];
        if (Rail.isValid(rn) == 0) {
            continue;
        }
        // The end points are copied before Heisoku.removeRail, and the cell walk that follows uses
        // only these copies.
        int fy = Rail.m_iFY[rn];
        int fx = Rail.m_iFX[rn];
        int ty = Rail.m_iTY[rn];
        int tx = Rail.m_iTX[rn];
        Heisoku.removeRail(rn);
        int[] mesh = Sub.getUseMeshRail(fy, fx, ty, tx, 19);
        for (int j = 0; j < mesh.Length; j += 2) {
            removeFoBuild_setIdx_main(mesh[j], mesh[j + 1]);
            // A cell reverts to type 2 only when no rail at any height still uses it.
            if (Rail.getAllM_main(mesh[j], mesh[j + 1], -32768, 32767).Length == 0) {
                setMapTyp(mesh[j], mesh[j + 1], 2);
            }
        }
        addFund(-20);
    }
    m_iaTrainPassenger = null;
}
public void removeFoBuild() {
    // The station at the span's midpoint is looked up before removal so that it can be checked
    // afterwards.
    int stIdx = Station.searchStIndex_myx((m_iFY + m_iNY) / 2 / m_swa[6], (m_iFX + m_iNX) / 2 / m_swa[6]);
    // Converts the returned length to cells and adds one; both ends clear that many cells, and
    // travellers are unplaced at both ends.
    int len = Heisoku.removeFoBuild(m_iFZ, m_iFY, m_iFX, m_iNZ, m_iNY, m_iNX) / m_swa[6] + 1;
    removeFoBuild_setIdx(m_iFY / m_swa[6], m_iFX / m_swa[6], len);
    removeFoBuild_setIdx(m_iNY / m_swa[6], m_iNX / m_swa[6], len);
    Traveler.setTrainNonPlacement_RZYX(m_iFZ, m_iFY, m_iFX);
    Traveler.setTrainNonPlacement_RZYX(m_iNZ, m_iNY, m_iNX);
    // If the removal left the station invalid, its travellers are removed too.
    if (Station.isValid(stIdx) == 0) {
        Traveler.remove_Station(stIdx);
    }
}
}
