/// <summary>
/// The game clock's calendar, in UTC: 1 year, 2 month (1-12), 3 day of month, 4 hour,
/// 5 minute, 6 second, 7 millisecond.
/// </summary>
internal class Calendar
  {
    private System.DateTime m_dt = new System.DateTime(1970, 1, 1);

    public static Calendar getInstance()
      {
      return new Calendar();
      }

    public void setTimeInMillis(long ms)
      {
      m_dt = new System.DateTime(1970, 1, 1).AddMilliseconds(ms);
      }

    public int get(int field)
      {
      switch (field)
        {
        case 1: return m_dt.Year;
        case 2: return m_dt.Month;
        case 3: return m_dt.Day;
        case 4: return m_dt.Hour;
        case 5: return m_dt.Minute;
        case 6: return m_dt.Second;
        case 7: return m_dt.Millisecond;
        }
      return 0;
      }
  }
