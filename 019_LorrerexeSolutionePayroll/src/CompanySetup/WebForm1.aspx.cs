/*
 * Maintains a company's statutory values. The user picks a country and a company, the page builds
 * one input per statutory item returned by the statutory service, and it saves the edited values
 * back. The inputs are created in code on every request and laid out two per table row. Each input
 * carries its statutory code in ToolTip, which is how btnSave_Click and btnAutoPromtYes_Click tell
 * the values apart. The country and company choices are kept in session and restored on the first
 * load. After a save for a company that has employees, ShowDialog becomes 1. btnAutoPromtYes_Click
 * pushes selected numbers onto that company's employees, while btnAutoNo_Click only confirms the
 * save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
//BEGIN SERVICE CONNECTION
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CompanyCountryService;
using CheckBox = System.Web.UI.WebControls.CheckBox;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
//END SERVICE CONNECTION

namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class WebForm1 : EPayrollBasePage
    {
        private StatutoryBALClient statutoryBAL = null;
        private CompanyCountryBALClient companycountryBAL = null;
        private CompanyBALClient companyBAL = null;
        private EmployeeBALClient employeeBAL = null;
        /// <summary>
        /// This is a field on the page instance, so it starts at 0 on every request. It is 1 only
        /// in the response to saving a company that has employees.
        /// </summary>
        private int _ShowDialog = 0;

        public int ShowDialog
        {
            get { return _ShowDialog; }
            set { _ShowDialog = value; }
        }

        /// <summary>
        /// Access rights are applied in PreRender, after every event handler has run, so the save
        /// button's visibility is settled on each response, postbacks included.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            UserAccess();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Highlights this page's menu link in the master page, on every request.
            HtmlAnchor anchor = (HtmlAnchor)Master.FindControl("node_5001020_500011");
            anchor.Attributes.Add("class", "nav-link active");
            if (!IsPostBack)
            {
                CountryCompaniesDataBind();
                if (ddlCountry.Items.Count > 0)
                {
                    if (Session["country_selected"] != null)
                    {
                        // The country stored in session by an earlier visit is restored before the
                        // companies are loaded, so the company list matches it.
                        ddlCountry.SelectedValue = Session["country_selected"].ToString().Trim();
                    }
                    GetCompanyByCountry();

                    if (Session["companyselected"] != null)
                    {
                        Company company = new Company();
                        company.Code = Session["companyselected"].ToString().Trim();

                        // A saved company is selected only if it is in the list just loaded for
                        // the country. Otherwise the list's default first item stays selected.
                        if (ddlCompanyCode.Items.FindByValue(company.Code) != null)
                            ddlCompanyCode.SelectedValue = company.Code;
                    }
                }

                if (Request.QueryString["param"] != null)
                {
                    string param = Request.QueryString["param"];
                    if (param == "new_company")
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Info, "Company save successful!\\nPlease continue to setup the Company Statutory.", false);
                    }
                }
            }

            // This also runs on postbacks. The statutory inputs are created in code, so they must
            // be recreated with the same IDs on each request for ASP.NET to apply the posted
            // values before btnSave_Click and btnAutoPromtYes_Click read them. It also writes the
            // current selections back into session.
            LoadStatutaryTemplate();
            lblSuccessMsg.Text = string.Empty;
            lblErrMsg.Text = string.Empty;
        }

        /// <summary>
        /// Asks the statutory service to fill company.Statutory, through the ref argument, for the
        /// selected country and company.
        /// </summary>
        private void LoadStatutaryTemplate()
        {
            statutoryBAL = new StatutoryBALClient();
            Company company = new Company();
            company.CompanyCountry.Country.Code = ddlCountry.SelectedValue.Trim();
            company.Code = ddlCompanyCode.SelectedValue.Trim();
            Session["companyselected"] = company.Code;
            Session["country_selected"] = ddlCountry.SelectedValue.Trim();
            //------------------<Access token>-------------------
            AccessToken accessToken = GetAccessToken();
            //---------------------------------------------------

            statutoryBAL.LoadbyCompany(ref company, accessToken);
            // When the service returns no statutory items, the table is neither cleared nor
            // refilled.
            if (company.Statutory.Count > 0)
            {
                tblDStatutory.Rows.Clear();
                HtmlTableRow tr = new HtmlTableRow();
                for (int i = 0; i < company.Statutory.Count; i++)
                {
                    // Items are paired two per row. A fresh row starts at every even index after
                    // the first, so indexes 0 and 1 share a row, 2 and 3 the next, and so on.
                    if (i > 0 && i % 2 == 0)
                    {
                        tr = new HtmlTableRow();
                    }

                    Label lblStatCode = new Label();
                    lblStatCode.ID = "lblStatutory" + i.ToString();
                    lblStatCode.Text = company.Statutory[i].StatutoryCode.Description;
                    lblStatCode.CssClass = "lbl";

                    TextBox txtBox = new TextBox();
                    CheckBox chkbox = new CheckBox();

                    // LURANKJPK is the only code shown as a checkbox. A stored "T" checks it and
                    // any other value leaves it unchecked, and btnSave_Click writes it back as "T"
                    // or "F".
                    if (company.Statutory[i].StatutoryCode.Code == "LURANKJPK")
                    {
                        chkbox.ID = company.Statutory[i].ControlName;
                        string strTrans = company.Statutory[i].TransValue;
                        chkbox.ToolTip = company.Statutory[i].StatutoryCode.Code;
                        chkbox.Checked = strTrans == "T" ? true : false;
                        // These controls end up in table cells below, and adding them to a cell
                        // moves them out of the form, because an ASP.NET control has a single
                        // parent. The save handlers search only tblDStatutory.
                        this.Page.Form.Controls.Add(lblStatCode);
                        this.Page.Form.Controls.Add(chkbox);
                    }
                    else
                    {
                        txtBox.ID = company.Statutory[i].ControlName;
                        txtBox.Text = company.Statutory[i].TransValue;
                        // A stored "0" is shown as NONE. btnSave_Click saves the box text as it
                        // stands, so an untouched box sends NONE back rather than 0.
                        if (txtBox.Text == "0") txtBox.Text = "NONE";

                        // Limits follow the session's country. In Singapore only the CPF account
                        // box is capped, at 15 characters, which is the exact length btnSave_Click
                        // demands. In Malaysia every box is capped at 25.
                        if (EPayrollSession.Country == "SINGAPORE")
                        {
                            if (company.Statutory[i].StatutoryCode.Code == "CPFACCNO")
                            {
                                txtBox.MaxLength = 15;
                            }
                        }

                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            txtBox.MaxLength = 25;
                        }

                        // ToolTip carries the statutory code. The save handlers read it back to
                        // know which code each value belongs to.
                        txtBox.ToolTip = company.Statutory[i].StatutoryCode.Code;
                        txtBox.CssClass = "txtNumber";
                        txtBox.Width = System.Web.UI.WebControls.Unit.Pixel(180);
                        this.Page.Form.Controls.Add(lblStatCode);
                        this.Page.Form.Controls.Add(txtBox);
                    }

                    // Even items fill cells 0 and 1. Odd items leave cell 2 empty as a spacer and
                    // use cells 3 and 4.
                    if (i % 2 == 0)
                    {
                        HtmlTableCell td1 = new HtmlTableCell();
                        HtmlTableCell td2 = new HtmlTableCell();

                        tr.Cells.Add(td1);
                        tr.Cells.Add(td2);

                        tr.Cells[0].Controls.Add(lblStatCode);
                        if (company.Statutory[i].StatutoryCode.Code == "LURANKJPK")
                        {
                            tr.Cells[1].Controls.Add(chkbox);
                        }
                        else
                        {
                            tr.Cells[1].Controls.Add(txtBox);
                        }

                        // Decides whether a row is added at its even item. With 5 items, i = 4
                        // gives 5 % 5 = 0, so the last unpaired item's row is added. At i = 2, 5 %
                        // 3 = 2, so that row is added when item 3 arrives in the odd branch.
                        if ((company.Statutory.Count % (i + 1)) == 0)
                            tblDStatutory.Rows.Add(tr);
                    }
                    else
                    {
                        HtmlTableCell emptycell = new HtmlTableCell();
                        tr.Cells.Add(emptycell);

                        HtmlTableCell td3 = new HtmlTableCell();
                        HtmlTableCell td4 = new HtmlTableCell();

                        tr.Cells.Add(td3);
                        tr.Cells.Add(td4);

                        tr.Cells[3].Controls.Add(lblStatCode);
                        if (company.Statutory[i].StatutoryCode.Code == "LURANKJPK")
                        {
                            tr.Cells[4].Controls.Add(chkbox);
                        }
                        else
                        {

                            tr.Cells[4].Controls.Add(txtBox);
                        }

                        // An odd item always completes its row, so the row is added here.
                        tblDStatutory.Rows.Add(tr);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first table of the unique-country call. The client field is reset to null
        /// whether or not the call succeeds.
        /// </summary>
        private DataTable LoadCompanyCountry()
        {
            companycountryBAL = new CompanyCountryBALClient();
            try
            {
                //------------------<Access token>-------------------
                AccessToken accessToken = GetAccessToken();
                //---------------------------------------------------

                return companycountryBAL.LoadUniqueCountry(accessToken).Tables[0];
            }
            catch (Exception e)
            { throw e; }
            finally
            {
                companycountryBAL = null;
            }
        }

        private void CountryCompaniesDataBind()
        {
            DataTable dt = LoadCompanyCountry();
            ddlCountry.DataSource = dt;
            ddlCountry.DataBind();
        }

        private void GetCompanyByCountry()
        {
            //------------------<Access token>-------------------
            AccessToken accessToken = GetAccessToken();
            //---------------------------------------------------
            companyBAL = new CompanyBALClient();
            Company company = new Company();
            company.CompanyCountry.Country.Code = ddlCountry.SelectedValue.Trim();

            DataTable dt = companyBAL.LoadCodeandNamebyCountryCodeWithoutNone(company, accessToken).Tables[0];

            // Adds a computed Show column that joins column 1, " [", column 0 and "]". For
            // example, values X in column 0 and Y in column 1 display as "Y [X]".
            DataColumn dc = dt.Columns.Add("Show");
            dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
           
            ddlCompanyCode.DataSource = dt;
            ddlCompanyCode.DataBind();
        }

        protected void ddlCountry_SelectedIndexChanged(object sender, EventArgs e)
        {
            Session["country_selected"] = ddlCountry.SelectedValue;

            // The companies are reloaded for the new country first, because LoadStatutaryTemplate
            // reads the selected company from that list. Page_Load has already built inputs for
            // the old selection, and this call builds them again for the new one.
            GetCompanyByCountry();

            LoadStatutaryTemplate();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            statutoryBAL = new StatutoryBALClient();
            companyBAL = new CompanyBALClient();

            Company company = new Company();
            company.Code = ddlCompanyCode.SelectedValue;
            company.CompanyCountry.Country.Name = ddlCountry.SelectedItem.Text.Trim();

            // Here the country comes from the dropdown's display text. The CPF check stops the
            // whole save at the first failing box: its trimmed text must be exactly 15 characters
            // and must contain no hyphen.
            if (company.CompanyCountry.Country.Name == "SINGAPORE")
            {
                foreach (Control ctrl in tblDStatutory.Controls)
                {
                    foreach (Control c in ctrl.Controls)
                    {
                        foreach (Control ctrltc in c.Controls)
                        {
                            if (ctrltc is TextBox)
                            {
                                TextBox text = (TextBox)ctrltc;
                                if (text.ToolTip == "CPFACCNO" && !(text.Text.Trim().Length == 15))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "CPF A/C# must be 15 character.", false);
                                    return;
                                }
                                else if (text.ToolTip == "CPFACCNO" && text.Text.Contains("-"))
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "CPF A/C# must not contain hyphen(-).", false);
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            

            // Walks table, rows, cells and then cell controls, so only controls sitting directly
            // in a cell are found. Each textbox and checkbox becomes one Statutory entry keyed by
            // its ToolTip code.
            foreach (Control ctrl in tblDStatutory.Controls)
            {
                foreach (Control c in ctrl.Controls)
                {
                    foreach (Control ctrltc in c.Controls)
                    {
                        if (ctrltc is TextBox)
                        {
                            TextBox text = (TextBox)ctrltc;
                            Statutory statutory = new Statutory(company);
                            statutory.StatutoryCode.Code = text.ToolTip;
                            statutory.TransValue = text.Text.Trim();
                            company.Statutory.Add(statutory);
                        }

                        if (ctrltc is CheckBox)
                        {
                            CheckBox chk = (CheckBox)ctrltc;
                            Statutory statutory = new Statutory(company);
                            statutory.StatutoryCode.Code = chk.ToolTip;
                            statutory.TransValue = chk.Checked ? "T" : "F";
                            company.Statutory.Add(statutory);
                        }
                    }
                }
            }

            //------------------<Access token>-------------------
            AccessToken accessToken = GetAccessToken();
            //---------------------------------------------------

            statutoryBAL.UpdateTransValuebyCompanyandStatutoryCodeandCountry(company, accessToken);

            // A true result from ContainsEmployee sets ShowDialog instead of showing a message.
            // The statutory values are already saved at this point in either case.
            Boolean blnCompEmpty = companyBAL.ContainsEmployee(company, accessToken);
            if (blnCompEmpty == true)
            {
                ShowDialog = 1;
            }
            else
            {
                // For a company just created (param=new_company), client script sends the browser
                // on to Company_Bank.aspx with the same parameter instead of showing a message.
                if (Request.QueryString["param"] != null)
                {
                    if (Request.QueryString["param"] == "new_company")
                    {
                        String jsFuncs = String.Empty;
                        jsFuncs += "window.location='Company_Bank.aspx?param=new_company';";
                        ScriptManager.RegisterClientScriptBlock(this.Page, typeof(Page), "callCompSat", jsFuncs, true);
                    }
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
                }
            }

        }

        protected void btnAutoPromtYes_Click(object sender, EventArgs e)
        {
            //------------------<Access token>-------------------
            AccessToken accessToken = GetAccessToken();
            //---------------------------------------------------

            employeeBAL = new EmployeeBALClient();
            Company company = new Company();
            company.Code = ddlCompanyCode.SelectedValue;

            Dictionary<string, object> Argument = new Dictionary<string, object>();
            // Boxes are mapped only when the token's country is MALAYSIA, for example a CFUND_NO
            // box fills ER_EPF_ACC. For any other country the dictionary stays empty when the
            // service is called. Dictionary.Add throws if one code appears in two boxes.
            if (accessToken.Country == "MALAYSIA")
            {
                foreach (Control ctrl in tblDStatutory.Controls)
                {
                    foreach (Control c in ctrl.Controls)
                    {
                        foreach (Control ctrltc in c.Controls)
                        {
                            if (ctrltc is TextBox)
                            {
                                TextBox text = (TextBox)ctrltc;

                                switch (text.ToolTip)
                                {
                                    case "ASB_NO":
                                        Argument.Add("ASB_AC_NO", text.Text.Trim());
                                        break;
                                    case "CFUND_NO":
                                        Argument.Add("ER_EPF_ACC", text.Text.Trim());
                                        break;

                                    case "CPTPTN_NO":
                                        Argument.Add("PTPTN_AC_NO", text.Text.Trim());
                                        break;

                                    case "CSOCSO_NO":
                                        Argument.Add("ER_SOCSO_AC_NO", text.Text.Trim());
                                        break;

                                    case "CTABUNG_HAJI_AC":
                                        Argument.Add("TABUNG_HAJI_AC_NO", text.Text.Trim());
                                        break;

                                    case "CZAKAT_NO":
                                        Argument.Add("ZAKAT_AC_NO", text.Text.Trim());
                                        break;

                                    case "FORM_E":
                                        Argument.Add("ER_INCO_NO", text.Text.Trim());
                                        break;

                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            // The success wording is chosen by the token's country, not by the dropdown.
            employeeBAL.UpdateEmployerCpfRefbyCompany(company, accessToken, Argument);
            if (accessToken.Country == "MALAYSIA")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Success, "Save Successfully.\\nEmployer EPF/AC No for all employee who belongs to this company is updated.", false);
            }
            else if (accessToken.Country == "INDONESIA")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Success, "Save Successfully.\\nEmployer JHT/AC No for all employees who belongs to this company is updated.", false);
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Success, "Save Successfully.\\nEmployer CPF/AC No. for all employees who belongs to this company is updated.", false);
            }
        }

        protected void btnAutoNo_Click(object sender, EventArgs e)
        {
            // Nothing is saved here, because btnSave_Click already stored the values. This only
            // resets the flag and confirms the save.
            ShowDialog = 0;
            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
        }

        protected void ddlCompanyCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Records the new company in session and rebuilds the inputs for it, on top of the
            // ones Page_Load built for the previous selection.
            Session["companyselected"] = ddlCompanyCode.SelectedValue;

            LoadStatutaryTemplate();
        }

        /// <summary>
        /// For node 500011, an ALLOW_EDIT other than "T" hides the save button. ALLOW_EDIT "T" with
        /// ALLOW_ADD "F" shows it. ALLOW_EDIT "T" with ALLOW_ADD "T", no matching row or no token
        /// leaves its visibility unchanged.
        /// </summary>
        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                DataTable dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dvUserAccess = new DataView(dtUserAccess);

                dvUserAccess.RowFilter = "NODE_ID = '500011'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    if (dvUserAccess[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        if (dvUserAccess[0]["ALLOW_ADD"].ToString() == "F") btnSave.Visible = true;
                    }
                    else
                    {
                        btnSave.Visible = false;
                    }
                }
            }
        }

    }
}
