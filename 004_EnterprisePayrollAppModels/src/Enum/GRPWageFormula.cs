/*
 * Lists GRPWageFormula choices as static Enumeration instances, each an integer id paired with a
 * name.
 */
using System;

namespace Enterprise.PayrollApp.Models.Enum
{
    public class GRPWageFormula : Enumeration
    {
        public GRPWageFormula(int id, string name)
            : base(id, name)
        {
        }

        public static GRPWageFormula GrossRatePay = new GRPWageFormula(1, "GrossRatePay");
        public static GRPWageFormula BaseSalary = new GRPWageFormula(2, "BaseSalary");
        /// <summary>
        /// None takes id 0, though it is declared after ids 1 and 2.
        /// </summary>
        public static GRPWageFormula None = new GRPWageFormula(0, "None");

    }
}
