using System;
using System.Windows.Forms;

internal static class Program
  {
    /// <summary>
    /// Arguments: optional stations CSV, rails DXF and terrain XML files.
    /// </summary>
    [STAThread]
    private static void Main(string[] args)
      {
      MainCanvas mc = start(args);
      Timer t = new Timer();
      t.Interval = 40;
      t.Tick += delegate { mc.tick(); };
      t.Start();
      Application.Run(mc);
      }

    /// <summary>
    /// The GL context comes first, because the game class's fields already draw with GL.
    /// </summary>
    public static unsafe MainCanvas start(string[] args)
      {
      HDC__* dc0 = Module1.CreateCompatibleDC(null);
      if (Module1.g_hRC == null)
        Module1.g_hRC = Module1.wglCreateContext(dc0);
      Module1.wglMakeCurrent(dc0, Module1.g_hRC);
      MainCanvas mc = new MainCanvas();
      mc.Text = "TU";
      mc.m_hWnd = (HWND__*)Handles.add(mc);
      mc.m_gl.m_hDC = mc.m_gl.m_hDCO = Module1.GetDC(mc.m_hWnd);
      Canvas.m_this = mc;
      mc.initKey();
      mc.initRender();
      mc.ClientSize = new System.Drawing.Size(800, 600);
      mc.initWnd();
      mc.startWnd();
      J_String[] f = new J_String[3];
      for (int i = 0; i < 3; i++)
        f[i] = new J_String(i < args.Length && System.IO.File.Exists(args[i]) ? args[i] : "");
      mc.setStartFile(f[0]._toCP(), f[1]._toCP(), f[2]._toCP());
      mc.m_dwLastRefresh = Module1.timeGetTime();
      return mc;
      }
  }
