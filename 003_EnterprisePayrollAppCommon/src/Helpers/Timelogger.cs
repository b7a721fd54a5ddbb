using System.Diagnostics;

namespace Enterprise.PayrollApp.Common.Helpers
{
    /// <summary>
    /// Accumulates the time of each Start/Stop pair into a running total; the last lap is kept
    /// separately.
    /// </summary>
    public class Timelogger
    {
        protected Stopwatch stopwatch = new Stopwatch();
        private TimeSpan stopwatchElapsed;
        private TimeSpan interval = new TimeSpan();
        public void Start()
        {
            stopwatchElapsed = new TimeSpan();
            // The stopwatch is restarted, so Elapsed covers only the current pair and each Stop
            // adds just that lap into interval.
            stopwatch.Restart();
        }

        public void Stop()
        {
            stopwatch.Stop();
            stopwatchElapsed = stopwatch.Elapsed;
            interval = interval.Add(stopwatchElapsed);
        }
        public string GetstopwatchMinutes()
        {
            return $"Total Min-Sec {stopwatchElapsed.Minutes} - {stopwatchElapsed.Seconds}";
        }
        public string GetTotalMinutes()
        {
            // Shows only the hours component, so totals of a day or more lose the days.
            return $"Total Hours : {interval.Hours} Min : {interval.Minutes} Seconds : {interval.Seconds}";
        }


    }
}
