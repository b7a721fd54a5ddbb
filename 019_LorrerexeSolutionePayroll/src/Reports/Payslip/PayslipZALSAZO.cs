/*
 * Builds the ZALSAZO A4 payslip on the shared payslip model. It points the report at its own
 * template subfolder and line count, and it adds a claims table to the report data. SetData lets
 * the base class register its tables first and then adds dtClaim, which Claim reads straight from
 * the DataSet.
 */
using FlexCel.Report;
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;
using WarningFlexCelError = FlexCel.Core.WarningFlexCelError;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    /// <summary>
    /// Payslip for ZALSAZO on A4 that adds the dtClaim table to the data the base class supplies.
    /// </summary>
    public class PayslipZALSAZO : PayslipModal
    {
        public PayslipZALSAZO(DataSet ds, DateTime payDate, FlexcelUtility.Country country = FlexcelUtility.Country.Singapore)
            : base(ds, payDate, FlexcelUtility.ReportSize.A4, country)
        { }

        protected override int NoOfLine
        {
            get
            {
                // The line count per page is looked up by country, report size and the ZALSAZO
                // key.
                return GetNoOfLine(Country, ReportSize, "ZALSAZO");
            }
        }

        public override string CurrentFolderName
        {
            // The result is the base folder with \ZALSAZO appended, and the A4 template path below
            // builds on it.
            get { return base.CurrentFolderName + "\\ZALSAZO"; }
        }

        public override string ReportTemplateFilePathA4
        {
            get
            {
                return GetFullFolderPath + @"\payslipZALSAZO.xls";
            }
        }

        public virtual DataTable Claim
        {
            get
            {
                // A missing dtClaim table stops the report with a generic message, and the inner
                // exception keeps the table name.
                if (!ds.Tables.Contains("dtClaim"))
                    throw new Exception(@"Database Query Error, Please contact support for more details.",
                        new Exception("dtClaim not found in DataSet provided."));

                return ds.Tables["dtClaim"];
            }
        }

        protected override void SetData(FlexCelReport fr)
        {
            base.SetData(fr);

            fr.AddTable("dtClaim", Claim);
        }
    }
}
