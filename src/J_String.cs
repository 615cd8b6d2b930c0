/*
 * Holds the bytes in a managed array and builds a 0-terminated unmanaged copy in m_cp only when
 * _toCP is first asked for it. Every change goes through set, which frees that copy so the next
 * _toCP rebuilds it from the new bytes. The finalizer frees whatever copy is left. Conversion to
 * and from .NET strings uses Encoding.Default in both directions, so a round trip keeps only
 * characters that code page can hold.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// A byte string in the ANSI code page handed to TextOutA: the bytes without a terminator, plus
/// their count. Every constructor copies its source.
/// </summary>
internal class J_String
  {
    private sbyte[] m_ca = new sbyte[0];
    /// <summary>
    /// IntPtr.Zero means no unmanaged copy exists yet.
    /// </summary>
    private IntPtr m_cp;

    public J_String()
      {
      }

    public unsafe J_String(sbyte* s)
      {
      op_Assign(s);
      }

    public J_String(J_String s)
      {
      if (s != null)
        m_ca = (sbyte[])s.m_ca.Clone();
      }

    public J_String(sbyte[] a, int off, int len)
      {
      // Copies exactly len bytes starting at off; a range outside a makes Array.Copy throw.
      m_ca = new sbyte[len];
      Array.Copy(a, off, m_ca, 0, len);
      }

    public J_String(string s)
      {
      byte[] b = Encoding.Default.GetBytes(s);
      m_ca = new sbyte[b.Length];
      Buffer.BlockCopy(b, 0, m_ca, 0, b.Length);
      }

    /// <summary>
    /// Releases the cached copy, so a pointer from _toCP must not outlive this object.
    /// </summary>
    ~J_String()
      {
      if (m_cp != IntPtr.Zero)
        Marshal.FreeHGlobal(m_cp);
      }

    public int length()
      {
      return m_ca.Length;
      }

    public sbyte[] getBytes()
      {
      return (sbyte[])m_ca.Clone();
      }

    /// <summary>
    /// A 0-terminated copy in unmanaged memory; it stays valid until the string changes or is
    /// collected.
    /// </summary>
    public unsafe sbyte* _toCP()
      {
      if (m_cp == IntPtr.Zero)
        {
        // One extra byte holds the terminator that the managed array does not store.
        m_cp = Marshal.AllocHGlobal(m_ca.Length + 1);
        byte[] b = new byte[m_ca.Length];
        Buffer.BlockCopy(m_ca, 0, b, 0, b.Length);
        Marshal.Copy(b, 0, m_cp, b.Length);
        ((sbyte*)m_cp)[m_ca.Length] = 0;
        }
      return (sbyte*)m_cp;
      }

    /// <summary>
    /// Freeing here is what keeps _toCP from handing out bytes of an older value; any pointer
    /// obtained before a change is invalid afterwards.
    /// </summary>
    private void set(sbyte[] a)
      {
      m_ca = a;
      if (m_cp != IntPtr.Zero)
        {
        Marshal.FreeHGlobal(m_cp);
        m_cp = IntPtr.Zero;
        }
      }

    public unsafe void op_Assign(sbyte* s)
      {
      // Counts up to the first 0; a null pointer gives an empty string.
      int n = 0;
      if (s != null)
        while (s[n] != 0)
          n++;
      sbyte[] a = new sbyte[n];
      for (int i = 0; i < n; i++)
        a[i] = s[i];
      set(a);
      }

    public void op_Assign(J_String s)
      {
      set(s == null ? new sbyte[0] : (sbyte[])s.m_ca.Clone());
      }

    public void op_AdditionAssignment(string s)
      {
      op_AdditionAssignment(new J_String(s));
      }

    /// <summary>
    /// Both sources are read before set replaces m_ca, so appending a string to itself works: "ab"
    /// += "ab" gives "abab". A null argument changes nothing.
    /// </summary>
    public void op_AdditionAssignment(J_String s)
      {
      if (s == null)
        return;
      sbyte[] a = new sbyte[m_ca.Length + s.m_ca.Length];
      Array.Copy(m_ca, a, m_ca.Length);
      Array.Copy(s.m_ca, 0, a, m_ca.Length, s.m_ca.Length);
      set(a);
      }

    public override string ToString()
      {
      byte[] b = new byte[m_ca.Length];
      Buffer.BlockCopy(m_ca, 0, b, 0, b.Length);
      return Encoding.Default.GetString(b);
      }
  }
