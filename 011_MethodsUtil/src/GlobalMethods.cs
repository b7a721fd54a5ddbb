/*
 * Static helpers that pad text, compute an age and handle periods written as text whose first four
 * characters are the year and next two the month. getLastPeriod and getNextPeriod step such a
 * period one month back or forward, while getChinesePeriod and getLongPeriod render it as words.
 * getDaysInMonth relies on isLeapYear for February. No state is kept between calls; each method
 * works only on its arguments, and calculateAge also reads the current clock.
 */
using System;
using System.Collections.Generic;

namespace MethodsUtil{
    public static class GlobalMethods{
        /*
         * Name: getFixLengthText
         * Parameters:
         *      string src -> come text that need to be fix length
         *      int len -> fixed length of the text
         *      byte orientation -> 0 = left fill with character, 1 = right fill with character
         *      fillChar -> padding character
         * Description: This function pads a text with certain character to make it has fix length.
         */
        public static string getFixLengthText(string src, int len, byte orientation, char fillChar){
            // Length is measured after trimming but the cut is taken from the untrimmed string, so
            // leading spaces stay: ("  abcdef", 4) gives "  ab".
            if (src.Trim().Length > len){
                return src.Substring(0, len);
            } else {
                if (orientation == 0){
                    // The pad count is len minus the trimmed length, so ("ab", 5, 0, '0') gives
                    // "000ab"; the returned text is always trimmed before padding.
                    return new String(fillChar, (len - src.Trim().Length)) + src.Trim();
                } else {
                    return src.Trim() + new String(fillChar, (len - src.Trim().Length));
                }
            }
        }

        /*
         * Name: calculateAge
         * Parameters:
         *      DateTime birthdate -> Birthdate that store in DateTime variable
         * Description: This function calculate age in years.
         */
        public static int calculateAge(DateTime birthdate) {
            int nAge;

            nAge = DateTime.Now.Year - birthdate.Year;

            // One year is taken off while this year's birthday is still ahead: someone born in
            // June who is checked in May, thirty calendar years later, gets 29.
            if (DateTime.Now.Month < birthdate.Month || (DateTime.Now.Month == birthdate.Month && DateTime.Now.Day < birthdate.Day))
                nAge--;

            return nAge;
        }

        public static double checkNullToZero(string src){
            if (src == "null" || src.Trim() == "")
                return 0;
            else
                return Convert.ToDouble(src);
        }

        public static string getChinesePeriod(string sPeriod, byte type){

            string year = "", month = "";
            string sYear = sPeriod.Substring(0, 4);
            // Parsing and reprinting drops a leading zero, so month text "03" becomes "3" and
            // matches its key in aMonthChar.
            string sMonth = Convert.ToInt16(sPeriod.Substring(4,2)).ToString();
            Dictionary<string, object> aYearChar = new Dictionary<string,object>();
            Dictionary<string, object> aMonthChar = new Dictionary<string, object>();

            // Year digits map one by one, zero included, because the year is spelled digit by
            // digit rather than as a number.
            aYearChar.Add("0", "Ｏ");
            aYearChar.Add("1", "一");
            aYearChar.Add("2", "二");
            aYearChar.Add("3", "三");
            aYearChar.Add("4", "四");
            aYearChar.Add("5", "五");
            aYearChar.Add("6", "六");
            aYearChar.Add("7", "七");
            aYearChar.Add("8", "八");
            aYearChar.Add("9", "九");

            aMonthChar.Add("1", "一");
            aMonthChar.Add("2", "二");
            aMonthChar.Add("3", "三");
            aMonthChar.Add("4", "四");
            aMonthChar.Add("5", "五");
            aMonthChar.Add("6", "六");
            aMonthChar.Add("7", "七");
            aMonthChar.Add("8", "八");
            aMonthChar.Add("9", "九");
            aMonthChar.Add("10", "十");
            aMonthChar.Add("11", "十一");
            aMonthChar.Add("12", "十二");

            // Each of the four year characters is looked up on its own, so the digits 1, 0 and 9
            // render as 一, Ｏ and 九.
            for (int index = 0; index < sYear.Length; index++) {
                year = year + Convert.ToString(aYearChar[Convert.ToString(sYear[index])]);
            }
            year = year + "年";
            // A month outside 1 to 12 is not a key and the lookup throws KeyNotFoundException.
            month = month + Convert.ToString(aMonthChar[sMonth]);
            month = month + "月";

            // type 0 returns only the month, 1 only the year, 2 both; any other value falls
            // through to an empty string.
            if (type == 0)
                return month;
            else if (type == 1)
                return year;
            else if (type == 2)
                return year + month;

            return "";
        }

