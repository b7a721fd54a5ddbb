/*
 * Static helpers for payroll inputs: one clips an employee's service dates to an April-to-March
 * year, one sorts an identity number into a numeric type code, and one strips characters outside a
 * small allowed set.
 */
using Lorrerex.Helper.Utilities;
using System;
using System.Windows.Forms;
using Lorrerex.Misc;
using System.Security.Cryptography;
using System.Globalization;
using System.Text.RegularExpressions;
using Lorrerex.Helper;

namespace IEpayroll.Common
{
    public class Function
    {
        /// <summary>
        /// For period year Y the window runs from April 1 of Y-1 to March 31 of Y; the later of the
        /// hire date and the window start becomes startDate, and the earlier of the termination
        /// date and the window end becomes endDate, each formatted by Converter.PeriodDate for the
        /// country.
        /// </summary>
        public static void GetEmployeeStartEndDate(string period, string country, string hiredDate
            , string terminationDate, ref string startDate, ref string endDate)
        {
            int year = Converter.PeriodToYear(period);
            int prevYear = Converter.PeriodToYear(period) - 1;
            DateTime periodEdate = DateTime.ParseExact(year.ToString() + "-03-31", "yyyy-MM-dd", CultureInfo.InvariantCulture);
            DateTime periodSdate = DateTime.ParseExact(prevYear.ToString() + "-04-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);

            // A hire exactly on the window start takes the else branch, which yields the same
            // date; both date strings are parsed with the current culture.
            if (DateTime.Parse(hiredDate) > periodSdate)
                startDate = Converter.PeriodDate(country, DateTime.Parse(hiredDate));
            else
                startDate = Converter.PeriodDate(country, periodSdate); 
            // A null or empty terminationDate leaves the window end as endDate.
            if (!string.IsNullOrEmpty(terminationDate)
                && DateTime.Parse(terminationDate) < periodEdate)
                endDate = Converter.PeriodDate(country, DateTime.Parse(terminationDate));
            else
                endDate = Converter.PeriodDate(country, periodEdate);
        }

        /// <summary>
        /// Checks run in order and the first hit wins: first letter S or T in either case gives
        /// "1", G or F gives "2", an 8-character value ending in upper-case C gives "3", a
        /// 10-character one ending in C gives "4"; e.g. "ab12345C" gives "3". Any other non-empty
        /// value ends as "6", and only an empty string returns "".
        /// </summary>
        public static string GetIDType(string sNric)
        {
            string sResult   = "";
            string sNricType = "";
            if(sNric != string.Empty)
            {
                sNricType = sNric.Substring(0,1).ToUpper(); //First Letter is S or T, NRIC, National Registration Identity Card
                if(sNricType=="S" || sNricType == "T") 
                {
                    return sResult = "1";
                }

                if (sNricType == "G" || sNricType == "F")   //First Letter is G or F, FIN, Foreign Identification Number 
                {
                    return sResult = "2";
                }

                if (sNric.Length ==8)
                {
                    sNricType = sNric.Substring(7, 1);
                    if(sNricType == "C")                    //C
                    {
                        return sResult = "3";
                    }
                }
                
                if(sNric.Length ==10 )
                {
                    sNricType = sNric.Substring(9, 1);
                    if (sNricType == "C")                    //C
                    {
                        return sResult = "4";
                    }
                }

                // sResult is still empty whenever this line is reached, so every 8- or
                // 10-character value not matched above returns "6".
                if ((sNric.Length == 8 || sNric.Length == 10) && sResult == string.Empty )
                    return sResult = "6";                    //Others, but can't recognize result with S or T or G or F 
                
                if (sNric.Length != 8 )
                    return sResult = "6";                    //Others, but length is not 8

            }
            return sResult;
        }

        /// <summary>
        /// Each character that is not an ASCII letter, digit, dot or underscore is replaced one for
        /// one; e.g. "a-b c" with "_" becomes "a_b_c".
        /// </summary>
        public static string RemoveSpecialChars(string input, string replacement)
        {
            return Regex.Replace(input, "[^0-9a-zA-Z\\._]", replacement);
        }
    }
}
