/*
 * Holds the constants and constructors of a partial business-layer class, plus helpers that move a
 * payroll period string of the form YYYYMM back one or two months or forward one month. Each
 * helper reads the year and month from the first six characters and shifts the month. It carries
 * the year over at January or December and rebuilds a six-character string with a zero-padded
 * month.
 */
using System;
using Lorrerex.DbUtil;
using ObjectLayer;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class SQLBAL : BaseBAL, EpayrollServiceLibrary.ISQLBAL
    {
        private const string separator = ",";
        private double FLTZERO = 0.00000001;

        private const string HARDCODE = "HARDCODE";
        private const string FORMULA = "FORMULA";
        private const string CUSTOMIZED = "CUSTOMIZED";

        private const string GREATER_AND_EQUAL_TO = ">=";

        private const string INCLUDE_IN = "(INCLUDE IN)";
        private const string EXCLUDE = "(EXCLUDE)";
        private const string IS_NULL = "IS NULL";
        private const string COMPLEX = "(COMPLEX)";
        private const string NULL = "NULL";
        private const string AND = "AND";

        public SQLBAL() { }
        public SQLBAL(Lorrerex.DbUtil.DbConnect dbconnect) : base(dbconnect)
        {
            zo = dbconnect;
        }

        /// <summary>
        /// Get last period
        /// </summary>
        /// <param name="P">This months period</param>
        /// <returns>Last month period</returns>
        private string GetLastPeriod(string P)
        {
            string lastPeriod = string.Empty;
            // P must have at least six characters, with digits in the year and month positions;
            // Substring throws on a shorter string and Convert.ToInt16 throws on text that is not
            // a number.
            int year = Convert.ToInt16(P.Substring(0, 4));
            int month = Convert.ToInt16(P.Substring(4, 2));

            // When the previous month has one digit, a zero is inserted before it: 202403 gives
            // 202402, 202411 gives 202410, and 202401 wraps to 202312.
            if (month != 1 && (month - 1).ToString().Length == 1)
                lastPeriod = year.ToString().Trim() + "0" + (month - 1).ToString().Trim();
            else if (month != 1)
                lastPeriod = year.ToString().Trim() + (month - 1).ToString().Trim();
            else
                lastPeriod = (year - 1).ToString().Trim() + "12";

            return lastPeriod;
        }

        private string GetLastLastPeriod(string P)
        {
            string lastPeriod = string.Empty;
            int year = Convert.ToInt16(P.Substring(0, 4));
            int month = Convert.ToInt16(P.Substring(4, 2));

            // January and February wrap into the previous year, so 202402 gives 202312 and 202401
            // gives 202311; otherwise 202405 gives 202403 through the padded branch.
            if (month == 2)
                lastPeriod = (year - 1).ToString().Trim() + "12";
            else if (month == 1)
                lastPeriod = (year - 1).ToString().Trim() + "11";
            else if ((month - 2).ToString().Length == 1)
                lastPeriod = year.ToString().Trim() + "0" + (month - 2).ToString().Trim();
            else
                lastPeriod = year.ToString().Trim() + (month - 2).ToString().Trim();

            return lastPeriod;
        }

        /// <summary>
        /// Get Next period
        /// </summary>
        /// <param name="P">This the current period</param>
        /// <returns>Next Period</returns>
        private string GetNextPeriod(string P)
        {
            string nextPeriod = string.Empty;
            int year = Convert.ToInt16(P.Substring(0, 4));
            int month = Convert.ToInt16(P.Substring(4, 2));

            // December rolls to January of the next year, so 202412 gives 202501; 202408 gives
            // 202409 with padding, and 202410 gives 202411.
            if (month + 1 == 13)
                nextPeriod = (year + 1).ToString().Trim() + "01";
            else if ((month + 1).ToString().Length == 1)
                nextPeriod = year.ToString().Trim() + "0" + (month + 1).ToString().Trim();
            else
                nextPeriod = year.ToString().Trim() + (month + 1).ToString().Trim();

            return nextPeriod;
        }
    }
}
