internal partial class MainCanvas : Canvas
{
	/// <summary>
	/// Handles one frame of cursor input and returns 1 on confirm (m_sbaKey[4] == 1 or a left
	/// click), -1 on cancel (m_sbaKey[5] == 1 or m_iMouseR == 1), and otherwise 0 after calling
	/// checkFunctionKey. ms is the elapsed time that scales held-key steps. When m_sba[5] is below
	/// 2, the keys move the cell indices m_swa[4] and m_swa[5]. Otherwise they move the camera in
	/// m_la[17] and m_la[18], and every other position field is rebuilt from those.
	/// </summary>
	public int checkCursorKeyM(int ms)
	{
		int stepRight;
		int stepLeft;
		int dragX;
		int dragY;
		int stepDown;
		int stepUp;
		int viewX;
		int viewY;
		int moveSpeed;
		// Step size while a key is held: once its m_swaKey reaches 160, the key moves holdRate *
		// ms / 384 cells per call. For example, m_sba[23] = 1, m_swa[2] = 24 and ms = 32 give 48 *
		// 32 / 384 = 4. A value of exactly 1 in m_sbaKey gives a single step instead.
		int holdRate = (m_sba[23] + 1) * m_swa[2];
		stepUp = 0;
		if (m_sbaKey[0] == 1)
		{
			stepUp = 1;
		}
		else if (m_swaKey[0] >= 160)
		{
			stepUp = holdRate * ms / 384;
		}
		// Bit 2 of m_sbaKey forces a step of at least 1, so a short hold whose scaled step rounds
		// down to 0 still moves. The next line caps the step so m_swa[4] can reach at most
		// m_swa[0] - 1.
		stepUp = ((stepUp <= (m_sbaKey[0] & 2) / 2) ? (m_sbaKey[0] & 2) / 2 : stepUp);
		stepUp = ((stepUp >= m_swa[0] - m_swa[4] - 1) ? (m_swa[0] - m_swa[4] - 1) : stepUp);
		stepDown = 0;
		if (m_sbaKey[1] == 1)
		{
			stepDown = 1;
		}
		else if (m_swaKey[1] >= 160)
		{
			stepDown = holdRate * ms / 384;
		}
		stepDown = ((stepDown <= (m_sbaKey[1] & 2) / 2) ? (m_sbaKey[1] & 2) / 2 : stepDown);
		// Caps the step at m_swa[4] so the row index cannot go below 0. The left and right caps
		// below keep m_swa[5] within 0 to m_swa[1] - 1 in the same way.
		stepDown = ((stepDown >= m_swa[4]) ? m_swa[4] : stepDown);
		stepLeft = 0;
		if (m_sbaKey[2] == 1)
		{
			stepLeft = 1;
		}
		else if (m_swaKey[2] >= 160)
		{
			stepLeft = holdRate * ms / 384;
		}
		stepLeft = ((stepLeft <= (m_sbaKey[2] & 2) / 2) ? (m_sbaKey[2] & 2) / 2 : stepLeft);
		stepLeft = ((stepLeft >= m_swa[5]) ? m_swa[5] : stepLeft);
		stepRight = 0;
		if (m_sbaKey[3] == 1)
		{
			stepRight = 1;
		}
		else if (m_swaKey[3] >= 160)
		{
			stepRight = holdRate * ms / 384;
		}
		stepRight = ((stepRight <= (m_sbaKey[3] & 2) / 2) ? (m_sbaKey[3] & 2) / 2 : stepRight);
		stepRight = ((stepRight >= m_swa[1] - m_swa[5] - 1) ? (m_swa[1] - m_swa[5] - 1) : stepRight);
		if (m_sba[5] < 2)
		{
			if (stepUp > 0)
			{
				m_swa[4] = (short)(m_swa[4] + stepUp);
				// Scrolls the view once the cursor is within one font height plus one block of the
				// top edge (screen rows count up from the bottom).
				if (getCursorY(m_swa[4]) >= Frame.getHeight() - getFontSize() - m_iBlockSize)
				{
					// The view offset moves by the same distance as the cursor, m_swa[6] per cell,
					// so the cursor stays at the scroll edge instead of leaving the frame.
					m_sdwa[15] += stepUp * m_swa[6];
				}
				m_iMsgWait = 0;
				m_bRepaint = 1;
			}
			if (stepDown > 0)
			{
				m_swa[4] = (short)(m_swa[4] - stepDown);
				// The bottom scroll margin grows with the low two bits of m_sba[4], two font
				// heights per unit. For example, a value of 2 with font size 12 gives 48, so
				// scrolling starts once the cursor is below 60.
				int topMargin = m_sba[4] & 3;
				topMargin *= getFontSize() * 2;
				if (getCursorY(m_swa[4]) < topMargin + getFontSize())
				{
					m_sdwa[15] -= stepDown * m_swa[6];
				}
				m_iMsgWait = 0;
				m_bRepaint = 1;
			}
			if (stepLeft > 0)
			{
				m_swa[5] = (short)(m_swa[5] - stepLeft);
				if (getCursorX(m_swa[5]) < m_iBlockSize)
				{
					m_sdwa[16] -= stepLeft * m_swa[6];
				}
				m_iMsgWait = 0;
				m_bRepaint = 1;
			}
			if (stepRight > 0)
			{
				m_swa[5] = (short)(m_swa[5] + stepRight);
				// The right edge keeps two blocks of room, while the left edge keeps one.
				if (getCursorX(m_swa[5]) > Frame.getWidth() - m_iBlockSize * 2)
				{
					m_sdwa[16] += stepRight * m_swa[6];
				}
				m_iMsgWait = 0;
				m_bRepaint = 1;
			}
			if (m_bMouseMove != 0)
			{
				if (m_sba[5] < 2)
				{
					m_bMouseMove = 0;
					// Flips the mouse Y against the frame height because rows count upward. The
					// resulting cell is then clamped to 0..Map.m_my and 0..Map.m_mx.
					m_swa[4] = (short)getMYfromSY(Frame.getHeight() - m_iMouseY - 1);
					m_swa[5] = (short)getMXfromSX(m_iMouseX);
					m_swa[4] = (short)((m_swa[4] <= 0) ? 0 : m_swa[4]);
					m_swa[5] = (short)((m_swa[5] <= 0) ? 0 : m_swa[5]);
					m_swa[4] = (short)((m_swa[4] >= Map.m_my) ? Map.m_my : m_swa[4]);
					m_swa[5] = (short)((m_swa[5] >= Map.m_mx) ? Map.m_mx : m_swa[5]);
				}
				m_bRepaint = 1;
			}
			// Resets the fine camera position (thousandths, in m_la) and the coarse position
			// (m_sdwa[13], m_sdwa[14]) to the chosen cell, so the branch that moves m_la[17] and
			// m_la[18] continues from this cell.
			m_la[15] = (long)m_swa[4] * m_swa[6] * 1000;
			m_la[17] = m_la[15];
			m_la[16] = (long)m_swa[5] * m_swa[6] * 1000;
			m_la[18] = m_la[16];
			m_sdwa[13] = m_swa[4] * m_swa[6];
			m_sdwa[14] = m_swa[5] * m_swa[6];
		}
		else
		{
			int camDY = 0;
			int camDX = 0;
			if (m_sba[5] == 2)
			{
				// When m_swa[3] is a multiple of 90, the view vector is scaled to one cell
				// (m_swa[6] * 1000). For any other angle, each axis becomes plus or minus half a
				// cell, taken from the sign of the vector alone. Up moves against the view, down
				// moves along it, and left and right move along the vector turned a quarter turn.
				if (m_swa[3] % 90 == 0)
				{
					int unit = m_swa[6] * 1000;
					viewY = (int)((float)unit * (double)get3DVY());
					viewX = (int)((float)unit * (double)get3DVX());
				}
				else
				{
					viewY = ((!(get3DVY() < 0.0)) ? (m_swa[6] * 500) : (-m_swa[6] * 500));
					viewX = ((!(get3DVX() < 0.0)) ? (m_swa[6] * 500) : (-m_swa[6] * 500));
				}
				camDY += -viewY * stepUp;
				camDX += -viewX * stepUp;
				camDY += viewY * stepDown;
				camDX += viewX * stepDown;
				camDY += -viewX * stepLeft;
				camDX += viewY * stepLeft;
				camDY += viewX * stepRight;
				camDX += -viewY * stepRight;
			}
			else
			{
				// When m_sba[5] is not 2, movement is continuous. Speed grows with ms, m_swa[2]
				// and m_sba[23], and any key with a nonzero m_swaKey counts, not the clamped step
				// counts.
				moveSpeed = m_swa[2] * ms * 200 * (m_sba[23] + 1);
				viewY = (int)((float)moveSpeed * (double)get3DVY());
				viewX = (int)((float)moveSpeed * (double)get3DVX());
				if (m_swaKey[0] > 0)
				{
					camDY += -viewY;
					camDX += -viewX;
				}
				if (m_swaKey[1] > 0)
				{
					camDY += viewY;
					camDX += viewX;
				}
				if (m_swaKey[2] > 0)
				{
					camDY += -viewX;
					camDX += viewY;
				}
				if (m_swaKey[3] > 0)
				{
					camDY += viewX;
					camDX += -viewY;
				}
			}
			// Keys 6 and 7 change m_iVA by 100 only when m_bRailTyp is 0; with a rail type set,
			// they change the rail speed further down instead. m_iVA is lowered only while it is
			// above 100.
			if (((m_sbaKey[6] & 3) != 0) & (m_bRailTyp == 0))
			{
				m_iVA += 100;
				m_bRepaint = 1;
			}
			if (((m_sbaKey[7] & 3) != 0) & (m_bRailTyp == 0))
			{
				if (m_iVA > 100)
				{
					m_iVA -= 100;
				}
				m_bRepaint = 1;
			}
			if (camDY != 0 || camDX != 0)
			{
				m_la[17] += camDY;
				m_la[18] += camDX;
				// Clamps the camera to 0..map size * m_swa[6] * 1000 on each axis, then derives
				// every other position from it. m_sdwa[15] and m_sdwa[16] drop the thousandths,
				// m_swa[4] and m_swa[5] give the cell, and m_sdwa[13] and m_sdwa[14] round to the
				// nearest multiple of m_swa[7]. For example, 14 with m_swa[7] = 4 gives (14 + 2) /
				// 4 * 4 = 16.
				m_la[17] = ((!(m_la[17] < Map.m_my * m_swa[6] * 1000)) ? (Map.m_my * m_swa[6] * 1000) : m_la[17]);
				m_la[18] = ((!(m_la[18] < Map.m_mx * m_swa[6] * 1000)) ? (Map.m_mx * m_swa[6] * 1000) : m_la[18]);
				m_la[17] = ((!(m_la[17] > 0)) ? 0 : m_la[17]);
				m_la[18] = ((!(m_la[18] > 0)) ? 0 : m_la[18]);
				m_la[15] = m_la[17];
				m_la[16] = m_la[18];
				m_sdwa[15] = (int)(m_la[15] / 1000);
				m_sdwa[16] = (int)(m_la[16] / 1000);
				m_swa[4] = (short)(m_la[15] / m_swa[6] / 1000);
				m_swa[5] = (short)(m_la[16] / m_swa[6] / 1000);
				m_sdwa[13] = (int)((m_la[15] / 1000 + m_swa[7] / 2) / m_swa[7] * m_swa[7]);
				m_sdwa[14] = (int)((m_la[16] / 1000 + m_swa[7] / 2) / m_swa[7] * m_swa[7]);
				// The height at the new cell, scaled and floored at 0.
				m_lMCZ = Map.getZ(m_swa[4], m_swa[5]) * m_swa[6] * 10;
				m_lMCZ = ((!(m_lMCZ > 0)) ? 0 : m_lMCZ);
				m_iMsgWait = 0;
				m_bRepaint = 1;
			}
			if (m_bMouseMove != 0)
			{
				m_bRepaint = 1;
			}
		}
		// Dragging with the left button sets the view offset from the one saved at press
		// (m_iMouseLRCY, m_iMouseLRCX) plus the mouse travel, converted from pixels to m_swa[6]
		// units. Holding key code 16 makes this five times faster. X takes press minus current
		// while Y takes current minus press, so the two axes have opposite signs.
		if (m_iMouseL > 1 && m_bCursorMap != 0 && m_sba[5] < 2)
		{
			if (Module1.GetKeyState(16) < 0)
			{
				dragY = m_iMouseLRCY + (m_iMouseY - m_iMouseLY) * 5 * m_swa[6] / m_iBlockSize;
				dragX = m_iMouseLRCX + (m_iMouseLX - m_iMouseX) * 5 * m_swa[6] / m_iBlockSize;
			}
			else
			{
				dragY = m_iMouseLRCY + (m_iMouseY - m_iMouseLY) * m_swa[6] / m_iBlockSize;
				dragX = m_iMouseLRCX + (m_iMouseLX - m_iMouseX) * m_swa[6] / m_iBlockSize;
			}
			if (m_sdwa[15] != dragY || m_sdwa[16] != dragX)
			{
				m_sdwa[15] = dragY;
				m_sdwa[16] = dragX;
				m_bRepaint = 1;
			}
		}
		// Consumes one wheel notch per pass while key code 16 is not down. The inner loop retries
		// renewBlockSize with a step of m_swa[2] / 8 + 1 until it returns nonzero, and stops early
		// once m_swa[2] is 3 or less. For example, m_swa[2] = 20 requests -3. With m_sba[5] at 2
		// or above, renewBlockSize is called only once per notch.
		while (m_iMouseWheel > 0 && Module1.GetKeyState(16) >= 0)
		{
			m_iMouseWheel--;
			do
			{
				if (m_swa[2] <= 3 || renewBlockSize(-(m_swa[2] / 8 + 1)) != 0 || m_sba[5] >= 2)
				{
					break;
				}
			}
			while (true);
			m_bRepaint = 1;
		}
		// The other wheel direction grows the block by the same step, with no bound check on
		// m_swa[2].
		while (m_iMouseWheel < 0 && Module1.GetKeyState(16) >= 0)
		{
			m_iMouseWheel++;
			do
			{
				if (renewBlockSize(m_swa[2] / 8 + 1) != 0 || m_sba[5] >= 2)
				{
					break;
				}
			}
			while (true);
			m_bRepaint = 1;
		}
		// With a rail type set, keys 6 and 7 change the rail speed. A click on entry 0 or 1 of the
		// m_iWndRailTyp window also changes it and returns 0 at once, so that click is not also
		// taken as the confirm below.
		if (m_bRailTyp != 0)
		{
			if ((m_sbaKey[6] & 3) != 0)
			{
				addRailSpd(-1);
				m_bRepaint = 1;
			}
			if ((m_sbaKey[7] & 3) != 0)
			{
				addRailSpd(1);
				m_bRepaint = 1;
			}
			if (isMouseClickL() != 0)
			{
				int index = TUWnd2.searchTextIndex(m_iWndRailTyp, m_iMouseY, m_iMouseX);
				if (index == 0)
				{
					addRailSpd(-1);
					m_bRepaint = 1;
					return 0;
				}
				if (index == 1)
				{
					addRailSpd(1);
					m_bRepaint = 1;
					return 0;
				}
			}
		}
		if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
		{
			m_iMsgWait = 0;
			return 1;
		}
		if (m_sbaKey[5] == 1 || m_iMouseR == 1)
		{
			m_iMsgWait = 0;
			return -1;
		}
		checkFunctionKey(ms);
		return 0;
	}

