using System;
using System.Collections.Generic;
using System.Globalization;

namespace Lorrerex.PayrollCore.Lib
{
    /// <summary>
    /// Date formatting and parsing follow the "DateFormat" app setting, which is read once per
    /// instance.
    /// </summary>
    public class Library
    {
        private string _DATEFORMAT;
        public string DATEFORMAT
        {
            get { return _DATEFORMAT; }
        }
        private double FLTZERO = 0.00000001;
        DateTime date = DateTime.Now;

        public Library()
        {
            // Throws when the "DateFormat" key is missing, because the null setting is
            // dereferenced.
            _DATEFORMAT = System.Configuration.ConfigurationManager.AppSettings["DateFormat"].ToString();
        }

        /// <summary>
        /// Counts calendar month boundaries only and ignores days. For example, 31 Jan to 1 Feb
        /// gives 1. The argument order does not matter.
        /// </summary>
        public int MonthDateDiff(DateTime Date1, DateTime Date2)
        {
            DateTime dt;
            int Result = 0;

            // Ensure that Date1 is the earlier date
            if (Date1 > Date2)
            {
                dt = Date1;
                Date1 = Date2;
                Date2 = dt;
            }

            int Year1, Month1, Day1, Year2, Month2, Day2;
            // Calculate differences between the bits
            Year1 = Date1.Year;
            Month1 = Date1.Month;
            Day1 = Date1.Day;

            Year2 = Date2.Year;
            Month2 = Date2.Month;
            Day2 = Date2.Day;
            
            Result = Year2 * 12 + Month2 - (Year1 * 12 + Month1);
            return Result;

        }

        public decimal Frac(double VALUE)
        //Returns the fractional part of a number.
        {
            // Uses floor, so negatives give the distance above the lower integer. For example,
            // -1.25 gives 0.75.
            return VALUE != 0 ? Convert.ToDecimal(VALUE - Math.Floor(VALUE)) : 0;
        }

        public int monthDifference(DateTime startDate, DateTime endDate)
        {
            int monthDiff = (12 * (startDate.Year - endDate.Year)) + startDate.Month - endDate.Month;
            // Counts both end months, so the same month gives 1 and Jan to Mar gives 3.
            return Math.Abs(monthDiff + 1);
        }

        /// <summary>
        /// Period strings are "yyyyMM". For example, "202401" gives "202312" and "202410" gives
        /// "202409".
        /// </summary>
        public string GetLastPeriod(string sPeriod)
        {
            string sPrevPeriod = "";
            if ((int.Parse(sPeriod.Substring(4, 2))) - 1 == 0)
                sPrevPeriod = (int.Parse(sPeriod.Substring(0, 4)) - 1).ToString() + "12";
            else if ((int.Parse(sPeriod.Substring(4, 2))) - 1 < 10)
                sPrevPeriod = sPeriod.Substring(0, 4) + "0" + (int.Parse(sPeriod.Substring(4, 2)) - 1).ToString();
            else
                sPrevPeriod = sPeriod.Substring(0, 4) + (int.Parse(sPeriod.Substring(4, 2)) - 1).ToString();
            return sPrevPeriod;
        }

        public int GetYear(string sPeriod)
        {
            return int.Parse(sPeriod.Substring(0, 4));
        }

        public int DaysPerMonth(int AYear, int AMonth)
        //Returns the total number of days in a month.
        {
            int Result = 0;
            int[] DaysPerMonthTable = new int[] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            Result = DaysPerMonthTable[AMonth - 1];
            // Gregorian leap rule: every fourth year, except centuries that are not divisible by
            // 400.
            if ((AMonth == 2) && ((((AYear % 4) == 0) && ((AYear % 100) != 0)) || ((AYear % 400) == 0))) ++Result;
            return Result;
        }

        //round only 2 digits
        public double FltRoundWithHelper(double P, int deci)
        {
            long MULTIPLIER = 0;
            double HELPER = 0;
            string rounddg = "";
            // IntPow10 returns int, so deci above 9 overflows.
            MULTIPLIER = IntPow10(deci);
            if (P < 0)
                HELPER = .5;
            HELPER = .5;
            double result = (P * MULTIPLIER + HELPER);
            // decimal.ToInt32 truncates toward zero, so after adding 0.5 a positive value rounds
            // half up. For example, 2.345 with deci 2 becomes 234.5 + 0.5 = 235, which gives 2.35.
            result = System.Convert.ToDouble(decimal.ToInt32(Convert.ToDecimal(result)));
            result = result / MULTIPLIER;
            return result;
        }

