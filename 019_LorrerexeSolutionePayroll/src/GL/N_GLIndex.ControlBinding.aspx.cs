/*
 * Configures a general-ledger export page for whichever ledger code the GL service reports, then
 * fills its pickers. InitializeControls opens the database and reads the code through GetGLID,
 * which fetches it once and caches it in the glid field. It then shows, hides, relabels and
 * presets controls in a long series of independent blocks, and calls the binders that load
 * companies, job grades, categories, employees and payroll cycles. The employee binder reads
 * DbConn, so it must run between OpenDB and CloseDB. Most blocks choose between the single-company
 * dropdown ddlCompany and the multi-select mtsddlCompany, showing one and hiding the other.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.GL
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
public partial class N_GLIndex : EPayrollBasePage
{
  
    /// <summary>
    /// Sets up every ledger-specific control and then binds the data lists; nothing here returns a
    /// value, and all results are control state on the page.
    /// </summary>
    private void InitializeControls()
    {
        // The connection opened here is used by ddlEmployee_DataBind through DbConn and is
        // released by CloseDB at the end of this method.
        this.OpenDB();

        // Each block below re-tests the ledger code and runs in sequence, so when a code appears
        // in more than one block the later block wins for any control both touch. For example,
        // MELRARA and TLM hide the posting date here and switch to the multi-company picker further
        // down, and TLL shows the Oracle export button before a later block hides its posting
        // date.
        if (GetGLID() == "SIDLEY" 
            || GetGLID() == "CHEERSC" 
            || GetGLID() == "ACCOR"
            || GetGLID() == "QANTAS"
            || GetGLID() == "MELRARA"
            || GetGLID() == "SAS")
        {
            // Only the standard export button is hidden here; the other export buttons are
            // switched on one by one in later blocks.
            ShowHideWebControl(false, btnExport);
        }

        if (GetGLID() == "TGS")
        {
            ShowHideWebControl(true, txtEntryDesc, lblEntryDesc, lblNote);
        }

        if (GetGLID() == "JCD"
            || GetGLID() == "SCS"
            || GetGLID() == "NCH"
            || GetGLID() == "NIPPON"
            || GetGLID() == "MELRARA"
            || GetGLID() == "DMES"
            || GetGLID() == "TLM"
            || GetGLID() == "KDF"
            || GetGLID() == "SAS"
            || GetGLID() == "WLE"
            ||GetGLID()=="TUAS"
            || GetGLID() == "PANDUIT")
        {
            // Hiding the label together with the text box keeps the posting-date row from showing
            // a caption with no input.
            ShowHideWebControl(false, txtPostingDate, lblPosting);
        }

        if (GetGLID() == "APE")
        {
            lblPosting.Text = "Payment Date";
            // The "/" in a custom .NET format string is replaced by the current culture's date
            // separator, so the text matches dd/MM/yyyy only under cultures that use "/".
            txtPostingDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
            lblEntryDesc.Text = "Voucher No";
            txtEntryDesc.Text = "PAYADJ17100001";
            // The label and text set just above only appear because this call makes the voucher
            // field visible.
            ShowHideWebControl(true, txtEntryDesc, lblEntryDesc);
            // Swaps the single-company dropdown for the multi-company picker; later blocks keep to
            // the same pairing so that only one company control is shown.
            ShowHideWebControl(false, ddlCompany);
            mtsddlCompany.Visible = true;
        }

        if (GetGLID() == "SOAP")
        {
            ShowHideWebControl(false, txtPostingDate, lblPosting);
            ShowHideWebControl(true, txtEntryDesc, lblEntryDesc);
            ShowHideWebControl(false, txtEntryDesc1, lblEntryDesc1);
            ShowHideWebControl(true, ddlCompany);
            mtsddlCompany.Visible = false;
            lblEntryDesc.Text = "Invoice No";

        }

        if (GetGLID() == "ANH")
        {
            ShowHideWebControl(false, txtPostingDate, lblPosting);
            ShowHideWebControl(false, ddlCompany);
            mtsddlCompany.Visible = true;
        }

        if (GetGLID() == "SEA")
        {
            ShowHideWebControl(true, txtPostingDate, lblPosting);
            ShowHideWebControl(true, ddlCompany);
            mtsddlCompany.Visible = false;
        }

        if (GetGLID() == "OMD")
        {
            ShowHideWebControl(false, txtPostingDate, lblPosting);
            ShowHideWebControl(true, ddlCompany);
            mtsddlCompany.Visible = false;
            // SelectedValue must match an item already in ddl1stOrderBy, or ASP.NET throws when
            // the value is applied.
            ddl1stOrderBy.SelectedValue = "Cost_Centre";

        }

        if (GetGLID() == "HIP")
        {
            ShowHideWebControl(true, txtPostingDate, lblPosting);
            // Defaults the posting date to the last day of the login period, formatted the same
            // way as the other date presets on the page.
            txtPostingDate.Text = GetLastDateOfLoginPeriod().ToString("dd/MM/yyyy");
            ShowHideWebControl(true, ddlCompany);
            mtsddlCompany.Visible = false;
            ddl1stOrderBy.SelectedValue = "Cost_Centre";

        }

        if (GetGLID() == "ITSO")
        {
            ShowHideWebControl(false, txtPostingDate, lblPosting);
            ShowHideWebControl(false, ddlCompany);
            mtsddlCompany.Visible = true;
            // Besides the multi-company picker, this code also uses the job-grade picker, which
            // LoadJobGrade fills for every ledger code whether or not it is visible.
            mtsddlJobGrade.Visible = true;
            Label8.Visible = true;
            ShowHideWebControl(true, txtGLJournalID, lblGLJournalID);
            ShowHideWebControl(true, txtHeader, lblHeader);
            ShowHideWebControl(true, ddlJournalType, lblJournalType);
            ShowHideWebControl(true, txtAccountMonth, lblAccountMonth);
            ShowHideWebControl(true, ddlReversal, lblReversal);
            ShowHideWebControl(true, chkGroup);
        }

        if (GetGLID() == "AMORE" || GetGLID() == "ZALSAZO")
        {
            ShowHideWebControl(true, txtPostingDate, lblPosting);
            ShowHideWebControl(true, ddlCompany);
            mtsddlCompany.Visible = false;

        }

        if (GetGLID() == "PAN" || GetGLID() == "PAN_CL" || GetGLID() == "ST")
        {
            ShowHideWebControl(false, txtPostingDate, lblPosting);
            ShowHideWebControl(true, ddlCompany);
            mtsddlCompany.Visible = false;
        }

        if (GetGLID() == "KAER")
        {
            ShowHideWebControl(false, txtPostingDate, lblPosting);
            ShowHideWebControl(true, ddlCompany);
            mtsddlCompany.Visible = false;

            // Only this block and one further down make btnExportApi visible; the later one also
            // sets Enabled explicitly.
            btnExportApi.Visible = true;
        }

        if (GetGLID() == "RAKUTEN")
        {
            ShowHideWebControl(false, txtPostingDate, lblPosting);
            ShowHideWebControl(false, ddlCompany);
            mtsddlCompany.Visible = true;
            // Each block that sets a specialised export button's Visible flag to true turns on
            // only that button; none of them turns another one off.
            btnExportFolder.Visible = true;
        }

        if (GetGLID() == "EXCLITAS")
        {
            ShowHideWebControl(true, txtDocDate, lblDocDate);
            ShowHideWebControl(true, txtPostingDate, lblPosting);
            ShowHideWebControl(true, txtEntryDesc, lblEntryDesc);
            ShowHideWebControl(true, txtEntryDesc1, lblEntryDesc1);
            ShowHideWebControl(true, ddlCompany);
            ShowHideWebControl(true, ddlGLReportFor, lblGLReportFor);
            mtsddlCompany.Visible = false;

            lblEntryDesc.Text = "Company";
            lblEntryDesc1.Text = "Remarks";
            // Limits the remarks text to 60 characters for this code; other codes set their own
            // limits on the entry fields.
            txtEntryDesc1.MaxLength = 60;
        }

        if (GetGLID() == "SNCF")
        {
            ShowHideWebControl(true, txtDocDate, lblDocDate);
            ShowHideWebControl(true, txtPostingDate, lblPosting);
            ShowHideWebControl(true, ddlCompany);
            ShowHideWebControl(true, ddlGLReportFor, lblGLReportFor);
            // Clearing the list first means only the three options added below are offered,
            // whatever items the list already held.
            ddlGLReportFor.Items.Clear();
            ddlGLReportFor.Items.Add(new ListItem("Payroll", "PAYROLL"));
            ddlGLReportFor.Items.Add(new ListItem("Claim", "CLAIM"));
            ddlGLReportFor.Items.Add(new ListItem("Fund", "FUND"));

            mtsddlCompany.Visible = false;

            btnExportApi.Visible = true;
            btnExportApi.Enabled = true;
        }

        if (GetGLID() == "SDIC")
        {
            ShowHideWebControl(true, txtPostingDate, lblPosting);
            ShowHideWebControl(true, ddlCompany);
            ShowHideWebControl(true, ddlGLReportFor, lblGLReportFor);
            ddlGLReportFor.Items.Clear();
            ShowHideWebControl(true, txtEntryDesc, lblEntryDesc);
            ShowHideWebControl(true, txtEntryDesc1, lblEntryDesc1);
            lblEntryDesc.Text = "Journal Type";
            lblEntryDesc1.Text = "Trans Ref";
            lblPosting.Text = "Trans Date";
            lblGLReportFor.Text = "Format";
            ddlGLReportFor.Items.Add(new ListItem("Payroll", "FORMAT1"));
            ddlGLReportFor.Items.Add(new ListItem("CPF", "FORMAT2"));
            ddlGLReportFor.Items.Add(new ListItem("Medisave Topup", "FORMAT3"));
            mtsddlCompany.Visible = false;

            txtEntryDesc1.MaxLength = 30;
            // In the custom text pair the label and text box come in the other order, which makes
            // no difference because the helper only sets Visible on each control.
            ShowHideWebControl(true, lblCustomTxt, txtCustomTxt);
            lblCustomTxt.Text = "Period Text";
            txtCustomTxt.MaxLength = 8;
            period.Value = LoginSession.Period;
            // Builds a seven-character value, "0" followed by the two-digit month and four-digit
            // year of the period end, which fits the MaxLength of 8 set just above.
            txtCustomTxt.Text = "0" + period.EndDate.ToString("MMyyyy");
            txtEntryDesc.Text = "MGIRO";

        }
        if (GetGLID() == "GEPL")
        {
            ShowHideWebControl(true, txtPostingDate, lblPosting);
            ShowHideWebControl(true, ddlCompany);
            // Three custom text boxes are relabelled as transaction reference, memo and line
            // inputs instead of adding new controls.
            ShowHideWebControl(true, txtCustomTxt, lblCustomTxt);
            ShowHideWebControl(true, txtCustomTxt2, lblCustomTxt2);
            ShowHideWebControl(true, txtCustomTxt3, lblCustomTxt3);
            lblCustomTxt.Text = "Trans Ref";
            lblCustomTxt2.Text = "Trans Memo";
            lblCustomTxt3.Text = "Trans Line";
            lblPosting.Text = "Trans Date";
            mtsddlCompany.Visible = false;
        }

        if (GetGLID() == "NBSG")
        {
            // Only the text box is hidden here, so lblEntryDesc keeps whatever visibility the
            // markup or an earlier block gave it.
            ShowHideWebControl(false, txtEntryDesc);
            ShowHideWebControl(false, txtPostingDate, lblPosting);
        }

        if (GetGLID() == "RSS")
        {

            ShowHideWebControl(false, ddlCompany);
            mtsddlCompany.Visible = true;
            ShowHideWebControl(false, txtEntryDesc);
            // The SFTP export button is shown together with the multi-company picker; the entry
            // description box is hidden.
            btnExportSFTP.Visible = true;
        }

        if (GetGLID() == "TLL")
        {

            ShowHideWebControl(true, btnExportOracle);
        }

        if (GetGLID() == "AWAC")
        {
            ShowHideWebControl(false, txtEntryDesc);
            btnExportSFTP.Visible = true;
        }

        if (GetGLID() == "TLM")
        {
            ShowHideWebControl(false, ddlCompany);
            mtsddlCompany.Visible = true;
        }

        if (GetGLID() == "RES")
        {
            ShowHideWebControl(false, txtPostingDate, lblPosting);
            ShowHideWebControl(true, ddlCompany);
            // Disables the cycle and full-month controls and then ticks every item, so this code
            // always exports all cycles for the full month. PopulateCycle runs afterwards, but it
            // only adds ticks and never clears them, so every item stays selected.
            EnableControl(false, ckbCycle1);
            EnableControl(false, ckbCycle2);
            EnableControl(false, ckbFullMonth);
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                ckbCycle1.Items[i].Selected = true;
            }

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                ckbCycle2.Items[i].Selected = true;
            }

            ckbFullMonth.Checked = true;
            mtsddlCompany.Visible = false;
            
            btnExportCSV.Visible = true;
        }

        if (GetGLID() == "CBTL")
        {
            ShowHideWebControl(false, ddlCompany);
            mtsddlCompany.Visible = true;
        }

        if (GetGLID() == "APBS")
        {
            ShowHideWebControl(true, txtPostingDate, lblPosting);
            ShowHideWebControl(false, ddlCompany);
            mtsddlCompany.Visible = true;
            // The category picker and its Label9 caption appear only for this code; LoadCategory
            // fills the picker for every code.
            mtsddlCategory.Visible = true;
            Label9.Visible = true;
        }

        if (GetGLID() == "GARVOVAN")
        {
            ShowHideWebControl(false, txtPostingDate, lblPosting);
            ShowHideWebControl(false, ddlCompany);
            mtsddlCompany.Visible = true;
            // This code gets two extra export buttons and loses the posting date.
            btnCustomExcel.Visible = true;
            btnExportSAP.Visible = true;
        }

        if (GetGLID() == "HNF")
        {
            ShowHideWebControl(false, txtPostingDate, lblPosting);
            ShowHideWebControl(true, ddlCompany);
            mtsddlCompany.Visible = false;
        }

        if (GetGLID() == "BEYONICS")
        {
            ShowHideWebControl(true, txtPostingDate, lblPosting);
            ShowHideWebControl(true, txtDocDate, lblDocDate);
            mtsddlCompany.Visible = false;
            // The posting and document date boxes keep their roles and are only relabelled, to
            // accounting date and exchange rate date.
            lblPosting.Text = "Accounting Date";
            lblDocDate.Text = "Exchange Rate Date";
        }

        if (GetGLID() == "GHOTEL" || GetGLID() == "YORK")
        {
            ShowHideWebControl(false, txtPostingDate, lblPosting);
            btnCustomExcel.Visible = true;
            mtsddlCompany.Visible = true;
            // Setting Visible directly has the same effect as calling ShowHideWebControl with
            // false.
            ddlCompany.Visible = false;
        }

        if (GetGLID() == "SABRE")
        {
            ShowHideWebControl(true, txtPostingDate);
            ShowHideWebControl(true, txtEntryDesc, lblEntryDesc);
            // The posting date box is shown without touching lblPosting, so the caption keeps its
            // earlier state.
            txtEntryDesc.MaxLength = 100;
            lblEntryDesc.Text = "REMARK";
            btnExportFTP.Visible = true;
        }

        if (GetGLID() == "PLPP")
        {
            ShowHideWebControl(true, txtPostingDate);
            ShowHideWebControl(true, txtEntryDesc, lblEntryDesc);
            txtEntryDesc.MaxLength = 200;
            lblEntryDesc.Text = "Reference";
        }

        if (GetGLID() == "MELRARA")
        {
            ShowHideWebControl(false, ddlCompany);
            mtsddlCompany.Visible = true;
        }
        if (GetGLID() == "MONGODBSG")
        {
            ShowHideWebControl(false, txtPostingDate, lblPosting);
        }
        if (GetGLID() == "SCC")
        {
            ShowHideWebControl(false, txtPostingDate, lblPosting);
            btnExportFWL.Visible = true;
        }
        if (GetGLID() == "SASS")
        {
            ShowHideWebControl(false, txtPostingDate, lblPosting);
            ShowHideWebControl(false, ddlCompany);
            mtsddlCompany.Visible = true;
        }

        if (GetGLID() == "LPMK")
        {
            ShowHideWebControl(false, txtPostingDate, lblPosting);
            ShowHideWebControl(false, ddlCompany);
            mtsddlCompany.Visible = true;
        }

        if (GetGLID() == "QUESS")
        {
            ShowHideWebControl(true, txtPostingDate, lblPosting);
            // Swaps the single period and query labels and the company dropdown for a from/to
            // period range and multi-select query and company pickers; the two binders below fill
            // the range and the query list for this code only.
            ShowHideWebControl(false, lblPeriod, lblQuerySelect, ddlCompany);
            ddlFromPeriod.Visible = true;
            lblTo.Visible = true;
            ddlToPeriod.Visible = true;
            mtsddlQuery.Visible = true;
            mtsddlCompany.Visible = true;
            BindMultiQuery();
            BindPeriodFromTo();
        }

        if (GetGLID() == "PANDORA")
        {
            ShowHideWebControl(true, txtPostingDate, lblPosting);
            lblPosting.Text = "Trans Date";
        }
        if (GetGLID() == "KOUFU")
        {
            ShowHideWebControl(true, txtPostingDate, lblPosting);
            lblPosting.Text = "Posting Date";
        }
        if (GetGLID() == "KDF")
        {
            btnCustomExcel.Visible = true;
            // Reuses btnCustomExcel under a new caption instead of adding a separate button.
            btnCustomExcel.Text = "EXPORT ACCRUAL REPORT";
        }
        if (GetGLID() == "UCT")
        {
            ShowHideWebControl(true, txtPostingDate, lblPosting);
            ShowHideWebControl(true, lblGLReportType, ddlGLReportType);
            // Items are appended after any already in ddlGLReportType, because this list is not
            // cleared first as ddlGLReportFor is above.
            ddlGLReportType.Items.Add(new ListItem("Payroll Payout", "PAYROLL"));
            ddlGLReportType.Items.Add(new ListItem("Leave Accrual", "LEAVE_ACCRUAL"));
            ddlGLReportType.Items.Add(new ListItem("CPF Employer Accrual", "CPF_ACCRUAL"));
        }
        if (GetGLID() == "DKSH")
        {
            ShowHideWebControl(true, txtPostingDate, lblPosting);
            ShowHideWebControl(true, txtDocDate, lblDocDate);
            ShowHideWebControl(true, lblGLReportType, ddlGLReportType);
            ddlGLReportType.Items.Add(new ListItem("Payroll GL", "PAYROLL"));
            ddlGLReportType.Items.Add(new ListItem("Bonus Accrual", "BONUS_ACCRUAL"));
            ddlGLReportType.Items.Add(new ListItem("Leave Accrual", "LEAVE_ACCRUAL"));

        }
        if (GetGLID() == "STRACO")
        {
            ShowHideWebControl(true, lblGLReportType, ddlGLReportType);
            ddlGLReportType.Items.Add(new ListItem("FullTime Payroll GL", "FT"));
            ddlGLReportType.Items.Add(new ListItem("PartTime Payroll GL", "PT"));
        }
        if (GetGLID() == "WICA")
        {
            ShowHideWebControl(true, txtPostingDate, lblPosting);
            ShowHideWebControl(true, lblCustomTxt, txtCustomTxt);
            ShowHideWebControl(true, txtDocDate, lblDocDate);
            lblCustomTxt.Text = "Reverse Entry";
            lblDocDate.Text = "Reverse Date ";
        }
        // Because this block comes last, none of the codes listed here can have the posting date
        // shown again by an earlier block.
        if (GetGLID() == "AESEN" || GetGLID() == "TSA_SAP" || GetGLID() == "TSA_DIS" || GetGLID() == "TLL")
        {
            ShowHideWebControl(false, txtPostingDate, lblPosting);
        }

        // These binders run for every ledger code, including those whose controls stay hidden, so
        // hidden pickers still hold data on postback.
        BindCompany();
        BindMultiCompany();
        LoadJobGrade();
        LoadCategory();
        ddlEmployee_DataBind();
        PopulateCycle();
        this.CloseDB();
    }

    /// <summary>
    /// Fills ddlCompany with every company except the ALL and NONE entries, ordered as the service
    /// returns them, and puts a "Please select" item with an empty value at the top.
    /// </summary>
    protected void BindCompany()
    {
        companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
        DataTable tblCompany = companyBAL.LoadCodeandName(accesstoken).Tables[0];
       
        // Select returns a separate array, so removing those rows does not disturb any enumeration
        // of tblCompany.Rows.
        DataRow[] delCompany = tblCompany.Select("COMPANYCODE= 'ALL' OR COMPANYCODE= 'NONE'");
        if (delCompany.Length > 0)
        {
            foreach (DataRow row in delCompany)
            {
                tblCompany.Rows.Remove(row);
            }
        }
        // For this one code an ALL row is added back after the removal above, and the table is
        // re-sorted by code so that ALL falls among the codes in ascending order instead of at the
        // end.
        if (GetGLID() == "KAER")
        {
            DataRow newRow = tblCompany.NewRow();
            newRow["CompanyCode"] = "ALL";
            newRow["CompanyName"] = "ALL";
            tblCompany.Rows.Add(newRow);
            // DataView.ToTable copies the rows in the view's sort order into a new table, which
            // replaces tblCompany for the loop below.
            DataView dv = new DataView(tblCompany);
            dv.Sort = "CompanyCode ASC";
            tblCompany = dv.ToTable();
        }
        // Inserting at a counter that rises from 0 places each company at the next slot, so the
        // dropdown keeps the table's row order.
        int i = 0;
        foreach (DataRow row in tblCompany.Rows)
        {
            // One code shows only the trimmed company name; every other code shows "Name [Code]",
            // for example code A01 named Alpha gives "Alpha [A01]". The value is always the
            // trimmed code.
            if (GetGLID() == "PANDORA")
            {
                ddlCompany.Items.Insert(i, new ListItem(row["CompanyName"].ToString().Trim(), row["CompanyCode"].ToString().Trim()));
                i++;

            }
            else
            {
                ddlCompany.Items.Insert(i, new ListItem(row["CompanyName"].ToString().Trim() + " [" + row["CompanyCode"].ToString().Trim() + "]", row["CompanyCode"].ToString().Trim()));
                i++;
            }

        }
        // Inserted last at index 0, the placeholder sits above every company, and its empty value
        // lets callers tell that no company was chosen.
        ddlCompany.Items.Insert(0, new ListItem("Please select", ""));
    }

    /// <summary>
    /// Fills mtsddlCompany with company rows whose display name is rewritten to "Code(Name)". For
    /// one ledger code the list is limited to companies found in the employee service records for
    /// the login period.
    /// </summary>
    protected void BindMultiCompany()
    {
        companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
        Lorrerex.eSolution.ePayroll.EmpServService.EmpServBALClient empservBAL = new Lorrerex.eSolution.ePayroll.EmpServService.EmpServBALClient();
        DataTable tblCompany;
        if (GetGLID() == "ITSO")
        {
            Query objQuery = new Query();
            // The dictionary maps both employee company column names to the service-record company
            // column. The session token's query selection and wage-hiding setting are passed along
            // with it, so the company list respects the user's selection limits.
            objQuery.UQuery = Adapters.ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });
            objQuery.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            objQuery.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            objQuery.Period = LoginSession.Period;
            tblCompany = empservBAL.LoadEMPSERVCOMPANYbyPeriod(objQuery, accesstoken).Tables[0];
        }
        else
            tblCompany = companyBAL.LoadCodeandName(accesstoken).Tables[0];
        // As in BindCompany, the ALL and NONE rows are removed so the picker holds only real
        // companies.
        DataRow[] delCompany = tblCompany.Select("COMPANYCODE= 'ALL' OR COMPANYCODE= 'NONE'");
        if (delCompany.Length > 0)
        {
            foreach (DataRow row in delCompany)
            {
                tblCompany.Rows.Remove(row);

            }
        }

        foreach (DataRow row in tblCompany.Rows)
        {
            // Overwrites CompanyName in place; for example code A01 with name Alpha becomes
            // "A01(Alpha)".
            row["CompanyName"] = row["CompanyCode"].ToString().Trim() + "(" + row["CompanyName"].ToString().Trim() + ")";

        }
        // Commits the rewritten names so the rows are no longer marked as modified before binding.
        tblCompany.AcceptChanges();
        mtsddlCompany.DataBind(tblCompany);

    }

    /// <summary>
    /// Loads the job grades used in service records for the login period, with the same selection
    /// filters as BindMultiCompany, and binds them to mtsddlJobGrade.
    /// </summary>
    private void LoadJobGrade()
    {
        Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient codeBAL = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
        Lorrerex.eSolution.ePayroll.EmpServService.EmpServBALClient empservBAL = new Lorrerex.eSolution.ePayroll.EmpServService.EmpServBALClient();
        DataTable tblGrade;
        Query objQuery = new Query();
        objQuery.UQuery = Adapters.ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });
        objQuery.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
        objQuery.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
        objQuery.Period = LoginSession.Period;
        tblGrade = empservBAL.LoadEMPSERVJobGradebyPeriod(objQuery, accesstoken).Tables[0];
        #region newDataBinding
        // The computed column is added only when rows exist, so an empty result is bound without
        // DESC_CODE.
        if (tblGrade.Rows.Count > 0)
        {
            DataColumn CodePlusDesc = tblGrade.Columns.Add("DESC_CODE");
            // DESC_CODE is worked out by the DataTable expression engine from columns 1, 2 and 0.
            // For example, values G1, Manager and Senior in columns 0, 1 and 2 give
            // "Manager-Senior [G1]".
            CodePlusDesc.Expression = tblGrade.Columns[1].ColumnName + " + '-' + " + tblGrade.Columns[2].ColumnName + "+' ['+" + tblGrade.Columns[0].ColumnName + "+']'";
            // The sort is applied to DefaultView, so only consumers that read the default view see
            // the rows ordered by column 1.
            tblGrade.DefaultView.Sort = tblGrade.Columns[1].ColumnName + " ASC";
        }
        mtsddlJobGrade.DataBind(tblGrade);
        #endregion
    }
    /// <summary>
    /// Loads the active codes of category "CAT" and binds them to the category picker, adding a
    /// computed DESC_CODE column from columns 1 and 0 when any rows exist.
    /// </summary>
    private void LoadCategory()
    {
        Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient codeBAL = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
        Lorrerex.eSolution.ePayroll.EmpServService.EmpServBALClient empservBAL = new Lorrerex.eSolution.ePayroll.EmpServService.EmpServBALClient();
        DataTable tblCat;
        Code objCode = new Code();
        objCode.Category.Code = "CAT";
        objCode.IsActive = 1;
        tblCat = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(objCode, accesstoken).Tables[0];
       
        #region newDataBinding
        if (tblCat.Rows.Count > 0)
        {
            DataColumn CodePlusDesc = tblCat.Columns.Add("DESC_CODE");
            CodePlusDesc.Expression = tblCat.Columns[1].ColumnName + " + '-' + " + tblCat.Columns[1].ColumnName + "+' ['+" + tblCat.Columns[0].ColumnName + "+']'";
            tblCat.DefaultView.Sort = tblCat.Columns[1].ColumnName + " ASC";
        }
        mtsddlCategory.DataBind(tblCat);
        #endregion

    }
    /// <summary>
    /// Loads the reports available to the logged-in user and binds them to the multi-select query
    /// picker, using a Query column built for display.
    /// </summary>
    protected void BindMultiQuery()
    {
        Lorrerex.eSolution.ePayroll.ReportMainService.ReportMainBALClient repMainBAL = new Lorrerex.eSolution.ePayroll.ReportMainService.ReportMainBALClient();
        DataTable tblReport = repMainBAL.LoadIDandNameandDescriptionbyUserID(accesstoken).Tables[0];
        tblReport.Columns.Add("Query");
        foreach (DataRow row in tblReport.Rows)
        {
            // Each row gets a label such as "R1(Monthly)" from its trimmed report name and
            // description.
            row["Query"] = row["REPORTNAME"].ToString().Trim() + "(" + row["REPORTDESCR"].ToString().Trim() + ")";
        }
        tblReport.AcceptChanges();
        mtsddlQuery.DataBind(tblReport);
    }
    /// <summary>
    /// Fills the from and to period dropdowns with the same 24 consecutive months in yyyyMM form,
    /// spanning roughly a year before and after the login period's end.
    /// </summary>
    protected void BindPeriodFromTo()
    {
        Lorrerex.eSolution.ePayroll.BO.Period period = new Lorrerex.eSolution.ePayroll.BO.Period();
        period.Value = LoginSession.Period;
        DateTime FromDate;
        // Starts 13 months before the period end because the loop adds a month before each item.
        // If the period ends in month M, the items run from M minus 12 months to M plus 11 months,
        // with M itself as the thirteenth item.
        FromDate = period.EndDate.AddYears(-1).AddMonths(-1);
        // AddMonths clamps the day when a month is shorter, so a date that started on the 31st may
        // move to an earlier day. Only year and month are written, so the yyyyMM values are
        // unaffected.
        for (int i = 0; i < 24; i++)
        {
            FromDate = FromDate.AddMonths(1);
            ddlFromPeriod.Items.Add(new ListItem(FromDate.ToString("yyyyMM").Trim(), FromDate.ToString("yyyyMM").Trim()));
            ddlToPeriod.Items.Add(new ListItem(FromDate.ToString("yyyyMM").Trim(), FromDate.ToString("yyyyMM").Trim()));
        }
        // The default "from" is the month before the period end. The default "to" is the raw login
        // period value, which must equal one of the yyyyMM items or ASP.NET throws when it is
        // applied.
        ddlFromPeriod.SelectedValue = period.EndDate.AddMonths(-1).ToString("yyyyMM").Trim();
        ddlToPeriod.SelectedValue = period.Value;
    }
    /// <summary>
    /// Fills both employee-number dropdowns with the same query so the default range covers every
    /// employee the user may report on.
    /// </summary>
    private void ddlEmployee_DataBind()
    {
        // FillDropDownList runs against DbConn, which is why InitializeControls opens the database
        // before calling this method.
        Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO",
                       queryObj.XQuery, queryObj.UQuery,
                       DbConn, ddlFromEmployee, FromDate, ToDate, true, year.ToString());
        Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO",
                                        queryObj.XQuery, queryObj.UQuery,
                                            DbConn, ddlToEmployee, FromDate, ToDate, true, year.ToString());

        // Choosing the first item in one list and the last in the other selects the full employee
        // range by default.
        if (ddlFromEmployee.Items.Count > 0)
        {
            ddlFromEmployee.SelectedIndex = 0;
            ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
        }
        else
        {
            // When no employees qualify, a blank item is added to each list. A message names any
            // query selection or company selection filter that is active, and the export buttons
            // are disabled so an empty report cannot be generated.
            ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
            ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            string strMessage = string.Empty;
            strMessage += "There is no employee selection available for generating the report. ";
            strMessage += !string.IsNullOrEmpty(queryObj.XQuery) ? "Query Selection Applied. " : "";
            strMessage += !string.IsNullOrEmpty(queryObj.UQuery) ? "Company Select Query Applied. " : "";
            Message.Add("Employee", strMessage);
            // Only these three buttons are disabled; specialised export buttons shown by
            // InitializeControls stay enabled.
            EnableControl(false, btnExport, btnStandardReportExcel, btnStandardReportPdf);
        }
    }

    /// <summary>
    /// Ticks the items in both cycle lists whose value equals the session's current cycle, leaving
    /// every other item as it was.
    /// </summary>
    private void PopulateCycle()
    {
        // The cycle is read from the LoginToken session entry and compared as a trimmed string
        // against each item's Value.
        string strCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
        for (int i = 0; i < ckbCycle1.Items.Count; i++)
        {
            if (ckbCycle1.Items[i].Value == strCycle)
                ckbCycle1.Items[i].Selected = true;
        }
        for (int i = 0; i < ckbCycle2.Items.Count; i++)
        {
            if (ckbCycle2.Items[i].Value == strCycle)
                ckbCycle2.Items[i].Selected = true;
        }
    }

    

    /// <summary>
    /// Returns the ledger code that drives every branch on this page, calling the GL service only
    /// while the cached glid field is null or empty.
    /// </summary>
    private string GetGLID()
    {
        // An empty result from the service is not cached, so each later call asks the service
        // again until a non-empty code comes back.
        if (string.IsNullOrEmpty(glid))
        {
            glBAL = new Lorrerex.eSolution.ePayroll.GLService.GLBALClient();
            glid = glBAL.GetCODE(accesstoken);
        }
        return glid;
    }

    

    /// <summary>
    /// Sets Visible on each control passed in, so callers can show or hide a label and its input in
    /// one call.
    /// </summary>
    private void ShowHideWebControl(bool isVisible, params System.Web.UI.WebControls.WebControl[] webCtrls)
    {
        // A null array is ignored, which makes the call do nothing instead of throwing.
        if (webCtrls != null)
        {
            foreach (var ctrl in webCtrls)
            {
                ctrl.Visible = isVisible;
            }
        }
    }

  
}
}
