/*
 * Maintains YRCODE records (year, code, description, value) through a grid, a popup form for
 * adding or editing, and a delete button on each row. Page_Load takes the year, period, cycle and
 * user ids from the session tokens. On the first load it also binds the grid and writes a view
 * audit entry. Selecting a row loads it into the popup and sets the ViewState flag bIsUpdate. The
 * save handler reads that flag to choose between insert and update, and resets it afterwards. Each
 * handler opens DbConn, does its work and audit, then closes it. When enabled, an anti-XSRF token
 * is kept in a cookie and in ViewState and replaced on every request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;



namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class YRCodeSetup : EPayrollBasePage
    {
        /// <summary>
        /// Audit writer, created fresh for each entry on the current connection and transaction,
        /// then set to null.
        /// </summary>
        AUDIT auditmain;

        #region Shared Variable
        /// <summary>
        /// Data adapter whose calls fill named tables in DbConn.dbDataSet; when a call returns
        /// false, callers show DbConn.ErrMsg.
        /// </summary>
        SetupAdapter adtSetup = new SetupAdapter();
        /// <summary>
        /// These fields are rebuilt on every request, because Page_Load sets them again from the
        /// session before any handler runs.
        /// </summary>
        string sYear = string.Empty;
        DataTable dt = null;
        DataView dv = null;
        DataRow dr = null;
        /// <summary>
        /// Id of the record being saved or deleted, set by the handler that uses it.
        /// </summary>
        int id = 0;
        string epayrollUserID = string.Empty;
        string sCycle = string.Empty;
        string sPeriod = string.Empty;

        #endregion Shared Variable

        #region Event



        #region AntiXSRF
        private readonly string[] sIgnoreURL = { "EMPLOYEESEARCH", "UCDEFAULTSELECTION" };
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";

        /// <summary>
        /// Token for this request, set in Page_Init and checked and replaced in
        /// master_Page_PreLoad.
        /// </summary>
        private string _antiXsrfTokenValue;

        private string userID = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {

            // Year, period and cycle from the login token become the default year and the period
            // and cycle written with every audit entry.
            if (Session["LoginToken"] != null)
            {
                LoginToken objLogin = Session["LoginToken"] as LoginToken;
                sYear = objLogin.Year;
                sPeriod = objLogin.Period;
                sCycle = objLogin.Cycle;

                userID = objLogin.EmpNo;
            }

            // The payroll token's user id is preferred for audit; the check below falls back to
            // the login employee number when it is empty.
            if (Session["EPayrollToken"] != null)
            {
                EPayrollToken objToken = Session["EPayrollToken"] as EPayrollToken;
                epayrollUserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
            }


            if (string.IsNullOrEmpty(epayrollUserID))
            {
                epayrollUserID = userID;
            }

            // Only the first load binds the grid here; postbacks rebind only in handlers that
            // change data.
            if (!IsPostBack)
            {
                OpenDB();

                GetAllYRCode();

                // The audit uses the open connection and transaction, so it has to be created
                // before CloseDB.
                auditmain = new AUDIT(this.DbConn.dbConn, this.DbConn.dbTrans);
                auditmain.Generate("YRCODE", "WORK CODE SETUP", "", "", epayrollUserID, DateTime.Now, "", "VIEW",
                                  "WORK CODE SETUP Log in", "", sPeriod, sCycle);

                CloseDB();
                txtYear.Text = sYear;



            }

            // Labels are cleared on every request; event handlers run after Page_Load, so only
            // messages set by the current handler appear.
            lblAddNewErrMsg.Text = "";
            lblAddNewMsg.Text = "";
            lblSuccessMsg.Text = "";
            lblErrMsg.Text = "";


        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            adtSetup = null;

            CloseDB();
        }

        /// <summary>
        /// Applies add, edit and delete rights from the user's access table row for a fixed node
        /// id, where "T" means allowed. Cell 0 of each grid row holds the edit control and cell 1
        /// the delete control. It walks rows that already exist, so it must run after DataBind, as
        /// GetAllYRCode does. Without a payroll token or a matching row, the controls keep their
        /// markup state.
        /// </summary>
        private void UserAccess()
        {
            //set button permission
            DataTable dtAccess = null;
            if (Session["EPayrollToken"] != null)
            {
                dtAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dvA = new DataView(dtAccess);
                dvA.RowFilter = "NODE_ID = '" + "2070" + "'";
                if (dvA != null && dvA.Count > 0)
                {
                    //set button visible
                    if (dvA[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnNew.Enabled = true;
                    }
                    else
                    {
                        btnNew.Enabled = false;
                    }

                    if (dvA[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        for (int i = 0; i < gvYrCode.Rows.Count; i++)
                        {
                            gvYrCode.Rows[i].Cells[1].Enabled = true;

                        }

                    }
                    else
                    {
                        for (int i = 0; i < gvYrCode.Rows.Count; i++)
                        {
                            gvYrCode.Rows[i].Cells[1].Enabled = false;
                            gvYrCode.Rows[i].Cells[1].ToolTip = "Access Denied";
                            gvYrCode.Rows[i].Cells[1].BackColor = System.Drawing.Color.Gray;

                        }
                    }

                    if (dvA[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        for (int i = 0; i < gvYrCode.Rows.Count; i++)
                        {
                            gvYrCode.Rows[i].Cells[0].Enabled = true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < gvYrCode.Rows.Count; i++)
                        {
                            gvYrCode.Rows[i].Cells[0].Enabled = false;
                            gvYrCode.Rows[i].Cells[0].ToolTip = "Access Denied";
                            gvYrCode.Rows[i].Cells[0].BackColor = System.Drawing.Color.Gray;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes one audit field entry per column, with empty old values and the text box value as
        /// the new value. It runs before the insert so both share DbConn's transaction.
        /// </summary>
        private void AuditTrailInsert()
        {
            auditmain = new AUDIT(this.DbConn.dbConn, this.DbConn.dbTrans);
            auditmain.Add("YRCODE", "YRCODE", "STRING", "", "", "", txtYear.Text);
            auditmain.Add("YRCODE", "CODE", "STRING", "", "", "", txtCode.Text);
            auditmain.Add("YRCODE", "DESCR", "STRING", "","", "", txtDescription.Text);
            auditmain.Add("YRCODE", "VALUE", "STRING", "", "", "", txtValue.Text);
            auditmain.Generate(epayrollUserID, DateTime.Now, "", sPeriod, sCycle, "");
            auditmain = null;
        }

        /// <summary>
        /// Same as the insert audit, but each entry is keyed by the record ID.
        /// </summary>
        private void AuditTrailUpdate(int id)
        {
            auditmain = new AUDIT(this.DbConn.dbConn, this.DbConn.dbTrans);
            auditmain.Add("YRCODE", "YRCODE", "STRING", "ID", id.ToString(), "STRING", txtYear.Text);
            auditmain.Add("YRCODE", "CODE", "STRING", "ID", id.ToString(), "STRING", txtCode.Text);
            auditmain.Add("YRCODE", "DESCR", "STRING", "ID", id.ToString(),  "STRING", txtDescription.Text);
            auditmain.Add("YRCODE", "VALUE", "STRING", "ID", id.ToString(),  "STRING", txtValue.Text);
            auditmain.Generate(epayrollUserID, DateTime.Now, "", sPeriod, sCycle, "");
            auditmain = null;
        }

        /// <summary>
        /// Writes a single delete entry naming the row. For example, code "ABC" and year code "Y1"
        /// give "DeleteABC,Y1".
        /// </summary>
        private void AuditTrailDelete(string code, string yrcode)
        {
            auditmain = new AUDIT(this.DbConn.dbConn, this.DbConn.dbTrans);
            auditmain.Generate("YRCODE", "YRCODE", "Delete" + code + "," + yrcode, "", epayrollUserID, DateTime.Now, "", "DELETE",
                "DELETE-WORK CODE SETUP", "", sPeriod, sCycle);

            auditmain = null;
        }

        #endregion Event

        #region Public Functions

        /// <summary>
        /// Needs an open DbConn. It fills table "sYRCode" and binds it through a DataView. With no
        /// rows it binds null, so the grid shows its empty state. On failure it shows the error and
        /// closes the connection without applying access rights.
        /// </summary>
        protected void GetAllYRCode()
        {

            bool b = adtSetup.GetAllYRCode(ref DbConn, "sYRCode");

            if (!b)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
            }

            else
            {
                if (DbConn.dbDataSet.Tables["sYRCode"] != null && DbConn.dbDataSet.Tables["sYRCode"].Rows.Count > 0)
                {
                    dt = DbConn.dbDataSet.Tables["sYRCode"];
                    dv = new DataView(dt);
                    gvYrCode.DataSource = dv;

                    gvYrCode.DataBind();
                }
                else
                {
                    gvYrCode.DataSource = null;
                    gvYrCode.DataBind();
                }

                UserAccess();
            }

        }

        /// <summary>
        /// Copies the first row of "sTempYrCode" into the popup text boxes, trimmed. If no row is
        /// returned, the boxes keep their current text.
        /// </summary>
        protected void GetOneYRCode(int ID)
        {
            bool b = adtSetup.GetYRCodeByYR(ref DbConn, "sTempYrCode", ID);

            if (!b)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
            }

            else if (DbConn.dbDataSet.Tables["sTempYrCode"] != null && DbConn.dbDataSet.Tables["sTempYrCode"].Rows.Count > 0)
            {
                dr = DbConn.dbDataSet.Tables["sTempYrCode"].Rows[0];
                txtYear.Text = dr["YRCODE"].ToString().Trim();
                txtCode.Text = dr["CODE"].ToString().Trim();
                txtDescription.Text  = dr["DESCR"].ToString().Trim();
                txtValue.Text  = dr["VALUE"].ToString().Trim();
              

            }

        }

        /// <summary>
        /// Saves the popup. It checks for a duplicate year and code, then inserts when bIsUpdate is
        /// false, or updates by ID when it is true. After that it rebinds the grid and clears the
        /// form for the next entry.
        /// </summary>
        protected void btnAddNewRecord_Click(object sender, EventArgs e)
        {
            bool bRecordFound = false;
            bool bSuccess = false;
            bool bIsUpdate = false;
            if (ViewState["bIsUpdate"] != null) bIsUpdate = (bool)ViewState["bIsUpdate"];

            OpenDB();

            if (bIsUpdate)
            {
                // hfYear and hfCODE hold the key of the row that was selected. If neither changed,
                // the duplicate check is skipped, so editing only the description or value cannot
                // match the record itself. For example, with Y1/A loaded and only the value
                // edited, bSuccess is true and nothing is queried.
                if (txtYear.Text  != hfYear.Value || txtCode.Text  != hfCODE.Value)
                {
                    bSuccess = adtSetup.CheckDuplicateYRCode(ref DbConn, txtYear.Text, txtCode.Text, ref bRecordFound);

                }
                else
                {
                    bSuccess = true;
                }

            }
            else
            {
                bSuccess = adtSetup.CheckDuplicateYRCode(ref DbConn, txtYear.Text, txtCode.Text, ref bRecordFound);

            }

            if (!bSuccess)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            // The popup is shown again with the entered values still in place, so the user can
            // correct the year or code.
            if (bRecordFound)
            {
                lblAddNewErrMsg.Text = "Duplicate YR Code. Please check YEAR & CODE.";

                CloseDB();
                mpeAddNewPopup.Show();
                MsgBox.MsgPrompt(Page, "Duplicate YR Code. Please check YEAR & CODE.");
                return;

            }

            // The same column-to-value map serves both the insert and the update.
            Dictionary<string, object> sValuePair = new Dictionary<string, object>();
            sValuePair.Add("YRCODE", txtYear.Text);
            sValuePair.Add("CODE", txtCode.Text);
            sValuePair.Add("DESCR", txtDescription.Text );
            sValuePair.Add("VALUE", txtValue.Text );
            if (!bIsUpdate)
            {
                // The audit is written before the insert, on the same transaction.
                AuditTrailInsert();
                bool b = adtSetup.InsertYRCode(ref DbConn, false, sValuePair);

                if (!b)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                MsgBox.SaveSuccess(Page);

            }

            #region Update Facility

            if (bIsUpdate)
            {

                // With no stored id, the key of the first grid row is used.
                if (hfID.Value == String.Empty)
                {
                     id = Convert.ToInt32(gvYrCode.DataKeys[0].Values["ID"]);
                }
                else
                {
                    // Leading and trailing commas are stripped before parsing; for example, "12,"
                    // becomes 12.
                    char[] charsToTrim = { ',' };
                    id = Convert.ToInt32(hfID.Value.Trim(charsToTrim));
                }

                Dictionary<string, object> sCriteria = new Dictionary<string, object>();
                sCriteria.Add("ID", id);

                AuditTrailUpdate(id);
                bSuccess = adtSetup.UpdateYRCode(ref DbConn, false, sValuePair, sCriteria);

                if (!bSuccess)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                MsgBox.UpdateSuccess(Page);
            }
            #endregion

            // The grid is reloaded while the connection is still open, then the form is reset to
            // the session year.
            GetAllYRCode();

            CloseDB();

            // Resetting the flag makes the next save an insert unless a row is selected again.
            ViewState["bIsUpdate"] = false;

            txtYear.Text = sYear;
            txtCode.Text = "";
            txtDescription.Text = "";
            txtValue.Text  = "";


            return;

        }

        /// <summary>
        /// Keeps the selected year and code in hidden fields for the duplicate test on save. It
        /// loads the record into the popup, shows it, and records its id in hfID for the update
        /// criteria. The grid's DataKeys must include ID, YRCODE and CODE.
        /// </summary>
        protected void gvYrCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            id = gvYrCode.DataKeys[gvYrCode.SelectedIndex].Values["ID"].ToInt();
            hfYear.Value = gvYrCode.DataKeys[gvYrCode.SelectedIndex].Values["YRCODE"].ToString().Trim();
            hfCODE.Value = gvYrCode.DataKeys[gvYrCode.SelectedIndex].Values["CODE"].ToString().Trim();
            OpenDB();
            GetOneYRCode(id);
            CloseDB();
            mpeAddNewPopup.Show();
            ViewState["bIsUpdate"] = true;
            hfID.Value = id.ToString();


        }

        /// <summary>
        /// Discards popup input and returns to insert mode; access rights are applied again to the
        /// grid rows.
        /// </summary>
        protected void btnAddNewCancel_Click(object sender, EventArgs e)
        {
            ViewState["bIsUpdate"] = false;

            txtYear.Text = sYear;
            txtCode.Text = "";
            txtDescription.Text = "";
            txtValue.Text  = "";
            UserAccess();

        }

        /// <summary>
        /// The clicked row is found through the button's NamingContainer, and its DataKeys give the
        /// ID used as the delete criteria. On failure the transaction is rolled back.
        /// </summary>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            GridViewRow row = (GridViewRow)btn.NamingContainer;

            Dictionary<string, object> sCriteria = new Dictionary<string, object>();

            id = Convert.ToInt32(gvYrCode.DataKeys[row.RowIndex].Values["ID"]);
            string code = gvYrCode.DataKeys[row.RowIndex].Values["CODE"].ToString();
            string yrcode = gvYrCode.DataKeys[row.RowIndex].Values["YRCODE"].ToString();
           
            sCriteria.Add("ID", id);
      
            OpenDB();


            bool b = adtSetup.DeleteYRCode(ref DbConn, false, sCriteria);

            if (!b)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                DbConn.TransRollback();
                CloseDB();
                return;
            }


            // The grid is reloaded and the audit is written before CloseDB, because both need the
            // open connection.
            GetAllYRCode();

            MsgBox.DeletSuccess(Page);
            lblSuccessMsg.Text = "DATA DELETED";

            AuditTrailDelete(code, yrcode);

            ViewState["bIsUpdate"] = false;

            txtYear.Text = sYear;
            txtCode.Text = "";
            txtDescription.Text = "";
            txtValue.Text  = "";


            CloseDB();

            return;
        }

        #endregion Public Functions

        #region AntiXSRF
        /// <summary>
        /// Active only when the EnableCSRF app setting is "1". A cookie token that parses as a GUID
        /// is reused. Otherwise a new token in "N" format (32 hex digits, no hyphens) is issued in
        /// an HttpOnly cookie, marked Secure when forms authentication requires SSL and the request
        /// is HTTPS. The check itself is attached to PreLoad, so it runs before Page_Load.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (ConfigurationManager.AppSettings["EnableCSRF"]!=null)
            {
                if (ConfigurationManager.AppSettings["EnableCSRF"] == "1")
                {
                    //check cookies
                    HttpCookie requestCookie = Request.Cookies[AntiXsrfTokenKey];
                    Guid requestCookieGuidValue;
                    if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
                    {
                        // Use the Anti-XSRF token from the cookie
                        _antiXsrfTokenValue = requestCookie.Value;
                    }
                    else
                    {
                        // Set the new Anti-XSRF token
                        _antiXsrfTokenValue = Guid.NewGuid().ToString("N");

                        HttpCookie responseCookie = new HttpCookie(AntiXsrfTokenKey)
                        {
                            HttpOnly = true,
                            Value = _antiXsrfTokenValue
                        };
                        if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
                        {
                            responseCookie.Secure = true;
                        }
                        Response.Cookies.Set(responseCookie);
                    }

                    Page.PreLoad += master_Page_PreLoad;
                }
                
            }
            
        }
        /// <summary>
        /// On the first load the cookie token is stored in ViewState. On a postback the ViewState
        /// token must equal the cookie token, or InvalidOperationException is thrown before any
        /// handler runs. A new token is then written to both, so each postback must send the
        /// ViewState from the latest response. For example, cookie T1 and ViewState T1 match, then
        /// T2 replaces both.
        /// </summary>
        private void master_Page_PreLoad(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;
            }
            else 
            {
                if ((string)ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue)
                {
                    throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
                }
            }
            _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
            ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;

            HttpCookie responseCookie = new HttpCookie(AntiXsrfTokenKey)
            {
                HttpOnly = true,
                Value = _antiXsrfTokenValue
            };
            if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                responseCookie.Secure = true;
            }
            Response.Cookies.Set(responseCookie);
        }
        #endregion AntiXSRF
        #endregion
    }


}
