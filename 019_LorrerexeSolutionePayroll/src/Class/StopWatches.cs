using System.Collections.Generic;
using System.Diagnostics;

namespace Lorrerex.eSolution.ePayroll.Class
{
    /// <summary>
    /// Times the steps of a long process: each Snap records its label with the milliseconds since
    /// the previous snap (or since the watch was made); getResult gives the recorded lines.
    /// </summary>
    public class StopWatches
    {
        private readonly Stopwatch watch = Stopwatch.StartNew();
        private readonly List<string> result = new List<string>();
        private long lastMilliseconds;

        public void Snap(string label)
        {
            long now = watch.ElapsedMilliseconds;
            result.Add(label + " : " + (now - lastMilliseconds) + " ms");
            lastMilliseconds = now;
        }

        public List<string> getResult()
        {
            return result;
        }
    }
}