        public double FltRound(double P, int Decimals)
        //Rounds float with Decimals.
        {
            long Multiplier;
            double HELPER, I;
            string rounddg;
            long temp;
            string sformat = "0";
            if (Decimals > 0)
            {
                sformat += ".";
                sformat.PadRight(Decimals, '0');
            }
            Multiplier = IntPow10(Decimals);

            I = P * Multiplier;
            // Splits the scaled value into a whole part and a fraction; the fraction decides
            // whether to round up or down.
            temp = Convert.ToInt64(Math.Floor(I));

            HELPER = I - temp;
            // The fraction is formatted with sformat before it is compared with 0.5, so the test
            // uses its formatted value.
            HELPER = Convert.ToDouble(String.Format("{0:" + sformat + "}", HELPER));
            rounddg = String.Format("{0:" + sformat + "}", I);

            if (HELPER >= 0.5)
                I = Math.Ceiling(double.Parse(rounddg));
            else
                I = Math.Floor(double.Parse(rounddg));

            I /= Multiplier;
            // Values within 1e-8 of zero are returned as exact 0, which removes -0 and tiny
            // leftovers.
            if (FltEqualZero(I))
                I = 0;
            return I;
        }

        public double FormatTrim(double P, int Decimals)
        //Rounds float with Decimals.
        {
            // Throws OverflowException once P * 10^Decimals leaves int range.
            long Multiplier = IntPow10(Decimals);
            double I = P * Multiplier;
            double Rounder;
            int temp = Convert.ToInt32(Math.Floor(I));
            Rounder = I - temp;
            double a;
            if (Multiplier > 0)
                a = (I - Rounder) / Multiplier;
            else
                a = 0;
            double HELPER = a - Convert.ToInt32(Math.Floor(a));

            if (HELPER >= 0.5)
                I = Math.Ceiling(a);
            else
                I = Math.Floor(a);

            if (FltEqualZero(I))
                I = 0;
            return I;
        }

        public double FormatFloat(double Val, string Format)
        //Formats a double according to the Format specifier.
        {
            string format = String.Format("{0:" + Format + "}", Val);
            // The formatted text is parsed back with the current culture, so Format must produce
            // digits that culture reads as a number.
            return double.Parse(format);
        }

        public string FormatString(double Val, string Format)
        //Formats a double according to the Format specifier.
        {
            string format = String.Format("{0:" + Format + "}", Val);
            return format;
        }

        public int IntPow10(int Exponent)
        //Returns a * 10x
        {
            return IntPow(10, Exponent);
        }

        public int IntPow(int Base, int Expo)
        //Retuns Base Power by Exponent.
        {
            int Result = 0, Counter = 0;
            Result = 1;
            // Zero or negative exponents give 1.
            for (Counter = 1; Counter <= Expo; Counter++)
                Result *= Base;
            return Result;
        }

        public bool FltEqualZero(double P)
        //Returns true if equal to zero.
        {
            return ((P > -FLTZERO) && (P < FLTZERO));
        }

        public int DaysInMonth(int iMonth, int iYear)
        {
            int iDays = 0;
            switch (iMonth)
            {
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    iDays = 31;
                    break;
                case 4:
                case 6:
                case 9:
                case 11:
                    iDays = 30;
                    break;
                case 2:
                    if (DateTime.IsLeapYear(iYear))
                        iDays = 29;
                    else
                        iDays = 28;
                    break;
                default:
                    iDays = 0;
                    break;
            }

            return iDays;
        }

        public string ResetDateTimeString(DateTime DATE)
        {
            string ppo;

            // Only the "MM/DD/YYYY" and "DD/MM/YYYY" settings, in any case, are recognised; any
            // other setting yields "01/01/1900".
            if (_DATEFORMAT.ToUpper().Trim() == "MM/DD/YYYY")
            {
                ppo = DATE.ToString("MM/dd/yyyy");
            }
            else if (_DATEFORMAT.ToUpper().Trim() == "DD/MM/YYYY")
            {
                ppo = DATE.ToString("dd/MM/yyyy");
            }
            else
            {
                ppo = "01/01/1900";
            }
            return ppo;
        }


