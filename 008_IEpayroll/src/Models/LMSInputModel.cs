using IEpayroll.Interface;

namespace IEpayroll.Models
{
    /// <summary>
    /// Input of a labour market report run (see ILMSInputModel); systemType names the source system.
    /// </summary>
    public class LMSInputModel : ILMSInputModel
    {
        public string uQuery { get; set; }
        public string xQuery { get; set; }
        public string date1 { get; set; }
        public string date2 { get; set; }
        public string date3 { get; set; }
        public string date4 { get; set; }
        public string exportFilePath { get; set; }
        public string fileName { get; set; }
        public string companyName { get; set; }
        public string loginUser { get; set; }
        public string rptType { get; set; }
        public string systemType { get; set; }
    }
}
