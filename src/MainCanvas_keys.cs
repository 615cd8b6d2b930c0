internal partial class MainCanvas : Canvas
{
	/// <summary>
	/// Runs once per call with ms as the elapsed-time step and reads key slots two ways: == 1 tests
	/// for exactly the value 1, while &amp; 3 fires when either of the two low bits is set. Every
	/// state change sets m_bRepaint so the caller redraws. The outcome is split by m_bDrive: drive
	/// mode changes the drive speed, handle and view angle, and the other mode rotates m_swa[3] and
	/// toggles 3D.
	/// </summary>
	public void checkFunctionKey(int ms)
	{
		if (MainCanvas.m_sbaKey[11] == 1)
		{
			this.changeStop();
		}
		// A pending m_iMouseM is cleared before changeStop runs, so one press toggles only once.
		// This happens only while GetKeyState(16) is negative; otherwise the press is left for the
		// change3D test in the non-drive branch.
		if (this.m_iMouseM > 0 && Module1.GetKeyState(16) < 0)
		{
			this.m_iMouseM = 0;
			this.changeStop();
		}
		if (MainCanvas.m_sbaKey[12] == 1)
		{
			this.downSpeed();
		}
		if (MainCanvas.m_sbaKey[13] == 1)
		{
			this.upSpeed();
		}
		// These two loops drain m_iMouseWheel completely into speed changes while GetKeyState(16)
		// is negative. Since they run before the zoom loops, the zoom loops then find the wheel at
		// 0 and do nothing.
		while (Module1.GetKeyState(16) < 0 && this.m_iMouseWheel > 0)
		{
			this.m_iMouseWheel--;
			this.downSpeed();
		}
		while (Module1.GetKeyState(16) < 0 && this.m_iMouseWheel < 0)
		{
			this.m_iMouseWheel++;
			this.upSpeed();
		}
		if ((MainCanvas.m_sbaKey[14] & 3) != 0)
		{
			// The empty-bodied loop repeats renewBlockSize until it returns nonzero or m_sba[5]
			// reaches 2. This shrinking direction also stops once m_swa[2] is 3 or less.
			while (this.m_swa[2] > 3 && this.renewBlockSize(-1) == 0 && this.m_sba[5] < 2)
			{
			}
			this.m_bRepaint = 1;
		}
		if ((MainCanvas.m_sbaKey[15] & 3) != 0)
		{
			while (this.renewBlockSize(1) == 0 && this.m_sba[5] < 2)
			{
			}
			this.m_bRepaint = 1;
		}
		// Each wheel notch resizes by m_swa[2] / 8 + 1, and that argument is recomputed on every
		// pass. For example, m_swa[2] = 40 asks for a change of 6.
		while (this.m_iMouseWheel > 0 && Module1.GetKeyState(16) >= 0)
		{
			this.m_iMouseWheel--;
			while (this.m_swa[2] > 3 && this.renewBlockSize(-(this.m_swa[2] / 8 + 1)) == 0 && this.m_sba[5] < 2)
			{
			}
			this.m_bRepaint = 1;
		}
		while (this.m_iMouseWheel < 0 && Module1.GetKeyState(16) >= 0)
		{
			this.m_iMouseWheel++;
			while (this.renewBlockSize(this.m_swa[2] / 8 + 1) == 0 && this.m_sba[5] < 2)
			{
			}
			this.m_bRepaint = 1;
		}
		// m_iVA moves in steps of 100 only when m_bRailTyp is 0. The decrease is skipped once the
		// value is 100 or less, so 150 goes to 50 and then stays there.
		if ((MainCanvas.m_sbaKey[6] & 3) != 0 && this.m_bRailTyp == 0)
		{
			this.m_iVA += 100;
			this.m_bRepaint = 1;
		}
		if ((MainCanvas.m_sbaKey[7] & 3) != 0 && this.m_bRailTyp == 0)
		{
			if (this.m_iVA > 100)
			{
				this.m_iVA -= 100;
			}
			this.m_bRepaint = 1;
		}
		// These keys adjust the view values only in one of the three view modes. m_iVV cannot be
		// lowered below 2.
		if (this.m_iTrainView > 0 || this.m_bTravelerView != 0 || this.m_bCarView != 0)
		{
			if ((MainCanvas.m_sbaKey[0] & 3) != 0)
			{
				this.m_iVV++;
				this.m_bRepaint = 1;
			}
			if ((MainCanvas.m_sbaKey[1] & 3) != 0 && this.m_iVV > 2)
			{
				this.m_iVV--;
				this.m_bRepaint = 1;
			}
			if ((MainCanvas.m_sbaKey[2] & 3) != 0)
			{
				this.m_iVH--;
				this.m_bRepaint = 1;
			}
			if ((MainCanvas.m_sbaKey[3] & 3) != 0)
			{
				this.m_iVH++;
				this.m_bRepaint = 1;
			}
			if ((MainCanvas.m_sbaKey[18] & 3) != 0)
			{
				// The wrap test uses the old value, so m_iVR can reach 360 for one step: 359 goes
				// to 360, then the next press gives 0. Decreasing from 0 gives -1 + 360 = 359.
				int oldVR = this.m_iVR;
				this.m_iVR++;
				if (oldVR >= 360)
				{
					this.m_iVR = 0;
				}
				this.m_bRepaint = 1;
			}
			if ((MainCanvas.m_sbaKey[19] & 3) != 0)
			{
				int oldVR = this.m_iVR;
				this.m_iVR--;
				if (oldVR == 0)
				{
					this.m_iVR += 360;
				}
				this.m_bRepaint = 1;
			}
		}
		if (this.m_bDrive != 0)
		{
			// speedScale sets both limits below: the handle range of ±2000 × speedScale and the
			// speed floor of 100 × speedScale. ms is scaled by pow_2(m_sba[3] - 1) before it is
			// used as the step size.
			int speedScale = this.pow_2(this.m_sba[17] - 1);
			ms *= this.pow_2(this.m_sba[3] - 1);
			if ((MainCanvas.m_sbaKey[0] & 3) != 0)
			{
				this.m_iDriveMaxSpeed += ms;
				this.m_bRepaint = 1;
			}
			if ((MainCanvas.m_sbaKey[1] & 3) != 0)
			{
				this.m_iDriveMaxSpeed -= ms;
				if (this.m_iDriveMaxSpeed < 0)
				{
					this.m_iDriveMaxSpeed = 0;
				}
				this.m_bRepaint = 1;
			}
			if (MainCanvas.m_swaKey[2] > 0)
			{
				// The handle rises by 2 × ms per call and is clamped at speedScale × 2000. The
				// opposite key mirrors this down to -2000 × speedScale.
				this.m_iDriveHandle += ms * 2;
				this.m_iDriveHandle = ((this.m_iDriveHandle >= speedScale * 2000) ? (speedScale * 2000) : this.m_iDriveHandle);
			}
			else if (MainCanvas.m_swaKey[3] > 0)
			{
				this.m_iDriveHandle -= ms * 2;
				this.m_iDriveHandle = ((this.m_iDriveHandle <= speedScale * -2000) ? (speedScale * -2000) : this.m_iDriveHandle);
			}
			else
			{
				// With neither key held, the handle returns toward 0 by at most ms and never
				// crosses 0. For example, a handle of 50 with ms = 80 takes a step of 50 and lands
				// exactly at 0. A handle already at 0 gets a step of 0.
				int step = ((ms >= this.abs(this.m_iDriveHandle)) ? this.abs(this.m_iDriveHandle) : ms);
				this.m_iDriveHandle -= step * this.getSign(this.m_iDriveHandle);
			}
			// Only at full deflection in either direction does the speed fall by ms, and it is
			// held at no less than 100 × speedScale.
			if (this.abs(this.m_iDriveHandle) == speedScale * 2000 && this.m_iDriveSpeed > speedScale * 100)
			{
				this.m_iDriveSpeed -= ms;
				this.m_iDriveSpeed = ((this.m_iDriveSpeed <= speedScale * 100) ? (speedScale * 100) : this.m_iDriveSpeed);
			}
			if ((MainCanvas.m_sbaKey[18] & 3) != 0)
			{
				int oldVR = this.m_iVR;
				this.m_iVR++;
				if (oldVR >= 360)
				{
					this.m_iVR = 0;
				}
				this.m_bRepaint = 1;
			}
			if ((MainCanvas.m_sbaKey[19] & 3) != 0)
			{
				int oldVR = this.m_iVR;
				this.m_iVR--;
				if (oldVR == 0)
				{
					this.m_iVR += 360;
				}
				this.m_bRepaint = 1;
			}
			if (MainCanvas.m_swaKey[4] > 0)
			{
				// This braking slot cuts the speed by 4 × ms per call, with a floor of 0.
				this.m_iDriveSpeed -= ms * 4;
				this.m_iDriveSpeed = ((this.m_iDriveSpeed <= 0) ? 0 : this.m_iDriveSpeed);
			}
		}
		else
		{
			// The rotation stays in 0..359 when it starts there. For example, 358 + 3 gives 361,
			// which wraps to 1. With the 45 step, 330 + 45 gives 375, which wraps to 15.
			int rotateStep = 3;
			if (this.m_sba[5] == 2)
			{
				rotateStep = 45;
			}
			if ((MainCanvas.m_sbaKey[18] & 3) != 0)
			{
				this.m_swa[3] = (short)(this.m_swa[3] + rotateStep);
				if (this.m_swa[3] >= 360)
				{
					this.m_swa[3] = (short)(this.m_swa[3] - 360);
				}
				this.m_bRepaint = 1;
			}
			if ((MainCanvas.m_sbaKey[19] & 3) != 0)
			{
				this.m_swa[3] = (short)(this.m_swa[3] - rotateStep);
				if (this.m_swa[3] < 0)
				{
					this.m_swa[3] = (short)(this.m_swa[3] + 360);
				}
				this.m_bRepaint = 1;
			}
			if (MainCanvas.m_sbaKey[16] == 1)
			{
				this.change3D();
			}
			// This is the counterpart of the changeStop test: a pending m_iMouseM while
			// GetKeyState(16) is not negative is consumed here and toggles 3D once.
			if (this.m_iMouseM > 0 && Module1.GetKeyState(16) >= 0)
			{
				this.m_iMouseM = 0;
				this.change3D();
			}
		}
	}

	/// <summary>
	/// Returns 1 for accept, -1 for cancel and 0 otherwise. m_iTrainS is the first list entry shown
	/// and m_iTrainC is the cursor row inside the window, so the selected train is m_iTrainS +
	/// m_iTrainC. putTrainList redraws the rows after every scroll.
	/// </summary>
	public int checkTrainListKey()
	{
		int result;
		int trainCount = Train.m_max;
		// The low 12 bits of the window's m_iaVW value are divided by 13 to get the page height
		// used for paging and wheel limits. For example, a value of 130 gives 10 rows.
		int pageSize = (TUWnd2.m_iaVW[this.m_iWndTrainList] & 4095) / 13;
		if ((MainCanvas.m_sbaKey[0] & 3) != 0)
		{
			// The old row is swapped before the move and the new row after it, so the swap moves
			// with the cursor. At row 0 the cursor stays put and the list scrolls up instead, if
			// it can.
			TUW_Text.swapColor(TUWnd.getText(this.m_iWndTrainList, this.m_iTrainC));
			int oldTrainC = this.m_iTrainC;
			this.m_iTrainC--;
			if (oldTrainC == 0)
			{
				this.m_iTrainC = 0;
				if (this.m_iTrainS > 0)
				{
					this.m_iTrainS--;
					this.putTrainList();
				}
			}
			TUWnd.swapTextColor(this.m_iWndTrainList, this.m_iTrainC);
			this.m_bRepaint = 1;
		}
		if ((MainCanvas.m_sbaKey[1] & 3) != 0)
		{
			TUW_Text.swapColor(TUWnd.getText(this.m_iWndTrainList, this.m_iTrainC));
			this.m_iTrainC++;
			// getText returning -1 means the cursor went past the last shown row. The cursor steps
			// back, and the list scrolls only while entries remain below, that is, while m_iTrainS
			// + m_iTrainC < trainCount - 1.
			if (TUWnd.getText(this.m_iWndTrainList, this.m_iTrainC) == -1)
			{
				this.m_iTrainC--;
				if (this.m_iTrainS + this.m_iTrainC < trainCount - 1)
				{
					this.m_iTrainS++;
					this.putTrainList();
				}
			}
			TUWnd.swapTextColor(this.m_iWndTrainList, this.m_iTrainC);
			this.m_bRepaint = 1;
		}
		if ((MainCanvas.m_sbaKey[2] & 3) != 0)
		{
			this.m_iTrainS = ((0 > this.m_iTrainS - pageSize) ? 0 : (this.m_iTrainS - pageSize));
			this.putTrainList();
			this.m_bRepaint = 1;
		}
		if ((MainCanvas.m_sbaKey[3] & 3) != 0)
		{
			// Paging down is capped at trainCount - pageSize. For example, 25 trains, a page of 10
			// and m_iTrainS = 12 gives min(22, 15) = 15.
			this.m_iTrainS = ((trainCount - pageSize >= this.m_iTrainS + pageSize) ? (this.m_iTrainS + pageSize) : (trainCount - pageSize));
			this.putTrainList();
			this.m_bRepaint = 1;
		}
		if (MainCanvas.m_sbaKey[4] == 1 || this.isMouseClickL() != 0)
		{
			result = 1;
		}
		else if (MainCanvas.m_sbaKey[5] == 1 || this.m_iMouseR == 1)
		{
			result = -1;
		}
		else
		{
			if (this.m_bMouseMove != 0)
			{
				int wndX = TUWnd.m_iaX[this.m_iWndTrainList];
				int wndWidth = TUWnd.m_iaV[this.m_iWndTrainList];
				if (wndX < this.m_iMouseX && this.m_iMouseX < wndX + wndWidth)
				{
					// The row index comes from the mouse Y: skip a sixth of the font size as a top
					// margin, then divide by a row height of 13/12 of the font size. With font
					// size 12 that is a height of 13 and a margin of 2, so an offset of 41 gives
					// (41 - 2) / 13 = 3. The row is taken only if getText finds text there.
					int row = (this.m_iMouseY - TUWnd.m_iaY[this.m_iWndTrainList] - this.getFontSize() / 6) / (this.getFontSize() * 13 / 12);
					if (TUWnd.getText(this.m_iWndTrainList, row) != -1)
					{
						TUW_Text.swapColor(TUWnd.getText(this.m_iWndTrainList, this.m_iTrainC));
						this.m_iTrainC = row;
						TUW_Text.swapColor(TUWnd.getText(this.m_iWndTrainList, this.m_iTrainC));
						this.m_bRepaint = 1;
					}
				}
			}
			// Each wheel notch scrolls one entry, staying within 0..trainCount - pageSize. The
			// cursor row itself is not moved.
			while (this.m_iMouseWheel > 0)
			{
				this.m_iMouseWheel--;
				if (this.m_iTrainS > 0)
				{
					this.m_iTrainS--;
					this.putTrainList();
				}
				this.m_bRepaint = 1;
			}
			while (this.m_iMouseWheel < 0)
			{
				this.m_iMouseWheel++;
				if (this.m_iTrainS < trainCount - pageSize)
				{
					this.m_iTrainS++;
					this.putTrainList();
				}
				this.m_bRepaint = 1;
			}
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// m_iBuyTrainP selects one of six rows. Row 0 sets m_iBuyTrainCom, rows 1 to 3 each edit one
	/// byte of the packed Train.m_BuyColor entry for the chosen train, and rows 4 and 5 act as the
	/// accept and cancel choices. Returns 1, -1 or 0 like the list handlers.
	/// </summary>
	public int checkBuyTrainPrmKey()
	{
		if ((MainCanvas.m_sbaKey[0] & 3) != 0 && this.m_iBuyTrainP > 0)
		{
			TUW_Text.swapColor(TUWnd.getText(this.m_iWndBuyTrainPrm, this.m_iBuyTrainP));
			this.m_iBuyTrainP--;
			TUW_Text.swapColor(TUWnd.getText(this.m_iWndBuyTrainPrm, this.m_iBuyTrainP));
			this.m_bRepaint = 1;
		}
		if ((MainCanvas.m_sbaKey[1] & 3) != 0 && this.m_iBuyTrainP < 5)
		{
			TUW_Text.swapColor(TUWnd.getText(this.m_iWndBuyTrainPrm, this.m_iBuyTrainP));
			this.m_iBuyTrainP++;
			TUW_Text.swapColor(TUWnd.getText(this.m_iWndBuyTrainPrm, this.m_iBuyTrainP));
			this.m_bRepaint = 1;
		}
		int wndY = TUWnd.m_iaY[this.m_iWndBuyTrainPrm];
		int wndX = TUWnd.m_iaX[this.m_iWndBuyTrainPrm];
		int row = (this.m_iMouseY - wndY - this.getFontSize() / 6) / (this.getFontSize() * 13 / 12);
		// Hovering within 50/6 font widths of the window's left edge selects rows 0 to 3 directly
		// by Y. Any other row falls back to a text hit test, which can select only rows 4 or 5.
		if (this.m_bMouseMove != 0 && wndX < this.m_iMouseX && this.m_iMouseX < wndX + this.getFontSize() * 50 / 6)
		{
			if (row >= 0 && row < 4)
			{
				TUW_Text.swapColor(TUWnd.getText(this.m_iWndBuyTrainPrm, this.m_iBuyTrainP));
				this.m_iBuyTrainP = row;
				TUW_Text.swapColor(TUWnd.getText(this.m_iWndBuyTrainPrm, this.m_iBuyTrainP));
				this.m_bRepaint = 1;
			}
			else
			{
				row = TUWnd2.searchTextIndex(this.m_iWndBuyTrainPrm, this.m_iMouseY, this.m_iMouseX);
				if (row == 4 || row == 5)
				{
					TUW_Text.swapColor(TUWnd.getText(this.m_iWndBuyTrainPrm, this.m_iBuyTrainP));
					this.m_iBuyTrainP = row;
					TUW_Text.swapColor(TUWnd.getText(this.m_iWndBuyTrainPrm, this.m_iBuyTrainP));
					this.m_bRepaint = 1;
				}
			}
		}
		// A left press (m_iMouseL equal to 1 or above 200) on font-width column 4 or 7 of rows 0
		// to 3 writes 1 into key slot 2 or 3. This makes the decrease and increase code below
		// treat the click like a key press.
		if (row >= 0 && row < 4 && ((this.m_iMouseL == 1 || this.m_iMouseL > 200) && (this.m_iMouseX - wndX - this.getFontSize() / 6) / this.getFontSize() == 4))
		{
			MainCanvas.m_sbaKey[2] = 1;
		}
		if (row >= 0 && row < 4 && ((this.m_iMouseL == 1 || this.m_iMouseL > 200) && (this.m_iMouseX - wndX - this.getFontSize() / 6) / this.getFontSize() == 7))
		{
			MainCanvas.m_sbaKey[3] = 1;
		}
		// The row picks which byte of the packed colour is edited: the shift is (3 - P) × 8, so P
		// = 1 edits bits 16 to 23 and P = 3 edits bits 0 to 7. For P of 4 or 5 the shift is
		// negative, but the extracted byte is only used under the P < 4 guard.
		int index = this.m_iBuyTrainS + this.m_iBuyTrainC;
		int colorValue = Train.m_BuyColor[index];
		int shift = (3 - this.m_iBuyTrainP) * 8;
		colorValue = colorValue >> shift & 255;
		if ((MainCanvas.m_sbaKey[2] & 3) != 0)
		{
			if (this.m_iBuyTrainP == 0)
			{
				if (this.m_iBuyTrainCom > 0)
				{
					this.m_iBuyTrainCom--;
				}
			}
			else if (this.m_iBuyTrainP < 4 && colorValue > 0)
			{
				// The byte is checked against 0 and 255 before 1 << shift is added or subtracted,
				// so a byte never carries into or borrows from its neighbour. For example,
				// 0x00FF8040 with P = 2 becomes 0x00FF7F40.
				Train.m_BuyColor[index] -= 1 << shift;
			}
			this.putBuyTrainPrm();
			this.m_bRepaint = 1;
		}
		if ((MainCanvas.m_sbaKey[3] & 3) != 0)
		{
			if (this.m_iBuyTrainP == 0)
			{
				// The composition count stays in 0..getMaxCompose() - 1.
				if (this.m_iBuyTrainCom < this.getMaxCompose() - 1)
				{
					this.m_iBuyTrainCom++;
				}
			}
			else if (this.m_iBuyTrainP < 4 && colorValue < 255)
			{
				Train.m_BuyColor[index] += 1 << shift;
			}
			this.putBuyTrainPrm();
			this.m_bRepaint = 1;
		}
		int result;
		// Key slot 4 accepts on any row except 5, which cancels. A left click decides only on row
		// 4 (accept) or row 5 (cancel); a click on rows 0 to 3 returns 0.
		if (MainCanvas.m_sbaKey[4] == 1 || (this.isMouseClickL() != 0 && this.m_iBuyTrainP == 4))
		{
			result = ((this.m_iBuyTrainP == 5) ? (-1) : 1);
		}
		else if (MainCanvas.m_sbaKey[5] == 1 || this.m_iMouseR == 1 || (this.isMouseClickL() != 0 && this.m_iBuyTrainP == 5))
		{
			result = -1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Works like checkTrainListKey, bounded by the length of Train.m_sSpecName. Key slots 2 and 3
	/// only trigger a repaint here.
	/// </summary>
	public int checkBuyTrainListKey()
	{
		int specCount = Train.m_sSpecName.Length;
		if ((MainCanvas.m_sbaKey[0] & 3) != 0)
		{
			TUW_Text.swapColor(TUWnd.getText(this.m_iWndBuyTrainList, this.m_iBuyTrainC));
			int oldBuyTrainC = this.m_iBuyTrainC;
			this.m_iBuyTrainC--;
			if (oldBuyTrainC == 0)
			{
				this.m_iBuyTrainC = 0;
				if (this.m_iBuyTrainS > 0)
				{
					this.m_iBuyTrainS--;
					this.putBuyTrainList();
				}
			}
			TUWnd.swapTextColor(this.m_iWndBuyTrainList, this.m_iBuyTrainC);
			this.m_bRepaint = 1;
		}
		if ((MainCanvas.m_sbaKey[1] & 3) != 0)
		{
			TUW_Text.swapColor(TUWnd.getText(this.m_iWndBuyTrainList, this.m_iBuyTrainC));
			this.m_iBuyTrainC++;
			if (TUWnd.getText(this.m_iWndBuyTrainList, this.m_iBuyTrainC) == -1)
			{
				this.m_iBuyTrainC--;
				if (this.m_iBuyTrainS + this.m_iBuyTrainC < specCount - 1)
				{
					this.m_iBuyTrainS++;
					this.putBuyTrainList();
				}
			}
			TUWnd.swapTextColor(this.m_iWndBuyTrainList, this.m_iBuyTrainC);
			this.m_bRepaint = 1;
		}
		if ((MainCanvas.m_sbaKey[2] & 3) != 0)
		{
			this.m_bRepaint = 1;
		}
		if ((MainCanvas.m_sbaKey[3] & 3) != 0)
		{
			this.m_bRepaint = 1;
		}
		int result;
		if (MainCanvas.m_sbaKey[4] == 1 || this.isMouseClickL() != 0)
		{
			result = 1;
		}
		else if (MainCanvas.m_sbaKey[5] == 1 || this.m_iMouseR == 1)
		{
			result = -1;
		}
		else
		{
			if (this.m_bMouseMove != 0)
			{
				int wndY = TUWnd.m_iaY[this.m_iWndBuyTrainList];
				int wndX = TUWnd.m_iaX[this.m_iWndBuyTrainList];
				// The hover area ends 58/6 font widths right of the window's left edge. The row
				// math matches the train list.
				if (wndX < this.m_iMouseX && this.m_iMouseX < wndX + this.getFontSize() * 58 / 6)
				{
					int row = (this.m_iMouseY - wndY - this.getFontSize() / 6) / (this.getFontSize() * 13 / 12);
					if (TUWnd.getText(this.m_iWndBuyTrainList, row) != -1)
					{
						TUW_Text.swapColor(TUWnd.getText(this.m_iWndBuyTrainList, this.m_iBuyTrainC));
						this.m_iBuyTrainC = row;
						TUW_Text.swapColor(TUWnd.getText(this.m_iWndBuyTrainList, this.m_iBuyTrainC));
						this.m_bRepaint = 1;
					}
				}
			}
			while (this.m_iMouseWheel > 0)
			{
				this.m_iMouseWheel--;
				if (this.m_iBuyTrainS > 0)
				{
					this.m_iBuyTrainS--;
					this.putBuyTrainList();
				}
				this.m_bRepaint = 1;
			}
			while (this.m_iMouseWheel < 0)
			{
				this.m_iMouseWheel++;
				// The wheel's lower scroll limit assumes six visible rows and ignores the window's
				// own height.
				if (this.m_iBuyTrainS < specCount - 6)
				{
					this.m_iBuyTrainS++;
					this.putBuyTrainList();
				}
				this.m_bRepaint = 1;
			}
			result = 0;
		}
		return result;
	}

	public int getDiaDatWndY()
	{
		// Five m_fontT line heights plus one font size of margin.
		return 5 * this.m_fontT.getHeight() + this.getFontSize();
	}

	public int getDiaWndSize()
	{
		// Counts the whole font-size rows that fit between that Y and one font size above the
		// frame bottom. For example, a frame height of 600 with a line height and font size of 16
		// gives (600 - 96 - 16) / 16 = 30.
		return (Frame.getHeight() - this.getDiaDatWndY() - this.getFontSize()) / this.getFontSize();
	}

	public int toFormDiaIdx(int n)
	{
		// Every index passes through unchanged except 4, which becomes 6 when isPlugin(15) returns
		// 0.
		int idx = n;
		if (this.isPlugin(15) == 0 && idx == 4)
		{
			idx = 6;
		}
		return idx;
	}

	/// <summary>
	/// Moves m_iDiaPos over 144 slots in steps of m_iDiaPS and also forwards up/down and wheel
	/// input to iWnd. Returns the window's m_ia2Pos + 1 on accept and its negative on cancel, so 0
	/// always means no decision.
	/// </summary>
	public int checkDiaKey(int iWnd)
	{
		if ((MainCanvas.m_sbaKey[2] & 3) != 0)
		{
			// With a step above 1, a move that would fall below m_iDiaPF is undone, so the
			// position never goes before m_iDiaPF.
			this.m_iDiaPos -= this.m_iDiaPS;
			if (this.m_iDiaPS > 1 && this.m_iDiaPos < this.m_iDiaPF)
			{
				this.m_iDiaPos += this.m_iDiaPS;
			}
			// A range run back past midnight moves its start a day on, so it stays the upper end.
			if (this.m_iDiaPS == 1 && this.m_iDiaPos < 0)
			{
				this.m_iDiaPos = 143;
				this.m_iDiaPF += this.m_iDiaPF >= 0 ? 144 : 0;
			}
			this.m_bRepaint = 1;
		}
		if ((MainCanvas.m_sbaKey[3] & 3) != 0)
		{
			// With m_iDiaPF = -1 only the exact value 144 wraps to 0. The next two checks undo a
			// move that would put the position 144 or more slots past m_iDiaPF. For example,
			// m_iDiaPF = 10 with a step of 1 stops at 153.
			this.m_iDiaPos += this.m_iDiaPS;
			if (this.m_iDiaPF == -1 && this.m_iDiaPos == 144)
			{
				this.m_iDiaPos = 0;
			}
			if (this.m_iDiaPS > 1 && this.m_iDiaPF != -1 && this.m_iDiaPF <= this.m_iDiaPos - 144)
			{
				this.m_iDiaPos -= this.m_iDiaPS;
			}
			if (this.m_iDiaPF >= 0 && this.m_iDiaPF + 143 < this.m_iDiaPos)
			{
				this.m_iDiaPos -= this.m_iDiaPS;
			}
			this.m_bRepaint = 1;
		}
		if (this.m_bMouseMove != 0)
		{
			int mousePos = this.getDiaPos_Mouse();
			if (mousePos >= 0)
			{
				// The jump to the mouse slot is truncated to a whole number of steps toward zero.
				// For example, a position of 20, a mouse slot of 27 and a step of 6 give a delta
				// of 7, rounded to 6, landing at 26.
				int delta = mousePos - this.m_iDiaPos;
				delta = delta / this.m_iDiaPS * this.m_iDiaPS;
				this.m_iDiaPos += delta;
				this.m_bRepaint = 1;
			}
		}
		if (MainCanvas.m_sbaKey[1] == 1)
		{
			TUWnd2.cmdDown(iWnd);
			this.m_bRepaint = 1;
		}
		if (MainCanvas.m_sbaKey[0] == 1)
		{
			TUWnd2.cmdUp(iWnd);
			this.m_bRepaint = 1;
		}
		while (this.m_iMouseWheel > 0)
		{
			this.m_iMouseWheel--;
			TUWnd2.cmdUp(iWnd);
			this.m_bRepaint = 1;
		}
		while (this.m_iMouseWheel < 0)
		{
			this.m_iMouseWheel++;
			TUWnd2.cmdDown(iWnd);
			this.m_bRepaint = 1;
		}
		int result;
		if (MainCanvas.m_sbaKey[4] == 1 || this.isMouseClickL() != 0)
		{
			// Setting m_bMouseClick makes later isMouseClickL calls return 0 for the same click.
			// When cmdSet reports nonzero, the click ends with 0 instead of a result.
			if (this.isMouseClickL() != 0)
			{
				this.m_bMouseClick = 1;
				if (TUWnd2.cmdSet(iWnd, this.m_iMouseY, this.m_iMouseX) != 0)
				{
					this.m_bRepaint = 1;
					return 0;
				}
			}
			result = TUWnd2.m_ia2Pos[iWnd] + 1;
		}
		else if (MainCanvas.m_sbaKey[5] == 1 || this.m_iMouseR == 1)
		{
			result = -TUWnd2.m_ia2Pos[iWnd] - 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Maps the mouse to a slot in a 72-column grid whose origin is three cells right and one font
	/// line plus one cell down from the window's corner. Rows 3 to 9 are a gap, and anything
	/// outside the grid returns -1.
	/// </summary>
	public int getDiaPos_Mouse()
	{
		int top = TUWnd.m_iaY[this.m_iWndDiaM] + this.m_fontS.getHeight() + this.m_iDiaSizeY;
		int left = TUWnd.m_iaX[this.m_iWndDiaM] + this.m_iDiaSizeX * 3;
		int row = (this.m_iMouseY - top) / this.m_iDiaSizeY;
		int col = (this.m_iMouseX - left) / this.m_iDiaSizeX;
		int result;
		if (col < 0 || col >= 72)
		{
			result = -1;
		}
		else if (row < 0 || row > 12)
		{
			result = -1;
		}
		else if (row > 2 && row < 10)
		{
			result = -1;
		}
		else
		{
			// row / 10 is 0 for rows 0 to 2 and 1 for rows 10 to 12, so the result is 0..143. For
			// example, row 11 and column 5 give 72 + 5 = 77, and rows 1 and 2 give the same slots
			// as row 0.
			result = row / 10 * 72 + col;
		}
		return result;
	}

	public byte isMouseClickL()
	{
		byte result;
		// A click counts only when m_iMouseL is -1, no handler has yet claimed the click through
		// m_bMouseClick, and the pointer still sits exactly at m_iMouseLY and m_iMouseLX. Any
		// movement cancels it.
		if (this.m_iMouseL == -1 && this.m_bMouseClick == 0 && this.m_iMouseLY == this.m_iMouseY && this.m_iMouseLX == this.m_iMouseX)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// The same flow as checkDiaKey without the slot cursor. A mouse move is consumed by clearing
	/// m_bMouseMove before cmdSet.
	/// </summary>
	public int checkWndKey(int iWnd)
	{
		if (MainCanvas.m_sbaKey[1] == 1)
		{
			TUWnd2.cmdDown(iWnd);
			this.m_bRepaint = 1;
		}
		if (MainCanvas.m_sbaKey[0] == 1)
		{
			TUWnd2.cmdUp(iWnd);
			this.m_bRepaint = 1;
		}
		if (this.m_bMouseMove != 0)
		{
			this.m_bMouseMove = 0;
			if (TUWnd2.cmdSet(iWnd, this.m_iMouseY, this.m_iMouseX) != 0)
			{
				this.m_bRepaint = 1;
			}
		}
		while (this.m_iMouseWheel > 0)
		{
			this.m_iMouseWheel--;
			TUWnd2.cmdUp(iWnd);
			this.m_bRepaint = 1;
		}
		while (this.m_iMouseWheel < 0)
		{
			this.m_iMouseWheel++;
			TUWnd2.cmdDown(iWnd);
			this.m_bRepaint = 1;
		}
		int result;
		if (MainCanvas.m_sbaKey[4] == 1 || this.isMouseClickL() != 0)
		{
			if (this.isMouseClickL() != 0)
			{
				this.m_bMouseClick = 1;
				if (TUWnd2.cmdSet(iWnd, this.m_iMouseY, this.m_iMouseX) != 0)
				{
					this.m_bRepaint = 1;
					return 0;
				}
			}
			result = TUWnd2.m_ia2Pos[iWnd] + 1;
		}
		else if (MainCanvas.m_sbaKey[5] == 1 || this.m_iMouseR == 1)
		{
			result = -TUWnd2.m_ia2Pos[iWnd] - 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// m_iYesNoY is 0 while focus is on the two buttons of m_iWndYesNo, and -1 or -2 while it is on
	/// the extra rows of iWnd at text index m_iYesNoY + 6, which is 5 or 4. Moving up is allowed
	/// only when iWnd is nonzero. Moving down stops at 0.
	/// </summary>
	public int checkYesNoKey(int iWnd, int bSub)
	{
		if ((iWnd != 0 && (MainCanvas.m_sbaKey[0] & 3) != 0) || (MainCanvas.m_sbaKey[1] & 3) != 0)
		{
			// Leaving the button row undoes the swap on the chosen button and recolours the other
			// one with setTextFC. Returning to the row restores the other colour before swapping
			// the chosen button again.
			if (this.m_iYesNoY == 0)
			{
				TUWnd.swapTextColor(this.m_iWndYesNo, TUWnd2.m_ia2Pos[this.m_iWndYesNo]);
				TUWnd.setTextFC(this.m_iWndYesNo, 1 - TUWnd2.m_ia2Pos[this.m_iWndYesNo], 6710886);
			}
			else
			{
				TUWnd.swapTextColor(iWnd, this.m_iYesNoY + 6);
			}
			if ((MainCanvas.m_sbaKey[0] & 3) != 0)
			{
				if (this.m_iYesNoY > -2)
				{
					this.m_iYesNoY--;
				}
			}
			else if (this.m_iYesNoY < 0)
			{
				this.m_iYesNoY++;
			}
			if (this.m_iYesNoY == 0)
			{
				TUWnd.setTextFC(this.m_iWndYesNo, 1 - TUWnd2.m_ia2Pos[this.m_iWndYesNo], 16777215);
				TUWnd.swapTextColor(this.m_iWndYesNo, TUWnd2.m_ia2Pos[this.m_iWndYesNo]);
			}
			else
			{
				TUWnd.swapTextColor(iWnd, this.m_iYesNoY + 6);
			}
			this.m_bRepaint = 1;
		}
		// Left and right flip m_ia2Pos between 0 and 1, but only while focus is on the button row.
		if ((MainCanvas.m_sbaKey[2] & 3) != 0 || (MainCanvas.m_sbaKey[3] & 3) != 0)
		{
			if (this.m_iYesNoY == 0)
			{
				TUWnd.swapTextColor(this.m_iWndYesNo, TUWnd2.m_ia2Pos[this.m_iWndYesNo]);
				TUWnd2.m_ia2Pos[this.m_iWndYesNo] = 1 - TUWnd2.m_ia2Pos[this.m_iWndYesNo];
				TUWnd.swapTextColor(this.m_iWndYesNo, TUWnd2.m_ia2Pos[this.m_iWndYesNo]);
			}
			this.m_bRepaint = 1;
		}
		if (this.m_bMouseMove != 0)
		{
			this.m_bMouseMove = 0;
			if (iWnd != 0)
			{
				if (this.m_iYesNoY < 0)
				{
					TUWnd.swapTextColor(iWnd, this.m_iYesNoY + 6);
				}
				else
				{
					TUWnd.swapTextColor(this.m_iWndYesNo, TUWnd2.m_ia2Pos[this.m_iWndYesNo]);
				}
				// A hit on text index 4 or 5 moves focus to row -2 or -1. Any other index returns
				// focus to the buttons and takes the hovered button if there is one.
				int index = TUWnd2.searchTextIndex(iWnd, this.m_iMouseY, this.m_iMouseX);
				if (index >= 4)
				{
					this.m_iYesNoY = index - 6;
				}
				else
				{
					this.m_iYesNoY = 0;
					index = TUWnd2.searchTextIndex(this.m_iWndYesNo, this.m_iMouseY, this.m_iMouseX);
					if (index == 0)
					{
						TUWnd2.m_ia2Pos[this.m_iWndYesNo] = 0;
					}
					if (index == 1)
					{
						TUWnd2.m_ia2Pos[this.m_iWndYesNo] = 1;
					}
				}
				if (this.m_iYesNoY < 0)
				{
					TUWnd.swapTextColor(iWnd, this.m_iYesNoY + 6);
				}
				else
				{
					TUWnd.swapTextColor(this.m_iWndYesNo, TUWnd2.m_ia2Pos[this.m_iWndYesNo]);
				}
				this.m_bRepaint = 1;
			}
			else if (TUWnd2.cmdSet(this.m_iWndYesNo, this.m_iMouseY, this.m_iMouseX) != 0)
			{
				this.m_bRepaint = 1;
			}
		}
		int result;
		if (MainCanvas.m_sbaKey[4] == 1 || this.isMouseClickL() != 0)
		{
			if (this.m_iYesNoY == 0)
			{
				TUWnd.swapTextColor(this.m_iWndYesNo, TUWnd2.m_ia2Pos[this.m_iWndYesNo]);
			}
			else
			{
				// When bSub is 0, accepting on an extra row returns at once and leaves m_bYesNo
				// and the swap state as they are. With bSub set, it returns 0 unless button 0 is
				// chosen. Otherwise it resets focus to the buttons and returns 1.
				if (bSub == 0)
				{
					return TUWnd2.m_ia2Pos[this.m_iWndYesNo] + 1;
				}
				TUWnd.swapTextColor(iWnd, this.m_iYesNoY + 6);
				if (TUWnd2.m_ia2Pos[this.m_iWndYesNo] != 0)
				{
					return 0;
				}
				TUWnd.setTextFC(this.m_iWndYesNo, 1 - TUWnd2.m_ia2Pos[this.m_iWndYesNo], 16777215);
				this.m_iYesNoY = 0;
			}
			this.m_bYesNo = 0;
			result = TUWnd2.m_ia2Pos[this.m_iWndYesNo] + 1;
		}
		else if (MainCanvas.m_sbaKey[5] == 1 || this.m_iMouseR == 1)
		{
			if (this.m_iYesNoY == 0)
			{
				TUWnd.swapTextColor(this.m_iWndYesNo, TUWnd2.m_ia2Pos[this.m_iWndYesNo]);
			}
			else
			{
				TUWnd.swapTextColor(iWnd, this.m_iYesNoY + 6);
				TUWnd.setTextFC(this.m_iWndYesNo, 1 - TUWnd2.m_ia2Pos[this.m_iWndYesNo], 16777215);
				if (bSub != 0)
				{
					this.m_iYesNoY = 0;
				}
			}
			this.m_bYesNo = 0;
			// Cancel returns -(m_ia2Pos + 1), so the caller can still tell which button was
			// chosen.
			result = -TUWnd2.m_ia2Pos[this.m_iWndYesNo] - 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Walks from point F to point N in equal steps, calling changeSeaLevel with the interpolated
	/// height at each sample, then calls constructRail once. Integer division truncates every
	/// interpolated coordinate toward zero.
	/// </summary>
	public void constructMorido()
	{
		int dz = this.m_iNZ - this.m_iFZ;
		int dy = this.m_iNY - this.m_iFY;
		int dx = this.m_iNX - this.m_iFX;
		int steps;
		// The step count comes from the longer axis; e.g. dx = 100, dy = 30, m_swa[7] = 10 gives
		// 10 steps, and step 5 lands at FX + 50, FY + 15. F = N still takes one step.
		if (this.abs(dx) < this.abs(dy))
		{
			steps = this.abs(dy) / this.m_swa[7];
		}
		else
		{
			steps = this.abs(dx) / this.m_swa[7];
		}
		steps = System.Math.Max(steps, 1);
		int lastBlockY = -1;
		int lastBlockX = -1;
		int i = 0;
		while (i <= steps)
		{
			int seaLevel = this.m_iFZ + dz * i / steps;
			int y = this.m_iFY + dy * i / steps;
			int x = this.m_iFX + dx * i / steps;
			int blockY = y / this.m_swa[6];
			int blockX = x / this.m_swa[6];
			// A sample inside the same m_swa[6]-sized cell as the previous one is skipped. For
			// example, with a cell size of 32, x values of 0 to 31 share one cell. The final
			// sample is always applied so N's height is written.
			if (lastBlockY != blockY || lastBlockX != blockX || i == steps)
			{
				lastBlockY = blockY;
				lastBlockX = blockX;
				this.changeSeaLevel(seaLevel, y, x);
			}
			i++;
		}
		this.constructRail();
	}
}
