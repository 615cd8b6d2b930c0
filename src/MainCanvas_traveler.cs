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
    /// The TravelerCmd or CarCmd window (rows: Follow, View, Close) while it is open: row 1
    /// toggles following, row 2 starts the first-person view, Close or cancel ends both. While
    /// following, the cursor stays on the group until it arrives.
    /// </summary>
    public void execTravelerCmd()
      {
      byte car = (byte)(m_bCarCmd != 0 ? 1 : 0);
      int r = checkWndKey(car != 0 ? m_iWndCarCmd : m_iWndTravelerCmd);
      if (r == 1 && car != 0)
        m_bCarLock ^= 1;
      else if (r == 1)
        m_bTravelerLock ^= 1;
      else if (r == 2 && car != 0)
        startCarView();
      else if (r == 2)
        startTravelerView();
      else if (r != 0)
        {
        m_bTravelerCmd = m_bCarCmd = m_bTravelerLock = m_bCarLock = m_bTravelerView = m_bCarView = 0;
        m_sba[2] = (sbyte)(m_sba[2] & ~2);
        }
      if ((m_bTravelerLock | m_bCarLock) != 0)
        {
        r = 1;
        if (setCursorTraveler() == 0)
          m_bTravelerLock = m_bCarLock = m_bTravelerView = m_bCarView = 0;
        }
      if (r != 0 && m_bTravelerCmd != 0)
        putTravelerPrm();
      if (r != 0)
        m_bRepaint = 1;
      }
  }
