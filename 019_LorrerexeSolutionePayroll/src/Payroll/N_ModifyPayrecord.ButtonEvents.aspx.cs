/*
 * Handles the postbacks of the modify-payroll-record page: saving edited ad-hoc allowance rows,
 * recalculating, adding a blank grid row, loading an employee, opening the bank page and changing
 * the fund. Save, recalculate and the flagged change-fund path follow one sequence: check
 * RestrictedUser, send records to the pay engine service, open a connection and transaction and
 * give them to RunObj, note the last PROCESS log ID, run the country payroll routine, collect new
 * log messages, and close the connection. EPayrollSession.Country decides throughout whether the
 * Malaysia controls or the other set of controls are read. Save, recalculate, cancel, load and
 * trial-mode change rebuild the grid through LoadModifyPayRecordByEmpNo.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.Web.Misc;
using Lorrerex.eSolution.ePayroll.SingaporePayEngineService;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_ModifyPayrecord : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        #region Button Events

        /// <summary>
        /// Stops at the first failed check with a message box and saves nothing. Otherwise it saves
        /// the grid through the pay engine service and reruns the country payroll routine in save
        /// mode. Every exception thrown inside, including the rethrown service error, ends in the
        /// outer catch, which shows its message as an error box.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                #region //011219 - Check user right
                
                // When RestrictedUser returns false the handler returns before any validation or
                // write.
                if (!this.RestrictedUser()) return;

                #endregion

                #region // Validate hired date
                
                // Malaysia reads its own hire-date box and every other country reads txtHireDate;
                // an empty date skips the check.
                string strHiredDate = EPayrollSession.Country == "MALAYSIA" ? txtHireDateMy.Text : txtHireDate.Text;
                if (strHiredDate != string.Empty)
                {
                    DateTime dTineMonthLastDate = new DateTime();
                    // Convert.ToDateTime uses the current culture; text that does not parse throws
                    // into the outer catch and is shown as an error.
                    DateTime dHiredDate = Convert.ToDateTime(strHiredDate);

                    
                    if(EPayrollSession.Country == "MALAYSIA")
                    {
                        // The period value must be a yyyyMM string for ParseExact to accept it
                        // with "01" appended. For February of a leap year, the first of the month
                        // plus one month minus one day gives the 29th, the last day of the period
                        // month.
                        DateTime dPeriod = DateTime.ParseExact(ddlPeriod1My.SelectedValue + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                        dPeriod = dPeriod.AddMonths(1);
                        dTineMonthLastDate = dPeriod.AddDays(-1);
                    }
                    else
                    {
                        DateTime dPeriod = DateTime.ParseExact((ddlPeriod1.SelectedValue) + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                        dPeriod = dPeriod.AddMonths(1);
                        dTineMonthLastDate = dPeriod.AddDays(-1);
                    }


                    // The comparison is strictly greater, so a hire date on the last day of the
                    // period month passes and any later date is rejected.
                    if (dHiredDate > dTineMonthLastDate)
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Invalid Hired Date. Please check." + "<br>" + "Payroll NOT successfully saved.", false, null);
                        return;
                    }
                }

                #endregion

                // Row checks only run when the ad-hoc grid has rows; an empty grid goes straight
                // to the save.
                if (gvAdhocAllowance.Rows.Count > 0)
                {
                    #region // validate code 
                    
                    string strMessageAdhocNegativeAmount = string.Empty;

                    //090714: validation rate at page 
                    string sRateMissingPayCode = "";
                    // Starts at 1 because it numbers the pay codes listed in the message.
                    int iRateMissingCount = 1;
                    string DeleteID = "";
                    int Del_Count = 0;
                    for (int l = 0; l < gvAdhocAllowance.Rows.Count; l++)
                    {
                        TextBox txtAllowAmount = null;

                        TextBox txtRate = (TextBox)gvAdhocAllowance.Rows[l].FindControl("txtRate");
                        TextBox txtFrequency = (TextBox)gvAdhocAllowance.Rows[l].FindControl("txtFrequency");
                        string strPaycode = gvAdhocAllowance.DataKeys[l].Values["PAYCODE"].ToString();
                        HiddenField hfIsDeduction = (HiddenField)gvAdhocAllowance.Rows[l].FindControl("hfIsDeduction");
                        DeleteID = gvAdhocAllowance.DataKeys[l].Values["ID"].ToString();
                        // The amount checked comes from txtallowamount in multi-currency mode and
                        // from txtLocalAmount otherwise.
                        switch (EPayrollSession.sMultiCurrency)
                        {
                            case "MULTI":
                                txtAllowAmount = (TextBox)gvAdhocAllowance.Rows[l].FindControl("txtallowamount");
                                break;
                            default:
                                txtAllowAmount = (TextBox)gvAdhocAllowance.Rows[l].FindControl("txtLocalAmount");
                                break;

                        }
                        // hidden_input_autoId holds the ID of the row flagged as deleted, and that
                        // row is left out. A non-numeric value makes Convert.ToInt32 throw into
                        // the outer catch.
                        if (hidden_input_autoId.Value != string.Empty && Convert.ToInt32(hidden_input_autoId.Value) > 0 && hidden_input_autoId.Value.Trim() == DeleteID.Trim())
                        {
                            continue; // skip if it is deleted record
                        }
                        else
                        {
                            if (txtRate.Text.Contains(sHideWageChar) == false)
                            {
                                if (txtFrequency.Text.Contains(sHideWageChar) == false)
                                {
                                    if (txtAllowAmount.Text.Contains(sHideWageChar) == false)
                                    {
                                        double dRate = (txtRate.Text == string.Empty) ? 0 : Convert.ToDouble(txtRate.Text);
                                        double dFrequency = (txtFrequency.Text == string.Empty) ? 0 : Convert.ToDouble(txtFrequency.Text);
                                        double dAllowAmount = (txtAllowAmount.Text == string.Empty) ? 0 : Convert.ToDouble(txtAllowAmount.Text);

                                        // Deduction rows must carry negative values: a rate of 5
                                        // or an amount of 100 adds a line, while -100 or 0 passes.
                                        // This test runs before the pay-code checks, so it also
                                        // covers codes starting with & or %.
                                        if (hfIsDeduction.Value == "T")
                                        {
                                            if ((dRate > 0) || (dAllowAmount > 0))
                                                strMessageAdhocNegativeAmount += "Code [" + strPaycode + "] is a deduction code. Please key in negative amount.\r\n";
                                        }
                                        // A blank pay code ends the whole loop, not just this row,
                                        // so later rows get neither the rate check nor the
                                        // deduction check.
                                        if (strPaycode.Trim() == string.Empty)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            // Codes beginning with & or % are exempt from the rate
                                            // check; the blank test above guarantees at least one
                                            // character here.
                                            if (strPaycode.Substring(0, 1) == "&" || strPaycode.Substring(0, 1) == "%")
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                // Frequency 2 with rate 0 on any code except BASIC
                                                // adds an entry such as "1 : Allowance Code [X]" and
                                                // moves the counter to 2.
                                                if ((dFrequency != 0) && (dRate == 0) && (strPaycode != "BASIC"))
                                                {
                                                    sRateMissingPayCode += iRateMissingCount.ToString() + " : Allowance Code [" + strPaycode + "]" + "<br>";
                                                    iRateMissingCount++;
                                                }

                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }

                    // Missing-rate problems are shown first; deduction-sign problems appear only
                    // when there are no rate problems, so fixing both can take two attempts.
                    if (sRateMissingPayCode != string.Empty)
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Rate field cannot be zero if found frequency has value.<br>Please check following allowance code.<br>" + sRateMissingPayCode, 600, false);
                        return;
                    }
                    else if (strMessageAdhocNegativeAmount != string.Empty)
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, strMessageAdhocNegativeAmount, 600, false);
                        return;
                    }


                    #endregion

                    // Multi-currency mode runs a second pass that requires a currency code and a
                    // non-zero exchange rate on each remaining row.
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        #region Validation Multicurrency //20150122 - validation currency shouldn't be empty
                        TextBox txtallowexchange; string strPaycode; TextBox txtTransactCur;
                        string strExchange = string.Empty; string strTranCurr = string.Empty;

                        for (int l = 0; l < gvAdhocAllowance.Rows.Count; l++)
                        {
                            txtallowexchange = (TextBox)gvAdhocAllowance.Rows[l].FindControl("txtallowexchange");
                            txtTransactCur = (TextBox)gvAdhocAllowance.Rows[l].FindControl("txtTransactCur");
                            strPaycode = gvAdhocAllowance.DataKeys[l].Values["PAYCODE"].ToString();
                            DeleteID = gvAdhocAllowance.DataKeys[l].Values["ID"].ToString();

                            // The delete-status value is read from the posted form by row index. A
                            // row whose field is absent or empty is not checked for currency or
                            // exchange rate.
                            string hdIsDel = "hdnDeleteStatus_" + l.ToString(); //hidden delete
                            string s = Request.Form[hdIsDel];
                            if (hidden_input_autoId.Value != string.Empty && Convert.ToInt32(hidden_input_autoId.Value) > 0 && hidden_input_autoId.Value.Trim() == DeleteID.Trim())
                            {
                                continue; // skip if it is deleted record
                            }

                            if (strPaycode.Trim() != "")
                            {
                                if (!string.IsNullOrEmpty(s))
                                {
                                    if (txtTransactCur.Text.Trim() == string.Empty)
                                    {
                                        strTranCurr = strTranCurr + "Currency code cannot be blank for pay code [" + strPaycode + "]";

                                        // A <br> follows each message unless this is the last grid
                                        // row, which keeps messages on separate lines.
                                        if (strTranCurr != string.Empty && l < (gvAdhocAllowance.Rows.Count - 1))
                                            strTranCurr += "<br>";
                                    }

                                    // Blank is tested first, so Convert.ToDecimal only sees
                                    // non-empty text; text that is not a decimal throws into the
                                    // outer catch.
                                    if ((txtallowexchange.Text == "") || (Convert.ToDecimal(txtallowexchange.Text) == 0))
                                    {
                                        strExchange = strExchange + "Exchange rate is required to set for pay code [" + strPaycode + "]";

                                        if (strExchange != string.Empty && l < (gvAdhocAllowance.Rows.Count - 1))
                                            strExchange = strExchange + "<br>";
                                    }
                                }
                            }
                        }

                        // Currency messages come first, followed by a dashed divider and the
                        // exchange messages; with no currency messages the exchange messages are
                        // shown alone.
                        if (strTranCurr != string.Empty)
                            strTranCurr = strTranCurr
                            + "---------------------------------------------<br>" + strExchange;
                        else if (strExchange != string.Empty)
                            strTranCurr = strExchange;

                        if (strTranCurr != string.Empty)
                        {
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, strTranCurr, 500, false);
                            return;
                        }

                        #endregion
                    }
                }
                
                Library Lib = new Library();

                string sMessage = "Saved Successfully.<br>";
                // Clears the addnew marker that btnAddNewRow_Click sets.
                btnAddNewRow.CommandArgument = "";

                #region New code - Calling service

                SingaporePayEngineBALClient SingaporePayEngineBALProxy = new SingaporePayEngineBALClient();

                List<ModifyRecord> lstModifyRecord = new List<ModifyRecord>();
                // A null result from ReadGridViewControl ends the save without a message. Flags
                // for the whole save are carried on the first record only.
                lstModifyRecord = ReadGridViewControl();
                if (lstModifyRecord == null)
                    return;

                // True only while hfIsRecalculate still holds the T set by btnReCalculate_Click.
                lstModifyRecord[0].IS_RECALCULATE = hfIsRecalculate.Value == "T";

                lstModifyRecord[0].IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency == "MULTI";
                
                // An empty batch code is written back as DEFAULT, so the hidden field keeps that
                // value on later postbacks.
                if (hfBatchCode.Value == string.Empty)
                    hfBatchCode.Value = "DEFAULT";

                lstModifyRecord[0].BATCH_GROUP = hfBatchCode.Value;
                
                // CPF Reference IP 2
                lstModifyRecord[0].CPFREFERENCE = hfCpfReference.Value;


                // Change Fund flag
                lstModifyRecord[0].CHANGE_FUND = IsHasChangeFundCode.Value == "T";

                // accesstoken goes to the service with the records and carries the current
                // country.
                accesstoken.Country = EPayrollSession.Country;
                
                // Reset after its value was copied into the record, so the next save sends false
                // unless the page sets the flag again.
                IsHasChangeFundCode.Value = "F";
                try
                {
                    #region Modified Service Code
                    // When bModifyPayrollEngine is "1" the service save is skipped, and for
                    // Singapore the records go to SingaporePayrollMain instead.
                    if (bModifyPayrollEngine != "1")
                        SingaporePayEngineBALProxy.SaveModifyPayRecord(lstModifyRecord, accesstoken);
                    #endregion
                }
                catch (Exception ex)
                {
                    throw ex;
                }


                /////////09122013 - function for recalc if wage amount has changed.
                if (bModifyPayrollEngine != "1")
                {
                    // The connection and transaction are opened here only when the service did the
                    // save; otherwise RunObj is given whatever CONNECTIONS and TRANSACTIONS hold.
                    base.OpenDB();
                    this.NewConnection(true);
                }

                // RunObj is reused if it exists, and both it and its DB object are pointed at the
                // same connection and transaction, so the log reads below run on them.
                RunObj = ((RunObj == null) ? new PayrollRunAdapter() : RunObj);
                RunObj.CONNECTIONS = CONNECTIONS;
                RunObj.TRANSACTIONS = TRANSACTIONS;
                RunObj.DB.dbConn = CONNECTIONS;
                RunObj.DB.dbTrans = TRANSACTIONS;
                RunObj.DB.TRANSACTIONS = TRANSACTIONS;

                // The highest PROCESS log ID for this period and cycle is read before the payroll
                // routine runs; a higher ID afterward means the routine wrote new messages.
                int ilogid = RunObj.GetLastMessageLogID(true, "PROCESS", PERIOD, CYCLE);
                // Set from the selected employee before the country routine runs.
                EMP_CODE = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;

                string sShowMessage = string.Empty;

                // Only Singapore, Indonesia and Malaysia run a routine; any other country value
                // runs none.
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    if (bModifyPayrollEngine != "1")
                        SingaporePayrollMain("save", ref sShowMessage, null);
                    else
                        SingaporePayrollMain("save", ref sShowMessage, lstModifyRecord);
                }

                if (EPayrollSession.Country == "INDONESIA")
                {
                    IndonesiaPayrollMain("save");
                }

                if (EPayrollSession.Country == "MALAYSIA")
                {
                    MalaysiaPayrollMain("save");
                }



                
                int iEndlogid = RunObj.GetLastMessageLogID(true, "PROCESS", PERIOD, CYCLE);
  
                // Each MSG read from ilogid onward is joined with "; ", so rows "A" and "B" give
                // "A; B; ". An empty or null MSG still adds "; ".
                if (iEndlogid > ilogid)
                {
                    var dt = RunObj.GetMessageLog(PERIOD, CYCLE, "PROCESS", ilogid, true);
                    string sMsg = string.Empty;
                    string sMsgLine = string.Empty;
                    for (int i = 0; dt != null && i < dt.Rows.Count; i++)
                    {
                        sMsgLine = dt.Rows[i]["MSG"] != null && !string.IsNullOrEmpty(dt.Rows[i]["MSG"].ToString()) ? dt.Rows[i]["MSG"].ToString() : "";
                        sMsg += sMsgLine + "; ";
                    }

                    if (!string.IsNullOrEmpty(sMsg))
                        sMessage += (sMsg + "<br>");
                }

                // Closed only when this handler opened it, under the same condition as above.
                if (bModifyPayrollEngine != "1")
                {
                    this.EndConnection();
                    base.CloseDB();
                }


                #endregion

                // The grid is rebuilt from stored data before the message box is shown, and the
                // deleted-row ID is cleared so it does not carry into the next postback.
                LoadModifyPayRecordByEmpNo();

                hidden_input_autoId.Value = "";

                // When isSaveDirty is set, the failure message wins over any warning, even though
                // the service save has already run.
                if (Page.IsValid)
                {
                    if (isSaveDirty)
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Modify Payroll calculation fail.<hr />Please reload the page and save again.", false, null);
                    else if (sShowMessage != string.Empty)
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, sMessage + "<hr />" + sShowMessage, false, null);
                    else
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, sMessage, false, null);
                }

                // Clearing the flag means the next save sends IS_RECALCULATE as false.
                hfIsRecalculate.Value = string.Empty;

            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, ex.Message, false, null);
            }
        }
        /// <summary>
        /// Clears the recalculated flag, reloads the employee list and current record, and hides
        /// the ad-hoc header that does not match the currency mode; multi-currency mode also
        /// rebinds the currency popup.
        /// </summary>
        protected void ddlTrialMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            hfIsRecalculate.Value = "";
            GetAllProcessedEmployee();
            LoadModifyPayRecordByEmpNo();

            //20150122 - bind currency code
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                CurrencyCodeBindingPopup();
                divSingleCurrencyAdHocHeader.Visible = false;
            }
            else
            {
                divMultiCurrencyAdHocHeader.Visible = false;
            }
        }
        /// <summary>
        /// Drops unsaved grid edits by clearing the recalculated flag and reloading the stored
        /// record.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            hfIsRecalculate.Value = "";
            LoadModifyPayRecordByEmpNo();
        }
        /// <summary>
        /// Fetches the stored record first, saves the grid with PAGE_NAME RECAL, reruns the country
        /// routine in recalc mode and reloads the page. It then sends the fetched record set back
        /// to the service with row state reset_original and sets hfIsRecalculate to T, which the
        /// next save passes as IS_RECALCULATE.
        /// </summary>
        protected void btnReCalculate_Click(object sender, EventArgs e)
        {
            #region //011219 - Check user right

            if (!this.RestrictedUser()) return;

            #endregion
            #region // Validate hired date
            
            // Applies the same hired-date rule as the save: the hire date may not fall after the
            // last day of the selected period month.
            string strHiredDate = EPayrollSession.Country == "MALAYSIA" ? txtHireDateMy.Text : txtHireDate.Text;
            if (strHiredDate != string.Empty)
            {
                DateTime dTineMonthLastDate = new DateTime();
                DateTime dHiredDate = Convert.ToDateTime(strHiredDate);
                
                if(EPayrollSession.Country == "MALAYSIA")
                {                   
                    DateTime dPeriod = DateTime.ParseExact(ddlPeriod1My.SelectedValue + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                    dPeriod = dPeriod.AddMonths(1);
                    dTineMonthLastDate = dPeriod.AddDays(-1);
                }
                else
                {
                    DateTime dPeriod = DateTime.ParseExact((ddlPeriod1.SelectedValue) + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                    dPeriod = dPeriod.AddMonths(1);
                    dTineMonthLastDate = dPeriod.AddDays(-1);
                }

                if (dHiredDate > dTineMonthLastDate)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Invalid Hired Date. Please check." + "<br>" + "Payroll NOT successfully saved.", false, null);
                    return;
                }
            }
            #endregion
            try
            {
                SingaporePayEngineBALClient SingaporePayEngineBALProxy = new SingaporePayEngineBALClient();
                ModifyRecord modifyRecord = new ModifyRecord();
                EmployeeQueryItem employeeQueryItem = new EmployeeQueryItem();
                // The query names employee, period and cycle from the country's controls, with row
                // state reset_original.
                employeeQueryItem.Cycle = EPayrollSession.Country == "MALAYSIA" ? txtPeriod2My.Text : txtPeriod2.Text; //20150629 - malaysia cycle issue
                employeeQueryItem.RowState = "reset_original";
                employeeQueryItem.Country = EPayrollSession.Country;
                employeeQueryItem.EmpNo = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
                employeeQueryItem.Period = EPayrollSession.Country == "MALAYSIA" ? ddlPeriod1My.SelectedValue : ddlPeriod1.SelectedValue;
                List<ModifyRecord> lstModifyRecordReset = new List<ModifyRecord>();

                // This fetch runs before the grid is saved below, so it returns the record as
                // stored when the recalculation began.
                lstModifyRecordReset = SingaporePayEngineBALProxy.LoadModifyPayRecordDataByEmpNoAndPeriodAndCycle(employeeQueryItem, accesstoken);

                modifyRecord = null;

                Library Lib = new Library();
                btnAddNewRow.CommandArgument = "";
                
                #region New Code
                List<ModifyRecord> lstModifyRecord = new List<ModifyRecord>();
                lstModifyRecord = this.ReadGridViewControl();
                // PAGE_NAME RECAL on the first record marks this save as coming from
                // recalculation.
                lstModifyRecord[0].PAGE_NAME = "RECAL";
                
                if (hfBatchCode.Value == string.Empty)
                    hfBatchCode.Value = "DEFAULT";

                // An empty batch code becomes DEFAULT, as in the save.
                lstModifyRecord[0].BATCH_GROUP = hfBatchCode.Value;

                
                try
                {
                    SingaporePayEngineBALProxy.SaveModifyPayRecord(lstModifyRecord, accesstoken);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            
                // Unlike the save, the connection is opened without checking bModifyPayrollEngine.
                base.OpenDB();
                this.NewConnection(true);

                RunObj = ((RunObj == null) ? new PayrollRunAdapter() : RunObj);
                RunObj.CONNECTIONS = CONNECTIONS;
                RunObj.TRANSACTIONS = TRANSACTIONS;
                RunObj.DB.dbConn = CONNECTIONS;
                RunObj.DB.dbTrans = TRANSACTIONS;
                RunObj.DB.TRANSACTIONS = TRANSACTIONS;

                int ilogid = RunObj.GetLastMessageLogID(true, "PROCESS", PERIOD, CYCLE);
                EMP_CODE = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;

                string sShowMessage = string.Empty;

                if (EPayrollSession.Country == "SINGAPORE")
                {
                    // Singapore warnings collected in sShowMessage are shown only after the reset
                    // save below succeeds.
                    SingaporePayrollMain("recalc", ref sShowMessage, null);
                }

                if (EPayrollSession.Country == "INDONESIA")
                {
                    IndonesiaPayrollMain("recalc");
                }

                if (EPayrollSession.Country == "MALAYSIA")
                {
                    MalaysiaPayrollMain("relcalc");
                }



                int iEndlogid = RunObj.GetLastMessageLogID(true, "PROCESS", PERIOD, CYCLE);

                if (iEndlogid > ilogid)
                {
                    var dt = RunObj.GetMessageLog(PERIOD, CYCLE, "PROCESS", ilogid, true);
                    string sMsg = string.Empty;
                    string sMsgLine = string.Empty;
                    for (int i = 0; dt != null && i < dt.Rows.Count; i++)
                    {
                        sMsgLine = dt.Rows[i]["MSG"] != null && !string.IsNullOrEmpty(dt.Rows[i]["MSG"].ToString()) ? dt.Rows[i]["MSG"].ToString() : "";
                        sMsg += sMsgLine + "; ";
                    }
                }

                this.EndConnection();
                base.CloseDB();
                LoadModifyPayRecordByEmpNo();
                
                // A new client is created for the reset save after the reload, and it is closed at
                // the end of this block.
                SingaporePayEngineBALProxy = new SingaporePayEngineBALClient();
                
                // Marks the record with the deleted-row ID as delete in lstModifyRecord;
                // SingleOrDefault throws if two records share that ID.
                if (hidden_input_autoId.Value != string.Empty && Convert.ToInt32(hidden_input_autoId.Value) > 0)
                {
                    ModifyRecord modifyrecord = lstModifyRecord.SingleOrDefault(x => x.ID == Convert.ToInt32(hidden_input_autoId.Value));
                    if (modifyrecord != null)
                        modifyrecord.ROW_SATE = "delete";
                }

                // Set before the reset save. Cancel, load, trial-mode change, bank and change fund
                // clear it again.
                hfIsRecalculate.Value = "T";
                try
                {

                    // Flags go on the first record of the fetched set. Employee, period and cycle
                    // are rewritten from the current controls so the reset targets the record just
                    // recalculated.
                    lstModifyRecordReset[0].PAGE_NAME = "RECAL";
                    lstModifyRecordReset[0].ROW_SATE = "reset_original";
                    lstModifyRecordReset[0].EMP_NO = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
                    lstModifyRecordReset[0].PERIOD = EPayrollSession.Country == "MALAYSIA" ? ddlPeriod1My.SelectedValue : ddlPeriod1.SelectedValue;
                    lstModifyRecordReset[0].CYCLE = EPayrollSession.Country == "MALAYSIA" ? txtPeriod2My.Text : txtPeriod2.Text;
                    SingaporePayEngineBALProxy.SaveModifyPayRecord(lstModifyRecordReset, accesstoken);

                    // A failure in the reset save shows its own error from the inner catch instead
                    // of these warnings.
                    if (sShowMessage != string.Empty)
                    {

                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, sShowMessage, false, null);
                    }

                }
                catch (Exception ex)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, ex.Message, false, null);
                }

                SingaporePayEngineBALProxy.Close();
                lstModifyRecord = null;
                employeeQueryItem = null;
                lstModifyRecordReset = null;
                #endregion

            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, ex.Message, false, null);
            }
        }
        /// <summary>
        /// Reads the grid, appends an empty record with blank currency codes and zero exchange
        /// rate, filters the list to the rows the ad-hoc grid shows, rebinds it and reapplies
        /// per-row display settings. Nothing is saved; the addnew argument stays until a save or
        /// recalculation clears it.
        /// </summary>
        protected void btnAddNewRow_Click(object sender, EventArgs e)
        {
            btnAddNewRow.CommandArgument = "addnew";
            
            List<ModifyRecord> lstModifyRecord = new List<ModifyRecord>();
            List<ModifyRecord> lstResult = new List<ModifyRecord>();
            lstModifyRecord = ReadGridViewControl();
            ModifyRecord mr = new ModifyRecord();
            mr.SCURR_CODE = "";
            mr.FCURR_CODE = "";
            mr.EXCHANGE_RATE = 0;


            lstModifyRecord.Add(mr);

            //Lock WAPA Fields for payweely and service language country payroll
            if (IsComputeBasic == CYCLE && CYCLE != "E")
            {
                // Find returns null when there is no wages or BASIC row, and then nothing is added
                // to the list.
                ModifyRecord mrBasic = lstModifyRecord.Find(x => x.TRANSTYPE == "WAGES" || x.PAYCODE == "BASIC");
                if (mrBasic != null)
                    lstResult.Add(mrBasic);
                // Allowance rows and rows with an empty TRANSTYPE are added after the wages row.
                List<ModifyRecord> tmpList = lstModifyRecord.FindAll(x => x.TRANSTYPE == "ALLOW" || x.TRANSTYPE == "");

                if (tmpList != null && tmpList.Count > 0)
                {
                    for (int i = 0; i < tmpList.Count; i++)
                    {
                        lstResult.Add(tmpList[i]);
                    }
                }
            }
            else
            {
                // Outside the weekly-basic case only allowance rows and rows with an empty
                // TRANSTYPE are shown.
                lstResult = lstModifyRecord.FindAll(x => x.TRANSTYPE == "ALLOW" || x.TRANSTYPE == "");
            }

            // Rows with an empty ALLOW_DESC are removed by walking backward, so RemoveAt does not
            // shift unvisited indices. Starting at Count - 2 always keeps the last row: with five
            // rows, indices 3 down to 0 are checked and index 4 stays.
            for (int l = lstResult.Count - 2; l >= 0; l--)
            {
                if (lstResult[l].ALLOW_DESC == String.Empty )
                    lstResult.RemoveAt(l);
            }
            gvAdhocAllowance.DataSource = lstResult;
            gvAdhocAllowance.DataBind();

            for (int l = 0; l < gvAdhocAllowance.Rows.Count; l++)
            {
                TextBox txtContractAmt = (TextBox)gvAdhocAllowance.Rows[l].FindControl("txtContractAmt");
                TextBox txtLocalAmount = (TextBox)gvAdhocAllowance.Rows[l].FindControl("txtLocalAmount");
                TextBox txtTransCur = (TextBox)gvAdhocAllowance.Rows[l].FindControl("txtTransactCur");
                TextBox txtAllowExchange = (TextBox)gvAdhocAllowance.Rows[l].FindControl("txtallowexchange");
                TextBox txtCode = (TextBox)gvAdhocAllowance.Rows[l].FindControl("txtCode");
                string ID = gvAdhocAllowance.DataKeys[l].Values["ID"].ToString();

                // Both amount boxes are hidden first, then only the one for the currency mode is
                // shown: contract amount in multi-currency mode, local amount otherwise.
                txtContractAmt.Visible = false;
                txtLocalAmount.Visible = false;

                switch (EPayrollSession.sMultiCurrency)
                {
                    case "MULTI":
                        txtContractAmt.Visible = true;
                        break;
                    default:
                        txtLocalAmount.Visible = true;
                        break;

                }

                // customized company: default exchange rate and contract currency for new rows
                if (EPayrollSession.Customize_Company == "YKGW" && ID == "0" && txtCode.Text.Trim() != string.Empty)
                {
                    // Applies only to a new row, one with ID 0, that already has a code, and only
                    // for that customized company. It gets an exchange rate of 1 and the contract
                    // currency from hfContractCur.
                    txtAllowExchange.Text = "1.0000000000";
                    txtTransCur.Text = hfContractCur.Value;
                }


                // IS_PRORATE and IS_FORMULA come from the grid's data keys and decide the colour
                // of the code box.
                string sProrate = gvAdhocAllowance.DataKeys[l]["IS_PRORATE"].ToString().Trim();
                string sIs_Formula = gvAdhocAllowance.DataKeys[l]["IS_FORMULA"].ToString().Trim();

                

                TextBox txtPaycode = (TextBox)gvAdhocAllowance.Rows[l].FindControl("txtCode");

                if (sProrate == "T")
                    txtPaycode.Attributes.Add("style", "background-color:Yellow; width: 60%;");

                // Each check sets the whole style attribute, so a row that is both prorated and
                // formula-based ends up with the formula colour, not yellow.
                if (sIs_Formula == "T")
                    txtPaycode.Attributes.Add("style", "background-color:#87CEEB; width: 60%;");
            }

            // Runs after binding so it acts on the freshly created rows.
            DisableEnableAllowance();


        }


        /// <summary>
        /// Clears the recalculated flag, reloads the record, stores the selected dropdown index in
        /// txtsrno and passes that index with the item count to MoveButtonDisable.
        /// </summary>
        protected void btnLoadEmployee_Click(object sender, EventArgs e)
        {
            hfIsRecalculate.Value = "";
            LoadModifyPayRecordByEmpNo();

            //020150318 to remember current selected employee
            if (EPayrollSession.Country == "MALAYSIA")
            {
                txtsrno.Text = ddlEmpNoMy.SelectedIndex.ToString();
                MoveButtonDisable(ddlEmpNoMy.SelectedIndex, ddlEmpNoMy.Items.Count);
            }
            else
            {
                txtsrno.Text = ddlEmpNo.SelectedIndex.ToString();
                MoveButtonDisable(ddlEmpNo.SelectedIndex, ddlEmpNo.Items.Count);
            }
        }
        /// <summary>
        /// Before redirecting, the selected employee, period and cycle are put into the session
        /// keys EMPCODE, PERIOD and CYCLE, and the employee is also kept in
        /// EPayrollSession.SelectedEmpNo.
        /// </summary>
        protected void btnBank_Click(object sender, EventArgs e)
        {
            hfIsRecalculate.Value = "";
            Session["EMPCODE"] = (EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue);
            Session["PERIOD"] = this.PERIOD;
            Session["CYCLE"] = this.CYCLE;
            //020150318 to remember current selected employee
            EPayrollSession.SelectedEmpNo = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
            Response.Redirect("N_BankTrax.aspx");
        }
        /// <summary>
        /// Chooses between two paths on hfIsChangefund. With T, ChangeFundSave runs, then the
        /// country routine in changefund mode on a new connection, then the data is refreshed and a
        /// success or warning box appears. Otherwise the grid records are saved with row state
        /// recalculate and no payroll routine runs.
        /// </summary>
        protected void btnChangeFund_Click(object sender, EventArgs e)
        {
            try
            {
                hfIsRecalculate.Value = "";
                #region //011219 - Check user right
                  
                if (!this.RestrictedUser()) return;

                #endregion
                
                if (hfIsChangefund.Value == "T")
                {
                    // Runs before this handler opens its own connection and transaction.
                    ChangeFundSave();

                    base.OpenDB();
                    this.NewConnection(true);

                    RunObj = ((RunObj == null) ? new PayrollRunAdapter() : RunObj);
                    RunObj.CONNECTIONS = CONNECTIONS;
                    RunObj.TRANSACTIONS = TRANSACTIONS;
                    RunObj.DB.dbConn = CONNECTIONS;
                    RunObj.DB.dbTrans = TRANSACTIONS;
                    RunObj.DB.TRANSACTIONS = TRANSACTIONS;
                    int ilogid = RunObj.GetLastMessageLogID(true, "PROCESS", PERIOD, CYCLE);
                    EMP_CODE = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
                    string sShowMessage = string.Empty;


                    if (EPayrollSession.Country == "SINGAPORE")
                    {
                        //--021078:if change fund, related changes done in underlying db are taken into next function call--
                        SingaporePayrollMain("changefund", ref sShowMessage, null);
                    }

                    if (EPayrollSession.Country == "INDONESIA")
                    {
                        IndonesiaPayrollMain("changefund");
                    }
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        MalaysiaPayrollMain("changefund");
                    }                   

                    int iEndlogid = RunObj.GetLastMessageLogID(true, "PROCESS", PERIOD, CYCLE);

                    if (iEndlogid > ilogid)
                    {
                        var dt = RunObj.GetMessageLog(PERIOD, CYCLE, "PROCESS", ilogid, true);
                        string sMsg = string.Empty;
                        string sMsgLine = string.Empty;
                        for (int i = 0; dt != null && i < dt.Rows.Count; i++)
                        {
                            sMsgLine = dt.Rows[i]["MSG"] != null && !string.IsNullOrEmpty(dt.Rows[i]["MSG"].ToString()) ? dt.Rows[i]["MSG"].ToString() : "";
                            sMsg += sMsgLine + "; ";
                        }

                    }

                    this.EndConnection();
                    base.CloseDB();
                    
                    #region New Code

                    ModifyRecord modifyRecord = new ModifyRecord();
                    SingaporePayEngineBALClient SingaporePayEngineBALProxy = new SingaporePayEngineBALClient();
                    
                    modifyRecord.PERIOD = this.PERIOD;
                    modifyRecord.CYCLE = this.CYCLE;
                    modifyRecord.EMP_NO = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;

                    // 7250: Restore isScript_Run checker

                    //20160511 for indonesia 'changfund' to refresh data after change fund.
                    if (isSCRIPT_RUN)
                    {
                        // With isSCRIPT_RUN set, every country refreshes through
                        // GetTransactionData. Otherwise Indonesia still does, and other countries
                        // call LoadUpdateFundOnly with the new service client.
                        GetTransactionData();
                    }
                    else
                    {
                        //20160915, leave BRVAC does't need to mark ROW_STATE changed, just assign the TRXN_FUNDID of transaction
                        if (EPayrollSession.Country == "INDONESIA")
                            GetTransactionData();
                        else
                            LoadUpdateFundOnly(SingaporePayEngineBALProxy);
                    }
                    // Warnings from the Singapore routine are appended after a rule and turn the
                    // success box into a warning.
                    sSaveMessage = "Fund successfully changed.";
                    if (sShowMessage != string.Empty) MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, sSaveMessage + "<hr>" + sShowMessage, false, null);
                    else
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, sSaveMessage, false, null);

                    
                    #endregion

                }
                else
                {
                    #region New Code
                    SingaporePayEngineBALClient SingaporePayEngineBALProxy = new SingaporePayEngineBALClient();
                    
                    List<ModifyRecord> lstModifyRecord = new List<ModifyRecord>();
                    lstModifyRecord = this.ReadGridViewControl();
                    // Sets the row state on the first record only. This path opens no connection
                    // and shows no message box on success.
                    lstModifyRecord[0].ROW_SATE = "recalculate";
                    
                     try
                     {
                         SingaporePayEngineBALProxy.SaveModifyPayRecord(lstModifyRecord, accesstoken);
                     }
                    catch (Exception ex)
                     {
                         throw ex;
                     }
                    SingaporePayEngineBALProxy.Close();
                    lstModifyRecord = null;
                    #endregion
                }

                // Runs after either path, but is skipped when an exception reaches the catch.
                DisableEnableAllowance();
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, ex.Message, false, null);
            }
        }




        #endregion
    }
}
