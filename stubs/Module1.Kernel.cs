/*
 * Maps the Windows and C runtime calls the game uses onto .NET, keeping open files as FileStreams
 * in Handles.
 */
using System;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Stands in for kernel32 (files on System.IO, Sleep, lstrlenA), winmm (timeGetTime), user32
/// (GetKeyState, InvalidateRect) and the C runtime (atoi, strchr).
/// </summary>
internal static unsafe partial class Module1
  {
    internal const uint GENERIC_WRITE = 0x40000000;

    /// <summary>
    /// Keys held down, by virtual-key code; the window's key events keep it.
    /// </summary>
    public static readonly bool[] s_baKeyDown = new bool[256];

    public static void* CreateFileA(sbyte* name, uint access, uint share, SECURITY_ATTRIBUTES* sa, uint disposition, uint flags, void* tmpl)
      {
      try
        {
        string path = new string(name);
        // Share mode and flags are ignored here, and disposition 5 (TRUNCATE_EXISTING) opens the
        // file without truncating it, unlike kernel32.
        FileMode mode = disposition == 2 ? FileMode.Create : disposition == 1 ? FileMode.CreateNew : disposition == 4 ? FileMode.OpenOrCreate : FileMode.Open;
        return Handles.add(new FileStream(path, mode, (access & GENERIC_WRITE) != 0 ? FileAccess.ReadWrite : FileAccess.Read));
        }
      catch (System.Exception)
        {
        return (void*)-1;
        }
      }

    public static uint GetFileSize(void* h, uint* high)
      {
      FileStream f = Handles.get(h) as FileStream;
      if (f == null)
        return 0xffffffff;
      if (high != null)
        *high = (uint)(f.Length >> 32);
      return (uint)f.Length;
      }

    public static int ReadFile(void* h, void* buf, uint n, uint* read, void* ov)
      {
      FileStream f = Handles.get(h) as FileStream;
      *read = 0;
      if (f == null)
        return 0;
      byte[] a = new byte[n];
      int r = f.Read(a, 0, (int)n);
      System.Runtime.InteropServices.Marshal.Copy(a, 0, (IntPtr)buf, r);
      *read = (uint)r;
      return 1;
      }

    public static int WriteFile(void* h, void* buf, uint n, uint* written, void* ov)
      {
      FileStream f = Handles.get(h) as FileStream;
      *written = 0;
      if (f == null)
        return 0;
      byte[] a = new byte[n];
      System.Runtime.InteropServices.Marshal.Copy((IntPtr)buf, a, 0, (int)n);
      f.Write(a, 0, (int)n);
      *written = n;
      return 1;
      }

    public static int CloseHandle(void* h)
      {
      IDisposable o = Handles.remove(h) as IDisposable;
      if (o == null)
        return 0;
      o.Dispose();
      return 1;
      }

    public static void Sleep(uint ms)
      {
      System.Threading.Thread.Sleep((int)ms);
      }

    public static int lstrlenA(sbyte* s)
      {
      int n = 0;
      if (s != null)
        while (s[n] != 0)
          n++;
      return n;
      }

    public static uint timeGetTime()
      {
      return (uint)Environment.TickCount;
      }

    /// <summary>
    /// Negative while the key is held, as in Windows.
    /// </summary>
    public static short GetKeyState(int vk)
      {
      return (short)(s_baKeyDown[vk & 255] ? -128 : 0);
      }

    /// <summary>
    /// Asks the window of hWnd to repaint; 0 when the handle is no window.
    /// </summary>
    public static int InvalidateRect(HWND__* hWnd, void* lpRect, int bErase)
      {
      Control c = Handles.get(hWnd) as Control;
      if (c == null)
        return 0;
      // The whole control is repainted and lpRect and bErase are ignored, unlike user32, which
      // invalidates only the given rectangle.
      c.Invalidate();
      return 1;
      }

    public static int atoi(sbyte* s)
      {
      int i = 0, v = 0, sign = 1;
      while (s[i] == ' ' || s[i] == '\t')
        i++;
      if (s[i] == '-' || s[i] == '+')
        sign = s[i++] == '-' ? -1 : 1;
      while (s[i] >= '0' && s[i] <= '9')
        v = v * 10 + (s[i++] - '0');
      return sign * v;
      }

    public static sbyte* strchr(sbyte* s, int c)
      {
      for (; ; s++)
        {
        if (*s == (sbyte)c)
          return s;
        if (*s == 0)
          return null;
        }
      }
  }
