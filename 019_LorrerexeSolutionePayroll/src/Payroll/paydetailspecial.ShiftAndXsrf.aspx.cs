/*
 * Part of the page for editing one employee's special pay details. It loads shift pay rows into a
 * grid, looks up allowance codes and picks the next negative allowance number from the session
 * table. It also reloads everything when the hidden button posts a new employee or period, and
 * switches the allowance area between multi-currency and single-currency layouts. When EnableCSRF
 * is "1", it checks a token held in both a cookie and view state. It saves the two remark boxes
 * through a pay engine service client. State is shared through session keys such as tblShift,
 * tblAllowance, EMPCODE, PERIOD and currentIDX, and through connection and table fields declared
 * on the class.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.DataAccess;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using System.Linq;
using Lorrerex.eSolution.Class;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Pdf;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Payroll 
{
	public partial class paydetailspecial : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
	{
        #region "Public Properties"

        private System.Collections.Generic.Dictionary<string, object> dStorage = new System.Collections.Generic.Dictionary<string, object>();
        private StringBuilder dTimedResults = new StringBuilder();

        private string _IS_SOLREVEL_CUSTOMIZE = "";
        private string _SOLREVEL_CUSTOMIZE_CODE = "";
        private string _IS_ADJ_BASIC = "F";
        private double _NEXRATE_LOCAL = 1;

        private System.Data.DataTable dtResults = new System.Data.DataTable();
        private System.Data.DataTable dtResults_OT = new System.Data.DataTable();
        private System.Data.DataTable dtResults_NPLABSENT = new System.Data.DataTable();
        private System.Data.DataTable dtResults_Shift = new System.Data.DataTable();
        private System.Data.DataTable dtResults_Restday = new System.Data.DataTable();
        private System.Data.DataTable dtResults_Allowance = new System.Data.DataTable();

        private readonly string[] sIgnoreURL = new string[] { "EMPLOYEESEARCH", "UCDEFAULTSELECTION" };

        #endregion

        /// <summary>
        /// Loads the employee's shift rows for the period, cycle and trial mode into shifttable,
        /// binds gridviewshift, and keeps the table in Session["tblShift"] for later postbacks.
        /// </summary>
        protected void RefreshShift()
		{
			this.NewConnection(false);
			this.InitializeGrid();

			Lorrerex.PayrollCore.DataAccess._P_DTRXSF payShift = new Lorrerex.PayrollCore.DataAccess._P_DTRXSF(this.CONNECTIONS, this.TRANSACTIONS);
			if(payShift.LoadByKey(this.PERIOD,this.CYCLE,this.EMPCODE,this.TRIALMODE))
			{
				// Moves back to the first record before walking RowCount records with MoveNext.
				payShift.Rewind();
				for(int i=0;i < payShift.RowCount; i++)
				{
					payrow = shifttable.NewRow();
					payrow["ID"] = payShift.ID.ToString().Trim();
					payrow["PAYCODE"]  = payShift.PAYCODE.Trim();
					payrow["RATE"]  = string.Format("{0:n2}",payShift.RATE);
					payrow["FREQUENCY"] = string.Format("{0:n2}",payShift.FREQUENCY);
                    // The amount is FREQUENCY times RATE, so a rate of 12.5 and a frequency of 3
                    // give "37.50"; n2 formatting also inserts group separators for the current
                    // culture.
                    payrow["AMT_EE"] = string.Format("{0:n2}", (payShift.FREQUENCY * payShift.RATE));
					payrow["ROWSTATE"]  = "NORMAL";

					shifttable.Rows.Add(payrow);
					payShift.MoveNext();
				}
			}
			payShift = null;

			gridviewshift.DataSource = shifttable;
			gridviewshift.DataBind();
			Session["tblShift"] = shifttable;

			this.EndConnection();
		}
		/// <summary>
		/// Always returns true. A code that is found fills the description and its IS_FUND flag; an
		/// unknown code gives an empty description and type "N".
		/// </summary>
		protected bool ValidAllowanceCode(string sValue,ref string sDesc,ref string sType)
		{
			bool status = true;
			this.NewConnection(false);
			Lorrerex.PayrollCore.DataAccess._ALLOWNCE objAllowName = new Lorrerex.PayrollCore.DataAccess._ALLOWNCE(this.CONNECTIONS,
				this.TRANSACTIONS);
				
			if(objAllowName.LoadByKey(sValue))
			{
				sDesc = objAllowName.DESC.ToString().Trim();
				sType = objAllowName.IS_FUND.ToString().Trim();
			}
			else
			{
				sDesc="";
				sType="N";
			}
			this.EndConnection();
			return status;
		}
	
		/// <summary>
		/// Sets the client hidden field BP_bIsDirty to 'false' after the postback, so the browser
		/// no longer treats the form as changed.
		/// </summary>
		public void SetDirtyOff()
		{
			string sScript="";
			sScript = "var dty=document.getElementById('BP_bIsDirty');\r\n";
			sScript = sScript + "dty.value='false';\r\n";
			ScriptManager.RegisterStartupScript(Page,typeof(string),"setdirtyoff",sScript,true);
		}
		/// <summary>
		/// Returns one below the lowest negative NO in the session allowance table. For NO values
		/// 5, -1 and -3 it returns -4, and with no negative values or no rows it returns -1.
		/// </summary>
		protected int GetSpecialAllowNo()
		{
			int iNo=0;
			int iValue=0;
			int i=0;
			DataTable tblAllow = (DataTable)Session["tblAllowance"];

			if (tblAllow.Rows.Count > 0)
			{
				for(i=0;i< tblAllow.Rows.Count; i++)
				{
					if(Convert.ToInt32(tblAllow.Rows[i]["NO"].ToString()) < 0)
						iValue=Convert.ToInt32(tblAllow.Rows[i]["NO"].ToString());
					if(iNo>iValue)
						iNo=iValue;
				}
			}

			return iNo-1;
		}

		protected void btnHidden_Click(object sender, EventArgs e)
		{
			// A missing or empty index becomes 0 and is written back unchanged below.
			int iCurrentIDX=Session["currentIDX"] != null && !string.IsNullOrEmpty(Session["currentIDX"].ToString()) ? Convert.ToInt32(Session["currentIDX"].ToString()) : 0;
			
            Session["EMPCODE"]  = txtEmployee1.Text;
			Session["PERIOD"]   = ddlPeriod1.Text;

            // Any error from the name lookup is ignored and leaves txtName as it was.
            try
			{
                txtName.Value = GetEmployeeName(txtEmployee1.Text.Trim());
            } catch{}

			Session["currentIDX"]=iCurrentIDX;

            EMPCODE = ((string)Session["EMPCODE"]).Trim();

            // EMPNAME is looked up only when the first lookup returned a non-empty name.
            if (txtName.Value != null && !string.IsNullOrEmpty(txtName.Value))
            {
                EMPNAME = GetEmployeeName(EMPCODE);                   
            }
            else
            {
                EMPNAME = "";
            }

            // External Script
            SCRIPT_EMP_RUN = GetEmployeeScriptCount(EMPCODE);
            Session["empIDSelected"] = EMPCODE;
            PERIOD = (string)Session["PERIOD"];

            // The five tables of the previous employee are dropped before InitializeGrid and
            // Refresh run for the new one.
            npltable = null;
            overtimetable = null;
            shifttable = null;
            allowtable = null;
            restdaytable = null;

            // One connection covers the whole reload and is ended after the lock check.
            this.NewConnection(false);
            
            InitializeGrid();
            Refresh();
            Session["bRowEditing"]  = false;
            RefreshDisplay();
            CheckNavButtons();
            CheckLockPeriod(true);
            
            this.EndConnection();

            if (EPayrollSession.Country == "INDONESIA")
            {
                btnProrate.Visible = false;
            }
		}

        /// <summary>
        /// With multi-currency on, the multi-currency title, the CPF, SDF, MSO and FWL fields, the
        /// contract currency and gridviewallow are shown, and the single-currency title and grid
        /// are hidden. With it off, the reverse is shown. Each title check only decides between
        /// setting an existing display style and adding one, and both end with the same value.
        /// </summary>
        protected void CurrencyCheck()
        {
            bool showMulti;
            bool showSingle;

            if (this._bMultiCur)
            {
                if (divAllowMCurrencyTitle.Style["display"] != null && !string.IsNullOrEmpty(divAllowMCurrencyTitle.Style["display"].ToString()))
                    showMulti = true;
                else
                    showMulti = false;

                if (divAllowSCurrencyTitle.Style["display"] != null && !string.IsNullOrEmpty(divAllowSCurrencyTitle.Style["display"].ToString()))
                    showSingle = true;
                else
                    showSingle = false;

                if (showMulti)
                    divAllowMCurrencyTitle.Style["display"] = "inline";
                else
                    divAllowMCurrencyTitle.Style.Add("display", "inline");

                if (showSingle)
                    divAllowSCurrencyTitle.Style["display"] = "none";
                else
                    divAllowSCurrencyTitle.Style.Add("display", "none");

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
                if (divAllowMCurrencyTitle.Style["display"] != null && !string.IsNullOrEmpty(divAllowMCurrencyTitle.Style["display"].ToString()))
                    showMulti = true;
                else
                    showMulti = false;

                if (divAllowSCurrencyTitle.Style["display"] != null && !string.IsNullOrEmpty(divAllowSCurrencyTitle.Style["display"].ToString()))
                    showSingle = true;
                else
                    showSingle = false;

                if (showMulti)
                    divAllowMCurrencyTitle.Style["display"] = "none";
                else
                    divAllowMCurrencyTitle.Style.Add("display", "none");

                if (showSingle)
                    divAllowSCurrencyTitle.Style["display"] = "inline";
                else
                    divAllowSCurrencyTitle.Style.Add("display", "inline");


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

        /// <summary>
        /// Runs only when the EnableCSRF app setting is exactly "1". A cookie holding a valid GUID
        /// keeps its token; otherwise a new 32-hex-digit token is made and sent as an HttpOnly
        /// cookie. The PreLoad handler then does the checking.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (ConfigurationManager.AppSettings["EnableCSRF"] != null && ConfigurationManager.AppSettings["EnableCSRF"] == "1")
            { 
                // The code below helps to protect against XSRF attacks
                var requestCookie = Request.Cookies[AntiXsrfTokenKey];
                Guid requestCookieGuidValue;
                if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
                {
                    // Use the Anti-XSRF token from the cookie
                    _antiXsrfTokenValue = requestCookie.Value;
                }
                else
                {
                    // Generate a new Anti-XSRF token and save to the cookie
                    _antiXsrfTokenValue = Guid.NewGuid().ToString("N");

                    var responseCookie = new HttpCookie(AntiXsrfTokenKey)
                    {
                        HttpOnly = true,
                        Value = _antiXsrfTokenValue
                    };
                    Response.Cookies.Set(responseCookie);
                }

                Page.PreLoad += master_Page_PreLoad;
            }
        }

        /// <summary>
        /// On first load the token is stored in view state. On a postback, the token posted back in
        /// view state must equal the cookie's token, or the request stops with an exception.
        /// </summary>
        private void master_Page_PreLoad(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Set Anti-XSRF token
                ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;
            }
            else
            {
                // Validate the Anti-XSRF token
                if ((string)ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue)
                {
                    throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
                }
            }

            // The check above must happen before this step: each request then gets a fresh token,
            // written to both view state and the cookie, so the next postback is compared against
            // it.
            _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
            ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;
            var responseCookie = new HttpCookie(AntiXsrfTokenKey)
            {
                HttpOnly = true,
                Value = _antiXsrfTokenValue
            };
            Response.Cookies.Set(responseCookie);
        }

        #region remark
        /// <summary>
        /// Sends the employee code, period and both remark boxes to the pay engine service with the
        /// current access token; the success message is shown whenever SaveRemark returns without
        /// throwing.
        /// </summary>
        protected void btnSaveRemark_Click(object sender, EventArgs e)
        {
            AccessTokenDB objAccessTokenDB = GetAccessTokenDB();

            SingaporePayEngineService.SingaporePayEngineBALClient eSolutionMarkupClient = new SingaporePayEngineService.SingaporePayEngineBALClient();
            PayMessage objPayMessage = new PayMessage();
            objPayMessage.EMPCODE = EMPCODE;
            objPayMessage.Period.Value = PERIOD;
            objPayMessage.REMARK1 = txtMessage1.Text;
            objPayMessage.REMARK2 = txtMessage2.Text;
            eSolutionMarkupClient.SaveRemark(objPayMessage, objAccessTokenDB);
            MsgBoxPayroll(Page, MessageIcon.Success, "Remark saved successfully.");
            
        }
		#endregion
    }
}
