/*
 * Code-behind for a page that edits statutory payroll settings: EPF rates per EPF class and age
 * band, the SOCSO and EIS wage tables, a PCB grid, the HRD percentage, maximum salary and minimum
 * contribution, and two PCB flags. Page_Load rebuilds the access token and period on every request
 * and binds all controls only on the first load. Saving checks the EPF inputs, then sends EPF,
 * SOCSO and EIS to the StatuBAL client as three separate updates, in that order, and rebinds
 * everything. A progress-bar task checks the user's password, then recomputes and audits PCB
 * history for every employee in each month of the login year up to the login month. A follow-up
 * button reads a session flag set by that task to report how it ended.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.AuditService;
using Lorrerex.eSolution.ePayroll.EmpPcbEntryService;
using Lorrerex.eSolution.ePayroll.UserAccessService;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class StatutorySetupMsia : EPayrollBasePage
    {
        /// <summary>
        /// Service client shared by every bind method and by the save handler; a new one is created
        /// for each request along with the page instance.
        /// </summary>
        StatutoryBALClient StatuBAL = new StatutoryBALClient();
        /// <summary>
        /// Reassigned at the top of Page_Load on every request, and again inside the progress task,
        /// because page fields do not survive between requests.
        /// </summary>
        AccessToken accesstoken;
        /// <summary>
        /// Trimmed period from the session login token. It stays null when the token or its period
        /// is missing or blank, and is passed on as it is to LoadSDF and every Update call.
        /// </summary>
        private string PERIOD;
        
        /// <summary>
        /// Enables editing only when the session access table has a row for this node and that
        /// row's ALLOW_EDIT is "T". If there is no token or no matching row, neither control is
        /// changed and both keep their markup defaults.
        /// </summary>
        private void UserAccess()
        {
            DataTable dt = null;

            if (Session["EPayrollToken"] != null)
            {
                dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

                DataView dv = new DataView(dt);

                // The filter compares NODE_ID as a string literal, so the column is matched as
                // text.
                dv.RowFilter = "NODE_ID = '3036'";

                // A new DataView is never null, so Count is the check that matters; only the first
                // matching row is read.
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        this.btnControl.Attributes.Add("style", "display:");

                        this.createHistoryBtn.Enabled = true;
                    }
                    else
                    {
                        this.createHistoryBtn.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Binds the SOCSO rows to the grid. The save handler reads each row back through the
        /// template's text boxes, so their IDs must stay in step with the lookups there.
        /// </summary>
        private void BindGVSocso()
        {
            List<Statutory> Bals = new List<Statutory>();

            Bals = StatuBAL.LoadSocso(accesstoken);
            
            gvSocso.DataSource = Bals;
            gvSocso.DataBind();
        }

        /// <summary>
        /// The save handler reads EIS rows with the same control IDs as the SOCSO grid, so the EIS
        /// template must use those IDs too.
        /// </summary>
        private void BindEis()
        {
            DataSet ds = StatuBAL.LoadEis(accesstoken);

            gvEis.DataSource = ds;
            gvEis.DataBind();
        }

        /// <summary>
        /// Loads PCB rows filtered by the login year; the save handler does not read this grid
        /// back.
        /// </summary>
        private void BindPCB()
        {
            Dictionary<string, object> columnsAndValueDictionary = new Dictionary<string, object>();

            columnsAndValueDictionary.Add("LoginYear", LoginSession.Year);

            DataSet ds = StatuBAL.LoadPcb(accesstoken, columnsAndValueDictionary);

            gvPcb.DataSource = ds;
            gvPcb.DataBind();
        }

        /// <summary>
        /// Age bands depend on both the login year and the selected EPF class, so ddlEPFClass must
        /// already have a selection when this runs.
        /// </summary>
        private void BindddlAge()
        {
            Dictionary<string, object> columnsAndValueDictionary = new Dictionary<string, object>();

            columnsAndValueDictionary.Add("LoginYear", LoginSession.Year);

            List<Statutory> Bals = new List<Statutory>();

            Bals = StatuBAL.LoadListddlAgeByClassName(accesstoken, columnsAndValueDictionary, this.ddlEPFClass.SelectedValue);

            this.ddlAge.DataSource = Bals;
            this.ddlAge.DataBind();
        }

        /// <summary>
        /// Inserts the five classes at fixed positions. It runs only on the first load and relies
        /// on view state after that; calling it again would add duplicate items.
        /// </summary>
        private void BindddlEPFClass()
        {
            this.ddlEPFClass.Items.Insert(0, new ListItem("CLASS1 - GOVERNMENT STANDARD", "CLASS1"));
            this.ddlEPFClass.Items.Insert(1, new ListItem("CUSTOM1 - EPF CUSTOM1 [PR HOLDER]", "CUSTOM1"));
            this.ddlEPFClass.Items.Insert(2, new ListItem("CUSTOM2 - EPF CUSTOM2", "CUSTOM2"));
            this.ddlEPFClass.Items.Insert(3, new ListItem("CUSTOM3 - EPF CUSTOM3", "CUSTOM3"));
            this.ddlEPFClass.Items.Insert(4, new ListItem("CUSTOM4 - EPF CUSTOM4 [NON-MALAYSIAN]", "CUSTOM4"));
        }

        /// <summary>
        /// Fills the EPF form from the first record for the given age band and class, then the HRD
        /// fields from LoadSDF for PERIOD, then the two checkboxes from LoadPAYPARA1. Both branches
        /// load SDF and PAYPARA1. Only the branch with no EPF record resets the HRD fields to "0"
        /// and unchecks the boxes when those loads come back empty.
        /// </summary>
        private void BindEPF(string Age, string className)
        {
            Dictionary<string, object> columnsAndValueDictionary = new Dictionary<string, object>();

            columnsAndValueDictionary.Add("LoginYear", LoginSession.Year);

            List<Statutory> Bals = new List<Statutory>();

            Bals = StatuBAL.LoadEPFByClassName(accesstoken, Age, columnsAndValueDictionary, className);
            
            if (Bals.Count > 0)
            {
                // Each field shows blank when the stored value's string form is empty. Otherwise
                // the value is parsed and formatted with "n2", so 55 becomes "55.00" and 5000
                // becomes "5,000.00" under a culture that uses a comma as the group separator.
                this.txtDescription.Text = (Bals[0].DESCRIPTION.ToString() != string.Empty ? Bals[0].DESCRIPTION.ToUpper().ToString().Trim() : "");
                this.txtAgeFrom.Text = (Bals[0].AGEFROM.ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(Bals[0].AGEFROM.ToString().Trim())) : "");
                this.txtAgeTo.Text = (Bals[0].AGETO.ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(Bals[0].AGETO.ToString().Trim())) : "");
                this.txtEPFWage1.Text = (Bals[0].SALARY1.ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(Bals[0].SALARY1.ToString().Trim())) : "");
                // The first pair of contribution boxes shows EMPER2/EMPEE2 and the second pair
                // shows EMPER1/EMPEE1. The save handler writes them back with the same crossing,
                // so any change to this mapping has to be made on both sides.
                this.txtEmployerContri1.Text = (Bals[0].EMPER2.ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(Bals[0].EMPER2.ToString().Trim())) : "");
                this.txtEmployeeContri1.Text = (Bals[0].EMPEE2.ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(Bals[0].EMPEE2.ToString().Trim())) : "");
                this.txtEPFWage2.Text = (Bals[0].SALARY1.ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(Bals[0].SALARY1.ToString().Trim())) : "");
                this.txtEmployerContri2.Text = (Bals[0].EMPER1.ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(Bals[0].EMPER1.ToString().Trim())) : "");
                this.txtEmployeeContri2.Text = (Bals[0].EMPEE1.ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(Bals[0].EMPEE1.ToString().Trim())) : "");

                List<Statutory> Bals2 = new List<Statutory>();
                Bals2 = StatuBAL.LoadSDF(accesstoken,PERIOD);

                if (Bals2.Count > 0)
                {
                    this.HRDPercent.Text = (Bals2[0].HRDP.ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(Bals2[0].HRDP.ToString().Trim())) : "");
                    this.MaxSalary.Text = (Bals2[0].MAXSALARY.ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(Bals2[0].MAXSALARY.ToString().Trim())) : "");
                    this.MinContri.Text = (Bals2[0].MINCONTRI.ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(Bals2[0].MINCONTRI.ToString().Trim())) : "");
                }

                List<Statutory> Bals3 = new List<Statutory>();
                Bals3 = StatuBAL.LoadPAYPARA1(accesstoken);

                if (Bals3.Count > 0)
                {
                    // In this branch, a flag other than "T" leaves the checkbox in whatever state
                    // it already had.
                    if (Bals3[0].PCB_BY_FORMULA.ToString() == "T")
                        this.chkPCBFormula.Checked = true;
                    if (Bals3[0].INCLUDECODE.ToString() == "T")
                        this.chkDeductCode.Checked = true;
                }
            }
            else
            {
                // With no EPF record for this class and age band, the inputs are cleared so values
                // from the previous selection are not shown or saved under the new one.
                this.txtDescription.Text = "";
                this.txtAgeFrom.Text = "";
                this.txtAgeTo.Text = "";
                this.txtEPFWage1.Text = "";
                this.txtEmployerContri1.Text = "";
                this.txtEmployeeContri1.Text = "";
                this.txtEPFWage2.Text = "";
                this.txtEmployerContri2.Text = "";
                this.txtEmployeeContri2.Text = "";

                List<Statutory> Bals2 = new List<Statutory>();
                Bals2 = StatuBAL.LoadSDF(accesstoken, PERIOD);

                if (Bals2.Count > 0)
                {
                    this.HRDPercent.Text = (Bals2[0].HRDP.ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(Bals2[0].HRDP.ToString().Trim())) : "");
                    this.MaxSalary.Text = (Bals2[0].MAXSALARY.ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(Bals2[0].MAXSALARY.ToString().Trim())) : "");
                    this.MinContri.Text = (Bals2[0].MINCONTRI.ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(Bals2[0].MINCONTRI.ToString().Trim())) : "");
                }
                else
                {
                    // Shown as "0" so that saving without an SDF record parses to zero instead of
                    // leaving the field blank.
                    this.HRDPercent.Text = "0";
                    this.MaxSalary.Text = "0";
                    this.MinContri.Text = "0";
                }

                List<Statutory> Bals3 = new List<Statutory>();
                Bals3 = StatuBAL.LoadPAYPARA1(accesstoken);

                if (Bals3.Count > 0)
                {
                    if (Bals3[0].PCB_BY_FORMULA.ToString() == "T")
                        this.chkPCBFormula.Checked = true;
                    if (Bals3[0].INCLUDECODE.ToString() == "T")
                        this.chkDeductCode.Checked = true;
                }
                else
                {
                    this.chkPCBFormula.Checked = false;
                    this.chkDeductCode.Checked = false;
                }
            }
        }

        /// <summary>
        /// Each request re-reads the access token and period. On the first load only, controls are
        /// bound in a fixed order: the class list, then CLASS1 is selected, then the ages for that
        /// class, then age "1" is selected, then the EPF form, and finally the SOCSO, EIS and PCB
        /// grids.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();

            Lorrerex.WebUtil.LoginToken loginToken = (Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"];

            if (loginToken != null && loginToken.Period != null && loginToken.Period.Trim() != "")
            {
                PERIOD = loginToken.Period.Trim();
            }

            if (!IsPostBack)
            {
                this.pbProcessStatus.Value = 0;

                this.hidselect.Value = "1";

                UserAccess();

                this.BindddlEPFClass();

                // Must be set before BindddlAge, which reads this selection to pick the age bands.
                this.ddlEPFClass.SelectedValue = "CLASS1";

                this.BindddlAge();

                // The bound age list must contain the value "1"; ASP.NET throws when SelectedValue
                // names an item that is not in the list.
                this.ddlAge.SelectedValue = "1";

                this.BindEPF(this.ddlAge.SelectedValue, this.ddlEPFClass.SelectedValue);

                BindGVSocso();

                BindEis();

                BindPCB();

                // Clears any result left by an earlier history run so btnLoadAfterProcessed does
                // not report a stale failure.
                Session["invalid_password_keyfunction"] = null;
            }

            // Set on every request because the progress task scales its percentage against this
            // value.
            pbProcessStatus.Maximum = 100;
            
            this.JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Runs the checks in order and shows only the first failure. A save needs an age band, a
        /// description, and both ages as numbers with Age To greater than Age From. It then saves
        /// the single EPF record, every SOCSO row and every EIS row, each through its own Update
        /// call, between OpenDB and CloseDB.
        /// </summary>
        protected void btnSave_OnClick(object sender, EventArgs e)
        {
            if (ddlAge.SelectedValue == "")
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "No record to save.");
            }           
            else
            {
                double ageFrom, ageTo;

                if (txtDescription.Text == "")
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Please input Description for the age range.");
                }
                else if (txtAgeFrom.Text == "")
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Please input Age from.");
                }
                else if (txtAgeTo.Text == "")
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Please input Age to.");
                }
                else if (!double.TryParse(txtAgeTo.Text, out ageTo) || !double.TryParse(txtAgeFrom.Text, out ageFrom))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Please input a valid Age from and Age to.");
                }
                else if (ageTo <= ageFrom)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Age To must more than Age From and cant be equal.");
                }
                else
                {                    
                    try
                    {
                        base.OpenDB();
                        List<Statutory> Bals = new List<Statutory>();

                        Statutory Bal = new Statutory();
                        Bal.DESCRIPTION = this.txtDescription.Text.ToUpper().Trim();
                        // Remaining blank boxes become 0, but non-numeric text makes double.Parse
                        // throw a FormatException, which the catch below shows to the user.
                        Bal.AGETO = this.txtAgeTo.Text.Trim() != "" ? double.Parse(this.txtAgeTo.Text.Trim()) : 0;
                        Bal.AGEFROM = this.txtAgeFrom.Text.Trim() != "" ? double.Parse(this.txtAgeFrom.Text.Trim()) : 0;
                        Bal.SALARY1 = this.txtEPFWage1.Text.Trim() != "" ? double.Parse(this.txtEPFWage1.Text.Trim()) : 0;
                        Bal.EMPER2 = this.txtEmployerContri1.Text.Trim() != "" ? double.Parse(this.txtEmployerContri1.Text.Trim()) : 0;
                        Bal.EMPEE2 = this.txtEmployeeContri1.Text.Trim() != "" ? double.Parse(this.txtEmployeeContri1.Text.Trim()) : 0;
                        Bal.EMPER1 = this.txtEmployerContri2.Text.Trim() != "" ? double.Parse(this.txtEmployerContri2.Text.Trim()) : 0;
                        Bal.EMPEE1 = this.txtEmployeeContri2.Text.Trim() != "" ? double.Parse(this.txtEmployeeContri2.Text.Trim()) : 0;
                        // The age band's list value is stored as an integer type; a non-numeric
                        // value throws here.
                        Bal.AgeType = Int32.Parse(this.ddlAge.SelectedValue.ToString().Trim());
                        Bal.EPFCLASS = this.ddlEPFClass.SelectedValue.ToString().Trim();
                        Bal.HRDP = this.HRDPercent.Text.Trim() != "" ? double.Parse(this.HRDPercent.Text.Trim()) : 0;
                        Bal.MAXSALARY = this.MaxSalary.Text.Trim() != "" ? double.Parse(this.MaxSalary.Text.Trim()) : 0;
                        Bal.MINCONTRI = this.MinContri.Text.Trim() != "" ? double.Parse(this.MinContri.Text.Trim()) : 0;
                        // The checkboxes are stored as "T"/"F", the same flags BindEPF tests when
                        // loading.
                        Bal.PCB_BY_FORMULA = this.chkPCBFormula.Checked ? "T" : "F";
                        Bal.INCLUDECODE = this.chkDeductCode.Checked ? "T" : "F";

                        Bals.Add(Bal);
                        
                        StatuBAL.Update(Bals, accesstoken, "EPF", PERIOD);

                        Bals = new List<Statutory>();

                        // For each SOCSO grid row, blank boxes are written back as "0" into the
                        // text boxes themselves, so the page shows zeros even if a later step
                        // fails, and then converted. The row ID goes through Convert.ToInt16, so
                        // an empty ID or one above 32767 throws.
                        for (int i = 0; i < gvSocso.Rows.Count; i++)
                        {
                            TextBox txtID = (TextBox)gvSocso.Rows[i].FindControl("txtID");
                            TextBox txtWagesSocso = (TextBox)gvSocso.Rows[i].FindControl("txtFromSocso");
                            TextBox txtWagesSocso1 = (TextBox)gvSocso.Rows[i].FindControl("txtToSocso");
                            TextBox txtType1ER = (TextBox)gvSocso.Rows[i].FindControl("txtType1ER");
                            TextBox txtType1EE = (TextBox)gvSocso.Rows[i].FindControl("txtType1EE");
                            TextBox txtType2ER = (TextBox)gvSocso.Rows[i].FindControl("txtType2ER");
                            TextBox txtType3ER = (TextBox)gvSocso.Rows[i].FindControl("txtType3ER");

                            if (txtWagesSocso.Text == string.Empty)
                                txtWagesSocso.Text = "0";
                            if (txtWagesSocso1.Text == string.Empty)
                                txtWagesSocso1.Text = "0";

                            if (txtType1ER.Text == string.Empty)
                                txtType1ER.Text = "0";
                            if (txtType1EE.Text == string.Empty)
                                txtType1EE.Text = "0";
                            if (txtType2ER.Text == string.Empty)
                                txtType2ER.Text = "0";
                            if (txtType3ER.Text == string.Empty)
                                txtType3ER.Text = "0";
                            Bal = new Statutory();
                            Bal.WAGES_FROM = Convert.ToDouble(txtWagesSocso.Text);
                            Bal.WAGES_TO = Convert.ToDouble(txtWagesSocso1.Text);
                            Bal.TYPE1_ER = Convert.ToDouble(txtType1ER.Text);
                            Bal.TYPE1_EE = Convert.ToDouble(txtType1EE.Text);
                            Bal.TYPE2_ER = Convert.ToDouble(txtType2ER.Text);
                            Bal.TYPE3_ER = Convert.ToDouble(txtType3ER.Text);
                            Bal.ID = Convert.ToInt16(txtID.Text);
                            Bals.Add(Bal);
                        }

                        // Tagged "SOCSO" so the service knows which table the same Statutory list
                        // targets.
                        StatuBAL.Update(Bals, accesstoken, "SOCSO", PERIOD);

                        Bals = new List<Statutory>();

                        // Same per-row handling as SOCSO, reading the EIS grid with identical
                        // control IDs and sending it tagged "EIS".
                        for (int i = 0; i < gvEis.Rows.Count; i++)
                        {
                            TextBox txtID = (TextBox)gvEis.Rows[i].FindControl("txtID");
                            TextBox txtWagesSocso = (TextBox)gvEis.Rows[i].FindControl("txtFromSocso");
                            TextBox txtWagesSocso1 = (TextBox)gvEis.Rows[i].FindControl("txtToSocso");
                            TextBox txtType1ER = (TextBox)gvEis.Rows[i].FindControl("txtType1ER");
                            TextBox txtType1EE = (TextBox)gvEis.Rows[i].FindControl("txtType1EE");
                            TextBox txtType2ER = (TextBox)gvEis.Rows[i].FindControl("txtType2ER");
                            TextBox txtType3ER = (TextBox)gvEis.Rows[i].FindControl("txtType3ER");

                            if (txtWagesSocso.Text == string.Empty)
                                txtWagesSocso.Text = "0";
                            if (txtWagesSocso1.Text == string.Empty)
                                txtWagesSocso1.Text = "0";

                            if (txtType1ER.Text == string.Empty)
                                txtType1ER.Text = "0";
                            if (txtType1EE.Text == string.Empty)
                                txtType1EE.Text = "0";
                            if (txtType2ER.Text == string.Empty)
                                txtType2ER.Text = "0";
                            if (txtType3ER.Text == string.Empty)
                                txtType3ER.Text = "0";
                            Bal = new Statutory();
                            Bal.WAGES_FROM = Convert.ToDouble(txtWagesSocso.Text);
                            Bal.WAGES_TO = Convert.ToDouble(txtWagesSocso1.Text);
                            Bal.TYPE1_ER = Convert.ToDouble(txtType1ER.Text);
                            Bal.TYPE1_EE = Convert.ToDouble(txtType1EE.Text);
                            Bal.TYPE2_ER = Convert.ToDouble(txtType2ER.Text);
                            Bal.TYPE3_ER = Convert.ToDouble(txtType3ER.Text);
                            Bal.ID = Convert.ToInt16(txtID.Text);
                            Bals.Add(Bal);
                        }

                        StatuBAL.Update(Bals, accesstoken, "EIS", PERIOD);

                        // Reloads every section from storage so the page shows the saved values in
                        // their formatted form.
                        this.BindEPF(this.ddlAge.SelectedValue, this.ddlEPFClass.SelectedValue);

                        BindGVSocso();

                        BindEis();

                        BindPCB();

                        this.MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                        // Closes the connection after the success message; the catch closes it as
                        // well, so either way it is closed once.
                        base.CloseDB();
                    }
                    catch (Exception ex)
                    {
                        base.CloseDB();
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, ex.Message);                        
                    }
                }
            }
        }

        /// <summary>
        /// Discards edits in the SOCSO grid and the EPF form by reloading them from storage.
        /// </summary>
        protected void btnCancel_OnClick(object sender, EventArgs e)
        {
            BindGVSocso();
            this.BindEPF(this.ddlAge.SelectedValue, this.ddlEPFClass.SelectedValue);
        }

        /// <summary>
        /// Reloads the EPF form for the newly chosen age band under the current class.
        /// </summary>
        protected void ddlAge_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.BindEPF(this.ddlAge.SelectedValue, this.ddlEPFClass.SelectedValue);
        }

        /// <summary>
        /// Reloads the EPF form for the new class with the current age selection; the age list
        /// itself is not rebound here.
        /// </summary>
        protected void ddlEPFClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.BindEPF(this.ddlAge.SelectedValue, this.ddlEPFClass.SelectedValue);
        }

        //History
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            // Progress-task handler for creating PCB history. It validates the entered password,
            // then loops over months 1 to the login month of the login year. For each month it
            // recomputes PCB by formula for every employee returned for that period, reports
            // progress and writes an audit row. A password failure is reported by setting a
            // session flag and returning before any processing starts.
            UserAccessBALClient client = new UserAccessBALClient();

            User user = new User();

            // Clears the processing key held in session before the run starts.
            Session["processing_keyfunction_emp"] = null;

            string strPassword = "";
            string strEncrypted = "";

            accesstoken = base.GetAccessToken();

            // Users other than ADMIN and ADMINISTRATOR must enter a password. It is encrypted with
            // CryptorEngine and compared with the stored value for their user ID; a mismatch sets
            // the flag that btnLoadAfterProcessed reports.
            if (EPayrollSession.sUserId.ToUpper() != "ADMIN" && EPayrollSession.sUserId.ToUpper() != "ADMINISTRATOR")
            {
                if (inputpassword.Value == string.Empty)
                {
                    MsgBox.ErrPrompt(Page, "Invalid Password");
                    return;
                }
                else
                {
                    user.UserID = EPayrollSession.sUserId;
                    user.Profile.Code = "";
                    strPassword = client.GetUserPassword(user, accesstoken);
                    strEncrypted = CryptorEngine.Encrypt(inputpassword.Value.Trim(), true);
                    
                    if (strPassword != strEncrypted)
                    {
                        Session["invalid_password_keyfunction"] = "Invalid Password!";
                        return;
                    }
                }
            }

            // For ADMIN or ADMINISTRATOR, the stored password is looked up by company profile
            // code. The run goes ahead if either the Rijndael-encrypted input or the plain input
            // equals that stored value.
            if (EPayrollSession.sUserId.ToUpper() == "ADMIN" || EPayrollSession.sUserId.ToUpper() == "ADMINISTRATOR")
            {
                user.UserID = "";
                user.Profile.Code = EPayrollSession.sCompanyProfileCode;
                strPassword = client.GetUserPassword(user, accesstoken);
                RijndaelEncrypt r = new RijndaelEncrypt();
                strEncrypted = r.Encrypting(inputpassword.Value.Trim());

                if (strEncrypted != strPassword && strPassword != inputpassword.Value.Trim())
                {
                    Session["invalid_password_keyfunction"] = "Invalid Password!";
                    return;
                }
            }

            AccessTokenDB accesstokenDB = base.GetAccessTokenDB();
            EmpPcbEntryBALClient proxyDB = new EmpPcbEntryBALClient();

            // The periods run from month 1 to the login month. The period string is the year
            // followed by the two-digit month, so month 3 gives a suffix of "03".
            short intYear = Convert.ToInt16(LoginSession.Year);
            int intStartMonth = 1;
            int intEndMonth = Convert.ToInt32(LoginSession.Month);
            string strPeriod = string.Empty;

            // Combines the login period, any ad-hoc query in the session and the user query into
            // one filter that limits which employees are returned.
            string XQuerys = GetAllQuery(Lorrerex.WebUtil.LoginSession.Period, EPayrollSession.XQuery,
                                Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery());

            string strCompanyCode = EPayrollSession.sCompanyProfileCode;

            // The connection must be open before the loop because each MAL_EMP_PCB_HISTORY is
            // built on DbConn.dbConn and DbConn.dbTrans; the finally block closes it even if an
            // employee fails.
            base.OpenDB();
            try
            {
            int intProgress = 0;
            int intTotalRows = 0;

            for (int intPos = intStartMonth; intPos <= intEndMonth; intPos++)
            {
                strPeriod = intYear.ToString() + (intPos.ToString().PadLeft(2, '0'));

                // Employees with transactions in this period, restricted by the combined query
                // filter.
                DataSet dsHeader = proxyDB.GetEmployeeFromPhtrx(strPeriod, XQuerys, accesstokenDB);

                if (dsHeader != null)
                {
                    if (dsHeader.Tables[0] != null)
                    {
                        if (dsHeader.Tables[0].Rows.Count > 0)
                        {
                            // The total is reset for each month, so the bar restarts for every
                            // period. For example, the 10th of 50 employees gives 10 / 50 * 100 =
                            // 20.
                            intTotalRows = dsHeader.Tables[0].Rows.Count;

                            int intPos2 = 0;

                            foreach (DataRow drHeader in dsHeader.Tables[0].Rows)
                            {
                                intPos2++;

                                // Builds the history object for this employee, period and company,
                                // then recomputes the month's PCB with the taxable-benefit flag
                                // set.
                                MAL_EMP_PCB_HISTORY pcbHistory = new MAL_EMP_PCB_HISTORY(strPeriod, "E", drHeader["EMPCODE"].ToString().Trim(),
                                strCompanyCode, DbConn.dbConn, DbConn.dbTrans);

                                pcbHistory.F_Modified_By = EPayrollSession.sUserId;
                                bool fApplyTaxableBenefit = true;

                                pcbHistory.Reprocess_CurrMth_PCB_By_Formula(strPeriod, "E", drHeader["EMPCODE"].ToString().Trim(),
                                    fApplyTaxableBenefit);

                                // Progress
                                intProgress = Convert.ToInt32((Convert.ToDecimal(intPos2) / Convert.ToDecimal(intTotalRows) * pbProcessStatus.Maximum));

                                // Sends the percentage and a status line naming the period and
                                // employee to the progress bar.
                                e.UpdateProgress(intProgress, "Processing @ Period: " + strPeriod + " | Employee Code : " + drHeader["EMPCODE"].ToString().Trim() + " OK");

                                // Writes one audit row per employee per month. The period goes in
                                // FieldName and the employee code in NewValue, and a note is added
                                // when an ad-hoc query was in use.
                                AuditBALClient Auditclient = new AuditBALClient();
                                Audit audit = new Audit();
                                audit.Period.Value = LoginSession.Period;
                                audit.Cycle.Code = LoginSession.Cycle;
                                audit.Operation = "Create History";
                                audit.NewValue = drHeader["EMPCODE"].ToString().Trim();
                                audit.TableName = "TAXCAL_F";
                                audit.FieldName = strPeriod;
                                audit.User.UserID = EPayrollSession.sUserId;
                                audit.TranStamp = DateTime.Now;
                                audit.Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
                                Auditclient.InsertAuditMain(audit, accesstoken);
                            }
                        }
                    }
                }
            }

            }
            finally
            {
                base.CloseDB();
            }
        }

        /// <summary>
        /// Runs after the progress task. It shows the failure text if the task set the session flag
        /// and "Processing finished!" otherwise, then clears the flag for the next run.
        /// </summary>
        protected void btnLoadAfterProcessed_Click(object sender, EventArgs e)
        {
            if (Session["invalid_password_keyfunction"] != null)
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, Session["invalid_password_keyfunction"].ToString(), 350);
            }
            else
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, "Processing finished!", 350);
            }

            Session["invalid_password_keyfunction"] = null;
        }
    }
}
