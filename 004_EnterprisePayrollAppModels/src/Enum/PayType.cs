/*
 * Declares PayType values as static Enumeration instances with integer ids in three bands: 0 to 2,
 * then 11 to 18 for daily rates and 21 to 28 for hourly rates.
 */
using System;

namespace Enterprise.PayrollApp.Models.Enum
{
    public class PayType : Enumeration
    {
        public PayType(int id, string name)
            : base(id, name)
        {
        }

        /// <summary>
        /// None takes id 0, below every other band.
        /// </summary>
        public static PayType None = new PayType(0, "None");
        public static PayType SE = new PayType(1, "SE");
        public static PayType SN = new PayType(2, "SN");
        /// <summary>
        /// In each rate band the tens digit marks the kind and the units digit the number in the
        /// name, so DailyRate3 is 13 and HourlyRate3 is 23.
        /// </summary>
        public static PayType DailyRate1 = new PayType(11, "DailyRate1");
        public static PayType DailyRate2 = new PayType(12, "DailyRate2");
        public static PayType DailyRate3 = new PayType(13, "DailyRate3");
        public static PayType DailyRate4 = new PayType(14, "DailyRate4");
        public static PayType DailyRate5 = new PayType(15, "DailyRate5");
        public static PayType DailyRate6 = new PayType(16, "DailyRate6");
        public static PayType DailyRate7 = new PayType(17, "DailyRate7");
        public static PayType DailyRate8 = new PayType(18, "DailyRate8");
        public static PayType HourlyRate1 = new PayType(21, "HourlyRate1");
        public static PayType HourlyRate2 = new PayType(22, "HourlyRate2");
        public static PayType HourlyRate3 = new PayType(23, "HourlyRate3");
        public static PayType HourlyRate4 = new PayType(24, "HourlyRate4");
        public static PayType HourlyRate5 = new PayType(25, "HourlyRate5");
        public static PayType HourlyRate6 = new PayType(26, "HourlyRate6");
        public static PayType HourlyRate7 = new PayType(27, "HourlyRate7");
        public static PayType HourlyRate8 = new PayType(28, "HourlyRate8");




    }
}
