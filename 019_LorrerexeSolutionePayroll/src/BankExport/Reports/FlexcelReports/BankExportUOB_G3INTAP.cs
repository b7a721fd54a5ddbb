/*
 * Fills an Excel template through FlexCel with header values only. GenerateReport binds a fresh
 * ReportParam dictionary and runs the report without registering any table.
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
    public class BankExportUOB_G3INTAP : BankExportModal
    {
        /// <summary>
        /// The base class receives an empty table and Default sorting, since no rows are used. The
        /// text values start empty so the dictionary never holds null.
        /// </summary>
        public BankExportUOB_G3INTAP() : base(new DataTable(), Sorting.Default)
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
        /// The template comes from MapPath in a web request. Otherwise it is taken from beside this
        /// getter's source file, using debug symbols.
        /// </summary>
        public override string ReportTemplateFilePath
        {
            get
            {
                if (HttpContext.Current != null)
                    return HttpContext.Current.Server.MapPath(@"FlexcelReports\UOB_G3INTAP\UOB_G3INTAP.xls");

                var fileName = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                return fileName.Substring(0, fileName.LastIndexOf(@"\")) + @"\UOB_G3INTAP.xls";
            }
        }

        public override Dictionary<string, string> ReportParam
        {
            get
            {
                // A new dictionary, so COMPANY is the only value taken from the base class.
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("COMPANY", COMPANY);
                // DATE is the moment the dictionary is built, in day, month and year order.
                param.Add("DATE", DateTime.Now.ToString("dd/MM/yyyy"));
                param.Add("TEXTBOX5", TEXTBOX5);
                param.Add("DESC1", DESC1);
                param.Add("COMPANYBANKACCOUNTNO", COMPANYBANKACCOUNTNO);
                param.Add("DATEEDIT1", DATEEDIT1.ToShortDateString());
                param.Add("TEXTBOX6", TEXTBOX6);
                // TOTALAMOUNT gets two decimals with grouping, so 1234.5 prints as "1,234.50"
                // where the culture groups with commas.
                param.Add("TOTALAMOUNT", TOTALAMOUNT.ToString("#,##0.00"));
                // The key is NOOFREC, but the value comes from the NOOFFREC property.
                param.Add("NOOFREC", NOOFFREC.ToString());
                param.Add("TEXTBOX7", TEXTBOX7);
                param.Add("TEXTBOX8", TEXTBOX8);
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
                // Parameters are bound before Run, and no table is added.
                BindParam(fr);
                fr.Run(result);
                return result;
            }
        }

    }
}
