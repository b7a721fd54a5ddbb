/*
 * Lets users list, add, save and delete employer bank accounts for one company within one country.
 * On first load it fills the country list, then the company list for that country, and restores
 * both choices from session when they are present. Page_PreRender runs after the button handlers
 * and reloads the grid from the bank service unless btnNew_Click has set IsPageRefresh. It then
 * locks rows that already have a bank code, applies the add and edit rights for node 500013, and
 * clears the dirty flag. Save and New both rebuild records from the grid's text boxes through
 * GetValueFromGridview.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class N_CompanyEmployerBankSetup : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Set in Page_Load and read by LoadData and the button handlers as the credential for
        /// service calls.
        /// </summary>
        private BO.AccessToken accesstoken;
        /// <summary>
        /// Instance field, so it is false again on every request; only btnNew_Click sets it, so
        /// that the appended blank row is not replaced by LoadData.
        /// </summary>
        private bool IsPageRefresh = false;
        #region EventHandlers

        /// <summary>
        /// Each read refreshes the accesstoken field before returning its country.
        /// </summary>
        public string flagCountry
        {
            get
            {
                accesstoken = GetAccessToken();
                return accesstoken.Country;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {

            // Highlights this page's entry in the master's navigation by giving it the active
            // class.
            HtmlAnchor node_5001020_500013 = (HtmlAnchor)Master.FindControl("node_5001020_500013");
            node_5001020_500013.Attributes.Add("class", "nav-link active");

            accesstoken = GetAccessToken();
            if (!IsPostBack)
            {
                CountryCompaniesDataBind();

                // With no countries there is nothing to select, so the grid is bound empty
                // instead.
                if (ddlCountry.Items.Count > 0)
                {

                    if (Session["country_selected"] != null)
                    {
                        // Assigning a value that is not in the list makes the drop-down list
                        // throw, unlike the company code below, which is checked first.
                        ddlCountry.SelectedValue = Session["country_selected"].ToString().Trim();
                    }

                    // Must follow the country selection, because the company list is loaded for
                    // the selected country.
                    GetCompanyByCountry();
                    if (Session["companyselected"] != null)
                    {
                        string value = Session["companyselected"].ToString().Trim();

                        if (ddlCompanyCode.Items.FindByValue(value) != null)
                            ddlCompanyCode.SelectedValue = value;
                    }

                }
                else
                {
                    gvEmployerBank.DataSource = null;
                    gvEmployerBank.DataBind();
                }


            }

            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Registers a startup script that sets the BP_bIsDirty field to 'false' when the field
        /// exists on the page.
        /// </summary>
        public void SetDirtyOff()
        {
            string script = "";
            script = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            script += "if (dty != null) { dty.value='false';isClean=false; }\r\n";
            System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, typeof(string), "setdirtyoff", script, true);
        }


        protected void Page_PreRender(object sender, EventArgs e)
        {

            // PreRender follows the click handlers, so after a save or delete the grid shows the
            // data as stored.
            if (!IsPageRefresh)
            {
                LoadData();
            }

            // Rows with a bank code become read-only and grey, so only the code of a newly added
            // blank row can be typed.
            for (int i = 0; i < gvEmployerBank.Rows.Count; i++)
            {
                TextBox txtEmployerBankCode = (TextBox)gvEmployerBank.Rows[i].FindControl("txtEmployerBankCode");

                if (txtEmployerBankCode.Text.Trim() != string.Empty)
                {
                    txtEmployerBankCode.ReadOnly = true;
                    txtEmployerBankCode.Attributes.Add("style", "background-color:#EBEBE4; width: 90% !important;");
                }

            }

            UserAccess();
            SetDirtyOff();
        }

        #endregion

        /// <summary>
        /// Get company by country
        /// </summary>
        private void GetCompanyByCountry()
        {
            BO.AccessToken accesstoken = GetAccessToken();
            CompanyService.CompanyBALClient service = new CompanyService.CompanyBALClient();

            BO.Company company = new BO.Company();
            company.CompanyCountry.Country.Code = ddlCountry.SelectedValue.Trim();

            DataTable dtCompany = service.LoadCodeandNamebyCountryCodeWithoutNone(company, accesstoken).Tables[0];

            DataColumn dcShow = dtCompany.Columns.Add("Show");
            // Adds a computed Show column: second column, then the first in brackets; a row with
            // code C01 and name Alpha shows as "Alpha [C01]".
            dcShow.Expression = dtCompany.Columns[1].ColumnName + "+' ['+" + dtCompany.Columns[0].ColumnName + "+']'";

            ddlCompanyCode.DataSource = dtCompany;
            ddlCompanyCode.DataBind();
        }

        private void CountryCompaniesDataBind()
        {
            DataTable dt = LoadCompanyCountry();

            ddlCountry.DataSource = dt;
            ddlCountry.DataBind();
        }

        private DataTable LoadCompanyCountry()
        {
            CompanyCountryService.CompanyCountryBALClient service = new CompanyCountryService.CompanyCountryBALClient();
            DataTable dt = new DataTable();
            try
            {
                BO.AccessToken accesstoken = GetAccessToken();
                dt = service.LoadUniqueCountry(accesstoken).Tables[0];
            }
            catch (Exception ex)
            {
                // Errors are passed on to the caller; the finally block only drops the local
                // reference to the client.
                throw ex;
            }
            finally
            {
                service = null;
            }
            return dt;
        }

        /// <summary>
        /// Reads only the first row for node 500013; with no row the buttons keep their markup
        /// visibility.
        /// </summary>
        private void UserAccess()
        {
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                DataTable dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dt);
                dv.RowFilter = "NODE_ID = '500013'";

                if (dv != null)
                {
                    if (dv.Count > 0)
                    {
                        // Without add rights, New and Cancel are hidden.
                        if (dv[0]["ALLOW_ADD"].ToString() == "T")
                        { btnNew.Visible = true; }
                        else
                        {
                            btnNew.Visible = false;
                            btnCancel.Visible = false;
                        }

                        // Edit rights without add rights show Save and Cancel and hide New; with
                        // both rights, Save and Cancel keep their current state.
                        if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                        {
                            if (dv[0]["ALLOW_ADD"].ToString() == "F")
                            {
                                btnSave.Visible = true;
                                btnNew.Visible = false;
                                btnCancel.Visible = true;
                            }
                        }
                        else
                        {
                            // Without edit rights, Save and Cancel appear only while btnNew's
                            // CommandArgument is "AddNew".
                            btnSave.Visible = false; btnCancel.Visible = false;
                            if (btnNew.CommandArgument == "AddNew")
                            {
                                btnSave.Visible = true;
                                btnCancel.Visible = true;
                            }
                            else
                            {
                                btnSave.Visible = false;
                                btnCancel.Visible = false;
                            }
                        }


                    }

                }
            }
        }


        protected void LoadData()
        {
            try
            {
                BankService.BankBALClient service = new BankService.BankBALClient();
                // Uses the current drop-down selections, so the grid always matches the selected
                // company and country; errors are shown in a message box instead of being passed
                // on.
                DataSet dsEmpBank = service.GetCompanyEmployerBankByCompanyCode(ddlCompanyCode.SelectedValue, ddlCountry.SelectedValue, accesstoken);
                gvEmployerBank.DataSource = dsEmpBank;
                gvEmployerBank.DataBind();
            }
            catch (Exception er)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, er.Message);
            }
        }

        /// <summary>
        /// Creates one record per grid row from its text boxes and the row's "ID" data key, keeping
        /// the user's unsaved edits.
        /// </summary>
        protected List<BO.EmployerBankSetup> GetValueFromGridview()
        {
            BO.EmployerBankSetup epBank = new BO.EmployerBankSetup();
            List<BO.EmployerBankSetup> lepBank = new List<BO.EmployerBankSetup>();
            for (int i = 0; i < gvEmployerBank.Rows.Count; i++)
            {
                epBank = new BO.EmployerBankSetup();
                TextBox txterBankCode = (TextBox)gvEmployerBank.Rows[i].FindControl("txtEmployerBankCode");
                TextBox txtBankID = (TextBox)gvEmployerBank.Rows[i].FindControl("txtBankID");
                TextBox txtBankBranch = (TextBox)gvEmployerBank.Rows[i].FindControl("txtBankBranch");
                TextBox txtAccountNo = (TextBox)gvEmployerBank.Rows[i].FindControl("txtAccountNo");
                TextBox txtBankName = (TextBox)gvEmployerBank.Rows[i].FindControl("txtBankName");

                epBank.ID = Convert.ToInt32(gvEmployerBank.DataKeys[i].Values["ID"]);
                epBank.ER_BANK_CODE = txterBankCode.Text;
                epBank.BANK_ID = txtBankID.Text;
                epBank.BANK_BRANCH = txtBankBranch.Text;
                epBank.ACCOUNT_NO = txtAccountNo.Text;
                // Company and country come from the drop-downs, not the row, so every record is
                // stamped with the current selection.
                epBank.COMPANYCODE = ddlCompanyCode.SelectedValue;
                epBank.BANK_NAME = txtBankName.Text;
                epBank.COUNTRY = ddlCountry.SelectedValue;
                // Period and cycle are taken from the login session for each record.
                epBank.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                epBank.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
                lepBank.Add(epBank);

            }
            return lepBank;
        }



        #region IButtonControl Members

        protected void btnNew_Click(object sender, EventArgs e)
        {
            // Stops PreRender from reloading, which would drop the blank row added here.
            IsPageRefresh = true;
            BO.EmployerBankSetup epBank = new BO.EmployerBankSetup();
            List<BO.EmployerBankSetup> lepBank = new List<BO.EmployerBankSetup>();
            // Rebinding from the current text boxes keeps typed values; the new record is appended
            // as the last grid row.
            lepBank = GetValueFromGridview();

            epBank = new BO.EmployerBankSetup();
            lepBank.Add(epBank);
            gvEmployerBank.DataSource = lepBank;
            gvEmployerBank.DataBind();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            List<BO.EmployerBankSetup> lepBank = new List<BO.EmployerBankSetup>();
            BankService.BankBALClient service = new BankService.BankBALClient();
            lepBank = GetValueFromGridview();

            try
            {
                if (lepBank.Count > 0)
                {
                    for (int i = 0; i < lepBank.Count; i++)
                    {
                        // A positive ID means an existing record, which is updated; any other ID
                        // is inserted, as for the blank rows from btnNew_Click.
                        if (lepBank[i].ID > 0)
                            service.UpdateCompanyEmployerBank(lepBank[i], accesstoken);
                        else
                            service.InsertCompanyEmployerBank(lepBank[i], accesstoken);
                    }
                }
                // Lets PreRender reload the grid, so inserted rows show their stored IDs.
                IsPageRefresh = false;
                JqueryMsgBox(this.Page, true, Core.EPayrollBasePage.MsgBoxMessageType.Save, "EMPLOYER BANK CODE", false);
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            BO.EmployerBankSetup epBank = new BO.EmployerBankSetup();
            BankService.BankBALClient service = new BankService.BankBALClient();

            // The hidden field holds a grid row index, not a record ID; the record's ID and bank
            // code come from that row's data keys.
            short rowIndex = Convert.ToInt16(hfID.Value);
            epBank.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
            epBank.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
            epBank.ID = Convert.ToInt32(gvEmployerBank.DataKeys[rowIndex].Values["ID"]);
            epBank.ER_BANK_CODE = gvEmployerBank.DataKeys[rowIndex].Values["ER_BANK_CODE"].ToString().Trim();
            try
            {
                // A non-empty returned message means the delete was refused; it is shown as an
                // error and the success message is skipped.
                string strMessage = service.DeleteCompanyEmployerBank(epBank, accesstoken);
                if (strMessage.Trim() != string.Empty)
                {
                    MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Error, strMessage, false, null);
                    return;
                }
                JqueryMsgBox(this.Page, true, Core.EPayrollBasePage.MsgBoxMessageType.Delete, "EMPLOYER BANK CODE", false);
            }
            catch (Exception er)
            {
                throw er;
            }
        }


        #endregion

    }
}
