using System;

/// <summary>
/// Array and geometry helpers shared by the game code. Angles are degrees, with y = sin and
/// x = cos of the angle.
/// </summary>
internal static class TUJLib
  {
    public static int[] agg(int[] a, int v)
      {
      return arrayadd(a, new int[] { v }, 0, 1);
      }

    /// <summary>
    /// Always a new array, so a later edit of the result is not seen in a or b; a null b gives
    /// a back unchanged.
    /// </summary>
    public static int[] arrayadd(int[] a, int[] b)
      {
      if (b == null)
        return a;
      return arrayadd(a, b, 0, b.Length);
      }

    public static int[] arrayadd(int[] a, int[] b, int off, int len)
      {
      int n = a == null ? 0 : a.Length;
      int[] r = new int[n + len];
      if (n > 0)
        Array.Copy(a, r, n);
      Array.Copy(b, off, r, n, len);
      return r;
      }

    public static int[] arrayadd(int[] a, int v1, int v2)
      {
      return arrayadd(a, new int[] { v1, v2 }, 0, 2);
      }

    public static float[] arrayadd(float[] a, float v)
      {
      int n = a == null ? 0 : a.Length;
      float[] r = new float[n + 1];
      if (n > 0)
        Array.Copy(a, r, n);
      r[n] = v;
      return r;
      }

    public static int[] arrayresize(int[] a, int n)
      {
      int[] r = new int[n];
      if (a != null)
        Array.Copy(a, r, Math.Min(n, a.Length));
      return r;
      }

    /// <summary>
    /// The angle between two undirected lines, 0..90.
    /// </summary>
    public static float diffAngle90f(float a, float b)
      {
      float d = Math.Abs(a - b) % 180f;
      return d > 90f ? 180f - d : d;
      }

    /// <summary>
    /// Keeps the first of every group of n ints whose values all repeat an earlier group.
    /// </summary>
    public static int[] eraseRepeatN(int[] a, int n)
      {
      if (a == null)
        return null;
      int[] r = new int[0];
      for (int i = 0; i + n <= a.Length; i += n)
        {
        int j;
        for (j = 0; j < r.Length; j += n)
          {
          int k = 0;
          while (k < n && r[j + k] == a[i + k])
            k++;
          if (k == n)
            break;
          }
        if (j >= r.Length)
          r = arrayadd(r, a, i, n);
        }
      return r;
      }

    public static int getAngleYX360(int y, int x)
      {
      return (int)Math.Round(getAngleYX360f(y, x)) % 360;
      }

    public static float getAngleYX360f(int y, int x)
      {
      if (y == 0 && x == 0)
        return 0f;
      double d = Math.Atan2(y, x) * 180.0 / Math.PI;
      if (d < 0)
        d += 360.0;
      return d >= 360.0 ? 0f : (float)d;
      }

    /// <summary>
    /// At least 1, because every caller divides by it.
    /// </summary>
    public static int getGCD(int a, int b)
      {
      a = Math.Abs(a);
      b = Math.Abs(b);
      while (b != 0)
        {
        int t = a % b;
        a = b;
        b = t;
        }
      return a == 0 ? 1 : a;
      }

    public static int getLength(int fy, int fx, int ty, int tx)
      {
      double dy = ty - fy, dx = tx - fx;
      return (int)Math.Sqrt(dy * dy + dx * dx);
      }

    public static int getLength(int fz, int fy, int fx, int tz, int ty, int tx)
      {
      double dz = tz - fz, dy = ty - fy, dx = tx - fx;
      return (int)Math.Sqrt(dz * dz + dy * dy + dx * dx);
      }

    public static int getSign(float v)
      {
      return v > 0 ? 1 : (v < 0 ? -1 : 0);
      }

    public static int[] getVector_Len(int y, int x, int len)
      {
      double r = Math.Sqrt((double)y * y + (double)x * x);
      if (r == 0)
        return new int[] { 0, 0 };
      return new int[] { (int)Math.Round(y * len / r), (int)Math.Round(x * len / r) };
      }

    /// <summary>
    /// The even index of the first (y,x) pair, or -2 when there is none, so that the pair after
    /// it (+2) is the first pair.
    /// </summary>
    public static int searchIndex2(int[] a, int y, int x)
      {
      for (int i = 0; i + 1 < a.Length; i += 2)
        if (a[i] == y && a[i + 1] == x)
          return i;
      return -2;
      }
  }
