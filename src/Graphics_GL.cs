internal class Graphics_GL : Graphics{

public int m_iDSCnt;

public static uint[] m_glia=new uint[65535];


/// <summary>
/// Swaps red and blue, so 0xRRGGBB becomes 0xBBGGRR. For example 0x123456 gives 0x563412.
/// </summary>
public int toGLColor(int c){int r,g,b;
r=(c>>16)&0xff;
g=((c>>8)&0xff);
b=(c&0xff);
return (b<<16)|(g<<8)|r;
}

/// <summary>
/// Draws in window pixels with y measured from the top. Each call sets its own projection and
/// modelview, so it does not rely on the 3D state left by earlier calls.
/// </summary>
public override void drawLine(int x1,int y1,int x2,int y2){int ds;
Module1.glMatrixMode(Graphics3D.GL_PROJECTION);
Module1.glLoadIdentity();
Module1.glOrtho(0,((float)(m_iSizeX-1)),0,((float)(m_iSizeY-1)),0,32767);
Module1.glMatrixMode(Graphics3D.GL_MODELVIEW);
Module1.glLoadIdentity();
// GL's y axis points up, so rows counted from the top are flipped against the window height.
y1=m_iSizeY-y1;
y2=m_iSizeY-y2;
Graphics3D.m_glColor3f(toGLColor(m_iColor));

Module1.glBegin(Graphics3D.GL_LINES);
    // Every 2D primitive gets the next depth value. A later draw therefore lies at a greater z
    // than earlier ones within the same frame.
    ds=m_iDSCnt++;
    Module1.glVertex3i(x1,y1,ds);
    Module1.glVertex3i(x2,y2,ds);
Module1.glEnd();
}


/// <summary>
/// A line d pixels wide, in GL like the thin one, so that it keeps its place among the other 2D
/// primitives of the frame.
/// </summary>
public override void drawLine(int x1,int y1,int x2,int y2,int d){
Module1.glLineWidth(d);
drawLine(x1,y1,x2,y2);
Module1.glLineWidth(1);
}


/// <summary>
/// Outline from four separate lines. Each line takes its own depth value.
/// </summary>
public override void drawRect(int x,int y,int width,int height){
drawLine(x,              y,      x+width,y);
drawLine(x,              y,      x,      y+height);
drawLine(x+width,        y,      x+width,y+height);
drawLine(x,      y+height,      x+width,y+height);
}


public override void fillRect(int x,int y,int width,int height){int ds;
Module1.glMatrixMode(Graphics3D.GL_PROJECTION);
Module1.glLoadIdentity();
Module1.glOrtho(0,((float)(m_iSizeX-1)),0,((float)(m_iSizeY-1)),0,32767);
Module1.glMatrixMode(Graphics3D.GL_MODELVIEW);
Module1.glLoadIdentity();
y=m_iSizeY-y;
// After the y flip the rectangle has to extend downward, so the height is negated.
height=-height;
Graphics3D.m_glColor3f(toGLColor(m_iColor));

// The four corners are given in order around the rectangle.
Module1.glBegin(Graphics3D.GL_QUADS);
    ds=m_iDSCnt++;
    Module1.glVertex3i(x      ,y               ,ds);
    Module1.glVertex3i(x      ,y+height        ,ds);
    Module1.glVertex3i(x+width,y+height        ,ds);
    Module1.glVertex3i(x+width,y               ,ds);
Module1.glEnd();
}


/// <summary>
/// Restarts the per-frame depth counter used by drawLine and fillRect at the far end of the
/// ortho range, so a frame's 2D primitives stay inside it.
/// </summary>
public override void @lock(){
m_iDSCnt=-32000;
}


/// <summary>
/// Presents the frame, then resets the depth counter for the next one.
/// </summary>
public override unsafe void unlock(byte forced){
Module1.glFlush();
Module1.SwapBuffers(Module1.wglGetCurrentDC());
m_iDSCnt=-32000;
}
}
