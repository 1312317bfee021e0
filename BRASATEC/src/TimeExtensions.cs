namespace BRASATEC
{
    /// <summary>
    /// Helper methods for TimeSpans.
    /// </summary>
    public static class TimeExtensions
    {
        /// <summary>
        /// Converts a timespan to a formatted time
        /// </summary>
        /// <param name="ts"></param>
        /// <returns></returns>
        public static string ToHourlyTimeString(this System.TimeSpan ts)
        {
            return string.Format("{0}:{1,2:D2}:{2,2:D2}", System.Math.Truncate(ts.TotalHours), ts.Minutes, ts.Seconds);
        }

        /// <summary>
        /// Outputs a friendlier timespan string
        /// </summary>
        /// <param name="ts"></param>
        /// <returns></returns>
        public static string ToFriendlyTimeString(this System.TimeSpan ts)
        {
            if (ts.TotalSeconds < 60)
            {
                return string.Format("{0} seconds", System.Convert.ToInt32(ts.TotalSeconds));
            }
            else if (ts.TotalMinutes < 60)
            {
                return string.Format("{0}:{1,2:D2}", ts.Minutes, ts.Seconds);
            }
            else
            {
                return string.Format("{0}:{1,2:D2}:{2,2:D2}", System.Math.Truncate(ts.TotalHours), ts.Minutes, ts.Seconds);
            }
        }
    }
}
