/*
 * Turns a pay group's repeating day pattern into a map from each calendar date to a day weight.
 * Pattern rows are loaded by pay group, year and a counter that grows until the row count stops
 * rising. Each row's Day1–Day7 codes, plus Day8–Day10 as TotalDay allows, are flattened in order
 * into one list of weights: "F" gives 1, "H" gives 0.5, "Q" gives 0.25, and anything else gives 0.
 * Dates from startDate to endDate then take weights in turn, beginning at the index given by
 * startDate's weekday and wrapping at the end of the list. Calculate reads pay-group rows and
 * falls back to the current year; CalculateEmployeeCalendar reads per-employee rows. Both pass the
 * connection and transaction set by the second constructor.
 */
using System;
using System.Collections.Generic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Core;
using System.Data;

namespace Lorrerex.PayrollCore.BusinessLogic
{
    public class WORKINGTABLE
    {
        #region constructor
        public WORKINGTABLE()
        {
        }

        /// <summary>
        /// These are null when the parameterless constructor is used, and they are handed as-is to
        /// the data objects below.
        /// </summary>
        private IDbConnection connection;
        private IDbTransaction transaction;
        public WORKINGTABLE(IDbConnection connection, IDbTransaction transaction)
        {
            this.connection = connection;
            this.transaction = transaction;
        }
        #endregion

