using System;

internal static class Program
  {
    [STAThread]
    private static void Main(string[] args)
      {
      throw new NotImplementedException();
      }
  }
