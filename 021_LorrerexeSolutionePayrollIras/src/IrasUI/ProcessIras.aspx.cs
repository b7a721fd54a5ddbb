/*
 * Builds each employee's annual income tax records for one year and bulk-writes them to the
 * IR8A2022 and IRFUND2022 tables. On first load and on reloads, BindData counts the rows already
 * processed and flags those marked dirty; in the multi-company case with company code ALL it does
 * this across every company loaded by the registration number. Processing runs as the progress
 * bar's task: GetItem builds a CommonClass from the login and payroll sessions,
 * ProcessMultipleCompany sets its company code, and Process loads the pay code lists for each
 * employee, deletes or skips existing rows by the radio choice, and buffers results for bulk copy
 * in chunks of 100. One CommonClass instance is changed by every helper it passes through, and the
 * outcome is left in session keys that Page_Load shows once and then clears.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using System.Data;
using System.Data.SqlClient;
using EO.Web;
using Lorrerex.eSolution.ePayroll.Adapters.Iras.Process;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class ProcessIras : EPayrollBasePage
    {

        /// <summary>
        /// Each caller of GetItem on this page replaces the session sUquery with this object's
        /// EmsGlobalQuery() result right after building the item.
        /// </summary>
        EMSGlobal adtEG = new EMSGlobal();

        /// <summary>
        /// Runs on every request, but data is bound only when the request is not a postback;
        /// postbacks rebind through btnHiddenReload_Click or btnDelete_Click. Load fires before
        /// postback click handlers, so a message stored by an earlier processing run is shown at
        /// the start of the next request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Process scales each employee's position against this maximum, so the reported
            // percentages run from 0 to 100.
            pbProcessStatus.Maximum = 100;

            if (!IsPostBack)
            {
                // BindData queries through DbConn, so the connection is opened before it and
                // closed after it.
                OpenDB();

                CommonClass item = new CommonClass();
                item = GetItem();
                item.sUquery = adtEG.EmsGlobalQuery();

                BindData(item);

                CloseDB();
            }

            JqueryConfirmDialog(150);

            // show error message
            if (Session["error-message-process"] != null && Session["error-message-process"].ToString() != string.Empty)
            {
                // The key is nulled after it is shown, so each stored error appears once; the next
                // request finds it null and skips it.
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, Session["error-message-process"].ToString());
                Session["error-message-process"] = null;
            }

            // show success message
            if (Session["success-process"] != null && Session["success-process"].ToString() == "1")
            {
                // Process stores the int 1, and its ToString gives "1", which is the value
                // compared here.
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Success, "Done process");
                Session["success-process"] = null;
            }
        }

        /// <summary>
        /// Resets the dirty labels, gathers the processed rows for the session company, or for each
        /// company found by registration number in the multi-company ALL case, and then sets the
        /// counts and which radio items are enabled.
        /// </summary>
        private void BindData(CommonClass item)
        {
            // An empty QueryCode is shown as ALL; the value is upper-cased and trimmed for both
            // the hidden field and the label.
            string sSelectedQuery = !string.IsNullOrEmpty(PayrollSession.QueryCode) ? PayrollSession.QueryCode : "ALL";
            hfSelectQuery.Value = sSelectedQuery.ToUpper().Trim();
            lblSelectQuery.Text = sSelectedQuery.ToUpper().Trim();

            lblIsDirty.Text = "";
            lblDirtyCount.Text = "0";
            lblDirtyCount.Visible = false;

            DataTable dtTablea = new DataTable();

            if (PayrollSession.IsMcoVersion == "1" && PayrollSession.sCompanyCode == "ALL")
            {
                CommonAdapter adapter = new CommonAdapter();
                DataTable dtTable = new DataTable();
                // If the company load fails, the error is shown and the connection is closed
                // before returning, so only the reset labels are set.
                if (!adapter.LoadCompanyByUEN(ref DbConn, false, ref dtTable, PayrollSession.CompanyRegistrationNumber))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                if (dtTable != null && dtTable.Rows.Count > 0)
                {
                    for (int i = 0; i < dtTable.Rows.Count; i++)
                    {
                        item.sCompanyCode = dtTable.Rows[i]["CODE"].ToString().Trim();

                        // The first company that returns rows becomes the result table, and later
                        // companies are merged into it; an earlier company with no rows only
                        // replaces the empty table.
                        if (dtTablea != null && dtTablea.Rows.Count > 0)
                            dtTablea.Merge(GetAllProcessedEmployee(item));
                        else
                            dtTablea = GetAllProcessedEmployee(item);

                    }

                }
            }
            else
            {
                item.sCompanyCode = PayrollSession.sCompanyCode;
                dtTablea = GetAllProcessedEmployee(item);
            }

            if (dtTablea != null && dtTablea.Rows.Count > 0)
            {
                // Counts the rows whose ISDIRTY is '1'; Process writes "0" for fresh rows. For
                // example, 10 processed rows with 3 dirty give a dirty count of 3, and the total
                // label set below ends as 10.
                object dirtyCount = dtTablea.Compute("count(ISDIRTY)", "ISDIRTY='1'");
                if (dirtyCount != null && Convert.ToInt32(dirtyCount) > 0)
                {
                    lblIsDirty.Visible = true;
                    lblIsDirty.Text = "Payroll data has been changed. Please reprocess for income tax of Employee(s)";
                    lblDirtyCount.Text = dirtyCount.ToString();
                    lblDirtyCount.Visible = true;
                    lblTotalProcessedCount.Text = (dtTablea.Rows.Count - Convert.ToInt32(dirtyCount)).ToString();
                }
                else
                {
                    // When rows exist but none is dirty, only the radio item at index 1 is
                    // disabled.
                    rblist1.Items[1].Enabled = false;
                }

                lblTotalProcessedCount.Text = dtTablea.Rows.Count.ToString();
            }
            else
            {
                // With no processed rows, the items at indexes 1 and 2 are disabled and the item
                // at index 0 stays enabled.
                rblist1.Items[1].Enabled = false;
                rblist1.Items[2].Enabled = false;
                lblTotalProcessedCount.Text = "0";
            }


        }

        protected void btnProcessIRAS_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The EO.Web progress bar calls this to run the long task, and e carries progress messages
        /// back to the bar. It opens the connection, builds the item from the sessions, processes
        /// it and closes the connection.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, ProgressTaskEventArgs e)
        {
            OpenDB();

            CommonClass item = GetItem();
            item.sUquery = adtEG.EmsGlobalQuery();
            ProcessMultipleCompany(e, item);

            CloseDB();
        }

        /// <summary>
        /// Overwrites sUserID, sYear and sSubQuery on the caller's item before querying, so the
        /// item keeps these values afterwards. Every caller sets sCompanyCode before calling.
        /// </summary>
        private DataTable GetAllProcessedEmployee(CommonClass item)
        {
            item.sUserID = PayrollSession.sUserId;
            item.sYear = LoginSession.Year;
            item.sSubQuery = GetAllQuery(LoginSession.Period, PayrollSession.XQuery, PayrollSession.UQuery);

            ProcessIrasAdapter adapter = new ProcessIrasAdapter();

            DataTable dataTable = adapter.GetIras2022Data(item, ref DbConn);

            return dataTable;
        }

        /// <summary>
        /// Unlike GetAllProcessedEmployee, this builds its own item, so it has no company code or
        /// other field from GetItem.
        /// </summary>
        private DataTable GetAllUnProcessedEmployee()
        {
            CommonClass item = new CommonClass();

            item.sUserID = PayrollSession.sUserId;
            item.sYear = LoginSession.Year;
            item.sSubQuery = GetAllQuery(LoginSession.Period, PayrollSession.XQuery, PayrollSession.UQuery);

            ProcessIrasAdapter adapter = new ProcessIrasAdapter();

            DataTable dataTable = adapter.GetUnprocessedEmployees(item, ref DbConn);

            return dataTable;
        }

        /// <summary>
        /// Builds a fresh CommonClass from the login and payroll sessions. Each session block is
        /// filled only when its token is in the session, so a missing token leaves those fields at
        /// their defaults.
        /// </summary>
        private CommonClass GetItem()
        {
            CommonClass item = new CommonClass();

            item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;
            item.sProfileCode = PayrollSession.sCompanyProfileCode;
            item.IsExcludeIr21Emp = false;

            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = LoginSession.Year;
                // For example, year 2022 gives iIrasYear 2023.
                item.iIrasYear = Convert.ToInt16(LoginSession.Year) + 1; // Need to add 1 for show next year
                item.sEmpNo = LoginSession.EmpNo;
                item.sCycle = LoginSession.Cycle;
                item.sPeriod = LoginSession.Period;
                // Convert.ToDateTime parses with the current culture, so a string such as
                // "31/12/2022" needs a day-first culture. The range covers the whole calendar
                // year.
                item.dFromDate = Convert.ToDateTime("01/01/" + (item.sYear));
                item.dToDate = Convert.ToDateTime("31/12/" + (item.sYear));

                // Year 2022 gives the periods 202201 to 202212, and the last-year pair 202101 to
                // 202112.
                item.sFromPeriod = (item.sYear) + "01";
                item.sToPeriod = (item.sYear) + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";

            }

            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                item.sXquery = PayrollSession.XQuery;
                item.sUserID = PayrollSession.sUserId;

                // Falls back to the login employee number, which is set only when the login token
                // was present.
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }

                item.sCountryName = PayrollSession.Country;
                // Only SINGAPORE maps to a currency code; any other country leaves sCountryCode
                // unset.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }

            }

            // Each caller on this page replaces this value with adtEG.EmsGlobalQuery() right after
            // the call.
            item.sUquery = PayrollSession.UQuery;
            item.IsESubmission = true;
            item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
            return item;
        }

        /// <summary>
        /// Fills the pay code fields of the shared item for the current employee and returns that
        /// same instance. Each Get helper throws when its adapter call fails, which stops the
        /// remaining lookups; the allowance load only shows an error and carries on.
        /// </summary>
        private CommonClass GetPayrollCodeItem(CommonClass item)
        {
            CommonAdapter adapter = new CommonAdapter();

            item.sPayCodeGrossWage = GetGrossPayCode(item);
            bool flag = adapter.GetAllAllownace(ref DbConn, true, item);
            if (!flag)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
            }

            item.sPayCodeBonus = GetBonusPayCode(item);

            item.sPayCodeDirectorFees = GetDirectorPayCode(item);

            item.sPayCodeGrossCommision = GetCommissionPayCode(item);

            item.sPayCodePension = GetPensionPayCode(item);

            item.sPayCodeTransPort = GetTransportPayCode(item);

            item.sPayCOdeEntertainment = GetEntertainmentPayCode(item);

            item.sPayCodeOther = GetOtherAllowPayCode(item);

            item.sPayCodeGratuity = GetGratuityPayCode(item);

            item.sPayCodeCompensation = GetCompensationPayCode(item);

            item.sPayCodeNoticePay = GetNoticePayPayCode(item);

            item.sPayCodeExGratia = GetExGratiaPayCode(item);

            item.sPayCodeOtherLumpSum = GetOtherLumpSumPayCode(item);

            item.sPayCodeOtherFundContribution = GetOtherFundContribution(item);

            item.sLifeInsuranceDeduction = GetLifeInsurancePremiumDeduction(item);

            // The condition reduces to: the fund code string contains CDAC, MOSQ, SINDA, EUCF or
            // COMC. For example, "CPF,SINDA" throws, and a string with none of the five passes.
            // Contains here is case-sensitive.
            if (!(!item.sPayCodeOtherFundContribution.Contains("CDAC") &&
                !item.sPayCodeOtherFundContribution.Contains("MOSQ") &&
                !item.sPayCodeOtherFundContribution.Contains("SINDA") &&
                !item.sPayCodeOtherFundContribution.Contains("EUCF")) || item.sPayCodeOtherFundContribution.Contains("COMC")
                )
            {
                // Process catches this, records "Get Allowance Code Error : Fund Error." and skips
                // the employee.
                throw new Exception("Fund Error.");
            }

            // Runs after the fund check, so an employee rejected there leaves sBfield holding the
            // previous employee's value.
            item.sPayCodeBenefitInKind = GetBenefitInKind(item);


            return item;
        }

        /// <summary>
        /// Processes each company in turn with the same item, changing only its company code, so
        /// any other field set during one company's pass carries into the next. Progress restarts
        /// from the first employee for each company.
        /// </summary>
        protected void ProcessMultipleCompany(ProgressTaskEventArgs e, CommonClass item)
        {
            if (PayrollSession.IsMcoVersion == "1" && PayrollSession.sCompanyCode == "ALL")
            {
                CommonAdapter adapter = new CommonAdapter();
                DataTable dtTable = new DataTable();
                if (!adapter.LoadCompanyByUEN(ref DbConn, false, ref dtTable, PayrollSession.CompanyRegistrationNumber))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                }
                else
                {
                    if (dtTable != null && dtTable.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtTable.Rows.Count; i++)
                        {
                            item.sCompanyCode = dtTable.Rows[i]["CODE"].ToString().Trim();
                            // Each Process call writes its own result to the session keys. A later
                            // company's error replaces an earlier one, and any company that
                            // finishes without errors sets the success flag.
                            Process(e, item, false);
                        }
                    }
                }
            }
            else
            {
                item.sCompanyCode = PayrollSession.sCompanyCode;
                Process(e, item, true);
            }
        }

        /// <summary>
        /// For one company, loads the processed rows and the employee list, then builds each
        /// employee's tax and fund rows. It buffers those rows and bulk-copies them in chunks.
        /// Errors are collected into sErrMsg instead of stopping the loop.
        /// </summary>
        protected void Process(ProgressTaskEventArgs e, CommonClass item, bool CompanyAll)
        {

            string sErrMsg = string.Empty;
            CommonAdapter adapter = new CommonAdapter();
            ProcessIrasAdapter irasAdapter = new ProcessIrasAdapter();
            DataTable dtEmp = new DataTable();
            DataTable dtJob = new DataTable();

            string sFullName = string.Empty;
            string sPaidOffset = string.Empty;
            bool flag = false;

            //Get Processed Employees
            DataTable dtP = GetAllProcessedEmployee(item);

            // Both queries fill the same dtEmp by reference: first the amendment rows (A), then
            // all employees (O). Whether the second call appends or replaces depends on the
            // adapter. The item leaves this step with sPARAM and sBatchIndicator set to O for the
            // whole loop.
            item.sPARAM = "A";
            item.sBatchIndicator = "A";
            flag = adapter.GetAmendmentEmployeeIr8AAdjustment(ref DbConn, false, item, ref dtEmp);

            item.sPARAM = "O";
            item.sBatchIndicator = "O";
            flag = adapter.GetAllEmployee(ref DbConn, false, item, ref dtEmp);

            if (dtEmp != null && dtEmp.Rows.Count > 0)
            {
                var dtProcessAll = new DataTable();
                var dtProcessFund = new DataTable();

                int count = 0;
                int size = 100;
                // Splits the employees into chunk targets. For example, 250 employees give chunks
                // 2 and remainder 50, so the targets are [100, 100, 50]. With 200 employees the
                // targets are [100, 0], because the last slot always holds the remainder, and
                // those rows wait for the flush after the loop.
                int chunks = dtEmp.Rows.Count / size;
                int remainder = dtEmp.Rows.Count % size;
                int chunkLength = chunks + (remainder == 0 ? 0 : 1);
                int[] chunkCounts = new int[chunkLength];

                for (int i = 0; i < chunkCounts.Length; i++)
                {
                    if (chunkCounts.Length - 1 == i)
                        chunkCounts[i] = remainder;
                    else
                        chunkCounts[i] = size;

                }

                var index = 0;
                var percentag = 0;

                // Fetched once per company and passed to every ProcessPayrollData call in the
                // loop.
                var dtMcoEmps = irasAdapter.McoEmployees(item, ref DbConn);

                for (int i = 0; i < dtEmp.Rows.Count; i++)
                {
                    // count grows for every employee, including those skipped below, but a flush
                    // fires only when count equals the current target at the moment a row is
                    // added. If an employee at the target position is skipped, count passes the
                    // target, and the buffered rows wait for the flush after the loop.
                    count++;

                    var dt = new DataTable();
                    var dtBf = new DataTable();

                    // sEmployeeList holds only the current employee number, which the adapter
                    // queries and the DataTable filters use.
                    item.sEmployeeList = dtEmp.Rows[i]["EMP_NO"].ToString().Trim();

                    try
                    {
                        // Any exception from the pay code helpers, Fund Error included, is added
                        // to sErrMsg, and the employee is skipped with no progress update.
                        item = GetPayrollCodeItem(item);
                    }
                    catch (Exception ex)
                    {
                        sErrMsg += ("Get Allowance Code Error : " + ex.Message);
                        continue;
                    }

                    //Clear data if it's first process
                    if (rblist1.SelectedValue == "0")
                    {
                        // sEmpNo is set only on the delete paths, so the delete calls target this
                        // employee; on other paths it keeps an earlier value.
                        item.sEmpNo = dtEmp.Rows[i]["EMP_NO"].ToString().Trim();
                        irasAdapter.DeleteByEmpNoIras2022Data(item, ref DbConn);
                        irasAdapter.DeleteByEmpNoFund2022Data(item, ref DbConn);
                    }

                    else if (rblist1.SelectedValue == "1")
                    {
                        // EMP_NO is placed inside quotes in a DataTable filter expression, its own
                        // quotes doubled.
                        var dr = dtP.Select("EMP_NO='" + item.sEmployeeList.Replace("'", "''") + "'");

                        // In this mode, an employee who already has a processed row is reprocessed
                        // only when that row is dirty. A clean employee reports OK and is skipped,
                        // and an employee with no processed row goes on to normal processing.
                        if (dr != null && dr.Length > 0)
                        {
                            if (dr[0]["ISDIRTY"].ToString().Trim() == "1")
                            {
                                // Clear data if it's dirty
                                item.sEmpNo = dtEmp.Rows[i]["EMP_NO"].ToString().Trim();
                                irasAdapter.DeleteByEmpNoIras2022Data(item, ref DbConn);
                                irasAdapter.DeleteByEmpNoFund2022Data(item, ref DbConn);
                            }
                            else
                            {
                                // Uses integer arithmetic: employee 3 of 7 gives 3 * 100 / 7 = 42.
                                percentag = Convert.ToInt32((i + 1) * pbProcessStatus.Maximum / dtEmp.Rows.Count);

                                e.UpdateProgress(
                                  percentag,
                                  "@" + (i + 1).ToString() + " : Employee Code [" + dtEmp.Rows[i]["EMP_NO"].ToString().Trim() + "] - OK!"
                              );

                                continue;
                            }

                        }
                    }

                    else if (rblist1.SelectedValue == "2")
                    {
                        var dr = dtP.Select("EMP_NO='" + item.sEmployeeList.Replace("'", "''") + "'");

                        // In this mode, every employee who already has a processed row is skipped,
                        // dirty or not, so only new employees are processed.
                        if (dr != null && dr.Length > 0)
                        {
                            percentag = Convert.ToInt32((i + 1) * pbProcessStatus.Maximum / dtEmp.Rows.Count);

                            e.UpdateProgress(
                              percentag,
                              "@" + (i + 1).ToString() + " : Employee Code [" + dtEmp.Rows[i]["EMP_NO"].ToString().Trim() + "] - OK!"
                          );

                            continue;
                        }
                    }

                    //Process Payroll
                    sErrMsg += irasAdapter.ProcessPayrollData(DbConn, false, item, dtMcoEmps, ref dt, ref dtBf);

                    // ProcessPayrollData fills dt and dtBf by reference and returns an error
                    // string that is added to sErrMsg. An empty dt skips the employee with no
                    // progress update and nothing buffered. For any radio value other than 0, 1 or
                    // 2, employees reach this step without a delete.
                    if (dt == null || dt.Rows.Count == 0)
                        continue;
 
                    percentag = Convert.ToInt32((i + 1) * pbProcessStatus.Maximum / dtEmp.Rows.Count);

                    e.UpdateProgress(
                        percentag,
                        "@" + (i + 1).ToString() + " : Employee Code [" + dtEmp.Rows[i]["EMP_NO"].ToString().Trim() + "] - OK!"
                    );

                    // add extra flag columns IsDirty and CompanyCode
                    dt.Columns.Add(new DataColumn("ID", typeof(System.Int64)));
                    // ID is added but never filled, so it stays DBNull when written.
                    dt.Columns.Add(new DataColumn("LASTUPDATE", typeof(System.DateTime)));
                    dt.Columns.Add(new DataColumn("USERID", typeof(System.String)));
                    dt.Columns.Add(new DataColumn("IRYEAR", typeof(System.String)));
                    dt.Columns.Add(new DataColumn("ISDIRTY", typeof(System.String)));
                    dt.Columns.Add(new DataColumn("COMPANYCODE", typeof(System.String)));
                    // Only the first row is stamped, so any further rows in dt keep nulls in these
                    // columns. ISDIRTY "0" marks the fresh row as clean for BindData's count.
                    dt.Rows[0]["LASTUPDATE"] = DateTime.Now;
                    dt.Rows[0]["USERID"] = PayrollSession.sUserId;
                    dt.Rows[0]["IRYEAR"] = item.sYear;
                    dt.Rows[0]["ISDIRTY"] = "0";
                    dt.Rows[0]["COMPANYCODE"] = item.sCompanyCode;

                    // Add to main data table
                    if (dtProcessAll == null || dtProcessAll.Columns.Count == 0)
                        dtProcessAll = dt.Clone();

                    // The first employee with results fixes both buffer schemas through Clone.
                    // Merge uses MissingSchemaAction.Add by default, so it adds any new columns
                    // that later tables bring.
                    if (dtProcessFund == null || dtProcessFund.Columns.Count == 0)
                        dtProcessFund = dtBf.Clone();

                    dtProcessAll.Merge(dt);
                    dtProcessFund.Merge(dtBf);

                    //Update
                    try
                    {
                        // Flushes when the counter reaches this chunk's target; for example, after
                        // the 100th employee of 250.
                        if (count == chunkCounts[index])
                        {
                            // Writes on DbConn's own connection and transaction, with constraints
                            // checked and triggers fired.
                            var sqlBulkCopy = new SqlBulkCopy((SqlConnection)DbConn.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (SqlTransaction)DbConn.dbTrans);
                            sqlBulkCopy.DestinationTableName = "IR8A2022";

                            // Columns are mapped by name, so every buffered column, including ID
                            // and the added flags, must exist in IR8A2022; otherwise WriteToServer
                            // throws and the error goes into sErrMsg.
                            foreach (var c in dtProcessAll.Columns)
                                sqlBulkCopy.ColumnMappings.Add(c.ToString(), c.ToString());

                            sqlBulkCopy.WriteToServer(dtProcessAll);
                            dtProcessAll.Rows.Clear();

                            // The same SqlBulkCopy is reused for the fund table after its mappings
                            // are cleared.
                            sqlBulkCopy.ColumnMappings.Clear();
                            sqlBulkCopy.DestinationTableName = "IRFUND2022";

                            foreach (var c in dtProcessFund.Columns)
                                sqlBulkCopy.ColumnMappings.Add(c.ToString(), c.ToString());

                            sqlBulkCopy.WriteToServer(dtProcessFund);
                            sqlBulkCopy.Close();
                            dtProcessAll.Rows.Clear();
                            dtProcessFund.Clear();

                            // These are reset only after both writes succeed. A failure skips
                            // them, so the rows stay buffered and go out with a later flush.
                            count = 0;
                            index++;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Write errors are added after a separator, and the loop continues with
                        // the next employee.
                        sErrMsg += ("\r\n==\r\n" + ex.Message);
                    }
                }

                try
                {
                    // Sends what is left: the last partial chunk, a chunk whose target was 0, or
                    // rows left by a missed or failed flush. Fund rows go out only when main rows
                    // remain.
                    if (count != 0 && dtProcessAll != null && dtProcessAll.Rows.Count > 0)
                    {
                        var sqlBulkCopy = new SqlBulkCopy((SqlConnection)DbConn.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (SqlTransaction)DbConn.dbTrans);
                        sqlBulkCopy.DestinationTableName = "IR8A2022";

                        foreach (var c in dtProcessAll.Columns)
                            sqlBulkCopy.ColumnMappings.Add(c.ToString(), c.ToString());

                        sqlBulkCopy.WriteToServer(dtProcessAll);

                        sqlBulkCopy.ColumnMappings.Clear();
                        sqlBulkCopy.DestinationTableName = "IRFUND2022";

                        foreach (var c in dtProcessFund.Columns)
                            sqlBulkCopy.ColumnMappings.Add(c.ToString(), c.ToString());

                        sqlBulkCopy.WriteToServer(dtProcessFund);
                        sqlBulkCopy.Close();
                        dtProcessAll.Rows.Clear();
                        dtProcessFund.Clear();
                        count = 0;
                        index++;
                    }
                }
                catch (Exception ex)
                {
                    sErrMsg += ("\r\n==\r\n" + ex.Message);
                }
            }

            if (!string.IsNullOrEmpty(sErrMsg))
            {
                // Only one of the two keys is set per call, and Page_Load shows and clears it.
                Session["error-message-process"] = sErrMsg;
            }
            else
            {
                Session["success-process"] = 1;
            }
        }

        /// <summary>
        /// Each Get...PayCode helper returns whatever the adapter wrote. On failure the helper
        /// prompts the error and throws, so the caller skips that employee.
        /// </summary>
        protected string GetGrossPayCode(CommonClass item)
        {
            CommonAdapter adapter = new CommonAdapter();
            string Aitem = string.Empty;
            bool flag = adapter.GetGrossSalaryPayCode(ref DbConn, true, item, ref Aitem);
            if (!flag)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                throw new Exception(DbConn.ErrMsg);
            }
            else
            {
                return Aitem;
            }
        }

        protected string GetBonusPayCode(CommonClass item)
        {
            CommonAdapter adapter = new CommonAdapter();
            string retunValue = string.Empty;
            bool flag = adapter.GetBonusPayCode(ref DbConn, true, item, ref retunValue);
            if (!flag)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                throw new Exception(DbConn.ErrMsg);
            }
            else
            {
                return retunValue;
            }
        }

        protected string GetDirectorPayCode(CommonClass item)
        {
            CommonAdapter adapter = new CommonAdapter();
            string retunValue = string.Empty;
            bool flag = adapter.GetDirectorPayCode(ref DbConn, true, item, ref retunValue);
            if (!flag)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                throw new Exception(DbConn.ErrMsg);
            }
            else
            {
                return retunValue;
            }
        }

        protected string GetCommissionPayCode(CommonClass item)
        {
            CommonAdapter adapter = new CommonAdapter();
            string retunValue = string.Empty;
            bool flag = adapter.GetCommisionPayCode(ref DbConn, true, item, ref retunValue);
            if (!flag)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                throw new Exception(DbConn.ErrMsg);
            }
            else
            {
                return retunValue;
            }
        }

        protected string GetPensionPayCode(CommonClass item)
        {
            CommonAdapter adapter = new CommonAdapter();
            string retunValue = string.Empty;
            bool flag = adapter.GetPensionPayCode(ref DbConn, true, item, ref retunValue);
            if (!flag)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                throw new Exception(DbConn.ErrMsg);
            }
            else
            {
                return retunValue;
            }
        }

        protected string GetTransportPayCode(CommonClass item)
        {
            CommonAdapter adapter = new CommonAdapter();
            string retunValue = string.Empty;
            bool flag = adapter.GetTransportPayCode(ref DbConn, true, item, ref retunValue);
            if (!flag)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                throw new Exception(DbConn.ErrMsg);
            }
            else
            {
                return retunValue;
            }
        }

        protected string GetEntertainmentPayCode(CommonClass item)
        {
            CommonAdapter adapter = new CommonAdapter();
            string retunValue = string.Empty;
            bool flag = adapter.GetEntertainmentPayCode(ref DbConn, true, item, ref retunValue);
            if (!flag)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                throw new Exception(DbConn.ErrMsg);
            }
            else
            {
                return retunValue;
            }
        }

        protected string GetOtherAllowPayCode(CommonClass item)
        {
            CommonAdapter adapter = new CommonAdapter();
            string retunValue = string.Empty;
            bool flag = adapter.GetOtherAllowPayCode(ref DbConn, true, item, ref retunValue);
            if (!flag)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                throw new Exception(DbConn.ErrMsg);
            }
            else
            {
                return retunValue;
            }
        }

        protected string GetGratuityPayCode(CommonClass item)
        {
            CommonAdapter adapter = new CommonAdapter();
            string retunValue = string.Empty;
            bool flag = adapter.GetGratuityPayCode(ref DbConn, true, item, ref retunValue);
            if (!flag)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                throw new Exception(DbConn.ErrMsg);
            }
            else
            {
                return retunValue;
            }
        }
        protected string GetCompensationPayCode(CommonClass item)
        {
            CommonAdapter adapter = new CommonAdapter();
            string retunValue = string.Empty;
            bool flag = adapter.GetCompensionPayCode(ref DbConn, true, item, ref retunValue);
            if (!flag)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                throw new Exception(DbConn.ErrMsg);
            }
            else
            {
                return retunValue;
            }
        }

        protected string GetNoticePayPayCode(CommonClass item)
        {
            CommonAdapter adapter = new CommonAdapter();
            string retunValue = string.Empty;
            bool flag = adapter.GetNoticePayPayCode(ref DbConn, true, item, ref retunValue);
            if (!flag)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                throw new Exception(DbConn.ErrMsg);
            }
            else
            {
                return retunValue;
            }
        }

        protected string GetExGratiaPayCode(CommonClass item)
        {
            CommonAdapter adapter = new CommonAdapter();
            string retunValue = string.Empty;
            bool flag = adapter.GetExGratiaPayCode(ref DbConn, true, item, ref retunValue);
            if (!flag)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                throw new Exception(DbConn.ErrMsg);
            }
            else
            {
                return retunValue;
            }
        }

        protected string GetOtherLumpSumPayCode(CommonClass item)
        {
            CommonAdapter adapter = new CommonAdapter();
            string retunValue = string.Empty;
            bool flag = adapter.GetOtherLumpSumPayCode(ref DbConn, true, item, ref retunValue);
            if (!flag)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                throw new Exception(DbConn.ErrMsg);
            }
            else
            {
                return retunValue;
            }
        }


        /// <summary>
        /// Besides the returned code, the adapter gives a second output, which is stored on
        /// item.sBfield.
        /// </summary>
        protected string GetBenefitInKind(CommonClass item)
        {
            CommonAdapter adapter = new CommonAdapter();
            string retunValue = string.Empty;
            string sBfield = string.Empty;
            bool flag = adapter.GetBenefitInKind(ref DbConn, true, item, ref retunValue, ref sBfield);
            if (!flag)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                throw new Exception(DbConn.ErrMsg);
            }
            else
            {
                item.sBfield = sBfield;
                return retunValue;
            }
        }

        protected string GetOtherFundContribution(CommonClass item)
        {
            CommonAdapter adapter = new CommonAdapter();
            string retunValue = string.Empty;
            bool flag = adapter.GetOtherFundContribution(ref DbConn, true, item, ref retunValue);
            if (!flag)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                throw new Exception(DbConn.ErrMsg);
            }
            else
            {
                return retunValue;
            }
        }

        /// <summary>
        /// Reports through MsgBoxPayroll instead of MsgBox.ErrPrompt, but throws the same way on
        /// failure.
        /// </summary>
        protected string GetLifeInsurancePremiumDeduction(CommonClass item)
        {
            CommonAdapter adapter = new CommonAdapter();
            string retunValue = string.Empty;
            bool flag = adapter.GetLifeInsurancePremiumsDeductionFromSalaried(ref DbConn, true, item, ref retunValue);
            if (!flag)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                throw new Exception(DbConn.ErrMsg);
            }
            else
            {
                return retunValue;
            }
        }

        protected void btnReloadButton_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Deletes all IRAS and fund rows for the session company, or for every company with the
        /// registration number in the multi-company ALL case. It then rebinds the labels and radio
        /// items from the rows that remain.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            OpenDB();

            CommonClass item = new CommonClass();
            
            item.sUserID = PayrollSession.sUserId;
            item.sYear = LoginSession.Year;
            item.sSubQuery = GetAllQuery(LoginSession.Period, PayrollSession.XQuery, PayrollSession.UQuery);
            item = GetItem();
            item.sUquery = adtEG.EmsGlobalQuery();

            ProcessIrasAdapter irasAdapter = new ProcessIrasAdapter();

            if (PayrollSession.IsMcoVersion == "1" && PayrollSession.sCompanyCode == "ALL")
            {
                CommonAdapter adapter = new CommonAdapter();
                DataTable dtTable = new DataTable();
                // If the company load fails, the error is shown and the connection closed before
                // returning, so nothing is deleted or rebound.
                if (!adapter.LoadCompanyByUEN(ref DbConn, false, ref dtTable, PayrollSession.CompanyRegistrationNumber))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                if (dtTable != null && dtTable.Rows.Count > 0)
                {
                    for (int i = 0; i < dtTable.Rows.Count; i++)
                    {
                        item.sCompanyCode = dtTable.Rows[i]["CODE"].ToString().Trim();

                        irasAdapter.DeleteAllIras2022Data(item, ref DbConn);
                        irasAdapter.DeleteAllFund2022Data(item, ref DbConn);
                    }

                }
            }
            else
            {
                item.sCompanyCode = PayrollSession.sCompanyCode;
                irasAdapter.DeleteAllIras2022Data(item, ref DbConn);
                irasAdapter.DeleteAllFund2022Data(item, ref DbConn);
            }

            // BindData sets sCompanyCode again before querying, so the code left on the item here
            // does not affect the rebind.
            BindData(item);

            CloseDB();
        }

        /// <summary>
        /// Postbacks skip binding in Page_Load, so this handler refreshes the counts and radio
        /// items. Page_Load has already shown any stored message earlier in the same request.
        /// </summary>
        protected void btnHiddenReload_Click(object sender, EventArgs e)
        {
            OpenDB();

            CommonClass item = GetItem();
            item.sUquery = adtEG.EmsGlobalQuery();

            BindData(item);

            CloseDB();

            JqueryConfirmDialog(150);
        }
    }
}
