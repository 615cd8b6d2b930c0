using System;

/// <summary>
/// Travellers: departures, the traveller window and following a traveller or a car.
/// </summary>
internal partial class MainCanvas
  {
    /// <summary>
    /// Sends one group of p people (at most a short) on destination di, ha ms after its
    /// departure. Returns the people sent, 0 when none could go.
    /// </summary>
    public int createTraveler(int di, int p, int ha)
      {
      int n = Math.Min(p, 32767);
      return Traveler.add(di, n, ha) < 0 ? 0 : n;
      }

    public void putTravelerPrm()
      {
      Traveler o = Traveler.obj[m_iIdx];
      int t = o.getTransfer();
      int[] pos = o.getRYX();
      TUWnd.setString(m_iWndTravelerPrm, 0, new J_String("People " + o.m_swNP));
      TUWnd.setString(m_iWndTravelerPrm, 1, new J_String(t < 0 ? "Arrived" : "Trip " + o.m_swDI));
      TUWnd.setString(m_iWndTravelerPrm, 2, new J_String(t < 0 ? "" : "Leg " + (o.m_sbDTI + 1) + (Transfer.m_typ[t] != 6 ? " route " + (o.m_sbTRI + 1) : o.m_sbTRI < 0 ? " waiting" : " train " + (o.m_sbTRI + 1))));
      TUWnd.setString(m_iWndTravelerPrm, 3, new J_String(pos == null ? "" : "At " + pos[0] / m_swa[6] + "," + pos[1] / m_swa[6]));
      }

    /// <summary>
    /// Row of the TravelerCmd or CarCmd window (Follow, View, Close): Follow turns following the
    /// group on or off, View starts the first-person view, Close ends both with the dialog.
    /// </summary>
    public void execTravelerCmd(int row)
      {
      byte car = (byte)(m_bCarCmd != 0 ? 1 : 0);
      if (row == 0 && car != 0)
        m_bCarLock ^= 1;
      else if (row == 0)
        m_bTravelerLock ^= 1;
      else if (row == 1 && car != 0)
        startCarView();
      else if (row == 1)
        startTravelerView();
      else
        {
        m_bTravelerLock = m_bCarLock = m_bTravelerView = m_bCarView = 0;
        closeDlg();
        }
      if ((m_bTravelerLock | m_bCarLock) != 0)
        setCursorTraveler();
      m_bRepaint = 1;
      }
  }
