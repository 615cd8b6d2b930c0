/// <summary>
/// Holds a native window, a key-state table and three graphics objects. getGraphics hands out the
/// GL graphics, and getKeypadState folds the key bytes into one bitmask. _wm_size pushes a new
/// size, height first, into the inherited fields and both 2D graphics. callbackIME reaches an
/// instance only through the static m_this.
/// </summary>
internal class Canvas : Frame{

public readonly Graphics m_g=new Graphics();
public  unsafe HWND__                  * m_hWnd;
public  unsafe HINSTANCE__             * m_hInstance;
public  readonly Graphics_GL m_gl=new Graphics_GL();
public  readonly Graphics3D m_g3=new Graphics3D();

public  byte[] m_btaKey=new byte[512];
public  static Canvas m_this;

public Canvas() {
}

public Graphics getGraphics() {
return m_gl;
}

public unsafe void repaint() {
// A null rectangle invalidates the whole client area, and the 0 leaves the background unerased.
Module1.InvalidateRect(m_hWnd,null,0);
}

public int getKeypadState() {
int a;
// Any byte above zero in the table counts as pressed.
if((m_btaKey[0x52]|m_btaKey[0x01])>0)a=1;else a=0;
int b;
if((m_btaKey[0x4f]|m_btaKey[0x3b])>0)b=1;else b=0;
int c;
if((m_btaKey[0x50]|m_btaKey[0x3c])>0)c=1;else c=0;
int d;
if((m_btaKey[0x51]|m_btaKey[0x3d])>0)d=1;else d=0;
int f;
if((m_btaKey[0x4b]|m_btaKey[0x3e])>0)f=1;else f=0;
int g;
if((m_btaKey[0x4c]|m_btaKey[0x3f])>0)g=1;else g=0;
int h;
if((m_btaKey[0x4d]|m_btaKey[0x40])>0)h=1;else h=0;
int i;
if((m_btaKey[0x47]|m_btaKey[0x41])>0)i=1;else i=0;
int k;
if((m_btaKey[0x48]|m_btaKey[0x42])>0)k=1;else k=0;
int l;
if((m_btaKey[0x49]|m_btaKey[0x43])>0)l=1;else l=0;
int m;
if((m_btaKey[0x1c]|m_btaKey[0x2c]|m_btaKey[0x11c])>0)m=1;else m=0;
int n;
if((m_btaKey[0x135]|m_btaKey[0x2d])>0)n=1;else n=0;
int o;
if(m_btaKey[0x4e]>0)o=1;else o=0;
int p;
if((m_btaKey[0x37]|m_btaKey[0x28]|m_btaKey[0x57])>0)p=1;else p=0;
int r;
if((m_btaKey[0x4a]|m_btaKey[0x04]|m_btaKey[0x58])>0)r=1;else r=0;
int s;
if(m_btaKey[0x150]>0)s=1;else s=0;
int t;
if(m_btaKey[0x148]>0)t=1;else t=0;
int v;
if(m_btaKey[0x14b]>0)v=1;else v=0;
int w;
if(m_btaKey[0x14d]>0)w=1;else w=0;
// Each flag gets its own bit: a to l fill bits 0 to 9, p and r bits 10 and 11, v, t, s and w bits
// 16 to 19, and m, n and o bits 20 to 22. With only a and p set the result is 1+1024=1025.
return a   +   b*2  +   c*4  +   d*8  +   f*16  +   g*32  +    h*64  +   i*128  +   k*256  +   l*512  +m*1048576+    n*2097152+   o*4194304+    p*1024+    r*2048+  s*524288+   t*131072 +   v*65536   +  w*262144;
}

public  unsafe virtual void processIMEEvent(sbyte* s) {
}

public static  unsafe void callbackIME(sbyte* s) {
if(m_this!=null)m_this.processIMEEvent(s);
}

public void _wm_size(int y,int x) {
m_iSizeY=y;
m_iSizeX=x;
m_g._wm_size(y,x);
m_gl._wm_size(y,x);
}

}
