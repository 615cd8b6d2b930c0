internal partial class MainCanvas : Canvas
{
	public int checkCursorKeyM(int ms)
	{
		int num;
		int num2;
		int num3;
		int num4;
		int num5;
		int num6;
		int num7;
		int num8;
		int num9;
		// Step size for held keys. Example: m_swa[2]=16, m_sba[23]=0, ms=48 gives 16*48/384 = 2
		// cells.
		int num10 = (m_sba[23] + 1) * m_swa[2];
		num6 = 0;
		if (m_sbaKey[0] == 1)
		{
			num6 = 1;
		}
		else if (m_swaKey[0] >= 160)
		{
			num6 = num10 * ms / 384;
		}
		// Bit 2 of the key state forces at least one step when the ms-based step rounds down to 0.
		num6 = ((num6 <= ((int)m_sbaKey[0] & 2) / 2) ? ((int)m_sbaKey[0] & 2) / 2 : num6);
		// Caps the step so m_swa[4] never passes m_swa[0]-1.
		num6 = ((num6 >= (int)m_swa[0] - (int)m_swa[4] - 1) ? ((int)m_swa[0] - (int)m_swa[4] - 1) : num6);
		num5 = 0;
		if (m_sbaKey[1] == 1)
		{
			num5 = 1;
		}
		else if (m_swaKey[1] >= 160)
		{
			num5 = num10 * ms / 384;
		}
		num5 = ((num5 <= ((int)m_sbaKey[1] & 2) / 2) ? ((int)m_sbaKey[1] & 2) / 2 : num5);
		// Caps the step at m_swa[4] so the row never goes negative.
		num5 = ((num5 >= m_swa[4]) ? m_swa[4] : num5);
		num2 = 0;
		if (m_sbaKey[2] == 1)
		{
			num2 = 1;
		}
		else if (m_swaKey[2] >= 160)
		{
			num2 = num10 * ms / 384;
		}
		num2 = ((num2 <= ((int)m_sbaKey[2] & 2) / 2) ? ((int)m_sbaKey[2] & 2) / 2 : num2);
		num2 = ((num2 >= m_swa[5]) ? m_swa[5] : num2);
		num = 0;
		if (m_sbaKey[3] == 1)
		{
			num = 1;
		}
		else if (m_swaKey[3] >= 160)
		{
			num = num10 * ms / 384;
		}
		num = ((num <= ((int)m_sbaKey[3] & 2) / 2) ? ((int)m_sbaKey[3] & 2) / 2 : num);
		num = ((num >= (int)m_swa[1] - (int)m_swa[5] - 1) ? ((int)m_swa[1] - (int)m_swa[5] - 1) : num);
		// Modes below 2 move the map cursor by cells; higher modes move the 3D camera.
		if (m_sba[5] < 2)
		{
			if (num6 > 0)
			{
				m_swa[4] = (short)(m_swa[4] + num6);
				// Scrolls the view once the cursor is within one font height plus one block of the
				// bottom edge.
				if (getCursorY(m_swa[4]) >= Frame.getHeight() - getFontSize() - m_iBlockSize)
				{
					m_sdwa[15] += num6 * m_swa[6];
				}
				m_iMsgWait = 0;
				m_bRepaint = 1;
			}
			if (num5 > 0)
			{
				m_swa[4] = (short)(m_swa[4] - num5);
				int num11 = m_sba[4] & 3;
				// The top margin grows by two font heights for each value of the low two bits of
				// m_sba[4].
				num11 *= getFontSize() * 2;
				if (getCursorY(m_swa[4]) < num11 + getFontSize())
				{
					m_sdwa[15] -= num5 * m_swa[6];
				}
				m_iMsgWait = 0;
				m_bRepaint = 1;
			}
			if (num2 > 0)
			{
				m_swa[5] = (short)(m_swa[5] - num2);
				if (getCursorX(m_swa[5]) < m_iBlockSize)
				{
					m_sdwa[16] -= num2 * m_swa[6];
				}
				m_iMsgWait = 0;
				m_bRepaint = 1;
			}
			if (num > 0)
			{
				m_swa[5] = (short)(m_swa[5] + num);
				if (getCursorX(m_swa[5]) > Frame.getWidth() - m_iBlockSize * 2)
				{
					m_sdwa[16] += num * m_swa[6];
				}
				m_iMsgWait = 0;
				m_bRepaint = 1;
			}
			if (m_bMouseMove != 0)
			{
				if (m_sba[5] < 2)
				{
					m_bMouseMove = 0;
					// Screen Y runs opposite to mouse Y, so the row is taken from the frame height
					// minus the mouse Y minus 1, then clamped to 0..Map.m_my and 0..Map.m_mx.
					m_swa[4] = (short)getMYfromSY(Frame.getHeight() - m_iMouseY - 1);
					m_swa[5] = (short)getMXfromSX(m_iMouseX);
					m_swa[4] = (short)((m_swa[4] <= 0) ? 0 : m_swa[4]);
					m_swa[5] = (short)((m_swa[5] <= 0) ? 0 : m_swa[5]);
					m_swa[4] = (short)((m_swa[4] >= Map.m_my) ? Map.m_my : m_swa[4]);
					m_swa[5] = (short)((m_swa[5] >= Map.m_mx) ? Map.m_mx : m_swa[5]);
				}
				m_bRepaint = 1;
			}
			// m_la[15..18] hold the position in thousandths; [17] and [18] mirror [15] and [16].
			m_la[15] = (long)m_swa[4] * m_swa[6] * 1000;
			m_la[17] = m_la[15];
			m_la[16] = (long)m_swa[5] * m_swa[6] * 1000;
			m_la[18] = m_la[16];
			m_sdwa[13] = m_swa[4] * m_swa[6];
			m_sdwa[14] = m_swa[5] * m_swa[6];
		}
		else
		{
			int num12 = 0;
			int num13 = 0;
			if (m_sba[5] == 2)
			{
				// When m_swa[3] is a multiple of 90 the step follows the view vector scaled by
				// m_swa[6]*1000; otherwise each axis moves a fixed half block with the sign of the
				// view component.
				if ((int)m_swa[3] % 90 == 0)
				{
					int num14 = m_swa[6] * 1000;
					num8 = (int)((float)num14 * (double)get3DVY());
					num7 = (int)((float)num14 * (double)get3DVX());
				}
				else
				{
					num8 = ((!(get3DVY() < 0.0)) ? (m_swa[6] * 500) : (-m_swa[6] * 500));
					num7 = ((!(get3DVX() < 0.0)) ? (m_swa[6] * 500) : (-m_swa[6] * 500));
				}
				// Keys 0 and 1 move backward and forward along (vy, vx); keys 2 and 3 move along
				// the perpendicular (-vx, vy), so strafing stays at right angles to the view.
				num12 += -num8 * num6;
				num13 += -num7 * num6;
				num12 += num8 * num5;
				num13 += num7 * num5;
				num12 += -num7 * num2;
				num13 += num8 * num2;
				num12 += num7 * num;
				num13 += -num8 * num;
			}
			else
			{
				// Outside mode 2 the camera moves every frame a key is held, ignoring the step
				// counts. Example: m_swa[2]=16, ms=48, m_sba[23]=0 gives 153600 thousandths.
				num9 = m_swa[2] * ms * 200 * (m_sba[23] + 1);
				num8 = (int)((float)num9 * (double)get3DVY());
				num7 = (int)((float)num9 * (double)get3DVX());
				if (m_swaKey[0] > 0)
				{
					num12 += -num8;
					num13 += -num7;
				}
				if (m_swaKey[1] > 0)
				{
					num12 += num8;
					num13 += num7;
				}
				if (m_swaKey[2] > 0)
				{
					num12 += -num7;
					num13 += num8;
				}
				if (m_swaKey[3] > 0)
				{
					num12 += num7;
					num13 += -num8;
				}
			}
			if (((m_sbaKey[6] & 3) != 0) & (m_bRailTyp == 0))
			{
				// Keys 6 and 7 change m_iVA in steps of 100 only without a rail-type window; a
				// decrement never takes it below 100.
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
			if (num12 != 0 || num13 != 0)
			{
				m_la[17] += num12;
				m_la[18] += num13;
				// Clamps to the map limit first and then to 0.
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
				// Rounds to the nearest multiple of m_swa[7], e.g. 127 with m_swa[7]=10 gives 130.
				m_sdwa[13] = (int)((m_la[15] / 1000 + m_swa[7] / 2) / m_swa[7] * m_swa[7]);
				m_sdwa[14] = (int)((m_la[16] / 1000 + m_swa[7] / 2) / m_swa[7] * m_swa[7]);
				m_lMCZ = Map.getZ(m_swa[4], m_swa[5]) * m_swa[6] * 10;
				// The height is never negative.
				m_lMCZ = ((!(m_lMCZ > 0)) ? 0 : m_lMCZ);
				m_iMsgWait = 0;
				m_bRepaint = 1;
			}
			if (m_bMouseMove != 0)
			{
				m_bRepaint = 1;
			}
		}
		// Left drag pans from the anchor m_iMouseLRCY/X. X uses the anchor minus the mouse, so the
		// map follows the pointer. Shift makes it 5 times faster. Example: 32 px with m_iBlockSize
		// 16 moves 2*m_swa[6].
		if (m_iMouseL > 1 && m_bCursorMap != 0 && m_sba[5] < 2)
		{
			if (Module1.GetKeyState(16) < 0)
			{
				num4 = m_iMouseLRCY + (m_iMouseY - m_iMouseLY) * 5 * m_swa[6] / m_iBlockSize;
				num3 = m_iMouseLRCX + (m_iMouseLX - m_iMouseX) * 5 * m_swa[6] / m_iBlockSize;
			}
			else
			{
				num4 = m_iMouseLRCY + (m_iMouseY - m_iMouseLY) * m_swa[6] / m_iBlockSize;
				num3 = m_iMouseLRCX + (m_iMouseLX - m_iMouseX) * m_swa[6] / m_iBlockSize;
			}
			if (m_sdwa[15] != num4 || m_sdwa[16] != num3)
			{
				m_sdwa[15] = num4;
				m_sdwa[16] = num3;
				m_bRepaint = 1;
			}
		}
		// Holding Shift (GetKeyState(16) < 0) leaves wheel notches pending. Each notch changes
		// m_swa[2] by m_swa[2]/8+1, e.g. 24 gives 4. The step is retried until renewBlockSize
		// returns nonzero, and only one try is made when m_sba[5] >= 2.
		while (m_iMouseWheel > 0 && Module1.GetKeyState(16) >= 0)
		{
			m_iMouseWheel--;
			do
			{
				if (m_swa[2] <= 3 || renewBlockSize(-((int)m_swa[2] / 8 + 1)) != 0 || m_sba[5] >= 2)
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
				if (renewBlockSize((int)m_swa[2] / 8 + 1) != 0 || m_sba[5] >= 2)
				{
					break;
				}
			}
			while (true);
			m_bRepaint = 1;
		}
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
			// Index 0 or 1 in the rail-type window changes speed and returns 0, so the same click
			// is not also read as a confirm below. Other indexes fall through.
			if (isMouseClickL() != 0)
			{
				int num18 = TUWnd2.searchTextIndex(m_iWndRailTyp, m_iMouseY, m_iMouseX);
				if (num18 == 0)
				{
					addRailSpd(-1);
					m_bRepaint = 1;
					return 0;
				}
				if (num18 == 1)
				{
					addRailSpd(1);
					m_bRepaint = 1;
					return 0;
				}
			}
		}
		// Returns 1 for confirm and -1 for cancel. checkFunctionKey runs only when neither
		// happened.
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

	public int checkCursorKeyR(int ms)
	{
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		int num4 = 0;
		int num5 = 0;
		int num6 = 0;
		int num7 = 0;
		int num8 = 0;
		int num9 = 0;
		int num10 = (m_sba[23] + 1) * m_swa[2];
		num9 = 0;
		if (m_sbaKey[0] == 1)
		{
			num9 = 1;
		}
		else if (m_swaKey[0] >= 160)
		{
			num9 = num10 * ms / 384;
		}
		num9 = ((num9 <= ((int)m_sbaKey[0] & 2) / 2) ? ((int)m_sbaKey[0] & 2) / 2 : num9);
		num8 = 0;
		if (m_sbaKey[1] == 1)
		{
			num8 = 1;
		}
		else if (m_swaKey[1] >= 160)
		{
			num8 = num10 * ms / 384;
		}
		num8 = ((num8 <= ((int)m_sbaKey[1] & 2) / 2) ? ((int)m_sbaKey[1] & 2) / 2 : num8);
		num6 = 0;
		if (m_sbaKey[2] == 1)
		{
			num6 = 1;
		}
		else if (m_swaKey[2] >= 160)
		{
			num6 = num10 * ms / 384;
		}
		num6 = ((num6 <= ((int)m_sbaKey[2] & 2) / 2) ? ((int)m_sbaKey[2] & 2) / 2 : num6);
		num5 = 0;
		if (m_sbaKey[3] == 1)
		{
			num5 = 1;
		}
		else if (m_swaKey[3] >= 160)
		{
			num5 = num10 * ms / 384;
		}
		num5 = ((num5 <= ((int)m_sbaKey[3] & 2) / 2) ? ((int)m_sbaKey[3] & 2) / 2 : num5);
		if (m_sba[5] < 2)
		{
			int num11 = 0;
			int num12 = 0;
			// Moves only while below the limit. The step is cut to the remaining distance, so
			// m_sdwa[13] stays within 0..Map.getRYMax().
			if (num9 > 0 && m_sdwa[13] < Map.getRYMax())
			{
				num11 = num9 * m_swa[7];
				num11 = ((num11 >= Map.getRYMax() - m_sdwa[13]) ? (Map.getRYMax() - m_sdwa[13]) : num11);
				m_sdwa[13] += num11;
				if (getSYfromRY(m_sdwa[13]) >= Frame.getHeight() - getFontSize() - m_iBlockSize)
				{
					m_sdwa[15] += num11;
				}
				m_iMsgWait = 0;
				m_bRepaint = 1;
			}
			if (num8 > 0 && m_sdwa[13] > 0)
			{
				num11 = num8 * m_swa[7];
				num11 = ((num11 >= m_sdwa[13]) ? m_sdwa[13] : num11);
				num11 = -num11;
				m_sdwa[13] += num11;
				num4 = m_sba[4] & 3;
				// This margin is 13/12 of the one used in checkCursorKeyM.
				num4 = num4 * (getFontSize() * 2 * 13);
				num4 /= 12;
				if (getSYfromRY(m_sdwa[13]) < num4 + getFontSize())
				{
					m_sdwa[15] += num11;
				}
				m_iMsgWait = 0;
				m_bRepaint = 1;
			}
			if (num6 > 0 && m_sdwa[14] > 0)
			{
				num12 = num6 * m_swa[7];
				num12 = ((num12 >= m_sdwa[14]) ? m_sdwa[14] : num12);
				num12 = -num12;
				m_sdwa[14] += num12;
				if (getSXfromRX(m_sdwa[14]) < m_iBlockSize)
				{
					m_sdwa[16] += num12;
				}
				m_iMsgWait = 0;
				m_bRepaint = 1;
			}
			if (num5 > 0 && m_sdwa[14] < Map.getRXMax())
			{
				num12 = num5 * m_swa[7];
				num12 = ((num12 >= Map.getRXMax() - m_sdwa[14]) ? (Map.getRXMax() - m_sdwa[14]) : num12);
				m_sdwa[14] += num12;
				if (getSXfromRX(m_sdwa[14]) > Frame.getWidth() - m_iBlockSize * 2)
				{
					m_sdwa[16] += num12;
				}
				m_iMsgWait = 0;
				m_bRepaint = 1;
			}
			if (m_bMouseMove != 0)
			{
				if (m_sba[5] < 2)
				{
					m_bMouseMove = 0;
					int num13 = getRYfromSY(Frame.getHeight() - m_iMouseY - 1);
					int num14 = getRXfromSX(m_iMouseX);
					// Snaps the mouse point to the nearest multiple of m_swa[7] before clamping.
					m_sdwa[13] = (num13 + m_swa[7] / 2) / m_swa[7] * m_swa[7];
					m_sdwa[14] = (num14 + m_swa[7] / 2) / m_swa[7] * m_swa[7];
					m_sdwa[13] = ((m_sdwa[13] <= 0) ? 0 : m_sdwa[13]);
					m_sdwa[14] = ((m_sdwa[14] <= 0) ? 0 : m_sdwa[14]);
					m_sdwa[13] = ((m_sdwa[13] >= Map.getRYMax()) ? Map.getRYMax() : m_sdwa[13]);
					m_sdwa[14] = ((m_sdwa[14] >= Map.getRXMax()) ? Map.getRXMax() : m_sdwa[14]);
				}
				m_bRepaint = 1;
			}
			m_swa[4] = (short)(m_sdwa[13] / m_swa[6]);
			m_swa[5] = (short)(m_sdwa[14] / m_swa[6]);
			// m_la is resynced only after a key step. A mouse move alone leaves it as it was.
			if (num11 != 0 || num12 != 0)
			{
				m_la[15] = (long)m_swa[4] * m_swa[6] * 1000;
				m_la[17] = m_la[15];
				m_la[16] = (long)m_swa[5] * m_swa[6] * 1000;
				m_la[18] = m_la[16];
			}
		}
		else
		{
			int num15 = 0;
			int num16 = 0;
			if (m_sba[5] == 2)
			{
				if ((int)m_swa[3] % 90 == 0)
				{
					int num17 = m_swa[7] * 1000;
					num3 = (int)((float)num17 * (double)get3DVY());
					num = (int)((float)num17 * (double)get3DVX());
				}
				else
				{
					num3 = ((!(get3DVY() < 0.0)) ? (m_swa[7] * 500) : (-m_swa[7] * 500));
					num = ((!(get3DVX() < 0.0)) ? (m_swa[7] * 500) : (-m_swa[7] * 500));
				}
				num15 += -num3 * num9;
				num16 += -num * num9;
				num15 += num3 * num8;
				num16 += num * num8;
				num15 += -num * num6;
				num16 += num3 * num6;
				num15 += num * num5;
				num16 += -num3 * num5;
			}
			else
			{
				int num18 = m_swa[2] * ms * 200 * (m_sba[23] + 1);
				num3 = (int)((float)num18 * (double)get3DVY());
				num = (int)((float)num18 * (double)get3DVX());
				if (m_swaKey[0] > 0)
				{
					num15 += -num3;
					num16 += -num;
				}
				if (m_swaKey[1] > 0)
				{
					num15 += num3;
					num16 += num;
				}
				if (m_swaKey[2] > 0)
				{
					num15 += -num;
					num16 += num3;
				}
				if (m_swaKey[3] > 0)
				{
					num15 += num;
					num16 += -num3;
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
			if (num15 != 0 || num16 != 0)
			{
				m_la[17] += num15;
				m_la[18] += num16;
				// In axis-aligned mode 2 the position truncates to whole multiples of
				// m_swa[7]*1000.
				if (m_sba[5] == 2 && (int)m_swa[3] % 90 == 0)
				{
					int num19 = m_swa[7] * 1000;
					m_la[17] /= num19;
					m_la[17] *= num19;
					m_la[18] /= num19;
					m_la[18] *= num19;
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
			if (Module1.GetKeyState(16) < 0)
			{
				num2 = m_iMouseLRCY + (m_iMouseY - m_iMouseLY) * 5 * m_swa[6] / m_iBlockSize;
				num = m_iMouseLRCX + (m_iMouseLX - m_iMouseX) * 5 * m_swa[6] / m_iBlockSize;
			}
			else
			{
				num2 = m_iMouseLRCY + (m_iMouseY - m_iMouseLY) * m_swa[6] / m_iBlockSize;
				num = m_iMouseLRCX + (m_iMouseLX - m_iMouseX) * m_swa[6] / m_iBlockSize;
			}
			if (m_sdwa[15] != num2 || m_sdwa[16] != num)
			{
				m_sdwa[15] = num2;
				m_sdwa[16] = num;
				m_bRepaint = 1;
			}
		}
		while (m_iMouseWheel > 0 && Module1.GetKeyState(16) >= 0)
		{
			m_iMouseWheel--;
			do
			{
				if (m_swa[2] <= 3 || renewBlockSize(-((int)m_swa[2] / 8 + 1)) != 0 || m_sba[5] >= 2)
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
				if (renewBlockSize((int)m_swa[2] / 8 + 1) != 0 || m_sba[5] >= 2)
				{
					break;
				}
			}
			while (true);
			m_bRepaint = 1;
		}
		// The height is refreshed on every call, after zoom, so it follows m_sdwa[13] and
		// m_sdwa[14].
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
				int num22 = TUWnd2.searchTextIndex(m_iWndRailTyp, m_iMouseY, m_iMouseX);
				if (num22 == 0)
				{
					addRailSpd(-1);
					m_bRepaint = 1;
					return 0;
				}
				if (num22 == 1)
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

	public int getMaxSpeed()
	{
		// With plugin 17 the cap is 22; otherwise it is 16.
		if (isPlugin(17) != 0)
		{
			return 22;
		}
		return 16;
	}
}
