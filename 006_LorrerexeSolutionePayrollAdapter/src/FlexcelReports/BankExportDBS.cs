/*
 * Fills the DBS Excel template, choosing a separate layout when CustomizeCompany is "RES".
 * Fixed-width codes and dates are spread one character per parameter, as COMPANYCODE_1,
 * COMPANYCODE_2 and so on. GenerateReport opens the template, binds ReportParam through
 * FlexcelUtility and runs FlexCel without SetData, so only header values reach it. Reading
 * ReportParam pads COMPANYCODE and BATCHNO in place, so those properties keep the padded text
 * afterwards.
 */
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports
{
    public class BankExportDBS : BankExportModal
    {
        /// <summary>
        /// Compared with "RES" to pick the DBS-RES template and a sixth company-code character. It
        /// is null by default, which selects the plain layout.
        /// </summary>
        public string CustomizeCompany { get; set; }
        public BankExportDBS() : base(new DataTable(), Sorting.Default)
        {
            ORGANIZATION = string.Empty;
            COMPANYCODE = string.Empty;
            BATCHNO = string.Empty;
            ACCOUNTNO = string.Empty;
            CONTACT = string.Empty;
            TELP = string.Empty;
        }

        /// <summary>
        /// Only the web branch honours CustomizeCompany; outside a request the path is always
        /// DBS.xls beside the source file named in this frame's debug information.
        /// </summary>
        public override string ReportTemplateFilePath
        {
            get
            {
                if (System.Web.HttpContext.Current != null)
                    return System.Web.HttpContext.Current.Server.MapPath("FlexcelReports\\DBS\\" + (CustomizeCompany == "RES" ? "DBS-RES.xls" : "DBS.xls"));
                else
                {
                    string filename = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                    return filename.Substring(0, filename.LastIndexOf("\\")) + "\\DBS.xls";
                }
            }
        }

        public override Dictionary<string, string> ReportParam
        {
            get
            {
                Dictionary<string, string> Result = new Dictionary<string, string>();
                Result.Add("ORGANIZATION", ORGANIZATION);
                while (COMPANYCODE.Length < 5) COMPANYCODE += " ";
                if (CustomizeCompany == "RES")
                {
                    while (COMPANYCODE.Length < 6) COMPANYCODE += " ";
                }
                Result.Add("COMPANYCODE_1", COMPANYCODE[0].ToString());
                Result.Add("COMPANYCODE_2", COMPANYCODE[1].ToString());
                Result.Add("COMPANYCODE_3", COMPANYCODE[2].ToString());
                Result.Add("COMPANYCODE_4", COMPANYCODE[3].ToString());
                Result.Add("COMPANYCODE_5", COMPANYCODE[4].ToString());
                if (CustomizeCompany == "RES")
                {
                    Result.Add("COMPANYCODE_6", COMPANYCODE[5].ToString());
                }
                while (BATCHNO.Length < 5) BATCHNO += " ";
                Result.Add("BATCHNO_1", BATCHNO[0].ToString());
                Result.Add("BATCHNO_2", BATCHNO[1].ToString());
                Result.Add("BATCHNO_3", BATCHNO[2].ToString());
                Result.Add("BATCHNO_4", BATCHNO[3].ToString());
                Result.Add("BATCHNO_5", BATCHNO[4].ToString());
                // Taken from the clock on each read. ddMMyyyy gives eight digits that feed
                // SUBMISSIONDATE_1 to _8 in day, month, year order.
                string SubmissionDate = DateTime.Now.ToString("ddMMyyyy");
                Result.Add("SUBMISSIONDATE_1", SubmissionDate[0].ToString());
                Result.Add("SUBMISSIONDATE_2", SubmissionDate[1].ToString());
                Result.Add("SUBMISSIONDATE_3", SubmissionDate[2].ToString());
                Result.Add("SUBMISSIONDATE_4", SubmissionDate[3].ToString());
                Result.Add("SUBMISSIONDATE_5", SubmissionDate[4].ToString());
                Result.Add("SUBMISSIONDATE_6", SubmissionDate[5].ToString());
                Result.Add("SUBMISSIONDATE_7", SubmissionDate[6].ToString());
                Result.Add("SUBMISSIONDATE_8", SubmissionDate[7].ToString());
                // VALUEDATE is split the same way; an unset DateTime gives 01010001.
                string VALUEDATE_ = VALUEDATE.ToString("ddMMyyyy");
                Result.Add("VALUEDATE_1", VALUEDATE_[0].ToString());
                Result.Add("VALUEDATE_2", VALUEDATE_[1].ToString());
                Result.Add("VALUEDATE_3", VALUEDATE_[2].ToString());
                Result.Add("VALUEDATE_4", VALUEDATE_[3].ToString());
                Result.Add("VALUEDATE_5", VALUEDATE_[4].ToString());
                Result.Add("VALUEDATE_6", VALUEDATE_[5].ToString());
                Result.Add("VALUEDATE_7", VALUEDATE_[6].ToString());
                Result.Add("VALUEDATE_8", VALUEDATE_[7].ToString());
                string NOOFTRANSACTION_ = NOOFTRANSACTION.ToString();
                while (NOOFTRANSACTION_.Length < 6) NOOFTRANSACTION_ = "0" + NOOFTRANSACTION_;
                Result.Add("NOOFTRANSACTION_1", NOOFTRANSACTION_[0].ToString());
                Result.Add("NOOFTRANSACTION_2", NOOFTRANSACTION_[1].ToString());
                Result.Add("NOOFTRANSACTION_3", NOOFTRANSACTION_[2].ToString());
                Result.Add("NOOFTRANSACTION_4", NOOFTRANSACTION_[3].ToString());
                Result.Add("NOOFTRANSACTION_5", NOOFTRANSACTION_[4].ToString());
                Result.Add("NOOFTRANSACTION_6", NOOFTRANSACTION_[5].ToString());
                // HASHTOTAL uses two decimals without grouping, so 1234.5 gives 1234.50, while
                // AMOUNT below adds grouping and gives 1,234.50.
                Result.Add("HASHTOTAL", HASHTOTAL.ToString("0.00"));
                Result.Add("ACCOUNTNO", ACCOUNTNO);
                Result.Add("AMOUNT", AMOUNT.ToString("#,##0.00"));
                Result.Add("CONTACT", CONTACT);
                Result.Add("TELP", TELP);
                return Result;
            }
        }
        public string ORGANIZATION { get; set; }
        public string COMPANYCODE { get; set; }
        public string BATCHNO { get; set; }
        public DateTime VALUEDATE { get; set; }
        public int NOOFTRANSACTION { get; set; }
        public double HASHTOTAL { get; set; }
        public string ACCOUNTNO { get; set; }
        public double AMOUNT { get; set; }
        public string CONTACT { get; set; }
        public string TELP { get; set; }

        protected override void BindParam(FlexCelReport fr)
        {
            FlexcelUtility.BindReportParameterToFlexCel(fr, ReportParam);
        }

        public override XlsFile GenerateReport()
        {
            XlsFile Result = new XlsFile(true);
            Result.Open(ReportTemplateFilePath);
            using (FlexCelReport fr = new FlexCelReport())
            {
                BindParam(fr);

                fr.Run(Result);
                return Result;
            }
        }
    }
}
