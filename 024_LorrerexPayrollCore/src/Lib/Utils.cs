using System;
using System.Collections.Generic;

namespace Lorrerex.PayrollCore.Lib
{
    /// <summary>
    /// Static counterparts of Library helpers that do not depend on the DateFormat setting.
    /// </summary>
    public static class Utils
    {
        private static double FLTZERO = 0.00000001;

        public static int MonthDateDiff(DateTime Date1, DateTime Date2)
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

        public static string GetLastPeriod(string sPeriod)
        {
            string sPrevPeriod="";
            if ((int.Parse(sPeriod.Substring(4, 2))) - 1 == 0)
                sPrevPeriod = (int.Parse(sPeriod.Substring(0, 4)) - 1).ToString() + "12";
            else if ((int.Parse(sPeriod.Substring(4, 2))) - 1 < 10)
                sPrevPeriod = sPeriod.Substring(0, 4) + "0" + (int.Parse(sPeriod.Substring(4, 2)) - 1).ToString();
            else
                sPrevPeriod = sPeriod.Substring(0, 4) + (int.Parse(sPeriod.Substring(4, 2)) - 1).ToString();

            return sPrevPeriod;
        } 
        
        public static int GetYear(string sPeriod)
        {
            return int.Parse(sPeriod.Substring(0, 4));
        }

        public static int DaysPerMonth(int AYear, int AMonth)
        //Returns the total number of days in a month.
        {
            int Result = 0;
            int[] DaysPerMonthTable = new int[] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            Result = DaysPerMonthTable[AMonth - 1];
            if ((AMonth == 2) && (DateTime.IsLeapYear(AYear))) ++Result;
            return Result;
        }

        public static double FltRound(double P, int Decimals)
        //Rounds float with Decimals.
        {
            long Multiplier = IntPow10(Decimals);
            double HELPER;
            // HELPER moves away from zero, so halves round outward: -2.345 with 2 decimals gives
            // -2.35.
            if (P < 0)
                HELPER = -0.5;
            else
                HELPER = 0.5;

            double result = (P * Multiplier + HELPER);
            
            // The value is rounded to two places before Convert.ToInt32, so an .xx5 left after
            // adding HELPER can still round one step further.
            string temp=string.Format("{0:0.00}", result);
            // Convert.ToInt32 rounds to even on an exact .5 and overflows past the int range.
            result = Convert.ToInt32(double.Parse(temp));
            result /= Multiplier;

            if (FltEqualZero(result))
                result = 0;
            return result;
        }

        public static double FormatFloat(double Val, string Format)
        //Formats a double according to the Format specifier.
        {
            string format = String.Format("{0:" + Format + "}", Val);
            return double.Parse(format);
        }

        public static string FormatString(double Val,string Format)
        //Formats a double according to the Format specifier.
        {
            string format = String.Format("{0:" + Format + "}", Val);
            return format;
        }

        public static int IntPow10(int Exponent)
        //Returns a * 10x
        {
            return IntPow(10, Exponent);
        }

        public static int IntPow(int Base, int Expo)
        //Retuns Base Power by Exponent.
        {
            int Result = 0, Counter = 0;
            Result = 1;
            for (Counter = 1; Counter <= Expo; Counter++)
                Result *= Base;
            return Result;
        }

        public static bool FltEqualZero(double P)
        //Returns true if equal to zero.
        {
            return ((P > -FLTZERO) && (P < FLTZERO));
        }

        public static int DaysInMonth(int iMonth, int iYear)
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
        
        public static DateTime ResetDateTime(DateTime date)
        {
            // Round-trips through "dd/MM/yyyy", then parses with the current culture, which must
            // read day-first.
            return DateTime.Parse(date.ToString("dd/MM/yyyy"));
        }


        public static DateTime ResetDateTime(string sdate)
        //Resets the Time to zero in a DateTime object.
        {
            DateTime Result = DateTime.Parse(DateTime.Today.ToString("dd/MM/yyyy"));
            try
            {
                Result = DateTime.Parse(sdate);
            }
            catch 
            {
            }
            return Result;
        }

        public static List<string> PeriodInAYear(int Year)
        {
            List<string> PeriodList = new List<string>();
            for (int i = 1; i <= 12; i++)
            {
                PeriodList.Add(Year.ToString() + i.ToString().PadLeft(2, '0'));
            }
            return PeriodList;
        }

        public static List<string> PeriodInAYearLimited(int Year,int Month)
        {
            List<string> PeriodList = new List<string>();
            for (int i = 1; i <= Month; i++)
            {
                PeriodList.Add(Year.ToString() + i.ToString().PadLeft(2, '0'));
            }
            return PeriodList;
        }

        public static string FormatAge(DateTime start, DateTime end)
        {
            // Calculate the age.
            var age = end.Year - start.Year;

            // Go back to the year the person was born in case of a leap year
            if (end < start.AddYears(age)  && age!=0)
            {
                age--;
            }
            return age.ToString() + " yrs old";
        }
    }
}
