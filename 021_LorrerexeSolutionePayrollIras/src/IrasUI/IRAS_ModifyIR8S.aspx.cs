/*
 * Backs a web page where a user edits, for one employee and the login year, the twelve monthly
 * IR8S CPF wage and contribution rows and the additional-wage refund rows, under an original (O)
 * or amendment (A) batch. Page_Load fills a shared CommonClass parameter object from the login and
 * payroll tokens, the session and the query string, and on first load binds the employee list and
 * the monthly grid. The radio list switches between the monthly grid (D) and the refund grid; New,
 * Save, Delete and Cancel act on the grid being shown, and Save checks refund rows with
 * ValidateServer before writing them. The handlers open the database, call the adapters and close
 * it again, and update audits compare new values with the table snapshot kept in session at the
 * last load. The navigation buttons step through the employee table cached in ViewState by its
 * ROWNO column.
 */
#region Using Directives
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using System.Globalization;

#endregion

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_ModifyIR8S : IrasBasePage
    {
        #region Private Variable(s) (if any)
        /// <summary>
        /// Result of the last DataTable.Select on the cached employee table; Paginate and
        /// MoveButtonDisable read EMP_NO or ROWNO from its first row.
        /// </summary>
        private DataRow[] dr = null;
        private string sPeriod = string.Empty;
        private string Year = string.Empty;
        /// <summary>
        /// Parameter object handed to the adapter calls. Page_Load fills its year, period range,
        /// company, batch and user fields on each request, and the handlers set sEmpNo to the
        /// dropdown's employee just before each call.
        /// </summary>
        private CommonClass item = new CommonClass();
        /// <summary>
        /// Adapter used for the employee lookups in ddlEmployee_SelectedIndexChanged and Paginate;
        /// the other methods create their own instances.
        /// </summary>
        private IRAS_ModifyIR8s adt = new IRAS_ModifyIR8s();
        /// <summary>
        /// Scratch table shared by Employee_GetAll, GetIR8S, GetIRRefundRecord and btnNew, so it
        /// holds whatever the last of them loaded in this request. It is null at the start of every
        /// postback, because Page_Load fills it only on first load.
        /// </summary>
        private DataTable dt = null;
        private bool bResult = false;
        /// <summary>
        /// Selected employee's ROWNO and the last ROWNO, both set by MoveButtonDisable. They start
        /// at zero on each request because the page object is rebuilt for every request.
        /// </summary>
        private int intCurIndex = 0;
        private int intTotalcount = 0;

        #endregion


        #region Private Property(s) (if any)
        /// <summary>
        /// Employee number remembered across requests in session key IRAS.EMP_NO; a missing or
        /// empty value gives an empty string.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null)
                {
                    if ((Session["IRAS.EMP_NO"] != null) && (Session["IRAS.EMP_NO"].ToString() != string.Empty))
                        return Session["IRAS.EMP_NO"].ToString();
                    else
                        return string.Empty;
                }
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// Company code from the ComCode query-string parameter, URL-decoded; empty when the
        /// parameter is absent.
        /// </summary>
        private string SelectedCompanyCode
        {
            get
            {
                if (Request.QueryString["ComCode"] != null)
                    return Server.UrlDecode(Request.QueryString["ComCode"]);
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// Company code that Page_Load stores in session on the MCO path; empty when it is absent
        /// or blank.
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null)
                {
                    if (Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty)
                        return Session["IRAS.SelectedCompanyCode"].ToString();
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Batch indicator from the batch query-string parameter, URL-decoded. Page_Load copies it
        /// into item.sBatchIndicator, which becomes the REC_ID value of the IR8S and IRREFUND rows
        /// this page inserts and updates.
        /// </summary>
        private string batch
        {
            get
            {
                if (Request.QueryString["batch"] != null)
                    return Server.UrlDecode(Request.QueryString["batch"]);
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// Batch kept in session key IRAS.BATCH; Page_Load clears it on each request and sets it
        /// again only for O or A.
        /// </summary>
        private string SESSION_BATCH
        {
            get
            {
                if (Session["IRAS.BATCH"] != null)
                {
                    if (Session["IRAS.BATCH"].ToString() != string.Empty)
                        return Session["IRAS.BATCH"].ToString();
                }
                return string.Empty;
            }
        }
        #endregion

        #region Page Event(s)
        /// <summary>
        /// Runs on every request before any button or list handler and rebuilds the item parameter
        /// object, because page fields do not survive between requests. Data binding happens only
        /// on the first, non-postback request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            EMSGlobal iEMSGlobal = new EMSGlobal();
            // Cleared on every request and restored below only when the batch is O or A, so any
            // other batch leaves the key null.
            Session["IRAS.BATCH"] = null;
            Session["success_year_off_assessment"] = null;

            item.sYear = ((LoginToken)Session["LoginToken"]).Year.Trim();
            // The date range spans the first to the last day of the login year. The period range
            // runs from the year followed by 01 to the year followed by 12, the same yyyyMM form
            // that GetPeriod builds.
            item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
            item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
            item.sFromPeriod = item.sYear + "01";
            item.sToPeriod = item.sYear + "12";
            item.sXquery = ((PayrollToken)Session["PayrollToken"]).XQuery.Trim();
            item.sUquery = iEMSGlobal.EmsGlobalQuery();
            item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.Trim();
            item.UDRecordType = "A8S";

            item.sPARAM = "";


            // An Edit_EmpNo query parameter preselects that employee by storing it in session,
            // where the first-load binding below looks for it.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
            }
            if (Request.QueryString["param"] != null)
            {
                item.sPARAM = Request.QueryString["param"].Trim().ToUpper();
            }


            // Only O and A are kept. For O the amendment close button is hidden and for A the
            // original one, and the label names the record type; any other value leaves both
            // buttons visible and the label unchanged.
            if ((batch == "O") || (batch == "A"))
                Session["IRAS.BATCH"] = batch;

            if (batch == "A")
                closeIr8s.Visible = false;
            if (batch == "O")
                closeIr8s_Amend.Visible = false;
            if (batch == "O")
            {
                lblRecordType.Text = "Record Type - Original Record";
            }
            else if (batch == "A")
            {
                lblRecordType.Text = "Record Type - Amendment Record";
            }
            // HtmlEncode makes the query-string company code render as text.
            lblSelectedCompany.Text = Server.HtmlEncode(SelectedCompanyCode);

            item.sBatchIndicator = batch;
            item.sTableName = "APPD8B";
            // With the MCO flag on, an empty ComCode falls back to the company held in session,
            // and a non-empty ComCode replaces the session value. Example: with ComCode absent and
            // a code in session, that code is reused; with ComCode given, the session is updated
            // to it.
            if (PayrollSession.IsMcoVersion == "1")
            {
                if ((Session["IRAS.SelectedCompanyCode"] != null) &&
                        (Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty) &&
                            (SelectedCompanyCode == string.Empty))
                    item.sCompanyCode = Session["IRAS.SelectedCompanyCode"].ToString();
                else
                {
                    item.sCompanyCode = SelectedCompanyCode;
                    Session["IRAS.SelectedCompanyCode"] = SelectedCompanyCode;
                }
            }
            else
            {
                item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.Trim();
                // A company code of ALL ends the request here with a warning, so no employee list
                // or grid is bound and the confirm-dialog setup at the end of this method does not
                // run.
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select the company.");
                    return;
                }
            }



            // Replaces the query text assigned from the EMSGlobal instance above.
            item.sUquery = EMSGlobal.UserQuery();

            item.IsMcoVersion = (PayrollSession.IsMcoVersion == "1" ? true : false);

            // sEmpNo starts as the logged-in user's number and the handlers replace it with the
            // dropdown selection before their adapter calls; sCycle and sPeriod feed the audit
            // adapters.
            if (((LoginToken)Session["LoginToken"]) != null)
            {
                item.sEmpNo = LoginSession.EmpNo;
                item.sCycle = LoginSession.Cycle;
                item.sPeriod = LoginSession.Period;
            }

            if (((PayrollToken)Session["PayrollToken"]) != null)
            {
                item.sUserID = PayrollSession.sUserId;
            }


            // On first load only, the refund panel and populate button start hidden, the employee
            // table is loaded into ViewState, the dropdown is bound from it, and the monthly grid
            // is shown for the selected employee.
            if (!(Page.IsPostBack))
            {


                pnlRefund.Visible = false;

                btnPopulateCPFMax.Visible = false;

                OpenDB();

                Employee_GetAll();
                ddlEmployee_DataBind();

                // If the remembered session employee is in the list, it is selected; otherwise the
                // dropdown's default first item becomes the session employee, which keeps the
                // session and the selection in step.
                if (ddlEmployee.Items.Count > 0)
                {
                    if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
                        ddlEmployee.SelectedValue = EMP_NO;
                    else
                        AddEMP_NOIntoSession(ddlEmployee.SelectedValue);
                }
                // D selects the monthly IR8S view. GetIR8S runs after the selection is set because
                // it reads the employee from the dropdown.
                rdoSelect.SelectedValue = "D";
                GetIR8S();

                // MoveButtonDisable needs the ViewState table set by Employee_GetAll to find the
                // selected employee's ROWNO.
                MoveButtonDisable();

                CloseDB();

                if (ddlEmployee != null)
                    this.lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

            }
            JqueryConfirmDialog(85);
        }

        #endregion

        #region Private Method(s)

        private void AddEMP_NOIntoSession(string empNo)
        {
            Session["IRAS.EMP_NO"] = empNo;
        }
        #endregion

        #region Button Event(s)
        /// <summary>
        /// Creates default rows for the selected employee. It builds twelve monthly IR8S rows when
        /// the monthly grid is empty, filled from year-to-date payroll data where that exists.
        /// Through GenerateRFundDefault it also adds three blank refund rows when the refund grid
        /// is empty and the table holds none.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {

            OpenDB();
            try
            {
                btnCancel.Enabled = true;
                Dictionary<string, object> dicParam;

                CommonAdapter Comm = new CommonAdapter();
                // The audit adapter is keyed to the dropdown's employee together with the user,
                // period and cycle from item.
                AuditAdapter adtAudit = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());

                bool HasRecord = false;


                item.sEmpNo = ddlEmployee.SelectedValue;

                // The grid row count is what was bound at the last load, so defaults are created
                // only when the employee showed no monthly rows.
                if (gv8s.Rows.Count == 0)
                {

                    // Year-to-date figures are fetched only when the batch is not A. For A the
                    // fetch is skipped, and dt, null at the start of every postback, stays null,
                    // so only the twelve blank rows are inserted.
                    if (item.sBatchIndicator != "A")
                    {
                        bResult = adt.GetYTDEMPByEmpNo(ref DbConn, false, ref dt, item);
                        // A failed YTD fetch shows the error and leaves before any row is written.
                        if (bResult == false)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                    }
                    // Twelve or more YTD rows are inserted directly. Fewer rows, or none, first
                    // insert twelve zero rows, and the loop then updates the months that have YTD
                    // data. Example: 5 YTD rows give 12 zero inserts, then 5 updates matched on
                    // EMPCODE, PERIOD and REC_ID, leaving 7 months at zero.
                    if (dt == null || dt.Rows.Count < 12)
                    {
                        GenerateBlankData(item.sEmpNo, item.sBatchIndicator);
                        HasRecord = false;
                    }
                    else
                    {
                        HasRecord = true;
                    }

                    //IR8S

                    if (dt != null)
                    {

                        if (dt.Rows.Count > 0)
                        {

                            for (int j = 0; j < dt.Rows.Count; j++)
                            {
                                // Each YTD row's six wage and contribution amounts are copied, and
                                // REC_ID tags the row with the current batch.
                                dicParam = new Dictionary<string, object>();

                                dicParam.Add("CPFOWWAGE", dt.Rows[j]["CPFOWWAGE"]);
                                dicParam.Add("OWCPFEMPER", dt.Rows[j]["OWCPFEMPER"]);
                                dicParam.Add("OWCPFEMPEE", dt.Rows[j]["OWCPFEMPEE"]);
                                dicParam.Add("CPFAWWAGE", dt.Rows[j]["CPFAWWAGE"]);
                                dicParam.Add("AWCPFEMPER", dt.Rows[j]["AWCPFEMPER"]);
                                dicParam.Add("AWCPFEMPEE", dt.Rows[j]["AWCPFEMPEE"]);
                                dicParam.Add("REC_ID", item.sBatchIndicator);



                                // HasRecord true means no blank rows were created, so EMPCODE and
                                // PERIOD are added and the YTD row is inserted as it is.
                                if ((HasRecord == true))
                                {

                                    dicParam.Add("EMPCODE", dt.Rows[j]["EMPCODE"].ToString());
                                    dicParam.Add("PERIOD", dt.Rows[j]["PERIOD"]);

                                    bResult = Comm.InsertTable(ref DbConn, false, "IR8S", dicParam, SelectedCompanyCode, item.sYear, ddlEmployee.SelectedValue, "");

                                    if (bResult == false)
                                    {
                                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                                        CloseDB();
                                        return;
                                    }

                                    #region Insert Audit Log
                                    string[] Exceptional = { "CPFOWWAGE", "OWCPFEMPER", "OWCPFEMPEE", "CPFAWWAGE", "AWCPFEMPER", "AWCPFEMPEE" };
                                    Dictionary<string, object> Newdic = GetAuditParameter(dicParam, Exceptional, null);

                                    Audit objAudit = new Audit();
                                    objAudit.Description = SelectedCompanyCode + " - YEAR : " + item.sYear;
                                    objAudit.Operation = "INSERT";
                                    objAudit.Otherdesciption = "Insert Modify IR8S - Default (YTDEMP) - " + item.sBatchIndicator;
                                    objAudit.TableName = "IR8S";

                                    InsertAuditTrail(Newdic, objAudit, adtAudit);

                                    #endregion

                                }

                                // HasRecord false means GenerateBlankData has just inserted twelve
                                // zero rows, so the YTD values go into the matching month by an
                                // update rather than an insert.
                                if ((HasRecord == false))
                                {


                                    Dictionary<string, object> whereParam = new Dictionary<string, object>();

                                    whereParam.Add("EMPCODE", dt.Rows[j]["EMPCODE"].ToString());
                                    whereParam.Add("PERIOD", dt.Rows[j]["PERIOD"]);
                                    whereParam.Add("REC_ID", item.sBatchIndicator);//batch indicator

                                    bResult = Comm.UpdateTable(ref DbConn, false, "IR8S", dicParam, whereParam, SelectedCompanyCode, item.sYear, ddlEmployee.SelectedValue, "");

                                    // An update failure is thrown rather than shown; the catch
                                    // below rolls back, closes the connection and rethrows the
                                    // message.
                                    if (bResult == false)
                                    {
                                        CloseDB();
                                        throw new Exception(DbConn.ErrMsg);
                                    }

                                    #region Insert Audit Log
                                    string[] Exceptional = { "CPFOWWAGE", "OWCPFEMPER", "OWCPFEMPEE", "CPFAWWAGE", "AWCPFEMPER", "AWCPFEMPEE" };
                                    Dictionary<string, object> Newdic = GetAuditParameter(dicParam, Exceptional, null);

                                    Audit objAudit = new Audit();
                                    objAudit.Description = SelectedCompanyCode + " - YEAR : " + item.sYear;
                                    objAudit.Operation = "UPDATE";
                                    objAudit.Otherdesciption = "Update Modify IR8S - Default (YTDEMP) - " + item.sBatchIndicator;
                                    objAudit.TableName = "IR8S";
                                    InsertAuditTrail(Newdic, objAudit, adtAudit);

                                    #endregion

                                }
                            }
                            // Rebinds the monthly grid so the new rows appear and the buttons
                            // switch to their edit state.
                            GetIR8S();
                        }

                    }



                    //END IR8S

                }


                //IRREFUND - GET THE DEFAULT DATA
                if (gvRefund.Rows.Count == 0)
                {
                    // GenerateRFundDefault inserts only when the table has no refund rows for this
                    // employee, year and batch; both grids are then rebound from the database.
                    GenerateRFundDefault();
                    GetIR8S();
                    GetIRRefundRecord();
                }
            }
            catch (Exception ex)
            {
                // The rollback runs before CloseDB, and the message is rethrown as a new
                // exception.
                DbConn.TransRollback();
                CloseDB();
                throw new Exception(ex.Message);
            }

            // After the try block completes, New is disabled and the edit buttons are enabled,
            // whichever grid is showing.
            btnNew.Enabled = false;
            btnSave.Enabled = true;
            btnDelete.Enabled = true;
            btnCancel.Enabled = true;
            btnPopulateCPFMax.Enabled = true;

            CloseDB();
        }
        /// <summary>
        /// Saves the visible grid inside one transaction. Monthly rows go straight to UpdateData8S,
        /// while refund rows must first pass ValidateServer.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            string ErrMessage = "";
            OpenDB();
            try
            {

                // UpdateData8S and SaveIRRefund throw on the first failed update. The exception
                // lands in the catch, which rolls back every row written so far in this save.
                DbConn.TransBegin();
                if (rdoSelect.SelectedValue == "D")
                {
                    UpdateData8S();
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                }
                else
                {
                    // A non-empty message from ValidateServer rolls back the transaction, which
                    // holds no writes yet, and stops before any refund row is written.
                    ErrMessage = ValidateServer();
                    if (ErrMessage != string.Empty)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, ErrMessage);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }

                    // Page.IsValid also covers the CustomValidator whose IsValid ValidateServer
                    // sets. When it is false the success message is not shown, but the commit
                    // below still runs.
                    if (Page.IsValid)
                    {
                        SaveIRRefund();
                        MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                    }
                }

                DbConn.TransCommit();
                // GetIR8S reloads the monthly grid and its session snapshot after every commit,
                // including refund saves.
                GetIR8S();
            }
            catch (Exception ex)
            {
                DbConn.TransRollback();
                CloseDB();
                throw new Exception(ex.Message);
            }

            CloseDB();
        }
        /// <summary>
        /// Deletes the selected employee's monthly IR8S rows in the D view, or the refund rows
        /// otherwise, and logs a DELETE audit entry with an empty new value. It then rebinds both
        /// grids; the button states follow the refund grid because GetIRRefundRecord runs last.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // THE RECORD SELECTED BY THE USER WILL BE DELETE FROM THE TABLE AND THE GRIDVIEW WILL BE RELOAD
            IRAS_ModifyIR8s dbConn = new IRAS_ModifyIR8s();
            AuditAdapter adtAudit = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
            OpenDB();


            item.sEmpNo = ddlEmployee.SelectedValue;

            if (rdoSelect.SelectedValue == "D")
            {
                //Delete IR8s
                bResult = dbConn.DeleteIR8S(ref DbConn, item);
                // A failed delete closes the connection and throws, so no audit entry is written.
                if (bResult == false)
                {
                    CloseDB();
                    throw new Exception(DbConn.ErrMsg);
                }

                #region Insert Audit Log
                Audit objAudit = new Audit();

                objAudit.NewValue = "";
                objAudit.Description = SelectedCompanyCode + " - YEAR : " + Year;
                objAudit.Operation = "DELETE";
                objAudit.Otherdesciption = "Delete Modify IR8S";
                objAudit.TableName = "IR8S";

                InsertAuditTrail(objAudit, adtAudit);

                #endregion

            }
            else
            {
                bResult = dbConn.DeleteIRRefund(ref DbConn, item);
                if (bResult == false)
                {
                    CloseDB();
                    throw new Exception(DbConn.ErrMsg);
                }

                #region Insert Audit Log
                Audit objAudit = new Audit();

                objAudit.NewValue = "";
                objAudit.Description = SelectedCompanyCode + " - YEAR : " + Year;
                objAudit.Operation = "DELETE";
                objAudit.Otherdesciption = "Delete Modify IR8S";
                objAudit.TableName = "IRREFUND";

               InsertAuditTrail(objAudit, adtAudit);

                #endregion
            }

            try
            {
                GetIR8S();
                GetIRRefundRecord();
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            CloseDB();
        }
        /// <summary>
        /// Discards unsaved edits by rebinding the visible grid from the database, which also
        /// refreshes its session snapshot.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();


            if (rdoSelect.SelectedValue == "D")
            {
                GetIR8S();
            }
            else
            {
                GetIRRefundRecord();
            }

            CloseDB();
        }

        #endregion
        #region DropDownList Cascading(s)
        /// <summary>
        /// Looks the new employee code up into the Temp table of the connection's data set and
        /// stores its EMP_NO in session. It then rebinds only the visible grid and updates the
        /// navigation buttons; when the lookup fails, the grid stays as it was.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            if (!adt.GetEmployeeByEmpCode(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, adt.ErrMsg);
                CloseDB();
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
                }


                if (rdoSelect.SelectedValue == "D")
                {
                    GetIR8S();
                }
                else
                {
                    GetIRRefundRecord();
                }

                MoveButtonDisable();
                CloseDB();
            }
        }

        #endregion

        #region Grid Event
        /// <summary>
        /// Runs after all event handlers, just before rendering, so the panel visibility set here
        /// follows the final radio choice for the request.
        /// </summary>
        protected void gvRefund_PreRender(object sender, EventArgs e)
        {

            // ADD THE JAVASCRIPT METHOD PROGRAMMICALY 
            ClientScriptManager c = Page.ClientScript;


            // Registers three client-side arrays of textbox client IDs, so index n in each array
            // refers to refund row n.
            foreach (GridViewRow r in gvRefund.Rows)
            {
                TextBox txtAddWages = (TextBox)r.FindControl("txtAddWages");
                TextBox txtAddWageFromDate = (TextBox)r.FindControl("txtAddWageFromDate");
                TextBox txtAddWageToDate = (TextBox)r.FindControl("txtAddWageToDate");

                c.RegisterArrayDeclaration("txtAddWages", "'" + txtAddWages.ClientID + "'");
                c.RegisterArrayDeclaration("txtAddWageFromDate", "'" + txtAddWageFromDate.ClientID + "'");
                c.RegisterArrayDeclaration("txtAddWageToDate", "'" + txtAddWageToDate.ClientID + "'");

            }

            // Both panels are hidden first and only the one matching the radio value is shown
            // again, so exactly one panel renders.
            pnlDetail.Visible = false;
            pnlRefund.Visible = false;

            if (rdoSelect.SelectedValue == "D")
            {
                pnlDetail.Visible = true;
            }
            else
            {
                pnlRefund.Visible = true;
            }


        }

        #endregion
        #region Databind

        /// <summary>
        /// Fills the dropdown from the employee table in ViewState, or queries all employees when
        /// ViewState holds none. The item value is always the trimmed EMP_NO, while the text layout
        /// follows the display-sequence setting.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable Temp = new DataTable();

            ddlEmployee.Items.Clear();

            if (this.ViewState["TempEmployee"] == null)
            {
                CommonAdapter adt = new CommonAdapter();
                if (adt.GetAllEmployee(ref DbConn, false, item, ref Temp) == false)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                Temp = (DataTable)this.ViewState["TempEmployee"];
            }
            if (Temp != null && Temp.Rows.Count > 0)
            {
                string emp = string.Empty;
                foreach (DataRow r in Temp.Rows)
                {
                    // Sequence 1 shows name then number, 2 shows the name only, and any other
                    // value shows number then name. Example: name ABC and number E01 give ABC
                    // [E01], ABC, or E01 [ABC], upper-cased unless IsNotAutoUpperCase is 1.
                    if (PayrollSession.EmployeeDisplaySequence == "1")



                        emp = r["EMP_NAME"].ToString().Trim() + " [" + r["EMP_NO"].ToString().Trim() + "]";
                    else if (PayrollSession.EmployeeDisplaySequence == "2")



                        emp = r["EMP_NAME"].ToString().Trim();
                    else


                        emp = r["EMP_NO"].ToString().Trim() + " [" + r["EMP_NAME"].ToString().Trim() + "]";

                    string v = r["EMP_NO"].ToString().Trim();


                    if (PayrollSession.IsNotAutoUpperCase != "1")
                    {
                        emp = emp.ToUpper();
                    }

                    ddlEmployee.Items.Add(new ListItem(emp, v));
                }
            }
        }

        /// <summary>
        /// Loads all employees for the company in item and keeps them in ViewState with EMP_NO as
        /// primary key; Paginate and MoveButtonDisable rely on this table and its ROWNO column on
        /// later postbacks. On failure only a message is shown and ViewState is left as it was.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter Comm = new CommonAdapter();
            dt = new DataTable();

            if (Comm.GetAllEmployee(ref DbConn, false, item, ref dt) == false)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
            }
            else
            {
                DataColumn[] PrimaryKeyColumns = new DataColumn[1];

                PrimaryKeyColumns[0] = dt.Columns["EMP_NO"];
                dt.PrimaryKey = PrimaryKeyColumns;

                this.ViewState["TempEmployee"] = dt;
            }
        }

        //IR8S
        private void GetIR8S()
        {
            // Binds the selected employee's IR8S rows to the monthly grid and keeps the same table
            // in session as old_gv8s. UpdateData8S uses that copy as the before-image for its
            // audit, pairing rows by index, so the grid and the snapshot must keep the same row
            // order.
            IRAS_ModifyIR8s iIRAS = new IRAS_ModifyIR8s();
            dt = new DataTable();

            item.sEmpNo = ddlEmployee.SelectedValue;

            bResult = iIRAS.GetIR8S(ref DbConn, ref dt, item);
            if (bResult == false)
            {
                CloseDB();
                throw new Exception(iIRAS.ErrMsg);
            }

            Session["old_gv8s"] = dt;


            gv8s.DataSource = dt;
            gv8s.DataBind();

            // With no rows, only New is enabled; with any rows, New is disabled and Save, Delete,
            // Cancel and the populate button are enabled.
            if (gv8s.Rows.Count == 0)
            {
                btnNew.Enabled = true;
                btnSave.Enabled = false;
                btnDelete.Enabled = false;
                btnCancel.Enabled = false;
                btnPopulateCPFMax.Enabled = false;
            }
            else
            {
                btnNew.Enabled = false;
                btnSave.Enabled = true;
                btnDelete.Enabled = true;
                btnCancel.Enabled = true;
                btnPopulateCPFMax.Enabled = true;
            }
        }
        /// <summary>
        /// Writes every row of the monthly grid back to IR8S, keyed by the row's EMPCODE data key,
        /// its period label and the batch, and audits each update against the same-index row of
        /// old_gv8s. Example: the third grid row is compared with OldTable.Rows[2].
        /// </summary>
        protected void UpdateData8S()
        {
            Dictionary<string, object> dicParam, whereParam;

            DataTable OldTable = Session["old_gv8s"] != null ? (DataTable)Session["old_gv8s"] : null;
            CommonAdapter Comm = new CommonAdapter();
            AuditAdapter adtAudit = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());

            for (int i = 0; i < gv8s.Rows.Count; i++)
            {

                Label t1 = (Label)gv8s.Rows[i].FindControl("lblPerid");

                TextBox t3 = (TextBox)gv8s.Rows[i].FindControl("txtOWage");
                TextBox t4 = (TextBox)gv8s.Rows[i].FindControl("txtOCPFEr");
                TextBox t5 = (TextBox)gv8s.Rows[i].FindControl("txtOCPFEe");

                TextBox t6 = (TextBox)gv8s.Rows[i].FindControl("txtACPFWage");
                TextBox t7 = (TextBox)gv8s.Rows[i].FindControl("txtACPFEr");
                TextBox t8 = (TextBox)gv8s.Rows[i].FindControl("txtACPFEe");

                dicParam = new Dictionary<string, object>();
                whereParam = new Dictionary<string, object>();

                //OW W/F
                dicParam.Add("CPFOWWAGE", ConvertToDecimal(t3.Text));
                dicParam.Add("OWCPFEMPER", ConvertToDecimal(t4.Text));
                dicParam.Add("OWCPFEMPEE", ConvertToDecimal(t5.Text));
                //AW W/F
                dicParam.Add("CPFAWWAGE", ConvertToDecimal(t6.Text));
                dicParam.Add("AWCPFEMPER", ConvertToDecimal(t7.Text));
                dicParam.Add("AWCPFEMPEE", ConvertToDecimal(t8.Text));

                // EMPCODE comes from the grid's data keys and PERIOD from the row's label, so the
                // row updated is the one that was bound, not one chosen by editable text.
                whereParam.Add("EMPCODE", gv8s.DataKeys[i]["EMPCODE"].ToString());
                whereParam.Add("PERIOD", t1.Text);
                whereParam.Add("REC_ID", item.sBatchIndicator);//batch indicator

                // Passes true here, as SaveIRRefund does within btnSave's transaction; btnNew and
                // GenerateBlankData pass false.
                bResult = Comm.UpdateTable(ref DbConn, true, "IR8S", dicParam, whereParam, SelectedCompanyCode, item.sYear, ddlEmployee.SelectedValue, "");

                if (bResult == false)
                {

                    // Shows the error and throws, so btnSave's catch rolls back all months updated
                    // before this one.
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    throw new Exception(DbConn.ErrMsg);
                }

                #region Insert Audit Log

                Audit objAudit = new Audit();

                objAudit.Description = SelectedCompanyCode + " - Period : " + t1.Text;
                objAudit.Operation = "UPDATE";
                objAudit.Otherdesciption = "Update Modify IR8S - " + item.sBatchIndicator;
                objAudit.TableName = "IR8S";
                InsertAuditTrail(dicParam, objAudit, adtAudit, OldTable.Rows[i]);

                #endregion
            }
        }
        /// <summary>
        /// Inserts twelve IR8S rows for the employee and batch, one per month, each with all six
        /// amounts at zero. A failed insert shows the error, closes the connection and returns, so
        /// the later months are not inserted.
        /// </summary>
        protected void GenerateBlankData(string empNo, string BatchInd)
        {
            Dictionary<string, object> dicParam;

            CommonAdapter Comm = new CommonAdapter();
            AuditAdapter adtAudit = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, empNo);

            //12 ROWS
            for (int i = 0; i < 12; i++)
            {
                dicParam = new Dictionary<string, object>();
                dicParam.Add("EMPCODE", empNo);
                dicParam.Add("PERIOD", GetPeriod((i + 1), item.sYear));
                dicParam.Add("CPFOWWAGE", 0);
                dicParam.Add("OWCPFEMPER", 0);
                dicParam.Add("OWCPFEMPEE", 0);
                dicParam.Add("CPFAWWAGE", 0);
                dicParam.Add("AWCPFEMPER", 0);
                dicParam.Add("AWCPFEMPEE", 0);
                dicParam.Add("REC_ID", BatchInd);

                bResult = Comm.InsertTable(ref DbConn, false, "IR8S", dicParam, SelectedCompanyCode, item.sYear, ddlEmployee.SelectedValue, "");
                if (bResult == false)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }
        }

        /// <summary>
        /// Builds a yyyyMM period by zero-padding months below 10: month 3 gives the year followed
        /// by 03, and month 11 the year followed by 11.
        /// </summary>
        protected string GetPeriod(int month, string year)
        {
            string temp = "";
            if (month < 10)
                return temp = year + "0" + month;
            else
                return temp = year + month;
        }

        #endregion

        #region Move First, Previous, Next, Last

        /// <summary>
        /// Handles the four navigation buttons by their command argument and picks the target
        /// employee from the ViewState table by ROWNO. It then selects that employee, reloads both
        /// grids and refreshes the session employee and the button states.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            intTotalcount = ((DataTable)this.ViewState["TempEmployee"]).Rows.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                // first takes ROWNO 0 and last takes ROWNO count minus 1, so ROWNO is expected to
                // run from 0 to count-1. Example: with 8 employees, last selects ROWNO 7.
                case ("first"):
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;
                // prev and next first find the current employee's ROWNO and then select its
                // neighbour. Example: current ROWNO 3 gives ROWNO 2 for prev and 4 for next.
                case ("prev"):
                    if (intTotalcount > 0)
                    {
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case ("next"):
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case ("last"):
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }

            // When no row was chosen, dr is still null and an empty value is assigned.
            this.ddlEmployee.SelectedValue = (dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "");

            OpenDB();


            GetIR8S();

            GetIRRefundRecord();

            // The lookup refreshes the session employee; CloseDB and MoveButtonDisable run only
            // when the lookup succeeds.
            if (!adt.GetEmployeeByEmpCode(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, adt.ErrMsg);
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
                }


                CloseDB();
                MoveButtonDisable();
            }

        }
        /// <summary>
        /// Enables or greys out the navigation buttons from the selected employee's ROWNO. First
        /// and Previous are off at ROWNO 0, Next and Last are off at the last ROWNO, and each
        /// disabled button switches to its Bw style class. Example: with 5 employees, ROWNO 0
        /// disables First and Previous, ROWNO 4 disables Next and Last, and with one employee all
        /// four are off.
        /// </summary>
        private void MoveButtonDisable()
        {
            if (this.ViewState["TempEmployee"] != null && ((DataTable)this.ViewState["TempEmployee"]).Rows.Count > 0)
                dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");

            // An empty selection sets both values to zero, which turns all four buttons off.
            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                intTotalcount = (((DataTable)this.ViewState["TempEmployee"]).Rows.Count - 1);
            }
            else
            {
                intCurIndex = 0;
                intTotalcount = 0;
            }

            if (intCurIndex == 0)
            {
                btnFirst.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";
            }
            else
            {
                btnFirst.Enabled = true;
                btnFirst.CssClass = "moveFirst";
                btnPrevious.Enabled = true;
                btnPrevious.CssClass = "movePrevious";
            }
            if (intCurIndex == intTotalcount)
            {
                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
            }
            else
            {
                btnLast.Enabled = true;
                btnLast.CssClass = "moveLast";
                btnNext.Enabled = true;
                btnNext.CssClass = "moveNext";
            }
        }


        #endregion
        #region IRAS REFUND

        /// <summary>
        /// Makes sure the employee has refund rows for the year and batch. CheckHasRecord looks for
        /// IRREFUND rows by EMPCODE, YEAR1 and REC_ID, and only when none exist are three rows
        /// inserted with null dates and zero amounts.
        /// </summary>
        protected void GenerateRFundDefault()
        {
            EMSGlobal adt = new EMSGlobal();
            CommonAdapter Comm = new CommonAdapter();
            AuditAdapter adtAudit = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());

            bool HasRecord = false;
            item.sEmpNo = ddlEmployee.SelectedValue;
            //IRREFUND

            bResult = adt.CheckHasRecord(ref DbConn, true, ref HasRecord, "IRREFUND", "EMPCODE", "YEAR1", "REC_ID", item.sEmpNo, item.sYear, item.sBatchIndicator);

            if (bResult == false)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            if (HasRecord == false)
            {
                for (int i = 0; i < 3; i++)
                {
                    Dictionary<string, object> dicParam = new Dictionary<string, object>();

                    dicParam.Add("EMPCODE", item.sEmpNo);
                    dicParam.Add("YEAR1", item.sYear);
                    dicParam.Add("ADD_FROM_DATE", DBNull.Value);
                    dicParam.Add("ADD_TO_DATE", DBNull.Value);
                    dicParam.Add("ADD_PAY_DATE", DBNull.Value);
                    dicParam.Add("REFUND_EE_DATE", DBNull.Value);
                    dicParam.Add("REFUND_ER_DATE", DBNull.Value);
                    dicParam.Add("ADD_WAGES", 0);
                    dicParam.Add("EE_INT", 0);
                    dicParam.Add("EE_REFUND", 0);
                    dicParam.Add("ER_INT", 0);
                    dicParam.Add("ER_REFUND", 0);
                    dicParam.Add("REC_ID", item.sBatchIndicator);

                    bResult = Comm.InsertTable(ref DbConn, false, "IRREFUND", dicParam, SelectedCompanyCode, item.sYear, ddlEmployee.SelectedValue, "");

                    // On a failed insert the transaction is rolled back and the connection closed,
                    // and the method returns without inserting the remaining rows.
                    if (bResult == false)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }

                }

                //END IRREFUND
            }

        }
        /// <summary>
        /// Follows the same pattern as GetIR8S for the refund grid. It binds the rows, stores them
        /// as old_gvRefund for SaveIRRefund's audit, and sets New, Save, Delete and Cancel by
        /// whether rows exist; the populate button is left as it is.
        /// </summary>
        protected void GetIRRefundRecord()
        {
            IRAS_ModifyIR8s adt = new IRAS_ModifyIR8s();
            dt = new DataTable();

            item.sEmpNo = ddlEmployee.SelectedValue;

            bResult = adt.GetIRRefund(ref DbConn, ref dt, item);
            if (bResult == false)
            {
                CloseDB();
                throw new Exception(adt.ErrMsg);
            }

            Session["old_gvRefund"] = dt;
            gvRefund.DataSource = dt;
            gvRefund.DataBind();

            if (gvRefund.Rows.Count == 0)
            {
                btnNew.Enabled = true;
                btnSave.Enabled = false;
                btnDelete.Enabled = false;
                btnCancel.Enabled = false;
            }
            else
            {
                btnNew.Enabled = false;
                btnSave.Enabled = true;
                btnDelete.Enabled = true;
                btnCancel.Enabled = true;
            }

        }
        /// <summary>
        /// Checks refund rows in order and returns the first problem's message, or an empty string
        /// when all rows pass. The failing box is shaded pink, and CustomValidator is marked
        /// invalid with the same message.
        /// </summary>
        protected string ValidateServer()
        {
            CustomValidator.ErrorMessage = "";

            for (int i = 0; i < gvRefund.Rows.Count; i++)
            {

                TextBox txtAddWages = (TextBox)gvRefund.Rows[i].FindControl("txtAddWages");
                TextBox txtAddWageFromDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWageFromDate");
                TextBox txtAddWageToDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWageToDate");
                TextBox txtAddWagePaidDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWagePaidDate");

                TextBox txtEmpIntRefund = (TextBox)gvRefund.Rows[i].FindControl("txtEmpIntRefund");
                TextBox txtEmpRefund = (TextBox)gvRefund.Rows[i].FindControl("txtEmpRefund");
                TextBox txtEmperInt = (TextBox)gvRefund.Rows[i].FindControl("txtEmperInt");
                TextBox txtEmperRefund = (TextBox)gvRefund.Rows[i].FindControl("txtEmperRefund");
                TextBox txtEmpRefundDate = (TextBox)gvRefund.Rows[i].FindControl("txtEmpRefundDate");
                TextBox txtEmperRefundDate = (TextBox)gvRefund.Rows[i].FindControl("txtEmperRefundDate");

                // Eight of the row's boxes are reset to white first, so highlights from an earlier
                // check clear.
                txtAddWageFromDate.Attributes.Add("style", "background-color:white");
                txtAddWageToDate.Attributes.Add("style", "background-color:white");
                txtAddWagePaidDate.Attributes.Add("style", "background-color:white");
                txtEmpIntRefund.Attributes.Add("style", "background-color:white");
                txtEmpRefund.Attributes.Add("style", "background-color:white");
                txtEmpRefundDate.Attributes.Add("style", "background-color:white");
                txtEmperRefund.Attributes.Add("style", "background-color:white");
                txtAddWages.Attributes.Add("style", "background-color:white");

                string StrErrMsg;

                // Rules for an entered additional-wage amount: a positive amount fails if all
                // three dates are blank or if From or To is blank. Filled From and To dates must
                // lie in sYear, and the paid date must not fall in an earlier year. All three
                // dates with a zero amount fails, From must be before To, and the paid date must
                // be on or after To.
                if (txtAddWages.Text != string.Empty)
                {
                    if ((txtAddWageFromDate.Text == "") && (txtAddWageToDate.Text == "") && (txtAddWagePaidDate.Text == ""))
                    {

                        // Example: an amount of 500 with all dates blank highlights the three date
                        // boxes and returns the blank-date message, while 0 with all dates blank
                        // passes this check.
                        if (double.Parse(txtAddWages.Text) > 0.0)
                        {
                            CustomValidator.IsValid = false;
                            if (txtAddWageFromDate.Text == "")
                            {
                                txtAddWageFromDate.Attributes.Add("style", "background-color:pink");
                            }

                            if (txtAddWageToDate.Text == "")
                            {
                                txtAddWageToDate.Attributes.Add("style", "background-color:pink");
                            }


                            if (txtAddWagePaidDate.Text == "")
                            {
                                txtAddWagePaidDate.Attributes.Add("style", "background-color:pink");
                            }
                            CustomValidator.ErrorMessage = StrErrMsg = "Additional wages From Date, To Date, Payment Date must not be blank!";
                            return StrErrMsg;
                        }


                    }
                    else if (((txtAddWageFromDate.Text == "") || (txtAddWageToDate.Text == "")))
                    {
                        if ((double.Parse(txtAddWages.Text) > 0.0))
                        {
                            CustomValidator.IsValid = false;
                            txtAddWageFromDate.Attributes.Add("style", "background-color:pink");
                            txtAddWageToDate.Attributes.Add("style", "background-color:pink");
                            CustomValidator.ErrorMessage = StrErrMsg = "OW or AW Wages From/To Date must not be blank.!";
                            return StrErrMsg;
                        }
                    }

                    if (txtAddWageFromDate.Text != string.Empty)
                    {
                        // Convert.ToInt16 turns the login year text into a number to compare with
                        // the parsed date's year.
                        if (!(DateTime.Parse(txtAddWageFromDate.Text).Year == Convert.ToInt16(item.sYear)))
                        {
                            CustomValidator.IsValid = false;
                            txtAddWageFromDate.Attributes.Add("style", "background-color:pink");
                            CustomValidator.ErrorMessage = StrErrMsg = "OW or AW Wages From Date must be within " + item.sYear;
                            return StrErrMsg;
                        }
                    }

                    if (txtAddWageToDate.Text != string.Empty)
                    {
                        if (!(DateTime.Parse(txtAddWageToDate.Text).Year == Convert.ToInt16(item.sYear)))
                        {
                            CustomValidator.IsValid = false;
                            txtAddWageToDate.Attributes.Add("style", "background-color:pink");
                            CustomValidator.ErrorMessage = StrErrMsg = "OW or AW Wages To Date must be within " + item.sYear;
                            return StrErrMsg;
                        }
                    }

                    if (txtAddWagePaidDate.Text != string.Empty)
                    {
                        if (DateTime.Parse(txtAddWagePaidDate.Text).Year < Convert.ToInt16(item.sYear))
                        {
                            CustomValidator.IsValid = false;
                            txtAddWagePaidDate.Attributes.Add("style", "background-color:pink");
                            CustomValidator.ErrorMessage = StrErrMsg = "OW or AW Wages paid date must not be earlier year of " + item.sYear;
                            return StrErrMsg;
                        }
                    }

                    // Example: From, To and paid dates all filled with an amount of 0 returns the
                    // blank-or-zero wages message.
                    if (txtAddWageFromDate.Text != "" && txtAddWageToDate.Text != "" && txtAddWagePaidDate.Text != "")
                    {
                        if (double.Parse(txtAddWages.Text) == 0.0)
                        {
                            CustomValidator.IsValid = false;
                            txtAddWages.Attributes.Add("style", "background-color:pink");
                            CustomValidator.ErrorMessage = StrErrMsg = "Additional Wages must not be blank or (0)!";
                            return StrErrMsg;
                        }
                    }


                    if (txtAddWageFromDate.Text != "" && txtAddWageToDate.Text != "")
                    {
                        // Equal From and To dates also fail, because the test is >=.
                        if ((DateTime.Parse(txtAddWageFromDate.Text) >= (DateTime.Parse(txtAddWageToDate.Text))))
                        {
                            CustomValidator.IsValid = false;

                            txtAddWageToDate.Attributes.Add("style", "background-color:pink");
                            CustomValidator.ErrorMessage = StrErrMsg = "OW or AW Wages To Date must be greater than From Date!";
                            return StrErrMsg;
                        }
                    }


                    if (txtAddWageToDate.Text != "" && txtAddWagePaidDate.Text != "")
                    {
                        // A paid date equal to To passes; only an earlier paid date fails.
                        if ((DateTime.Parse(txtAddWagePaidDate.Text) < (DateTime.Parse(txtAddWageToDate.Text))))
                        {
                            CustomValidator.IsValid = false;
                            txtAddWagePaidDate.Attributes.Add("style", "background-color:pink");
                            CustomValidator.ErrorMessage = StrErrMsg = "OW or AW Wages Paid Date must be greater than or equal to To Date!";
                            return StrErrMsg;
                        }
                    }

                }
                else
                {
                    if ((txtAddWageFromDate.Text == "") || (txtAddWageToDate.Text == ""))
                    {
                        if ((txtAddWages.Text != string.Empty) && (double.Parse(txtAddWages.Text) > 0.0))
                        {
                            CustomValidator.IsValid = false;
                            if (txtAddWageFromDate.Text == "")
                            {
                                txtAddWageFromDate.Attributes.Add("style", "background-color:pink");
                            }

                            if (txtAddWageToDate.Text == "")
                            {
                                txtAddWageToDate.Attributes.Add("style", "background-color:pink");
                            }


                            if (txtAddWagePaidDate.Text == "")
                            {
                                txtAddWagePaidDate.Attributes.Add("style", "background-color:pink");
                            }
                            CustomValidator.ErrorMessage = StrErrMsg = "Additional wages From Date, To Date, Payment Date must not be blank!";
                            return StrErrMsg;
                        }
                    }
                }//END IF
                // Whatever the amount, a paid date without both From and To fails.
                if (txtAddWagePaidDate.Text != string.Empty)
                {
                    if ((txtAddWageFromDate.Text == "") || (txtAddWageToDate.Text == ""))
                    {
                        CustomValidator.IsValid = false;
                        txtAddWageFromDate.Attributes.Add("style", "background-color:pink");
                        txtAddWageToDate.Attributes.Add("style", "background-color:pink");
                        CustomValidator.ErrorMessage = StrErrMsg = "OW or AW Wages From/To Date must not be blank.!";
                        return StrErrMsg;
                    }
                }

                // Blank interest and refund boxes are set to 0 so that the parses below succeed,
                // and the 0 stays in the box that SaveIRRefund then reads.
                if (txtEmpIntRefund.Text == string.Empty)
                    txtEmpIntRefund.Text = "0";
                if (txtEmpRefund.Text == string.Empty)
                    txtEmpRefund.Text = "0";
                if (txtEmperInt.Text == string.Empty)
                    txtEmperInt.Text = "0";
                if (txtEmperRefund.Text == string.Empty)
                    txtEmperRefund.Text = "0";

                // Whether or not both employee interest and refund are positive, a filled employee
                // refund date must not fall in a year before sYear; both branches apply the same
                // test.
                if ((double.Parse(txtEmpIntRefund.Text) > 0.0) && (double.Parse(txtEmpRefund.Text) > 0.0))
                {
                    if (txtEmpRefundDate.Text != "")
                    {
                        if (DateTime.Parse(txtEmpRefundDate.Text).Year < Convert.ToInt16(item.sYear))
                        {
                            CustomValidator.IsValid = false;
                            txtEmpRefundDate.Attributes.Add("style", "background-color:pink");
                            CustomValidator.ErrorMessage = StrErrMsg = "Employee Reund Date must not be earlier year of " + item.sYear;
                            return StrErrMsg;
                        }
                    }
                }
                else
                {
                    if (txtEmpRefundDate.Text != "")
                    {
                        if (DateTime.Parse(txtEmpRefundDate.Text).Year < Convert.ToInt16(item.sYear))
                        {
                            CustomValidator.IsValid = false;
                            txtEmpRefundDate.Attributes.Add("style", "background-color:pink");
                            CustomValidator.ErrorMessage = StrErrMsg = "Employee Refund Date must not be earlier year of " + item.sYear;
                            return StrErrMsg;
                        }
                    }
                }


                // The employer refund date follows the same rule: when filled, it must not fall in
                // a year before sYear, in either branch.
                if ((double.Parse(txtEmperInt.Text) > 0.0) && (double.Parse(txtEmperRefund.Text) > 0.0))
                {

                    if (txtEmperRefundDate.Text != "")
                    {
                        if (DateTime.Parse(txtEmperRefundDate.Text).Year < Convert.ToInt16(item.sYear))
                        {
                            CustomValidator.IsValid = false;
                            txtEmperRefundDate.Attributes.Add("style", "background-color:pink");
                            CustomValidator.ErrorMessage = StrErrMsg = "Employer Refund Date must not be earlier year of " + item.sYear;
                            return StrErrMsg;
                        }
                    }
                }
                else
                {
                    if (txtEmperRefundDate.Text != "")
                    {
                        if (DateTime.Parse(txtEmperRefundDate.Text).Year < Convert.ToInt16(item.sYear))
                        {
                            CustomValidator.IsValid = false;
                            txtEmperRefundDate.Attributes.Add("style", "background-color:pink");
                            CustomValidator.ErrorMessage = StrErrMsg = "Employer Refund Date must not be earlier year of " + item.sYear;
                            return StrErrMsg;
                        }
                    }
                }
            }//FOR LOOP

            // Reached only when every row passes, returning the message that was cleared at the
            // start.
            return CustomValidator.ErrorMessage;
        }

        /// <summary>
        /// Writes each refund grid row back to IRREFUND by its RECNO data key and batch. Blank
        /// dates become DBNull and blank amounts become 0, and each update is audited against the
        /// same-index row of old_gvRefund.
        /// </summary>
        protected void SaveIRRefund()
        {
            Dictionary<string, object> dicParam, whereParam;

            DataTable OldTable = Session["old_gvRefund"] != null ? (DataTable)Session["old_gvRefund"] : null;
            CommonAdapter Comm = new CommonAdapter();
            AuditAdapter adtAudit = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());


            for (int i = 0; i < gvRefund.Rows.Count; i++)
            {
                TextBox txtAddWages = (TextBox)gvRefund.Rows[i].FindControl("txtAddWages");
                TextBox txtAddWageFromDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWageFromDate");
                TextBox txtAddWageToDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWageToDate");
                TextBox txtAddWagePaidDate = (TextBox)gvRefund.Rows[i].FindControl("txtAddWagePaidDate");

                TextBox txtEmpIntRefund = (TextBox)gvRefund.Rows[i].FindControl("txtEmpIntRefund");
                TextBox txtEmpRefund = (TextBox)gvRefund.Rows[i].FindControl("txtEmpRefund");
                TextBox txtEmperInt = (TextBox)gvRefund.Rows[i].FindControl("txtEmperInt");
                TextBox txtEmperRefund = (TextBox)gvRefund.Rows[i].FindControl("txtEmperRefund");
                TextBox txtEmpRefundDate = (TextBox)gvRefund.Rows[i].FindControl("txtEmpRefundDate");
                TextBox txtEmperRefundDate = (TextBox)gvRefund.Rows[i].FindControl("txtEmperRefundDate");

                dicParam = new Dictionary<string, object>();
                whereParam = new Dictionary<string, object>();


                if (!string.IsNullOrEmpty(txtAddWageFromDate.Text))
                {
                    // DateTime.Parse uses the current culture, the same parse ValidateServer
                    // applied to these boxes.
                    dicParam.Add("ADD_FROM_DATE", DateTime.Parse(txtAddWageFromDate.Text));
                }
                else
                {
                    dicParam.Add("ADD_FROM_DATE", DBNull.Value);
                }
                if (!string.IsNullOrEmpty(txtAddWageToDate.Text))
                {
                    dicParam.Add("ADD_TO_DATE", DateTime.Parse(txtAddWageToDate.Text));
                }
                else
                {
                    dicParam.Add("ADD_TO_DATE", DBNull.Value);
                }
                if (!string.IsNullOrEmpty(txtAddWagePaidDate.Text))
                {
                    dicParam.Add("ADD_PAY_DATE", DateTime.Parse(txtAddWagePaidDate.Text));
                }
                else
                {
                    dicParam.Add("ADD_PAY_DATE", DBNull.Value);
                }

                if (!string.IsNullOrEmpty(txtEmpRefundDate.Text))
                {
                    dicParam.Add("REFUND_EE_DATE", DateTime.Parse(txtEmpRefundDate.Text));
                }
                else
                {
                    dicParam.Add("REFUND_EE_DATE", DBNull.Value);
                }
                if (!string.IsNullOrEmpty(txtEmperRefundDate.Text))
                {
                    dicParam.Add("REFUND_ER_DATE", DateTime.Parse(txtEmperRefundDate.Text));
                }
                else
                {
                    dicParam.Add("REFUND_ER_DATE", DBNull.Value);
                }


                if (!string.IsNullOrEmpty(txtAddWages.Text))
                {
                    dicParam.Add("ADD_WAGES", ConvertToDecimal(txtAddWages.Text));
                }
                else
                {
                    dicParam.Add("ADD_WAGES", 0);
                }
                if (!string.IsNullOrEmpty(txtEmpIntRefund.Text))
                {
                    dicParam.Add("EE_INT", ConvertToDecimal(txtEmpIntRefund.Text));
                }
                else
                {
                    dicParam.Add("EE_INT", 0);
                }
                if (!string.IsNullOrEmpty(txtEmpRefund.Text))
                {
                    dicParam.Add("EE_REFUND", ConvertToDecimal(txtEmpRefund.Text));
                }
                else
                {
                    dicParam.Add("EE_REFUND", 0);
                }
                if (!string.IsNullOrEmpty(txtEmperInt.Text))
                {
                    dicParam.Add("ER_INT", ConvertToDecimal(txtEmperInt.Text));
                }
                else
                {
                    dicParam.Add("ER_INT", 0);
                }
                if (!string.IsNullOrEmpty(txtEmperRefund.Text))
                {
                    dicParam.Add("ER_REFUND", ConvertToDecimal(txtEmperRefund.Text));
                }
                else
                {
                    dicParam.Add("ER_REFUND", 0);
                }

                // RECNO identifies the row, and REC_ID limits the update to the current batch.
                whereParam.Add("RECNO", gvRefund.DataKeys[i]["RECNO"].ToString());
                whereParam.Add("REC_ID", item.sBatchIndicator);//batch indicator

                bResult = Comm.UpdateTable(ref DbConn, true, "IRREFUND", dicParam, whereParam, SelectedCompanyCode, item.sYear, ddlEmployee.SelectedValue, "");

                if (bResult == false)
                {

                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    // Throws after showing the error, so btnSave rolls back all refund rows
                    // written in this save.
                    throw new Exception(DbConn.ErrMsg);
                }

                btnDelete.Enabled = true;

                #region Insert Audit Log

                Audit objAudit = new Audit();

                // The row number is 1-based, so the second grid row is logged as Row : 2.
                objAudit.Description = SelectedCompanyCode + " - Row : " + (i + 1).ToString() + "YEAR : " + item.sYear;
                objAudit.Operation = "UPDATE";
                objAudit.Otherdesciption = "Update Modify IR8S - " + item.sBatchIndicator;
                objAudit.TableName = "IRREFUND";

                InsertAuditTrail(dicParam, objAudit, adtAudit, OldTable.Rows[i]);

                #endregion
            }

        }


        /// <summary>
        /// Switches between the monthly IR8S view (D) and the refund view, showing the matching
        /// panel and loading its grid from the database. The populate button is shown only in the
        /// refund view.
        /// </summary>
        protected void rdoSelect_SelectedIndexChanged(object sender, EventArgs e)
        {

            pnlDetail.Visible = false;
            pnlRefund.Visible = false;


            btnPopulateCPFMax.Visible = false;

            OpenDB();

            if (rdoSelect.SelectedValue == "D")
            {
                pnlDetail.Visible = true;
                GetIR8S();
            }
            else
            {
                pnlRefund.Visible = true;
                btnPopulateCPFMax.Visible = true;
                GetIRRefundRecord();
            }
            MoveButtonDisable();
            CloseDB();

        }
        #endregion

        #region  [ btnPopulateCPFMax_Click ]

        /// <summary>
        /// Fills the first refund row's boxes from the excess/short report for the selected
        /// employee without saving them; the user keeps them by pressing Save. The report is given
        /// both the login year's periods and the previous year's.
        /// </summary>
        protected void btnPopulateCPFMax_Click(object sender, EventArgs e)
        {
            OpenDB();

            IRAS_REPORT Iras = new IRAS_REPORT();

            CommonClass obj = new CommonClass();
            obj.sEmployeeList = ddlEmployee.SelectedValue;
            obj.sYear = ((LoginToken)Session["LoginToken"]).Year;
            obj.sCycle = ((LoginToken)Session["LoginToken"]).Cycle;
            obj.sPeriod = ((LoginToken)Session["LoginToken"]).Period;

            obj.sFromPeriod = obj.sYear + "01";
            obj.sToPeriod = obj.sYear + "12";
            // The previous-year range is the login year minus one with months 01 and 12 appended,
            // in the same yyyyMM form.
            obj.sFromLastPeriod = (Convert.ToInt16(obj.sYear) - 1).ToString() + "01";
            obj.sToLastPeriod = (Convert.ToInt16(obj.sYear) - 1).ToString() + "12";

            obj.sCountryCode = PayrollSession.Country;
            obj.sRCBNo = PayrollSession.CompanyRegistrationNumber;

            // The report result is read from DbConn.dbDataSet rather than from a return value, and
            // its first table holds the rows.
            Iras.GetExcessShortReport(ref DbConn, true, obj);
            DataSet ds = DbConn.dbDataSet;

            if (ds != null)
            {
                // Only the first report row and the first refund grid row are used; nothing
                // changes if either is missing.
                if (ds.Tables[0].Rows.Count > 0 && gvRefund.Rows.Count > 0)
                {
                    DataTable dtTemp = DbConn.dbDataSet.Tables[0];

                    TextBox txtAddWages = (TextBox)gvRefund.Rows[0].FindControl("txtAddWages");
                    TextBox txtEmpRefund = (TextBox)gvRefund.Rows[0].FindControl("txtEmpRefund");
                    TextBox txtEmperRefund = (TextBox)gvRefund.Rows[0].FindControl("txtEmperRefund");

                    TextBox txtAddWageFromDate = (TextBox)gvRefund.Rows[0].FindControl("txtAddWageFromDate");
                    TextBox txtAddWageToDate = (TextBox)gvRefund.Rows[0].FindControl("txtAddWageToDate");
                    TextBox txtAddWagePaidDate = (TextBox)gvRefund.Rows[0].FindControl("txtAddWagePaidDate");

                    // The filled boxes are shaded so the user can see which values were populated.
                    txtAddWages.Attributes.Add("style", "background-color:#52eaa1");
                    txtEmpRefund.Attributes.Add("style", "background-color:#52eaa1");
                    txtEmperRefund.Attributes.Add("style", "background-color:#52eaa1");

                    txtAddWageFromDate.Attributes.Add("style", "background-color:#52eaa1");
                    txtAddWageToDate.Attributes.Add("style", "background-color:#52eaa1");
                    txtAddWagePaidDate.Attributes.Add("style", "background-color:#52eaa1");

                    string shortPeriod = dtTemp.Rows[0]["EXCESS_PERIOD"].ToString();

                    // EXCESS_PERIOD is a yyyyMM period. Appending 01 parses as the first day of
                    // that month, and adding a month then subtracting a day gives its last day.
                    // Example: a period ending in 04 gives From day 01 and To day 30 of April,
                    // formatted dd-MM-yyyy, and the paid date copies To.
                    if (shortPeriod != string.Empty)
                    {
                        txtAddWageFromDate.Text = DateTime.ParseExact(shortPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("dd-MM-yyyy");
                        txtAddWageToDate.Text = (DateTime.ParseExact(shortPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture)).AddMonths(1).AddDays(-1).ToString("dd-MM-yyyy");
                        txtAddWagePaidDate.Text = txtAddWageToDate.Text;
                    }

                    // The format 0.0# shows one or two decimals: 12 shows as 12.0, 3.456 as 3.46
                    // and 1.5 as 1.5.
                    txtAddWages.Text = string.Format("{0:0.0#}", Convert.ToDecimal(dtTemp.Rows[0]["NVARIANCE"]));
                    txtEmpRefund.Text = string.Format("{0:0.0#}", Convert.ToDecimal(dtTemp.Rows[0]["EXCESS_EE"]));
                    txtEmperRefund.Text = string.Format("{0:0.0#}", Convert.ToDecimal(dtTemp.Rows[0]["EXCESS_ER"]));
                }
            }
            CloseDB();
        }
        #endregion

    }
}
