/*
 * Collects the filters for a leave taken report and turns them into a SQL query, which is stored
 * in session for the LeaveTakenReport_Flexcel.aspx popup. The filters are leave code, employee and
 * department ranges, a date range, status check boxes, sort order and an export template.
 * Page_Load reads the payroll and login tokens, and on the first request it sets the dates to the
 * login month and fills the dropdowns. btnReport_Click checks the status selection and loads the
 * chosen template's field lists. SetQuery then builds the SELECT list from those fields and adds
 * the filters from SetLeaveTrxSubQuery and SetStatus. SetStatus also builds the status label kept
 * in Session["LeaveStatus"].
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using System.Data.OleDb;
using System.IO;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using WebControl = Lorrerex.WebUtil.WebControl;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class LeaveTakenReport : EPayrollBasePage
    {
        #region Declare Variable & Objects

        private string sPeriod = string.Empty;
        private string sCpfReference = string.Empty;
        private string sCountry = string.Empty;
        private string sCompany = string.Empty;
        private string sIsTORMENEXApplication = string.Empty;
        /// <summary>
        /// Set to the login employee number unless that number is "admin".
        /// </summary>
        private string empno = string.Empty;
        private string period = string.Empty;
        private string endperiod = string.Empty;
        /// <summary>
        /// Item fields of the selected template, loaded by GetItemTemplateField. SetQuery reads
        /// every row of it, so it must be loaded earlier in the same request.
        /// </summary>
        private DataTable dtItem = null;
        private DataTable dtMaster = null;
        private string userid = string.Empty;
        private string epayrollUserID = string.Empty;
        /// <summary>
        /// The complete statement built by SetQuery and stored in session.
        /// </summary>
        private string sSQL = string.Empty;
        private int month = 0;
        /// <summary>
        /// Login year. It sets the default date range and the FromDate/ToDate window used when
        /// filling the employee lists.
        /// </summary>
        int year;
        private string validMsg = string.Empty;
        /// <summary>
        /// Query strings passed to WebControl.FillDropDownList for both employee dropdowns.
        /// </summary>
        string XQuery;
        string UQuery;
        /// <summary>
        /// The whole calendar year of the login year: for year Y, Y-01-01 to Y-12-31.
        /// </summary>
        DateTime FromDate;
        DateTime ToDate;
        /// <summary>
        /// Comma-separated status labels built by SetStatus, such as "Pending, Approved".
        /// </summary>
        string sCheckStatus = "";

        CPFReturnReportAdapter adtCpfReturnRpt = new CPFReturnReportAdapter();
        CompanyAdapter adtComp = new CompanyAdapter();
        EMSGlobal adtEmsGlobal = new EMSGlobal();
        
        #endregion

        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {

            // From Session Variable
            EPayrollToken ePayToken = Session["EPayrollToken"] as EPayrollToken;
            // The as casts give null instead of throwing when a token is missing. The matching
            // fields then keep their empty or zero defaults.
            LoginToken loginToken = Session["LoginToken"] as LoginToken;

            if (ePayToken != null)
            {
                sCountry = ePayToken.Country;
                sCompany = ePayToken.SCompanyCode;
                sIsTORMENEXApplication = ePayToken.Payroll_Custom_TORMENEX;
                XQuery = ePayToken.XQuery;
                epayrollUserID = ePayToken.SUserId;
            }

            // Recomputed on every request, because the employee dropdowns are bound with it.
            UQuery = adtEmsGlobal.EmsGlobalQuery();

            if (loginToken != null)
            {
                sPeriod = loginToken.Period;
                period = loginToken.Period;
                year = loginToken.Year.ToInt();
                userid = loginToken.EmpNo;
                month = loginToken.Month.ToInt();
            }
            // Case-sensitive comparison. Only the exact value "admin" leaves empno empty.
            if (userid != "admin")
            {               
                empno = userid;
            }
            // Falls back to the login employee number when the payroll token has no user id.
            if (string.IsNullOrEmpty(epayrollUserID))
            {
                epayrollUserID = userid;
            }

            FromDate = Convert.ToDateTime(year.ToString() + "-01-01");
            ToDate = Convert.ToDateTime(year.ToString() + "-12-31");

            
            if (!IsPostBack)
            {
                // Clears any query left from an earlier report, so the popup cannot run stale SQL.
                Session["SQLQUERY_LEAVETAKENRPT"] = null;

                // The start date is the first of the login month as dd/MM/yyyy; month 3 gives
                // "01/03/" plus the year. The end date is the first of the month plus one month
                // minus one day. For February in a leap year that is the 29th, shown in the
                // server's short date format.
                txtStartDate.Text = "01/" + month.ToString().PadLeft(2, '0') + "/" + year.ToString();
                DateTime currentMonthLastDate = new DateTime(Convert.ToInt32(year), month, 01);
                currentMonthLastDate = currentMonthLastDate.AddMonths(1);
                DateTime Lastdate = currentMonthLastDate.AddDays(-1);
                txtEndDate.Text = Lastdate.ToShortDateString();

                // The dropdowns are filled from the database, so they sit between OpenDB and
                // CloseDB.
                OpenDB();
                empddlDatabinding();
                BindDropdown();
                CloseDB();
            }
        }

        /// <summary>
        /// Both employee lists come from the same source. "From" defaults to the first entry and
        /// "To" to the last, so the default range covers every employee listed.
        /// </summary>
        private void empddlDatabinding()
        {
            WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlFromEmployee, FromDate, ToDate, true, year.ToString());
            WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlToEmployee, FromDate, ToDate, true, year.ToString());

            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
        }

        /// <summary>
        /// Fills the leave code, department and template dropdowns, then moves each "To" list to
        /// its last item so the default range is the widest.
        /// </summary>
        protected void BindDropdown()
        {
            LeaveTakenReportAdapter adtYtd = new LeaveTakenReportAdapter();
            DataTable dtLeaveCode = null;
            bool bStat = false;

            // A failed call shows the error, closes the connection and returns early. The
            // department and template lists are then left unfilled.
            bStat = adtYtd.GetLeaveCode(ref DbConn, ref dtLeaveCode);
            if (!bStat)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                // With no leave codes, each leave code list gets a single blank item.
                if (dtLeaveCode != null && dtLeaveCode.Rows.Count > 0)
                {
                    WebControl.FillDropDownList(dtLeaveCode, ddlLeaveCodeFrom, "CODE","DESC");
                    WebControl.FillDropDownList(dtLeaveCode, ddlLaeveCodeTo, "CODE","DESC");
                }
                else
                {
                    ddlLeaveCodeFrom.Items.Insert(0, new ListItem("", ""));
                    ddlLaeveCodeTo.Items.Insert(0, new ListItem("", ""));
                }
            }

            WebControl.FillDropDownList(DbConn,ddlFromDepartment,"Code","Code","Desc","Category","DEP",true);
            WebControl.FillDropDownList(DbConn, ddlToDepartment, "Code", "Code", "Desc", "Category", "DEP", true);
            // The template list is read from EXPORT_RPT_TEMPLATE rows matching "TMSLVS". The last
            // argument is false here, unlike the department lists.
            WebControl.FillDropDownList(DbConn, ddlReportTemplate, "EXPORT_RPT_TEMPLATE", "TEMPLATEID", "MODULE", "SECTION", "TMSLVS", false);

            if (ddlLaeveCodeTo.Items.Count > 0)
            {
                ddlLaeveCodeTo.SelectedIndex = ddlLaeveCodeTo.Items.Count - 1;
            }
            if (ddlToDepartment.Items.Count > 0)
            {
                ddlToDepartment.SelectedIndex = ddlToDepartment.Items.Count - 1;
            }

            // A blank item is added when no template exists, so the dropdown always has at least
            // one entry.
            if (ddlReportTemplate.Items.Count == 0)
            {
                ddlReportTemplate.Items.Insert(0, new ListItem("",""));
            }
        }

        #endregion

        protected void ExportTextFile()
        {
            LeaveTakenReportAdapter adtLeav = new LeaveTakenReportAdapter();
            DataTable dtCount = new DataTable();

            using (OleDbConnection connection = new OleDbConnection())
            {
                connection.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;" +
                   "Data Source=C:\\data;" +
                   "Extended Properties='text;" +
                   "HDR=NO;'";
                
                connection.Open();
                if (connection.State == ConnectionState.Open)
                {
                    TextWriter tw = new StreamWriter(@"C:\data\export.txt", false, System.Text.Encoding.ASCII);

                    Dictionary<string, object> drFTP = new Dictionary<string, object>();

                    foreach (DataRow dr in dtCount.Rows)
                    {
                        foreach (DataColumn dc in dtCount.Columns)
                        {
                            tw.Write(dr[dc].ToString());
                        }
                        tw.WriteLine();
                    }
                    tw.Close();
                    tw.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the approval filter for the inner LEAV_TRX subquery. With "All" or the fourth
        /// status box checked, L.APPROVED may be 'Y' or 'c'; otherwise only 'c' is kept. The result
        /// is wrapped as " AND (...)".
        /// </summary>
        protected string SetLeaveTrxSubQuery()
        {
            string strQueryLeaveTrx = string.Empty;
            
            if (chkAll.Checked)
            {
                strQueryLeaveTrx = strQueryLeaveTrx + "L.APPROVED = 'Y' OR L.APPROVED = 'c'";
            }
            else
            {
                if (chkReportType.Items[3].Selected == true)
                {
                    strQueryLeaveTrx = strQueryLeaveTrx + "L.APPROVED = 'Y' OR L.APPROVED = 'c'";
                }
                else
                {
                    strQueryLeaveTrx = strQueryLeaveTrx + " L.APPROVED = 'c'";
                }
            }
            strQueryLeaveTrx = " AND (" + strQueryLeaveTrx + ")"; 

            return strQueryLeaveTrx;
        }

        /// <summary>
        /// Maps status boxes 0–3 to HR_RECOMMEND '0', '1', '2' and APRROVED 'Y', joined with OR.
        /// Example: boxes 0 and 3 give " AND ( E.HR_RECOMMEND = '0' OR E.APRROVED = 'Y')" and
        /// sCheckStatus "Pending, Approved". It then adds the range, date, department and join
        /// conditions.
        /// </summary>
        protected string SetStatus()
        {
            string strQueryStatus = string.Empty;

            if (chkAll.Checked)
            {
                strQueryStatus = " E.HR_RECOMMEND = '0' OR E.HR_RECOMMEND = '1' OR E.HR_RECOMMEND = '2' OR E.APRROVED = 'Y'";
                sCheckStatus = "ALL";
            }
            else
            {
                if (chkReportType.Items[0].Selected == true)
                {
                    strQueryStatus = " E.HR_RECOMMEND = '0'";
                    sCheckStatus = "Pending";
                }
                if (chkReportType.Items[1].Selected == true)
                {
                    if (strQueryStatus != string.Empty)
                    {
                        strQueryStatus = strQueryStatus + " OR E.HR_RECOMMEND = '1'";
                    }
                    else
                    {
                        strQueryStatus = " E.HR_RECOMMEND = '1'";
                    }
                    if (sCheckStatus != string.Empty)
                    {
                        sCheckStatus = sCheckStatus + ", Recommended ";
                    }
                    else
                    {
                        sCheckStatus = "Recommended";
                    }
                }
                if (chkReportType.Items[2].Selected == true)
                {
                    if (strQueryStatus != string.Empty)
                    {
                        strQueryStatus = strQueryStatus + " OR E.HR_RECOMMEND = '2'";
                    }
                    else
                    {
                        strQueryStatus = " E.HR_RECOMMEND = '2'";
                    }
                    if (sCheckStatus != string.Empty)
                    {
                        sCheckStatus = sCheckStatus + ", Veriry";
                    }
                    else
                    {
                        sCheckStatus = "Veriry";
                    }
                }
                if (chkReportType.Items[3].Selected == true)
                {
                    if (strQueryStatus != string.Empty )
                    {
                        strQueryStatus = strQueryStatus + " OR E.APRROVED = 'Y'";
                    }
                    else
                    {
                        strQueryStatus = " E.APRROVED = 'Y'";
                    }
                    if (sCheckStatus != string.Empty)
                    {
                        sCheckStatus = sCheckStatus + ", Approved";
                    }
                    else
                    {
                        sCheckStatus = "Approved";
                    }
                }
            }            
            // With no box selected this would give " AND ()". btnReport_Click prevents that by
            // requiring at least one selection when "All" is off.
            strQueryStatus = " AND (" + strQueryStatus + ")";

            // Each IN list comes from EMSGlobal.SetFromToQuery for its from/to dropdown pair.
            strQueryStatus = strQueryStatus + "\r\n" + " AND LX.LEAVE_CODE IN (" + EMSGlobal.SetFromToQuery(ddlLeaveCodeFrom, ddlLaeveCodeTo) + ")";
            strQueryStatus = strQueryStatus + "\r\n" + " AND LX.EMPCODE IN (" + EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee) + ")";            
            
            // The date texts are parsed in the server culture and rewritten as yyyy-MM-dd for the
            // SQL literal.
            strQueryStatus = strQueryStatus + "\r\n" + " AND LX.[DATE]  BETWEEN '" + Convert.ToDateTime(txtStartDate.Text).ToString("yyyy-MM-dd") + "' AND '" + Convert.ToDateTime(txtEndDate.Text).ToString("yyyy-MM-dd") + "'";

            strQueryStatus = strQueryStatus + "\r\n" + " AND EE.DEPARTMENT_CODE IN (" + EMSGlobal.SetFromToQuery(ddlFromDepartment, ddlToDepartment) + ")";
            
            // These join EMPLEAVE, LEAV_TRX and EMPLOYEE, which SetQuery lists comma-separated in
            // its FROM clause.
            strQueryStatus = strQueryStatus + "\r\n" + " AND E.EMPCODE = LX.EMPCODE";
            strQueryStatus = strQueryStatus + "\r\n" + " AND EE.EMP_NO = E.EMPCODE";
            strQueryStatus = strQueryStatus + "\r\n" + " AND LX.ID = E.ID";

            
            // ORDER BY must come last, because SetStatus output closes the statement. The sort
            // column is prefixed with the E alias.
            if (ddlSort.SelectedValue!=string.Empty)
                strQueryStatus = strQueryStatus + "\r\n" + " ORDER BY E." + ddlSort.SelectedValue;

            return strQueryStatus;
        }

        /// <summary>
        /// Stores the template's item fields in session only when rows come back. On failure it
        /// shows the error and closes the connection.
        /// </summary>
        protected void GetItemTemplateField(string templateid)
        {
            if (ddlReportTemplate.Items.Count == 0)
            {
                MsgBox.ErrPrompt(Page, "Template must create.");
                return;
            }
            LeaveTakenReportAdapter adtLeaveTaken = new LeaveTakenReportAdapter();
            bool bStat = false;
            bStat = adtLeaveTaken.GetItemTemplateFieldById(ref DbConn, ref dtItem, templateid);
            if (!bStat)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                if (dtItem != null && dtItem.Rows.Count > 0)
                {
                    Session["ItemTemplateDataTable"] = dtItem;
                }
            }          
        }

        /// <summary>
        /// Same as GetItemTemplateField, but for the master fields, stored under
        /// "MasterTemplateDataTable".
        /// </summary>
        protected void GetMasterTemplateField(string templateid)
        {
            if (ddlReportTemplate.Items.Count == 0)
            {
                MsgBox.ErrPrompt(Page, "Template must create.");
                return;
            }
            LeaveTakenReportAdapter adtLeaveTaken = new LeaveTakenReportAdapter();
            bool bStat = false;
            bStat = adtLeaveTaken.GetMasterTemplateFieldById(ref DbConn, ref dtMaster, templateid);
            if (!bStat)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                if (dtMaster != null && dtMaster.Rows.Count > 0)
                {
                    Session["MasterTemplateDataTable"] = dtMaster;
                }
            }          
        }

        /// <summary>
        /// Builds the SELECT list from dtItem. Type "D" fields become CONVERT(VARCHAR(10),
        /// LX.field, 103), which is SQL Server's dd/mm/yyyy style, under the field's own name.
        /// APRROVED becomes a CASE that returns P, R or V from HR_RECOMMEND when APRROVED is empty,
        /// and Y otherwise. Other fields are taken as LX.field.
        /// </summary>
        protected void SetQuery()
        {
            if (ddlReportTemplate.Items.Count == 0)
            {
                MsgBox.ErrPrompt(Page, "Template must create.");
                return;
            }
            
            string qTemplateField = string.Empty;
            

            for (int i = 0; i < dtItem.Rows.Count; i++)
            {
                DataRow dr = dtItem.Rows[i];
                if (dr["DATATYPE"].ToString() == "D")
                {
                    qTemplateField = qTemplateField + "CONVERT(VARCHAR(10)," + "LX." + dr["FIELDNAME"].ToString() + ", 103)" + dr["FIELDNAME"].ToString();
                    // Commas separate entries but never follow the last row. Example: rows
                    // LEAVE_CODE (not D) then DATE (D) give "LX.LEAVE_CODE,
                    // CONVERT(VARCHAR(10),LX.DATE, 103)DATE".
                    if (i != (dtItem.Rows.Count - 1))
                    {
                        qTemplateField = qTemplateField + ", ";
                    }
                }
                else
                {
                    if (i < (dtItem.Rows.Count - 1))
                    {
                        if (dr["FIELDNAME"].ToString() == "APRROVED")
                        {
                            qTemplateField = qTemplateField + "\r\n" + " APRROVED =   CASE" + "\r\n" +
                                            " WHEN (E.HR_RECOMMEND = '0' AND E.APRROVED = '') THEN 'P'" + "\r\n" +
                                            " WHEN (E.HR_RECOMMEND = '1' AND E.APRROVED = '') THEN 'R'" + "\r\n" +
                                            " WHEN (E.HR_RECOMMEND = '2' AND E.APRROVED = '') THEN 'V'" + "\r\n" +
                                            " ELSE 'Y' END,";
                        }
                        else
                        {
                            qTemplateField = qTemplateField + "LX." + dr["FIELDNAME"].ToString() + ", ";
                        }
                    }
                    else
                    {
                        if (dr["FIELDNAME"].ToString() == "APRROVED")
                        {
                            qTemplateField = qTemplateField + "\r\n" + " APRROVED =   CASE" + "\r\n" +
                                            " WHEN (E.HR_RECOMMEND = '0' AND E.APRROVED = '') THEN 'P'" + "\r\n" +
                                            " WHEN (E.HR_RECOMMEND = '1' AND E.APRROVED = '') THEN 'R'" + "\r\n" +
                                            " WHEN (E.HR_RECOMMEND = '2' AND E.APRROVED = '') THEN 'V'" + "\r\n" +
                                            " ELSE 'Y' END";
                        }
                        else
                        {
                            qTemplateField = qTemplateField + "LX." + dr["FIELDNAME"].ToString();
                        }
                    }
                }
            }

            // The subquery collects matching LEAV_TRX ids by leave code, employee, date and
            // approval, grouped by id and employee. The outer query keeps EMPLEAVE rows with those
            // ids and applies SetStatus.
            sSQL = " SELECT " + qTemplateField + "\r\n" +
                   " FROM EMPLEAVE E,LEAV_TRX LX,EMPLOYEE EE WHERE E.ID IN " + "\r\n" +
                   " (SELECT L.ID FROM LEAV_TRX L" + "\r\n" +
                   " WHERE L.LEAVE_CODE IN (" + EMSGlobal.SetFromToQuery(ddlLeaveCodeFrom, ddlLaeveCodeTo) + ")" + "\r\n" +
                   " AND L.EMPCODE IN  (" + EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee) + ")" + "\r\n" +
                   " AND DATE BETWEEN '" + Convert.ToDateTime(txtStartDate.Text).ToString("yyyy-MM-dd") + "' AND '" + Convert.ToDateTime(txtEndDate.Text).ToString("yyyy-MM-dd") + "'" + "\r\n" +
                   " " + SetLeaveTrxSubQuery() + "\r\n" +
                   " GROUP BY L.ID,L.EMPCODE)" + "\r\n" +
                   " " + SetStatus();

            // LeaveTakenReport_Flexcel.aspx reads the query from this session key.
            Session["SQLQUERY_LEAVETAKENRPT"] = sSQL;
        }

        /// <summary>
        /// Returns false and sets validMsg when the "To" employee comes before the "From" employee
        /// in the list order.
        /// </summary>
        protected bool CheckValidation()
        {

            bool a = false;

            int b = 0;
            int c = 0;

            b = ddlFromEmployee.SelectedIndex;
            c = ddlToEmployee.SelectedIndex;
            if (c < b)
            {
                validMsg = "Please check From/To Employee.";
                return a;
            }

            return a = true;
        }

        #region Button

        protected void btnReport_Click(object sender, EventArgs e)
        {
            Session["SQLQUERY_LEAVETAKENRPT"] = null;

            bool checkstatus = false;

            // With "All" unchecked, at least one status box must be selected before a query is
            // built.
            if (!chkAll.Checked)
            {
                for (int i = 0; i < chkReportType.Items.Count; i++)
                {
                    if (chkReportType.Items[i].Selected == true)
                    {
                        checkstatus = true;
                        break;
                    }
                }
                if (!checkstatus)
                {
                    MsgBox.MsgPrompt(Page, "Please select leave type (Filter By).");
                    return;
                }
            }

            // For Excel
            if (ddlReportTemplate.SelectedIndex != -1)
            {
                // The template fields are loaded only when a template is selected. SetQuery below
                // depends on dtItem from this step.
                OpenDB();
                GetItemTemplateField(ddlReportTemplate.SelectedValue);
                GetMasterTemplateField(ddlReportTemplate.SelectedValue);
                CloseDB();
            }
            SetQuery();

            // Sets the status text from SetStatus, which SetQuery calls, in session for the popup
            // page.
            Session["LeaveStatus"] = sCheckStatus; //To show Leave Status in EXCEL Report Heading

            string sPage = "LeaveTakenReport_Flexcel.aspx";
            // Opens the report page in an 800 by 600 popup, and that page picks up the session
            // values set above.
            ShowDialogPopup(Page, sPage, true, true, true, true, true, 800, 600);
        }

        #endregion

        /// <summary>
        /// "All" selects and locks every status box, and clearing it deselects and unlocks them.
        /// SetStatus and SetLeaveTrxSubQuery check chkAll first, so the individual boxes matter
        /// only when it is off.
        /// </summary>
        protected void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAll.Checked)
            {
                for (int i = 0; i < chkReportType.Items.Count; i++)
                {
                    chkReportType.Items[i].Selected = true;
                    chkReportType.Items[i].Enabled = false;
                }
            }
            else
            {
                for (int i = 0; i < chkReportType.Items.Count; i++)
                {
                    chkReportType.Items[i].Selected = false;
                    chkReportType.Items[i].Enabled = true;
                }
            }
        }
    }
}
