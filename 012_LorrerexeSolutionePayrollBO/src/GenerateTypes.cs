/*
 * Names the kinds of output a generate step can produce, each as a string const equal to its name.
 */
namespace Lorrerex.eSolution.ePayroll.BO
{
    public static class GenerateTypes
    {
        public const string LHDN = "LHDN";
        public const string EPF = "EPF";
        public const string SOCSO = "SOCSO";
        public const string EIS = "EIS";
        public const string ZAKAT = "ZAKAT";
        public const string SALARY = "SALARY";
        public const string EFormMaklumatDisketteMajikan = "EFormMaklumatDisketteMajikan";
        public const string EFormMaklumatDiskettePekerja = "EFormMaklumatDiskettePekerja";
        public const string EFormMaklumatFillingPekerj = "EFormMaklumatFillingPekerj";
        public const string IBG = "IBG";
        /// <summary>
        /// EONS and CP39A have the same strings as the BankCodes constants of the same name, so a
        /// value from either class compares equal to the other.
        /// </summary>
        public const string EONS = "EONS";
        public const string CP39A = "CP39A";
        public const string MULTICURRENCY = "MULTICURRENCY";
        public const string PTPTN = "PTPTN";
    }
}
