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
/// kernel32's security attributes of a new file; the game passes none.
/// </summary>
internal unsafe struct SECURITY_ATTRIBUTES
  {
    public uint nLength;
    public void* lpSecurityDescriptor;
    public int bInheritHandle;
  }