        public static string getLastPeriod(string sPeriod){

            // January rolls back to December of the previous year; other months are re-padded, so
            // month 10 becomes "09" through the middle branch.
            if (Convert.ToInt16(sPeriod.Substring(4, 2)) - 1 == 0) //if month = 01, return last year
                return Convert.ToString(Convert.ToInt16(sPeriod.Substring(0, 4)) - 1) + "12";
            else if (Convert.ToInt16(sPeriod.Substring(4, 2)) - 1 < 10)
                return sPeriod.Substring(0, 4) + "0" + Convert.ToString(Convert.ToInt16(sPeriod.Substring(4, 2)) - 1);
            else
                return sPeriod.Substring(0, 4) + Convert.ToString(Convert.ToInt16(sPeriod.Substring(4, 2)) - 1);
        }

        public static string getNextPeriod(string sPeriod){

            // December rolls over to month 01 of the next year; otherwise month 08 becomes "09",
            // while 09 becomes "10" through the last branch without padding.
            if (Convert.ToInt16(sPeriod.Substring(4, 2)) + 1 == 13) //if month = 12, return next year
                return Convert.ToString(Convert.ToInt16(sPeriod.Substring(0, 4)) + 1) + "01";
            else if (Convert.ToInt16(sPeriod.Substring(4, 2)) + 1 < 10)
                return sPeriod.Substring(0, 4) + "0" + Convert.ToString(Convert.ToInt16(sPeriod.Substring(4, 2)) + 1);
            else
                return sPeriod.Substring(0, 4) + Convert.ToString(Convert.ToInt16(sPeriod.Substring(4, 2)) + 1);
        }

        public static bool isLeapYear(int nYear){

            // Divisible by 4 is leap except for century years, which are leap only when divisible
            // by 400: 1900 gives false and 2000 gives true.
            if (nYear % 4 != 0)
                return false;
            else if (nYear % 100 != 0)
                return true;
            else if (nYear % 400 != 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// The day count is returned as text; a month outside 1 to 12 matches no case and the
        /// result stays "".
        /// </summary>
        public static string getDaysInMonth(int nMonth, int nYear){
            string ret = "";
            switch (nMonth){
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    ret = "31"; break;
                case 4:
                case 6:
                case 9:
                case 11:
                    ret = "30"; break;
                case 2:
                    if (isLeapYear(nYear))
                        ret = "29";
                    else
                        ret = "28";
                    break;
            }
            return ret;
        }

        public static string getLongPeriod(string sPeriod, bool fullMonthName){
            string sMonth = sPeriod.Substring(4, 2);
            string sYear = sPeriod.Substring(0, 4);

            if (!fullMonthName) {
                // A month outside 1 to 12 matches no case and keeps its numeric text, so month
                // "13" yields "13-" plus the year.
                switch (Convert.ToInt16(sMonth)) {
                    case 1: sMonth = "Jan"; break;
                    case 2: sMonth = "Feb"; break;
                    case 3: sMonth = "Mar"; break;
                    case 4: sMonth = "Apr"; break;
                    case 5: sMonth = "May"; break;
                    case 6: sMonth = "Jun"; break;
                    case 7: sMonth = "Jul"; break;
                    case 8: sMonth = "Aug"; break;
                    case 9: sMonth = "Sep"; break;
                    case 10: sMonth = "Oct"; break;
                    case 11: sMonth = "Nov"; break;
                    case 12: sMonth = "Dec"; break;
                }
            } else{
                switch (Convert.ToInt16(sMonth)){
                    case 1: sMonth = "January"; break;
                    case 2: sMonth = "February"; break;
                    case 3: sMonth = "March"; break;
                    case 4: sMonth = "April"; break;
                    case 5: sMonth = "May"; break;
                    case 6: sMonth = "June"; break;
                    case 7: sMonth = "July"; break;
                    case 8: sMonth = "August"; break;
                    case 9: sMonth = "September"; break;
                    case 10: sMonth = "October"; break;
                    case 11: sMonth = "November"; break;
                    case 12: sMonth = "December"; break;
                }
            }

            // The result has the month name first and the year after a hyphen, so month "03" in
            // short form gives "Mar-" followed by the four year characters.
            return sMonth + "-" + sYear;
        }

        public static string nextChar(string curChar){
            // Convert.ToChar needs a string of exactly one character; the result is the next
            // UTF-16 code unit, so "a" gives "b" and "z" gives "{".
            return Convert.ToString((char)(Convert.ToChar(curChar) + 1));
        }
    }
}