        public DateTime ResetDateTime(DateTime DATE)
        {
            string sDate;
            if (_DATEFORMAT.ToUpper().Trim() == "MM/DD/YYYY")
            {
                sDate = DATE.ToString("MM/dd/yyyy");
            }
            else if (_DATEFORMAT.ToUpper().Trim() == "DD/MM/YYYY")
            {
                sDate = DATE.ToString("dd/MM/yyyy");
            }
            else
            {
                sDate = DateTime.Parse("01/01/1900").ToString();
            }
            // The text is parsed back with the current culture, so the round trip keeps the day
            // and month only when the setting matches that culture.
            return DateTime.Parse(sDate);
        }
       
        public DateTime ResetDateTime(string sdate)
        //Resets the Time to zero in a DateTime object.
        {
            DateTime Result;
            // This fallback is used only when sdate cannot be parsed, because parse errors are
            // swallowed below.
            if (_DATEFORMAT.ToUpper().Trim() == "DD/MM/YYYY")
            {
                Result = DateTime.Parse(DateTime.Today.ToString("dd/MM/yyyy"));
            }
            else if (_DATEFORMAT.ToUpper().Trim() == "MM/DD/YYYY")
            {
                Result = DateTime.Parse(DateTime.Today.ToString("MM/dd/yyyy"));
            }
            else
            {
                Result = DateTime.Parse("01/01/1900");
            }
            try
            {
                Result = DateTime.Parse(sdate);
            }
            catch
            {
            }
            return Result;
        }

        public DateTime ResetDateTime(string sMonth, string sDay, string sYear)
        //Resets the Time to zero in a DateTime object.
        {
            DateTime Result = DateTime.Now;
            if (_DATEFORMAT.ToUpper().Trim() == "DD/MM/YYYY")
            {
                // The parts are joined in the configured order and then parsed with the current
                // culture.
                Result = DateTime.Parse(sDay + "/" + sMonth + "/" + sYear);
            }
            else if (_DATEFORMAT.ToUpper().Trim() == "MM/DD/YYYY")
            {
                Result = DateTime.Parse(sMonth + "/" + sDay + "/" + sYear);
            }
            else
            {
                Result = DateTime.Parse("01/01/1900");
            }
            return Result;
        }

        public List<string> PeriodInAYear(int Year)
        {
            List<string> PeriodList = new List<string>();
            for (int i = 1; i <= 12; i++)
            {
                PeriodList.Add(Year.ToString() + i.ToString().PadLeft(2, '0'));
            }
            return PeriodList;
        }

        public List<string> PeriodInAYearLimited(int Year, int Month)
        {
            List<string> PeriodList = new List<string>();
            for (int i = 1; i <= Month; i++)
            {
                PeriodList.Add(Year.ToString() + i.ToString().PadLeft(2, '0'));
            }
            return PeriodList;
        }

        /// <summary>
        /// Lists periods from the start month to the end month inclusive. When start and end fall
        /// in the same year, the first branch runs to December and iEndMonth is not used.
        /// </summary>
        public List<string> PeriodInAYearRange(int iStartYear, int iStartMonth, int iEndYear, int iEndMonth)
        {
            List<string> PeriodList = new List<string>();
            for (int i = iStartYear; i <= iEndYear; i++)
            {
                if (i == iStartYear)
                {
                    for (int j = (iStartMonth); j <= 12; j++)
                        PeriodList.Add(i.ToString() + j.ToString().PadLeft(2, '0'));
                }
                else if (i == iEndYear)
                {
                    for (int j = 1; j <= iEndMonth; j++)
                        PeriodList.Add(i.ToString() + j.ToString().PadLeft(2, '0'));
                }
                else
                {
                    for (int j = 1; j <= 12; j++)
                        PeriodList.Add(i.ToString() + j.ToString().PadLeft(2, '0'));
                }
            }
            return PeriodList;
        }

