/*
 * Holds a report request as strings: employee range, period, country, designation, file paths and
 * names, company name and template path. ReportFlexGenerator requires TEMPLATE_FILENAME_AND_PATH
 * to be non-empty and writes COMPANYNAME into both the bonus report and the ADT UEN column.
 */
using IEpayroll.Common;
using IEpayroll.Interfaces;

namespace IEpayroll.Models
{
    public class InputModel : IInputModel
    {
        public string EMP_FROM { get; set; }
        public string EMP_To { get; set; }
        public string PERIOD { get; set; }
        public string COUNTRY { get; set; }
        public string DESIGNATION { get; set; }
        public string FILE_PATH_START { get; set; }
        public string FILE_PATH_END { get; set; }
        public string EXPORT_FILE_PATH { get; set; }
        public string FILENAME { get; set; }
        public string COMPANYNAME { get; set; }
        public string TEMPLATE_FILENAME_AND_PATH { get; set; }
    }
}
