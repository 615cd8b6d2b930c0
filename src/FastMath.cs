using System;

/// <summary>
/// Trigonometry in degrees, exact at multiples of 90 so that signs of sin and cos are clean
/// steps.
/// </summary>
internal static class FastMath
  {
    public static float sin(float deg)
      {
      float d = deg % 360f;
      if (d < 0)
        d += 360f;
      if (d == 0f || d == 180f)
        return 0f;
      if (d == 90f)
        return 1f;
      if (d == 270f)
        return -1f;
      return (float)Math.Sin(d * Math.PI / 180.0);
      }

    public static float cos(float deg)
      {
      return sin(deg + 90f);
      }

    public static float sqrt(float v)
      {
      return (float)Math.Sqrt(v);
      }

    public static float abs(float v)
      {
      return Math.Abs(v);
      }
  }