        public List<string> PeriodInYearRange(int iStartYear, int iEndYear)
        {
            List<string> PeriodList = new List<string>();
            for (int i = iStartYear; i <= iEndYear; i++)
            {
                for (int j = 1; j <= 12; j++)
                {
                    PeriodList.Add(i.ToString() + j.ToString().PadLeft(2, '0'));
                }
            }
            return PeriodList;
        }

        public double RoundWhole(double val)
        {
            double result = 0;
            // Convert.ToInt32 rounds to even, so the remainder can be negative. For example, 2.6
            // gives WHOLE 3 and remainder -0.4, so the result is 3.
            int WHOLE = Convert.ToInt32(val);
            double REMAINDER = val - WHOLE;

            if (REMAINDER > 0)
            {
                result = WHOLE + 1;
            }
            else
            {
                result = WHOLE;
            }
            return result;
        }

        /// <summary>
        /// Whole positive values pass through unchanged; otherwise a fraction at or below .5 goes
        /// to .5 and above .5 to the next integer. For example, 2.3 gives 2.5 and 2.7 gives 3.
        /// </summary>
        public double RoundHalfMVC(double dVal)
        {
            double dResult = 0;
            if (Convert.ToInt32(dVal) > 0 && Frac(dVal) == 0)
                dResult = dVal;
            else if (Frac(dVal) > Convert.ToDecimal(0.5))
                dResult = Math.Floor(dVal) + 1;
            else
                dResult = Math.Floor(dVal) + 0.5;
            dResult = Convert.ToDouble(Convert.ToDecimal(dResult));
            return dResult;
        }

        public double RoundHalf(double val)
        {
            double result = 0;
            int WHOLE = Convert.ToInt32(val);
            double REMAINDER = val - WHOLE;
            // When val rounds to zero, the result is always 1.
            if (WHOLE == 0)
            {
                result = 1;
            }
            else if (REMAINDER >= 0.5)
            {
                result = WHOLE + 1;
            }
            else
            {
                result = WHOLE;
            }

            return result;
        }

        public double RoundHalf2(double val)
        {
            double result = 0;
            int WHOLE = Convert.ToInt32(val);
            double REMAINDER = val - WHOLE;
            if (REMAINDER >= 0.5)
            {
                result = WHOLE + 1;
            }
            else
            {
                result = WHOLE;
            }

            return result;
        }

        public double RoundUp(double val)
        {
            double result = 0;
            int WHOLE = Convert.ToInt32(val);
            double REMAINDER = val - WHOLE;
            // The remainder lies between -0.5 and 0.5, so REMAINDER*2 rounds to -1, 0 or 1 using
            // banker's rounding.
            result = WHOLE + Convert.ToInt32(REMAINDER * 2);
            return result;
        }

        public string FormatAge(DateTime start, DateTime end)
        {
            // Calculate the age.
            var Yrs = end.Year - start.Year;
            var Mnths = 0;
            var Days = 0;


            // Go back to the year the person was born in case of a leap year
            if (end < start.AddYears(Yrs) && Yrs != 0)
            {
                Yrs--;
            }

            start = start.AddYears(Yrs);
            if (start.Year == end.Year)
            {
                Mnths = end.Month - start.Month;
            }

            else
            {
                Mnths = 12 - start.Month + end.Month;
            }


            // Go back to the year the person was born in case of a leap year
            if (end < start.AddMonths(Mnths) && Mnths != 0)
            {
                Mnths--;
            }

            start = start.AddMonths(Mnths);
            Days = (end - start).Days;
            // Days is computed but not included in the returned text.
            return Yrs.ToString() + "Y " + Mnths.ToString() + "M ";
        }

        public DateTime LastDayOfThePrevMonth(DateTime DATE)
        {
            int xyear = DATE.Year;
            int xmonth = DATE.Month;

            xmonth--;
            if (xmonth == 0)
            {
                xmonth = 12;
                xyear--;
            }

            // Day-month-year parts are joined per DATEFORMAT; any parse failure or unknown setting
            // gives 1 Jan 1900.
            int xday = DaysInMonth(xmonth, xyear);

            DateTime result;
            try
            {
                if (_DATEFORMAT.ToUpper().Trim() == "DD/MM/YYYY")
                {
                    result = DateTime.Parse(xday.ToString() + "/" + xmonth.ToString() + "/" + xyear.ToString());
                }
                else if (_DATEFORMAT.ToUpper().Trim() == "MM/DD/YYYY")
                {
                    result = DateTime.Parse(xmonth.ToString() + "/" + xday.ToString() + "/" + xyear.ToString());
                }
                else
                    result = DateTime.Parse("01/01/1900");
            }
            catch
            {
                result = DateTime.Parse("01/01/1900");

            }
            return result;
        }

