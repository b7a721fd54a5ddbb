/*
 * Builds a leave accrual report for a range of employees and shows it in a popup Crystal Reports
 * viewer, or streams it as a PDF or Excel download. Page_Load reads the login year and month from
 * session and builds the first day of that month. On the first request only, it fills the employee
 * range lists and the year list. Preview and the two export buttons each run the LeaveAccrual
 * report for the login year and the chosen range. They then load the .rpt template, set the
 * company name and header text, and bind the result. The export handlers go through LoadData,
 * which stores the bound report in Session["crViewerParam"], and then read it back to name and
 * stream the file.
 */
using System;
using System.Data;
using System.Data.OleDb;


using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using System.Data.SqlClient;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public class AccrualReportIndex : EPayrollBasePage
    {
        #region Protected Members
        /// <summary>
        /// Both values come from the LoginToken on every request. The report therefore uses the
        /// session year, not the value picked in ddlYear.
        /// </summary>
        protected string sYear = string.Empty, sMonth = string.Empty;
        EMSGlobal adtEmsGlobal = new EMSGlobal();
        /// <summary>
        /// Set only by the export handlers, just before the report is streamed. It holds the viewer
        /// title with underscores, followed by the current month and year.
        /// </summary>
        private string _FILENAME;
        /// <summary>
        /// XQuery comes from the EPayrollToken and UQuery from EMSGlobal. Both are passed through
        /// unchanged to the employee list query.
        /// </summary>
        string XQuery, UQuery;
        #endregion

        /// <summary>
        /// First day of the login month, used to pick which employees appear in the range lists.
        /// </summary>
        DateTime FromDate;

        #region Controls
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager;
        protected Panel pnlForm;
        protected Label lblTitle;
        protected Panel Panel3;
        protected Label Label3;
        protected DropDownList ddlFromEmployee;
        protected Label Label4;
        protected DropDownList ddlToEmployee;
        protected Label Label1;
        protected DropDownList ddlYear;
        protected Button btnPreview;
        protected Button btnPDF;
        protected Button btnExcel;
        protected AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected Panel pnlEmpSearch;
        protected Label lblEmpSearch;
        protected Button Button2;
        protected HiddenField hfGetEmpNo;
        protected Button btnFakeEmpSearch;
        #endregion

        public string FILENAME
        {
            get { return _FILENAME; }
            set { _FILENAME = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // If the session holds no LoginToken, the cast yields null and the property access
            // throws, so the page needs a logged-in session. The date string built below is in
            // day/month/year order, so parsing it relies on a culture that reads dates that way.
            sYear = ((LoginToken)Session["LoginToken"]).Year.ToString();
            sMonth = ((LoginToken)Session["LoginToken"]).Month.ToString();

            // Convert Year + Month From System
            FromDate = Convert.ToDateTime("01/" + sMonth + "/" + sYear);

            UQuery = adtEmsGlobal.EmsGlobalQuery();
            XQuery = ((EPayrollToken)Session["EPayrollToken"]).XQuery;

            // The lists are filled only on the first request. Postbacks keep the user's selections
            // through view state instead of rebinding them.
            if (!Page.IsPostBack)
            {
                // One connection serves both list queries and is closed once they finish.
                OpenDB();

                empddlDatabinding();
                GetYear();

                CloseDB();
            }
        }

        private void empddlDatabinding()
        {
            // Both lists are filled by the same query with the same arguments, so they hold the
            // same employees in the same order.
            LeaveAccrual.GetEmployeeLoginMonth("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlFromEmployee, FromDate, true, sYear);
            LeaveAccrual.GetEmployeeLoginMonth("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlToEmployee, FromDate, true, sYear);

            // With employees present, the range runs from the first item to the last, which
            // selects everyone by default. With none, a blank item is added so that each list
            // still has a selectable value of "".
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }

        protected void GetYear()
        {
            DataTable dt = new DataTable();

            // OpenTable returns false on failure and leaves the error text in DbConn.ErrMsg. In
            // that case ddlYear keeps whatever items it already had.
            bool i = DbConn.OpenTable("SELECT DISTINCT PERIOD FROM LEAVESET ORDER BY PERIOD DESC", ref dt);
            if (!i)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
            }
            else if (dt != null && dt.Rows.Count > 0)
            {
                // The list is cleared before filling so that rebinding does not append duplicates.
                // An empty result skips this step and leaves the list as it was.
                ddlYear.Items.Clear();
                Lorrerex.WebUtil.WebControl.FillDropDownList(dt, ddlYear, "PERIOD", "PERIOD");
            }
        }

        #region Event Handler
        protected void btnPreview_Click(object sender, EventArgs e)
        {

            try
            {
                // The employee list built from the two range selections is passed to the report
                // query. It is also kept in session together with the range bounds, the year and
                // the upper-cased user id.
                string sEmpList = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);

                DataSet dsResult = new System.Data.DataSet();

                Session["sEmpNoFrom"] = ddlFromEmployee.SelectedValue;
                Session["sEmpNoTo"] = ddlToEmployee.SelectedValue;
                Session["employeein"] = sEmpList;
                Session["sYear"] = sYear;
                Session["sUserId"] = ((EPayrollToken)Session["EPayrollToken"]).SUserId.ToUpper().ToString();

                // The connection must stay open through the report query and GetCompanyName, which
                // both use DbConn. It is closed before binding because the data is already held in
                // dsResult.
                OpenDB();

                LeaveAccrual adptr = new LeaveAccrual();
                adptr.Report(ref dsResult, ref DbConn, sYear, sEmpList);
                CrystalDecisions.CrystalReports.Engine.ReportDocument rptSource = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                // The template path is resolved relative to this page's folder.
                string strRptPath = Server.MapPath("AccrualReportRpt/RP_LeaveAccrual.rpt");
                rptSource.Load(strRptPath);

                ((TextObject)rptSource.ReportDefinition.ReportObjects["txtCompany"]).Text = GetCompanyName();
                ((TextObject)rptSource.ReportDefinition.ReportObjects["txtHeader"]).Text = "Leave Accrual Report ( " + sYear + " )";

                CloseDB();

                rptSource.SetDataSource(dsResult);

                Reports.CrystalViewerParam crvwParam = new Reports.CrystalViewerParam();
                crvwParam.rptData = rptSource;
                crvwParam.rptMapPath = "../Reports/mainrptframe.aspx";
                crvwParam.rptViewerTitle = "Leave Accrual Report";
                // The viewer parameters are kept in session so the report frame page named in
                // rptMapPath can read the bound report.
                Session["crViewerParam"] = crvwParam;


                Reports.CrystalViewer crvw = new Reports.CrystalViewer(Page, crvwParam);
                crvw.PopupWindowName = "PopupLeaveAccrualReport";
                crvw.ShowReport();
            }
            catch (Exception)
            {
                // A bare throw rethrows the exception and keeps its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Returns true only when the report query yields at least one table, after storing the
        /// bound report in Session["crViewerParam"]. Returns false after showing a message, whether
        /// for no data or for any exception, so callers only need to stop.
        /// </summary>
        protected bool LoadData()
        {
            try
            {
                string sEmpList = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);

                DataSet dsResult = new System.Data.DataSet();

                Session["sEmpNoFrom"] = ddlFromEmployee.SelectedValue;
                Session["sEmpNoTo"] = ddlToEmployee.SelectedValue;
                Session["employeein"] = sEmpList;
                Session["sYear"] = sYear;
                Session["sUserId"] = ((EPayrollToken)Session["EPayrollToken"]).SUserId.ToUpper().ToString();

                OpenDB();
                LeaveAccrual adptr = new LeaveAccrual();
                adptr.Report(ref dsResult, ref DbConn, sYear, sEmpList);
                CrystalDecisions.CrystalReports.Engine.ReportDocument rptSource = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                string strRptPath = Server.MapPath("AccrualReportRpt/RP_LeaveAccrual.rpt");
                rptSource.Load(strRptPath);

                ((TextObject)rptSource.ReportDefinition.ReportObjects["txtCompany"]).Text = GetCompanyName();
                ((TextObject)rptSource.ReportDefinition.ReportObjects["txtHeader"]).Text = "Leave Accrual Report ( " + sYear + " )";

                CloseDB();

                // Only the table count is tested, so a table with zero rows still counts as data
                // and is exported.
                if (dsResult != null && dsResult.Tables.Count > 0)
                {
                    rptSource.SetDataSource(dsResult);

                    Reports.CrystalViewerParam crvwParam = new Reports.CrystalViewerParam();
                    crvwParam.rptData = rptSource;
                    crvwParam.rptViewerTitle = "Leave Accrual Report";
                    Session["crViewerParam"] = crvwParam;
                    return true;

                }
                else
                {
                    MsgBox.MsgPrompt(Page, "No Data.");
                    return false;
                }
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(Page, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Must be called while DbConn is open. It reads the COMPANY column of the first row of the
        /// company profile, trimmed, and returns an empty string when OpenTableCompanyProfile
        /// returns false.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanynameAdapter adtCompany = new CompanynameAdapter();
            String sCompanyName = string.Empty;

            bool bExist = adtCompany.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");

            if (!bExist)
            {
                return "";
            }
            else
            {
                // Assumes at least one row exists whenever the profile call succeeds.
                DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                sCompanyName = dr["COMPANY"].ToString().Trim();
                return sCompanyName;
            }
        }

        protected void btnPDF_Click(object sender, EventArgs e)
        {
            bool exist = LoadData();
            // LoadData has already shown a message when it returns false, so the handler simply
            // stops.
            if (!exist) return;

            CrystalDecisions.CrystalReports.Engine.ReportDocument rptSource1;
            Reports.CrystalViewerParam crvwParam = (Reports.CrystalViewerParam)Session["crViewerParam"];
            if (Session["crViewerParam"] == null)
            {
                rptSource1 = new CrystalDecisions.CrystalReports.Engine.ReportDocument();

                MsgBox.MsgPrompt(Page, "No data generated, run bonus again.");
            }
            else
            {
                rptSource1 = crvwParam.rptData;
                Title = crvwParam.rptViewerTitle;
                // For example, the title "Leave Accrual Report" in March becomes
                // "Leave_Accrual_Report_03_" followed by the four-digit year, because the month is
                // padded to two digits.
                _FILENAME = crvwParam.rptViewerTitle.Replace(" ", "_");
                _FILENAME = _FILENAME + "_" + DateTime.Now.Month.ToString().PadLeft(2, '0') + "_" + DateTime.Now.Year.ToString();
            }

            try
            {
                // Passing true sends the file as an attachment named after _FILENAME. Response.End
                // then stops the page; in ASP.NET it does so by throwing ThreadAbortException,
                // which the catch below absorbs.
                rptSource1.ExportToHttpResponse(ExportFormatType.PortableDocFormat, Response, true, _FILENAME);
                Response.End();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same flow as the PDF export, except the report is streamed in Excel format.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            bool exist = LoadData();
            if (!exist) return;

            CrystalDecisions.CrystalReports.Engine.ReportDocument rptSource1;
            Reports.CrystalViewerParam crvwParam = (Reports.CrystalViewerParam)Session["crViewerParam"];
            if (Session["crViewerParam"] == null)
            {
                rptSource1 = new CrystalDecisions.CrystalReports.Engine.ReportDocument();

                MsgBox.MsgPrompt(Page, "No data generated, run bonus again.");
            }
            else
            {
                rptSource1 = crvwParam.rptData;
                Title = crvwParam.rptViewerTitle;
                _FILENAME = crvwParam.rptViewerTitle.Replace(" ", "_");
                _FILENAME = _FILENAME + "_" + DateTime.Now.Month.ToString().PadLeft(2, '0') + "_" + DateTime.Now.Year.ToString();
            }

            try
            {
                rptSource1.ExportToHttpResponse(ExportFormatType.Excel, Response, true, _FILENAME);
                Response.End();
            }
            catch (Exception)
            {
            }
        }
        #endregion

    }
}
