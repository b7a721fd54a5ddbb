/*
 * Groups string constants whose values spell out their own names, so callers can pass named
 * selectors instead of repeating literals.
 */
namespace Payroll
{
    class dalType
    {
        /// <summary>
        /// Being const, these values are copied into calling code at compile time, so editing one
        /// requires recompiling every caller.
        /// </summary>
        public const string Emp = "Emp",
       Allowance = "Allowance",
       OT = "OT",
       SF = "SF",
       RD = "RD",
       SumOfBasic = "SumOfBasic",
       SumOfTotalNPL = "SumOfTotalNPL",
       PCB = "PCB", CP38 = "CP38", ZAKAT = "ZAKAT", EPFEMPEE = "EPFEMPEE", EPFVOLEMPEE = "EPFVOLEMPEE",
       CP39 = "CP39", EPFTable = "EPFTable", TaxExemption = "TaxExemption",
       TaxExemptionPeriod00 = "TaxExemptionPeriod00", PCB22 = "PCB22", PCB23 = "PCB23", BenefitInKind = "BenefitInKind", SOCSOEMPEE = "SOCSOEMPEE",
       TP1_A = "TP1_A", TP1_B = "TP1_B", TP2_A = "TP2_A", TP2_B = "TP2_B", TP2_C = "TP2_C", DONATION = "DONATION";
    }
}