        public double Abs(double value)
        {
            double result = value<0?value*-1:value;
            return result;
        }
        public double CalcAge(DateTime dDate, string LogOnPeriod)
        {
            int vYear, vMonth, vDate;
            double Result = 0;
            vYear = dDate.Year;
            vMonth = dDate.Month;
            vDate = dDate.Day;

            // Whole months from dDate's month to the "yyyyMM" period, divided by 12 and rounded to
            // 2 places. For example, 24 months gives 2.00.
            Result = (int.Parse(LogOnPeriod.Substring(4, 2)) + (int.Parse(LogOnPeriod.Substring(0, 4))) * 12)
                - (vYear * 12 + vMonth);

            Result = FltRound(Result / 12, 2);
            return Result;
        }

        public bool isNumeric(string val, NumberStyles NumberStyle)
        {
            val = val.Replace(",", "");

            double Result;
            return Double.TryParse(val, NumberStyle, CultureInfo.CurrentCulture, out Result);
        }

        public string UnformattedString(double value)
        {
            string ReformattedValue = "";
            for (int i = 0; i < value.ToString().Length; i++)
            {
                ReformattedValue += value.ToString()[i].ToString();
            }
            return ReformattedValue;
        }

        public bool CheckArrayString(string[] sArray, string sElement)
        {
            bool bExist = false;
            foreach (string word in sArray)
            {
                if (word.Trim().ToUpper() == sElement.Trim().ToUpper())
                {
                    bExist = true;
                    break;
                }
            }

            return bExist;
        }

        public List<object> GetAlphaNumericSort(List<object> lsParam)
        {
            List<object> lsSortParam = new List<object>();

            return lsSortParam;
        }

        public double RTN(double aValue)
        {
            double Result = 0;
            Result = Convert.ToInt32(aValue);
            return Result;
        }

        public double RTF(double aValue)
        {
            double result = 0;
            // Truncates toward zero, so for a negative input the remainder is negative and the
            // value always rounds up.
            int WHOLE = Convert.ToInt32(Math.Truncate(aValue));
            double REMAINDER = aValue - WHOLE;

            if (REMAINDER < 0.5)
                result = WHOLE;
            else
                result = WHOLE + 1;

            return result;
        }

        public double RTF_5Cent(double aValue)
        {
            double result = 0;
            int WHOLE = Convert.ToInt32(Math.Truncate(aValue));
            double REMAINDER = aValue - WHOLE;
            REMAINDER = REMAINDER * 10;

            int tmp = Convert.ToInt32(REMAINDER);
            double tmp2 = REMAINDER - tmp;

            // Rounds the tenths digit to the nearest half-tenth, so 1.23 becomes 1.25. The tenths
            // digit was rounded first, so tmp2 lies between -0.5 and 0.5.
            if (tmp2 < 0.25)
                REMAINDER = tmp;
            else if (tmp2 < 0.75)
                REMAINDER = tmp + 0.5;
            else
                REMAINDER = tmp + 1;

            REMAINDER = REMAINDER * 0.1;

            result = WHOLE + REMAINDER;
            return result;
        }

        public double RTF_Highest5Cent(double aValue)
        {
            // Goes through the decimal string form so that binary noise in aValue does not move
            // the result.
            decimal dVal = decimal.Parse(aValue.ToString());
            decimal dRemainder = (dVal - Math.Truncate(dVal)) * 10;
            decimal dRemainderFrac = dRemainder - Math.Truncate(dRemainder);

            // Any hundredths above a 5-cent step round up. For example, 1.21 gives 1.25 and 1.26
            // gives 1.30; exact steps stay.
            if (dRemainderFrac > 0 && dRemainderFrac < 0.5M)
            {
                dRemainder = Math.Truncate(dRemainder) + 0.5M;
            }
            else if (dRemainderFrac > 0.5M)
            {
                dRemainder = Math.Truncate(dRemainder) + 1;
            }
            dRemainder = dRemainder * 0.10M;

            return double.Parse((Math.Truncate(dVal) + dRemainder).ToString());


        }

