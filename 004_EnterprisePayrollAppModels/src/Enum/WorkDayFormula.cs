/*
 * Declares WorkDayFormula values as static Enumeration instances in two groups: named formulas
 * with ids 0 to 6, and fixed day counts with ids 20 to 30.
 */
using System;

namespace Enterprise.PayrollApp.Models.Enum
{
    public class WorkDayFormula : Enumeration
    {
        public WorkDayFormula(int id, string name)
            : base(id, name)
        {
        }

        /// <summary>
        /// None at id 0 sits apart from the six named formulas that follow with ids 1 to 6.
        /// </summary>
        public static WorkDayFormula None = new WorkDayFormula(0, "None");
        public static WorkDayFormula WorkingDay = new WorkDayFormula(1, "WorkingDay");
        public static WorkDayFormula CalendarDay = new WorkDayFormula(2, "CalendarDay");
        public static WorkDayFormula WorkingDayPerWeek = new WorkDayFormula(3, "WorkingDayPerWeek");
        public static WorkDayFormula WorkingHourPerYear = new WorkDayFormula(4, "WorkingHourPerYear");
        public static WorkDayFormula BasePayWorkCode = new WorkDayFormula(5, "BasePayWorkCode");
        /// <summary>
        /// UserDefined at id 6 ends the formula group. No value here uses ids 7 to 19, which keeps
        /// the day counts apart.
        /// </summary>
        public static WorkDayFormula UserDefined = new WorkDayFormula(6, "UserDefined");

        /// <summary>
        /// From here each id equals the number its name spells out, so TwentyTwo carries 22.
        /// </summary>
        public static WorkDayFormula Twenty = new WorkDayFormula(20, "Twenty");            
        public static WorkDayFormula TwentyOne = new WorkDayFormula(21, "TwentyOne");
        public static WorkDayFormula TwentyTwo = new WorkDayFormula(22, "TwentyTwo");
        public static WorkDayFormula TwentyThree = new WorkDayFormula(23, "TwentyThree");
        public static WorkDayFormula TwentyFour = new WorkDayFormula(24, "TwentyFour");
        public static WorkDayFormula TwentyFive = new WorkDayFormula(25, "TwentyFive");
        public static WorkDayFormula TwentySix = new WorkDayFormula(26, "TwentySix");
        public static WorkDayFormula TwentySeven = new WorkDayFormula(27, "TwentySeven");
        public static WorkDayFormula TwentyEight = new WorkDayFormula(28, "TwentyEight");
        public static WorkDayFormula TwentyNine = new WorkDayFormula(29, "TwentyNine");
        public static WorkDayFormula Thirty = new WorkDayFormula(30, "Thirty");

    }
}
