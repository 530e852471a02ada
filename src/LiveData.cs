/*
 * Keeps the latest counters and timing figures as static state shared across the program. For the
 * string counters, "-" marks a value not yet known. ResetData returns every field to its initial
 * value. CalcTimespan reads both timestamps, so they must be set before it turns their difference
 * into text such as "1d 2h 3m".
 */
namespace LiveBB {
  public class LiveData {

    /// <summary>
    /// CalcTimespan treats the difference between the two timestamps as seconds.
    /// </summary>
    private static int timestampLast = 0;
    private static int timestampNow = 0;
    private static int countPMS = 0;
    private static string countThreads = "-";
    private static string countPosts = "-";
    private static string countFavThreads = "-";
    private static string countFavPosts = "-";
    private static string timespan = "-";
    private static string errorMsg = "";

    #region Properties

    public static int TimestampLast {
      get { return timestampLast; }
      set { timestampLast = value; }
    }

    public static int TimestampNow {
      get { return timestampNow; }
      set { timestampNow = value; }
    }

    public static int CountPMS {
      get { return countPMS; }
      set { countPMS = value; }
    }

    public static string CountThreads {
      get { return countThreads; }
      set { countThreads = value; }
    }

    public static string CountPosts {
      get { return countPosts; }
      set { countPosts = value; }
    }

    public static string CountFavThreads {
      get { return countFavThreads; }
      set { countFavThreads = value; }
    }

    public static string CountFavPosts {
      get { return countFavPosts; }
      set { countFavPosts = value; }
    }

    public static string Timespan {
      get { return timespan; }
      set { timespan = value; }
    }

    public static string ErrorMsg {
      get { return errorMsg; }
      set { errorMsg = value; }
    }

    #endregion

    #region Methoden

    public static void ResetData() {
      errorMsg = "";
      timestampLast = 0;
      timestampNow = 0;
      countPMS = 0;
      countThreads = "-";
      countPosts = "-";
      countFavThreads = "-";
      countFavPosts = "-";
      timespan = "-";
    }

    public static void CalcTimespan() {
      // Example: a difference of 93784 gives 1 day, a remainder of 7384, 2 hours, a remainder of
      // 184 and 3 minutes, so the text is "1d 2h 3m". Leftover seconds are dropped.
      int seconds = timestampNow - timestampLast;
      int days = seconds / (24 * 3600);
      seconds -= days * 24 * 3600;
      int hours = seconds / 3600;
      seconds -= hours * 3600;
      int minutes = seconds / 60;
      timespan = "";
      if (days != 0) timespan = timespan + days.ToString() + "d ";
      // Hours are shown whenever days are, even at zero: 86460 gives "1d 0h 1m". Under an hour
      // only minutes appear, so 59 gives "0m". A negative difference truncates toward zero, so
      // -120 gives "-2m".
      if (days != 0 || hours != 0) timespan = timespan + hours.ToString() + "h ";
      timespan = timespan + minutes.ToString() + "m";
    }

    #endregion // Methoden

  }
}
