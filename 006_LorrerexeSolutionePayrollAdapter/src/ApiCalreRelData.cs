/*
 * Holds one record of API posting data and turns a subset of its fields into string dictionaries
 * of extra data. One shape serves a general posting and the other the IRAS report posting; the
 * remaining properties are plain carried values.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public class ApiCalreRelData
    {
        public int Id { get; set; }
        public string Period { get; set; }
        public string Cycle { get; set; }
        public string FileName { get; set; }
        public string DocumentTypeXRefCode { get; set; }
        public string EntityTypeXRefCode { get; set; }
        public string Entity { get; set; }
        public string EmployeeNumber { get; set; }

        public string LegalEntity { get; set; }
        public string PayGroupXRefCode { get; set; }
        public DateTime? PayDate { get; set; }
        public DateTime? PeriodStartDate { get; set; }
        public DateTime? PeriodEndDate { get; set; }
        public string CreatedBy { get; set; }
        public string ApiStatusMessage { get; set; }
        public DateTime? ApiPostingDate { get; set; }
        public string ApiPostedBy { get; set; }
        public string Year { get; set; }
        public string Type { get; set; }
        public string ApiRequestId { get; set; }
        public string ReportType { get; set; }

        /// <summary>
        /// Dates become yyyyMMdd text, so a PayDate of 31 March 2024 gives "20240331". A null date
        /// still adds its key, with a null value.
        /// </summary>
        public Dictionary<string, string> ToAdditionalDataDictionary()
        {
            var dict = new Dictionary<string, string>
            {
                { "LegalEntity", LegalEntity},
                { "PayGroupXRefCode", PayGroupXRefCode},
                { "PayDate", PayDate?.ToString("yyyyMMdd") },
                { "PeriodStartDate", PeriodStartDate?.ToString("yyyyMMdd") },
                { "PeriodEndDate", PeriodEndDate?.ToString("yyyyMMdd") }
            };

            return dict;
        }

        public Dictionary<string, string> ToAdditionalDataDictionaryForIras()
        {
            // Only "A8A" is renamed, to "App8A"; any other ReportType, null included, passes
            // through unchanged.
            string iTypeValue = ReportType == "A8A" ? "App8A" : ReportType;

            // Year takes the first four characters of Period, so "202412" yields "2024". A null
            // Period, or one shorter than four characters, throws here.
            var dict = new Dictionary<string, string>
            {
                { "LegalEntity", LegalEntity},
                { "PayGroupXRefCode", PayGroupXRefCode},
                { "Year", Period.Substring(0, 4) },
                { "Type", iTypeValue }
            };

            return dict;
        }
    }
}
