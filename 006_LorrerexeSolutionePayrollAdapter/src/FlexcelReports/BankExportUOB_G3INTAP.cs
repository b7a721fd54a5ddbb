/*
 * Fills the UOB_G3INTAP Excel template with header values and totals, following the same flow as
 * the UOBY2K export but without a hash total. The constructor passes an empty DataTable, so only
 * parameters are bound, and it clears the text fields to empty strings. Callers set the properties
 * and call GenerateReport. That call opens the template, binds ReportParam through BindParam and
 * runs FlexCel.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports
{
    public class BankExportUOB_G3INTAP : BankExportModal
    {
        /// <summary>
        /// Starting the text fields as empty strings keeps unset values blank in the output.
        /// </summary>
        public BankExportUOB_G3INTAP()
            : base(new DataTable(), Sorting.Default)
        {
            TEXTBOX5 = string.Empty;
            DESC1 = string.Empty;
            COMPANYBANKACCOUNTNO = string.Empty;
            TEXTBOX6 = string.Empty;
            TEXTBOX7 = string.Empty;
            TEXTBOX8 = string.Empty;
            CHECKBOX1 = string.Empty;
        }

        #region "Overrides"

        /// <summary>
        /// A web request maps the template from the site root. Outside one, the template is found
        /// next to the source file named in the current stack frame.
        /// </summary>
        public override string ReportTemplateFilePath
        {
            get
            {
                if (System.Web.HttpContext.Current != null) return System.Web.HttpContext.Current.Server.MapPath("FlexcelReports\\UOB_G3INTAP\\UOB_G3INTAP.xls");
                string sCurrentFile = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                return sCurrentFile.Substring(0, sCurrentFile.LastIndexOf("\\")) + "\\UOB_G3INTAP.xls";
            }
        }

        /// <summary>
        /// The dictionary is built fresh on every read. Its keys must match the template's
        /// placeholders, and a repeated key would make Add throw.
        /// </summary>
        public override Dictionary<string, string> ReportParam
        {
            get
            {
                System.Collections.Generic.Dictionary<string, string> htSource = new System.Collections.Generic.Dictionary<string, string>();
                htSource.Add("COMPANY", COMPANY);
                // DATE is the moment the dictionary is built, always as dd/MM/yyyy, independent of
                // culture.
                htSource.Add("DATE", DateTime.Now.ToString("dd/MM/yyyy"));
                htSource.Add("TEXTBOX5", TEXTBOX5);
                htSource.Add("DESC1", DESC1);
                htSource.Add("COMPANYBANKACCOUNTNO", COMPANYBANKACCOUNTNO);
                htSource.Add("DATEEDIT1", DATEEDIT1.ToShortDateString());
                htSource.Add("TEXTBOX6", TEXTBOX6);
                // The total gets separators and two decimals but no currency sign; 5000 becomes
                // "5,000.00".
                htSource.Add("TOTALAMOUNT", TOTALAMOUNT.ToString("#,##0.00"));
                // The key NOOFREC carries the NOOFFREC property.
                htSource.Add("NOOFREC", NOOFFREC.ToString());
                htSource.Add("TEXTBOX7", TEXTBOX7);
                htSource.Add("TEXTBOX8", TEXTBOX8);
                htSource.Add("CHECKBOX1", CHECKBOX1);
                return htSource;
            }
        }

        #endregion "Overrides"

        #region "Properties"

        public string TEXTBOX5 { get; set; }
        public string DESC1 { get; set; }
        public string COMPANYBANKACCOUNTNO { get; set; }
        public DateTime DATEEDIT1 { get; set; }
        public string TEXTBOX6 { get; set; }
        public double TOTALAMOUNT { get; set; }
        public int NOOFFREC { get; set; }
        public string TEXTBOX7 { get; set; }
        public string TEXTBOX8 { get; set; }
        public string CHECKBOX1 { get; set; }

        #endregion "Properties"

        #region " Methods "

        protected override void BindParam(FlexCel.Report.FlexCelReport fr)
        {
            FlexcelUtility.BindReportParameterToFlexCel(fr, ReportParam);
        }

        /// <summary>
        /// The template is opened in memory and filled in place. The report object is disposed on
        /// leaving the using block, and the caller receives the open workbook.
        /// </summary>
        public override FlexCel.XlsAdapter.XlsFile GenerateReport()
        {
            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile();
            xls.AllowOverwritingFiles = true;
            xls.Open(ReportTemplateFilePath);

            using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
            {
                this.BindParam(fr);
                fr.Run(xls);

                return xls;
            }
        }

        #endregion " Methods "
    }
}
