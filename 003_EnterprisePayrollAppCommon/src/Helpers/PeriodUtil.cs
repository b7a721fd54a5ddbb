/*
 * Builds the year and month choice lists for a period picker centred on a given year.
 */
namespace Enterprise.PayrollApp.Common.Helpers
{
    public class PeriodUtil
    {
        public List<string> LogOnYears { get; set; } = new List<string>();
        private int _Year;
        public List<string> LogOnMonths { get; set; } = new List<string>();
        public PeriodUtil(int Year)
        {
            // Gives 21 years inclusive; 2024 yields 2014 through 2034.
            var minDate = Year - 10;
            var maxDate = Year + 10;
            for (int _Year = minDate; _Year <= maxDate; _Year++)
            {
                LogOnYears.Add(_Year.ToString());
            }

            for (int i = 1; i <= 12; i++)
            {
                // Months are zero-padded to two characters, "01" through "12".
                if (i <= 9)
                {
                    LogOnMonths.Add("0" + i.ToString());
                }
                else LogOnMonths.Add(i.ToString());
            }
        }
    }
}
