/*
 * Adds the LORVEBEX payslip layout on top of the shared PayslipModal engine. Its employee types
 * expose the hire and termination dates as ready-formatted strings, and a Malay variant relabels
 * the overtime line. The report class points the engine at this layout's folder and templates.
 * Employee picks the row type from PrintMalay, so the overtime text that ProcessMessage builds
 * through the virtual OTDate comes out in the matching language.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    public class PayslipEmployeeLORVEBEX : PayslipEmployee
    {
        public string sHIRED_DATE
        {
            get
            {
                return HIRED_DATE.ToString("dd-MM-yyyy");
            }
        }
        public string sTERMINATION_DATE
        {
            get
            {
                // Yields an empty string rather than null when there is no termination date, so
                // this property always returns text.
                return TERMINATION_DATE.HasValue ? TERMINATION_DATE.Value.ToString("dd-MM-yyyy") : "";
            }
        }
    }

    public class PayslipEmployeeLORVEBEXMalay : PayslipEmployeeLORVEBEX
    {
        /// <summary>
        /// Uses the same clipping rules as the base OTDate and changes only the label. Because
        /// OTDate is virtual, ProcessMessage on this type emits the Malay wording.
        /// </summary>
        public override string OTDate
        {
            get
            {
                string ot = "Tempoh Overtime :";

                DateTime sdate = ((HIRED_DATE >= OT_START_DATE) && (HIRED_DATE <= OT_END_DATE)) ? HIRED_DATE : OT_START_DATE;
                DateTime edate = ((TERMINATION_DATE >= OT_START_DATE) && (TERMINATION_DATE <= OT_END_DATE)) ? TERMINATION_DATE.Value : OT_END_DATE;
                return string.Format("{0} {1} to {2}", ot, sdate.ToString("dd-MM-yyyy"), edate.ToString("dd-MM-yyyy"));

            }
        }
    }

    public class PayslipLORVEBEX : PayslipModal
    {
        /// <summary>
        /// Country defaults to Singapore and size is fixed at A4. Only the logo position is set
        /// beyond what the base constructor does.
        /// </summary>
        public PayslipLORVEBEX(DataSet ds, DateTime payDate, FlexcelUtility.Country country = FlexcelUtility.Country.Singapore)
            : base(ds, payDate, FlexcelUtility.ReportSize.A4, country)
        {
            PrintLogoPos = LogoPosition.R;
        }

        public override string CurrentFolderName
        {
            get
            {
                return base.CurrentFolderName + @"\LORVEBEX";
            }
        }

        public override string ReportTemplateFilePathA4
        {
            get { return GetFullFolderPath + @"\payslipLORVEBEX.xls"; }
        }

        public override string MalaysiaReportTemplateFilePathA4
        {
            get { return GetFullFolderPath + @"\payslipLORVEBEX_MY.xls"; }
        }

        /// <summary>
        /// Builds the employee table from the Malay row type when PrintMalay is set, and from the
        /// plain LORVEBEX type otherwise.
        /// </summary>
        public override DataTable Employee
        {
            get
            {
                if (this.PrintMalay)
                    return GetEmployee<PayslipEmployeeLORVEBEXMalay>();
                else
                    return GetEmployee<PayslipEmployeeLORVEBEX>();
            }
        }
    }
}
