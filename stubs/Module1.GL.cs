/*
 * Binds the fixed-function OpenGL calls straight to the native library by name and builds the two
 * GLU helpers from core calls. gluPerspective turns the field of view into a glFrustum box, and
 * gluLookAt multiplies by an orthonormal camera basis and then translates by the negated eye, as
 * GLU does.
 */
using System.Runtime.InteropServices;

/// <summary>
/// Stands in for opengl32.dll and glu32.dll: OpenGL 1.1 is Debian's Mesa (OSMesa) through
/// one DllImport a function; gluPerspective and gluLookAt are matrix maths on glFrustum and
/// glMultMatrixd.
/// </summary>
internal static unsafe partial class Module1
  {
    private const string GL = "libOSMesa.so.8";

    [DllImport(GL)] public static extern void glEnable(uint cap);
    [DllImport(GL)] public static extern void glDisable(uint cap);
    [DllImport(GL)] public static extern void glCullFace(uint mode);
    [DllImport(GL)] public static extern void glClearColor(float r, float g, float b, float a);
    [DllImport(GL)] public static extern void glClearDepth(double d);
    [DllImport(GL)] public static extern void glClear(uint mask);
    [DllImport(GL)] public static extern void glLoadIdentity();
    [DllImport(GL)] public static extern void glMatrixMode(uint mode);
    [DllImport(GL)] public static extern void glOrtho(double l, double r, double b, double t, double n, double f);
    [DllImport(GL)] public static extern void glFrustum(double l, double r, double b, double t, double n, double f);
    [DllImport(GL)] public static extern void glMultMatrixd(double* m);
    [DllImport(GL)] public static extern void glPushMatrix();
    [DllImport(GL)] public static extern void glPopMatrix();
    [DllImport(GL)] public static extern void glTranslatef(float x, float y, float z);
    [DllImport(GL)] public static extern void glTranslated(double x, double y, double z);
    [DllImport(GL)] public static extern void glRotatef(float angle, float x, float y, float z);
    [DllImport(GL)] public static extern void glScalef(float x, float y, float z);
    [DllImport(GL)] public static extern void glBegin(uint mode);
    [DllImport(GL)] public static extern void glEnd();
    [DllImport(GL)] public static extern void glVertex3i(int x, int y, int z);
    [DllImport(GL)] public static extern void glNormal3f(float x, float y, float z);
    [DllImport(GL)] public static extern void glTexCoord2f(float s, float t);
    [DllImport(GL)] public static extern void glColor3f(float r, float g, float b);
    [DllImport(GL)] public static extern void glColor4f(float r, float g, float b, float a);
    [DllImport(GL)] public static extern void glMaterialfv(uint face, uint pname, float* v);
    [DllImport(GL)] public static extern void glLightfv(uint light, uint pname, float* v);
    [DllImport(GL)] public static extern void glBindTexture(uint target, uint texture);
    [DllImport(GL)] public static extern void glGenTextures(int n, uint* textures);
    [DllImport(GL)] public static extern void glTexImage2D(uint target, int level, int internalformat, int width, int height, int border, uint format, uint type, void* pixels);
    [DllImport(GL)] public static extern void glTexParameteri(uint target, uint pname, int param);
    [DllImport(GL)] public static extern void glAlphaFunc(uint func, float @ref);
    [DllImport(GL)] public static extern void glBlendFunc(uint sfactor, uint dfactor);
    [DllImport(GL)] public static extern void glDepthMask(byte flag);
    [DllImport(GL)] public static extern void glLineWidth(float width);
    [DllImport(GL)] public static extern void glEnableClientState(uint array);
    [DllImport(GL)] public static extern void glDisableClientState(uint array);
    [DllImport(GL)] public static extern void glVertexPointer(int size, uint type, int stride, void* ptr);
    [DllImport(GL)] public static extern void glNormalPointer(uint type, int stride, void* ptr);
    [DllImport(GL)] public static extern void glTexCoordPointer(int size, uint type, int stride, void* ptr);
    [DllImport(GL)] public static extern void glColorPointer(int size, uint type, int stride, void* ptr);
    [DllImport(GL)] public static extern void glDrawArrays(uint mode, int first, int count);
    [DllImport(GL)] public static extern uint glGenLists(int range);
    [DllImport(GL)] public static extern void glNewList(uint list, uint mode);
    [DllImport(GL)] public static extern void glEndList();
    [DllImport(GL)] public static extern void glCallList(uint list);
    [DllImport(GL)] public static extern void glDeleteLists(uint list, int range);
    [DllImport(GL)] public static extern void glViewport(int x, int y, int w, int h);
    [DllImport(GL)] public static extern void glFlush();
    [DllImport(GL)] public static extern void glFinish();

    public static void gluPerspective(double fovy, double aspect, double zNear, double zFar)
      {
      double t = zNear * System.Math.Tan(fovy * System.Math.PI / 360.0);
      glFrustum(-t * aspect, t * aspect, -t, t, zNear, zFar);
      }

    public static void gluLookAt(double ex, double ey, double ez, double cx, double cy, double cz, double ux, double uy, double uz)
      {
      double fx = cx - ex, fy = cy - ey, fz = cz - ez;
      double fl = System.Math.Sqrt(fx * fx + fy * fy + fz * fz);
      fx /= fl; fy /= fl; fz /= fl;
      // s = f x up, u = s x f
      double sx = fy * uz - fz * uy, sy = fz * ux - fx * uz, sz = fx * uy - fy * ux;
      double sl = System.Math.Sqrt(sx * sx + sy * sy + sz * sz);
      sx /= sl; sy /= sl; sz /= sl;
      double vx = sy * fz - sz * fy, vy = sz * fx - sx * fz, vz = sx * fy - sy * fx;
      double* m = stackalloc double[16];
      m[0] = sx; m[4] = sy; m[8] = sz; m[12] = 0;
      m[1] = vx; m[5] = vy; m[9] = vz; m[13] = 0;
      m[2] = -fx; m[6] = -fy; m[10] = -fz; m[14] = 0;
      m[3] = 0; m[7] = 0; m[11] = 0; m[15] = 1;
      glMultMatrixd(m);
      glTranslated(-ex, -ey, -ez);
      }
  }
