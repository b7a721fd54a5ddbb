/*
 * Declares VaPayCycle values as static Enumeration instances with ids in three bands: 1 to 4, then
 * 11 to 15 for the weeks and 21 to 22 for the claims.
 */
using System;

namespace Enterprise.PayrollApp.Models.Enum
{
    public class VaPayCycle : Enumeration
    {
        public VaPayCycle(int id, string name)
            : base(id, name)
        {
        }

        public static VaPayCycle Mid = new VaPayCycle(1, "Mid");
        public static VaPayCycle End = new VaPayCycle(2, "End");
        public static VaPayCycle Special = new VaPayCycle(3, "Special");
        public static VaPayCycle Bonus = new VaPayCycle(4, "Bonus");
        /// <summary>
        /// The claims are declared before the weeks, though their ids, 21 and 22, exceed the weeks'
        /// 11 to 15.
        /// </summary>
        public static VaPayCycle Claim1 = new VaPayCycle(21, "Claim1");
        public static VaPayCycle Claim2 = new VaPayCycle(22, "Claim2");
        public static VaPayCycle Week1 = new VaPayCycle(11, "Week1");
        public static VaPayCycle Week2 = new VaPayCycle(12, "Week2");
        public static VaPayCycle Week3 = new VaPayCycle(13, "Week3");
        public static VaPayCycle Week4 = new VaPayCycle(14, "Week4");
        public static VaPayCycle Week5 = new VaPayCycle(15, "Week5");
    }
}