        /// <summary>
        /// Returns one entry per date in the inclusive range; each value is the weight of that
        /// date's slot in the repeating pattern.
        /// </summary>
        public Dictionary<DateTime, double> Calculate(string payGroup, int year, DateTime startDate, DateTime endDate, int TotalDay)
        {
            List<double> typeOfDay = new List<double>();
            // CNT is the third key passed to LoadByKey, starting at 1. iCNT holds the row count
            // seen after the previous load.
            int CNT = 1;
            int iCNT = 0;

            DateTime dtObj1 = startDate;
            Dictionary<DateTime, double> dayType = new Dictionary<DateTime, double>();
            _PAYGROUPDETAILS paygroupDetails = new _PAYGROUPDETAILS(this.transaction, this.connection);
            // This first load only checks whether the requested year has any rows; the else branch
            // handles the year with none.
            if (paygroupDetails.LoadByKey(payGroup, year, CNT)) 
            {
                // Discards the check load's rows so the counting loop below restarts from CNT = 1
                // on an empty set.
                if (paygroupDetails.RowCount > 0) paygroupDetails.ClearDataSet();
                // Loading continues with CNT = 1, 2, 3 … until LoadByKey returns false or RowCount
                // stops growing. For example, counts of 2, 4, 4 stop the loop at CNT = 3.
                while (paygroupDetails.LoadByKey(payGroup, year, CNT))
                {
                    if (paygroupDetails.RowCount <= iCNT)
                        break;
                    iCNT = paygroupDetails.RowCount;
                    CNT++;
                }
            }
            else
            {
                // With no rows for the requested year, the same counting runs against
                // DateTime.Now.Year instead.
                while (paygroupDetails.LoadByKey(payGroup, (DateTime.Now.Year), CNT))
                {
                    if (paygroupDetails.RowCount <= iCNT)
                        break;
                    iCNT = paygroupDetails.RowCount;
                    CNT++;
                }
            }
            // Moves back to the first row so the loop reads rows from the start, advancing with
            // MoveNext.
            paygroupDetails.Rewind();
            // add to vector for the different type of days
            for (int i = 0; i < paygroupDetails.RowCount; i++)
            {
                // Each row appends its weights in Day1, Day2 … order, after the previous row's.
                // Codes are trimmed and compared case-sensitively, so "f" counts as 0. For
                // example, two rows with TotalDay = 7 give 14 entries.
                if (paygroupDetails.Day1.Trim().Equals("F"))
                    typeOfDay.Add(1);
                else if (paygroupDetails.Day1.Trim().Equals("H"))
                    typeOfDay.Add(0.5);
                else if (paygroupDetails.Day1.Trim().Equals("Q"))
                    typeOfDay.Add(0.25);
                else
                    typeOfDay.Add(0);

                if (paygroupDetails.Day2.Trim().Equals("F"))
                    typeOfDay.Add(1);
                else if (paygroupDetails.Day2.Trim().Equals("H"))
                    typeOfDay.Add(0.5);
                else if (paygroupDetails.Day2.Trim().Equals("Q"))
                    typeOfDay.Add(0.25);
                else
                    typeOfDay.Add( 0);

                if (paygroupDetails.Day3.Trim().Equals("F"))
                    typeOfDay.Add(1);
                else if (paygroupDetails.Day3.Trim().Equals("H"))
                    typeOfDay.Add(0.5);
                else if (paygroupDetails.Day3.Trim().Equals("Q"))
                    typeOfDay.Add(0.25);
                else
                    typeOfDay.Add(0);

                if (paygroupDetails.Day4.Trim().Equals("F"))
                    typeOfDay.Add(1);
                else if (paygroupDetails.Day4.Trim().Equals("H"))
                    typeOfDay.Add(0.5);
                else if (paygroupDetails.Day4.Trim().Equals("Q"))
                    typeOfDay.Add(0.25);
                else
                    typeOfDay.Add(0);

                if (paygroupDetails.Day5.Trim().Equals("F"))
                    typeOfDay.Add(1);
                else if (paygroupDetails.Day5.Trim().Equals("H"))
                    typeOfDay.Add(0.5);
                else if (paygroupDetails.Day5.Trim().Equals("Q"))
                    typeOfDay.Add(0.25);
                else
                    typeOfDay.Add(0);

                if (paygroupDetails.Day6.Trim().Equals("F"))
                    typeOfDay.Add(1);
                else if (paygroupDetails.Day6.Trim().Equals("H"))
                    typeOfDay.Add(0.5);
                else if (paygroupDetails.Day6.Trim().Equals("Q"))
                    typeOfDay.Add(0.25);
                else
                    typeOfDay.Add(0);

                if (paygroupDetails.Day7.Trim().Equals("F"))
                    typeOfDay.Add(1);
                else if (paygroupDetails.Day7.Trim().Equals("H"))
                    typeOfDay.Add(0.5);
                else if (paygroupDetails.Day7.Trim().Equals("Q"))
                    typeOfDay.Add(0.25);
                else
                    typeOfDay.Add(0);

                // TotalDay of 8, 9 or 10 or more appends Day8, Day8–Day9 or Day8–Day10 per row.
                // With TotalDay = 9, each row contributes 9 weights.
                if (TotalDay > 7)
                {
                    if (paygroupDetails.Day8.Trim().Equals("F"))
                        typeOfDay.Add(1);
                    else if (paygroupDetails.Day8.Trim().Equals("H"))
                        typeOfDay.Add(0.5);
                    else if (paygroupDetails.Day8.Trim().Equals("Q"))
                        typeOfDay.Add(0.25);
                    else
                        typeOfDay.Add(0);
                }

                if (TotalDay > 8)
                {
                    if (paygroupDetails.Day9.Trim().Equals("F"))
                        typeOfDay.Add(1);
                    else if (paygroupDetails.Day9.Trim().Equals("H"))
                        typeOfDay.Add(0.5);
                    else if (paygroupDetails.Day9.Trim().Equals("Q"))
                        typeOfDay.Add(0.25);
                    else
                        typeOfDay.Add(0);
                }

                if (TotalDay > 9)
                {
                    if (paygroupDetails.Day10.Trim().Equals("F"))
                        typeOfDay.Add(1);
                    else if (paygroupDetails.Day10.Trim().Equals("H"))
                        typeOfDay.Add(0.5);
                    else if (paygroupDetails.Day10.Trim().Equals("Q"))
                        typeOfDay.Add(0.25);
                    else
                        typeOfDay.Add(0);
                }

                paygroupDetails.MoveNext();
            }

            int week = 0;
            // Maps startDate's weekday to a starting index: Monday 0 through Sunday 6. A Wednesday
            // start therefore begins at typeOfDay[2], the first row's Day3 weight.
            switch (startDate.DayOfWeek.ToString().ToUpper())
            {
                case "MONDAY":
                    week = 0;
                    break;
                case "TUESDAY":
                    week = 1;
                    break;
                case "WEDNESDAY":
                    week = 2;
                    break;
                case "THURSDAY":
                    week = 3;
                    break;
                case "FRIDAY":
                    week = 4;
                    break;
                case "SATURDAY":
                    week = 5;
                    break;
                case "SUNDAY":
                    week = 6;
                    break;
            }
            
            if (dayType.Count > 0)
            {
                dayType.Clear();
            }
            dtObj1 = startDate;
            // The range includes both ends. Each step adds one day and keeps startDate's time of
            // day, so endDate must fall at or after that time to be included.
            while (dtObj1 <= endDate)
            {
                // If no pattern rows loaded, typeOfDay is empty and this lookup throws
                // ArgumentOutOfRangeException for any non-empty range. The same happens when the
                // start index is beyond the list. Dates only increase, so Add never sees a
                // duplicate key.
                dayType.Add(dtObj1, typeOfDay[week]);
                // The index wraps to 0 after the last entry. With 7 weights and a Wednesday start,
                // the indices run 2, 3, 4, 5, 6, 0, 1, 2 …
                if (week < typeOfDay.Count - 1)
                    week++;
                else
                    week = 0;
                dtObj1 = dtObj1.AddDays(1);
            }

            // Closes the data object's database access before returning the map.
            paygroupDetails.CloseDB();
            typeOfDay = null;
            paygroupDetails = null;
            return dayType;
        }

