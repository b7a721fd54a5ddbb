using System;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class rptPayslip
    {
        /// <summary>
        /// Printing straight to a dot-matrix printer turns the exported sheet into text through Excel itself
        /// (Microsoft.Office.Interop.Excel, rptPayslip.XlsToTxtInterop.aspx.cs), which no registry serves and no machine here
        /// runs: this stand-in refuses that run with its message; every other payslip output works.
        /// </summary>
        private void XlsToTxt()
        {
            throw new NotSupportedException("Printing the payslip straight to a dot-matrix printer needs Microsoft Excel, which is not part of this program.");
        }
    }
}
