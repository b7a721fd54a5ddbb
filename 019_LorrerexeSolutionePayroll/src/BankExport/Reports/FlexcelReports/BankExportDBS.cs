/*
 * Builds the DBS bank-export workbook from parameters only. Codes, dates and counts are split into
 * one parameter per character, so the template can place each character in its own cell.
 * CustomizeCompany picks between two templates under IIS and, when it is "RES", adds a sixth
 * company-code character. The constructor passes an empty table, and GenerateReport never adds
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Lorrerex.eSolution.ePayroll.Reports.Payslip;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.Web;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.BankExport.Reports.FlexcelReports
{
    public class BankExportDBS : BankExportModal
    {
        /// <summary>
        /// Compared with "RES" in the template path and in ReportParam; any other value, including
        /// null, gives the standard layout.
        /// </summary>
        public string CustomizeCompany { get; set; }
        public BankExportDBS():base(new DataTable(),Sorting.Default) {
            ORGANIZATION = string.Empty;
            COMPANYCODE = string.Empty;
            BATCHNO = string.Empty;
            ACCOUNTNO = string.Empty;
            CONTACT = string.Empty;
            TELP = string.Empty;
        }

        #region Props
        /// <summary>
        /// Under IIS the template file is chosen by CustomizeCompany; the non-web branch looks only
        /// for DBS.xls beside the source file.
        /// </summary>
        public override string ReportTemplateFilePath
        {
            get
            {
                //Use IIS Path like this if u get Data Source Invalid
                if (HttpContext.Current != null)
                    return HttpContext.Current.Server.MapPath(@"FlexcelReports\DBS\" + (CustomizeCompany == "RES" ? "DBS-RES.xls" : "DBS.xls"));
                else
                {
                    string path = new StackTrace(true).GetFrame(0).GetFileName();
                    return path.Substring(0, path.LastIndexOf("\\")) + "\\DBS.xls";
                }
            }
        }

        public override Dictionary<string, string> ReportParam
        {
            get
            {
                // A new dictionary, so no base parameters such as COMPANY or PERIOD are included.
                Dictionary<string, string> list = new Dictionary<string, string>();
                list.Add("ORGANIZATION", ORGANIZATION);
                while (COMPANYCODE.Length < 5) COMPANYCODE += " ";
                // COMPANYCODE has just been right-padded with spaces to five characters and the
                // result written back into the property; for RES it is padded on to six. "AB1"
                // becomes "AB1  ", or "AB1   " for RES, so every index read below exists.
                if (CustomizeCompany=="RES") {
                    while (COMPANYCODE.Length < 6) COMPANYCODE += " ";
                }
                // Characters past the fifth, or past the sixth for RES, are not passed to the
                // template.
                list.Add("COMPANYCODE_1", COMPANYCODE[0].ToString());
                list.Add("COMPANYCODE_2", COMPANYCODE[1].ToString());
                list.Add("COMPANYCODE_3", COMPANYCODE[2].ToString());
                list.Add("COMPANYCODE_4", COMPANYCODE[3].ToString());
                list.Add("COMPANYCODE_5", COMPANYCODE[4].ToString());
                if (CustomizeCompany == "RES")
                {
                    list.Add("COMPANYCODE_6", COMPANYCODE[5].ToString());
                }
                while (BATCHNO.Length < 5) BATCHNO += " ";
                // BATCHNO was padded the same way just above and also written back; a batch number
                // of "7" yields 7 followed by four spaces.
                list.Add("BATCHNO_1", BATCHNO[0].ToString());
                list.Add("BATCHNO_2", BATCHNO[1].ToString());
                list.Add("BATCHNO_3", BATCHNO[2].ToString());
                list.Add("BATCHNO_4", BATCHNO[3].ToString());
                list.Add("BATCHNO_5", BATCHNO[4].ToString());
                // The current day as ddMMyyyy gives eight digits, split into SUBMISSIONDATE_1 to
                // _8: two day digits, two month digits, then four year digits.
                string submissionDate = System.DateTime.Now.ToString("ddMMyyyy");
                list.Add("SUBMISSIONDATE_1", submissionDate[0].ToString());
                list.Add("SUBMISSIONDATE_2", submissionDate[1].ToString());
                list.Add("SUBMISSIONDATE_3", submissionDate[2].ToString());
                list.Add("SUBMISSIONDATE_4", submissionDate[3].ToString());
                list.Add("SUBMISSIONDATE_5", submissionDate[4].ToString());
                list.Add("SUBMISSIONDATE_6", submissionDate[5].ToString());
                list.Add("SUBMISSIONDATE_7", submissionDate[6].ToString());
                list.Add("SUBMISSIONDATE_8", submissionDate[7].ToString());
                // VALUEDATE uses the same eight-digit layout; an unset value formats DateTime's
                // default.
                string valueDate = VALUEDATE.ToString("ddMMyyyy");
                list.Add("VALUEDATE_1", valueDate[0].ToString());
                list.Add("VALUEDATE_2", valueDate[1].ToString());
                list.Add("VALUEDATE_3", valueDate[2].ToString());
                list.Add("VALUEDATE_4", valueDate[3].ToString());
                list.Add("VALUEDATE_5", valueDate[4].ToString());
                list.Add("VALUEDATE_6", valueDate[5].ToString());
                list.Add("VALUEDATE_7", valueDate[6].ToString());
                list.Add("VALUEDATE_8", valueDate[7].ToString());
                string noOfTransaction = NOOFTRANSACTION.ToString();
                while (noOfTransaction.Length < 6) noOfTransaction = "0" + noOfTransaction;
                // The count was left-padded with zeros to six characters just above; 42 gives
                // "000042", so _1 to _4 are "0" and _5 and _6 are "4" and "2".
                list.Add("NOOFTRANSACTION_1", noOfTransaction[0].ToString());
                list.Add("NOOFTRANSACTION_2", noOfTransaction[1].ToString());
                list.Add("NOOFTRANSACTION_3", noOfTransaction[2].ToString());
                list.Add("NOOFTRANSACTION_4", noOfTransaction[3].ToString());
                list.Add("NOOFTRANSACTION_5", noOfTransaction[4].ToString());
                list.Add("NOOFTRANSACTION_6", noOfTransaction[5].ToString());
                // Fixed two decimals without grouping, unlike AMOUNT; 12345 becomes "12345.00".
                list.Add("HASHTOTAL", HASHTOTAL.ToString("0.00"));
                list.Add("ACCOUNTNO", ACCOUNTNO);
                // Grouped with two decimals; 1234.5 becomes "1,234.50".
                list.Add("AMOUNT", AMOUNT.ToString("#,##0.00"));
                list.Add("CONTACT", CONTACT);
                list.Add("TELP", TELP);
                return list;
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
        #endregion

        #region Report Binding Method
        protected override void BindParam(FlexCelReport fr)
        {
            fr.BindReportParameterToFlexCel(ReportParam);
        }
        #endregion

        #region Get Report Method
        public override XlsFile GenerateReport()
        {
            XlsFile xls = new XlsFile(true);
            xls.Open(ReportTemplateFilePath);
            using (FlexCelReport fr = new FlexCelReport())
            {
                BindParam(fr);
                fr.Run(xls);
                return xls;
            }
        }
        #endregion
    }
}