        /// <summary>
        /// Works like Calculate, but reads employee-specific rows keyed additionally by EMPNO. It
        /// has no fallback year and no separate check load: when the year has no rows for this
        /// employee, the list stays empty.
        /// </summary>
        public Dictionary<DateTime, double> CalculateEmployeeCalendar(string payGroup, int year, DateTime startDate, DateTime endDate, int TotalDay, string EMPNO)
        {
            List<double> typeOfDay = new List<double>();
            int CNT = 1;
            int iCNT = 0;

            DateTime dtObj1 = startDate;
            Dictionary<DateTime, double> dayType = new Dictionary<DateTime, double>();
            // This constructor takes the connection first and the transaction second, the reverse
            // of _PAYGROUPDETAILS above.
            _EMPLOYEEPAYGROUPDETAILS paygroupDetails = new _EMPLOYEEPAYGROUPDETAILS(connection, transaction);
            // Increments CNT until LoadByKey fails or RowCount no longer rises above the previous
            // count iCNT.
            while (paygroupDetails.LoadByKey(payGroup, year, CNT, EMPNO))
            {
                if (paygroupDetails.RowCount <= iCNT)
                    break;
                iCNT = paygroupDetails.RowCount;
                CNT++;
            }
            paygroupDetails.Rewind();
            // add to vector for the different type of days
            for (int i = 0; i < paygroupDetails.RowCount; i++)
            {
                // Weights are appended row by row with the same mapping: "F" 1, "H" 0.5, "Q" 0.25,
                // otherwise 0.
                if (paygroupDetails.Day1.Trim().Equals("F"))
                    typeOfDay.Add (1);
                else if (paygroupDetails.Day1.Trim().Equals("H"))
                    typeOfDay.Add( 0.5 );
                else if (paygroupDetails.Day1.Trim().Equals("Q"))
                    typeOfDay.Add(0.25);
                else
                    typeOfDay.Add(0);

                if (paygroupDetails.Day2.Trim().Equals("F"))
                    typeOfDay.Add(1);
                else if (paygroupDetails.Day2.Trim().Equals("H"))
                    typeOfDay.Add(0.5);
                else if (paygroupDetails.Day2.Trim().Equals("Q"))
                    typeOfDay.Add(0.25);
                else
                    typeOfDay.Add(0);

                if (paygroupDetails.Day3.Trim().Equals("F"))
                    typeOfDay.Add(1);
                else if (paygroupDetails.Day3.Trim().Equals("H"))
                    typeOfDay.Add(0.5);
                else if (paygroupDetails.Day3.Trim().Equals("Q"))
                    typeOfDay.Add(0.25);
                else
                    typeOfDay.Add(0);

                if (paygroupDetails.Day4.Trim().Equals("F"))
                    typeOfDay.Add(1);
                else if (paygroupDetails.Day4.Trim().Equals("H"))
                    typeOfDay.Add(0.5);
                else if (paygroupDetails.Day4.Trim().Equals("Q"))
                    typeOfDay.Add(0.25);
                else
                    typeOfDay.Add(0);

                if (paygroupDetails.Day5.Trim().Equals("F"))
                    typeOfDay.Add(1);
                else if (paygroupDetails.Day5.Trim().Equals("H"))
                    typeOfDay.Add(0.5);
                else if (paygroupDetails.Day5.Trim().Equals("Q"))
                    typeOfDay.Add(0.25);
                else
                    typeOfDay.Add(0);

                if (paygroupDetails.Day6.Trim().Equals("F"))
                    typeOfDay.Add(1);
                else if (paygroupDetails.Day6.Trim().Equals("H"))
                    typeOfDay.Add(0.5);
                else if (paygroupDetails.Day6.Trim().Equals("Q"))
                    typeOfDay.Add(0.25);
                else
                    typeOfDay.Add(0);

                if (paygroupDetails.Day7.Trim().Equals("F"))
                    typeOfDay.Add(1);
                else if (paygroupDetails.Day7.Trim().Equals("H"))
                    typeOfDay.Add(0.5);
                else if (paygroupDetails.Day7.Trim().Equals("Q"))
                    typeOfDay.Add(0.25);
                else
                    typeOfDay.Add(0);

                // Day8 is read only when TotalDay is above 7, Day9 above 8 and Day10 above 9, so
                // the pattern length per row is between 7 and 10.
                if (TotalDay > 7)
                {
                    if (paygroupDetails.Day8.Trim().Equals("F"))
                        typeOfDay.Add(1);
                    else if (paygroupDetails.Day8.Trim().Equals("H"))
                        typeOfDay.Add(0.5);
                    else if (paygroupDetails.Day8.Trim().Equals("Q"))
                        typeOfDay.Add(0.25);
                    else
                        typeOfDay.Add(0);
                }

                if (TotalDay > 8)
                {
                    if (paygroupDetails.Day9.Trim().Equals("F"))
                        typeOfDay.Add(1);
                    else if (paygroupDetails.Day9.Trim().Equals("H"))
                        typeOfDay.Add(0.5);
                    else if (paygroupDetails.Day9.Trim().Equals("Q"))
                        typeOfDay.Add(0.25);
                    else
                        typeOfDay.Add(0);
                }

                if (TotalDay > 9)
                {
                    if (paygroupDetails.Day10.Trim().Equals("F"))
                        typeOfDay.Add(1);
                    else if (paygroupDetails.Day10.Trim().Equals("H"))
                        typeOfDay.Add(0.5);
                    else if (paygroupDetails.Day10.Trim().Equals("Q"))
                        typeOfDay.Add(0.25);
                    else
                        typeOfDay.Add(0);
                }

                paygroupDetails.MoveNext();
            }

            int week = 0;
            // Monday gives a starting index of 0 and Sunday gives 6, counted into the flattened
            // list rather than into one row.
            switch (startDate.DayOfWeek.ToString().ToUpper())
            {
                case "MONDAY":
                    week = 0;
                    break;
                case "TUESDAY":
                    week = 1;
                    break;
                case "WEDNESDAY":
                    week = 2;
                    break;
                case "THURSDAY":
                    week = 3;
                    break;
                case "FRIDAY":
                    week = 4;
                    break;
                case "SATURDAY":
                    week = 5;
                    break;
                case "SUNDAY":
                    week = 6;
                    break;
            }

            if (dayType.Count > 0)
            {
                dayType.Clear();
            }
            dtObj1 = startDate;
            while (dtObj1 <= endDate)
            {
                // An empty weight list makes this throw ArgumentOutOfRangeException as soon as
                // startDate is not after endDate.
                dayType.Add(dtObj1, typeOfDay[week]);
                // Wraps to index 0 after the last weight, so the pattern repeats across the range.
                if (week < typeOfDay.Count - 1)
                    week++;
                else
                    week = 0;
                dtObj1 = dtObj1.AddDays(1);
            }

            paygroupDetails.CloseDB();
            typeOfDay = null;
            paygroupDetails = null;
            return dayType;
        }
    }
}
