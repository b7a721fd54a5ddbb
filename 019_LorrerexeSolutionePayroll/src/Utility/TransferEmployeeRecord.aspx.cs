/*
 * Copies one employee, or a list of employees uploaded from a spreadsheet, from the logged-in
 * company database into a chosen target database, with optional modules such as leave, claims,
 * timesheets and career history. Page_Load fills the source employee, target database and target
 * company lists. The progress bar's RunTask handler builds a TransferEmpRecItem and runs
 * TransferEmpRecord inside one transaction, committing only when it returns true.
 * TransferEmpRecord validates the input, checks source data and target schemas through
 * CheckingDatabaseTablesAndSchema, then copies rows through PerformTranferData and the TEMP_ID
 * helpers. Results and errors go into session keys, which btnRefreshData_Click later shows and
 * clears.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.Collections;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Adapter;
using Lorrerex.PayrollCore.BusinessLogic;
using EO.Web;
using eSolution.ePayroll.Adapters;
using CustomDropDown;
using Newtonsoft.Json;
using Lorrerex.eSolution.ePayroll;
using System.Linq;
using Menu = System.Web.UI.WebControls.Menu;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class TransferEmployeeRecord : EPayrollBasePage
    {

        /// <summary>
        /// Page-level outcome flag that most adapter calls in this class overwrite.
        /// TransferEmpRecord returns its final value, so the last call that assigned it decides the
        /// reported result. CompanyDataBindByCountry and CheckCodeOnEMPLOYEE declare their own
        /// local bResult, so they leave this field untouched.
        /// </summary>
        bool bResult = false;

        /// <summary>
        /// Upper-cased user id from the payroll token, set on every request in Page_Load; it is
        /// stamped on the transfer item and written into both audit entries.
        /// </summary>
        protected string sUserId = string.Empty;
        private string userid = string.Empty;
        private string epayrollUserID = string.Empty;

        /// <summary>
        /// Supplies the global query used to fill the employee list and the CheckHasRecord call
        /// used during per-table schema checks.
        /// </summary>
        EMSGlobal adtEmsGlobal = new EMSGlobal();

        /// <summary>
        /// Login company name. RunTask also uses it as the source database name in brackets, and it
        /// is compared with the target database to detect same-database transfers.
        /// </summary>
        public string sLoginCompany = string.Empty;
        private string sPeriod = string.Empty;
        private string sCycle = string.Empty;
        private string scountry = string.Empty;
        /// <summary>
        /// Scratch values for progress: the percentage is computed as a double and then rounded to
        /// an int for UpdateProgress.
        /// </summary>
        double dCalc = 0;
        int iCalc = 0;
        private string sShowAllCompany = string.Empty;
        /// <summary>
        /// Value read from the payroll token in Page_Load and passed unchanged to MatchCode.
        /// </summary>
        private string kfcparam = "";
        /// <summary>
        /// Setup parameter loaded on each request. When it equals "1", UpdateSourceEmployeeNoWinID
        /// runs on each source employee after that employee's transfer.
        /// </summary>
        private string WinIDDuplicateCheck = "";

        /// <summary>
        /// Login year; Page_Load derives FromDate and ToDate from it as the first and last day of
        /// that year, and those bound the employee list.
        /// </summary>
        private int year;
        /// <summary>
        /// XQuery comes from the payroll token and UQuery from EmsGlobalQuery; both are passed to
        /// FillDropDownList when the employee list is built.
        /// </summary>
        private string XQuery;
        private string UQuery;
        private DateTime FromDate;
        private DateTime ToDate;
        /// <summary>
        /// Created for each transfer on the open connection and transaction, so the source-side
        /// audit entry commits or rolls back with the rest of the transfer.
        /// </summary>
        private AUDIT auditmain;
        
        /// <summary>
        /// Reads login and payroll tokens on every request and binds the lists only on the first
        /// load. The JQuery dialogs and the progress bar range are set up on every request,
        /// postbacks included.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Requires both EPayrollToken and LoginToken in session; if either is missing, the
            // property access after the cast throws.
            sUserId = ((EPayrollToken)Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            year = ((LoginToken)Session["LoginToken"]).Year.ToInt();
            sLoginCompany = ((LoginToken)Session["LoginToken"]).Company;
            sPeriod = ((LoginToken)Session["LoginToken"]).Period;
            sCycle = ((LoginToken)Session["LoginToken"]).Cycle;
            FromDate = Convert.ToDateTime("01/01/" + year.ToString());
            ToDate = Convert.ToDateTime("31/12/" + year.ToString());
            UQuery = adtEmsGlobal.EmsGlobalQuery();
            XQuery = ((EPayrollToken)Session["EPayrollToken"]).XQuery;
            scountry = (Session["EPayrollToken"] as EPayrollToken).Country;
            sShowAllCompany = (Session["EPayrollToken"] as EPayrollToken).ShowAllCompany;
            kfcparam = (Session["EPayrollToken"] as EPayrollToken).Payroll_Custom_TORMENEX;
            Core.BaseAdapter baseAdp = new Core.BaseAdapter();
            WinIDDuplicateCheck = baseAdp.LoadSetupParam("ad_id_duplicate_type", "ePayroll");
            // Cleared on every request, so the status box only shows what the current postback
            // writes, in practice the refresh button's report.
            txtStatus.Text = string.Empty;

            renderControlLogic();

            if (!Page.IsPostBack)
            {
                // Clears the result keys left by an earlier run so the refresh button cannot
                // report stale output on a fresh page.
                this.Session["invalidate_empNo"] = null;
                this.Session["completed_emp_no_list"] = null;
                this.Session["sb_table_completed"] = null;

                // The effective date only matters for career transfers, so it starts disabled
                // unless the career option is already ticked.
                if (!chkCareer.Checked)
                {
                    dtpEffectiveDate.Enabled = false;
                }
                // One connection covers all first-load binding and is closed at the end of the
                // block; event handlers that need the database open their own.
                OpenDB();


                 empddlDatabinding();
                // SaaS mode needs the SaaS app setting to be "1" and a non-empty SaasTransferDB
                // list in session; otherwise targets come from the SqlDatabase app setting.
                if (ConfigurationManager.AppSettings["SaaS"] != null && ConfigurationManager.AppSettings["SaaS"] == "1" && EPayrollSession.SaasTransferDB != string.Empty)
                {
                    SaasDBBinding();
                }
                else
                {
                    BindDatabase();
                }



                // An empty target list means there is nowhere to transfer to, so the transfer
                // button is disabled and the company list is left unbound.
                if (ddlTargetDatabase.Items.Count == 0)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "This module not applicable for single database environment.", false);

                    btnTransferEmp.Enabled = false;

                }
                else
                {
                    // Companies are loaded for whichever target database is selected first;
                    // ddlTargetDatabase_Changed reloads them when the selection changes.
                    CompanyDataBindByCountry();
                    btnTransferEmp.Enabled = true;
                }

                CloseDB();
            }
            // Dialog and progress bar setup runs on postbacks too, so the client scripts and the 1
            // to 100 range exist on every render.
            JqueryConfirmDialog(85);
            JqueryAlertBox(MessageIcon.Warning, "AlertValidateExtension");
            pbProgress.Maximum = 100;
            pbProgress.Minimum = 1;

            // Binds the employee search pop-up, which loads EmployeeSearch.aspx in an iframe, to
            // the btnEmpNo button.
            JQueryDialog("divEmployeeSearch", "btnEmpNo", "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None,
                       "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");
        }

        #region Binding Dropdown
        /// <summary>
        /// Fills ddlEmpNo with EMP_NO values using the global queries and the login-year range,
        /// then puts a blank entry at the top and selects it, so no source employee is picked by
        /// default.
        /// </summary>
        private void empddlDatabinding()
        {
            Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlEmpNo, FromDate, ToDate, true, year.ToString());
            ddlEmpNo.Items.Insert(0, new ListItem("", ""));

            // After the blank insert the list always holds at least one item, so index 0 is always
            // selected here.
            if (ddlEmpNo.Items.Count > 0)
            {
                ddlEmpNo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Adds each comma-separated name from the SqlDatabase app setting as a target. Only the
        /// whole string is trimmed, so "DB_A, DB_B" yields "DB_A" and " DB_B", keeping the inner
        /// space.
        /// </summary>
        private void BindDatabase()
        {
            string[] sDatabase = null;

            if (ConfigurationManager.AppSettings["SqlDatabase"] != null)
            {
                sDatabase = ConfigurationManager.AppSettings["SqlDatabase"].ToString().Trim().Split(',');

                if (sDatabase != null)
                {
                    for (int i = 0; i < sDatabase.Length; i++)
                    {
                        ddlTargetDatabase.Items.Add(sDatabase[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the target list from the session's SaaS transfer list. Each entry is trimmed and
        /// upper-cased, so "db_a, db_b" yields "DB_A" and "DB_B".
        /// </summary>
        private void SaasDBBinding()
        {
            string[] sDatabase = null;
            if (EPayrollSession.SaasTransferDB != string.Empty)
            {
                sDatabase = EPayrollSession.SaasTransferDB.Split(',');
                if (sDatabase.Length > 0)
                {
                    for (int i = 0; i < sDatabase.Length; i++)
                    {
                        ddlTargetDatabase.Items.Add(sDatabase[i].Trim().ToUpper());
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds ddlCompany from the stblComp table of the selected target database, filtered by
        /// the login country. A blank entry is always put on top, and TransferEmpRecord rejects
        /// that blank as a missing target company.
        /// </summary>
        protected void CompanyDataBindByCountry()
        {
            ddlCompany.Items.Clear();

            TransferEmpRecord adtTrans = new TransferEmpRecord();
            // The bracketed form goes into SQL as a database qualifier; the bare name is used for
            // the existence check.
            string sTargetDatabase = "[" + ddlTargetDatabase.SelectedValue + "]";
            string sDbName = ddlTargetDatabase.SelectedValue;

            if (ConfigurationManager.AppSettings["SaaS"] != null && ConfigurationManager.AppSettings["SaaS"] == "1" && EPayrollSession.SaasTransferDB != string.Empty)
            {
                bool doesExist = false;
                // In SaaS mode the selected name is first checked against the server's databases.
                // A failed check shows the connection error and closes the connection; a missing
                // database shows a message and stops without filling companies.
                bool dbresult = adtTrans.CheckDBInServer(ref DbConn, false, sDbName, ref doesExist);
                if (!dbresult)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                if (!doesExist)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid database name. [" + sDbName + "].", false);
                    return;
                }
            }

            DataTable dtCompany = null;
            // The adapter fills DbConn.dbDataSet under the table name "stblComp"; a false result
            // is reported as an invalid database name and the connection is closed.
            bool bResult = adtTrans.GetCompanyByCountry(ref DbConn, "stblComp", scountry, sTargetDatabase);
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid database name. " + sTargetDatabase, false);
                CloseDB();
                return;
            }
            else
            {
                
                // Companies are bound only when rows came back; with none, the list ends up
                // holding just the blank entry added below.
                if (DbConn.dbDataSet.Tables["stblComp"] != null && DbConn.dbDataSet.Tables["stblComp"].Rows.Count > 0)
                {
                    dtCompany = DbConn.dbDataSet.Tables["stblComp"];
                    ddlCompany.Items.Clear();
                    Lorrerex.WebUtil.WebControl.FillDropDownList(dtCompany, ddlCompany, "COMPANYCODE", "COMPANYNAME");
                    ddlCompany.DataBind();
                }
                // Drops any "ALL" entry from the list so only a single concrete company can be
                // picked as the target.
                ddlCompany.Items.Remove(ddlCompany.Items.FindByValue("ALL"));
                ddlCompany.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Target database change: opens a connection for the company reload, because connections
        /// are closed at the end of every request.
        /// </summary>
        protected void ddlTargetDatabase_Changed(object sender, EventArgs e)
        {
            OpenDB();
            CompanyDataBindByCountry();
            CloseDB();
        }
        #endregion

        #region Main Process

        /// <summary>
        /// Runs one whole transfer inside the caller's transaction. It validates input, builds the
        /// table lists, checks employee existence and schema fit, copies data per employee, then
        /// fixes parent links and drops TEMP_ID columns for timesheet and claim tables. Early input
        /// errors go to the progress text; existence and schema errors go to session keys for the
        /// refresh button. Any false return makes the caller roll back.
        /// </summary>
        protected bool TransferEmpRecord(TransferEmpRecItem item, ProgressTaskEventArgs e)
        {
            string sTargetDatabase = string.Empty;
            StringBuilder sbInvalidField = new StringBuilder();
            StringBuilder sbCompleteList = new StringBuilder();

            List<string> lstErrorMassTranferEmpNo = new List<string>();
            // User, cycle and period are stamped on the item because the adapter calls read them
            // from there and not from the page.
            item.sUSERID = sUserId;
            item.sCYCLE = sCycle;
            item.sPERIOD = sPeriod;
            List<string> empcodeCheckResultList = new List<string>();
            DataTable dtTransferTbl = new DataTable();

            Dictionary<string, string> alreadyCheckedTables = new Dictionary<string, string>();

            /* Start ~ Fail if Target company code is Empty */
            if (ddlCompany.SelectedValue == "")
            {
                // Target company blank means the blank top entry of ddlCompany is still selected.
                e.UpdateProgress(0, "Target Company Required.!");
                return false;
            }
            /* End ~ Fail if Target company code is Empty */

            /* Start ~ Fail if Target employee # is Empty */
            if (!chkMastTranfer.Checked)
            {
                // A single transfer needs a typed target number; mass transfer takes its target
                // numbers from the uploaded grid instead.
                if (string.IsNullOrEmpty(txtTargetEmpNo.Text.Trim()))
                {
                    e.UpdateProgress(0, "Target Employee No. Required.!");
                    return false;
                }
            }
            /* End ~ Fail if Target employee # is Empty */

            /* Start ~ If Career is checked, check if Effective date is selected */
            if (chkCareer.Checked)
            {
                if (dtpEffectiveDate.Text == "")
                {
                    e.UpdateProgress(0, "Effective Date Required.!");
                    return false;
                }
            }
            /* End ~ If Career is checked, check if Effective date is selected */

            /* Start ~ Employee Numbers cannot be same */
            if (sLoginCompany.Trim().ToUpper() == ddlTargetDatabase.SelectedValue.Trim().ToUpper() && !chkMastTranfer.Checked)
            {
                // When source and target are the same database, reusing the source number would
                // clash, so equal numbers, compared trimmed and case-insensitively, are rejected.
                if (ddlEmpNo.SelectedValue.Trim().ToUpper() == txtTargetEmpNo.Text.Trim().ToUpper())
                {
                    this.Session["invalidate_empNo"] = "New Employee# cannot be same.";
                    return false;
                }
            }

            if (sLoginCompany.Trim().ToUpper() == ddlTargetDatabase.SelectedValue.Trim().ToUpper() && chkMastTranfer.Checked)
            {
                string ErrorEmpFound = string.Empty;
                // Mass version of the same rule: column 0 of each grid row is the source number
                // and column 1 the target number.
                for (int i = 0; i < gvMassEmpNo.Rows.Count; i++)
                {
                    if (gvMassEmpNo.Rows[i].Cells[0].Text.ToString().ToUpper().Trim() == gvMassEmpNo.Rows[i].Cells[1].Text.ToString().ToUpper().Trim())
                        ErrorEmpFound = ErrorEmpFound + gvMassEmpNo.Rows[i].Cells[0].Text.ToString().Trim() + "\r\n";

                    if (ErrorEmpFound != string.Empty)
                    {
                        this.Session["invalidate_empNo"] = "New Employee# cannot be same.\r\n" + ErrorEmpFound;
                        return false;
                    }
                }
            }
            /* End ~ Employee Numbers cannot be same */
            e.UpdateProgress(0, "Database schema validating in progress...\r\n------------------------\r\n");

            // dtTable receives table names and dtTableColumn table and column names from the
            // adapter search below; both drive the schema checks.
            DataTable dtTable = new DataTable();
            DataTable dtTableColumn = new DataTable();
            TransferEmpRecord adtTrans = new TransferEmpRecord();

            string sWhereCondition = "";
            // Malaysia adds two more table names. The string begins with the "','" separator so it
            // joins the list built next.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                sWhereCondition = "','EMPTP2','EMP_TAXREF_MY";
            }

            // Names are joined with "','" so the list can sit between single quotes in SQL. With
            // every option ticked and a non-Malaysia login, the final list is
            // EMPLOYEE','AUDITMAIN','TABLE_REF','TMS_JOURNAL','INTPASS','INTPASS_HIS. Each
            // unticked option appends its own tables.
            string filterTable = "EMPLOYEE','AUDITMAIN','TABLE_REF','TMS_JOURNAL" + sWhereCondition; // Include main tables that need to be tranferred.
            if (!chkIsPayrollTrax.Checked) filterTable += "','P_HTRX','YTDEMPL','BANKTRX"; // Include the "else filter tables" which are not commited from PRXOverTime.
            if (!chkCareer.Checked) filterTable += "','EMP_PROS";
            if (!chkFixedAllown.Checked) filterTable += "','EMP_ALW";
            if (!chkLeave.Checked) filterTable += "','EMPENT','EMPLEAVE','EMP_LVTX','LEAV_TRX','EMPLIEU";
            if (!chkClaim.Checked) filterTable += "','MEDICAL";
            if (!chkCostCentre.Checked) filterTable += "','COSTCTR";
            if (!chkLoan.Checked) filterTable += "','LOANS";
            if (!chkFamilyRecord.Checked) filterTable += "','FAMILY','E_FAMILY";
            if (!chkTpayslip.Checked) filterTable += "','TPAYSLIP";
            if (!chkEA.Checked) filterTable += "','TEASLIP";

            // Timesheet tables come from a separate transfer-table list with their parent-table
            // and link-column metadata, and are handled by the TEMP_ID path, not by the generic
            // table copy.
            if (chkTimeSheet.Checked)
            {
                // Include TIMSHEET and its related table. For e.g SWAP will only transfer if TIMESHEET is checked.
                bResult = adtTrans.GetTransferTables("TIMESHEET", true, ref DbConn, ref dtTransferTbl);
                if (dtTransferTbl != null && dtTransferTbl.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtTransferTbl.Rows)
                    {
                        if (dr["MY_PARENT_TABLE_NAME"].ToString().Trim() != string.Empty)
                        {
                            if (!empcodeCheckResultList.Contains(dr.Field<string>("MY_PARENT_TABLE_NAME")))
                            {
                                empcodeCheckResultList.Add(dr.Field<string>("TABLE_NAME"));
                                empcodeCheckResultList.Add(dr.Field<string>("MY_PARENT_TABLE_NAME"));
                            }
                        }
                    }
                }
            }

            // Claim tables are merged into the same list. If the timesheet option is off, the list
            // is still an empty DataTable, and Merge gives it the claim table's columns and rows.
            if (chkClaim.Checked)
            {
                DataTable dtClaim = new DataTable();
                bResult = adtTrans.GetTransferTables("CLAIM", true, ref DbConn, ref dtClaim);
                dtTransferTbl.Merge(dtClaim);
            }

            // The payroll-transaction flag is only set when ticked; otherwise the item keeps
            // whatever value it was created with.
            if (chkIsPayrollTrax.Checked)
            {
                item.bISPAYROLLTRX = chkIsPayrollTrax.Checked;
            }

            /* Start ~ Remove Temporary couple of tables first, validation purpose not data transferred yet*/

            filterTable += "','INTPASS','INTPASS_HIS";

            // Table names found with the built list drive the per-table loop in
            // CheckingDatabaseTablesAndSchema. A failure shows the connection error and returns
            // false, which rolls back the transaction.
            bResult = adtTrans.SearchTableName(ref DbConn, true, filterTable, ref dtTable);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return bResult;
            }

            // Columns for those tables are checked one by one against the source employee's data.
            bResult = adtTrans.SearchTableAndColumn(ref DbConn, true, filterTable, ref dtTableColumn);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return bResult;
            }
            /* End ~ Remove Temporary couple of tables first, validation purpose not data transferred yet*/

            /* Start ~ Validate Employee exists in Target database */
            DataTable tempdb = new DataTable();
            // Rows returned here are target employee numbers that already exist; each is listed,
            // and the transfer later stops because sbInvalidField is not empty.
            bResult = ValiDateEmployeeNumberInTarget(adtTrans, ref tempdb);

            if (tempdb != null && tempdb.Rows.Count > 0)
            {
                sbInvalidField.Append("\r\n\r\nEmployee# exist in Destination database.\r\n.......................................");
                for (int i = 0; i < tempdb.Rows.Count; i++)
                {
                    sbInvalidField.Append("\r\nEmp No: " + tempdb.Rows[i]["EMP_NO"].ToString());
                }
            }
            /* End ~ Validate Employee exists in Target database */

            /* Validate Employee exists in Source database */
            if (chkMastTranfer.Checked)
            {
                // Source existence is only checked in mass mode; a single transfer takes its
                // source from the ddlEmpNo list. Every grid row whose source number is missing
                // from the returned rows is collected.
                bResult = ValiDateEmployeeNumberSource(adtTrans, ref tempdb);
                if (tempdb == null || tempdb.Rows.Count == 0)
                {
                    sbInvalidField.Append("\r\n\r\nEmployee# NOT exist in Source database.\r\n.......................................");
                    for (int i = 0; i < gvMassEmpNo.Rows.Count; i++)
                    {
                        lstErrorMassTranferEmpNo.Add(gvMassEmpNo.Rows[i].Cells[0].Text.ToString().Trim());
                    }
                }
                else
                {
                    for (int i = 0; i < gvMassEmpNo.Rows.Count; i++)
                    {
                        var EmpNo = gvMassEmpNo.Rows[i].Cells[0].Text;
                        // Match on trimmed EMP_NO; for example, a grid value "E01 " matches a row
                        // holding "E01".
                        var results = tempdb.AsEnumerable().Where(x => x["EMP_NO"].ToString().Trim() == EmpNo.Trim());
                        var value = results.Count();

                        if (value == 0)
                        {
                            lstErrorMassTranferEmpNo.Add(EmpNo);
                        }
                    }
                }
            }

            // All problems found so far are joined into one message. Any message at all stores it
            // under invalidate_empNo and returns false before any data is copied.
            if (lstErrorMassTranferEmpNo.Count > 0)
            {
                sbInvalidField.Append("\r\n\r\nEmployee# NOT exist in Source database.\r\n.......................................");

                for (int i = 0; i < lstErrorMassTranferEmpNo.Count; i++)
                {
                    sbInvalidField.Append("\r\nEmp No: " + lstErrorMassTranferEmpNo[i].ToString());
                }
            }

            /* End ~ Validate Employee exists in Source database */

            if (sbInvalidField.Length > 0)
            {
                this.Session["invalidate_empNo"] = sbInvalidField.ToString();
                return false;
            }


            // Maps table name to the first column found holding the source employee's data. It is
            // filled by the schema check and later read by PerformTranferData to decide which
            // tables to copy.
            Hashtable completedTables = new Hashtable();

            bool isCheckingTableComplete = false;
            bool isCheckingTableMassComplete = true;

            // In mass mode every employee is checked against the same hashtable, so a table
            // recorded for an earlier employee is not checked again.
            if (chkMastTranfer.Checked)
            {
                for (int i = 0; i < gvMassEmpNo.Rows.Count; i++)
                {
                    item.sSOURCEEMPNO = gvMassEmpNo.Rows[i].Cells[0].Text.Trim();
                    item.sDESTINATIONEMPNO = gvMassEmpNo.Rows[i].Cells[1].Text.Trim();

                    isCheckingTableComplete = CheckingDatabaseTablesAndSchema(adtTrans, dtTable, dtTableColumn, item, ref completedTables);
                    if (!isCheckingTableMassComplete)
                    {
                        if (!isCheckingTableComplete)
                            isCheckingTableMassComplete = false;
                    }

                }
            }
            else
            {
                isCheckingTableComplete = CheckingDatabaseTablesAndSchema(adtTrans, dtTable, dtTableColumn, item, ref completedTables);
            }


            // A schema or transfer error message longer than ten characters left in session by the
            // checks aborts the run.
            if (this.Session["sb_table_completed"] != null && this.Session["sb_table_completed"].ToString().Length > 10)
                return false;

            if (!isCheckingTableComplete || !isCheckingTableMassComplete)
            {
                return false;
            }


            e.UpdateProgress(0, "\r\nTranfer start...\r\n------------------------\r\n");

            /* Start ~ Perform Get Empcode from Source Database and update Empcode to Target Database */
            if (chkTimeSheet.Checked || chkClaim.Checked)// Include TIMSHEET and its related table. For e.g SWAP will only transfer if TIMESHEET is checked.
            {
                // Before copying, each timesheet or claim table gets a TEMP_ID column in both
                // databases, filled on the source side, so copied rows can be matched back to
                // their parents afterwards.
                foreach (DataRow dr in dtTransferTbl.Rows)
                {
                    item.sTBLNAME = dr["TABLE_NAME"].ToString();
                    item.IdenttityColumn = dr["ID"].ToString();
                    item.EmployeeField = dr["EMP_COLUMN"].ToString().Trim();
                    item.MyLinkColumnToParent = dr["MY_LINK_COLUMN_TO_PARENT"].ToString().Trim();
                    item.ParentTableName = dr["MY_PARENT_TABLE_NAME"].ToString().Trim();

                    if (!CreateAndUpdateTempId(adtTrans, item, item.sTBLNAME, ref DbConn))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        bResult = false;
                        return false;
                    }
                    // Timesheet tables are taken out of the generic copy list because
                    // TransferInsert copies them; claim tables are not removed here.
                    if (dr["MODULE"].ToString().Trim() == "TIMESHEET")
                    {
                        if (completedTables.ContainsKey(item.sTBLNAME))
                            completedTables.Remove(item.sTBLNAME);
                        if (completedTables.ContainsKey(item.ParentTableName))
                            completedTables.Remove(item.ParentTableName);
                    }
                }
            }
            /* End ~ Perform Get Empcode from Source Database and update Empcode to Target Database */

            if (chkLeave.Checked)
            {
                // Leave tables with their own ID handling are removed from the generic copy;
                // EMPLEAVE is then re-inserted in PerformTranferData with its auto-increment
                // values captured.
                adtTrans.RemoveTablesRow(dtTable, "EMPLEAVE,LV_APPROVAL,LEAV_TRX");
                adtTrans.RemoveItemsFromHashtable(completedTables, "EMPLEAVE,LV_APPROVAL,LEAV_TRX");
            }

          
            // Holds the outcome of PerformTranferData and only decides whether the final 100%
            // message is sent; the method's return value is the shared bResult.
            bool isDataTransferCompleted = false;
           

            if (chkMastTranfer.Checked)
            {
                for (int i = 0; i < gvMassEmpNo.Rows.Count; i++)
                {
                    // Progress is the share of grid rows reached. With 4 rows, row index 0 gives
                    // 1/4 × 100 = 25 and index 3 gives 100.
                    dCalc = Convert.ToDouble(i + 1) / Convert.ToDouble(gvMassEmpNo.Rows.Count) * pbProgress.Maximum;
                    iCalc = Convert.ToInt32(dCalc);

                    item.sSOURCEEMPNO = gvMassEmpNo.Rows[i].Cells[0].Text.Trim();
                    item.sDESTINATIONEMPNO = gvMassEmpNo.Rows[i].Cells[1].Text.Trim();
                    
                    e.UpdateProgress(iCalc, "Emp No: " + item.sSOURCEEMPNO + " >> " + item.sDESTINATIONEMPNO  + " transferred!\r\n");

                    // The list of moved employees is kept in session under completed_emp_no_list
                    // for the refresh report; RunTask clears it if the run later rolls back.
                    sbCompleteList.Append("Emp No: " + item.sSOURCEEMPNO + " >> " + item.sDESTINATIONEMPNO + " transferred!\r\n");

                    // Each employee is copied with the same completedTables map, so all employees
                    // move the same set of tables; the first failure stops the whole run.
                    isDataTransferCompleted = PerformTranferData(adtTrans, item, e, completedTables);
                    if (!isDataTransferCompleted)
                        return false;

                    if (chkTimeSheet.Checked)// Include TIMSHEET table and its related table. For e.g SWAP will only transfer some of the workschedule data.
                    {
                        // Timesheet rows are copied per employee after the generic tables, using
                        // the TEMP_ID columns prepared earlier.
                        if (!TransferInsert(adtTrans, item, dtTransferTbl, ref DbConn))
                        {
                            MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            return false;
                        }
                    }
                    if (WinIDDuplicateCheck == "1")
                        adtTrans.UpdateSourceEmployeeNoWinID(ref DbConn, true, item.sSOURCEEMPNO.Trim());
                }


                this.Session["completed_emp_no_list"] = sbCompleteList;

            }
            else
            {
                // A single transfer takes its target number from the text box; the source number
                // was already set from ddlEmpNo by RunTask.
                item.sDESTINATIONEMPNO = txtTargetEmpNo.Text;

                isDataTransferCompleted = PerformTranferData(adtTrans, item, e, completedTables);

                if (chkTimeSheet.Checked)// Include TIMSHEET table and its related table. For e.g SWAP will only transfer some of the workschedule data.
                {
                    if (!TransferInsert(adtTrans, item, dtTransferTbl, ref DbConn))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return false;
                    }
                }
                if (WinIDDuplicateCheck == "1")
                    adtTrans.UpdateSourceEmployeeNoWinID(ref DbConn, true, item.sSOURCEEMPNO.Trim());
                
            }


            // After every employee is copied, each child table's link column to its parent is
            // rewritten in the target database, then the TEMP_ID columns are dropped from both
            // databases.
            if (chkTimeSheet.Checked || chkClaim.Checked)// Include TIMSHEET and its related table. For e.g SWAP will only transfer if TIMESHEET is checked.
            {
                foreach (DataRow dr in dtTransferTbl.Rows)
                {
                    item.sTBLNAME = dr["TABLE_NAME"].ToString();
                    item.IdenttityColumn = dr["IDENTITY_COLUMN"].ToString();
                    item.EmployeeField = dr["EMP_COLUMN"].ToString().Trim();
                    item.MyLinkColumnToParent = dr["MY_LINK_COLUMN_TO_PARENT"].ToString().Trim();
                    item.ParentTableName = dr["MY_PARENT_TABLE_NAME"].ToString().Trim();
                    item.ConditionQuery = dr["CONDITION_QUERY"].ToString().Trim();

                    if (item.ParentTableName != string.Empty)
                    {
                        string ParentEmpNoColumn = string.Empty;
                        string fromSubQuery = string.Empty;
                        // Claim rows look up their parent's employee column in the same list so
                        // the update can also match child and parent on the employee number.
                        if (dr["MODULE"].ToString().Trim() == "CLAIM") //Claim has more than two parent table.
                        {
                            DataRow drClaimParentRecord = dtTransferTbl.AsEnumerable().FirstOrDefault(tbl => tbl["TABLE_NAME"].ToString().Trim() == item.ParentTableName);
                            if (drClaimParentRecord != null)
                            {
                                ParentEmpNoColumn = drClaimParentRecord["EMP_COLUMN"].ToString().Trim();
                            }

                        }
                        // With EmployeeField EMP_NO, target number E'01 and parent column EMPNO,
                        // this builds " EMP_NO = 'E''01' AND C.EMP_NO = P.EMPNO ". It is empty
                        // when no parent employee column was found.
                        fromSubQuery = (string.IsNullOrEmpty(ParentEmpNoColumn)) ? "" : " " + item.EmployeeField + " = '" + (item.sDESTINATIONEMPNO ?? string.Empty).Replace("'", "''") + "' AND C." + item.EmployeeField + " = P." + ParentEmpNoColumn + " ";

                        if (!adtTrans.UpdateId(ref DbConn, item.sDESTINATIONDB, item.sTBLNAME, item.ParentTableName, item.MyLinkColumnToParent, true, item.ConditionQuery, fromSubQuery))
                        {
                            MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            return false;
                        }
                    }
                }

                // TEMP_ID is dropped only after all link updates have read it; dropping it earlier
                // would leave nothing to match parent and child rows on.
                foreach (DataRow dr in dtTransferTbl.Rows)
                {
                    item.sTBLNAME = dr["TABLE_NAME"].ToString();
                    if (!TempIdDelete(adtTrans, item, item.sTBLNAME, ref DbConn))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return false;
                    }
                }
            }


            if (isDataTransferCompleted)
            {
                e.UpdateProgress(100, "Completed...\r\n");
            }

            // Returns the shared flag, i.e. the last adapter result assigned in this run.
            return bResult;
        }

        /// <summary>
        /// Queries the target database's EMPLOYEE.EMP_NO for the new numbers; matching rows come
        /// back in tempdb. Mass mode builds a quoted list: rows E1 and E2 give "E1','E2','", and
        /// removing the last three characters leaves "E1','E2".
        /// </summary>
        protected bool ValiDateEmployeeNumberInTarget(TransferEmpRecord adtTrans, ref DataTable tempdb)
        {
            string sValue = string.Empty;
            if (chkMastTranfer.Checked && gvMassEmpNo.Rows.Count > 0)
            {
                for (int i = 0; i < gvMassEmpNo.Rows.Count; i++)
                {
                    // Single quotes inside a number are doubled so the value stays one SQL
                    // literal; O'N becomes O''N.
                    sValue = sValue + gvMassEmpNo.Rows[i].Cells[1].Text.Trim().Replace("'", "''") + "','";
                }
                sValue = sValue.Length > 0 ? sValue.Substring(0, sValue.Length - 3) : "";
            }
            else
            {
                sValue = txtTargetEmpNo.Text.Replace("'", "''");
            }

            bResult = adtTrans.IsHasEmpNo(ref DbConn, ref tempdb, true, "[" + ddlTargetDatabase.SelectedValue + "]", "EMPLOYEE", "EMP_NO", sValue);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return bResult;
            }

            return bResult;

        }

        /// <summary>
        /// Same list building as the target check, but over grid column 0 or the selected source
        /// employee. The adapter overload without a database name is used for the source.
        /// </summary>
        protected bool ValiDateEmployeeNumberSource(TransferEmpRecord adtTrans, ref DataTable tempdb)
        {
            string sValue = string.Empty;
            if (chkMastTranfer.Checked && gvMassEmpNo.Rows.Count > 0)
            {
                for (int i = 0; i < gvMassEmpNo.Rows.Count; i++)
                {
                    sValue = sValue + gvMassEmpNo.Rows[i].Cells[0].Text.Trim().Replace("'", "''") + "','";
                }
                sValue = sValue.Length > 0 ? sValue.Substring(0, sValue.Length - 3) : "";
            }
            else
            {
                sValue = ddlEmpNo.SelectedValue.Replace("'", "''");
            }

            bResult = adtTrans.IsHasEmpNo(ref DbConn, ref tempdb, true, sValue);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Builds a yyyyMM-style period from the effective date: year Y and month 3 give Y followed
        /// by "03". The month is zero-padded to two digits.
        /// </summary>
        private string FromPeriod(DateTime dtEffDate)
        {
            return dtEffDate.Year.ToString() + dtEffDate.Month.ToString().PadLeft(2, '0');
        }

        private string ToPeriod(DateTime dtEffDate)
        {
            return dtEffDate.Year.ToString() + "12";
        }




        /// <summary>
        /// Progress bar task: builds the transfer item from the page controls and runs
        /// TransferEmpRecord on one connection inside one transaction. Source and target databases
        /// are both addressed by bracketed names in that connection, so commit or rollback covers
        /// both sides.
        /// </summary>
        protected void pbProgress_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            TransferEmpRecItem item = new TransferEmpRecItem();

            item.sSOURCEEMPNO = ddlEmpNo.SelectedValue.Trim();
            item.sDESTINATIONDB = "[" + ddlTargetDatabase.SelectedValue + "]";
            item.DBNAME = ddlTargetDatabase.SelectedValue;
            item.sDESTINATIONEMPNO = txtTargetEmpNo.Text.Trim();

            item.sSOURCEDB = "[" + sLoginCompany + "]";

            item.sCODE = "DBTRANS";
            // The effective date is optional. When present it also sets the start period for
            // career records; when absent, dEFFDATE is null.
            if (!string.IsNullOrEmpty(dtpEffectiveDate.Text))
                item.dEFFDATE = Convert.ToDateTime(dtpEffectiveDate.Text);
            item.sDESTINATION_COMPANY = ddlCompany.SelectedValue;
            item.sCOUNTRY = scountry;
            if (!string.IsNullOrEmpty(dtpEffectiveDate.Text))
            {
                item.dEFFDATE = dtpEffectiveDate.Text;
                item.sFROMPERIOD = FromPeriod(Convert.ToDateTime(item.dEFFDATE));
            }
            else
            {
                item.dEFFDATE = null;
            }


            OpenDB();
            // Starts the transaction that every later adapter call, and the AUDIT object, share
            // through DbConn.
            DbConn.TransBegin();
            try
            {
                if (chkMastTranfer.Checked)
                {
                    // Mass mode with no uploaded rows stores a message for the refresh button and
                    // returns; the finally block still closes the connection.
                    if (gvMassEmpNo.Rows.Count == 0)
                    {
                        this.Session["invalidate_empNo"] = "\r\nEmployee not found in mass transfer. Please upload the employee list.";
                        return;
                    }
                }
                bool TransferEmpRecord_Result = TransferEmpRecord(item, e);
                if (TransferEmpRecord_Result)
                {
                    DbConn.TransCommit();
                }
                else
                {
                    // On a false result the list of moved employees is cleared, since the rollback
                    // undoes them.
                    this.Session["completed_emp_no_list"] = null;
                    DbConn.TransRollback();
                }
            }
            catch (Exception ex)
            {
                // Unexpected exceptions roll back, show the error and are rethrown to the progress
                // bar framework.
                DbConn.TransRollback();
                MsgBox.ErrCatch(this.Page, ex);
                throw;
            }
            finally
            {
                CloseDB();
            }

        }
        #endregion

        #region Inspection Code

        protected void btnTransferEmp_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only the LEAVE_SCHEME column is checked: the adapter compares the target employee's
        /// leave scheme with LSC codes in the target database and appends findings to sb. Any other
        /// column name returns false without a query.
        /// </summary>
        protected bool CheckCodeOnEMPLOYEE(string dbTarget, string sCheckColumnName, string sEmpNO, TransferEmpRecord adtTrans, ref StringBuilder sb)
        {
            bool bResult = false;
            if (sCheckColumnName == "LEAVE_SCHEME")
            {
                bResult = adtTrans.CheckCodeOnEmployeeTable(ref DbConn, true, "[" + dbTarget + "]", sCheckColumnName, "LSC", sEmpNO, ref sb);
                if (!bResult)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return bResult;
                }
            }
            return bResult;
        }
        #endregion

        #region Efiles
        /// <summary>
        /// Validates and saves an uploaded spreadsheet, then loads its first two columns into
        /// gvMassEmpNo as source and target employee numbers. Checks run in order: extension, file
        /// header, name length, name pattern, size. The first one that fails shows a message and
        /// stops.
        /// </summary>
        protected void btnLoadData_Click(object sender, EventArgs e)
        {
            if (fuLoadData.HasFile)
            {
                string FileName = Path.GetFileName(fuLoadData.PostedFile.FileName);
                string Extension = Path.GetExtension(fuLoadData.PostedFile.FileName);
                #region Added 04-Jan-2025 start - Path validation
                // Default limit is 10.48576 × 1000 × 1000 = 10,485,760 bytes.
                double maxBytesSize = 10.48576 * 1000 * 1000;
                double getMaxUploadSize = 0;
                if (!String.IsNullOrEmpty(EPayrollSession.max_upload_size))
                {
                    getMaxUploadSize = Math.Truncate(getMaxUploadSize);
                    getMaxUploadSize = Convert.ToDouble(EPayrollSession.max_upload_size);
                }

                // A session setting above 1 multiplies that unit; a setting of 3 allows 3 ×
                // 10,485,760 = 31,457,280 bytes. An empty setting, or one of 1 or less, keeps the
                // default.
                if (getMaxUploadSize > 1)
                    getMaxUploadSize = getMaxUploadSize * (10.48576 * 1000 * 1000);  //max file size allow
                else
                    getMaxUploadSize = maxBytesSize;

                if (Extension.Trim().ToLower() != ".xls" && Extension.Trim().ToLower() != ".xlsx")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "File extension '" + Extension + "' is not allowed!<br>Please select .xls or .xlsx file only.", false);
                    return;
                }

                // Besides the name's extension, the file's own header bytes are checked by
                // ValidateUploadedFileHeader.
                if (!ValidateUploadedFileHeader(fuLoadData, Extension))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file type. Please select .xls or .xlsx file only!", false);
                    return;
                }

                if (FileName.Length > 255)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "File name with extension is too long." + FileName, false);
                    return;
                }

                // Allows letters, digits, space, '?', comma, underscore and dash, then a single
                // dot and an extension of 1 to 10 such characters. "staff list_2.xlsx" passes;
                // "a.b.xlsx" fails because of the second dot.
                string FilterFileName = "^([a-zA-Z0-9? ,_-]+)\\.(?!\\.)([a-zA-Z0-9? ,_-]{1,10})(?<!\\.)$";
                System.Text.RegularExpressions.Regex reFileName = new System.Text.RegularExpressions.Regex(FilterFileName);
                if (!reFileName.IsMatch(FileName))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file name.<br>Only accept Alpha-Numeric characters,Dash,Underscore and only 1 dot.<br>" + FileName, false);
                    return;
                }
                #endregion

                int fileSize = fuLoadData.PostedFile.ContentLength;
                //Check whether file size excceding allowable limit
                if (fileSize > getMaxUploadSize)
                {
                    // The allowed size is shown in multiples of the unit above; the file size uses
                    // integer division by 1,048,576, so a 700,000-byte file shows as 0 Mb.
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "File size is too large. Please select file size not exceed " + (getMaxUploadSize / (10.48576 * 1000 * 1000)).ToString() + " Mb.<br>['" + FileName + "'] files size: '" + (fileSize / (1024 * 1024)).ToString() + "' Mb", false);
                    return;
                }
                string FolderPath = "../Upload/MassTranfer/";

                // Files are saved under their own name in the MassTranfer upload folder;
                // DeleteAttachmentFile is called with that name first, and SaveAs writes the
                // uploaded content.
                string FilePath = Server.MapPath(FolderPath + FileName);
                DeleteAttachmentFile(FileName);
                fuLoadData.SaveAs(FilePath);
                Import_To_Grid(FilePath, Extension, FileName);
            }
        }

        /// <summary>
        /// Looks for the given name, used as a search pattern, in the employee upload folder. It
        /// deletes the first match after clearing its attributes so a read-only file can be
        /// removed.
        /// </summary>
        protected void DeleteAttachmentFile(string filename)
        {
            string path = Server.MapPath("../Upload/employee/");
            //get all the image files in the specified directory.
            string[] collections = Directory.GetFiles(path, filename);

            //if file collection count is not zero.
            if (collections.Length != 0)
            {
                // Forces a collection and waits for finalizers before the delete, so any finalizer
                // holding the file has run first.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                File.SetAttributes(collections[0].ToString(), FileAttributes.Normal);
                File.Delete(collections[0].ToString());
            }
        }


        /// <summary>
        /// Reads the saved workbook through OLE DB, using the Jet provider for .xls and the ACE
        /// provider for .xlsx. With HDR=No the first sheet row is read as data, and IMEX=1 sets the
        /// driver's import mode. The sheet read is always "Sheet1$".
        /// </summary>
        private void Import_To_Grid(string FilePath, string Extension, string FileName)
        {
            string conStr = "";
            switch (Extension.Trim().ToLower())
            {
                case ".xls":
                    conStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + FilePath + ";Extended Properties='Excel 8.0;HDR=No;IMEX=1;'";
                    break;
                case ".xlsx":
                    conStr = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + FilePath + ";Extended Properties='Excel 12.0 Xml;HDR=No;IMEX=1;'";
                    break;
            }

            OleDbConnection conn = new OleDbConnection(conStr);
            OleDbCommand oConn = new OleDbCommand();
            OleDbDataAdapter adapt = new OleDbDataAdapter();
            DataTable dt = new DataTable();

            oConn.Connection = conn;
            conn.Open();
            DataTable dtExcelSchema = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
            string SheetName = "Sheet1$";
            conn.Close();

            conn.Open();
            oConn.CommandText = "SELECT * From [" + SheetName + "]";
            adapt.SelectCommand = oConn;
            adapt.Fill(dt);
            conn.Close();

            if (dt.Columns.Count > 1)
            {
                // Keeps only the first two columns by removing from the right: with four columns,
                // indexes 3 and 2 are removed and 0 and 1 stay. A one-column sheet is left
                // unchanged.
                for (int i = dt.Columns.Count - 1; i >= 0; i--)
                {
                    if (i > 1)
                        dt.Columns.RemoveAt(i);
                }

                dt.AcceptChanges();
            }

            // Grid cell 0 becomes the source number and cell 1 the target number; the validation
            // and transfer code read them by those positions.
            gvMassEmpNo.DataSource = dt;
            gvMassEmpNo.DataBind();

            // The transfer button is enabled only when the sheet produced rows.
            if (dt.Rows.Count > 0)
            {
                btnTransferEmp.Enabled = true;
            }
            else
            {
                btnTransferEmp.Enabled = false;
            }

            DeleteAttachmentFile(FileName);
        }

        /// <summary>
        /// Deletes the file whose path is carried in the clicked button's CommandArgument, after
        /// forcing a collection as in DeleteAttachmentFile.
        /// </summary>
        protected void DeleteFile(object sender, EventArgs e)
        {
            string FilePath = (sender as Button).CommandArgument;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            File.Delete(FilePath);
        }

        #endregion

        /// <summary>
        /// Builds the status report from the session keys the transfer task left behind, then
        /// clears them. Precedence: schema errors replace the default text, the moved-employee list
        /// is appended, and validation errors replace everything before them.
        /// </summary>
        protected void btnRefreshData_Click(object sender, EventArgs e)
        {
            bool validation_error = false;

            txtStatus.Text = "Transfer Completed.";
            if (this.Session["sb_table_completed"] != null)
            {
                validation_error = true;
                txtStatus.Text = "Error: Please checked table and column should be identity...";
                txtStatus.Text += "\r\n----------------------------------------------\r\n" + this.Session["sb_table_completed"].ToString();
            }

            if (this.Session["completed_emp_no_list"] != null)
            {
                txtStatus.Text += "\r\n--------------------------------------------\r\nThe following employees has been tranferred.\r\n";
                txtStatus.Text += this.Session["completed_emp_no_list"].ToString();
            }


            // Validation failures overwrite any text built above, so only their message is shown.
            if (this.Session["invalidate_empNo"] != null)
            {
                validation_error = true;
                txtStatus.Text = "Validation Fail.\r\n.........................";
                txtStatus.Text += this.Session["invalidate_empNo"].ToString();
            }

            // Keys are cleared after reading so the next refresh does not repeat the same report.
            this.Session["completed_emp_no_list"] = null;
            this.Session["sb_table_completed"] = null;
            this.Session["invalidate_empNo"] = null;

            // Missing-code notes gathered by MatchCode and the leave scheme check are sent as a
            // plain-text download. Response.End ends the request, so the career message and error
            // box below are skipped in that case.
            if (this.Session["CODEMISSING"] != null)
            {
                string text = this.Session["CODEMISSING"].ToString();
                this.Session["CODEMISSING"] = null;

                Response.Clear();
                Response.ClearContent();
                Response.ClearHeaders();
                Response.AddHeader("Content-Disposition", "attachment;filename=Auto_Added_Code.txt");
                Response.ContentType = "text/plain";

                Response.Write(text);
                Response.End();
            }
            this.Session["CODEMISSING"] = null;

            // A career transfer with no validation error resets the target's service fields to
            // company defaults, so the user is told which fields to review and the uploaded grid
            // is emptied.
            if (chkCareer.Checked && !validation_error)
            {
                string info_message = "The follwing field(s) has been reset to Global Default Values of [Company: " + ddlCompany.SelectedValue + "]\r\n Please check on the Employment Tab.\r\n\r\n 1. Retired Age \r\n 2. Retirement Date \r\n 3. Probation Period\r\n 4. Confirmation Due\r\n 5. Confirmation On";

                gvMassEmpNo.DataSource = null;
                gvMassEmpNo.DataBind();

                MsgBoxPayroll(this.Page, MessageIcon.Info, info_message, false);
            }

            if (validation_error)
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Error. Please check in the Information box.", false);
        }

        /// <summary>
        /// Fixes the source-number column of each data row at 30% of the grid width.
        /// </summary>
        protected void gvMassEmpNo_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Cells[0].Width = new Unit("30%");
            }
        }



        /// <summary>
        /// Checks, table by table, whether the source employee has data in a column of a listed
        /// table; if so, it records the table in sbAlreadyCheckedTables and compares source and
        /// target column definitions. Problems go into one numbered report stored under
        /// sb_table_completed, and the method returns false. Otherwise it returns the shared flag.
        /// </summary>
        protected bool CheckingDatabaseTablesAndSchema(TransferEmpRecord adtTrans, DataTable dtTable, DataTable dtTableColumn, TransferEmpRecItem item, ref Hashtable sbAlreadyCheckedTables)
        {
            StringBuilder sbTableMissing = new StringBuilder();


            /* Start ~ Validate Table Schema between Source and Destination database is Not Empty */
            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                bool bEmpHasRecord = false;
                int iErrorTableCount = 0;

                for (int i = 0; i < dtTable.Rows.Count; i++)
                {
                    DataRow dr = dtTable.Rows[i];

                    // Column rows for the current table are selected by name from the column list
                    // built with the same table filter.
                    DataRow[] dtRelatedColumn = dtTableColumn.Select("TABLE_NAME='" + dr["TABLE_NAME"] + "'");
                    foreach (DataRow o in dtRelatedColumn)
                    {
                        string sSourceDBTablename = string.Empty;
                        string sDestinationDBTableName = dr["TABLE_NAME"].ToString().Trim();
                        string sDestinationDBColumnName = o["COLUMN_NAME"].ToString().Trim();

                        // EMP_CODE of EMP_PROS and EMP_BNK is skipped because PerformTranferData
                        // sets it in the target from the new employee number.
                        if (sDestinationDBTableName == "EMP_PROS" && sDestinationDBColumnName == "EMP_CODE")//Not going to tranfer from Source to Target.
                        {
                            continue;
                        }
                        if (sDestinationDBTableName == "EMP_BNK" && sDestinationDBColumnName == "EMP_CODE")//Not going to tranfer from Source to Target.
                        {
                            continue;
                        }


                        item.sTBLNAME = sDestinationDBTableName;
                        item.sCOLUMNNAME = sDestinationDBColumnName;

                        // In mass mode a table already recorded for an earlier employee ends this
                        // table's column loop at once, so each table is checked and compared only
                        // once per run.
                        if (chkMastTranfer.Checked)
                        {
                            if (sbAlreadyCheckedTables.Count > 0)
                            {
                                if (sbAlreadyCheckedTables.ContainsKey(item.sTBLNAME))
                                {
                                    break;
                                }
                            }

                            bResult = adtEmsGlobal.CheckHasRecord(ref DbConn, true, ref bEmpHasRecord, sDestinationDBTableName, sDestinationDBColumnName, item.sSOURCEEMPNO);
                            if (!bResult)
                            {
                                sbTableMissing.Append(DbConn.ErrMsg);
                            }
                        }
                        else
                        {
                            bResult = adtEmsGlobal.CheckHasRecord(ref DbConn, true, ref bEmpHasRecord, sDestinationDBTableName, sDestinationDBColumnName, item.sSOURCEEMPNO);
                            if (!bResult)
                            {
                                sbTableMissing.Append(DbConn.ErrMsg);
                            }
                        }



                        // Only tables where the source employee has data are recorded. The first
                        // matching column is stored as the value, and the ContainsKey guard keeps
                        // Add from throwing on a repeated table.
                        if (bEmpHasRecord)
                        {
                            //ignore the columns that is already checked.
                            if (sbAlreadyCheckedTables.Count > 0)
                            {
                                if (!sbAlreadyCheckedTables.ContainsKey(item.sTBLNAME))
                                    sbAlreadyCheckedTables.Add(item.sTBLNAME, item.sCOLUMNNAME);
                            }
                            else
                            {
                                sbAlreadyCheckedTables.Add(item.sTBLNAME, item.sCOLUMNNAME);
                            }


                            DataTable dt3 = new DataTable();
                            // Compares the table's columns between the target database and the
                            // login company database; rows in dt3 describe differences by column
                            // name, missing column and types or lengths.
                            bResult = adtTrans.CheckColumnMatchingInDb(ref DbConn, true, "[" + ddlTargetDatabase.SelectedValue.Trim() + "]", "[" + LoginSession.Company + "]", item.sTBLNAME, ref dt3);
                            if (!bResult)
                            {
                                sbTableMissing.Append(DbConn.ErrMsg);
                                this.Session["sb_table_completed"] = sbTableMissing;
                                return bResult;
                            }


                            if (dt3 != null && dt3.Rows.Count > 0)
                            {
                                // bFlag01 makes the numbered table heading appear once per
                                // comparison; bFlag02 records that something was reported, so one
                                // blank line closes the section.
                                bool bFlag01 = true;

                                bool bFlag02 = false;

                                for (int k = 0; k < dt3.Rows.Count; k++)
                                {
                                    // A non-empty Column value marks a column reported as
                                    // mismatched, and it is listed under the table heading.
                                    if (dt3.Rows[k]["Column"].ToString().Trim() != "")
                                    {
                                        bFlag02 = true;
                                        if (bFlag01)
                                        {
                                            iErrorTableCount++;
                                            sbTableMissing.Append(iErrorTableCount.ToString() + ". ---------- Table Name - (" + item.sTBLNAME + ") ------------\r\n\r\n");
                                        }
                                        sbTableMissing.Append(dt3.Rows[k]["ColumnName"].ToString().Trim() + " - " + dt3.Rows[k]["Column"].ToString().Trim() + "\r\n");
                                        bFlag01 = false;
                                    }
                                }

                                for (int k = 0; k < dt3.Rows.Count; k++)
                                {
                                    string sSourceDataType = dt3.Rows[k]["sDataType"].ToString().Trim().Trim().ToLower();
                                    string dDataType = dt3.Rows[k]["dDataType"].ToString().Trim().Trim().ToLower();
                                    string len = dt3.Rows[k]["Length"].ToString().Trim();
                                    if (len != "")
                                    {
                                        // Length problems are only judged for character types, on
                                        // either side of the comparison.
                                        if (sSourceDataType == "nchar" || sSourceDataType == "char" || sSourceDataType == "nvarchar" || sSourceDataType == "varhcar" || dDataType == "nchar" || dDataType == "char" || dDataType == "nvarchar" || dDataType == "varhcar")
                                        {
                                            string sLength = dt3.Rows[k]["sLength"].ToString();
                                            string dLength = dt3.Rows[k]["dLength"].ToString();
                                            // Lengths of n-prefixed types are halved before
                                            // comparing; a source nvarchar reported as 100 counts
                                            // as 50.
                                            if (sSourceDataType.StartsWith("n", StringComparison.InvariantCultureIgnoreCase) && sLength != string.Empty)
                                                sLength = (Convert.ToInt32(sLength) / 2).ToString();

                                            if (dDataType.StartsWith("n", StringComparison.InvariantCultureIgnoreCase) && dLength != string.Empty)
                                                dLength = (Convert.ToInt32(dLength) / 2).ToString();

                                            // A target longer than the source passes. Otherwise
                                            // the column is reported: source nvarchar 100 (50)
                                            // against target varchar 40 fails because 40 is not
                                            // greater than 50.
                                            if (Convert.ToInt32(dLength) > Convert.ToInt32(sLength))
                                                continue;

                                            bFlag02 = true;
                                            if (bFlag01)
                                            {
                                                iErrorTableCount++;
                                                sbTableMissing.Append(iErrorTableCount.ToString() + ". ---------- Table Name - (" + item.sTBLNAME + ") ------------\r\n\r\n");
                                            }
                                            sbTableMissing.Append(dt3.Rows[k]["ColumnName"].ToString().Trim() + " - " + dt3.Rows[k]["Length"].ToString().Trim() + "\r\n");
                                            bFlag01 = false;
                                        }

                                    }
                                }

                                if (bFlag02)
                                    sbTableMissing.Append("\r\n");
                            }
                        }
                    }
                }

            }
            /* End ~ Validate Table Schema between Source and Destination database is Not Empty */

            if (sbTableMissing.Length > 0)
            {

                // Any text in the report stores it for the refresh button and fails the run.
                this.Session["sb_table_completed"] = sbTableMissing;
                return false;
            }

            return bResult;

        }

        /// <summary>
        /// Copies one employee whose tables were already checked: first the EMPLOYEE row, then each
        /// recorded table, then code matching, leave, audit, company and statutory updates, and
        /// career data if ticked. Every failure stores its message under sb_table_completed and
        /// returns false. Exceptions are caught and turned into a false result.
        /// </summary>
        protected bool PerformTranferData(TransferEmpRecord adtTrans, TransferEmpRecItem item, ProgressTaskEventArgs e, Hashtable sbAlreadyCheckedTables)
        {
            string sNewCode = string.Empty;
            string sCodeValidation = string.Empty;
            string sDependentCode = string.Empty;
            StringBuilder sbInvalidField = new StringBuilder();

            try
            {
                /* Start ~ Perform base module (EMPLOYEE) to be the first transfer of data. */
                bResult = adtTrans.TransferEmployeeRecord(ref DbConn, item);
                // EMPLOYEE is copied first, and nothing else is tried if that fails.
                if (!bResult)
                {
                    sbInvalidField.Append(DbConn.ErrMsg);
                    this.Session["sb_table_completed"] = sbInvalidField;
                    return bResult;
                }
                /* End ~ Perform base module (EMPLOYEE) to be the first transfer of data. */

                /* Start ~ Perform transfer those tables which data schema has validated with Source and Target database is identical. */
                if (sbAlreadyCheckedTables.Count > 0)
                {
                    int iCount = 0;
                    // Tables are copied in Hashtable enumeration order, not the order in which
                    // they were checked.
                    foreach (DictionaryEntry kvp in sbAlreadyCheckedTables)
                    {
                        iCount++;
                        item.sTBLNAME = kvp.Key.ToString();
                        item.sCOLUMNNAME = kvp.Value.ToString();

                        if (!chkMastTranfer.Checked)
                        {
                            // Progress per table is only shown for single transfers; mass mode
                            // reports progress per employee instead.
                            dCalc = Convert.ToDouble(iCount + 1) / Convert.ToDouble(sbAlreadyCheckedTables.Count) * pbProgress.Maximum;
                            iCalc = Convert.ToInt32(dCalc);
                            e.UpdateProgress(iCalc, "Transfer Table [" + item.sTBLNAME + "]\r\n");
                        }

                        bResult = adtTrans.TransferOtherRecord(ref DbConn, item);
                        if (!bResult)
                        {
                            sbInvalidField.Append("\r\nTable:" + item.sTBLNAME + "\r\n");
                            sbInvalidField.Append(DbConn.ErrMsg);
                            this.Session["sb_table_completed"] = sbInvalidField;
                            return bResult;
                        }
                        // Tables whose employee column is EMP_NO get their EMP_CODE set from the
                        // new employee number, matching the EMP_CODE columns skipped during the
                        // schema check.
                        if (item.sTBLNAME == "EMP_BNK" && item.sCOLUMNNAME == "EMP_NO")
                            bResult = adtTrans.UpdateEmpCodeByEmpNo(ref DbConn, true, "EMP_BNK", item.sDESTINATIONEMPNO);

                        if (item.sTBLNAME == "EMP_PROS" && item.sCOLUMNNAME == "EMP_NO")
                            bResult = adtTrans.UpdateEmpCodeByEmpNo(ref DbConn, true, "EMP_PROS", item.sDESTINATIONEMPNO);
                    }
                }
                /* End ~ Perform transfer those tables which data schema has validated with Source and Target database is identical. */


                /* Start ~ Perform check on Code */
                string sMissingCode = "";
                StringBuilder SBDes = new StringBuilder();

                // MatchCode compares the employee's codes with the target's, using the login year
                // and the token value. Missing codes come back as text.
                bResult = adtTrans.MatchCode(ref DbConn, true, item, kfcparam, year.ToString(), ref sMissingCode);
                if (!bResult)
                {
                    sbInvalidField.Clear();
                    sbInvalidField.Append(DbConn.ErrMsg);
                    this.Session["sb_table_completed"] = sbInvalidField;
                    return bResult;
                }

                // Session plus string concatenates, with a missing key acting as empty, so notes
                // from several employees build up in one download.
                if (sMissingCode != string.Empty)
                {
                    this.Session["CODEMISSING"] += sMissingCode;
                }
                /* End ~ Perform check on Code */


                /* Start ~ Perform check on default Code on Employee which may affected the link tables in Target Database. */
                bResult = CheckCodeOnEMPLOYEE(ddlTargetDatabase.SelectedValue, "LEAVE_SCHEME", item.sDESTINATIONEMPNO, adtTrans, ref SBDes);
                // The leave scheme check runs on the new employee number in the target; its notes
                // in SBDes are added to the same download after the audit entries.
                if (!bResult)
                {
                    sbInvalidField.Clear();
                    sbInvalidField.Append(DbConn.ErrMsg);
                    this.Session["sb_table_completed"] = sbInvalidField;
                    return bResult;
                }
                /* End ~ Perform check on default Code on Employee which may affected the link tables in Target Database. */

                if (chkLeave.Checked)
                {
                    // Leave IDs are updated first, then the source EMPLEAVE rows for the employee
                    // are read and inserted into the target with their AUTOINC values captured.
                    bResult = adtTrans.UpdateLeaveTableID(ref DbConn, item);
                    if (!bResult)
                    {
                        sbInvalidField.Append(DbConn.ErrMsg);
                        this.Session["sb_table_completed"] = sbInvalidField;
                        return bResult;
                    }

                    DataTable dt2 = new DataTable();
                    TransferEmpRecItem sTargetItem = item;
                    sTargetItem.EmployeeField = "EMPCODE";
                    sTargetItem.sTBLNAME = "EMPLEAVE"; //from source
                    if (adtTrans.GetDataByTableNameAndColumnNameByValue(ref DbConn, true, sTargetItem, ref dt2))
                    {
                        adtTrans.LeaveInsertIntoDatabaseBAndCaptureAutoInc(ref DbConn, true, dt2, item.EmployeeField, item.sDESTINATIONEMPNO, "AUTOINC", item.sSOURCEDB, item.sDESTINATIONDB, "EMPLEAVE", "ID", null);
                    }
                }

                // Writes the audit row in the target database marking where the employee came
                // from; the second entry below records the move on the source side.
                bResult = adtTrans.InsertAuditMainTargetDB(ref DbConn, true, "[" + ddlTargetDatabase.SelectedValue + "]", "EMPLOYEE", "TRANSFER FROM. " + sLoginCompany, item.sSOURCEEMPNO, txtTargetEmpNo.Text, sUserId, DateTime.Now
                    , item.sDESTINATIONEMPNO, "TRANSFERED", "Transferd Employee Record.", "", sPeriod, sCycle);

                if (!bResult)
                {
                    sbInvalidField.Clear();
                    sbInvalidField.Append(DbConn.ErrMsg);
                    this.Session["sb_table_completed"] = sbInvalidField;
                    return bResult;
                }

                // Audit uses the same connection and transaction, so its entry is undone along
                // with the transfer on rollback.
                auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                auditmain.Generate("EMPLOYEE", "TRANSFER TO: [" + ddlTargetDatabase.SelectedValue + "]",
                                                item.sSOURCEEMPNO, item.sDESTINATIONEMPNO, sUserId, DateTime.Now, item.sDESTINATIONEMPNO, "TRANSFERED", "Transferd Employee Record.", "", sPeriod, sCycle);
                auditmain = null;


                if (SBDes.ToString() != string.Empty)
                {
                    this.Session["CODEMISSING"] += SBDes.ToString();
                }

                // Company fields in the target employee and setup data are updated to the chosen
                // target company.
                bResult = adtTrans.UpdateCompanyInEmployee(ref DbConn, true, item);
                if (!bResult)
                {
                    sbInvalidField.Clear();
                    sbInvalidField.Append(DbConn.ErrMsg);
                    this.Session["sb_table_completed"] = sbInvalidField;
                    return bResult;
                }

                bResult = adtTrans.UpdateCompanyInSetup(ref DbConn, true, item);
                if (!bResult)
                {
                    sbInvalidField.Clear();
                    sbInvalidField.Append(DbConn.ErrMsg);
                    this.Session["sb_table_completed"] = sbInvalidField;
                    return bResult;
                }

                // Malaysia logins also update the employee's statutory data.
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    bResult = adtTrans.UpdateEmpStatutory(ref DbConn, true, item);
                    if (!bResult)
                    {
                        sbInvalidField.Clear();
                        sbInvalidField.Append(DbConn.ErrMsg);
                        this.Session["sb_table_completed"] = sbInvalidField;
                        return bResult;
                    }
                }

                // Career transfers add a career record, generate global default data and update
                // service data, which is why the refresh button later lists the fields reset to
                // company defaults.
                if (chkCareer.Checked)
                {
                    bResult = adtTrans.InsertCareerRecord(ref DbConn, item);
                    if (!bResult)
                    {
                        sbInvalidField.Clear();
                        sbInvalidField.Append(DbConn.ErrMsg);
                        this.Session["sb_table_completed"] = sbInvalidField;
                        return bResult;
                    }

                    bResult = adtTrans.GenerateGlobalData(ref DbConn, true, item);
                    if (!bResult)
                    {
                        sbInvalidField.Clear();
                        sbInvalidField.Append(DbConn.ErrMsg);
                        this.Session["sb_table_completed"] = sbInvalidField;
                        return bResult;
                    }

                    bResult = adtTrans.UpdateEmpServ(ref DbConn, true, item);
                    if (!bResult)
                    {
                        sbInvalidField.Clear();
                        sbInvalidField.Append(DbConn.ErrMsg);
                        this.Session["sb_table_completed"] = sbInvalidField;
                        return bResult;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text is saved for the report, and the result is marked as failed.
                sbInvalidField.Append(ex.Message);
                // The exception message is also stored under sb_table_completed below, so the
                // refresh report shows it.
                bResult = false;
            }

            if (sbInvalidField.Length > 0)
            {
                this.Session["sb_table_completed"] = sbInvalidField;
            }

            return bResult;
        }



        /// <summary>
        /// Wraps the adapter call that copies a child table's rows linked to its parent; on failure
        /// it shows the connection error and clears the shared flag.
        /// </summary>
        private bool TransferModuleRelationTables(TransferEmpRecord adtTrans, TransferEmpRecItem item, ref DbConnect DbConn)
        {

            if (!adtTrans.TransferEModuleLink(ref DbConn, item))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                bResult = false;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prepares TEMP_ID for one table. Any old column is dropped on both sides, a fresh one is
        /// created in the source and destination databases, and it is then filled. The fill is
        /// limited to the source employee's rows when an employee column is known, and covers the
        /// whole table otherwise.
        /// </summary>
        private bool CreateAndUpdateTempId(TransferEmpRecord adtTrans, TransferEmpRecItem item, string TableName, ref DbConnect DbConn)
        {

            if (!TempIdDelete(adtTrans, item, TableName, ref DbConn))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                bResult = false;
                return false;
            }

            if (!adtTrans.CreateTempIdColumn(ref DbConn, true, item.sSOURCEDB, TableName, "TEMP_ID", true))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                bResult = false;
                return false;
            }

            if (!adtTrans.CreateTempIdColumn(ref DbConn, true, item.sDESTINATIONDB, TableName, "TEMP_ID", true))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                bResult = false;
                return false;
            }


            if (item.EmployeeField != string.Empty)
            {
                if (!adtTrans.UpdateTempId(ref DbConn, TableName, item.sSOURCEEMPNO, true, item.EmployeeField))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    bResult = false;
                    return false;
                }
            }
            else
            {
                if (!adtTrans.UpdateTempId(ref DbConn, TableName, true))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    bResult = false;
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Drops the TEMP_ID column from the given table in both databases; the false flag on
        /// CreateTempIdColumn selects removal. It runs before creation and after the link updates.
        /// </summary>
        private bool TempIdDelete(TransferEmpRecord adtTrans, TransferEmpRecItem item, string TableName, ref DbConnect DbConn)
        {

            if (!adtTrans.CreateTempIdColumn(ref DbConn, true, item.sSOURCEDB, TableName, "TEMP_ID", false))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                bResult = false;
                return false;
            }

            if (!adtTrans.CreateTempIdColumn(ref DbConn, true, item.sDESTINATIONDB, TableName, "TEMP_ID", false))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                bResult = false;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies timesheet tables in two passes, skipping claim tables. The first pass copies
        /// every table with an employee column. The second pass copies child tables through their
        /// parent links, so parent rows are already in the target when linked rows are written.
        /// </summary>
        private bool TransferInsert(TransferEmpRecord adtTrans, TransferEmpRecItem item, DataTable dtTransferTbl, ref DbConnect DbConn)
        {

            foreach (DataRow dr in dtTransferTbl.Rows)
            {
                item.sTBLNAME = dr["TABLE_NAME"].ToString();
                item.IdenttityColumn = dr["ID"].ToString();
                item.EmployeeField = dr["EMP_COLUMN"].ToString().Trim();
                item.MyLinkColumnToParent = dr["MY_LINK_COLUMN_TO_PARENT"].ToString().Trim();
                item.ParentTableName = dr["MY_PARENT_TABLE_NAME"].ToString().Trim();

                if (dr["MODULE"].ToString().Trim() == "CLAIM")
                {
                    continue;
                }

                if (item.EmployeeField != string.Empty)
                {
                    if (!adtTrans.TransferEModule(ref DbConn, item, false))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        bResult = false;
                        return false;
                    }
                }
            }

            foreach (DataRow dr in dtTransferTbl.Rows)
            {
                item.sTBLNAME = dr["TABLE_NAME"].ToString();
                item.IdenttityColumn = dr["IDENTITY_COLUMN"].ToString();
                item.EmployeeField = dr["EMP_COLUMN"].ToString().Trim();
                item.MyLinkColumnToParent = dr["MY_LINK_COLUMN_TO_PARENT"].ToString().Trim();
                item.ParentTableName = dr["MY_PARENT_TABLE_NAME"].ToString().Trim();

                if (dr["MODULE"].ToString().Trim() == "CLAIM")
                {
                    continue;
                }

                if (item.ParentTableName != string.Empty)
                {
                    if (!TransferModuleRelationTables(adtTrans, item, ref DbConn))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        bResult = false;
                        return false;
                    }
                }
            }

            

            return true;
        }

        /// <summary>
        /// The EA checkbox is only made visible for Malaysia logins; nothing here hides it for
        /// other countries.
        /// </summary>
        private void renderControlLogic()
        {
            if (EPayrollSession.Country == "MALAYSIA")
            {
                chkEA.Visible = true;
            }
        }

    }
}