	/// <summary>
	/// Follows the same frame flow and return values as checkCursorKeyM. Here, though, the cursor
	/// moves m_sdwa[13] and m_sdwa[14] in steps of m_swa[7], bounded by Map.getRYMax and
	/// Map.getRXMax, and the cell indices m_swa[4] and m_swa[5] are derived from them. The camera
	/// branch uses m_swa[7] as its unit. m_sdwa[12] is refreshed from the map height at the cursor
	/// on every call.
	/// </summary>
	public int checkCursorKeyR(int ms)
	{
		int viewX = 0;
		int dragY = 0;
		int viewY = 0;
		int topMargin = 0;
		int stepRight = 0;
		int stepLeft = 0;
		int stepDown = 0;
		int stepUp = 0;
		int holdRate = (m_sba[23] + 1) * m_swa[2];
		stepUp = 0;
		if (m_sbaKey[0] == 1)
		{
			stepUp = 1;
		}
		else if (m_swaKey[0] >= 160)
		{
			stepUp = holdRate * ms / 384;
		}
		// Unlike checkCursorKeyM, the step counts are not capped here; the limits are applied to
		// the move distances below.
		stepUp = ((stepUp <= (m_sbaKey[0] & 2) / 2) ? (m_sbaKey[0] & 2) / 2 : stepUp);
		stepDown = 0;
		if (m_sbaKey[1] == 1)
		{
			stepDown = 1;
		}
		else if (m_swaKey[1] >= 160)
		{
			stepDown = holdRate * ms / 384;
		}
		stepDown = ((stepDown <= (m_sbaKey[1] & 2) / 2) ? (m_sbaKey[1] & 2) / 2 : stepDown);
		stepLeft = 0;
		if (m_sbaKey[2] == 1)
		{
			stepLeft = 1;
		}
		else if (m_swaKey[2] >= 160)
		{
			stepLeft = holdRate * ms / 384;
		}
		stepLeft = ((stepLeft <= (m_sbaKey[2] & 2) / 2) ? (m_sbaKey[2] & 2) / 2 : stepLeft);
		stepRight = 0;
		if (m_sbaKey[3] == 1)
		{
			stepRight = 1;
		}
		else if (m_swaKey[3] >= 160)
		{
			stepRight = holdRate * ms / 384;
		}
		stepRight = ((stepRight <= (m_sbaKey[3] & 2) / 2) ? (m_sbaKey[3] & 2) / 2 : stepRight);
		if (m_sba[5] < 2)
		{
			int moveRY = 0;
			int moveRX = 0;
			if (stepUp > 0 && m_sdwa[13] < Map.getRYMax())
			{
				moveRY = stepUp * m_swa[7];
				// Limits the move to the distance left before Map.getRYMax, so m_sdwa[13] stops
				// exactly on the bound even when that bound is not a multiple of m_swa[7].
				moveRY = ((moveRY >= Map.getRYMax() - m_sdwa[13]) ? (Map.getRYMax() - m_sdwa[13]) : moveRY);
				m_sdwa[13] += moveRY;
				if (getSYfromRY(m_sdwa[13]) >= Frame.getHeight() - getFontSize() - m_iBlockSize)
				{
					m_sdwa[15] += moveRY;
				}
				m_iMsgWait = 0;
				m_bRepaint = 1;
			}
			if (stepDown > 0 && m_sdwa[13] > 0)
			{
				moveRY = stepDown * m_swa[7];
				moveRY = ((moveRY >= m_sdwa[13]) ? m_sdwa[13] : moveRY);
				moveRY = -moveRY;
				m_sdwa[13] += moveRY;
				topMargin = m_sba[4] & 3;
				// This margin is 13/12 of the one in checkCursorKeyM. For example, m_sba[4] & 3 =
				// 1 with font size 12 gives 12 * 2 * 13 / 12 = 26.
				topMargin = topMargin * (getFontSize() * 2 * 13);
				topMargin /= 12;
				if (getSYfromRY(m_sdwa[13]) < topMargin + getFontSize())
				{
					m_sdwa[15] += moveRY;
				}
				m_iMsgWait = 0;
				m_bRepaint = 1;
			}
			if (stepLeft > 0 && m_sdwa[14] > 0)
			{
				moveRX = stepLeft * m_swa[7];
				moveRX = ((moveRX >= m_sdwa[14]) ? m_sdwa[14] : moveRX);
				moveRX = -moveRX;
				m_sdwa[14] += moveRX;
				if (getSXfromRX(m_sdwa[14]) < m_iBlockSize)
				{
					m_sdwa[16] += moveRX;
				}
				m_iMsgWait = 0;
				m_bRepaint = 1;
			}
			if (stepRight > 0 && m_sdwa[14] < Map.getRXMax())
			{
				moveRX = stepRight * m_swa[7];
				moveRX = ((moveRX >= Map.getRXMax() - m_sdwa[14]) ? (Map.getRXMax() - m_sdwa[14]) : moveRX);
				m_sdwa[14] += moveRX;
				if (getSXfromRX(m_sdwa[14]) > Frame.getWidth() - m_iBlockSize * 2)
				{
					m_sdwa[16] += moveRX;
				}
				m_iMsgWait = 0;
				m_bRepaint = 1;
			}
			if (m_bMouseMove != 0)
			{
				if (m_sba[5] < 2)
				{
					m_bMouseMove = 0;
					int mouseRY = getRYfromSY(Frame.getHeight() - m_iMouseY - 1);
					int mouseRX = getRXfromSX(m_iMouseX);
					// Snaps the mouse position to the nearest multiple of m_swa[7] before
					// clamping.
					m_sdwa[13] = (mouseRY + m_swa[7] / 2) / m_swa[7] * m_swa[7];
					m_sdwa[14] = (mouseRX + m_swa[7] / 2) / m_swa[7] * m_swa[7];
					m_sdwa[13] = ((m_sdwa[13] <= 0) ? 0 : m_sdwa[13]);
					m_sdwa[14] = ((m_sdwa[14] <= 0) ? 0 : m_sdwa[14]);
					m_sdwa[13] = ((m_sdwa[13] >= Map.getRYMax()) ? Map.getRYMax() : m_sdwa[13]);
					m_sdwa[14] = ((m_sdwa[14] >= Map.getRXMax()) ? Map.getRXMax() : m_sdwa[14]);
				}
				m_bRepaint = 1;
			}
			m_swa[4] = (short)(m_sdwa[13] / m_swa[6]);
			m_swa[5] = (short)(m_sdwa[14] / m_swa[6]);
			// m_la is reset to the cell only when a key step moved the cursor; a mouse move alone
			// leaves it unchanged.
			if (moveRY != 0 || moveRX != 0)
			{
				m_la[15] = (long)m_swa[4] * m_swa[6] * 1000;
				m_la[17] = m_la[15];
				m_la[16] = (long)m_swa[5] * m_swa[6] * 1000;
				m_la[18] = m_la[16];
			}
		}
		else
		{
			int camDY = 0;
			int camDX = 0;
			if (m_sba[5] == 2)
			{
				if (m_swa[3] % 90 == 0)
				{
					int unit = m_swa[7] * 1000;
					viewY = (int)((float)unit * (double)get3DVY());
					viewX = (int)((float)unit * (double)get3DVX());
				}
				else
				{
					viewY = ((!(get3DVY() < 0.0)) ? (m_swa[7] * 500) : (-m_swa[7] * 500));
					viewX = ((!(get3DVX() < 0.0)) ? (m_swa[7] * 500) : (-m_swa[7] * 500));
				}
				camDY += -viewY * stepUp;
				camDX += -viewX * stepUp;
				camDY += viewY * stepDown;
				camDX += viewX * stepDown;
				camDY += -viewX * stepLeft;
				camDX += viewY * stepLeft;
				camDY += viewX * stepRight;
				camDX += -viewY * stepRight;
			}
			else
			{
				int moveSpeed = m_swa[2] * ms * 200 * (m_sba[23] + 1);
				viewY = (int)((float)moveSpeed * (double)get3DVY());
				viewX = (int)((float)moveSpeed * (double)get3DVX());
				if (m_swaKey[0] > 0)
				{
					camDY += -viewY;
					camDX += -viewX;
				}
				if (m_swaKey[1] > 0)
				{
					camDY += viewY;
					camDX += viewX;
				}
				if (m_swaKey[2] > 0)
				{
					camDY += -viewX;
					camDX += viewY;
				}
				if (m_swaKey[3] > 0)
				{
					camDY += viewX;
					camDX += -viewY;
				}
			}
			if (((m_sbaKey[6] & 3) != 0) & (m_bRailTyp == 0))
			{
				m_iVA += 100;
				m_bRepaint = 1;
			}
			if (((m_sbaKey[7] & 3) != 0) & (m_bRailTyp == 0))
			{
				if (m_iVA > 100)
				{
					m_iVA -= 100;
				}
				m_bRepaint = 1;
			}
			if (camDY != 0 || camDX != 0)
			{
				m_la[17] += camDY;
				m_la[18] += camDX;
				// When m_sba[5] is 2 and the angle is a multiple of 90, the camera is truncated to
				// a multiple of m_swa[7] * 1000 before clamping. For example, 12345 with m_swa[7]
				// = 4 becomes 12000. A negative sum truncates toward zero, and the clamp then sets
				// it to 0.
				if (m_sba[5] == 2 && m_swa[3] % 90 == 0)
				{
					int unit = m_swa[7] * 1000;
					m_la[17] /= unit;
					m_la[17] *= unit;
					m_la[18] /= unit;
					m_la[18] *= unit;
				}
				m_la[17] = ((!(m_la[17] < Map.m_my * m_swa[6] * 1000)) ? (Map.m_my * m_swa[6] * 1000) : m_la[17]);
				m_la[18] = ((!(m_la[18] < Map.m_mx * m_swa[6] * 1000)) ? (Map.m_mx * m_swa[6] * 1000) : m_la[18]);
				m_la[17] = ((!(m_la[17] > 0)) ? 0 : m_la[17]);
				m_la[18] = ((!(m_la[18] > 0)) ? 0 : m_la[18]);
				m_la[15] = m_la[17];
				m_la[16] = m_la[18];
				m_sdwa[15] = (int)(m_la[15] / 1000);
				m_sdwa[16] = (int)(m_la[16] / 1000);
				m_swa[4] = (short)(m_la[15] / m_swa[6] / 1000);
				m_swa[5] = (short)(m_la[16] / m_swa[6] / 1000);
				m_sdwa[13] = (int)((m_la[15] / 1000 + m_swa[7] / 2) / m_swa[7] * m_swa[7]);
				m_sdwa[14] = (int)((m_la[16] / 1000 + m_swa[7] / 2) / m_swa[7] * m_swa[7]);
				m_lMCZ = Map.getZ(m_swa[4], m_swa[5]) * m_swa[6] * 10;
				m_lMCZ = ((!(m_lMCZ > 0)) ? 0 : m_lMCZ);
				m_iMsgWait = 0;
				m_bRepaint = 1;
			}
			if (m_bMouseMove != 0)
			{
				m_bRepaint = 1;
			}
		}
		if (m_iMouseL > 1 && m_bCursorMap != 0 && m_sba[5] < 2)
		{
			int dragX;
			if (Module1.GetKeyState(16) < 0)
			{
				dragY = m_iMouseLRCY + (m_iMouseY - m_iMouseLY) * 5 * m_swa[6] / m_iBlockSize;
				dragX = m_iMouseLRCX + (m_iMouseLX - m_iMouseX) * 5 * m_swa[6] / m_iBlockSize;
			}
			else
			{
				dragY = m_iMouseLRCY + (m_iMouseY - m_iMouseLY) * m_swa[6] / m_iBlockSize;
				dragX = m_iMouseLRCX + (m_iMouseLX - m_iMouseX) * m_swa[6] / m_iBlockSize;
			}
			if (m_sdwa[15] != dragY || m_sdwa[16] != dragX)
			{
				m_sdwa[15] = dragY;
				m_sdwa[16] = dragX;
				m_bRepaint = 1;
			}
		}
		while (m_iMouseWheel > 0 && Module1.GetKeyState(16) >= 0)
		{
			m_iMouseWheel--;
			do
			{
				if (m_swa[2] <= 3 || renewBlockSize(-(m_swa[2] / 8 + 1)) != 0 || m_sba[5] >= 2)
				{
					break;
				}
			}
			while (true);
			m_bRepaint = 1;
		}
		while (m_iMouseWheel < 0 && Module1.GetKeyState(16) >= 0)
		{
			m_iMouseWheel++;
			do
			{
				if (renewBlockSize(m_swa[2] / 8 + 1) != 0 || m_sba[5] >= 2)
				{
					break;
				}
			}
			while (true);
			m_bRepaint = 1;
		}
		// Runs on every call, whatever the value of m_sba[5].
		m_sdwa[12] = (int)Map.getZ_RYX(m_sdwa[13], m_sdwa[14]);
		if (m_bRailTyp != 0)
		{
			if ((m_sbaKey[6] & 3) != 0)
			{
				addRailSpd(-1);
				m_bRepaint = 1;
			}
			if ((m_sbaKey[7] & 3) != 0)
			{
				addRailSpd(1);
				m_bRepaint = 1;
			}
			if (isMouseClickL() != 0)
			{
				int index = TUWnd2.searchTextIndex(m_iWndRailTyp, m_iMouseY, m_iMouseX);
				if (index == 0)
				{
					addRailSpd(-1);
					m_bRepaint = 1;
					return 0;
				}
				if (index == 1)
				{
					addRailSpd(1);
					m_bRepaint = 1;
					return 0;
				}
			}
		}
		if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
		{
			m_iMsgWait = 0;
			return 1;
		}
		if (m_sbaKey[5] == 1 || m_iMouseR == 1)
		{
			m_iMsgWait = 0;
			return -1;
		}
		checkFunctionKey(ms);
		return 0;
	}

	/// <summary>
	/// Returns 22 when isPlugin(17) is nonzero, and 16 otherwise.
	/// </summary>
	public int getMaxSpeed()
	{
		if (isPlugin(17) != 0)
		{
			return 22;
		}
		return 16;
	}
}
