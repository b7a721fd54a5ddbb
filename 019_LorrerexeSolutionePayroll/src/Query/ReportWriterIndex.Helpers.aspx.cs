/*
 * Holds the state and helpers for a report-writer query page: data adapters, many string fields
 * with report settings, and lookup strings. GetCompanyName opens the base connection, loads the
 * company profile into the shared DbConn dataset and reads the name from its first row. MaskNRIC
 * hides the middle of an identifier. KillProcess ends processes by name. The cancel handler drops
 * two session entries.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.Solution.Shared.Util;
using Lorrerex.eSolution.Class;
using ReportWriterAdapter = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter;


namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportWriterIndex : EPayrollBasePage
    {
        /// <summary>
        /// Each page instance creates its own adapters when it is constructed.
        /// </summary>
        private ReportWriterAdapter adpReportWriter = new ReportWriterAdapter();
        private ReportCodeAdapter adpReportCode = new ReportCodeAdapter();
        private EmployeeAdapter adpTrnEmployee = new EmployeeAdapter();
        private PeriodAdapter adpPeriod = new PeriodAdapter();

        private String sMessage = String.Empty;
        private String sDescription = String.Empty;
        /// <summary>
        /// These are protected so the generated page class and the other partial-class files can
        /// read them.
        /// </summary>
        protected String sCycle = String.Empty;
        protected String sPeriod = String.Empty;
        protected String ssUserId = String.Empty;
        protected String sReportId = String.Empty;
        protected String sReportType = String.Empty;
        protected String sTempTable = String.Empty;
        protected String sGroupby1 = String.Empty;
        protected String sGroupby2 = String.Empty;
        protected String sGroupby3 = String.Empty;
        protected String sGroupby4 = String.Empty;

        protected String sGroupby1Desc = String.Empty;
        protected String sGroupby2Desc = String.Empty;
        protected String sGroupby3Desc = String.Empty;
        protected String sGroupby4Desc = String.Empty;
        protected String sOrderbySeq = String.Empty;
        protected String sGrandTotal = String.Empty;
        protected String sIncludeResign = String.Empty;
        protected String sPeriodFrom = String.Empty;
        protected String sPeriodTo = String.Empty;
        protected String sOrigCycle = String.Empty;
        protected String sExcludeExportHeader = String.Empty;
        protected String sRetrieveLatestRecord = String.Empty;
        protected String IncludeZero = String.Empty;
        protected String PrintRemark = String.Empty;
        protected String ExcludeZeroValue = String.Empty;
        protected String IncludeDataBeforeHired = String.Empty;
        protected String PrintAllEmployees = String.Empty;
        protected String SubTotal = String.Empty;
        protected String sPageFlag = String.Empty;
        protected String sPageFlag2 = String.Empty;
        protected String sPageFlag3 = String.Empty;
        protected String sPageFlag4 = String.Empty;
        protected String sGVFilteredDateCol = String.Empty;
        protected String sFilteredDateCol = String.Empty;
        protected String sDdlFilter = String.Empty;
        protected string sFilterHeading = string.Empty;
        protected string sUserId = string.Empty;

        ListItem sortbyitemList = new ListItem();
        private DataTable dtSQLField = new DataTable();
        private string sCountryCode = "SG";
        public ReportWriterIndex()
        {

        }
      
        /// <summary>
        /// Each process with the given name is first asked to close its main window. Kill runs only
        /// when CloseMainWindow returns false, meaning the process has no main window or the
        /// request could not be sent. A true result only means the close request was sent, not that
        /// the process has exited. Any exception is caught and ignored, so callers get no sign of
        /// failure.
        /// </summary>
        public void KillProcess(string processName)
        {
            System.Diagnostics.Process killPs = new System.Diagnostics.Process();
            try
            {
                System.Diagnostics.Process[] prs = System.Diagnostics.Process.GetProcessesByName(processName);

                foreach (System.Diagnostics.Process pr in prs)
                {
                    if (!pr.CloseMainWindow())
				    {
					    pr.Kill();
				    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns an empty string when the company profile table cannot be opened. Otherwise it
        /// returns the trimmed COMPANY value from the first row of "CompanyTable" in DbConn's
        /// dataset.
        /// </summary>
        protected String GetCompanyName()
        {
            base.OpenDB();
            CompanynameAdapter Adapter = new CompanynameAdapter();
            string CompanyName = string.Empty;
            bool flag = Adapter.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (flag == false)
            {
                return "";
            }
            else
            {
                // Only the first row is read, even if the profile table holds more.
                DataRow row = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                CompanyName = row["COMPANY"].ToString().Trim();
                base.CloseDB();
                return CompanyName;
            }
        }

        /// <summary>
        /// The page's other pieces read them as its own (this.FirstTable); nothing on this page sets them.
        /// </summary>
        private string FirstTable = string.Empty;
        private string FirstColum = string.Empty;
        private string SecondTable = string.Empty;
        private string SecondColum = string.Empty;
        private string ThirdTable = string.Empty;
        private string ThirdColum = string.Empty;
        private string ForthTable = string.Empty;
        private string ForthColum = string.Empty;

        /// <summary>
        /// A value that is null, empty or shorter than 5 characters is returned unchanged.
        /// Otherwise the first character and the last four are kept, and the rest is replaced with
        /// asterisks. For example, "S1234567D" (9 characters) becomes "S" + 4 asterisks + "567D",
        /// which is "S****567D". A 5-character value gets no asterisks.
        /// </summary>
        private string MaskNRIC(string nric)
        {
            if (string.IsNullOrEmpty(nric) || nric.Length < 5) return nric;
            return nric[0] + new string('*', nric.Length - 5) + nric.Substring(nric.Length - 4);
        }

        protected void btnFieldCancel_Click(object sender, EventArgs e)
        {
            // Clears the session entries "EMPTRAX" and "ColumnTable", so later requests in this
            // session no longer find them.
            if (Session["EMPTRAX"] != null) Session.Remove("EMPTRAX");
            if (Session["ColumnTable"] != null) Session.Remove("ColumnTable");
        }
    }
}
