/*
 * Runs the simulation from Game.play, which hands back a game that has finished its pre-run. The
 * tests check how nextFrame moves the clock m_la[0], how keys stop time and step the speed in
 * m_sba[3], and how day, month and year ends close the period counters in m_sdwa, Station and
 * Train.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[Collection("game")]
public class SimTests
  {
    /// <summary>
    /// Reads row i of window w: TUWnd gives the text index, and TUW_Text.m_sa holds the string.
    /// </summary>
    static string row(int w, int i)
      {
      return TUW_Text.m_sa[TUWnd.getText(w, i)].ToString();
      }

    [Fact]
    public void PreRunEndsOnTheStartDayAndPlayRunsTrainsPeopleTownsAndBooks()
      {
      MainCanvas mc = Game.play();
      Assert.Equal(7808400000, mc.m_la[0]);
      Assert.Equal(100000, mc.m_la[1]);
      // The pre-run crossed two month ends: March's passengers are last month's.
      Assert.True(Station.m_PLM.Max() > 0);
      mc.m_sba[3] = 16;
      int p = Station.m_PTM.Sum();
      Game.tick(mc, 100);
      // This bound matches a tick that moves the clock 2^(speed-1) * 40 ms: speed 16 gives 32768 *
      // 40 per tick, and speed 3 in the next test gives 4 * 40.
      Assert.True(mc.m_la[0] - 7808400000 >= 100L * 32768 * 40);
      Assert.True(Station.m_PTM.Sum() > p);
      Assert.True(mc.m_iSumHouseLv > 0 && mc.m_iSumOfficeLv > 0);
      Assert.True(mc.m_sdwa[3] > 0 && mc.m_sdwa[9] > 0);
      Assert.NotEqual(100000, mc.m_la[1]);
      }

    [Fact]
    public void KeysStopTimeAndStepTheSpeedWithinItsBounds()
      {
      MainCanvas mc = Game.play();
      Game.press(mc, Keys.F1);
      long t = mc.m_la[0];
      Game.tick(mc, 5);
      // With time stopped, a normal frame returns 0 and leaves the clock where it was.
      Assert.Equal(0, mc.nextFrame(100, 0));
      Assert.Equal(t, mc.m_la[0]);
      // The pre-run ignores the stop.
      Assert.Equal(100, mc.nextFrame(100, 1));
      // 100 ms advances the clock 4000 here, a factor of 40; the same factor makes 90000 one hour
      // in the period test.
      Assert.Equal(t + 4000, mc.m_la[0]);
      Game.press(mc, Keys.F1);
      for (int i = 0; i < 10; i++)
        Game.press(mc, Keys.F3);
      // Ten F3 presses stop at getMaxSpeed, and twenty F2 presses stop at 1, so the speed stays
      // within its bounds.
      Assert.Equal(mc.getMaxSpeed(), mc.m_sba[3]);
      for (int i = 0; i < 20; i++)
        Game.press(mc, Keys.F2);
      Assert.Equal(1, mc.m_sba[3]);
      Game.press(mc, Keys.F3);
      Game.press(mc, Keys.F3);
      t = mc.m_la[0];
      Game.tick(mc);
      Assert.Equal(t + 4 * 40, mc.m_la[0]);
      }

    [Fact]
    public void BalanceWindowsFollowPlay()
      {
      MainCanvas mc = Game.play();
      string inc = row(mc.m_iWndIncome, 1), exp = row(mc.m_iWndAccount, 1);
      mc.m_sba[3] = 12;
      Game.tick(mc, 100);
      J_String s = null;
      // The income row must show today's figure in slot 0, formatted by LongToFundString to width
      // 13.
      mc.LongToFundString(ref s, mc.m_sdwa[0], 13);
      Assert.Equal("Today     " + s, row(mc.m_iWndIncome, 1));
      Assert.NotEqual(inc, row(mc.m_iWndIncome, 1));
      Assert.NotEqual(exp, row(mc.m_iWndAccount, 1));
      mc.LongToFundString(ref s, mc.getAssets(), 13);
      Assert.Equal("Total     " + s, row(mc.m_iWndAssets, 5));
      }

    [Fact]
    public void PeriodsCloseAtDayMonthAndYearEndAndRunningCostSettles()
      {
      MainCanvas mc = Game.play();
      mc.m_la[0] = (long)(new DateTime(1970, 12, 31, 23, 0, 0) - new DateTime(1970, 1, 1)).TotalMilliseconds;
      mc.putDT();
      mc.m_sdwa[2] = 500;
      mc.m_sdwa[8] = 300;
      Train.m_IncomeY[0] = 7;
      // 90000 * 40 = 3,600,000 ms, one hour, so this frame crosses midnight from 23:00 on 31
      // December into 1971.
      mc.nextFrame(90000, 1);
      Assert.Equal(1971, mc.m_iBeforeYear);
      Assert.Equal(new[] { 0, 0, 0 }, new[] { mc.m_sdwa[0], mc.m_sdwa[1], mc.m_sdwa[2] });
      Assert.Equal(new[] { 0, 0, 0 }, new[] { mc.m_sdwa[6], mc.m_sdwa[7], mc.m_sdwa[8] });
      // The closed year's 500 and 300 from slots 2 and 8 carry into slots 5 and 11.
      Assert.True(mc.m_sdwa[5] >= 500 && mc.m_sdwa[11] >= 300);
      Assert.Equal(0, Train.m_IncomeY[0]);
      Assert.Equal(0, Station.m_PTM.Sum());
      Assert.Equal(1, mc.m_bAccount);
      // A day end inside the month keeps the month's figures.
      mc.m_sdwa[1] = 400;
      // 24 hours later the day is 2: the day counter resets, but the month counter is still at
      // least 400.
      mc.nextFrame(24 * 90000, 1);
      Assert.Equal(2, mc.m_iBeforeDay);
      Assert.Equal(0, mc.m_sdwa[0]);
      Assert.True(mc.m_sdwa[1] >= 400);
      long f = mc.m_la[1];
      int e = mc.m_sdwa[6];
      // With 3 units plus 5 pending, one frame charges 3 from the fund into m_sdwa[6] and keeps
      // the remainder below one unit.
      mc.m_la[2] = 3 * MainCanvas.COST_UNIT + 5;
      mc.nextFrame(1, 1);
      Assert.Equal(f - 3, mc.m_la[1]);
      Assert.Equal(e + 3, mc.m_sdwa[6]);
      Assert.InRange(mc.m_la[2], 5, MainCanvas.COST_UNIT - 1);
      }
  }
