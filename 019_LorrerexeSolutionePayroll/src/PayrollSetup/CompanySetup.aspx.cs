/*
 * Edits one company's setup across three tabs. An existing record is prefilled from the company
 * code in the ID query value, and on save the company, country, contact and bank rows are written
 * inside one database transaction. The first request binds the region, designation and country
 * lists, applies defaults, locks tabs two and three and loads the bank master grid; when an ID is
 * present, the stored record then overwrites those defaults. The Next buttons unlock and open the
 * following tab, and a cookie restores the last active tab on every request. Clicking a bank row
 * posts back a selection that copies its code and branch into the bank fields.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class CompanySetup : EPayrollBasePage
    {
        #region Adapter Instance
        //Include any Adapter of the DLL (Core and Generate) that need to be used in this page.

        Lorrerex.eSolution.ePayroll.Adapters.CompanyAdapter adtGlobComp = new Lorrerex.eSolution.ePayroll.Adapters.CompanyAdapter();
        /// <summary>
        /// Used for the contact person address rows and the bank master lookup; adtGlobComp handles
        /// the company, country and company bank rows.
        /// </summary>
        Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter adtEmp = new Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter();
        

        #endregion

        #region Events

        /// <summary>
        /// The cookie step and the TextBox step run on every request, postbacks included; list
        /// binding and record loading run only on the first request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //Set the activetab based on the cookie value
            if (Request.Cookies["activetabindex"] != null)
            {
                // HtmlEncode leaves digits unchanged, so a numeric cookie parses as it is; a value
                // that is not an integer makes int.Parse throw before any range check. Example:
                // "2" opens the third tab, while "5" or "-1" falls back to the first.
                int iOldActiveTab = int.Parse(Server.HtmlEncode(Request.Cookies["activetabindex"].Value));
                // Both comparisons are evaluated; the index must lie between 0 and Tabs.Count
                // minus one.
                if ((iOldActiveTab > -1) &
                    (iOldActiveTab < containerTabCompanySetup.Tabs.Count))
                {
                    containerTabCompanySetup.ActiveTabIndex = iOldActiveTab;
                }
                else
                {
                    containerTabCompanySetup.ActiveTabIndex = 0;
                }
            }

            //Add onblur and onfocus event to all required control
            addBlurAtt(Form);

            if (!Page.IsPostBack)
            {
                // The lists and defaults are bound first, so GetOneCompany can then select the
                // stored country and designation in lists that are already filled.
                Initialize();

                string sCompCode = Request.QueryString["ID"];

                if (sCompCode != null)
                {
                    // Binds the same SINGAPORE bank list that Initialize has just bound, replacing
                    // it.
                    GetOneCompany(sCompCode);
                    GetBankMasterPopup("SINGAPORE");

                    // An existing company opens with all three tabs enabled, whereas Initialize
                    // left tabs two and three disabled.
                    tabSatuaryRequirement.Enabled = true;
                    tabSystemSetting.Enabled = true;
                }

            }
        }

        /// <summary>
        /// Walks the control tree depth first, children before the control itself, and adds focus
        /// and blur script handlers to every control whose exact type is TextBox. Types derived
        /// from TextBox fail the equality check and are skipped. It is called on every request, so
        /// each rendered TextBox carries the handlers.
        /// </summary>
        private void addBlurAtt(Control cntrl)
        {
            if (cntrl.Controls.Count > 0)
            {
                foreach (Control ctrl in cntrl.Controls)
                {
                    addBlurAtt(ctrl);
                }
            }
            if (cntrl.GetType() == typeof(TextBox))
            {
                TextBox txt = (TextBox)cntrl;
                txt.Attributes.Add("onFocus", "DoFocus(this);");
                txt.Attributes.Add("onBlur", "DoBlur(this);");
            }
        }

        /// <summary>
        /// Tab two is enabled before it is activated because Initialize disabled it on first load.
        /// </summary>
        protected void btnCompSetupNext_Click(object sender, EventArgs e)
        {
            //Open next tab
            tabSatuaryRequirement.Enabled = true;
            containerTabCompanySetup.ActiveTabIndex = 1;
        }

        protected void btnSaturarySetupPrevious_Click(object sender, EventArgs e)
        {
            //Open previous tab
            containerTabCompanySetup.ActiveTabIndex = 0;
        }

        /// <summary>
        /// Tab three is enabled before it is activated because Initialize disabled it on first
        /// load.
        /// </summary>
        protected void btnSatuaryNext_Click(object sender, EventArgs e)
        {//Open next tab
            tabSystemSetting.Enabled = true;
            containerTabCompanySetup.ActiveTabIndex = 2;
        }

        protected void btnSatuaryPrevious_Click(object sender, EventArgs e)
        {
            //Open previous tab
            containerTabCompanySetup.ActiveTabIndex = 1;
        }


        /// <summary>
        /// Makes each data row clickable, but only while no row is in edit mode. Hovering
        /// highlights the row, and a click posts back the GridView's Select command with that row's
        /// index, which raises gvBankMaster_SelectedIndexChanged. Example: clicking the row with
        /// index 4 posts Select$4.
        /// </summary>
        protected void gvBankMaster_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            //set the click event to select
            if ((e.Row.RowType == DataControlRowType.DataRow) & (gvBankMaster.EditIndex < 0))
            {

                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                e.Row.Attributes["onclick"] = Page.ClientScript.GetPostBackClientHyperlink(gvBankMaster, "Select$" + e.Row.RowIndex.ToString());

            }

        }

        protected void gvBankMaster_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is the row index posted back by the row click that
            // gvBankMaster_RowDataBound sets up.
            int iIndex = gvBankMaster.SelectedIndex;
            // Cells 1 and 3 depend on the column order in the markup. Cell text is HTML-encoded,
            // so "&" arrives as "&amp;".
            txtBankCode.Text = gvBankMaster.Rows[iIndex].Cells[1].Text;
            txtBranchNo.Text = gvBankMaster.Rows[iIndex].Cells[3].Text;
        }

        /// <summary>
        /// Inserts only when the AddNew query value is exactly N. Any other value, including none
        /// at all, takes the update path, which needs the ID query value.
        /// </summary>
        protected void btnCompSetupSave_Click(object sender, EventArgs e)
        {
            
             //If new record then insert it
            if (Request.QueryString["AddNew"] == "N")
            {
                
                //to store the data in several table, so use transaction.
                try
                {
                    // All four inserts below share this transaction, so one failure undoes the
                    // rows written before it. Each failing step shows DbConn.ErrMsg, rolls back
                    // and returns without redirecting.
                    OpenDB();
                    DbConn.TransBegin();

                    //Insert company record
                    Dictionary<string, object> paramColumList = new Dictionary<string, object>();

                    // The company code typed on the page is the key that links the country,
                    // contact and bank rows inserted next.
                    paramColumList.Add("COMPANYCODE", txtCompanyCode.Text.Trim());
                    paramColumList.Add("REGISTRATIONNUMBER", txtCompRegistration.Text.Trim());
                    paramColumList.Add("COMPANYNAME", txtCompanyName.Text.Trim());
                    paramColumList.Add("ADDRESS1", txtComSetupAddress1.Text.Trim());
                    paramColumList.Add("ADDRESS2", txtComSetupAddress2.Text.Trim());
                    paramColumList.Add("POSTALCODE", txtComSetupPostalCode.Text.Trim());
                    paramColumList.Add("PHONENUMBER", txtComSetupTelNo.Text.Trim());
                    paramColumList.Add("FAXNUMBER", txtComSetupFaxNo.Text.Trim());
                    paramColumList.Add("WEBSITEADDRESS", txtComSetupURL.Text.Trim());
                    // The company e-mail is taken from the company e-mail box.
                    paramColumList.Add("EMAILADDRESS", txtComSetupEmail.Text.Trim());
                    paramColumList.Add("CPFACCOUNT", txtCPFAccountNo.Text.Trim());
                    paramColumList.Add("CPFVOLACCOUNT", txtCPFVolAccount.Text.Trim());
                    paramColumList.Add("INCOMETAX", txtIncomeAccount.Text.Trim());

                    if (!adtGlobComp.InsertCompany(ref DbConn, true, paramColumList))
                    {
                        MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        return;
                    }

                    //insert company country record
                    Dictionary<string, object> paramColumList0 = new Dictionary<string, object>();

                    // The country is stored by its display text, not by the COUNTRYCODE list
                    // value.
                    paramColumList0.Add("COUNTRY", ddlCountry.SelectedItem.Text.Trim());
                    paramColumList0.Add("COMPANYCODE", txtCompanyCode.Text.Trim());

                    if (!adtGlobComp.InsertCompanyCountry(ref DbConn, true, paramColumList0))
                    {
                        MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        return;
                    }


                    //insert contact person record
                    Dictionary<string, object> paramColumList1 = new Dictionary<string, object>();

                    // The contact person is written through the employee adapter's address insert
                    // and tied to the company by COMPANYCODE; DESIGNATION takes the list value,
                    // not its text.
                    paramColumList1.Add("EMERGENCYCONTACT", txtContactPersonName.Text.Trim());
                    paramColumList1.Add("PHONENUMBER", txtContactPersonTelNo.Text.Trim());
                    paramColumList1.Add("FAXNUMBER", txtContactPersonFaxNo.Text.Trim());
                    paramColumList1.Add("EMAIL", txtContactPersonEmail.Text.Trim());
                    paramColumList1.Add("DESIGNATION", ddlContactPersonDesignation.SelectedValue);
                    paramColumList1.Add("COUNTRY", ddlCountry.SelectedItem.Text.Trim());
                    paramColumList1.Add("COMPANYCODE", txtCompanyCode.Text.Trim());

                    if (!adtEmp.InsertAddress(ref DbConn, true, paramColumList1))
                    {
                        MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        return;
                    }

                    

                    //insert bank record
                    Dictionary<string, object> paramColumList2 = new Dictionary<string, object>();

                    paramColumList2.Add("BANK_ID", txtBankCode.Text.Trim());
                    paramColumList2.Add("BANK_BRANCH", txtBranchNo.Text.Trim());
                    paramColumList2.Add("ACCOUNTNUMBER", txtBankAccountNo.Text.Trim());
                    paramColumList2.Add("COMPANYCODE", txtCompanyCode.Text.Trim());

                    if (!adtGlobComp.InsertCompanyBank(ref DbConn, true, paramColumList2))
                    {
                        MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        return;
                    }


                    // The commit is reached only after all four inserts have succeeded.
                    DbConn.TransCommit();



                    // Passing false does not end the response, so page processing continues and no
                    // ThreadAbortException reaches the catch below; the redirect carries MsgBox=S.
                    Response.Redirect("GlobalCompanySetup.aspx?MsgBox=S", false);
                    
                }
                catch (Exception ex)
                {
                    // Any exception thrown by the steps above rolls back and shows ex.ToString(),
                    // which includes the stack trace.
                    DbConn.TransRollback();
                    MsgBox.ErrPrompt(Page, ex.ToString());

                }
               

             }

            //Update
            else
            {
              
                //to store the data in several table, so use transaction.
                try
                {
                    OpenDB();
                    DbConn.TransBegin();

                    // The row to update is chosen by the ID query value, not by txtCompanyCode, so
                    // editing the company code box changes nothing: the code itself is never part
                    // of an update.
                    string sCompCode = Request.QueryString["ID"];

                    if (sCompCode != null)
                    {
                        //Update company record
                        Dictionary<string, object> paramColnKey = new Dictionary<string, object>();
                        paramColnKey.Add("COMPANYCODE", sCompCode);

                        Dictionary<string, object> paramColumList = new Dictionary<string, object>();
                        paramColumList.Add("REGISTRATIONNUMBER", txtCompRegistration.Text.Trim());
                        paramColumList.Add("COMPANYNAME", txtCompanyName.Text.Trim());
                        paramColumList.Add("ADDRESS1", txtComSetupAddress1.Text.Trim());
                        paramColumList.Add("ADDRESS2", txtComSetupAddress2.Text.Trim());
                        paramColumList.Add("POSTALCODE", txtComSetupPostalCode.Text.Trim());
                        paramColumList.Add("PHONENUMBER", txtComSetupTelNo.Text.Trim());
                        paramColumList.Add("FAXNUMBER", txtComSetupFaxNo.Text.Trim());
                        paramColumList.Add("WEBSITEADDRESS", txtComSetupURL.Text.Trim());
                        paramColumList.Add("EMAILADDRESS", txtComSetupEmail.Text.Trim());
                        paramColumList.Add("CPFACCOUNT", txtCPFAccountNo.Text.Trim());
                        paramColumList.Add("CPFVOLACCOUNT", txtCPFVolAccount.Text.Trim());
                        paramColumList.Add("INCOMETAX", txtIncomeAccount.Text.Trim());

                        // Each update gets its own key dictionary holding the same COMPANYCODE,
                        // and on failure it rolls back before showing the message.
                        if (!adtGlobComp.UpdateCompany(ref DbConn, true, paramColumList, paramColnKey))
                        {
                            DbConn.TransRollback();
                            MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                            return;
                        }


                        //Update company country record
                        Dictionary<string, object> param0ColnKey = new Dictionary<string, object>();
                        param0ColnKey.Add("COMPANYCODE", sCompCode);

                        Dictionary<string, object> paramColumList0 = new Dictionary<string, object>();
                        paramColumList0.Add("COUNTRY", ddlCountry.SelectedItem.Text.Trim());

                        if (!adtGlobComp.UpdateCompanyCountry(ref DbConn, true, paramColumList0, param0ColnKey))
                        {
                            DbConn.TransRollback();
                            MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                            return;
                        }


                        //UpdateContact Person record
                        Dictionary<string, object> param1ColnKey = new Dictionary<string, object>();
                        param1ColnKey.Add("COMPANYCODE", sCompCode);

                        Dictionary<string, object> paramColumList1 = new Dictionary<string, object>();
                        paramColumList1.Add("EMERGENCYCONTACT", txtContactPersonName.Text.Trim());
                        paramColumList1.Add("PHONENUMBER", txtContactPersonTelNo.Text.Trim());
                        paramColumList1.Add("FAXNUMBER", txtContactPersonFaxNo.Text.Trim());
                        paramColumList1.Add("EMAIL", txtContactPersonEmail.Text.Trim());
                        paramColumList1.Add("DESIGNATION", ddlContactPersonDesignation.SelectedValue);
                        paramColumList1.Add("COUNTRY", ddlCountry.SelectedItem.Text.Trim());

                        // The contact columns use the same names as on insert; here COMPANYCODE
                        // appears only in the key.
                        if (!adtEmp.UpdateAddress(ref DbConn, true, paramColumList1, param1ColnKey))
                        {
                            DbConn.TransRollback();
                            MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                            return;
                        }


                        //Update Bank record
                        Dictionary<string, object> param2ColnKey = new Dictionary<string, object>();
                        param2ColnKey.Add("COMPANYCODE", sCompCode);

                        Dictionary<string, object> paramColumList2 = new Dictionary<string, object>();
                        paramColumList2.Add("BANK_ID", txtBankCode.Text.Trim());
                        paramColumList2.Add("BANK_BRANCH", txtBranchNo.Text.Trim());
                        paramColumList2.Add("ACCOUNTNUMBER", txtBankAccountNo.Text.Trim());

                        if (!adtGlobComp.UpdateCompanyBank(ref DbConn, true, paramColumList2, param2ColnKey))
                        {
                            MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                            DbConn.TransRollback();
                            return;
                        }

                        // The commit happens only after all four updates succeed; the redirect
                        // then carries MsgBox=U.
                        DbConn.TransCommit();

                        Response.Redirect("GlobalCompanySetup.aspx?MsgBox=U", false);

                    }
                    else
                    {
                        MsgBox.ErrPrompt(Page, "Company Code not found.");
                    }
                }

                catch (Exception ex)
                {
                    DbConn.TransRollback();
                    // On this path the exception goes to MsgBox.ErrCatch rather than to ErrPrompt
                    // as on the insert path.
                    MsgBox.ErrCatch(Page, ex);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// First-load setup. SetDefault must run after both list bindings because it selects values
        /// inside those lists.
        /// </summary>
        private void Initialize()
        {
            DropDownDataBinding();
            CoountryDataBind();
            SetDefault();

            //Disable all 2nd, 3rd tabs
            containerTabCompanySetup.ActiveTabIndex = 0;
            tabSatuaryRequirement.Enabled = false;
            tabSystemSetting.Enabled = false;

            //bind bank always for singapre
            GetBankMasterPopup("SINGAPORE");
            
        }

        /// <summary>
        /// Fills both lists over one connection and then closes it; the designation list passes an
        /// extra IsActive and 1 pair that the region list does not.
        /// </summary>
        private void DropDownDataBinding()
        {

            OpenDB();

            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlRegion, "Code", "Code", "Desc", "Category", "REG");
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlContactPersonDesignation, "Code", "Code", "Desc", "Category", "OCU", "IsActive", "1");

            CloseDB();

        }

        /// <summary>
        /// Loads the country table into DbConn.dbDataSet under dtCountry and binds it with COUNTRY
        /// as text and COUNTRYCODE as value. With no rows the list stays unbound, and SetDefault's
        /// country value then has nothing to match.
        /// </summary>
        private void CoountryDataBind()
        {
            OpenDB();
            adtGlobComp.OpenTableCountry(ref DbConn, "dtCountry");
            DataView dv1 = new DataView(DbConn.dbDataSet.Tables["dtCountry"]);

            if (dv1.Count > 0)
            {
                ddlCountry.DataSource = dv1;
                ddlCountry.DataTextField = "COUNTRY";
                ddlCountry.DataValueField = "COUNTRYCODE";
                ddlCountry.DataBind();
            }
            CloseDB();
        }

        /// <summary>
        /// Fetches one company by code into dtGetOneCompany, closes the connection, then copies the
        /// first row into the form; that row mixes company, contact, CPF and bank columns. On
        /// failure it shows DbConn.ErrMsg, and with no rows it redirects with MsgBox=E.
        /// </summary>
        private void GetOneCompany(string sCompCode)
        {
            OpenDB();
            bool success = adtGlobComp.OpenTableOneCompany(ref DbConn, "dtGetOneCompany", sCompCode);
            CloseDB();
            if (!success)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                return;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["dtGetOneCompany"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["dtGetOneCompany"].Rows[0];
                    // Selects the list item that matches the stored country, when it is in the list.
                    ListItem liCountry = ddlCountry.Items.FindByText(dr["COUNTRY"].ToString().Trim());
                    if (liCountry != null) ddlCountry.SelectedValue = liCountry.Value;
                    txtCompanyCode.Text = dr["COMPANYCODE"].ToString().Trim();
                    txtCompRegistration.Text = dr["REGISTRATIONNUMBER"].ToString().Trim();
                    txtCompanyName.Text = dr["COMPANYNAME"].ToString().Trim();
                    txtComSetupTelNo.Text = dr["PHONENUMBER"].ToString().Trim();
                    txtComSetupFaxNo.Text = dr["FAXNUMBER"].ToString().Trim();
                    txtComSetupAddress1.Text = dr["ADDRESS1"].ToString().Trim();
                    txtComSetupAddress2.Text = dr["ADDRESS2"].ToString().Trim();
                    txtComSetupURL.Text = dr["WEBSITEADDRESS"].ToString().Trim();
                    // Loads into txtComSetupEmail, which save also reads EMAILADDRESS from.
                    txtComSetupEmail.Text = dr["EMAILADDRESS"].ToString().Trim();
                    txtComSetupPostalCode.Text = dr["POSTALCODE"].ToString().Trim();
                    txtContactPersonName.Text = dr["EMERGENCYCONTACT"].ToString().Trim();
                    // Unlike the country, the designation is set by value directly, so a stored
                    // value missing from a filled list makes the setter throw
                    // ArgumentOutOfRangeException.
                    ddlContactPersonDesignation.SelectedValue = dr["DESIGNATION"].ToString().Trim();
                    // The contact phone and fax are read as CONTACTPHONENO and CONTACTFAXNO, while
                    // save writes them as PHONENUMBER and FAXNUMBER in the address row.
                    txtContactPersonTelNo.Text = dr["CONTACTPHONENO"].ToString().Trim();
                    txtContactPersonFaxNo.Text = dr["CONTACTFAXNO"].ToString().Trim();
                    txtContactPersonEmail.Text = dr["EMAIL"].ToString().Trim();
                    txtCPFAccountNo.Text = dr["CPFACCOUNT"].ToString().Trim();
                    txtCPFVolAccount.Text = dr["CPFVOLACCOUNT"].ToString().Trim();
                    txtIncomeAccount.Text = dr["INCOMETAX"].ToString().Trim();
                    txtBankCode.Text = dr["BANK_ID"].ToString().Trim();
                    txtBranchNo.Text = dr["BANK_BRANCH"].ToString().Trim();
                    txtBankAccountNo.Text = dr["ACCOUNTNUMBER"].ToString().Trim();

                }
                else
                {
                    Response.Redirect("GlobalCompanySetup.aspx?MsgBox=E", false);
                    return;
                }
            }

        }

        /// <summary>
        /// PadRight(3, ' ') turns "SG" into "SG " with three characters, the form it must take to
        /// equal a COUNTRYCODE list value exactly; a filled list with no matching value makes
        /// either setter throw.
        /// </summary>
        private void SetDefault()
        {
            ddlRegion.SelectedValue = "ASIA";
            ddlCountry.SelectedValue = "SG".PadRight(3, ' ');
        }

        /// <summary>
        /// Loads the banks for the given country into dtBankMaster and binds gvBankMaster. On
        /// failure it shows DbConn.ErrMsg and leaves the grid as it was.
        /// </summary>
        private void GetBankMasterPopup(string sCountry)
        {
            OpenDB();
            bool success = adtEmp.GetBankMaster(ref DbConn, "dtBankMaster", sCountry);
            CloseDB();
            if (!success)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                return;
            }
            else
            {
                DataTable dtBank = DbConn.dbDataSet.Tables["dtBankMaster"];
                gvBankMaster.DataSource = dtBank;
                gvBankMaster.DataBind();
            }
        }

        #endregion
    }
}
