/*
 * Edits one company's statutory setup for the login year: income tax brackets, a personal relief
 * table, and many single-value settings, each stored as a record tagged with a CAT code. Page_Load
 * checks the session, decides whether the 2024 rate table applies, and on first load fills the
 * company list and calls LoadData. LoadData fetches every record for the selected company and year
 * into one DataView and narrows it by CAT to fill grids, text boxes and drop-downs, keeping each
 * record's ID in a hidden field. btnSave_Click reads those controls back, pairs each value with
 * its saved ID, and sends the whole list in one update. The add, delete, cancel, company-change,
 * tax-type and generate handlers all end by calling LoadData, so the controls show the stored
 * state.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class N_JstAndJamsostek : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Set on every request in Page_Load, before any event handler runs. It stays "1" only when
        /// the setup parameter is "1" and the login year is 2024 or later; otherwise Page_Load
        /// clears it to "". LoadData, btnSave_Click and rdoTaxCategory_SelectedIndexChanged test it
        /// for exactly "1".
        /// </summary>
        public string IsUse2024Rate = "";
        /// <summary>
        /// Fetched fresh in Page_Load on each request and passed to every service call in this
        /// page. CompanyDataBindByCountry needs it, so it must be assigned before that method runs.
        /// </summary>
        private AccessToken accesstoken;
        protected void Page_Load(object sender, EventArgs e)
        {
            // A postback that arrives through GET is refused with an exception instead of being
            // processed.
            if (Page.IsPostBack)
            {
                //check if postback is GET
                if (HttpContext.Current.Request.HttpMethod == "GET")
                {
                    throw new Exception("GET post backs are not allowed!");
                }
            }

            // Either missing token sends the user to the timeout page. Response.Redirect with a
            // single argument ends the response, so nothing below runs for that request.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/timeout.html");

            Core.BaseAdapter baseA = new Core.BaseAdapter();
            // The parameter comes back as a string. Only the exact value "1" turns the 2024 table
            // on; any other value, including an empty one, leaves it off.
            IsUse2024Rate = baseA.LoadSetupParam("income_tax_rate_2024", "ePayroll");
            accesstoken = GetAccessToken();

            // Example: a parameter of "1" with login year "2023" hides the 2024 grid and category
            // choice, while year "2024" shows them. Convert.ToInt32 throws if the session year
            // isn't numeric.
            if (IsUse2024Rate == "1" && Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year) >= 2024)
            {
                gvIncomeTax2024.Visible = true;
                rdoTaxCategory.Visible = true;
            }
            else
            {
                gvIncomeTax2024.Visible = false;
                rdoTaxCategory.Visible = false;
                // Clearing the flag here means later tests for "1" also fail for years before
                // 2024, even though the parameter itself was "1".
                IsUse2024Rate = "";
            }

            // Runs on the first request only. On postbacks the drop-downs and radio lists keep
            // their posted values, and the handlers reload data themselves.
            if (!IsPostBack)
            {
                // The two generate buttons start hidden. Only txtShowParam_TextChanged makes them
                // visible again.
                btnGenerateDefault.Visible = false;
                btnFixTheMissing.Visible = false;
                // Category "A" is the default that LoadData passes to LoadIncomeTax2024 on the
                // first load.
                rdoTaxCategory.SelectedValue = "A";
                CompanyDataBindByCountry();

                // Restores the company remembered by ddlCompanyCode_SelectedIndexChanged or the
                // generate handlers. The stored value must match one of the items bound just
                // above.
                if (Session["companyselected"] != null)
                {
                    ddlCompanyCode.SelectedValue = Session["companyselected"].ToString().Trim();
                }

                // Called after the company selection so that the first load reads records for the
                // restored company, or for none when the blank entry is selected.
                LoadData();
            }

            // Both dialog setups run on every request, postbacks included, so the scripts they
            // register are present on each render.
            LoadValidationDialog(350, false);
            JQueryDialog("divAddNewDialog", btnNew.ID, "Income Tax Table", 600, false, true, EPayrollBasePage.JQueryUIEffectShow.fade, EPayrollBasePage.JQueryUIEffectHide.fade, true);
        }

        /// <summary>
        /// Fills ddlCompanyCode with the companies for the session's profile code and country. It
        /// uses accesstoken, so Page_Load must have set it first.
        /// </summary>
        protected void CompanyDataBindByCountry()
        {
            CompanyBALClient sClient = new CompanyBALClient();
            Profile profile = new Profile();
            profile.Code = EPayrollSession.sCompanyProfileCode;
            profile.Country.Name = EPayrollSession.Country;
            DataTable dt = sClient.LoadCompanyCodeAndNameByCountryAndProfileCode(profile, accesstoken).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                DataColumn colDescCode = dt.Columns.Add("DESC_CODE");
                // Adds a computed column that joins the second column's value with the first in
                // brackets. Example: "Alpha" and "C01" give "Alpha [C01]".
                colDescCode.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                // Binding a DataTable goes through its DefaultView, so the list appears sorted
                // ascending by the second column.
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                ddlCompanyCode.DataSource = dt;
                ddlCompanyCode.DataBind();
                // Drops the "ALL" and "NONE" entries when the bound data contains them, so a user
                // can pick only a real company.
                ddlCompanyCode.Items.Remove(ddlCompanyCode.Items.FindByValue("ALL"));
                ddlCompanyCode.Items.Remove(ddlCompanyCode.Items.FindByValue("NONE"));

                // When the session setting ShowAllCompany isn't "1", an empty-valued entry is
                // removed and the list is bound again.
                if (EPayrollSession.ShowAllCompany != "1")
                {
                    ddlCompanyCode.Items.Remove(String.Empty);
                    ddlCompanyCode.DataBind();
                }
            }

            // A blank first entry is always added, even when no companies were found. LoadData
            // treats a blank selection as no company and disables saving.
            ddlCompanyCode.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Central refresh for the page. It reads all records once, then fills every control from
        /// them. Any exception is caught and shown as an error message box, leaving the controls
        /// that were not yet filled unchanged.
        /// </summary>
        protected void LoadData()
        {
            try
            {
                StatutoryBALClient sClient = new StatutoryBALClient();
                Cfund cFund = new Cfund();
                cFund.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
                cFund.Companycode = ddlCompanyCode.SelectedValue;

                List<Cfund> cfundList = new List<Cfund>();
                // Records are scoped to the login year and the selected company. An empty company
                // value is passed as it is.
                cfundList = sClient.LoadAllIncomeTax(cFund, accesstoken);

                // One DataView is reused for every lookup below. Each new RowFilter replaces the
                // previous one instead of adding to it.
                DataView dv = new DataView(cfundList.ToTable<Cfund>());
                DataSet ds2024 = new DataSet();

                // The 2024 dataset is requested only when the flag is "1", and only for the
                // currently selected tax category.
                if (IsUse2024Rate == "1")
                    ds2024 = sClient.LoadIncomeTax2024(Lorrerex.WebUtil.LoginSession.Year, rdoTaxCategory.SelectedValue, accesstoken);

                // With no company selected, saving, cancelling and changing the tax type are
                // disabled, because those records are stored per company.
                if (ddlCompanyCode.SelectedValue == string.Empty)
                {
                    btnSave.Enabled = false;
                    btnCancel.Enabled = false;
                    rdoIncomeTax.Enabled = false;
                }
                else
                {
                    btnSave.Enabled = true;
                    btnCancel.Enabled = true;
                    rdoIncomeTax.Enabled = true;
                }

                // One record or fewer counts as no setup. Every grid, text box and ID hidden field
                // is cleared and adding brackets is hidden. The early return below keeps the
                // required lookups from reading dv[0] on an empty view.
                if (dv.Count <= 1)
                {
                    gvPersonalRelief.DataSource = null;
                    gvPersonalRelief.DataBind();

                    gvIncomeTax.DataSource = null;
                    gvIncomeTax.DataBind();

                    txtJKK.Text = string.Empty;
                    hfJKK.Value = string.Empty;
                    txtJHTEE.Text = string.Empty;
                    hfJhtEeId.Value = string.Empty;
                    txtJHTER.Text = string.Empty;
                    hfJhtErId.Value = string.Empty;
                    txtJKM.Text = string.Empty;
                    hfJKM.Value = string.Empty;
                    btnAddNewRecord.Visible = false;

                    txtJKNEe.Text = string.Empty;
                    txtJKNEr.Text = string.Empty;
                    hfJknEeValue.Value = string.Empty;
                    hfJknErValue.Value = string.Empty;
                    hfJknEe.Value = string.Empty;
                    hfJknEr.Value = string.Empty;

                    txtJpEE.Text = string.Empty;
                    txtJpER.Text = string.Empty;

                    hfJKNCondition.Value = string.Empty;
                    txtJKKminimumCapping.Text = string.Empty;
                    txtJKMminimumCapping.Text = string.Empty;
                    hfJKKminimumCapping.Value = string.Empty;
                    hfJKMminimumCapping.Value = string.Empty;

                    txtJKKMaxWages.Text = string.Empty;
                    txtJKMMaxWages.Text = string.Empty;
                    txtJHTMaxWages.Text = string.Empty;
                    hfJkkMaxWages.Value = string.Empty;
                    hfJkmMaxWages.Value = string.Empty;
                    hfJhtMaxWages.Value = string.Empty;

                    // With exactly one record, if its CODE is "Y", the radio item at index 2 is
                    // removed. This relies on "R" being the third item in the list.
                    if (dv.Count == 1)
                    {
                        dv.RowFilter = string.Format("CODE='{0}'", "Y");

                        if (dv.Count == 1)
                        {
                            if (rdoIncomeTax.Items.FindByValue("R") != null)
                            {
                                rdoIncomeTax.Items.RemoveAt(2);
                            }
                        }
                    }

                    return;
                }

                // Brackets can be added only once the company already has a full set of records.
                btnAddNewRecord.Visible = true;

                // DataBind reads the view at once, so the grid keeps its personal relief rows even
                // after RowFilter changes below.
                dv.RowFilter = string.Format("CAT='{0}'", "PRT");
                gvPersonalRelief.DataSource = dv;
                gvPersonalRelief.DataBind();

                // The bracket grid is cleared first. For type "N" without the 2024 flag it stays
                // empty, because neither branch below binds it.
                gvIncomeTax.DataSource = null;
                gvIncomeTax.DataBind();

                // Type "N" shows both the 2024 table and the "TAX" brackets. "T" and "R" show
                // their own bracket sets and hide the 2024 table and its category choice.
                if (rdoIncomeTax.SelectedValue == "N")
                {
                    if (IsUse2024Rate == "1")
                    {
                        string category = rdoTaxCategory.SelectedValue;
                        // The 2024 table is narrowed to the selected category. The dataset itself
                        // was requested for the same category.
                        DataView ds2024DV = new DataView(ds2024.Tables[0]);
                        // Example: when category "A" is selected, only rows whose CATEGORY is "A"
                        // are shown.
                        ds2024DV.RowFilter = string.Format("CATEGORY='{0}'", category);
                        gvIncomeTax2024.DataSource = ds2024DV;
                        gvIncomeTax2024.DataBind();
                        gvIncomeTax2024.Visible = true;
                        rdoTaxCategory.Visible = true;

                        dv.RowFilter = string.Format("CAT='{0}'", "TAX");
                        gvIncomeTax.DataSource = dv;
                        gvIncomeTax.DataBind();
                        gvIncomeTax.Visible = true;
                    }
                }
                else if (rdoIncomeTax.SelectedValue == "T")
                {
                    // Type "T" shows the brackets stored under CAT "TAT".
                    dv.RowFilter = string.Format("CAT='{0}'", "TAT");
                    gvIncomeTax.DataSource = dv;
                    gvIncomeTax.DataBind();
                    gvIncomeTax.Visible = true;
                    gvIncomeTax2024.Visible = false;
                    rdoTaxCategory.Visible = false;
                }
                else if (rdoIncomeTax.SelectedValue == "R")
                {
                    // Type "R" shows the brackets stored under CAT "TAR".
                    dv.RowFilter = string.Format("CAT='{0}'", "TAR");
                    gvIncomeTax.DataSource = dv;
                    gvIncomeTax.DataBind();
                    gvIncomeTax.Visible = true;
                    gvIncomeTax2024.Visible = false;
                    rdoTaxCategory.Visible = false;
                }

                // The lookups from here through C14 expect exactly one matching row and read dv[0]
                // without checking. A missing category throws, the catch reports it, and the
                // controls after that point are left unfilled. For single-value settings,
                // FROM_SALARY holds the value and ID is kept for the save.
                dv.RowFilter = string.Format("CAT='{0}'", "JKK");
                txtJKK.Text = dv[0]["FROM_SALARY"].ToString().Trim();
                hfJKK.Value = dv[0]["ID"].ToString().Trim();

                // "JHE" and "JHR" fill the paired text boxes whose IDs btnSave_Click later reads
                // from hfJhtEeId and hfJhtErId.
                dv.RowFilter = string.Format("CAT='{0}'", "JHE");
                txtJHTEE.Text = dv[0]["FROM_SALARY"].ToString().Trim();
                hfJhtEeId.Value = dv[0]["ID"].ToString().Trim();

                dv.RowFilter = string.Format("CAT='{0}'", "JHR");
                txtJHTER.Text = dv[0]["FROM_SALARY"].ToString().Trim();
                hfJhtErId.Value = dv[0]["ID"].ToString().Trim();

                dv.RowFilter = string.Format("CAT='{0}'", "JKM");
                txtJKM.Text = dv[0]["FROM_SALARY"].ToString().Trim();
                hfJKM.Value = dv[0]["ID"].ToString().Trim();

                // Besides its ID, each of the two "NE" values is also copied into a second hidden
                // field, which keeps the value as loaded next to the editable text box.
                dv.RowFilter = string.Format("CAT='{0}'", "NEE");
                txtJKNEe.Text = dv[0]["FROM_SALARY"].ToString().Trim();
                hfJknEe.Value = dv[0]["ID"].ToString().Trim();
                hfJknEeValue.Value = txtJKNEe.Text.Trim();

                dv.RowFilter = string.Format("CAT='{0}'", "NER");
                txtJKNEr.Text = dv[0]["FROM_SALARY"].ToString().Trim();
                hfJknEr.Value = dv[0]["ID"].ToString().Trim();
                hfJknErValue.Value = txtJKNEr.Text.Trim();

                // The "JPE" and "JPR" IDs go into hfJpEE and hfJpER. btnSave_Click converts these
                // to integers, so they must not be empty when the save builds its full list.
                dv.RowFilter = string.Format("CAT='{0}'", "JPE");
                txtJpEE.Text = dv[0]["FROM_SALARY"].ToString().Trim();
                hfJpEE.Value = dv[0]["ID"].ToString().Trim();

                dv.RowFilter = string.Format("CAT='{0}'", "JPR");
                txtJpER.Text = dv[0]["FROM_SALARY"].ToString().Trim();
                hfJpER.Value = dv[0]["ID"].ToString().Trim();

                // Flag settings map an empty FROM_SALARY to "0". Example: a stored 1 becomes "1"
                // and selects that item, while an empty value selects "0".
                dv.RowFilter = string.Format("CAT='{0}'", "C1");
                ddlC1.SelectedValue = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                hfC1.Value = dv[0]["ID"].ToString().Trim();

                dv.RowFilter = string.Format("CAT='{0}'", "C3");
                ddlC3.SelectedValue = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                hfC3.Value = dv[0]["ID"].ToString().Trim();

                dv.RowFilter = string.Format("CAT='{0}'", "C5");
                ddlC5.SelectedValue = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                hfC5.Value = dv[0]["ID"].ToString().Trim();

                dv.RowFilter = string.Format("CAT='{0}'", "C6");
                ddlC6.SelectedValue = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                hfC6.Value = dv[0]["ID"].ToString().Trim();

                dv.RowFilter = string.Format("CAT='{0}'", "C7");
                ddlC7.SelectedValue = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                hfC7.Value = dv[0]["ID"].ToString().Trim();

                dv.RowFilter = string.Format("CAT='{0}'", "C8");
                ddlC8.SelectedValue = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                hfC8.Value = dv[0]["ID"].ToString().Trim();

                dv.RowFilter = string.Format("CAT='{0}'", "C9");
                ddlC9.SelectedValue = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                hfC9.Value = dv[0]["ID"].ToString().Trim();

                dv.RowFilter = string.Format("CAT='{0}'", "C10");
                ddlC10.SelectedValue = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                hfC10.Value = dv[0]["ID"].ToString().Trim();

                dv.RowFilter = string.Format("CAT='{0}'", "C11");
                ddlC11.SelectedValue = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                hfC11.Value = dv[0]["ID"].ToString().Trim();

                dv.RowFilter = string.Format("CAT='{0}'", "C12");
                ddlC12.SelectedValue = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                hfC12.Value = dv[0]["ID"].ToString().Trim();

                // Categories "C13" and "C14" drive the two drop-downs whose names don't follow the
                // numbered pattern. C14's value also decides below whether txtJPMaxCap is enabled.
                dv.RowFilter = string.Format("CAT='{0}'", "C13");
                ddlJpFullBasic.SelectedValue = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                hfJpFullBasic.Value = dv[0]["ID"].ToString().Trim();

                dv.RowFilter = string.Format("CAT='{0}'", "C14");
                ddlJpMaxCap.SelectedValue = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                hfJpMaxCap.Value = dv[0]["ID"].ToString().Trim();

                // From C15 on, each category is optional. When it is missing, its controls keep
                // whatever they held before this call.
                dv.RowFilter = string.Format("CAT='{0}'", "C15");
                if (dv != null && dv.Count > 0)
                {
                    ddlC15.SelectedValue = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                    hfC15.Value = dv[0]["ID"].ToString().Trim();
                }

                // hfFunction is reset to "0" before the optional lookup, so btnSave_Click gets ID
                // 0 instead of failing on an empty string when no "FUN" record exists.
                hfFunction.Value = "0";
                dv.RowFilter = string.Format("CAT='{0}'", "FUN");
                if (dv.Count > 0)
                {
                    ddlFunction.SelectedValue = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                    hfFunction.Value = dv[0]["ID"].ToString().Trim();
                }

                dv.RowFilter = string.Format("CAT='{0}'", "JJN");
                if (dv != null && dv.Count > 0)
                {
                    ddlApplyNplRD.SelectedValue = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                    hfNplRd.Value = dv[0]["ID"].ToString().Trim();
                }

                // The cap text boxes and their ID fields default to "0" and are overwritten only
                // when a matching record exists, so the save always has a number to convert.
                txtJKNMapCap.Text = "0";
                hfJKMMax.Value = "0";
                txtJPMaxCap.Text = "0";
                hfJPMax.Value = "0";
                hfJKNCondition.Value = "0";

                // Category "MJK" fills txtJKNMapCap and stores its ID in hfJKMMax. btnSave_Click
                // writes these two back as the "MJK" record.
                dv.RowFilter = string.Format("CAT='{0}'", "MJK");
                if (dv != null && dv.Count > 0)
                {
                    txtJKNMapCap.Text = dv[0]["FROM_SALARY"].ToString().Trim();
                    hfJKMMax.Value = dv[0]["ID"].ToString().Trim();
                }

                dv.RowFilter = string.Format("CAT='{0}'", "MJP");
                if (dv != null && dv.Count > 0)
                {
                    txtJPMaxCap.Text = dv[0]["FROM_SALARY"].ToString().Trim();
                    hfJPMax.Value = dv[0]["ID"].ToString().Trim();
                }

                // The "JCC" record sets ddlJKNCondition. Its ID stays "0" when the record is
                // absent.
                dv.RowFilter = string.Format("CAT='{0}'", "JCC");
                if (dv != null && dv.Count > 0)
                {
                    ddlJKNCondition.SelectedValue = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                    hfJKNCondition.Value = dv[0]["ID"].ToString().Trim();
                }

                // The minimum-capping and max-wage values below also map an empty FROM_SALARY to
                // "0" text, matching how the flags are handled.
                dv.RowFilter = string.Format("CAT='{0}'", "KMI");
                if (dv != null && dv.Count > 0)
                {
                    txtJKKminimumCapping.Text = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                    hfJKKminimumCapping.Value = dv[0]["ID"].ToString().Trim();
                }

                dv.RowFilter = string.Format("CAT='{0}'", "MMI");
                if (dv != null && dv.Count > 0)
                {
                    txtJKMminimumCapping.Text = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                    hfJKMminimumCapping.Value = dv[0]["ID"].ToString().Trim();
                }

                dv.RowFilter = string.Format("CAT='{0}'", "WHT");
                if (dv != null && dv.Count > 0)
                {
                    txtJHTMaxWages.Text = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                    hfJhtMaxWages.Value = dv[0]["ID"].ToString().Trim();
                }

                dv.RowFilter = string.Format("CAT='{0}'", "WKK");
                if (dv != null && dv.Count > 0)
                {
                    txtJKKMaxWages.Text = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                    hfJkkMaxWages.Value = dv[0]["ID"].ToString().Trim();
                }

                dv.RowFilter = string.Format("CAT='{0}'", "WKM");
                if (dv != null && dv.Count > 0)
                {
                    txtJKMMaxWages.Text = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                    hfJkmMaxWages.Value = dv[0]["ID"].ToString().Trim();
                }

                // The cap box is locked in the browser unless C11 is set to "1". The drop-down
                // value set above decides which case applies.
                if (ddlC11.SelectedValue != "1")
                    txtJKNMapCap.Attributes.Add("disabled", "disabled");
                else
                    txtJKNMapCap.Attributes.Remove("disabled");

                // txtJPMaxCap follows the same rule, driven by the C14 drop-down.
                if (ddlJpMaxCap.SelectedValue != "1")
                    txtJPMaxCap.Attributes.Add("disabled", "disabled");
                else
                    txtJPMaxCap.Attributes.Remove("disabled");

                // The "SER" record, when present, sets the resigned-staff option and its ID.
                dv.RowFilter = string.Format("CAT='{0}'", "SER");
                if (dv != null && dv.Count > 0)
                {
                    ddlApplyJKNERResignedStaff.SelectedValue = dv[0]["FROM_SALARY"].ToString().Trim() != string.Empty ? dv[0]["FROM_SALARY"].ToString().Trim() : "0";
                    hfApplyJKNERTOResignedStaff.Value = dv[0]["ID"].ToString().Trim();
                }
            }
            catch (Exception ex)
            {
                // Any failure here, including a required category that is missing, appears as a
                // payroll error message box.
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, ex.Message, false, null);
            }
        }

        /// <summary>
        /// Adds one bracket for the company and year. "N" stores it as 'TAX', "T" as 'TAT' and
        /// "R" as 'TAR'. Empty amount boxes count as 0. Non-numeric text throws and is
        /// reported by the catch.
        /// </summary>
        protected void btnAddNewRecord_Click(object sender, EventArgs e)
        {
            // After a successful insert, LoadData runs again so the new bracket shows in the grid
            // for the current tax type.
            try
            {
                Cfund cfund = new Cfund();
                cfund.FROM_SALARY = txtFromAmount.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtFromAmount.Text);
                cfund.TO_SALARY = txtToAmount.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtToAmount.Text);
                cfund.RATE = txtPercentage.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtPercentage.Text);
                // Period and cycle come from the login session, while the year is set separately
                // below.
                cfund.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                cfund.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;



                if (rdoIncomeTax.SelectedValue == "N")
                {
                    cfund.CAT = "TAX";
                }
                else if (rdoIncomeTax.SelectedValue == "R")
                {
                    cfund.CAT = "TAR";
                }
                else
                {
                    cfund.CAT = "TAT";
                }

                // The bracket is scoped to the same year and company that LoadData reads, so it
                // appears on the next reload.
                cfund.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
                cfund.Companycode = ddlCompanyCode.SelectedValue;

                StatutoryBALClient sClient = new StatutoryBALClient();
                sClient.InsertIncomeTax(cfund, accesstoken);


                JqueryMsgBox(this.Page, false, EPayrollBasePage.MsgBoxMessageType.Save, "INCOME TAX", false);

                LoadData();
            }
            catch (Exception ex)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, ex.Message);
            }
        }

        /// <summary>
        /// Deletes one row from the bracket grid. The button's NamingContainer is its GridViewRow,
        /// whose index selects the record ID from gvIncomeTax's DataKeys.
        /// </summary>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            try
            {
                Cfund cfund = new Cfund();
                Button button = sender as Button;
                // If the sender is not a Button, the cast gives null and this line throws. The
                // catch below reports the error.
                GridViewRow grdRow = (GridViewRow)button.NamingContainer;
                cfund.ID = Convert.ToInt32(gvIncomeTax.DataKeys[grdRow.RowIndex].Values["ID"]);
                // CAT is set to "TAX" whichever tax type is selected. The row itself is identified
                // through its ID.
                cfund.CAT = "TAX";
                cfund.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                cfund.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;

                StatutoryBALClient sClient = new StatutoryBALClient();
                sClient.DeleteIncomeTax(cfund, accesstoken);

                JqueryMsgBox(this.Page, false, EPayrollBasePage.MsgBoxMessageType.Delete, "INCOME TAX", false);

                // Reloading rebuilds the grid without the deleted row.
                LoadData();
            }
            catch (Exception ex)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, ex.Message);
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // A blank company is rejected before anything is built, because every record is stored
            // per company.
            if (ddlCompanyCode.SelectedValue == "")
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Company code cannot be blank.", false, null);
                return;
            }
            try
            {
                List<Cfund> cfundList = new List<Cfund>();
                Cfund cfund = new Cfund();

                // The full list is built only when the relief grid and one of the bracket grids
                // have rows, which happens only when LoadData found a full setup. Otherwise the
                // else branch sends a single record holding just the year and company.
                if ((gvIncomeTax2024.Rows.Count > 0 || gvIncomeTax.Rows.Count > 0) && gvPersonalRelief.Rows.Count > 0)
                {
                    cfund = new Cfund();
                    // Each single-value setting becomes its own record with TO_SALARY and RATE set
                    // to 0. The first records carry only the ID from their hidden field, and
                    // Convert.ToInt32 throws on an empty one, which the catch reports.
                    cfund.FROM_SALARY = txtJKK.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtJKK.Text);
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfJKK.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = txtJHTEE.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtJHTEE.Text);
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfJhtEeId.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = txtJHTER.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtJHTER.Text);
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfJhtErId.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = txtJKM.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtJKM.Text);
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfJKM.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = txtJKNEe.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtJKNEe.Text);
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfJknEe.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = txtJKNEr.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtJKNEr.Text);
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfJknEr.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = txtJpEE.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtJpEE.Text);
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfJpEE.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = txtJpER.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtJpER.Text);
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfJpER.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    // Flag drop-downs are stored as numbers. Example: "1" gives 1, and "0" or any
                    // other value gives 0.
                    cfund.FROM_SALARY = ddlC1.SelectedValue == "1" ? 1 : 0;
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfC1.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = ddlC3.SelectedValue == "1" ? 1 : 0;
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfC3.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    // Unlike the flags around it, the "FUN" record also carries CAT, year and
                    // company. Its ID is 0 when LoadData found no such record.
                    cfund.FROM_SALARY = ddlFunction.SelectedValue == "1" ? 1 : 0;
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfFunction.Value);

                    cfund.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
                    cfund.Companycode = ddlCompanyCode.SelectedValue;
                    cfund.CAT = "FUN";
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = ddlC5.SelectedValue == "1" ? 1 : 0;
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfC5.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = ddlC6.SelectedValue == "1" ? 1 : 0;
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfC6.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = ddlC7.SelectedValue == "1" ? 1 : 0;
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfC7.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = ddlC8.SelectedValue == "1" ? 1 : 0;
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfC8.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = ddlC9.SelectedValue == "1" ? 1 : 0;
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfC9.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = ddlC10.SelectedValue == "1" ? 1 : 0;
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfC10.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = ddlC11.SelectedValue == "1" ? 1 : 0;
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfC11.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = ddlC12.SelectedValue == "1" ? 1 : 0;
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfC12.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = ddlJpFullBasic.SelectedValue == "1" ? 1 : 0;
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfJpFullBasic.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = ddlJpMaxCap.SelectedValue == "1" ? 1 : 0;
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = Convert.ToInt32(hfJpMaxCap.Value);
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = ddlC15.SelectedValue == "1" ? 1 : 0;
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.CAT = "C15";
                    // From C15 on, every record carries CAT, year and company, and an empty hidden
                    // ID becomes 0.
                    cfund.ID = hfC15.Value == string.Empty ? 0 : Convert.ToInt32(hfC15.Value);
                    cfund.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
                    cfund.Companycode = ddlCompanyCode.SelectedValue;
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    // The value typed in txtJKNMapCap is sent as CAT "MJK" with the ID that
                    // LoadData stored in hfJKMMax.
                    cfund.FROM_SALARY = txtJKNMapCap.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtJKNMapCap.Text);
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = hfJKMMax.Value == string.Empty ? 0 : Convert.ToInt32(hfJKMMax.Value);
                    cfund.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
                    cfund.Companycode = ddlCompanyCode.SelectedValue;
                    cfund.CAT = "MJK";
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = txtJPMaxCap.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtJPMaxCap.Text);
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = hfJPMax.Value == string.Empty ? 0 : Convert.ToInt32(hfJPMax.Value);
                    cfund.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
                    cfund.Companycode = ddlCompanyCode.SelectedValue;
                    cfund.CAT = "MJP";
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    // The "JCC" flag follows the same "1" gives 1, otherwise 0 rule as the
                    // C-flags.
                    cfund.FROM_SALARY = ddlJKNCondition.SelectedValue == "1" ? 1 : 0;
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = hfJKNCondition.Value == string.Empty ? 0 : Convert.ToInt32(hfJKNCondition.Value);
                    cfund.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
                    cfund.Companycode = ddlCompanyCode.SelectedValue;
                    cfund.CAT = "JCC";
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    // The minimum-capping and max-wage boxes each map an empty entry to 0.0.
                    // Non-numeric text throws and is reported by the catch.
                    cfund.FROM_SALARY = txtJKKminimumCapping.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtJKKminimumCapping.Text);
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = hfJKKminimumCapping.Value == string.Empty ? 0 : Convert.ToInt32(hfJKKminimumCapping.Value);
                    cfund.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
                    cfund.Companycode = ddlCompanyCode.SelectedValue;
                    cfund.CAT = "KMI";
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = txtJKMminimumCapping.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtJKMminimumCapping.Text);
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = hfJKMminimumCapping.Value == string.Empty ? 0 : Convert.ToInt32(hfJKMminimumCapping.Value);
                    cfund.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
                    cfund.Companycode = ddlCompanyCode.SelectedValue;
                    cfund.CAT = "MMI";
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = txtJHTMaxWages.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtJHTMaxWages.Text);
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = hfJhtMaxWages.Value == string.Empty ? 0 : Convert.ToInt32(hfJhtMaxWages.Value);
                    cfund.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
                    cfund.Companycode = ddlCompanyCode.SelectedValue;
                    cfund.CAT = "WHT";
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = txtJKKMaxWages.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtJKKMaxWages.Text);
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = hfJkkMaxWages.Value == string.Empty ? 0 : Convert.ToInt32(hfJkkMaxWages.Value);
                    cfund.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
                    cfund.Companycode = ddlCompanyCode.SelectedValue;
                    cfund.CAT = "WKK";
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    cfund.FROM_SALARY = txtJKMMaxWages.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtJKMMaxWages.Text);
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = hfJkmMaxWages.Value == string.Empty ? 0 : Convert.ToInt32(hfJkmMaxWages.Value);
                    cfund.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
                    cfund.Companycode = ddlCompanyCode.SelectedValue;
                    cfund.CAT = "WKM";
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    // For a list control, Text returns the selected value, which is converted to a
                    // number here. Example: "1" becomes 1.0.
                    cfund.FROM_SALARY = ddlApplyJKNERResignedStaff.Text.Trim() == "" ? 0.0 : Convert.ToDouble(ddlApplyJKNERResignedStaff.Text);
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.ID = hfApplyJKNERTOResignedStaff.Value == string.Empty ? 0 : Convert.ToInt32(hfApplyJKNERTOResignedStaff.Value);
                    cfund.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
                    cfund.Companycode = ddlCompanyCode.SelectedValue;
                    cfund.CAT = "SER";
                    cfundList.Add(cfund);

                    cfund = new Cfund();
                    // The "JJN" option uses the same "1" gives 1, otherwise 0 rule.
                    cfund.FROM_SALARY = ddlApplyNplRD.SelectedValue == "1" ? 1 : 0;
                    cfund.TO_SALARY = 0.0;
                    cfund.RATE = 0.0;
                    cfund.CAT = "JJN";
                    cfund.ID = hfNplRd.Value == string.Empty ? 0 : Convert.ToInt32(hfNplRd.Value);
                    cfund.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
                    cfund.Companycode = ddlCompanyCode.SelectedValue;
                    cfundList.Add(cfund);

                    // Each relief row sends the amount typed in its txtAmount box. RATE and ID
                    // come from the row's data keys, with RATE passed through Convert.ToInt32, so
                    // it is sent as a whole number.
                    for (int ctr = 0; ctr < gvPersonalRelief.Rows.Count; ctr++)
                    {
                        cfund = new Cfund();
                        TextBox txtAmount = (TextBox)gvPersonalRelief.Rows[ctr].FindControl("txtAmount");
                        cfund.FROM_SALARY = txtAmount.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtAmount.Text);
                        cfund.RATE = Convert.ToInt32(gvPersonalRelief.DataKeys[ctr].Values["RATE"]);
                        cfund.ID = Convert.ToInt32(gvPersonalRelief.DataKeys[ctr].Values["ID"]);
                        cfund.TO_SALARY = 0.0;
                        cfundList.Add(cfund);
                    }

                    // The 2024 rows are read only when the flag is "1". They are tagged with
                    // Status "2024" and the year, which sets them apart from the other records in
                    // the same list.
                    if (IsUse2024Rate == "1")
                    {
                        for (int ctr = 0; ctr < gvIncomeTax2024.Rows.Count; ctr++)
                        {
                            cfund = new Cfund();
                            TextBox txtAmountFrom = (TextBox)gvIncomeTax2024.Rows[ctr].FindControl("txtAmountFrom");
                            TextBox txtAmountTo = (TextBox)gvIncomeTax2024.Rows[ctr].FindControl("txtAmountTo");
                            TextBox txtPercent = (TextBox)gvIncomeTax2024.Rows[ctr].FindControl("txtPercent");

                            cfund.FROM_SALARY = txtAmountFrom.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtAmountFrom.Text);
                            cfund.TO_SALARY = txtAmountTo.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtAmountTo.Text);
                            cfund.RATE = txtPercent.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtPercent.Text);
                            cfund.ID = Convert.ToInt32(gvIncomeTax2024.DataKeys[ctr].Values["ID"]);
                            cfund.Status = "2024";
                            cfund.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
                            cfundList.Add(cfund);
                        }
                    }

                    // Each bracket row sends from, to and percentage from its text boxes, with
                    // empty boxes giving 0.0, and carries only the ID from the grid's data keys.
                    for (int ctr = 0; ctr < gvIncomeTax.Rows.Count; ctr++)
                    {
                        cfund = new Cfund();
                        TextBox txtFromAmount = (TextBox)gvIncomeTax.Rows[ctr].FindControl("txtFromAmount");
                        TextBox txtToAmount = (TextBox)gvIncomeTax.Rows[ctr].FindControl("txtToAmount");
                        TextBox txtPercent = (TextBox)gvIncomeTax.Rows[ctr].FindControl("txtPercent");

                        cfund.FROM_SALARY = txtFromAmount.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtFromAmount.Text);
                        cfund.TO_SALARY = txtToAmount.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtToAmount.Text);
                        cfund.RATE = txtPercent.Text.Trim() == "" ? 0.0 : Convert.ToDouble(txtPercent.Text);
                        cfund.ID = Convert.ToInt32(gvIncomeTax.DataKeys[ctr].Values["ID"]);
                        cfundList.Add(cfund);
                    }
                }
                else
                {
                    // Without a full setup, the one record sent carries only the year and company.
                    cfund.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
                    cfund.Companycode = ddlCompanyCode.SelectedValue;
                    cfundList.Add(cfund);
                }

                StatutoryBALClient sClient = new StatutoryBALClient();
                // All records go to the service in a single call, in the order they were built.
                sClient.UpdateIncomeTax(cfundList, accesstoken);

                // Reloading before the message shows the values as stored, not as typed.
                LoadData();

                JqueryMsgBox(this.Page, false, EPayrollBasePage.MsgBoxMessageType.Update, "STATUTORY SETUP", false);
            }
            catch (Exception ex)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, ex.Message);
            }
        }

        /// <summary>
        /// Throws away unsaved edits by reloading the stored values into every control.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            LoadData();
        }

        protected void ddlCompanyCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Remembered in the session so that a later first load of this page reselects the same
            // company.
            Session["companyselected"] = ddlCompanyCode.SelectedValue.Trim();

            LoadData();
        }

        protected void rdoIncomeTax_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The personal relief area is hidden for type "R" and shown for the other types.
            // LoadData then binds the brackets for the newly chosen type.
            if (rdoIncomeTax.SelectedValue == "R")
                tdPersonalRelief.Visible = false;
            else
                tdPersonalRelief.Visible = true;

            LoadData();
        }

        /// <summary>
        /// Rebinds only the 2024 grid for the newly chosen category, without calling LoadData, so
        /// every other control keeps its posted value.
        /// </summary>
        protected void rdoTaxCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            StatutoryBALClient ds = new StatutoryBALClient();
            DataSet ds2024 = new DataSet();

            if (IsUse2024Rate == "1")
                ds2024 = ds.LoadIncomeTax2024(Lorrerex.WebUtil.LoginSession.Year, rdoTaxCategory.SelectedValue, accesstoken);

            // The grid is bound only when the dataset has a first table that contains rows.
            // Otherwise it is cleared, which also covers the flag being off, because ds2024 is
            // then an empty DataSet.
            if (ds2024 != null && ds2024.Tables.Count > 0 && ds2024.Tables[0].Rows.Count > 0)
            {
                string category = rdoTaxCategory.SelectedValue;
                DataView ds2024DV = new DataView(ds2024.Tables[0]);
                ds2024DV.RowFilter = string.Format("CATEGORY='{0}'", category);
                gvIncomeTax2024.DataSource = ds2024DV;
                gvIncomeTax2024.DataBind();
            }
            else
            {
                gvIncomeTax2024.DataSource = null;
                gvIncomeTax2024.DataBind();
            }
        }

        /// <summary>
        /// Both generate handlers call ExecuteIndonesiaIncomeTaxGenerate for the login year and
        /// selected company over the base page's DbConn, differing only in the first argument: true
        /// here, false in btnFixTheMissing_Click. On failure the adapter's ErrMsg is shown.
        /// </summary>
        protected void btnGenerateDefault_Click(object sender, EventArgs e)
        {
            OpenDB();

            UtilityPayRoll putilityadapter = new UtilityPayRoll();
            if (!putilityadapter.ExecuteIndonesiaIncomeTaxGenerate(true, Lorrerex.WebUtil.LoginSession.Year, ddlCompanyCode.SelectedValue, DbConn))
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, putilityadapter.ErrMsg, false, null);
            }
            else
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Save);
            }

            // The connection opened by OpenDB is closed once the result message has been queued.
            CloseDB();

            // Resets the category to "A" and remembers the company before reloading, so the
            // refreshed grids show the default category.
            rdoTaxCategory.SelectedValue = "A";
            Session["companyselected"] = ddlCompanyCode.SelectedValue.Trim();

            LoadData();
        }

        protected void btnFixTheMissing_Click(object sender, EventArgs e)
        {
            OpenDB();

            UtilityPayRoll putilityadapter = new UtilityPayRoll();
            if (!putilityadapter.ExecuteIndonesiaIncomeTaxGenerate(false, Lorrerex.WebUtil.LoginSession.Year, ddlCompanyCode.SelectedValue, DbConn))
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, putilityadapter.ErrMsg, false, null);
            }
            else
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Save);
            }

            CloseDB();

            // Same reset as after the default generation, so both generate paths leave the page in
            // the same state.
            rdoTaxCategory.SelectedValue = "A";
            Session["companyselected"] = ddlCompanyCode.SelectedValue.Trim();

            LoadData();
        }

        protected void txtShowParam_TextChanged(object sender, EventArgs e)
        {
            // The entered text is encrypted with CryptorEngine and compared with a fixed value.
            // Only an exact match shows the two generate buttons, which Page_Load hides on the
            // first load.
            string val = Lorrerex.WebUtil.CryptorEngine.Encrypt(txtShowParam.Text.Trim(), true);

            if (val == "<ENCRYPTED_SHOW_PARAM_PLACEHOLDER>")
            {
                btnGenerateDefault.Visible = true;
                btnFixTheMissing.Visible = true;
            }
        }
    }
}
