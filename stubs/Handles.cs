using System.Collections.Generic;

/// <summary>
/// Stands in for the Windows handle manager: a handle (HDC__*, HPEN__*, a file HANDLE …) is an id
/// into this table of managed objects. 0 is no handle, -1 is INVALID_HANDLE_VALUE.
/// </summary>
internal static unsafe class Handles
  {
    private static readonly Dictionary<long, object> s_table = new Dictionary<long, object>();
    private static long s_next = 1;

    public static void* add(object o)
      {
      s_table[s_next] = o;
      return (void*)s_next++;
      }

    public static object get(void* h)
      {
      object o;
      s_table.TryGetValue((long)h, out o);
      return o;
      }

    public static object remove(void* h)
      {
      object o = get(h);
      s_table.Remove((long)h);
      return o;
      }
  }

/// <summary>
/// The Windows handle types: only pointers to them are used, as ids into Handles.
/// </summary>
internal struct HWND__ { }
internal struct HINSTANCE__ { }
internal struct HDC__ { }
internal struct HBITMAP__ { }
internal struct HPEN__ { }
internal struct HFONT__ { }

/// <summary>
/// Stands in for the Windows kernel's types.
/// </summary>
internal static unsafe class Ntkernel
  {
    public struct SECURITY_ATTRIBUTES
      {
      public uint nLength;
      public void* lpSecurityDescriptor;
      public int bInheritHandle;
      }
  }

/// <summary>
/// Stands in for the user32 import the input code calls directly.
/// </summary>
internal static class NativeCall
  {
    public static short GetKeyState(int vk) { return Module1.GetKeyState(vk); }
  }

/// <summary>
/// Stands in for the wrappers of opengl32, gdi32 and user32 that Graphics_GL and Canvas call.
/// </summary>
internal static unsafe class SupportClass
  {
    public static class wgl
      {
      public static void glMatrixMode(uint mode) { Module1.glMatrixMode(mode); }
      public static void glLoadIdentity() { Module1.glLoadIdentity(); }
      public static void glOrtho(double l, double r, double b, double t, double n, double f) { Module1.glOrtho(l, r, b, t, n, f); }
      public static void glBegin(uint mode) { Module1.glBegin(mode); }
      public static void glVertex3i(int x, int y, int z) { Module1.glVertex3i(x, y, z); }
      public static void glEnd() { Module1.glEnd(); }
      public static void glFlush() { Module1.glFlush(); }
      public static void glLineWidth(float w) { Module1.glLineWidth(w); }
      public static void glDeleteLists(uint list, int range) { Module1.glDeleteLists(list, range); }
      public static int SwapBuffers(System.IntPtr hdc) { return Module1.SwapBuffers((HDC__*)hdc); }
      public static System.IntPtr wglGetCurrentDC() { return (System.IntPtr)Module1.wglGetCurrentDC(); }
      }

    public static class user32
      {
      public static int InvalidateRect(HWND__* hWnd, void* lpRect, int bErase)
        {
        System.Windows.Forms.Control c = Handles.get(hWnd) as System.Windows.Forms.Control;
        if (c == null)
          return 0;
        c.Invalidate();
        return 1;
        }
      }
  }
