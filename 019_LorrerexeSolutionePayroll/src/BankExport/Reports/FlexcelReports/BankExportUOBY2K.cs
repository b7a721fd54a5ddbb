/*
 * Fills an Excel template through FlexCel with header values only. GenerateReport binds a fresh
 * ReportParam dictionary and runs the report without adding any table.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

using Lorrerex.eSolution.ePayroll.Reports.Payslip;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.BankExport.Reports.FlexcelReports
{
    public class BankExportUOBY2K : BankExportModal
    {
        /// <summary>
        /// The base class gets an empty table and Default sorting, since no rows are read. The text
        /// values start empty so the dictionary holds no nulls.
        /// </summary>
        public BankExportUOBY2K() : base(new DataTable(), Sorting.Default)
        {
            this.TEXTBOX5 = string.Empty;
            this.DESC1 = string.Empty;
            this.COMPANYBANKACCOUNTNO = string.Empty;
            this.TEXTBOX6 = string.Empty;
            this.TEXTBOX7 = string.Empty;
            this.TEXTBOX8 = string.Empty;
            this.CHECKBOX1 = string.Empty;
        }
        #region Properties
        /// <summary>
        /// The template is found through MapPath in a web request. Otherwise it is taken from the
        /// folder of this getter's source file.
        /// </summary>
        public override string ReportTemplateFilePath
        {
            get
            {
                if (HttpContext.Current != null)
                    return HttpContext.Current.Server.MapPath(@"FlexcelReports\UOBY2K\UOBY2K.xls");

                var fileName = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                return fileName.Substring(0, fileName.LastIndexOf(@"\")) + @"\UOBY2K.xls";
            }
        }

        public override Dictionary<string, string> ReportParam
        {
            get
            {
                // A new dictionary, so base parameters other than COMPANY are not passed on.
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("COMPANY", COMPANY);
                // DATE is the build time with day first and a zero-padded day and month.
                param.Add("DATE", DateTime.Now.ToString("dd/MM/yyyy"));
                param.Add("TEXTBOX5", TEXTBOX5);
                param.Add("DESC1", DESC1);
                param.Add("COMPANYBANKACCOUNTNO", COMPANYBANKACCOUNTNO);
                param.Add("DATEEDIT1", DATEEDIT1.ToShortDateString());
                param.Add("TEXTBOX6", TEXTBOX6);
                param.Add("TOTALAMOUNT", TOTALAMOUNT.ToString("#,##0.00"));
                // The template key is NOOFREC, while the property is named NOOFFREC.
                param.Add("NOOFREC", NOOFFREC.ToString());
                param.Add("TEXTBOX7", TEXTBOX7);
                param.Add("TEXTBOX8", TEXTBOX8);
                // HASHTOTAL uses the default double formatting, so 1234.5 prints as "1234.5" with
                // no grouping or fixed decimals.
                param.Add("HASHTOTAL", HASHTOTAL.ToString());
                param.Add("CHECKBOX1", CHECKBOX1);
                return param;
            }
        }

        public string TEXTBOX5 { get; set; }
        public string DESC1 { get; set; }
        public string COMPANYBANKACCOUNTNO { get; set; }
        public DateTime DATEEDIT1 { get; set; }
        public string TEXTBOX6 { get; set; }
        public double TOTALAMOUNT { get; set; }
        public int NOOFFREC { get; set; }
        public double HASHTOTAL { get; set; }
        public string TEXTBOX7 { get; set; }
        public string TEXTBOX8 { get; set; }
        public string CHECKBOX1 { get; set; }
        #endregion
        protected override void BindParam(FlexCelReport fr)
        {
            fr.BindReportParameterToFlexCel(ReportParam);
        }

        public override XlsFile GenerateReport()
        {
            XlsFile result = new XlsFile(true);
            result.Open(ReportTemplateFilePath);
            using (FlexCelReport fr = new FlexCelReport())
            {
                // BindParam must run before Run so the parameters are in place when the template
                // is filled.
                BindParam(fr);
                fr.Run(result);
                return result;
            }
        }

    }
}
