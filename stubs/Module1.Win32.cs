using System;

/// <summary>
/// Stands in for gdi32, kernel32, user32, winmm, wininet and the C runtime.
/// </summary>
internal static unsafe partial class Module1
  {
    public struct RECT { public int left, top, right, bottom; }
    public struct POINT { public int x, y; }

    // gdi32
    public static HPEN__* CreatePen(int style, int width, uint color) { throw new NotImplementedException(); }
    public static void* CreateSolidBrush(uint color) { throw new NotImplementedException(); }
    public static void* SelectObject(HDC__* hdc, void* obj) { throw new NotImplementedException(); }
    public static int MoveToEx(HDC__* hdc, int x, int y, void* lppt) { throw new NotImplementedException(); }
    public static int LineTo(HDC__* hdc, int x, int y) { throw new NotImplementedException(); }
    public static int FillRect(HDC__* hdc, RECT* r, void* brush) { throw new NotImplementedException(); }
    public static int Polygon(HDC__* hdc, POINT* pts, int n) { throw new NotImplementedException(); }
    public static int DeleteObject(void* obj) { throw new NotImplementedException(); }
    public static uint SetTextColor(HDC__* hdc, uint color) { throw new NotImplementedException(); }
    public static int SetBkMode(HDC__* hdc, int mode) { throw new NotImplementedException(); }
    public static int TextOutA(HDC__* hdc, int x, int y, sbyte* str, int len) { throw new NotImplementedException(); }
    public static HDC__* CreateCompatibleDC(HDC__* hdc) { throw new NotImplementedException(); }
    public static HBITMAP__* CreateCompatibleBitmap(HDC__* hdc, int w, int h) { throw new NotImplementedException(); }
    public static int BitBlt(HDC__* dst, int x, int y, int w, int h, HDC__* src, int sx, int sy, uint rop) { throw new NotImplementedException(); }
    public static uint SetPixel(HDC__* hdc, int x, int y, uint color) { throw new NotImplementedException(); }
    public static int DeleteDC(HDC__* hdc) { throw new NotImplementedException(); }
    public static HFONT__* CreateFontA(int height, int width, int esc, int orient, int weight, uint italic, uint underline, uint strike, uint charset, uint outPrec, uint clipPrec, uint quality, uint pitch, sbyte* face) { throw new NotImplementedException(); }

    // kernel32
    public static void* CreateFileA(sbyte* name, uint access, uint share, Ntkernel.SECURITY_ATTRIBUTES* sa, uint disposition, uint flags, void* tmpl) { throw new NotImplementedException(); }
    public static uint GetFileSize(void* h, uint* high) { throw new NotImplementedException(); }
    public static int ReadFile(void* h, void* buf, uint n, uint* read, void* ov) { throw new NotImplementedException(); }
    public static int WriteFile(void* h, void* buf, uint n, uint* written, void* ov) { throw new NotImplementedException(); }
    public static int CloseHandle(void* h) { throw new NotImplementedException(); }
    public static void Sleep(uint ms) { throw new NotImplementedException(); }
    public static int lstrlenA(sbyte* s) { throw new NotImplementedException(); }

    // user32, winmm, msvcrt
    public static short GetKeyState(int vk) { throw new NotImplementedException(); }
    public static uint timeGetTime() { throw new NotImplementedException(); }
    public static int atoi(sbyte* s) { throw new NotImplementedException(); }
    public static sbyte* strchr(sbyte* s, int c) { throw new NotImplementedException(); }

    // wininet
    public static int InternetCloseHandle(void* h) { throw new NotImplementedException(); }

    // opengl32 (WGL)
    public static int wglMakeCurrent(HDC__* hdc, void* hglrc) { throw new NotImplementedException(); }
  }

/// <summary>
/// The Windows handle types: only pointers to them are used, as ids.
/// </summary>
internal struct HWND__ { }
internal struct HINSTANCE__ { }
internal struct HDC__ { }
internal struct HBITMAP__ { }
internal struct HPEN__ { }
internal struct HFONT__ { }

internal static unsafe class Ntkernel
  {
    public struct SECURITY_ATTRIBUTES
      {
      public uint nLength;
      public void* lpSecurityDescriptor;
      public int bInheritHandle;
      }
  }

internal static class NativeCall
  {
    public static short GetKeyState(int vk) { return Module1.GetKeyState(vk); }
  }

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
      public static void glDeleteLists(uint list, int range) { Module1.glDeleteLists(list, range); }
      public static int SwapBuffers(IntPtr hdc) { throw new NotImplementedException(); }
      public static IntPtr wglGetCurrentDC() { throw new NotImplementedException(); }
      }

    public static class user32
      {
      public static int InvalidateRect(HWND__* hWnd, void* lpRect, int bErase) { throw new NotImplementedException(); }
      }
  }