        public double RTF_Normal5Cent(double aValue)
        {
            decimal dVal = decimal.Parse(aValue.ToString());
            // Rounds to cents first, using banker's rounding, then raises to the next 5 cents.
            dVal = Math.Round(dVal, 2);
            decimal dRemainder = (dVal - Math.Truncate(dVal)) * 10;
            decimal dRemainderFrac = dRemainder - Math.Truncate(dRemainder);

            if (dRemainderFrac > 0 && dRemainderFrac < 0.5M)
            {
                dRemainder = Math.Truncate(dRemainder) + 0.5M;
            }
            else if (dRemainderFrac > 0.5M)
            {
                dRemainder = Math.Truncate(dRemainder) + 1;
            }
            dRemainder = dRemainder * 0.10M;

            return double.Parse((Math.Truncate(dVal) + dRemainder).ToString());
        }

        public double RTF_Cent_NoRounding(double aValue)
        {
            decimal dVal = decimal.Parse(aValue.ToString());
            decimal dRemainder = dVal - Math.Truncate(dVal);
            dRemainder = dRemainder * 100;
            dRemainder = Math.Truncate(dRemainder);
            // Truncates toward zero at cents. For example, 3.789 gives 3.78.
            dRemainder = dRemainder * 0.01M;
                       
            return double.Parse((Math.Truncate(dVal) + dRemainder).ToString());
        }

        public double RTH(double aValue)
        {
            decimal dVal = decimal.Parse(aValue.ToString());
            decimal dRemainder = dVal - Math.Truncate(dVal);
            if (dRemainder != 0)
            {
                return Math.Truncate(aValue) + 1;
            }
            else
            {
                return aValue;
            }
        }

        public double RTS(double aValue)
        {
            double Result = 0;
            double TempValue = 0;
            int WHOLE = 0;
            double REMAINDER = 0;

            // Above 5000 the value rounds up to a multiple of 100; otherwise to a multiple of 20.
            // For example, 5001 gives 5100 and 41 gives 60.
            if (aValue > 5000)
            {
                TempValue = aValue / 100;
                WHOLE = Convert.ToInt32(Math.Truncate(TempValue));
                REMAINDER = TempValue - WHOLE;
            }
            else
            {
                TempValue = aValue / 20;
                WHOLE = Convert.ToInt32(Math.Truncate(TempValue));
                REMAINDER = TempValue - WHOLE;
            }

            if (REMAINDER != 0)
                WHOLE++;

            if (aValue > 5000)
                Result = WHOLE * 100;
            else
                Result = WHOLE * 20;

            return Result;
        }

        public string GetPeriodDescription(string PERIOD)
        {
            string m = PERIOD.Substring(4, 2);
            string y = PERIOD.Substring(0, 4);
            if (m == "01")
                return "Jan/" + y;
            else if (m == "02")
                return "Feb/" + y;
            else if (m == "03")
                return "Mar/" + y;
            else if (m == "04")
                return "Apr/" + y;
            else if (m == "05")
                return "May/" + y;
            else if (m == "06")
                return "Jun/" + y;
            else if (m == "07")
                return "Jul/" + y;
            else if (m == "08")
                return "Aug/" + y;
            else if (m == "09")
                return "Sep/" + y;
            else if (m == "10")
                return "Oct/" + y;
            else if (m == "11")
                return "Nov/" + y;
            else if (m == "12")
                return "Dec/" + y;
            else
                return "";
        }

