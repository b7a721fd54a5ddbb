/*
 * Builds a downloadable Excel report of approval records, filtered by a date range, approval
 * states, action types, a user range and an employee range. On first load the dates are set to the
 * session's payroll month, every approval and action box is selected and locked, and the user
 * lists are filled before the employee lists, because the employee query reads the user selection.
 * Changing a user dropdown refills the employee lists. The generate button sends the same filters
 * to the audit service, fills a workbook template through FlexCelReport and streams the saved file
 * back in the response.
 */
using System;
using Lorrerex.WebUtil;
using MsgBox = Lorrerex.WebUtil.MsgBox;
using System.IO;
using Lorrerex.eSolution.Class;
using System.Data;
using System.Drawing;
using System.Text;
using System.Web;
using System.Resources;
using System.Globalization;
using CustomDropDown;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;

using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using System.Windows.Forms;
using System.Web.Security;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.AuditService;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class EmsApprovalReport : EPayrollBasePage
    {

        #region Event
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Period is joined with "01" and parsed as yyyyMMdd, so it must be a six-digit
                // yyyyMM string; the result is the first day of that month, and the next line adds
                // one month and takes away one day to reach the month's last day.
                txtFromDate.Text = DateTime.ParseExact(LoginSession.Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture).ToShortDateString();
                txtToDate.Text = DateTime.ParseExact(LoginSession.Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture).AddMonths(1).AddDays(-1).ToShortDateString();
                chkFullAction.Checked = true;
                chkFullApproval.Checked = true;
                // Indexes 0 to 4 of chkApproval and 0 to 1 of chkAction must exist. Items that are
                // selected and disabled form the "all" state, which only clearing the matching
                // full checkbox can undo.
                for (int i = 0; i < 5; i++)
                {
                    this.chkApproval.Items[i].Enabled = false;
                    this.chkApproval.Items[i].Selected = true;
                }

                for (int i = 0; i < 2; i++)
                {
                    this.chkAction.Items[i].Enabled = false;
                    this.chkAction.Items[i].Selected = true;
                }
                // Must run after the date boxes are set, since both bind methods parse them, and
                // users must bind before employees.
                BindUserData();
                BindEmployeeData();
                // Blocks typing only in the rendered HTML. Posted values still go through
                // Convert.ToDateTime, which throws on text that is not a date in the current
                // culture.
                txtFromDate.Attributes.Add("readonly", "readonly");
                txtToDate.Attributes.Add("readonly", "readonly");

                hfMinDate.Value = new DateTime(Convert.ToInt32(LoginSession.Year), Convert.ToInt32(LoginSession.Month), 1).ToShortDateString();
                // Gives the last day of the current month. For example, on the 10th, adding a
                // month lands on the 10th of next month, and going back 10 days reaches the last
                // day of this month.
                hfMaxDate.Value = DateTime.Now.AddMonths(1).AddDays(-DateTime.Now.Day).ToShortDateString();
            }
            // Sits outside the IsPostBack check, so it runs on every request, including postbacks.
            this.JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Admins get every user that the service returns for the current dates and checkbox
        /// filters. Other users get only their own id. Both dropdowns receive the same items, and
        /// To is then moved to the last entry, so the default range spans the whole list.
        /// </summary>
        private void BindUserData()
        {
            AuditBALClient client = new AuditBALClient();
            AccessToken token = GetAccessToken();
            DateTime fromTransDate = Convert.ToDateTime(txtFromDate.Text);
            DateTime toTransDate = Convert.ToDateTime(txtToDate.Text);
            string approval_state = GetCheckBoxValue(chkApproval);
            string action_type = GetCheckBoxValue(chkAction);
            if (token.IsEmsApprovalAdmin == true)
            {
                DataSet _userds = client.LoadUserByCondition(fromTransDate, toTransDate, approval_state, action_type, token);
                DataTable _usertb = _userds.Tables[0];
                for (int i = 0; i < _usertb.Rows.Count; i++)
                {
                    string _userName = _usertb.Rows[i]["USER_NAME"].ToString().Trim() + " [" + _usertb.Rows[i]["USERID"].ToString().Trim() + "]";
                    string _usecode = _usertb.Rows[i]["USERID"].ToString().Trim();
                    this.ddlFromUser.Items.Add(new ListItem(_userName, _usecode));
                    this.ddlToUser.Items.Add(new ListItem(_userName, _usecode));
                    this.ddlFromUser.SelectedIndex = 0;
                }
            }
            else
            {
                this.ddlFromUser.Items.Insert(0, new ListItem(EPayrollSession.sUserId, EPayrollSession.sUserId));
                this.ddlToUser.Items.Insert(0, new ListItem(EPayrollSession.sUserId, EPayrollSession.sUserId));
            }

            if (ddlToUser.Items.Count > 0)
            {
                ddlToUser.SelectedIndex = ddlToUser.Items.Count - 1;
            }
        }

        /// <summary>
        /// Clears and refills both employee dropdowns from the service. The query is scoped by the
        /// selected user range, the dates, the quoted checkbox lists and the base query built from
        /// the period and session.
        /// </summary>
        private void BindEmployeeData()
        {
            AuditBALClient client = new AuditBALClient();
            AccessToken token = GetAccessToken();
            DateTime fromTransDate = Convert.ToDateTime(txtFromDate.Text);
            DateTime toTransDate = Convert.ToDateTime(txtToDate.Text);
            string approval_state = GetCheckBoxValue(chkApproval);
            string action_type = GetCheckBoxValue(chkAction);
            var from_user = EMSGlobal.SetFromToQuery(this.ddlFromUser, this.ddlToUser);
            // An empty user range is sent as a quoted empty literal ('') instead of an empty
            // string.
            if (from_user == string.Empty) from_user = "''";
            var user_query = EMSGlobal.UserQuery();
            var baseQueryCode = GetAllQuery(LoginSession.Period, EPayrollSession.XQuery, user_query);

            var ds = client.LoadEmployeeByCondition(baseQueryCode, from_user, fromTransDate, toTransDate, approval_state, action_type, token);
            this.ddlToEmployee.Items.Clear();
            this.ddlFormEmployee.Items.Clear();
            // If the service returns null or no tables, both lists stay empty after the clears
            // above.
            if (null != ds && ds.Tables.Count > 0)
            {
                DataTable _empTable = new DataTable();
                _empTable = ds.Tables[0];
                string EmpName = string.Empty; ;
                for (int i = 0; i < _empTable.Rows.Count; i++)
                {
                    // Display sequence "1" gives "NAME [NO]", "2" gives the name alone, and any
                    // other value gives "NO [NAME]". The item value is always EMP_NO.
                    if (EPayrollSession.EmployeeDisplaySequence == "1")
                        EmpName = _empTable.Rows[i]["EMP_NAME"].ToString().Trim() + " [" + _empTable.Rows[i]["EMP_NO"].ToString().Trim() + "]";
                    else if (EPayrollSession.EmployeeDisplaySequence == "2")
                        EmpName = _empTable.Rows[i]["EMP_NAME"].ToString().Trim();
                    else
                        EmpName = _empTable.Rows[i]["EMP_NO"].ToString().Trim() + " [" + _empTable.Rows[i]["EMP_NAME"].ToString().Trim() + "]";
                    string _empcode = _empTable.Rows[i]["EMP_NO"].ToString().Trim();
                    // Names are upper-cased unless the flag is exactly "1"; null or any other
                    // value also upper-cases.
                    if (EPayrollSession.IsNotAutoUpperCase != "1")
                    {
                        EmpName = EmpName.ToUpper();
                    }
                    this.ddlFormEmployee.Items.Add(new ListItem(EmpName, _empcode));
                    this.ddlToEmployee.Items.Add(new ListItem(EmpName, _empcode));
                    this.ddlFormEmployee.SelectedIndex = 0;

                    // This runs on each row, so after the loop To points at the last employee and
                    // the default range covers every row.
                    if (ddlToEmployee.Items.Count > 0)
                    {
                        ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Returns "" for null, DBNull or DateTime.MinValue. The 1900 check compares against the
        /// current culture's short-date text, so it matches only where that pattern renders as
        /// "01/01/1900". A value that is not a date throws.
        /// </summary>
        public string GetDateFormat(object value)
        {
            if (null == value || DBNull.Value == value || Convert.ToDateTime(value) == default(DateTime) || Convert.ToDateTime(value).ToShortDateString() == "01/01/1900")
                return "";

            return Convert.ToDateTime(value).ToShortDateString();
        }

        protected void ddlFromUser_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindEmployeeData();
        }

        protected void ddlToUser_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindEmployeeData();
        }

        /// <summary>
        /// Checking locks both action items as selected. Unchecking unlocks them and clears them,
        /// so the user must pick items again. Neither branch refreshes the user or employee lists.
        /// </summary>
        protected void chkFullAction_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkFullAction.Checked)
            {
                for (int i = 0; i < 2; i++)
                {
                    this.chkAction.Items[i].Enabled = false;
                    this.chkAction.Items[i].Selected = true;
                }
            }
            else
            {
                for (int i = 0; i < 2; i++)
                {
                    this.chkAction.Items[i].Enabled = true;
                    this.chkAction.Items[i].Selected = false;
                }
            }
        }

        /// <summary>
        /// Does the same for the five approval items.
        /// </summary>
        protected void chkFullApproval_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkFullApproval.Checked)
            {
                for (int i = 0; i < 5; i++)
                {
                    this.chkApproval.Items[i].Enabled = false;
                    this.chkApproval.Items[i].Selected = true;
                }
            }
            else
            {
                for (int i = 0; i < 5; i++)
                {
                    this.chkApproval.Items[i].Enabled = true;
                    this.chkApproval.Items[i].Selected = false;
                }
            }
        }

        /// <summary>
        /// Selecting every action item by hand switches back to the locked "all" state. Any smaller
        /// count just clears the full checkbox.
        /// </summary>
        protected void chkAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            int itemCount = 0;
            for (int i = 0; i < this.chkAction.Items.Count; i++)
            {
                if (this.chkAction.Items[i].Selected)
                    itemCount++;
            }

            if (itemCount == 2)
            {
                this.chkFullAction.Checked = true;
                for (int i = 0; i < 2; i++)
                {
                    this.chkAction.Items[i].Selected = true;
                    this.chkAction.Items[i].Enabled = false;
                }
            }
            else
                this.chkFullAction.Checked = false;
        }

        protected void chkApproval_SelectedIndexChanged(object sender, EventArgs e)
        {
            int itemCount = 0;
            for (int i = 0; i < this.chkApproval.Items.Count; i++)
            {
                if (this.chkApproval.Items[i].Selected)
                    itemCount++;
            }

            if (itemCount == 5)
            {
                this.chkFullApproval.Checked = true;
                for (int i = 0; i < 5; i++)
                {
                    this.chkApproval.Items[i].Selected = true;
                    this.chkApproval.Items[i].Enabled = false;
                }
            }
            else
                this.chkFullApproval.Checked = false;
        }
        /// <summary>
        /// Builds a quoted, comma-separated list of the selected values. For example, with A and B
        /// selected the loop yields A','B',' , the trim gives A','B, and wrapping gives 'A','B'.
        /// With nothing selected the result is ''.
        /// </summary>
        private string GetCheckBoxValue(CheckBoxList list)
        {
            string value = "";

            for (int i = 0; i < list.Items.Count; i++)
            {
                if (list.Items[i].Selected)
                {
                    value += list.Items[i].Value.ToString() + "','";
                }
            }

            if (value.Length != 0)
            {
                // Removes the trailing three-character separator ',' left by the last item.
                value = value.Substring(0, value.Length - 3);
            }

            value = "'" + value + "'";

            return value;

        }

        /// <summary>
        /// Reads the same filters as the bind methods. Unlike BindEmployeeData, it passes an empty
        /// user range through unchanged. The employee range is built the same way as the user
        /// range.
        /// </summary>
        protected void btnGenerateAllType_Click(object sender, EventArgs e)
        {
            AuditBALClient client = new AuditBALClient();
            DateTime fromTransDate = Convert.ToDateTime(txtFromDate.Text);
            DateTime toTransDate = Convert.ToDateTime(txtToDate.Text);
            string approval_state = GetCheckBoxValue(chkApproval);
            string action_type = GetCheckBoxValue(chkAction);
            var from_user = EMSGlobal.SetFromToQuery(this.ddlFromUser, this.ddlToUser);
            var emp_query = EMSGlobal.SetFromToQuery(this.ddlFormEmployee, this.ddlToEmployee);
            DataSet reportData = client.LoadApprovalDataForReport(from_user, fromTransDate, toTransDate, emp_query, approval_state, action_type, GetAccessToken());

            String sFileName = "EmsApprovalReport";
            ExcelFile xls = CreateReport(reportData);

            // A null workbook means CreateReport has already shown a message, so nothing is
            // written to the response.
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Row heights are autofitted before saving, so the saved stream carries the
                    // adjusted heights.
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xls.Save(ms);
                    ms.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + sFileName + ".xls");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());
                    // Returns the posted TokenValue in a fileDownloadToken cookie along with the
                    // file.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                    Response.Flush();
                    // Ends the request after the flush so no page markup follows the file bytes.
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Opens the template from the page's folder, hands the whole DataSet to FlexCelReport and
        /// sets four named values, then runs the report into the workbook. A null DataSet, or any
        /// exception after it is logged and shown, yields null.
        /// </summary>
        private ExcelFile CreateReport(DataSet dataSet)
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                var template = "Template/EmsApprovalReport.xls";
                if (!string.IsNullOrEmpty(template))
                {
                    xls.Open(Page.MapPath(template));
                    // The using block disposes only the report object; the returned workbook stays
                    // usable.
                    using (FlexCelReport report = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            report.AddTable(dataSet);
                            report.SetValue("dt_Date", DateTime.Now.ToShortDateString());
                            report.SetValue("UserID", EPayrollSession.sUserId);
                            // An empty or null QueryCode is shown as "ALL".
                            report.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode.ToString() : "ALL");
                            report.SetValue("CompanyName", GetCompanyName());
                        }
                        else
                        {
                            return null;
                        }
                        report.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }

            }
            catch (Exception ex)
            {
                WriteLog("CreateEmsApprovalReport method error.", ex);
                // Detects memory exhaustion by searching the exception message text, not by the
                // exception type.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Opens the shared connection, loads the company profile into DbConn's dataset under
        /// "CompanyTable", and returns the trimmed COMPANY value, or "" when the load reports
        /// failure.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            string CompanyName = string.Empty;
            CompanynameAdapter ada = new CompanynameAdapter();
            Boolean bo = ada.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (bo == false)
            {
                return "";
            }

            // Reads the first row, so an empty table makes Rows[0] throw.
            DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];

            CompanyName = dr["COMPANY"].ToString().Trim();

            CloseDB();
            return CompanyName;

        }




        #endregion
    }
}
