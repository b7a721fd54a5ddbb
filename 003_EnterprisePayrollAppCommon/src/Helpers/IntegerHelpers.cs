/*
 * Shifts pay periods written as yyyyMM by whole months, one month per step, with the year wrapping
 * at December and January. CalendarDays returns the day count of the shifted month. The two
 * NextPeriod overloads return the shifted period as a yyyyMM integer, one for a plain int and one
 * for VaPayPeriod, read through its string form.
 */
using Enterprise.Payroll.Common.SG.Value_Objects;


namespace Enterprise.PayrollApp.Common.Helpers
{
    public static class IntegerHelpers
    {
        public static int CalendarDays(this VaPayPeriod period, int nTimes)
        {
            // Precondition: the string form starts with a four-digit year and a two-digit month; a
            // shorter string makes Substring throw and non-digits make Parse throw.
            int CurYear = int.Parse(period.ToString().Substring(0, 4));
            int CurMth = int.Parse(period.ToString().Substring(4, 2));
            // Zero leaves the period unchanged. Example: 202312 shifted by 2 reaches 202402, and
            // DaysInMonth returns 29 because 2024 is a leap year.
            if (nTimes > 0)
            {
                for (int i = 0; i < nTimes; i++)
                {
                    if (CurMth + 1 > 12)
                    {
                        CurYear = CurYear + 1;
                        CurMth = 1;
                    }
                    else
                    {
                        CurMth = CurMth + 1;
                    }
                }
            }
            else if (nTimes < 0)
            {
                nTimes = Math.Abs(nTimes);
                for (int i = 0; i < nTimes; i++)
                {
                    if (CurMth - 1 == 0)
                    {
                        CurYear = CurYear - 1;
                        CurMth = 12;
                    }
                    else
                    {
                        CurMth = CurMth - 1;
                    }
                }
            }
            return DateTime.DaysInMonth(CurYear, CurMth);
        }

        /// <summary>
        /// Example: 202311 with nTimes 3 steps to 202312, wraps to 202401, then reaches 202402,
        /// returned as 2024 × 100 + 2. A value of -3 walks back the same way. Zero takes the else
        /// branch with Abs(0) = 0 and returns the period unchanged.
        /// </summary>
        public static int NextPeriod(this int period, int nTimes)
        {
            int CurYear = int.Parse(period.ToString().Substring(0, 4));
            int CurMth = int.Parse(period.ToString().Substring(4, 2));
            if (nTimes > 0)
            {
                for (int i = 0; i < nTimes; i++)
                {
                    if (CurMth + 1 > 12)
                    {
                        CurYear = CurYear + 1;
                        CurMth = 1;
                    }
                    else
                    {
                        CurMth = CurMth + 1;
                    }
                }
            }
            else
            {
                nTimes = Math.Abs(nTimes);
                for (int i = 0; i < nTimes; i++)
                {
                    if (CurMth - 1 == 0)
                    {
                        CurYear = CurYear - 1;
                        CurMth = 12;
                    }
                    else
                    {
                        CurMth = CurMth - 1;
                    }
                }
            }
            return (CurYear * 100) + CurMth;
        }

        /// <summary>
        /// Same stepping as the int overload, with year and month read from the VaPayPeriod's
        /// string form.
        /// </summary>
        public static int NextPeriod(this VaPayPeriod period, int nTimes)
        {
            int CurYear = int.Parse(period.ToString().Substring(0, 4));
            int CurMth = int.Parse(period.ToString().Substring(4, 2));
            if (nTimes > 0)
            {
                for (int i = 0; i < nTimes; i++)
                {
                    if (CurMth + 1 > 12)
                    {
                        CurYear = CurYear + 1;
                        CurMth = 1;
                    }
                    else
                    {
                        CurMth = CurMth + 1;
                    }
                }
            }
            else
            {
                nTimes = Math.Abs(nTimes);
                for (int i = 0; i < nTimes; i++)
                {
                    if (CurMth - 1 == 0)
                    {
                        CurYear = CurYear - 1;
                        CurMth = 12;
                    }
                    else
                    {
                        CurMth = CurMth - 1;
                    }
                }
            }
            return (CurYear * 100) + CurMth;
        }
    }
}