        /// <summary>
        /// cType selects the rounding rule applied to the fraction. Unknown codes and "F" return
        /// the input unchanged.
        /// </summary>
        public double rouding(string cType, double InputValue)
        {
            Library lib = new Library();
            double aNum = 0;
            double Whole = 0;
            double lcfloat = 0;
            double lcInt = 0;
            Whole = Convert.ToInt32(Math.Truncate(InputValue));
            aNum = InputValue - Whole;
            lcfloat = aNum;
            lcfloat *= 10;
            // aNum lies between -1 and 1, so lcFirst2Decimal, and the lcLast2Decimal derived from
            // it, do not affect any result below.
            int lcFirst2Decimal = Convert.ToInt32(aNum);
            double lcLast2Decimal = lcfloat - lcFirst2Decimal;
            double Result = 0;
            if (cType == "F")
            {
                Result = Whole + aNum;
            }
            else if (cType == "R")
            {
                Result = lib.FormatFloat(Whole + aNum, "0.00");
            }
            else if (cType == "C")
            {
                Result = Convert.ToInt32(Whole);
            }
            else if (cType == "V")
            {
                if (aNum < 0.25)
                {
                    Result = Whole + 0;
                }
                else if (aNum >= 0.25 && aNum <= 0.74)
                {
                    Result = Whole + 0.50;
                }
                else Result = Whole + 1;
            }
            else if (cType == "W")
            {
                if (aNum < 0.25)
                {
                    Result = Whole ;
                }
                else if (aNum >= 0.25 && aNum <= 0.74)
                {
                    Result = Whole + 0.50;
                }
                else Result = Whole + 1;
            }
            else if (cType == "Z") //below 0.5 no need rounding
            {
                if (aNum < 0.5)
                {
                    Result = Whole;
                }
                else if (aNum > 0.5)
                {
                    Result = Whole + 1;
                }
                else Result = Whole + 0.50;
            }
            else if (cType == "X") //0.01 - 0.5 is rounded to 0.5
            {
                if ((aNum >= 0.01) && (aNum <= 0.5))
                {
                    Result = Whole + 0.50;
                }
                else if (aNum > 0.5)
                {
                    Result = Whole + 1;
                }
                else Result = Whole;
            }
            else if (cType == "A")
            {
                if (aNum >= 0.01)
                {
                    Result = Whole + 1;
                }
                else Result = Whole ;
            }
            else if (cType == "G")
            {
                if (aNum >= 0.01 && aNum < 0.5)
                {
                    Result = Whole ;
                }
                else if (aNum >= 0.5)
                {
                    Result = Whole + 1;
                }
                else Result = Whole;
            }
            else if (cType == "L")
            {
                if (aNum >= 0.01 && aNum < 0.5)
                {
                    Result = Whole;
                }
                else if (aNum >= 0.5)
                {
                    Result = Whole + 0.50;
                }
                else Result = Whole;
            }
            else if (cType == "H")
            {
                if (aNum >= 0.01 && aNum <= 0.5)
                {
                    Result = Whole + 0.50;
                }
                else if (aNum > 0.5)
                {
                    Result = Whole + 1;
                }
                else Result = Whole;
            }
            else if (cType == "Q")  // Rouding to Quarter
            {
                if (aNum >= 0.01 && aNum <= 0.25)
                {
                    Result = Whole + 0.25;
                }
                else if (aNum > 0.25 && aNum <= 0.50)
                {
                    Result = Whole + 0.50;
                }
                else if (aNum > 0.50 && aNum <= 0.75)
                {
                    Result = Whole + 0.75;
                }
                else if (aNum > 0.75 && aNum <= 1)
                {
                    Result = Whole + 1;
                }
                else Result = Whole;
            }

            else if (cType == "S")
            {
                if (aNum >= 0.01 && aNum < 0.25)
                {
                    Result = Whole;
                }
                else if (aNum >= 0.25 && aNum <= 0.50)
                {
                    Result = Whole + 0.50;
                }
                else if (aNum > 0.50)
                {
                    Result = Whole + 1;
                }
                else Result = Whole;
            }
            else if (cType == "K")   //Roundig to half
            {
                if (aNum >= 0.01 && aNum < 0.25)
                {
                    Result = Whole;
                }
                else if (aNum >= 0.25 && aNum <= 0.75)
                {
                    Result = Whole + 0.50;
                }
                else if (aNum > 0.75 && aNum <= 1.0)
                {
                    Result = Whole + 1;
                }
                else Result = Whole;
            }
            else Result = Whole + aNum;

            return Result;
        }

    }
}
