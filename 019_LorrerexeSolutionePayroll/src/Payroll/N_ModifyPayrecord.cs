/*
 * Turns the rows of the payroll modification page's grids into a list of ModifyRecord objects.
 * Allowance grid rows come first. Saved rows take their tax, fund and statutory flags from the
 * labels on the row, while new rows with ID 0 fetch their description and flags from the allowance
 * service. Unless CYCLE is "B", rows from the NPL/absent, overtime, rest-day and shift grids
 * follow; when btnAddNewRow carries "addnew", their row totals and grid totals on the page are
 * rewritten. When wages are hidden but entry is enabled, values come from the list stored in
 * Session["listobj_session"] instead of the text boxes. Any exception shows an error box and makes
 * the method return null, so callers must check for null before using the list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_ModifyPayrecord : Core.EPayrollBasePage
    {
        /// <summary>
        /// Builds the records in a fixed order: the allowance grid, then the NPL/absent, overtime,
        /// rest-day and shift grids. It returns them all, or null if any row fails to parse or
        /// fails a validation check.
        /// </summary>
        protected List<ModifyRecord> ReadGridViewControl()
        {
            // Each row assigns a new ModifyRecord to obj before filling it, so no values carry
            // over from one row to the next.
            ModifyRecord obj = new ModifyRecord();
            List<ModifyRecord> list = new List<ModifyRecord>();
            List<ModifyRecord> listonsession = new List<ModifyRecord>();

            // The service client and the Allowance key object are used only for allowance rows
            // whose ID is 0. obj_alw is reused across those rows, and each lookup overwrites its
            // code, year and country.
            AllowanceService.AllowanceBALClient objDAL = new AllowanceService.AllowanceBALClient();
            Allowance obj_alw = new Allowance();
            AccessToken accessToken = GetAccessToken();

            // Only the first character of this record type is tested, and only when a BASIC row is
            // recomputed. An empty value skips that recomputation.
            string lv_reco_type = txtType.Text.Trim();

            // The session list is loaded only in hide-wage mode with entry enabled. In every other
            // case listonsession stays an empty list, so none of the later FindAll lookups can
            // match. If the session key is absent, the cast yields null, and the first lookup
            // throws into the catch block below.
            if (IS_HIDE_WAGE == true && EPayrollSession.IsEnabledEntryInModifyPageWithHideWage)
            {
                listonsession = (List<ModifyRecord>)Session["listobj_session"];
            }
            try
            {
                if (gvAdhocAllowance.Rows.Count > 0)
                {
                    for (var index = 0; index < gvAdhocAllowance.Rows.Count; index++)
                    {
                        // The FindControl results are cast directly, so each row template must
                        // contain controls with these IDs.
                        var txtCode = (TextBox)gvAdhocAllowance.Rows[index].FindControl("txtCode");
                        var hfIsDeduction = (HiddenField)gvAdhocAllowance.Rows[index].FindControl("hfIsDeduction");

                        var txtDescription = (TextBox)gvAdhocAllowance.Rows[index].FindControl("txtDescription");
                        var lblCPF = (Label)gvAdhocAllowance.Rows[index].FindControl("lblCPF");
                        var lblTax = (Label)gvAdhocAllowance.Rows[index].FindControl("lblTax");
                        var chkSplitAmt = (CheckBox)gvAdhocAllowance.Rows[index].FindControl("chkSplitAmt");
                        var txtTransactCur = (TextBox)gvAdhocAllowance.Rows[index].FindControl("txtTransactCur");
                        var txtexchange = (TextBox)gvAdhocAllowance.Rows[index].FindControl("txtallowexchange");

                        var txtFrequency = (TextBox)gvAdhocAllowance.Rows[index].FindControl("txtFrequency");
                        var txtRate = (TextBox)gvAdhocAllowance.Rows[index].FindControl("txtRate");
                        var txtAmount = (TextBox)gvAdhocAllowance.Rows[index].FindControl("txtallowamount");
                        // The SOCSO and EIS labels are looked up only for Malaysia. Every read of
                        // them sits under the same country check, so elsewhere they stay null and
                        // are never touched.
                        Label lblSocso = null, lblEis = null;

                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            lblSocso = (Label)gvAdhocAllowance.Rows[index].FindControl("lblSocso");
                            lblEis = (Label)gvAdhocAllowance.Rows[index].FindControl("lblEis");
                        }

                        // A blank NO data key becomes "-1" so that the Convert.ToInt32 call
                        // further down gets a number. For example, "" becomes "-1", which is
                        // stored as -1.
                        var NO = gvAdhocAllowance.DataKeys[index].Values["NO"].ToString();
                        if (NO.ToString() == string.Empty) NO = "-1";
                        TextBox txtContractAmt;
                        // In multi-currency mode the contract amount comes from its own box.
                        // Otherwise the local amount box is used, and it feeds both AMT_EE and
                        // FAMOUNT_EE further down.
                        if (EPayrollSession.sMultiCurrency == "MULTI")
                        {
                            txtContractAmt = (TextBox)gvAdhocAllowance.Rows[index].FindControl("txtContractAmt");
                        }
                        else
                        {
                            txtContractAmt = (TextBox)gvAdhocAllowance.Rows[index].FindControl("txtLocalAmount");
                        }

                        obj = new ModifyRecord();
                        // An ID of 0 marks a row not yet stored. Any non-zero ID takes its
                        // description and flags from the row's controls, and an empty tax label
                        // becomes "0" so the IS_TAX comparison below has text to trim.
                        obj.ID = Convert.ToInt32(gvAdhocAllowance.DataKeys[index].Values["ID"]);
                        obj.PAYCODE = txtCode.Text.ToUpper();
                        obj.IS_DEDUCTION = hfIsDeduction.Value;
                        if (obj.ID != 0)
                        {
                            obj.IS_TAX = (lblTax.Text == string.Empty) ? "0" : lblTax.Text;
                            obj.ALLOW_DESC = txtDescription.Text;
                            obj.IS_FUND = lblCPF.Text;
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                                obj.IS_SOCSO = lblSocso.Text;
                                obj.IS_EIS = lblEis.Text;
                            }
                        }

                        // The prorate and formula flags are first read from the data keys. For new
                        // rows a successful service lookup replaces them below.
                        obj.IS_PRORATE = gvAdhocAllowance.DataKeys[index].Values["IS_PRORATE"]
                            .ToString();
                        obj.IS_FORMULA =
                            gvAdhocAllowance.DataKeys[index].Values["IS_FORMULA"].ToString();

                        // The lookup key is the trimmed pay code, the first four characters of
                        // PERIOD and the session country.
                        if (obj.ID == 0)
                        {
                            obj_alw.Code = obj.PAYCODE.Trim();
                            obj_alw.Period.Year = PERIOD.Substring(0, 4);
                            obj_alw.Country.Code = EPayrollSession.Country;
                            System.Data.DataSet ds = objDAL.GetIsTaxAndDescription(obj_alw, accessToken);
                            // Only the first row of the first table is read. When the lookup
                            // returns no rows, the description and flags keep whatever new
                            // ModifyRecord() gave them.
                            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                            {
                                obj.ALLOW_DESC = ds.Tables[0].Rows[0]["DESC"].ToString().Trim();

                                string lv_is_tax = ds.Tables[0].Rows[0]["IS_TAX"].ToString().Trim();
                                if (EPayrollSession.Country == "MALAYSIA")
                                {
                                    string lv_is_eis = ds.Tables[0].Rows[0]["IS_EIS"].ToString().Trim();
                                    string lv_is_socso = ds.Tables[0].Rows[0]["IS_SOCSO"].ToString().Trim();
                                    // A blank EIS or SOCSO flag from the service defaults to "F",
                                    // and a blank IS_TAX defaults to "0", the same rule used for
                                    // saved rows.
                                    obj.IS_EIS = lv_is_eis == "" ? "F" : lv_is_eis;
                                    obj.IS_SOCSO = lv_is_socso == "" ? "F" : lv_is_socso;
                                }
                                if (lv_is_tax == string.Empty)
                                    obj.IS_TAX = "0";
                                else
                                    obj.IS_TAX = lv_is_tax;
                                obj.IS_FUND = ds.Tables[0].Rows[0]["IS_FUND"].ToString().Trim();
                                // For new rows, the service's IS_DEDUCTION replaces the value read
                                // from the hidden field.
                                obj.IS_DEDUCTION = ds.Tables[0].Rows[0]["IS_DEDUCTION"].ToString().Trim();
                                obj.IS_PRORATE = ds.Tables[0].Rows[0]["IS_PRORATE"].ToString().Trim();
                                obj.IS_FORMULA = ds.Tables[0].Rows[0]["IS_FORMULA"].ToString().Trim();
                            }
                        }

                        obj.TAX_DESC = lblTax.ToolTip;
                        obj.SPLIT_AMT = (chkSplitAmt.Checked) ? "T" : "F";
                        // On allowance rows, FCURR_CODE is the contract currency from the page and
                        // SCURR_CODE is the currency typed on the row. The other grids below set
                        // these the other way round.
                        obj.FCURR_CODE = hfContractCur.Value;
                        obj.SCURR_CODE = txtTransactCur.Text;
                        obj.NO = Convert.ToInt32(NO);
                        obj.BATCH_GROUP = hfBatchCode.Value;
                        // An empty frequency counts as 0.
                        obj.FREQUENCY = (txtFrequency.Text == string.Empty) ? 0 : Convert.ToDouble(txtFrequency.Text);
                        bool status = false;
                        var currentlist = new List<ModifyRecord>();
                        // The row ID is read again from the data key, only to match this row
                        // against the session list.
                        var obj_gridview = Convert.ToInt32(gvAdhocAllowance.DataKeys[index].Values["ID"]);
                        if (IS_HIDE_WAGE == true && EPayrollSession.IsEnabledEntryInModifyPageWithHideWage)
                        {
                            // Matching is by ID alone, and only the first match is used. A new row
                            // with ID 0 matches any session record whose ID is 0.
                            currentlist = listonsession.FindAll(x => x.ID == obj_gridview);

                            if (currentlist.Count > 0)
                                status = true;
                        }
                        // When a session record matches, rate, amount, foreign amount and exchange
                        // rate are copied from it, and the row's text boxes are ignored for those
                        // four values.
                        if (IS_HIDE_WAGE == true && EPayrollSession.IsEnabledEntryInModifyPageWithHideWage && status)
                        {

                            obj.RATE = currentlist[0].RATE;
                            obj.AMT_EE = currentlist[0].AMT_EE;
                            obj.FAMOUNT_EE = currentlist[0].FAMOUNT_EE;
                            obj.EXCHANGE_RATE = currentlist[0].EXCHANGE_RATE;
                        }
                        else
                        {
                            obj.RATE = (txtRate.Text == string.Empty) ? 0 : Convert.ToDouble(txtRate.Text);
                            // In multi-currency mode AMT_EE comes from txtallowamount and
                            // FAMOUNT_EE from txtContractAmt. In single-currency mode both come
                            // from txtLocalAmount.
                            if (EPayrollSession.sMultiCurrency == "MULTI")
                                obj.AMT_EE = (txtAmount.Text == string.Empty) ? 0 : Convert.ToDouble(txtAmount.Text);
                            else
                                obj.AMT_EE = (txtContractAmt.Text == string.Empty) ? 0 : Convert.ToDouble(txtContractAmt.Text);
                            obj.FAMOUNT_EE = (txtContractAmt.Text == string.Empty) ? 0 : Convert.ToDouble(txtContractAmt.Text);
                            obj.EXCHANGE_RATE = (txtexchange.Text == string.Empty)
                                ? 0
                                : Convert.ToDouble(txtexchange.Text);
                        }
                        // For any code other than BASIC, a positive rate and a positive frequency
                        // replace the amount with their product, rounded through "{0:n2}" text.
                        // For example, rate 10.5 with frequency 3 gives "31.50", which is stored
                        // as 31.5. If either value is zero or negative, the entered amount is
                        // kept.
                        if (obj.PAYCODE != "BASIC")
                        {
                            if (obj.RATE > 0 && obj.FREQUENCY > 0)
                            {
                                obj.AMT_EE = obj.RATE * obj.FREQUENCY;
                                obj.AMT_EE = Convert.ToDouble(string.Format("{0:n2}", obj.FREQUENCY * obj.RATE,2));
                            }
                        }
                        else if (IsComputeBasic == CYCLE && obj.PAYCODE == "BASIC" && !chkIsAdjustBasic.Checked)
                        {
                            if (lv_reco_type != string.Empty && (lv_reco_type.Substring(0, 1) == "D" || lv_reco_type.Substring(0, 1) == "H"))
                            {
                                obj.AMT_EE = obj.RATE * obj.FREQUENCY;
                                obj.AMT_EE = Convert.ToDouble(string.Format("{0:n2}", obj.FREQUENCY * obj.RATE,2));
                                obj.TRANSTYPE = "WAGES";
                            }
                        }

                        // A saved row whose code has been cleared is flagged "delete". Its
                        // original amount and pay code are restored from the data keys so the
                        // record still identifies the entry being removed.
                        if (obj.PAYCODE == string.Empty && obj.ID > 0)
                        {
                            obj.ROW_SATE = "delete";
                            obj.AMT_EE = Convert.ToDouble(gvAdhocAllowance.DataKeys[index].Values["AMT_EE"]);
                            obj.PAYCODE = gvAdhocAllowance.DataKeys[index].Values["PAYCODE"].ToString();
                        }
                        // For Malaysia the adjust-basic tick is read from the Malaysian checkbox.
                        // The basic-salary lock check comes after it, so the lock always wins and
                        // forces "F".
                        if (obj.PAYCODE == "BASIC" && (EPayrollSession.Country == "MALAYSIA" ? chkIsAdjustBasicMy.Checked : chkIsAdjustBasic.Checked))
                        {
                            obj.ADJ_BASIC = "T";
                        }
                        if (EPayrollSession.IsLockBasicSalary)
                            obj.ADJ_BASIC = "F";
                        // In Malaysia, CP38 and CP39 amounts must be zero or negative. Throwing
                        // here sends the message to the catch block, which then returns null.
                        if ((obj.PAYCODE=="CP39"|| obj.PAYCODE=="CP38") && EPayrollSession.Country == "MALAYSIA" && obj.AMT_EE > 0)  
                                throw new Exception("Positive amount is not allowed for code CP38 and code CP39.");
                        // Except under the one customisation value compared here, any row whose
                        // IS_TAX trims to "99" must have an amount of zero or less. The error
                        // message names the pay code.
                        if (EPayrollSession.Customize_Company != "LORREVEX")
                        {
                            if (obj.IS_TAX.Trim() == "99" && obj.AMT_EE > 0)
                                throw new Exception("EA# 99 must be input as negative value. (" + obj.PAYCODE + ")");

                        }
                        obj.PERIOD = PERIOD;
                        obj.CYCLE = CYCLE;
                        // The employee number and trial mode come from the Malaysian drop-downs
                        // when the country is Malaysia, otherwise from the general ones. The other
                        // grids use the same rule.
                        obj.EMP_NO = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
                        obj.TRIAL_RUN = EPayrollSession.Country == "MALAYSIA" ? ddlTrialModeMy.SelectedValue : ddlTrialMode.SelectedValue;
                        obj.CURR_CODE = hfLocalCur.Value;
                        // TRANSTYPE is reset to "ALLOW" here, which overrides the "WAGES" set in
                        // the BASIC branch above. Only the check below decides whether a BASIC row
                        // ends up as "WAGES".
                        obj.TRANSTYPE = "ALLOW";
                        if (IsComputeBasic == CYCLE && obj.PAYCODE == "BASIC")
                        {
                            obj.TRANSTYPE = "WAGES";
                        }
                        list.Add(obj);
                    }
                }

                // The four grids below are read only when CYCLE is not "B". When it is "B", the
                // result holds allowance rows only.
                if (CYCLE != "B")
                {
                    if (gvNplAbsent.Rows.Count > 0)
                    {
                        // Each grid keeps its own running sum, and it is only added to when
                        // btnAddNewRow carries "addnew".
                        double sum = 0.0;
                        for (int i = 0; i < gvNplAbsent.Rows.Count; i++)
                        {
                            var txtFrequency = (TextBox)gvNplAbsent.Rows[i].FindControl("txtFrequency");
                            var lblTotalNpl = (Label)gvNplAbsent.Rows[i].FindControl("lblTotalNpl");
                            var lblRate = (Label)gvNplAbsent.Rows[i].FindControl("lblRate");
                            // Commas are stripped and the cleaned text is written back to the box
                            // before parsing, so "1,250" becomes "1250" both on the page and in
                            // FREQUENCY.
                            txtFrequency.Text = txtFrequency.Text.Replace(",", "");
                            var obj_gridview = Convert.ToInt32(gvNplAbsent.DataKeys[i].Values["ID"]);
                            if (IS_HIDE_WAGE == true && EPayrollSession.IsEnabledEntryInModifyPageWithHideWage)
                            {
                                // When a session record matches, that record is added with only
                                // its FREQUENCY updated from the box, and the rest of the row is
                                // skipped. Its total label is not rewritten and nothing is added
                                // to sum.
                                var currentlist = listonsession.FindAll(x => x.ID == obj_gridview);

                                if (currentlist.Count > 0)
                                {
                                    currentlist[0].FREQUENCY = (txtFrequency.Text == string.Empty) ? 0 : Convert.ToDouble(txtFrequency.Text);
                                    list.Add(currentlist[0]);
                                    continue;
                                }
                            }

                            obj = new ModifyRecord();

                            obj.ID = obj_gridview;
                            obj.NO = Convert.ToInt32(gvNplAbsent.DataKeys[i].Values["NO"]);
                            obj.PAYCODE = gvNplAbsent.DataKeys[i].Values["PAYCODE"]
                                .ToString();
                            obj.FREQUENCY = (txtFrequency.Text == string.Empty) ? 0 : Convert.ToDouble(txtFrequency.Text);
                            // AMT_EE takes the total label's value as it was before the add-new
                            // rewrite below. The rewrite changes only the page text, not
                            // obj.AMT_EE.
                            obj.AMT_EE = (lblTotalNpl.Text == string.Empty) ? 0 : Convert.ToDouble(lblTotalNpl.Text);
                            obj.RATE = (lblRate.Text == string.Empty) ? 0 : Convert.ToDouble(lblRate.Text);
                            obj.TRANSTYPE = gvNplAbsent.DataKeys[i].Values["TRANSTYPE"]
                                .ToString()
                                .Trim()
                                .ToUpper();
                            // In add-new mode the row total is shown as a negative product:
                            // frequency 2 at rate 50 shows "-100.00". The sum adds the positive
                            // 100, and the grid total is negated when it is written out.
                            if (btnAddNewRow.CommandArgument == "addnew")
                            {
                                lblTotalNpl.Text = string.Format("{0:n2}", obj.FREQUENCY * obj.RATE * -1,2);
                                sum += obj.FREQUENCY * obj.RATE;
                            }

                            obj.PERIOD = PERIOD;
                            obj.CYCLE = CYCLE;
                            obj.EMP_NO = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
                            obj.TRIAL_RUN = EPayrollSession.Country == "MALAYSIA" ? ddlTrialModeMy.SelectedValue : ddlTrialMode.SelectedValue;
                            obj.CURR_CODE = hfLocalCur.Value;
                            // For these grids, SCURR_CODE is the contract currency and both
                            // CURR_CODE and FCURR_CODE are the local currency.
                            obj.SCURR_CODE = hfContractCur.Value;
                            obj.FCURR_CODE = hfLocalCur.Value;
                            list.Add(obj);
                        }

                        if (btnAddNewRow.CommandArgument == "addnew")
                        {
                            txtTotalNplAbsent.Text = string.Format("{0:n2}", sum * -1,2);
                        }
                    }

                    // Overtime rows follow the same steps as the NPL/absent rows and also copy
                    // OT_TYPE and DESCR. Their row and grid totals stay positive, for example
                    // frequency 2 at rate 50 shows "100.00".
                    if (gvOverTime.Rows.Count > 0)
                    {
                        double sum = 0.0;
                        for (int i = 0; i < gvOverTime.Rows.Count; i++)
                        {
                            var txtFrequency = (TextBox)gvOverTime.Rows[i].FindControl("txtFrequency");
                            var lblTotalOT = (Label)gvOverTime.Rows[i].FindControl("lblTotalOT");
                            var lblRate = (Label)gvOverTime.Rows[i].FindControl("lblRate");
                            txtFrequency.Text = txtFrequency.Text.Replace(",", "");
                            var obj_gridview = Convert.ToInt32(gvOverTime.DataKeys[i].Values["ID"]);
                            if (IS_HIDE_WAGE == true && EPayrollSession.IsEnabledEntryInModifyPageWithHideWage)
                            {
                                var currentlist = listonsession.FindAll(x => x.ID == obj_gridview);

                                if (currentlist.Count > 0)
                                {
                                    currentlist[0].FREQUENCY = (txtFrequency.Text == string.Empty) ? 0 : Convert.ToDouble(txtFrequency.Text);
                                    list.Add(currentlist[0]);
                                    continue;
                                }
                            }
                            obj = new ModifyRecord();

                            obj.ID = obj_gridview;
                            obj.NO = Convert.ToInt32(gvOverTime.DataKeys[i].Values["NO"]);
                            obj.OT_TYPE = gvOverTime.DataKeys[i].Values["OT_TYPE"]
                                .ToString();
                            obj.DESCR =
                                gvOverTime.DataKeys[i].Values["DESCR"].ToString();
                            obj.PAYCODE = gvOverTime.DataKeys[i].Values["PAYCODE"]
                                .ToString();
                            obj.FREQUENCY = (txtFrequency.Text == string.Empty) ? 0 : Convert.ToDouble(txtFrequency.Text);
                            obj.AMT_EE = (lblTotalOT.Text == string.Empty) ? 0 : Convert.ToDouble(lblTotalOT.Text);
                            obj.RATE = (lblRate.Text == string.Empty) ? 0 : Convert.ToDouble(lblRate.Text);
                            obj.TRANSTYPE = gvOverTime.DataKeys[i].Values["TRANSTYPE"]
                                .ToString()
                                .Trim()
                                .ToUpper();
                            if (btnAddNewRow.CommandArgument == "addnew")
                            {
                                lblTotalOT.Text = string.Format("{0:n2}", obj.FREQUENCY * obj.RATE,2);
                                sum += obj.FREQUENCY * obj.RATE;
                            }                            obj.PERIOD = PERIOD;
                            obj.CYCLE = CYCLE;
                            obj.EMP_NO = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
                            obj.TRIAL_RUN = EPayrollSession.Country == "MALAYSIA" ? ddlTrialModeMy.SelectedValue : ddlTrialMode.SelectedValue;
                            obj.CURR_CODE = hfLocalCur.Value;
                            obj.SCURR_CODE = hfContractCur.Value;
                            obj.FCURR_CODE = hfLocalCur.Value;
                            list.Add(obj);
                        }

                        if (btnAddNewRow.CommandArgument == "addnew")
                        {
                            txtTotalOverTime.Text = string.Format("{0:n2}", sum,2);
                        }
                    }

                    // Rest-day rows follow the same steps, with positive totals.
                    if (gvRestDay.Rows.Count > 0)
                    {
                        double sum = 0.0;
                        for (int i = 0; i < gvRestDay.Rows.Count; i++)
                        {
                            var txtFrequency = (TextBox)gvRestDay.Rows[i].FindControl("txtFrequency");
                            var lblTotalRd = (Label)gvRestDay.Rows[i].FindControl("lblTotalRd");
                            var lblRate = (Label)gvRestDay.Rows[i].FindControl("lblRate");
                            txtFrequency.Text = txtFrequency.Text.Replace(",", "");
                            var obj_gridview = Convert.ToInt32(gvRestDay.DataKeys[i].Values["ID"]);
                            if (IS_HIDE_WAGE == true && EPayrollSession.IsEnabledEntryInModifyPageWithHideWage)
                            {
                                var currentlist = listonsession.FindAll(x => x.ID == obj_gridview);

                                if (currentlist.Count > 0)
                                {
                                    currentlist[0].FREQUENCY = (txtFrequency.Text == string.Empty) ? 0 : Convert.ToDouble(txtFrequency.Text);
                                    list.Add(currentlist[0]);
                                    continue;
                                }
                            }
                            obj = new ModifyRecord();

                            obj.ID = obj_gridview;
                            obj.NO = Convert.ToInt32(gvRestDay.DataKeys[i].Values["NO"]);
                            obj.PAYCODE = gvRestDay.DataKeys[i].Values["PAYCODE"]
                                .ToString();
                            obj.FREQUENCY = (txtFrequency.Text == string.Empty) ? 0 : Convert.ToDouble(txtFrequency.Text);
                            obj.AMT_EE = (lblTotalRd.Text == string.Empty) ? 0 : Convert.ToDouble(lblTotalRd.Text);
                            obj.RATE = (lblRate.Text == string.Empty) ? 0 : Convert.ToDouble(lblRate.Text);
                            obj.TRANSTYPE = gvRestDay.DataKeys[i].Values["TRANSTYPE"]
                                .ToString()
                                .Trim()
                                .ToUpper();
                            if (btnAddNewRow.CommandArgument == "addnew")
                            {
                                lblTotalRd.Text = string.Format("{0:n2}", obj.FREQUENCY * obj.RATE,2);
                                sum += obj.FREQUENCY * obj.RATE;
                            }
                            // For the one customisation value compared here, the rate is rounded
                            // to two places only after the total label and the sum have used the
                            // unrounded rate. Away-from-zero rounding turns 2.125 into 2.13.
                            if (EPayrollSession.Customize_Company == "TPL")
                            {
                                obj.RATE = Math.Round(Convert.ToDouble(obj.RATE), 2, System.MidpointRounding.AwayFromZero);
                            }

                            obj.PERIOD = PERIOD;
                            obj.CYCLE = CYCLE;
                            obj.EMP_NO = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
                            obj.TRIAL_RUN = EPayrollSession.Country == "MALAYSIA" ? ddlTrialModeMy.SelectedValue : ddlTrialMode.SelectedValue;
                            obj.CURR_CODE = hfLocalCur.Value;
                            obj.SCURR_CODE = hfContractCur.Value;
                            obj.FCURR_CODE = hfLocalCur.Value;
                            list.Add(obj);
                        }

                        if (btnAddNewRow.CommandArgument == "addnew")
                        {
                            txtTotalRestDay.Text = string.Format("{0:n2}", sum,2);
                        }
                    }

                    // Shift rows follow the same steps with positive totals. The ID is assigned
                    // again from the data key rather than from obj_gridview, but the value is the
                    // same.
                    if (gvShift.Rows.Count > 0)
                    {
                        double sum = 0.0;
                        for (int i = 0; i < gvShift.Rows.Count; i++)
                        {
                            var txtFrequency = (TextBox)gvShift.Rows[i].FindControl("txtFrequency");
                            var lblTotalSF = (Label)gvShift.Rows[i].FindControl("lblTotalSF");
                            var lblRate = (Label)gvShift.Rows[i].FindControl("lblRate");
                            txtFrequency.Text = txtFrequency.Text.Replace(",", "");

                            var obj_gridview = Convert.ToInt32(gvShift.DataKeys[i].Values["ID"]);
                            if (IS_HIDE_WAGE == true && EPayrollSession.IsEnabledEntryInModifyPageWithHideWage)
                            {
                                var currentlist = listonsession.FindAll(x => x.ID == obj_gridview);

                                if (currentlist.Count > 0)
                                {
                                    currentlist[0].FREQUENCY = (txtFrequency.Text == string.Empty) ? 0 : Convert.ToDouble(txtFrequency.Text);
                                    list.Add(currentlist[0]);
                                    continue;
                                }
                            }
                            obj = new ModifyRecord();
                            obj.ID = Convert.ToInt32(gvShift.DataKeys[i].Values["ID"]);
                            obj.NO = Convert.ToInt32(gvShift.DataKeys[i].Values["NO"]);
                            obj.PAYCODE = gvShift.DataKeys[i].Values["PAYCODE"].ToString();
                            obj.FREQUENCY = (txtFrequency.Text == string.Empty) ? 0 : Convert.ToDouble(txtFrequency.Text);
                            obj.AMT_EE = (lblTotalSF.Text == string.Empty) ? 0 : Convert.ToDouble(lblTotalSF.Text);
                            obj.RATE = (lblRate.Text == string.Empty) ? 0 : Convert.ToDouble(lblRate.Text);
                            obj.TRANSTYPE = gvShift.DataKeys[i].Values["TRANSTYPE"].ToString()
                                .Trim()
                                .ToUpper();
                            if (btnAddNewRow.CommandArgument == "addnew")
                            {
                                lblTotalSF.Text = string.Format("{0:n2}", obj.FREQUENCY * obj.RATE,2);
                                sum += obj.FREQUENCY * obj.RATE;
                            }

                            obj.PERIOD = PERIOD;
                            obj.CYCLE = CYCLE;
                            obj.EMP_NO = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
                            obj.TRIAL_RUN = EPayrollSession.Country == "MALAYSIA" ? ddlTrialModeMy.SelectedValue : ddlTrialMode.SelectedValue;
                            obj.CURR_CODE = hfLocalCur.Value;
                            obj.SCURR_CODE = hfContractCur.Value;
                            obj.FCURR_CODE = hfLocalCur.Value;
                            list.Add(obj);
                        }

                        if (btnAddNewRow.CommandArgument == "addnew")
                        {
                            txtTotalShift.Text = string.Format("{0:n2}", sum,2);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure the add-new state is cleared, the exception message is shown in
                // an error box, and the method returns null instead of a partial list.
                btnAddNewRow.CommandArgument = "";
                this.MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
                list = null;
            }

            // When no grid has rows, the result is an empty list, not null.
            return list;
        }
    }
}
