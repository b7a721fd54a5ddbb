/*
 * Drives a Malaysian payslip report page. It fills the from/to employee range lists from the
 * employee service and builds the cycle filter string from the cycle and bonus selections. It also
 * checks the group-by choices, and reads setup rows to decide whether the admin buttons show and
 * which payslip module applies. Finally it passes the page's option checkboxes into a FlexCel
 * report. Each database read opens the connection through OpenDB and closes it through CloseDB
 * before returning.
 */
using CustomDropDown;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using FlexCel.Report;
using Lorrerex.WebUtil.WebFunction;
using CrystalDecisions.Web;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;


namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class PaySlipMc : EPayrollBasePage
    {
        private HttpCookie mycookie = new HttpCookie("PayslipCookies_MC");
        /// <summary>
        /// Excel and PDF are given explicit values 1 and 2, so their integer forms stay fixed.
        /// </summary>
        private enum ReportFormat { Excel = 1, PDF = 2 };
        private string cycle = string.Empty, emplist = string.Empty;
        private bool Error = false;
        private string PageName = "Payslip_MC";

        #region Event Handle

        #region Load Event

        /// <summary>
        /// Loads one employee table from the service, scoped by the session company, period and
        /// wage-hiding query, and binds both range lists to that same table.
        /// </summary>
        private void ddlEmpNo_DataBind()
        {
            //employee list
            var query = new Lorrerex.eSolution.ePayroll.BO.Query();
            //xQuery & uQuery used for hiding staff wage when hiding is active.
            query.XQuery = EPayrollSession.XQuery + Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.HideWage();
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            query.CompanyCode = EPayrollSession.sCompanyCode;
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery(
                new Dictionary<string, string>() { { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } }
            );
            query.Period = LoginSession.Period;

            var accessToken = GetAccessToken();
            var api = new Lorrerex.eSolution.ePayroll.EmpServService.EmpServBALClient();
            var dt = api.LoadEmployeeForDropdownList(query, accessToken).ToTable();

            if (dt.Rows.Count > 0)
            {
                // The computed DESC_CODE column joins the second column and the first column, so a
                // row with "Ali" and "E001" shows as "Ali [E001]".
                var descCode = dt.Columns.Add("DESC_CODE");
                descCode.Expression = $"{dt.Columns[1].ColumnName}+' ['+{dt.Columns[0].ColumnName}+']'";
                // Sorting the default view by the first column orders both lists, because binding
                // a DataTable goes through its DefaultView.
                dt.DefaultView.Sort = $"{dt.Columns[0].ColumnName} ASC";
                ddlFromEmpNo.DataSource = dt;
                ddlFromEmpNo.DataTextField = "DESC_CODE";
                ddlFromEmpNo.DataValueField = "NO";
                ddlFromEmpNo.DataBind();

                ddlToEmpNo.DataSource = dt;
                ddlToEmpNo.DataTextField = "DESC_CODE";
                ddlToEmpNo.DataValueField = "NO";
                ddlToEmpNo.DataBind();
            }
            else //set default empty value that cause an empty data in ddl
            {
                ddlFromEmpNo.Items.Clear();
                ddlToEmpNo.Items.Clear();
                // With no employees, each list gets one blank item, so the selection below still
                // has an item to point at.
                ddlFromEmpNo.Items.Insert(0, new ListItem("", ""));
                ddlToEmpNo.Items.Insert(0, new ListItem("", ""));
            }

            //select the first and last item
            if (ddlFromEmpNo.Items.Count > 0)
            {
                // Choosing the first item in From and the last in To makes the default range cover
                // every listed employee. In the empty case both point at the single blank item.
                ddlFromEmpNo.SelectedIndex = 0;
                ddlToEmpNo.SelectedIndex = ddlToEmpNo.Items.Count - 1;
            }

            //employee count
            if (dt.Rows.Count > 0)
                lblempCount.Text = ": " + ddlFromEmpNo.Items.Count.ToString();
            else
                lblempCount.Text = ": 0";
        }

        /// <summary>
        /// Builds codes joined by "','" for use inside a quoted IN list. Cycle "M" with bonus items
        /// "B" and "1" ticked gives "M','B','1".
        /// </summary>
        private string GetCycle()
        {
            string Cycle = string.Empty;

            Cycle = rdoCycle.SelectedValue;

            for (int i = 0; i < chkBonusSpecial.Items.Count; i++)
            {
                if (chkBonusSpecial.Items[i].Selected)
                    Cycle = Cycle + "','" + chkBonusSpecial.Items[i].Value.ToString();
            }

            // "F" replaces everything built above with the full list of codes, whatever bonus
            // boxes are ticked.
            if (rdoCycle.SelectedValue == "F")  //show all
                Cycle = "E','M','S','B','1','2','3','4','5";

            return Cycle;

        }

        /// <summary>
        /// Fails when both group-by lists hold the same value, which includes both being empty. The
        /// message differs for that empty case.
        /// </summary>
        private bool Check()
        {
            bool pas = true;

            if (ddlSortBy1.SelectedValue == ddlSortBy2.SelectedValue)
            {
                if (string.IsNullOrEmpty(ddlSortBy1.SelectedValue) && string.IsNullOrEmpty(ddlSortBy2.SelectedValue))
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Report must group by at least one.");
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "The two [Group By] fields are same! Retry!");

                pas = false;
            }

            return pas;
        }

        private void UserAccess()
        { //2015-03-27 add TPAYSLIP setup        
            // Only the exact string "1" grants access. A null return after a query error therefore
            // hides the buttons.
            bool isAdmin = GetTPayslip_Access() == "1" ? true : false;

            if (isAdmin)
            {
                //show the payslip password setting button only to administrator 
                btnPayslipPass.Visible = true;

                btnGenerate.Visible = true;
                btnView.Visible = true;
                btnClear.Visible = true;
            }
            else
            {
                btnPayslipPass.Visible = false;

                btnGenerate.Visible = false;
                btnView.Visible = false;
                btnClear.Visible = false;
            }
        }

        /// <summary>
        /// Returns the count of E_SETUP0 rows with tpayslip set to '1', as a string. It returns
        /// null after showing the database error.
        /// </summary>
        private string GetTPayslip_Access()
        {
            string ROW_COUNT = "0";

            DataTable dt = new DataTable();
            string strSQL;

            strSQL = " SELECT COUNT(*)ROW_COUNT FROM E_SETUP0 WHERE [PARAM]='tpayslip' AND [VALUE]='1'";

            OpenDB();
            DbConn.FillTable(strSQL, false, ref dt);
            if (DbConn.ErrMsg != "")
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return null;
            }
            else
            {
                CloseDB();
                // COUNT(*) yields a single row, so this loop reads that one value.
                foreach (DataRow dr in dt.Rows)
                {
                    ROW_COUNT = dr["ROW_COUNT"].ToString().Trim();
                }
            }

            return ROW_COUNT;
        }

        #endregion

        /// <summary>
        /// Reads the PaySlip entry from CFG_PARAM. Only when that is not "T" does it fall back to
        /// the ePaySlip value in E_SETUP0.
        /// </summary>
        private string getPayslipModule()
        {
            string strModule = string.Empty;

            try
            {
                OpenDB();
                string GetPaySlip_Module_Query = "SELECT VALUE1 VAL FROM CFG_PARAM WHERE MODULE = 'MODULE' AND CODE = 'PaySlip'";
                string GetAPayslip_Module_Query = "SELECT [VALUE] VAL FROM E_SETUP0 WHERE CATEGORY = 'SYSTEM' AND [PARAM] = 'ePaySlip'";

                DbConn.ExecuteScalar(GetPaySlip_Module_Query, false, ref strModule);

                if (strModule != "T")
                    DbConn.ExecuteScalar(GetAPayslip_Module_Query, false, ref strModule);
            }
            catch { }
            finally
            {
                // Runs in finally so the connection is closed on both success and exception.
                CloseDB();
            }
            return strModule.Trim();

        }

        #region Method

        /// <summary>
        /// Employee department and number options depend on the address option. Unticking address
        /// hides and clears them and frees the logo position. Ticking it shows them and forces the
        /// logo to "R".
        /// </summary>
        protected void showAddress_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!chkAddress.Checked)
            {
                liEmpDep.Visible = false;
                chkEmpDep.Checked = false;

                liEmpNo.Visible = false;
                chkEmpNo.Checked = false;
                ddlLogoPos.Enabled = true;
            }
            else
            {
                liEmpDep.Visible = true;
                liEmpNo.Visible = true;
                ddlLogoPos.Enabled = false;
                ddlLogoPos.SelectedValue = "R";
            }
        }

        /// <summary>
        /// Adds every table of the dataset to the report, then sets the named values the template
        /// reads.
        /// </summary>
        private void SetParamAndData(FlexCelReport fr, DataSet ds)
        {
            fr.AddTable(ds);

            // Builds the first day of the session month. int.Parse throws if the session year or
            // month is not numeric.
            DateTime dt = new DateTime(int.Parse(LoginSession.Year), int.Parse(LoginSession.Month), 1);
            fr.SetValue("CompanyName", lblCompany.Text.Replace(": ", ""));
            // Formats as the culture's short month name, a dash and the year, so month 3 gives
            // "Mar-" followed by the year in an English culture.
            fr.SetValue("Month", dt.ToString("MMM") + "-" + dt.Year.ToString());
            fr.SetValue("PayDate", txtPayDate.Text);
            fr.SetValue("HideOT", chkHideOT.Checked);
            fr.SetValue("ShowCostCenter", chkCostCenter.Checked);
            fr.SetValue("ShowCat", chkCategory.Checked);
            fr.SetValue("ShowOccu", chkOccupation.Checked);
            fr.SetValue("ShowSalaryInfo", chkSalaryInfo.Checked);
            fr.SetValue("ShowPrintCopy", chkCertify.Checked);
            // chkRate and showLeave are passed as "1"/"0" strings, while the other flags go in as
            // booleans.
            fr.SetValue("chkRate", chkRate.Checked ? "1" : "0");
            // Leave is shown when either sick or annual leave is ticked.
            fr.SetValue("showLeave", (chkSick.Checked || chkAnnual.Checked) ? "1" : "0");
            // NRIC is shown when either the plain or the masked option is ticked.
            fr.SetValue("ShowNRIC", (chkNRIC.Checked || chkMaskNRIC.Checked));
            fr.SetValue("ShowSDFHRD", (chkSDFHRD.Checked));
            fr.SetValue("ShowMSO", (chkMSO.Checked));
            fr.SetValue("ShowFWL", (chkFWL.Checked));
            fr.SetValue("PrintWorkDay", (chkMonthlyWorkDay.Checked));
            fr.SetValue("PrintApprovedReceivedBy", (chkApprovedReceivedBy.Checked));//added on 2012-03-05, checkbox to hide or show approvedBy and Received By signature. default hide
            fr.SetValue("PrintBank", (chkBankAMt.Checked));
            fr.SetValue("PrintAddr", (chkAddress.Checked));
            fr.SetValue("PrintLine", (chkItemLine.Checked));
            fr.SetValue("PrintCPFType", (chkCPFTYPE.Checked));
            fr.SetValue("PrintEmpNo", (chkEmpNo.Checked));
            fr.SetValue("PrintEmpAdd", (chkEmpDep.Checked));
            fr.SetValue("ShowYTD", (chkYTD.Checked));
            fr.SetValue("PrintAmtInSGD", (chkPrintSGD.Checked));
        }

        #endregion

        #endregion
    }
}
