using System;
using System.Windows.Forms;

/// <summary>
/// The host side of the game class: the bitmaps, the file dialog, the render tables, and the
/// window's keys, mouse, size, timer tick and paint.
/// </summary>
internal partial class MainCanvas
  {
    private bool m_bWndReady;

    /// <summary>
    /// The nine bitmaps next to the program: road textures 0..3 (types 13, 20, 15, 23), 4, the
    /// building atlas 5, and the train bitmaps 6..8 that createTrainClr recolours.
    /// </summary>
    public unsafe void readBMP()
      {
      for (int n = 0; n < 9; n++)
        {
        J_String s = new J_String(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "tex" + n + ".bmp"));
        m_isBMP[n] = new InputStream();
        m_isBMP[n].m_h = Module1.CreateFileA(s._toCP(), 0x80000000, 1, null, 3, 0x80, null);
        }
      }

    /// <summary>
    /// The open (save = 0) or save dialog. fn is the file name buffer of maxFile bytes, filter
    /// a list of description and pattern pairs, each ended by 0, the list ended by another 0.
    /// </summary>
    public static unsafe int openFile(sbyte* fn, sbyte* filter, uint maxFile, uint flags, int save)
      {
      string f = "";
      for (sbyte* p = filter; p != null && *p != 0; p += Module1.lstrlenA(p) + 1)
        f += (f.Length == 0 ? "" : "|") + new string(p);
      FileDialog d = save != 0 ? (FileDialog)new SaveFileDialog() : new OpenFileDialog();
      d.Filter = f;
      d.FileName = new string(fn);
      // Mono would start in a Desktop folder that need not exist.
      d.InitialDirectory = Environment.CurrentDirectory;
      DialogResult r = d.ShowDialog(m_this);
      // The next tick counts from the dialog's end, not from the tick that opened it.
      ((MainCanvas)m_this).m_dwLastRefresh = Module1.timeGetTime();
      // The key let go in the dialog is let go here, and the keys come back to the game.
      Array.Clear(m_this.m_btaKey, 0, m_this.m_btaKey.Length);
      m_this.Focus();
      if (r != DialogResult.OK)
        return 0;
      byte[] b = System.Text.Encoding.Default.GetBytes(d.FileName);
      int n = Math.Min(b.Length, (int)maxFile - 1);
      for (int i = 0; i < n; i++)
        fn[i] = (sbyte)b[i];
      fn[n] = 0;
      return 1;
      }

    /// <summary>
    /// The tables of the 3D cache (2401 = 49 x 49 chunks of 8 x 8 cells) that setMeshSize,
    /// clearGroundID and constructBuilding_main write into, before any map is made.
    /// </summary>
    public void initRender()
      {
      m_prSea = new Primitive(4, Primitive.COLOR_PER_PRIMITIVE, 1);
      m_praGroundP = new Primitive[2401];
      m_praGroundN = new Primitive[2401];
      for (int i = 0; i < 2401; i++)
        {
        m_praGroundP[i] = new Primitive(4, Primitive.NORMAL_PER_FACE | Primitive.COLOR_PER_FACE, 64);
        m_praGroundN[i] = new Primitive(4, Primitive.COLOR_PER_FACE, 64);
        }
      m_iaGroundID = new int[2401];
      m_baGroundP_DL = new byte[2401];
      m_uiaGroundP_DL = new uint[2401];
      m_iaDraw = new int[2401];
      m_graDraw = new Group[2401];
      m_uiDrawDL = new uint[2401];
      clearGroundID();
      }

    /// <summary>
    /// Scan codes of the keys getKeypadState reads; extended keys are +0x100.
    /// </summary>
    private static int getScanCode(Keys k)
      {
      switch (k)
        {
        case Keys.Escape: return 0x01;
        case Keys.D3: return 0x04;
        case Keys.Enter: return 0x1c;
        case Keys.OemQuotes: return 0x28;
        case Keys.Z: return 0x2c;
        case Keys.X: return 0x2d;
        case Keys.Multiply: return 0x37;
        case Keys.NumPad7: return 0x47;
        case Keys.NumPad8: return 0x48;
        case Keys.NumPad9: return 0x49;
        case Keys.Subtract: return 0x4a;
        case Keys.NumPad4: return 0x4b;
        case Keys.NumPad5: return 0x4c;
        case Keys.NumPad6: return 0x4d;
        case Keys.Add: return 0x4e;
        case Keys.NumPad1: return 0x4f;
        case Keys.NumPad2: return 0x50;
        case Keys.NumPad3: return 0x51;
        case Keys.NumPad0: return 0x52;
        case Keys.F11: return 0x57;
        case Keys.F12: return 0x58;
        case Keys.Divide: return 0x135;
        case Keys.Up: return 0x148;
        case Keys.Left: return 0x14b;
        case Keys.Right: return 0x14d;
        case Keys.Down: return 0x150;
        }
      if (k >= Keys.F1 && k <= Keys.F10)
        return 0x3b + (k - Keys.F1);
      return -1;
      }

    /// <summary>
    /// A key let go before any tick saw it is released after the next tick's scan.
    /// </summary>
    private readonly byte[] m_btaKeyUp = new byte[512];

    // The keypad mask of the last tick, to see a key go down or up.
    private int m_iKeysBefore;

    private void setKey(Keys k, byte down)
      {
      Module1.s_baKeyDown[(int)k & 255] = down != 0;
      int sc = getScanCode(k);
      if (sc < 0)
        return;
      if (down != 0)
        m_btaKey[sc] = m_btaKeyUp[sc] = 2;
      else if (m_btaKeyUp[sc] == 2)
        m_btaKeyUp[sc] = 1;
      else
        m_btaKey[sc] = 0;
      }

    protected override void OnKeyDown(KeyEventArgs e)
      {
      setKey(e.KeyCode, 1);
      }

    protected override void OnKeyUp(KeyEventArgs e)
      {
      setKey(e.KeyCode, 0);
      }

    protected override bool IsInputKey(Keys keyData)
      {
      return true;
      }

    protected override void OnMouseMove(MouseEventArgs e)
      {
      m_iMouseY = e.Y;
      m_iMouseX = e.X;
      m_bMouseMove = 1;
      }

    protected override void OnMouseDown(MouseEventArgs e)
      {
      OnMouseMove(e);
      if (e.Button == MouseButtons.Left)
        {
        m_iMouseL = 1;
        m_iMouseLY = e.Y;
        m_iMouseLX = e.X;
        m_iMouseLRCY = m_sdwa[15];
        m_iMouseLRCX = m_sdwa[16];
        m_bCursorMap = 1;
        m_bMouseClick = 0;
        }
      else if (e.Button == MouseButtons.Right)
        m_iMouseR = 1;
      else if (e.Button == MouseButtons.Middle)
        m_iMouseM = 1;
      }

    protected override void OnMouseUp(MouseEventArgs e)
      {
      OnMouseMove(e);
      if (e.Button == MouseButtons.Left)
        m_iMouseL = -1;
      else if (e.Button == MouseButtons.Right && m_iMouseR != 1)
        m_iMouseR = 0;
      }

    protected override void OnMouseWheel(MouseEventArgs e)
      {
      m_iMouseWheel += e.Delta / 120;
      }

    /// <summary>
    /// The GL buffer follows the client size; fonts are made once the frame has a size, and the
    /// windows are laid out again once they exist.
    /// </summary>
    protected override unsafe void OnResize(EventArgs e)
      {
      base.OnResize(e);
      if (m_gl.m_hDC == null)
        return;
      Module1.wglMakeCurrent(m_gl.m_hDC, Module1.g_hRC);
      _wm_size(ClientSize.Height, ClientSize.Width);
      if (m_fontM == null)
        initFont();
      if (m_fontM == null || !m_bWndReady)
        return;
      wm_size();
      renewBlockSize(0);
      m_bRepaint = 1;
      }

    /// <summary>
    /// Called by Main once the windows exist.
    /// </summary>
    public void startWnd()
      {
      m_bWndReady = true;
      OnResize(EventArgs.Empty);
      }

    /// <summary>
    /// One tick of the game (keys, the state's work, the mouse edges, painting).
    /// </summary>
    public void tick()
      {
      uint now = Module1.timeGetTime();
      int ms = (int)(now - m_dwLastRefresh);
      m_dwLastRefresh = now;
      int keys = m_scanKey(ms);
      // A tick in which a key or a mouse button went down or up repaints: with time stopped nothing
      // else would.
      bool input = keys != m_iKeysBefore || m_iMouseL == 1 || m_iMouseL < 0 || m_iMouseR == 1 || m_iMouseWheel != 0;
      m_iKeysBefore = keys;
      for (int i = 0; i < 512; i++)
        {
        if (m_btaKeyUp[i] == 1)
          m_btaKey[i] = 0;
        m_btaKeyUp[i] = 0;
        }
      execState(ms);
      if (m_iMouseL < 0)
        m_iMouseL = 0;
      else if (m_iMouseL > 0)
        m_iMouseL += ms;
      if (m_iMouseR == 1)
        m_iMouseR = 2;
      m_bMouseMove = 0;
      m_iMouseWheel = 0;
      if (input || m_bRepaint != 0 || m_bRenewPutArea != 0)
        prePaint();
      }

    /// <summary>
    /// Text entry: a box over the top of the window; Enter hands its text to callbackIME
    /// (m_sIME, m_b2IME = 3), Esc hands back the text it started with.
    /// </summary>
    public unsafe void openIME(J_String init)
      {
      TextBox t = new TextBox();
      t.Text = init == null ? "" : init.ToString();
      t.Width = ClientSize.Width;
      t.KeyDown += delegate (object o, KeyEventArgs e)
        {
        if (e.KeyCode != Keys.Enter && e.KeyCode != Keys.Escape)
          return;
        J_String s = e.KeyCode == Keys.Enter ? new J_String(t.Text) : new J_String(init);
        Controls.Remove(t);
        Focus();
        Array.Clear(m_btaKey, 0, m_btaKey.Length);
        callbackIME(s._toCP());
        };
      Controls.Add(t);
      t.Focus();
      }

    protected override void OnPaintBackground(PaintEventArgs e)
      {
      }

    protected override unsafe void OnPaint(PaintEventArgs e)
      {
      if (m_fontM == null || !m_bWndReady)
        return;
      paint(getGraphics());
      e.Graphics.DrawImage(((Module1.Dc)Handles.get(m_gl.m_hDC)).m_image, 0, 0);
      }
  }
