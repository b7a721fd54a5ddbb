/*
 * Holds a pay period as a yyyyMM integer and moves it forward or back by whole months. NextPeriod
 * splits the digits into year and month, steps one month at a time with year rollover, then stores
 * the result back on the instance and returns it.
 */
using System;

namespace Enterprise.Payroll.Common.SG.Value_Objects
{
    public class VaPayPeriod
    {
        public static VaPayPeriod Set(int period)
        {
            return new() { ResultValue = period };
        }

        internal VaPayPeriod() { }

        private int ResultValue { get; set; }
        public int Value
        {
            get { return ResultValue; }
        }

        /// <summary>
        /// Mutates this instance: 202411 with nTimes 3 becomes 202502, and 202402 with nTimes -3
        /// becomes 202311. An nTimes of 0 takes the else branch, loops zero times and leaves the
        /// value unchanged.
        /// </summary>
        public int NextPeriod(int nTimes)
        {

            // The value must have at least six digits, or Substring throws. The year is taken as
            // the first four digits and the month as the next two.
            int cYear = int.Parse(ResultValue.ToString().Substring(0, 4));
            int cMonth = int.Parse(ResultValue.ToString().Substring(4, 2));
            int Period = cMonth;

            if (nTimes > 0)
                for (int i = 0; i < nTimes; i++)
                {
                    if (Period == 12)
                    {
                        cYear += 1;
                        Period = 1;
                    }
                    else
                        Period += 1;
                }
            else
            {
                nTimes = Math.Abs(nTimes);
                for (int i = 0; i < nTimes; i++)
                {
                    if (Period == 1)
                    {
                        cYear -= 1;
                        Period = 12;
                    }
                    else
                        Period -= 1;
                }
            }
            // The year times 100 plus the month rebuilds the yyyyMM form, for example 2025 * 100 +
            // 2 = 202502.
            ResultValue = (cYear * 100) + Period;

            return ResultValue;
        }

      public override string ToString()
      {
         return ResultValue.ToString();
      }
   }
}
