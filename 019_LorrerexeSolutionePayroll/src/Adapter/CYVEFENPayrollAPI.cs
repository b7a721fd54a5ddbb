namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>One department's total salary of a period sent to the CYVEFEN payroll API (WEB_API_STATUS.ARGUMENT keeps it as JSON).</summary>
    public class CYVEFENPayrollAPIRequest
    {
        public CYVEFENPayrollAPIRequest(string company, string department, string frequency, string amount, string period, string timestamp)
        {
            Company = company;
            Department = department;
            Frequency = frequency;
            Amount = amount;
            Period = period;
            Timestamp = timestamp;
        }

        public string Company { get; set; }
        public string Department { get; set; }
        public string Frequency { get; set; }
        public string Amount { get; set; }
        public string Period { get; set; }
        public string Timestamp { get; set; }

        public string ConvertToFormattedString()
        {
            return "Company :" + Company + ",\r\n" + "Department :" + Department + ",\r\n" + "Frequency :" + Frequency + ",\r\n" +
                "Amount :" + Amount + ",\r\n" + "Period :" + Period + ",\r\n" + "Timestamp :" + Timestamp + "\r\n";
        }
    }

    /// <summary>The CYVEFEN payroll API's reply; the page reads none of it (WebAPIAdapter logs its message).</summary>
    public class CYVEFENPayrollAPIResponse
    {
    }
}
