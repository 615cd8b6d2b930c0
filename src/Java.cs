global using JObject = java.lang.JObject;

namespace java.io
  {
  }

namespace java.lang
  {
    /// <summary>
    /// The root class of the phone API's objects; it holds nothing.
    /// </summary>
    internal class JObject
      {
      }
  }

namespace com.nttdocomo.ui
  {
  }

namespace com.nttdocomo
  {
    internal static class Math
      {
        public static double sqrt(double v)
          {
          return System.Math.Sqrt(v);
          }
      }
  }

internal static class JSystem
  {
    public static void arraycopy(System.Array src, int srcPos, System.Array dest, int destPos, int length)
      {
      System.Array.Copy(src, srcPos, dest, destPos, length);
      }
  }
