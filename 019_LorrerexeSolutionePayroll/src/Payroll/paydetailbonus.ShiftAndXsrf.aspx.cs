/*
 * Code-behind for the payroll bonus detail page: it loads and resets the shift grid, looks up
 * allowance codes, numbers new allowance rows, switches the page to another employee, and shows or
 * hides fields for single or multi-currency layouts. Grid data is kept between postbacks in
 * Session, under keys such as "tblShift", "tblAllowance", "dtHideWageEmployees", "currentIDX",
 * "EMPCODE" and "PERIOD". Database work sits between NewConnection and EndConnection. When the
 * EnableCSRF setting is "1", Page_Init and the PreLoad handler issue, check and rotate an
 * anti-XSRF token kept in both a cookie and ViewState. Remarks are saved through the Singapore pay
 * engine service client.
 */
using System;
using System.Data;
using System.Text;
using System.Configuration;

using Lorrerex.DbUtil.Common;

using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Bank;

using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;
using System.Web;
using System.Web.UI;
using System.Collections.Generic;

using DAO = Lorrerex.eSolution.ePayroll.BO;
using System.Web.Services.Description;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
	public partial class paydetailbonus : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
	{
		#region "内部容器"
		private Dictionary<string, object> dStorage = new Dictionary<string, object>();
		private StringBuilder dTimedResults = new StringBuilder();
		#endregion

		#region "变量声明区"

        #region "业务变量"
        private string _IS_SOLREVEL_CUSTOMIZE = "";
        private string _SOLREVEL_CUSTOMIZE_CODE = "";
        private string _IS_ADJ_BASIC = "F";
        private double _NEXRATE_LOCAL = 1;
        #endregion

        #region "对象变量"
        private DataTable dtResults = new DataTable();
        private DataTable dtResults_OT = new DataTable();
        private DataTable dtResults_NPLABSENT = new DataTable();
        private DataTable dtResults_Shift = new DataTable();
        private DataTable dtResults_Restday = new DataTable();
        private DataTable dtResults_Allowance = new DataTable();
        #endregion

        #region "涉及LIST"
        private readonly string[] sIgnoreURL = new[] { "EMPLOYEESEARCH", "UCDEFAULTSELECTION" };
        #endregion
        #endregion

        /// <summary>
        /// Discards pending shift row edits by setting every row's ROWSTATE back to NORMAL in the
        /// Session copy; cell values are not reverted. It expects Session["tblShift"] to have been
        /// filled by RefreshShift, and fails on a null table otherwise.
        /// </summary>
        protected void btnShiftCancel_Click(object sender, EventArgs e)
        {
            mpShift.Hide();
            RunObj = new PayrollRunAdapter();

            DataTable dt = (DataTable)Session["tblShift"];
            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];
            DataTable dtView = null;

            for (int x = 0; x < dt.Rows.Count; x++)
            {
                dt.Rows[x]["ROWSTATE"] = "NORMAL";
            }

            Session["tblShift"] = dt;

            // When GetHideWageChars reports that wages must be hidden for this employee, the grid
            // gets a table with RATE and AMT_EE masked, so the Session table itself keeps the real
            // amounts.
            if (RunObj.GetHideWageChars(this.HIDEWAGE, dtHideWageEmployees, this.EMPCODE))
            {
                List<string> colList = new List<string>();
                colList.Add("RATE");
                colList.Add("AMT_EE");
                dtView = RunObj.GetHideWageTable(colList, dt);
            }
            else
            {
                // The grid binds to a copy so that later grid work does not touch the Session
                // table.
                dtView = dt.Copy();
            }

            // Clearing both the selection and the edit index takes the grid out of any edit row
            // that was open when the popup was cancelled.
            gridviewshift.SelectedIndex = -1;
            gridviewshift.EditIndex = -1;
            gridviewshift.DataSource = dtView;
            gridviewshift.DataBind();

            lblMessages.Text = "";

            // The total is formatted to two decimals first, then passed through the same hide-wage
            // check, so it is masked whenever the rows are.
            txtTotalShift1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, this.EMPCODE, string.Format("{0:n2}", GetTotalShift()));

            txtShiftTotal.Text = txtTotalShift1.Text;
            RunObj = null;
        }

        #region "数据处理函数"
        /// <summary>
        /// Rebuilds the shift table from the shift transactions for the current period, cycle,
        /// employee and trial mode, binds it, and stores it in Session["tblShift"] for the cancel
        /// and edit handlers. If LoadByKey finds nothing, the grid binds whatever InitializeGrid
        /// left in shifttable.
        /// </summary>
        protected void RefreshShift()
		{
            this.NewConnection(false);

		    InitializeGrid();
			_P_DTRXSF dtrxsf = new _P_DTRXSF(this.CONNECTIONS, this.TRANSACTIONS);

			if (dtrxsf.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIALMODE))
			{
				// Rewind puts the cursor on the first loaded row before the MoveNext loop walks
				// RowCount rows.
				dtrxsf.Rewind();
				for (int ctr = 0; ctr < dtrxsf.RowCount; ctr++)
				{
					payrow = shifttable.NewRow();

					payrow["ID"] = dtrxsf.ID.ToString().Trim();
					payrow["PAYCODE"] = dtrxsf.PAYCODE.Trim();
					// Values are stored as culture-formatted strings, so RATE 1234.5 becomes
					// "1,234.50" under an en-US culture.
					payrow["RATE"] = string.Format("{0:n2}", dtrxsf.RATE);
					payrow["FREQUENCY"] = string.Format("{0:n2}", dtrxsf.FREQUENCY);
					// The amount is derived, not read: for RATE 12.5 and FREQUENCY 4, AMT_EE is
					// "50.00".
					payrow["AMT_EE"] = string.Format("{0:n2}", dtrxsf.FREQUENCY * dtrxsf.RATE);
					payrow["ROWSTATE"] = "NORMAL";
					
					shifttable.Rows.Add(payrow);

					dtrxsf.MoveNext();
				}
			}
			dtrxsf = null;
			gridviewshift.DataSource = shifttable;
			gridviewshift.DataBind();
			Session["tblShift"] = shifttable;

            this.EndConnection();
		}

		/// <summary>
		/// The return value is true on every path, so callers learn whether the code exists only
		/// from the out values. A missing code gives an empty sDesc and sType "N"; a found code
		/// gives its trimmed DESC and IS_FUND.
		/// </summary>
		protected bool ValidAllowanceCode(string sValue, ref string sDesc, ref string sType) 
		{
			bool bOK=true;
			_ALLOWNCE allow;

            this.NewConnection(false);

			allow = new _ALLOWNCE(this.CONNECTIONS, this.TRANSACTIONS);
			if (allow.LoadByKey(sValue)) 
			{
				sDesc = allow.DESC.ToString().Trim();
				sType = allow.IS_FUND.ToString().Trim();
			} 
			else 
			{
				sDesc = "";
				sType = "N";
			}

            this.EndConnection();

			return (bOK);
		}
		#endregion

		#region "数据处理函数"
		/// <summary>
		/// Registers a startup script that sets the hidden BP_bIsDirty field to 'false' once the
		/// page or partial postback has loaded. The "setdirtyoff" key limits this to one
		/// registration per request.
		/// </summary>
		public void SetDirtyOff() 
		{
			string js="";
			js = "var dty=document.getElementById('BP_bIsDirty');\r\n";					// Form Object
			js = js + "dty.value='false';\r\n";												
			ScriptManager.RegisterStartupScript(this.Page, typeof(System.String), "setdirtyoff", js, true);
		}

		/// <summary>
		/// Gives the next number for a special allowance row. Such rows use descending negative
		/// numbers, one below the lowest negative NO in Session["tblAllowance"]. For NO values 3,
		/// -1 and -4 it returns -5; with no negative rows, or an empty table, it returns -1.
		/// </summary>
		protected int GetSpecialAllowNo()
		{
			int iNoNo=0;
			int iCurNo=0;
			DataTable tblAllowance;

			tblAllowance=(DataTable)Session["tblAllowance"];

			if (tblAllowance.Rows.Count>0) 
			{
				for(int ctr=0; ctr<tblAllowance.Rows.Count; ctr++)
				{
					// NO must parse as an integer, or Convert throws FormatException. iCurNo keeps
					// its last negative value across positive rows, which cannot lower the
					// minimum.
					if (Convert.ToInt32(tblAllowance.Rows[ctr]["NO"].ToString())<0) 
					{
						iCurNo=Convert.ToInt32(tblAllowance.Rows[ctr]["NO"].ToString());
					}

					if (iNoNo>iCurNo) 
					{
						iNoNo=iCurNo;
					}
				}
			}

			return (iNoNo-1);
		}
		#endregion
        
		#region "表格事件函数区"
        /// <summary>
        /// Switches the page to the employee and period entered in the hidden selection fields. It
        /// stores them in Session, reloads the name and script count, drops the previous employee's
        /// tables, rebuilds and redisplays the grids, and rechecks navigation and period lock.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            int currentIDX;

            // A missing or empty currentIDX becomes 0, and that value is written back to Session
            // below.
            currentIDX = (Session["currentIDX"] != null && !string.IsNullOrEmpty(Session["currentIDX"].ToString())) ? Convert.ToInt32(Session["currentIDX"].ToString()) : 0;
            Session["EMPCODE"] = this.txtEmployee1.Text;
            Session["PERIOD"] = this.ddlPeriod1.Text;

            try
            {
                // A failed name lookup is swallowed, leaving txtName as it was. EMPNAME below is
                // looked up again only when txtName holds a value.
                this.txtName.Value = this.GetEmployeeName(this.txtEmployee1.Text.Trim());
            }
            catch
            {
            }

            Session["currentIDX"] = currentIDX;
            this.EMPCODE = ((string)Session["EMPCODE"]).Trim();
            if ((this.txtName.Value != null) && !String.IsNullOrEmpty(this.txtName.Value))
            {
                this.EMPNAME = this.GetEmployeeName(EMPCODE);
            }
            else
            {
                this.EMPNAME = "";
            }

            this.SCRIPT_EMP_RUN = this.GetEmployeeScriptCount(this.EMPCODE);

            Session["empIDSelected"] = EMPCODE;
            this.PERIOD = (string)Session["PERIOD"];

            // These tables are set to null before InitializeGrid and Refresh run, so nothing from
            // the previous employee carries over.
            npltable = null;
            overtimetable = null;
            shifttable = null;
            allowtable = null;
            restdaytable = null;

            this.NewConnection(false);

            InitializeGrid();

            this.Refresh();

            Session["bRowEditing"] = false;
            this.RefreshDisplay();

            this.CheckNavButtons();
            this.CheckLockPeriod(true);
            this.EndConnection();

            // The prorate button is hidden for the Indonesia country setting, after the rest of
            // the display has been refreshed.
            if (EPayrollSession.Country == "INDONESIA")
            {
                btnProrate.Visible = false;
            }
        }

        /// <summary>
        /// Toggles the layout on _bMultiCur. Multi-currency shows the multi-currency allowance
        /// title and grid, plus the CPF, SDF/MSO/FWL and contracted currency fields. Single
        /// currency shows the single allowance title and grid and hides those fields. Each display
        /// style is overwritten when it already has a value and added otherwise.
        /// </summary>
        protected void CurrencyCheck()
        {
            bool hideAllw;
            if (_bMultiCur)
            {
                int tmp1 = ((this.divAllowMCurrencyTitle.Style["display"] != null) && (!string.IsNullOrEmpty(this.divAllowMCurrencyTitle.Style["display"].ToString()))) ? 1 : 0;
                int tmp2 = ((this.divAllowSCurrencyTitle.Style["display"] != null) && (!string.IsNullOrEmpty(this.divAllowSCurrencyTitle.Style["display"].ToString()))) ? 1 : 0;

                hideAllw = tmp2 == 1;

                if (tmp1 == 1)
                {
                    this.divAllowMCurrencyTitle.Style["display"] = "inline";
                }
                else
                {
                    this.divAllowMCurrencyTitle.Style.Add("display", "inline");
                }

                if (hideAllw)
                {
                    this.divAllowSCurrencyTitle.Style["display"] = "none";
                }
                else
                {
                    this.divAllowSCurrencyTitle.Style.Add("display", "none");
                }

                lblCPFWage1.Visible = true;
                txtCPFWage1.Visible = true;
                lblCPFEmployee1.Visible = true;
                txtCPFEmployee1.Visible = true;
                lblCPFEmployer1.Visible = true;
                txtCPFEmployer1.Visible = true;
                lblSDFFWL.Visible = true;
                txtSDFSummary1.Visible = true;
                txtMSOSummary1.Visible = true;
                txtFWLSummary1.Visible = true;
                lblContractedCurrency.Visible = true;
                txtContractCurrency.Visible = true;
                gridviewallow.Visible = true;
                gridviewallowsingle.Visible = false;
            }
            else
            {
                int tmp1 = ((this.divAllowMCurrencyTitle.Style["display"] != null) && (!string.IsNullOrEmpty(this.divAllowMCurrencyTitle.Style["display"].ToString()))) ? 1 : 0;
                int tmp2 = ((this.divAllowSCurrencyTitle.Style["display"] != null) && (!string.IsNullOrEmpty(this.divAllowSCurrencyTitle.Style["display"].ToString()))) ? 1 : 0;

                hideAllw = tmp2 == 1;

                if (tmp1 == 1)
                {
                    this.divAllowMCurrencyTitle.Style["display"] = "none";
                }
                else
                {
                    this.divAllowMCurrencyTitle.Style.Add("display", "none");
                }

                if (hideAllw)
                {
                    this.divAllowSCurrencyTitle.Style["display"] = "inline";
                }
                else
                {
                    this.divAllowSCurrencyTitle.Style.Add("display", "inline");
                }

                lblCPFWage1.Visible = false;
                txtCPFWage1.Visible = false;
                lblCPFEmployee1.Visible = false;
                txtCPFEmployee1.Visible = false;
                lblCPFEmployer1.Visible = false;
                txtCPFEmployer1.Visible = false;
                lblSDFFWL.Visible = false;
                txtSDFSummary1.Visible = false;
                txtMSOSummary1.Visible = false;
                txtFWLSummary1.Visible = false;
                lblContractedCurrency.Visible = false;
                txtContractCurrency.Visible = false;
                gridviewallowsingle.Visible = true;
                gridviewallow.Visible = false;
            }
        }
        #endregion

        #region "XSRF Functions"
        /// <summary>
        /// The token check runs only when the EnableCSRF app setting is exactly "1". A cookie value
        /// that parses as a Guid is reused. Otherwise a new token is made in "N" format (32 hex
        /// digits, no hyphens) and sent as an HttpOnly cookie.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (System.Configuration.ConfigurationManager.AppSettings["EnableCSRF"] != null && System.Configuration.ConfigurationManager.AppSettings["EnableCSRF"] == "1")
            {
                var requestCookie = Request.Cookies[AntiXsrfTokenKey];
                Guid requestCookieGuidValue;
                // Use the Anti-XSRF token from the cookie
                if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
                {
                    _antiXsrfTokenValue = requestCookie.Value;
                }
                else
                {
                    // Generate a new Anti-XSRF token
                    _antiXsrfTokenValue = Guid.NewGuid().ToString("N");

                    // Set the Anti-XSRF token
                    var responseCookie = new HttpCookie(AntiXsrfTokenKey)
                    {
                        HttpOnly = true,
                        Value = _antiXsrfTokenValue
                    };
                    Response.Cookies.Set(responseCookie);
                }
                // The check is attached to PreLoad because ViewState has been restored by then, so
                // the posted token can be read.
                Page.PreLoad += master_Page_PreLoad;
            }
        }

        /// <summary>
        /// On the first request the cookie token goes into ViewState. On a postback the token
        /// posted back in ViewState must equal the cookie token, or the request throws. Both are
        /// then replaced by a fresh token, so only the most recently rendered page matches the
        /// cookie, and posting an older page fails.
        /// </summary>
        private void master_Page_PreLoad(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                //Set Anti-XSRF token
                ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;
            }
            else
            {
                //Validate the Anti-XSRF token
                if ((string)ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue)
                {
                    throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
                }
            }
            //生成新的Token
            _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
            // ViewState and the cookie must get the same new value here, because the next postback
            // compares them in the branch above.
            ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;

            var responseCookie = new HttpCookie(AntiXsrfTokenKey)
            {
                HttpOnly = true,
                Value = _antiXsrfTokenValue
            };
            this.Response.Cookies.Set(responseCookie);
        }

        #endregion


        /// <summary>
        /// Sends the current employee, period and both remark texts, with the access token, to the
        /// pay engine service. The success message is shown whenever SaveRemark returns without
        /// throwing.
        /// </summary>
        protected void btnSaveRemark_Click(object sender, System.EventArgs e)
        {
            // Prepare payload
            DAO.AccessTokenDB tokenDB = GetAccessTokenDB();
            Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient client = new Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient();
            DAO.PayMessage payMessage = new DAO.PayMessage();
            payMessage.EMPCODE = this.EMPCODE;
            payMessage.Period.Value = this.PERIOD;
            payMessage.REMARK1 = txtMessage1.Text;
            payMessage.REMARK2 = txtMessage2.Text;
            
            client.SaveRemark(payMessage, tokenDB);

            this.MsgBoxPayroll(
                    Page,
                    MessageIcon.Success,
                    "Remark saved successfully.",
                    false,
                    null);
        }

    }
}
